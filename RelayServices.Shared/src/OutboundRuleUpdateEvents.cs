/*
 * Relays update notifications from the "OutboundRuleUpdateHub" SignalR hub to UpdateEvent
 * subscribers: the constructor builds the connection, ConnectToHub attaches the handler and
 * connects, and DisposeConnection ends it.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class OutboundRuleUpdateEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public OutboundRuleUpdateEvents() : base()
        {
            connection = InitHub("OutboundRuleUpdateHub");
        }

        public event EventHandler<OutboundRuleEventArgs> UpdateEvent;
        public void RaiseEvent(OutboundRuleEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(OutboundRuleEventArgs e)
        {
            UpdateEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            // Call ConnectToHub once per instance. Each call adds another handler under the same
            // method name, so a second call would make every notification raise UpdateEvent twice.
            connection.On<OutboundRuleEventArgs>(HubClientMethodName.ReceiveOutboundRuleUpdateNotification.ToString(), (args) =>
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
