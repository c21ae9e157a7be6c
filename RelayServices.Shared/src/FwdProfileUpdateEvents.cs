/*
 * Expected call order: construct, subscribe to UpdateEvent, await ConnectToHub, and later await
 * DisposeConnection. Messages that arrive while UpdateEvent has no subscribers are dropped by the
 * null check in OnEvent.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    /// <summary>
    /// Raises UpdateEvent for each forwarding-profile update notification received on
    /// "FwdProfileUpdateHub".
    /// </summary>
    public class FwdProfileUpdateEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        /// <summary>
        /// The constructor only stores the connection returned by InitHub. Handler registration and
        /// TryInitialConnect happen in ConnectToHub.
        /// </summary>
        public FwdProfileUpdateEvents() : base()
        {
            connection = InitHub("FwdProfileUpdateHub");
        }

        public event EventHandler<FwdProfileEventArgs> UpdateEvent;
        public void RaiseEvent(FwdProfileEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(FwdProfileEventArgs e)
        {
            UpdateEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            // Call ConnectToHub once per instance. A second call adds another handler under the
            // same method name, and each notification would then raise UpdateEvent once per
            // handler.
            connection.On<FwdProfileEventArgs>(HubClientMethodName.ReceiveFwdProfileUpdateNotification.ToString(), (args) =>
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
