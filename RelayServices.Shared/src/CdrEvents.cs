/*
 * Turns each notification from the "cdrHub" SignalR hub into a local CdrEvent: ConnectToHub wires
 * the hub callback to RaiseEvent, which fires the event through OnEvent.
 */
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using System;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class CdrEvents : HubBase
    {
        /// <summary>
        /// This field is static, so all instances share one connection and each new instance's
        /// constructor replaces it. ConnectToHub and DisposeConnection on any instance act on the
        /// most recently built connection.
        /// </summary>
        public static HubConnection connection;

        public CdrEvents() : base()
        {
            connection = InitHub("cdrHub");
        }

        public event EventHandler<CdrEventArgs> CdrEvent;
        public void RaiseEvent(CdrEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(CdrEventArgs e)
        {
            CdrEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            connection.On<CdrEventArgs>(HubClientMethodName.ReceiveCdrNotification.ToString(), (args) =>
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
