/*
 * Relays update notifications from the "ConnectionUpdateHub" SignalR hub to UpdateEvent
 * subscribers: the constructor builds the connection, ConnectToHub attaches the handler and
 * connects, and DisposeConnection ends it.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class ConnectionUpdateEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public ConnectionUpdateEvents() : base()
        {
            connection = InitHub("ConnectionUpdateHub");
        }

        public event EventHandler<ConnectionEventArgs> UpdateEvent;
        public void RaiseEvent(ConnectionEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(ConnectionEventArgs e)
        {
            UpdateEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            // An enum's ToString yields its member name, and that text must match the method name
            // the server invokes exactly. If it does not match, no handler runs and UpdateEvent
            // never fires.
            connection.On<ConnectionEventArgs>(HubClientMethodName.ReceiveConnectionUpdateNotification.ToString(), (args) =>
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
