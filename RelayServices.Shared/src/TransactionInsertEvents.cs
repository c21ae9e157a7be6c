/*
 * Listens on TransactionInsertHub for the TransactionInserted client method and re-raises each
 * message as the InsertEvent .NET event. The constructor only builds the connection; ConnectToHub
 * registers the handler and then starts the connection.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using RelayServices.Data.TcxClones;

namespace RelayServices.Shared
{
    public class TransactionInsertEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        HubConnection connection;
        public TransactionInsertEvents()
        {
            connection = InitHub("TransactionInsertHub");
        }

        public event EventHandler<NotificationEventArgs> InsertEvent;

        public void RaiseEvent(NotificationEventArgs args)
        {
            this.OnEvent(args);
        }
        protected virtual void OnEvent(NotificationEventArgs e)
        {
            this.InsertEvent?.Invoke(this, e);
        }
        public async Task ConnectToHub()
        {
            // Registered before starting, so no message arrives unhandled; calling ConnectToHub
            // twice adds a second handler, so subscribers see each message twice.
            connection.On<NotificationEventArgs>(HubClientMethodName.TransactionInserted.ToString(), (args) =>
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
