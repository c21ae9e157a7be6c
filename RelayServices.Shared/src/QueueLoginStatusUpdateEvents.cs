/*
 * Relays notifications from the "queueLoginStatusUpdateHub" SignalR hub to UpdateEvent, going from
 * the hub callback through RaiseEvent and OnEvent to the event.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class QueueLoginStatusUpdateEvents : HubBase
    {
        /// <summary>
        /// This field is static, so every instance shares one connection and each new instance's
        /// constructor overwrites it. ConnectToHub and DisposeConnection then act on the most
        /// recently built connection, whichever instance calls them.
        /// </summary>
        public static HubConnection connection;

        public QueueLoginStatusUpdateEvents() : base()
        {
            connection = InitHub("queueLoginStatusUpdateHub");
        }

        public event EventHandler<QueueLoginStatusUpdateEventArgs> UpdateEvent;
        public void RaiseEvent(QueueLoginStatusUpdateEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(QueueLoginStatusUpdateEventArgs e)
        {
            UpdateEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            connection.On<QueueLoginStatusUpdateEventArgs>(HubClientMethodName.ReceiveQueueLoginStatusUpdateNotification.ToString(), (args) =>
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
