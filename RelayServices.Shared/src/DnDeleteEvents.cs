/*
 * Relays delete notifications from the "dnDeleteHub" SignalR hub to DeleteEvent subscribers, going
 * from the hub callback through RaiseEvent and OnEvent to the event.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class DnDeleteEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public DnDeleteEvents() : base()
        {
            connection = InitHub("dnDeleteHub");
        }

        public event EventHandler<DnEventArgs> DeleteEvent;
        public void RaiseEvent(DnEventArgs args)
        {
            OnEvent(args);
        }
        /// <summary>
        /// Because OnEvent is virtual, a subclass can filter or alter DnEventArgs before
        /// subscribers see them. Subscribers run synchronously inside the hub callback that
        /// delivered the message.
        /// </summary>
        protected virtual void OnEvent(DnEventArgs e)
        {
            DeleteEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            connection.On<DnEventArgs>(HubClientMethodName.ReceiveDnDeleteNotification.ToString(), (args) =>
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
