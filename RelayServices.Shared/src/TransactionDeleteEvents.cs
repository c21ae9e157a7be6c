/*
 * Listens on TransactionDeleteHub for the TransactionDeleted client method and re-raises each
 * message as the DeleteEvent .NET event. The constructor only builds the connection; ConnectToHub
 * registers the handler and then starts the connection.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using RelayServices.Data.TcxClones;

namespace RelayServices.Shared
{
    public class TransactionDeleteEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        HubConnection connection;
        public TransactionDeleteEvents()
        {
            connection = InitHub("TransactionDeleteHub");
        }

        public event EventHandler<NotificationEventArgs> DeleteEvent;

        public void RaiseEvent(NotificationEventArgs args)
        {
            this.OnEvent(args);
        }
        protected virtual void OnEvent(NotificationEventArgs e)
        {
            this.DeleteEvent?.Invoke(this, e);
        }
        public async Task ConnectToHub()
        {
            // Registered before starting, so no message arrives unhandled; calling ConnectToHub
            // twice adds a second handler, so subscribers see each message twice.
            connection.On<NotificationEventArgs>(HubClientMethodName.TransactionDeleted.ToString(), (args) =>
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
