/*
 * Reports the phone system's version and operating system, its queues with their members and its
 * IVRs with the length of their prompt files, then places a test call and waits for a connection
 * event. The listener is attached and connected before MakeCall, so the event cannot arrive
 * unseen. The program exits with 1 if no event comes within ten seconds, otherwise with 0 after
 * disconnecting.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RelayServices.Data;
using RelayServices.Shared;

namespace RelayServices.Example
{
    /// <summary>
    /// Connects to the relay named in appsettings.json, prints what it answers, places a call and
    /// prints the connection event the relay sends for it.
    /// </summary>
    static class Program
    {
        static async Task<int> Main()
        {
            var client = new Client();
            Console.WriteLine("Phone system " + await client.Get3CXVersion() + " (" + await client.Get3CXFullVersion() + ") on " + await client.GetServerOperatingSystem());
            foreach (var queue in await client.GetQueues(3))
                Console.WriteLine($"Queue {queue.Number} {queue.Name}: {string.Join(", ", queue.Members.Select(m => m.Number))}");
            string prompts = await client.GetPromptsPath();
            foreach (var ivr in await client.GetIVRs(3))
                Console.WriteLine($"IVR {ivr.Number} plays {ivr.PromptFilename} ({await client.FileWavDuration(prompts + ivr.PromptFilename)})");

            var received = new TaskCompletionSource<ConnectionEventArgs>();
            var inserts = new ConnectionInsertEvents();
            // TrySetResult keeps only the first event and ignores later ones without throwing;
            // that first event may belong to any connection the relay reports, not only this call.
            inserts.InsertEvent += (sender, e) => received.TrySetResult(e);
            await inserts.ConnectToHub();
            Console.WriteLine("MakeCall 102 -> 800: " + await client.MakeCall("102", "800"));
            if (await Task.WhenAny(received.Task, Task.Delay(10000)) != received.Task)
            {
                Console.WriteLine("No connection event arrived.");
                return 1;
            }
            var connection = received.Task.Result.ActiveConnection;
            Console.WriteLine($"{received.Task.Result.Action}: call {connection.CallID} on {connection.DN.Number} ({connection.Status}) to {connection.ExternalParty}");
            await inserts.DisposeConnection();
            return 0;
        }
    }
}
