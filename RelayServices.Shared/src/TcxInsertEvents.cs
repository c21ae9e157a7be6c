/*
 * Listens on tcxInsertHub for the TcxInserted client method and re-raises each message as the
 * InsertEvent .NET event. The constructor builds the connection, and ConnectToHub must then be
 * called to register the handler and start the connection.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using RelayServices.Data;
using RelayServices.Data.TcxClones;

namespace RelayServices.Shared
{
    public class TcxInsertEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        HubConnection connection;
        public TcxInsertEvents()
        {
            connection = InitHub("tcxInsertHub");
        }

        public event EventHandler<NotificationEventArgs> InsertEvent;

        public void RaiseEvent(NotificationEventArgs args)
        {
            this.OnEvent(args);
        }
        protected virtual void OnEvent(NotificationEventArgs e)
        {
            this.InsertEvent?.Invoke(this, e);
        }
        public async Task ConnectToHub()
        {
            // Registered before starting, so no message arrives unhandled; calling ConnectToHub
            // twice adds a second handler and raises each message twice.
            connection.On<NotificationEventArgs>(HubClientMethodName.TcxInserted.ToString(), (args) =>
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
