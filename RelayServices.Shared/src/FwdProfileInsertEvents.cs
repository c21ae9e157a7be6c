/*
 * Relays insert notifications from the "FwdProfileInsertHub" SignalR hub to InsertEvent
 * subscribers: the constructor builds the connection, ConnectToHub attaches the handler and
 * connects, and DisposeConnection ends it.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class FwdProfileInsertEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public FwdProfileInsertEvents() : base()
        {
            connection = InitHub("FwdProfileInsertHub");
        }

        public event EventHandler<FwdProfileEventArgs> InsertEvent;
        public void RaiseEvent(FwdProfileEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(FwdProfileEventArgs e)
        {
            InsertEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            // The handler is attached before TryInitialConnect, so it is in place once the
            // connection is up. Each received FwdProfileEventArgs is passed unchanged to
            // RaiseEvent.
            connection.On<FwdProfileEventArgs>(HubClientMethodName.ReceiveFwdProfileInsertNotification.ToString(), (args) =>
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
