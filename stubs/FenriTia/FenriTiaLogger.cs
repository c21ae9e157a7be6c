// Stand-in for FenriTia.Logging.FenriTiaLogger (the maker's logging library): writes each line to
// logs/<logger name>.log beside the running program. There is no Windows event log here.
using System;
using System.IO;

namespace FenriTia.Logging
{
    public class FenriTiaLogger
    {
        private static readonly object FileLock = new object();
        private readonly string logFile;

        /// <param name="loggerName">names the log file</param>
        /// <param name="writeToEventLog">the Windows event log is not written here</param>
        public FenriTiaLogger(string loggerName, bool writeToEventLog)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
            logFile = Path.Combine(folder, loggerName + ".log");
        }

        public string LogFile => logFile;

        public void WriteInfo(string message) => Write("INFO", message);

        public void WriteWarning(string message) => Write("WARN", message);

        public void WriteError(string message) => Write("ERROR", message);

        public void WriteError(Exception ex) => Write("ERROR", FullError(ex));

        public void WriteError(Exception ex, string message) => Write("ERROR", message + FullError(ex));

        /// <summary>The exception with every inner exception, message and stack trace.</summary>
        public static string FullError(Exception ex)
        {
            return ex == null ? string.Empty : ex.ToString();
        }

        private void Write(string level, string message)
        {
            try
            {
                lock (FileLock)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(logFile));
                    File.AppendAllText(logFile, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}{Environment.NewLine}");
                }
            }
            catch (Exception)
            {
                // A logger never throws into its caller.
            }
        }
    }
}
