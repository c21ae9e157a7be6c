/*
 * Builds and starts SignalR client connections to hubs on the relay server, taking protocol, host
 * and port from the static RelaySettings. InitHub creates a connection with automatic reconnect,
 * MessagePack and logging handlers. A caller then starts it either with ConnectWithRetryAsync,
 * which retries until cancelled, or with TryInitialConnect, which retries forever. RelaySettings
 * must be filled in before InitHub runs, because the URL is read at that moment.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Serilog;

namespace RelayServices.Shared
{
    public class HubBase
    {
        private HubConnection connection;
        /// <summary>
        /// Static, so the attempt number is shared by every instance and never reset; it is bumped
        /// before logging, so the first failure reports attempt 2.
        /// </summary>
        private static int initialConnectAttemptCount = 1;

        public HubBase()
        {
        }

        public HubConnection InitHub(string hubName)
        {
            var protocol = RelaySettings.RelayProtocol;
            var dnsName = RelaySettings.RelayDnsName;
            var port = RelaySettings.RelayPort;
            // For example, hub name tcxInsertHub gives {protocol}://{dnsName}:{port}/tcxInsertHub.
            var url = $"{protocol}://{dnsName}:{port}/{hubName}";

            connection = new HubConnectionBuilder()
                .WithUrl(url)
                .WithAutomaticReconnect(new RetryPolicy())
                .AddMessagePackProtocol()
                .Build();

            connection.Reconnecting += error =>
            {
                var message = "Reconnecting to " + hubName + "...";
                Log.Error($"{message} due to error:{Environment.NewLine}{Environment.NewLine} {error}");
                return Task.CompletedTask;
            };

            connection.Reconnected += connectionId =>
            {
                var message = "Reconnected to " + hubName;
                Log.Information(message);
                return Task.CompletedTask;
            };

            // Runs when the connection closes; it waits 0 to 4 whole seconds, since Next's upper
            // bound is exclusive, and then starts the connection again.
            connection.Closed += async (error) =>
            {
                await Task.Delay(new Random().Next(0, 5) * 1000);
                await connection.StartAsync();
            };

            return connection;
        }

        public async Task<bool> ConnectWithRetryAsync(HubConnection connection, CancellationToken token)
        {
            while (true)
            {
                try
                {
                    await connection.StartAsync(token);
                    Log.Information("Connected: " + (connection.State == HubConnectionState.Connected).ToString());
                    return true;
                }
                catch when (token.IsCancellationRequested)
                {
                    // Cancellation ends the loop with false instead of retrying.
                    return false;
                }
                catch
                {
                    Log.Error("Connected: " + (connection.State == HubConnectionState.Disconnected).ToString());
                    // Any other failure waits five seconds and tries again, with no limit on
                    // attempts.
                    await Task.Delay(5000);
                }
            }
        }

        public async Task TryInitialConnect(HubConnection connection)
        {
            try
            {
                await connection.StartAsync();
            }
            catch (Exception ex)
            {
                initialConnectAttemptCount++;
                StringBuilder sb = new StringBuilder();
                sb.Append("Initial connection to Hub failed." + Environment.NewLine);
                sb.Append($"Connection attempt: {initialConnectAttemptCount}{Environment.NewLine}");
                sb.Append(Environment.NewLine + ex.Message);
                Log.Warning(sb.ToString());
                Thread.Sleep(5000);
                // Retries by recursion after a blocking five-second sleep, so this only returns
                // once StartAsync succeeds.
                await TryInitialConnect(connection);
            }
        }
    }
}
