/*
 * Relays delete notifications from the "OutboundRuleDeleteHub" SignalR hub to DeleteEvent
 * subscribers: the constructor builds the connection, ConnectToHub attaches the handler and
 * connects, and DisposeConnection ends it.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class OutboundRuleDeleteEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public OutboundRuleDeleteEvents() : base()
        {
            connection = InitHub("OutboundRuleDeleteHub");
        }

        public event EventHandler<OutboundRuleEventArgs> DeleteEvent;
        public void RaiseEvent(OutboundRuleEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(OutboundRuleEventArgs e)
        {
            DeleteEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            // The handler is attached before TryInitialConnect, so it is in place as soon as the
            // connection is up. Subscribers run synchronously inside this callback.
            connection.On<OutboundRuleEventArgs>(HubClientMethodName.ReceiveOutboundRuleDeleteNotification.ToString(), (args) =>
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
