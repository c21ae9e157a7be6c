/*
 * Relays delete notifications from the "tcxDeleteHub" SignalR hub to DeleteEvent subscribers as
 * NotificationEventArgs: the constructor builds the connection, ConnectToHub attaches the handler
 * and connects, and DisposeConnection ends it.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using RelayServices.Data;
using RelayServices.Data.TcxClones;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public class TcxDeleteEvents : HubBase
    {
        /// <summary>
        /// Each instance opens, and disposes, its own connection.
        /// </summary>
        private HubConnection connection;

        public TcxDeleteEvents() : base()
        {
            connection = InitHub("tcxDeleteHub");
        }

        public event EventHandler<NotificationEventArgs> DeleteEvent;
        public void RaiseEvent(NotificationEventArgs args)
        {
            OnEvent(args);
        }
        protected virtual void OnEvent(NotificationEventArgs e)
        {
            DeleteEvent?.Invoke(this, e);
        }

        public async Task ConnectToHub()
        {
            // The enum member name from ToString must match the method name the server invokes, or
            // the handler never runs. The handler is attached before TryInitialConnect, and with
            // no DeleteEvent subscribers a message is dropped.
            connection.On<NotificationEventArgs>(HubClientMethodName.ReceiveTcxDeleteNotification.ToString(), (args) =>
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
