/*
 * Relays delete notifications from the "RegistrationDeleteHub" SignalR hub to DeleteEvent
 * subscribers: the constructor builds the connection, ConnectToHub attaches the handler and
 * connects, and DisposeConnection ends it.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class RegistrationDeleteEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public RegistrationDeleteEvents() : base()
        {
            connection = InitHub("RegistrationDeleteHub");
        }

        public event EventHandler<RegistrationEventArgs> DeleteEvent;
        public void RaiseEvent(RegistrationEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(RegistrationEventArgs e)
        {
            DeleteEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            // The handler is attached before TryInitialConnect, so it is in place once the
            // connection is up. Subscribers run synchronously inside this callback.
            connection.On<RegistrationEventArgs>(HubClientMethodName.ReceiveRegistrationDeleteNotification.ToString(), (args) =>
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
