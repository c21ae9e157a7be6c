/*
 * Relays insert notifications from the "ConnectionInsertHub" SignalR hub to InsertEvent
 * subscribers: the constructor builds the connection, ConnectToHub attaches the handler and
 * connects, and DisposeConnection ends it.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class ConnectionInsertEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public ConnectionInsertEvents() : base()
        {
            connection = InitHub("ConnectionInsertHub");
        }

        public event EventHandler<ConnectionEventArgs> InsertEvent;
        public void RaiseEvent(ConnectionEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(ConnectionEventArgs e)
        {
            InsertEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            // Call ConnectToHub once per instance. A second call adds another handler under the
            // same method name, and every notification would then raise InsertEvent once per
            // registered handler.
            connection.On<ConnectionEventArgs>(HubClientMethodName.ReceiveConnectionInsertNotification.ToString(), (args) =>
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
