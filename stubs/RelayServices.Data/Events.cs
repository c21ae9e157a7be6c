// Stand-in for the relay's event data classes (RelayServices.Data): the hub payloads that the
// event classes of RelayServices.Shared receive, with the properties the parts read.
using RelayServices.Data.TcxClones;

namespace RelayServices.Data
{
    /// <summary>The client method name each hub sends its notifications with.</summary>
    public enum HubClientMethodName
    {
        ReceiveCdrNotification,
        ReceiveConnectionDeleteNotification,
        ReceiveConnectionInsertNotification,
        ReceiveConnectionUpdateNotification,
        ReceiveDnDeleteNotification,
        ReceiveDnInsertNotification,
        ReceiveDnUpdateNotification,
        ReceiveFwdProfileDeleteNotification,
        ReceiveFwdProfileInsertNotification,
        ReceiveFwdProfileUpdateNotification,
        ReceiveGroupDeleteNotification,
        ReceiveGroupInsertNotification,
        ReceiveGroupUpdateNotification,
        ReceiveOutboundRuleDeleteNotification,
        ReceiveOutboundRuleInsertNotification,
        ReceiveOutboundRuleUpdateNotification,
        ReceiveParameterDeleteNotification,
        ReceiveParameterInsertNotification,
        ReceiveParameterUpdateNotification,
        ReceivePresenceUpdateNotification,
        ReceiveQueueLoginStatusUpdateNotification,
        ReceiveRecordingNotification,
        ReceiveRegistrationDeleteNotification,
        ReceiveRegistrationInsertNotification,
        ReceiveRegistrationUpdateNotification,
        ReceiveTcxDeleteNotification,
        TcxInserted,
        TcxUpdated,
        TransactionDeleted,
        TransactionInserted,
        TransactionUpdated,
        VoicemailProgress
    }

    /// <summary>What happened to the object a notification is about.</summary>
    public enum NotificationAction
    {
        INSERT,
        UPDATE,
        DELETE
    }

    public class ConnectionEventArgs
    {
        public NotificationAction Action { get; set; }
        public ActiveConnection ActiveConnection { get; set; }
    }

    public class FwdProfileEventArgs
    {
        public NotificationAction Action { get; set; }
    }

    public class CdrEventArgs { }
    public class DnEventArgs { }
    public class GroupEventArgs { }
    public class NotificationEventArgs { }
    public class OutboundRuleEventArgs { }
    public class ParameterEventArgs { }
    public class PresenceEventArgs { }
    public class QueueLoginStatusUpdateEventArgs { }
    public class RecordingEventArgs { }
    public class RegistrationEventArgs { }
    public class VoicemailEventArgs { }
}
