/*
 * Relays delete notifications from the "groupDeleteHub" SignalR hub to DeleteEvent subscribers:
 * the constructor builds the connection, ConnectToHub attaches the handler and connects, and
 * DisposeConnection ends it.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class GroupDeleteEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public GroupDeleteEvents() : base()
        {
            connection = InitHub("groupDeleteHub");
        }

        public event EventHandler<GroupEventArgs> DeleteEvent;
        public void RaiseEvent(GroupEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(GroupEventArgs e)
        {
            DeleteEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            // The enum member name from ToString must match the name the server invokes, or the
            // handler never runs. The handler is attached before connecting.
            connection.On<GroupEventArgs>(HubClientMethodName.ReceiveGroupDeleteNotification.ToString(), (args) =>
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
