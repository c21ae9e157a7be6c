/*
 * Listens on voicemailHub for the VoicemailProgress client method and re-raises each message as
 * the VoicemailEvent .NET event. The constructor only builds the connection; ConnectToHub
 * registers the handler and then starts the connection.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;

namespace RelayServices.Shared
{
    public class VoicemailEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        HubConnection connection;
        public VoicemailEvents()
        {
            connection = InitHub("voicemailHub");
        }

        public event EventHandler<VoicemailEventArgs> VoicemailEvent;

        public void RaiseEvent(VoicemailEventArgs args)
        {
            this.OnEvent(args);
        }
        protected virtual void OnEvent(VoicemailEventArgs e)
        {
            this.VoicemailEvent?.Invoke(this, e);
        }
        public async Task ConnectToHub()
        {
            // Registered before starting, so no message arrives unhandled; subscribers run
            // synchronously inside this callback, and a second registration raises each message
            // twice.
            connection.On<VoicemailEventArgs>(HubClientMethodName.VoicemailProgress.ToString(), (args) =>
            {
                RaiseEvent(args);
            });

            await TryInitialConnect(connection);
        }

        public async Task DisposeConnection()
        {
            await connection.DisposeAsync();
        }
    }
}
