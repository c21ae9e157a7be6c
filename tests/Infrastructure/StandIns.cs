using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;

namespace Backend.Tests
{
    /// <summary>Starts the stand-ins through the same scripts the README's start commands use.</summary>
    public static class StandIns
    {
        public static string Root => Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));

        public const string AgentGreeting = "Data Source=127.0.0.1,14330;Initial Catalog=3CX Agent Greeting;User ID=sa;Password=stand-in";
        public const string RecordingBeep = "Data Source=127.0.0.1,14330;Initial Catalog=3CX Recording Beep;User ID=sa;Password=stand-in";

        public static void StartSql() => Run("stubs/SqlServer/start.sh");

        public static object Scalar(string connectionString, string sql, params object[] nameValues)
        {
            using (var connection = new SqlConnection(connectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                for (int i = 0; i < nameValues.Length; i += 2)
                    command.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1]);
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        private static void Run(string script)
        {
            var process = Process.Start(new ProcessStartInfo("bash", script) { WorkingDirectory = Root, UseShellExecute = false });
            process.WaitForExit();
            if (process.ExitCode != 0) throw new InvalidOperationException(script + " failed");
        }
    }
}
