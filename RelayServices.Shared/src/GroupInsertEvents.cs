/*
 * Relays insert notifications from the "groupInsertHub" SignalR hub to InsertEvent subscribers:
 * the constructor builds the connection, ConnectToHub attaches the handler and connects, and
 * DisposeConnection ends it.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class GroupInsertEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public GroupInsertEvents() : base()
        {
            connection = InitHub("groupInsertHub");
        }

        public event EventHandler<GroupEventArgs> InsertEvent;
        public void RaiseEvent(GroupEventArgs args)
        {
            OnEvent(args);
        }
        /// <summary>
        /// OnEvent is virtual, so a subclass can intercept GroupEventArgs before they reach
        /// subscribers. With no subscribers, the null check makes the notification a no-op.
        /// </summary>
        protected virtual void OnEvent(GroupEventArgs e)
        {
            InsertEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            connection.On<GroupEventArgs>(HubClientMethodName.ReceiveGroupInsertNotification.ToString(), (args) =>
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
