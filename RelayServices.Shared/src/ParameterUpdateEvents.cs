/*
 * Relays update notifications from the "ParameterUpdateHub" SignalR hub to UpdateEvent
 * subscribers: the constructor builds the connection, ConnectToHub attaches the handler and
 * connects, and DisposeConnection ends it.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class ParameterUpdateEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public ParameterUpdateEvents() : base()
        {
            connection = InitHub("ParameterUpdateHub");
        }

        public event EventHandler<ParameterEventArgs> UpdateEvent;
        public void RaiseEvent(ParameterEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(ParameterEventArgs e)
        {
            UpdateEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            connection.On<ParameterEventArgs>(HubClientMethodName.ReceiveParameterUpdateNotification.ToString(), (args) =>
            {
                RaiseEvent(args);
            });
            await TryInitialConnect(connection);
        }

        /// <summary>
        /// A HubConnection cannot be restarted once it has been disposed. To listen again, create a
        /// new instance, which builds a fresh connection.
        /// </summary>
        public async Task DisposeConnection()
        {
            await connection.DisposeAsync();
        }
    }
}
