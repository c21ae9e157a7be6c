/*
 * Relays presence update notifications from the "PresenceUpdateHub" SignalR hub to UpdateEvent
 * subscribers: the constructor builds the connection, ConnectToHub attaches the handler and
 * connects, and DisposeConnection ends it.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class PresenceUpdateEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public PresenceUpdateEvents() : base()
        {
            connection = InitHub("PresenceUpdateHub");
        }

        public event EventHandler<PresenceEventArgs> UpdateEvent;
        public void RaiseEvent(PresenceEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(PresenceEventArgs e)
        {
            UpdateEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            // The handler is attached before TryInitialConnect, so it is in place once the
            // connection is up. Subscribe to UpdateEvent first, because messages that arrive with
            // no subscribers are dropped.
            connection.On<PresenceEventArgs>(HubClientMethodName.ReceivePresenceUpdateNotification.ToString(), (args) =>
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
