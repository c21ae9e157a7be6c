/*
 * Relays update notifications from the "dnUpdateHub" SignalR hub to UpdateEvent subscribers, going
 * from the hub callback through RaiseEvent and OnEvent to the event.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class DnUpdateEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public DnUpdateEvents() : base()
        {
            connection = InitHub("dnUpdateHub");
        }

        public event EventHandler<DnEventArgs> UpdateEvent;
        public void RaiseEvent(DnEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(DnEventArgs e)
        {
            UpdateEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            connection.On<DnEventArgs>(HubClientMethodName.ReceiveDnUpdateNotification.ToString(), (args) =>
            {
                RaiseEvent(args);
            });
            await TryInitialConnect(connection);
        }
        /// <summary>
        /// A HubConnection cannot be restarted once it has been disposed. To listen again, create a
        /// new instance, whose constructor builds a fresh connection.
        /// </summary>
        public async Task DisposeConnection()
        {
            await connection.DisposeAsync();
        }
    }
}
