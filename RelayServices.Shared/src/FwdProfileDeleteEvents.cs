/*
 * Relays delete notifications from the "FwdProfileDeleteHub" SignalR hub to DeleteEvent
 * subscribers: the constructor builds the connection, ConnectToHub attaches the handler and
 * connects, and DisposeConnection ends it.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class FwdProfileDeleteEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        /// <summary>
        /// The constructor only stores the connection returned by InitHub. The handler and
        /// TryInitialConnect come later in ConnectToHub, so subscribe to DeleteEvent before calling
        /// it.
        /// </summary>
        public FwdProfileDeleteEvents() : base()
        {
            connection = InitHub("FwdProfileDeleteHub");
        }

        public event EventHandler<FwdProfileEventArgs> DeleteEvent;
        public void RaiseEvent(FwdProfileEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(FwdProfileEventArgs e)
        {
            DeleteEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            connection.On<FwdProfileEventArgs>(HubClientMethodName.ReceiveFwdProfileDeleteNotification.ToString(), (args) =>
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
