/*
 * Relays update notifications from the "groupUpdateHub" SignalR hub to UpdateEvent subscribers:
 * the constructor builds the connection, ConnectToHub attaches the handler and connects, and
 * DisposeConnection ends it.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class GroupUpdateEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public GroupUpdateEvents() : base()
        {
            connection = InitHub("groupUpdateHub");
        }

        public event EventHandler<GroupEventArgs> UpdateEvent;
        public void RaiseEvent(GroupEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(GroupEventArgs e)
        {
            UpdateEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            connection.On<GroupEventArgs>(HubClientMethodName.ReceiveGroupUpdateNotification.ToString(), (args) =>
            {
                RaiseEvent(args);
            });
            await TryInitialConnect(connection);
        }
        /// <summary>
        /// A HubConnection cannot be restarted once it has been disposed. To receive group updates
        /// again, create a new instance, which builds a fresh connection.
        /// </summary>
        public async Task DisposeConnection()
        {
            await connection.DisposeAsync();
        }
    }
}
