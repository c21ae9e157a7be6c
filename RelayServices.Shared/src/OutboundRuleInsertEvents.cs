/*
 * Relays insert notifications from the "OutboundRuleInsertHub" SignalR hub to InsertEvent
 * subscribers: the constructor builds the connection, ConnectToHub attaches the handler and
 * connects, and DisposeConnection ends it.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class OutboundRuleInsertEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public OutboundRuleInsertEvents() : base()
        {
            connection = InitHub("OutboundRuleInsertHub");
        }

        public event EventHandler<OutboundRuleEventArgs> InsertEvent;
        /// <summary>
        /// RaiseEvent is public, so code can fire InsertEvent locally with no hub message. It uses
        /// the same OnEvent path as the hub callback.
        /// </summary>
        public void RaiseEvent(OutboundRuleEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(OutboundRuleEventArgs e)
        {
            InsertEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            connection.On<OutboundRuleEventArgs>(HubClientMethodName.ReceiveOutboundRuleInsertNotification.ToString(), (args) =>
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
