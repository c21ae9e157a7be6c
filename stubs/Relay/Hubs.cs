// Part of the relay stand-in: the SignalR hubs the event classes of RelayServices.Shared open.
// Every hub name is mapped to the same hub class; each connection joins the group of the hub it
// opened, and a notification goes to that group only, with that hub's own client method name.
using Microsoft.AspNetCore.SignalR;

namespace RelayStandIn;

public class RelayHub : Hub
{
    public override async Task OnConnectedAsync()
    {
        string hub = Hubs.Canonical(Context.GetHttpContext()?.Request.Path.Value?.Trim('/'));
        if (hub != null) await Groups.AddToGroupAsync(Context.ConnectionId, hub);
        await base.OnConnectedAsync();
    }
}

public static class Hubs
{
    public static readonly Dictionary<string, string> MethodByHub = new(StringComparer.OrdinalIgnoreCase)
    {
        ["cdrHub"] = "ReceiveCdrNotification",
        ["ConnectionInsertHub"] = "ReceiveConnectionInsertNotification",
        ["ConnectionUpdateHub"] = "ReceiveConnectionUpdateNotification",
        ["ConnectionDeleteHub"] = "ReceiveConnectionDeleteNotification",
        ["dnInsertHub"] = "ReceiveDnInsertNotification",
        ["dnUpdateHub"] = "ReceiveDnUpdateNotification",
        ["dnDeleteHub"] = "ReceiveDnDeleteNotification",
        ["FwdProfileInsertHub"] = "ReceiveFwdProfileInsertNotification",
        ["FwdProfileUpdateHub"] = "ReceiveFwdProfileUpdateNotification",
        ["FwdProfileDeleteHub"] = "ReceiveFwdProfileDeleteNotification",
        ["groupInsertHub"] = "ReceiveGroupInsertNotification",
        ["groupUpdateHub"] = "ReceiveGroupUpdateNotification",
        ["groupDeleteHub"] = "ReceiveGroupDeleteNotification",
        ["OutboundRuleInsertHub"] = "ReceiveOutboundRuleInsertNotification",
        ["OutboundRuleUpdateHub"] = "ReceiveOutboundRuleUpdateNotification",
        ["OutboundRuleDeleteHub"] = "ReceiveOutboundRuleDeleteNotification",
        ["ParameterInsertHub"] = "ReceiveParameterInsertNotification",
        ["ParameterUpdateHub"] = "ReceiveParameterUpdateNotification",
        ["ParameterDeleteHub"] = "ReceiveParameterDeleteNotification",
        ["PresenceUpdateHub"] = "ReceivePresenceUpdateNotification",
        ["queueLoginStatusUpdateHub"] = "ReceiveQueueLoginStatusUpdateNotification",
        ["RecordingHub"] = "ReceiveRecordingNotification",
        ["RegistrationInsertHub"] = "ReceiveRegistrationInsertNotification",
        ["RegistrationUpdateHub"] = "ReceiveRegistrationUpdateNotification",
        ["RegistrationDeleteHub"] = "ReceiveRegistrationDeleteNotification",
        ["tcxInsertHub"] = "TcxInserted",
        ["TcxUpdateHub"] = "TcxUpdated",
        ["tcxDeleteHub"] = "ReceiveTcxDeleteNotification",
        ["TransactionInsertHub"] = "TransactionInserted",
        ["TransactionUpdateHub"] = "TransactionUpdated",
        ["TransactionDeleteHub"] = "TransactionDeleted",
        ["voicemailHub"] = "VoicemailProgress",
    };

    public static string Canonical(string hub) => hub == null ? null : MethodByHub.Keys.FirstOrDefault(k => k.Equals(hub, StringComparison.OrdinalIgnoreCase));

    public static Task Send(IHubContext<RelayHub> context, string hub, object payload) =>
        context.Clients.Group(Canonical(hub)).SendAsync(MethodByHub[hub], payload);
}
