/*
 * Listens on TransactionUpdateHub for the TransactionUpdated client method and re-raises each
 * message as the UpdateEvent .NET event. The constructor only builds the connection; ConnectToHub
 * registers the handler and then starts the connection.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using RelayServices.Data.TcxClones;

namespace RelayServices.Shared
{
    public class TransactionUpdateEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        HubConnection connection;
        public TransactionUpdateEvents()
        {
            connection = InitHub("TransactionUpdateHub");
        }

        public event EventHandler<NotificationEventArgs> UpdateEvent;

        public void RaiseEvent(NotificationEventArgs args)
        {
            this.OnEvent(args);
        }
        protected virtual void OnEvent(NotificationEventArgs e)
        {
            this.UpdateEvent?.Invoke(this, e);
        }
        public async Task ConnectToHub()
        {
            // Registered before starting, so no message arrives unhandled; calling ConnectToHub
            // twice adds a second handler, so subscribers see each message twice.
            connection.On<NotificationEventArgs>(HubClientMethodName.TransactionUpdated.ToString(), (args) =>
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
