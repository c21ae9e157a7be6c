/*
 * Relays notifications from the "RecordingHub" SignalR hub to RecordingEvent subscribers: the
 * constructor builds the connection, ConnectToHub attaches the handler and connects, and
 * DisposeConnection ends it.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class RecordingEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public RecordingEvents() : base()
        {
            connection = InitHub("RecordingHub");
        }

        public event EventHandler<RecordingEventArgs> RecordingEvent;
        public void RaiseEvent(RecordingEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(RecordingEventArgs e)
        {
            RecordingEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            // Call ConnectToHub once per instance. A second call adds another handler under the
            // same method name, and each notification would then raise RecordingEvent once per
            // handler.
            connection.On<RecordingEventArgs>(HubClientMethodName.ReceiveRecordingNotification.ToString(), (args) =>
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
