/*
 * Relays delete notifications from the "ParameterDeleteHub" SignalR hub to DeleteEvent
 * subscribers: the constructor builds the connection, ConnectToHub attaches the handler and
 * connects, and DisposeConnection ends it.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class ParameterDeleteEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public ParameterDeleteEvents() : base()
        {
            connection = InitHub("ParameterDeleteHub");
        }

        public event EventHandler<ParameterEventArgs> DeleteEvent;
        public void RaiseEvent(ParameterEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(ParameterEventArgs e)
        {
            DeleteEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            // The enum member name from ToString must match the method name the server invokes
            // exactly. Otherwise no handler runs and DeleteEvent stays silent.
            connection.On<ParameterEventArgs>(HubClientMethodName.ReceiveParameterDeleteNotification.ToString(), (args) =>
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
