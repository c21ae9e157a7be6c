/*
 * Relays insert notifications from the "RegistrationInsertHub" SignalR hub to InsertEvent
 * subscribers: the constructor builds the connection, ConnectToHub attaches the handler and
 * connects, and DisposeConnection ends it.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class RegistrationInsertEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public RegistrationInsertEvents() : base()
        {
            connection = InitHub("RegistrationInsertHub");
        }

        public event EventHandler<RegistrationEventArgs> InsertEvent;
        /// <summary>
        /// RaiseEvent is public, so code can fire InsertEvent locally without a hub message. It
        /// takes the same OnEvent path as the hub callback.
        /// </summary>
        public void RaiseEvent(RegistrationEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(RegistrationEventArgs e)
        {
            InsertEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            connection.On<RegistrationEventArgs>(HubClientMethodName.ReceiveRegistrationInsertNotification.ToString(), (args) =>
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
