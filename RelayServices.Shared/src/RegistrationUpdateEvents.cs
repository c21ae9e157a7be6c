/*
 * Relays update notifications from the "RegistrationUpdateHub" SignalR hub to UpdateEvent
 * subscribers: the constructor builds the connection, ConnectToHub attaches the handler and
 * connects, and DisposeConnection ends it.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class RegistrationUpdateEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public RegistrationUpdateEvents() : base()
        {
            connection = InitHub("RegistrationUpdateHub");
        }

        public event EventHandler<RegistrationEventArgs> UpdateEvent;
        public void RaiseEvent(RegistrationEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(RegistrationEventArgs e)
        {
            UpdateEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            connection.On<RegistrationEventArgs>(HubClientMethodName.ReceiveRegistrationUpdateNotification.ToString(), (args) =>
            {
                RaiseEvent(args);
            });
            await TryInitialConnect(connection);
        }
        /// <summary>
        /// A HubConnection cannot be restarted once it has been disposed. To receive registration
        /// updates again, create a new instance, which builds a fresh connection.
        /// </summary>
        public async Task DisposeConnection()
        {
            await connection.DisposeAsync();
        }
    }
}
