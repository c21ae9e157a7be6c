/*
 * Relays insert notifications from the "dnInsertHub" SignalR hub to InsertEvent subscribers, going
 * from the hub callback through RaiseEvent and OnEvent to the event.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class DnInsertEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public DnInsertEvents() : base()
        {
            connection = InitHub("dnInsertHub");
        }

        public event EventHandler<DnEventArgs> InsertEvent;
        /// <summary>
        /// RaiseEvent is public, so other code can fire InsertEvent locally without a hub message.
        /// It takes the same path as the hub callback.
        /// </summary>
        public void RaiseEvent(DnEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(DnEventArgs e)
        {
            InsertEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            connection.On<DnEventArgs>(HubClientMethodName.ReceiveDnInsertNotification.ToString(), (args) =>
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
