// Stand-in for the relay's table classes (RelayServices.Data.Models) and transfer objects
// (RelayServices.Data.DTO): Client.cs only passes them through.
namespace RelayServices.Data.Models
{
    public class cl_calls { }
    public class callhistory3 { }
    public class calldetails { }
    public class callcent_ag_dropped_calls { }
    public class cl_participants { }
    public class callcent_queuecalls { }
    public class callcent_ag_queuestatus { }
    public class chat_history_mess { }
    public class chat_dest2chat_mess { }
    public class queue { }
    public class queue2dn { }
    public class extension { }
    public class users { }
    public class voicemail { }
    public class s_voicemail { }
    public class grp { }
    public class dngrp { }
    public class dn { }
    public class cl_party_info { }
    public class cl_segments { }
    public class myphone_callhistory_v14 { }
    public class chat_message { }
    public class chat_participant { }
    public class queuedetails { }
}

namespace RelayServices.Data.DTO
{
    public enum DestinationType { None }
    public class BillingCodeInfo { }
    public class VoicemailXml { }
    public class OfficeHoliday
    {
        public string Name { get; set; }
    }
}
