/*
 * Relays delete notifications from the "ConnectionDeleteHub" SignalR hub to DeleteEvent
 * subscribers: the constructor builds the connection, ConnectToHub attaches the handler and
 * connects, and DisposeConnection ends it.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class ConnectionDeleteEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public ConnectionDeleteEvents() : base()
        {
            connection = InitHub("ConnectionDeleteHub");
        }

        public event EventHandler<ConnectionEventArgs> DeleteEvent;
        public void RaiseEvent(ConnectionEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(ConnectionEventArgs e)
        {
            DeleteEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            // The handler is attached before TryInitialConnect, so it is in place once the
            // connection is up. If DeleteEvent has no subscribers when a message arrives, the null
            // check in OnEvent drops that message silently.
            connection.On<ConnectionEventArgs>(HubClientMethodName.ReceiveConnectionDeleteNotification.ToString(), (args) =>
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
