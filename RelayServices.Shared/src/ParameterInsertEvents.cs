/*
 * Relays insert notifications from the "ParameterInsertHub" SignalR hub to InsertEvent
 * subscribers: the constructor builds the connection, ConnectToHub attaches the handler and
 * connects, and DisposeConnection ends it.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class ParameterInsertEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public ParameterInsertEvents() : base()
        {
            connection = InitHub("ParameterInsertHub");
        }

        public event EventHandler<ParameterEventArgs> InsertEvent;
        public void RaiseEvent(ParameterEventArgs args)
        {
            OnEvent(args);
        }
        /// <summary>
        /// OnEvent is virtual, so a subclass can filter ParameterEventArgs before subscribers see
        /// them. With no subscribers, the null check makes it a no-op.
        /// </summary>
        protected virtual void OnEvent(ParameterEventArgs e)
        {
            InsertEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            connection.On<ParameterEventArgs>(HubClientMethodName.ReceiveParameterInsertNotification.ToString(), (args) =>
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
