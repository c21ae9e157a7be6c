/*
 * Shared helpers that the test classes use to reach the local SQL Server and relay, both started
 * by shell scripts under the repository root. The start methods run a script and block until it
 * exits. Relay sends JSON to the relay on port 8800, and EndCalls and RelayActions build on it to
 * clear call legs and read the actions the relay logged. Scalar runs one SQL statement with
 * name-value parameters, and WaitFor polls a condition so tests can wait for work done on other
 * threads or processes.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend.Tests
{
    /// <summary>Starts the stand-ins through the same scripts the README's start commands use.</summary>
    public static class StandIns
    {
        /// <summary>
        /// Four levels up from the folder holding the test binaries. Scripts and the relay's file
        /// folder are resolved against this path.
        /// </summary>
        public static string Root => Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));

        public const string AgentGreeting = "Data Source=127.0.0.1,14330;Initial Catalog=3CX Agent Greeting;User ID=sa;Password=stand-in";
        public const string RecordingBeep = "Data Source=127.0.0.1,14330;Initial Catalog=3CX Recording Beep;User ID=sa;Password=stand-in";

        public static void StartSql() => Run("stubs/SqlServer/start.sh");

        public static void StartRelay() => Run("stubs/Relay/start.sh");

        /// <summary>The relay stand-in's folder for a phone-system path.</summary>
        public static string RelayFile(string hostPath) => Path.Combine(Root, "run", "relay", "files", hostPath.TrimStart('/'));

        public const string PromptsPath = "/var/lib/3cxpbx/Instance1/Data/Ivr/Prompts/";

        /// <summary>A 16-bit mono PCM WAV of the given length.</summary>
        public static void WriteWav(string file, double milliseconds)
        {
            const int rate = 8000;
            // 8000 samples a second at 2 bytes each, so 1750 ms gives 8000 * 2 * 1750 / 1000 =
            // 28000 bytes of silence.
            int dataBytes = (int)(rate * 2 * milliseconds / 1000);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var w = new BinaryWriter(File.Create(file)))
            {
                // The RIFF size is 36 plus the data length, which is the file length less the
                // first eight bytes. The 16-byte fmt chunk holds PCM format 1, one channel, the
                // rate, a byte rate of rate * 2, block align 2 and 16 bits per sample.
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + dataBytes); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(dataBytes); w.Write(new byte[dataBytes]);
            }
        }

        /// <summary>Calls one of the relay stand-in's local endpoints; returns the answer's text.</summary>
        public static string Relay(string method, string path, object body = null)
        {
            using (var http = new HttpClient())
            {
                var request = new HttpRequestMessage(new HttpMethod(method), "http://127.0.0.1:8800" + path);
                if (body != null) request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                // .Result blocks until the answer arrives. EnsureSuccessStatusCode throws on any
                // non-2xx status, so callers only ever get the body of a successful answer.
                var response = http.SendAsync(request).Result;
                response.EnsureSuccessStatusCode();
                return response.Content.ReadAsStringAsync().Result;
            }
        }

        /// <summary>Ends every call the relay stand-in holds on these numbers.</summary>
        public static void EndCalls(params string[] numbers)
        {
            // Each leg is deleted by its call ID and number, so one call with legs on two of the
            // listed numbers gets two DELETEs.
            foreach (var leg in JArray.Parse(Relay("GET", "/standin/connections")).Where(c => numbers.Contains((string)c["dn"]["number"])))
                Relay("DELETE", $"/standin/connections/{leg["callID"]}/{leg["dn"]["number"]}");
        }

        /// <summary>The actions the relay stand-in has recorded with this name since a time.</summary>
        public static List<JObject> RelayActions(string name, DateTime since) =>
            JArray.Parse(Relay("GET", "/standin/actions")).Cast<JObject>()
                .Where(a => (string)a["name"] == name && (DateTime)a["time"] >= since).ToList();

        /// <summary>Waits until the condition holds, or the time is up.</summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds)
        {
            // A final check after the deadline means a condition met during the last sleep still
            // counts.
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                if (condition()) return true;
                System.Threading.Thread.Sleep(100);
            }
            return condition();
        }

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

        public static void Run(string script)
        {
            // Runs bash on the script path relative to Root and waits for it. A non-zero exit code
            // throws, which stops the caller.
            var process = Process.Start(new ProcessStartInfo("bash", script) { WorkingDirectory = Root, UseShellExecute = false });
            process.WaitForExit();
            if (process.ExitCode != 0) throw new InvalidOperationException(script + " failed");
        }
    }
}
