// Stand-in for the relay's phone-system data classes (RelayServices.Data.TcxClones), with the
// properties the parts read; the types that are only passed through are left empty.
using System.Collections.Generic;

namespace RelayServices.Data.TcxClones
{
    public enum ConnectionStatus
    {
        Undefined,
        Dialing,
        Ringing,
        Connected,
        Talking,
        Held
    }

    /// <summary>A phone-system number: an extension, a queue, an IVR and so on.</summary>
    public class DN
    {
        public string Number { get; set; }
        public string Name { get; set; }
        /// <summary>The kind of number: "Extension", "Queue", "IVR", "ExternalLine".</summary>
        public string ActualTypeName { get; set; }
    }

    public class Extension : DN
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>The voicemail PIN; the relay sends it encoded, and Client decodes it.</summary>
        public string VMPIN { get; set; }
    }

    public class Queue : DN
    {
        public List<DN> Members { get; set; } = new List<DN>();
    }

    public class IVR : DN
    {
        public string PromptFilename { get; set; }
        public string ForwardType { get; set; }
        public string TimeoutForwardDN { get; set; }
        public string Timeout { get; set; }
    }

    /// <summary>An extension group with its members and managers.</summary>
    public class Group
    {
        public string Name { get; set; }
        public List<DN> Members { get; set; } = new List<DN>();
        public List<DN> Managers { get; set; } = new List<DN>();
    }

    /// <summary>One leg of a call on the phone system.</summary>
    public class ActiveConnection
    {
        public int CallID { get; set; }
        public int CallConnectionID { get; set; }
        public string HistoryIDOfTheCall { get; set; }
        /// <summary>The number this leg is on.</summary>
        public DN DN { get; set; }
        public ConnectionStatus Status { get; set; }
        /// <summary>The other party when it is a phone-system number, such as the queue that passed the call.</summary>
        public DN InternalParty { get; set; }
        /// <summary>The outside number of the call.</summary>
        public string ExternalParty { get; set; }
        public bool IsInbound { get; set; }
        public Dictionary<string, string> AttachedData { get; set; } = new Dictionary<string, string>();
    }

    public class Parameter { }
    public class ParkExtension { }
    public class QueueAgent { }
    public class RingGroup { }
    public class GroupMemberExtension { }
    public class DNProperty { }
    public class OutboundRule { }
    public class RegistrarRecord { }
    public class Schedule { }
}
