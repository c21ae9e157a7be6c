// Stand-in for the relay server (it commands the phone system, which can't be had here).
// Usage: RelayStandIn --port 8800 --files <folder> --phonesystem <phonesystem.json>
// REST: /{ApiVersion}/<Resource>/<parameters>, as RelayServices.Shared.Client sends them.
// Hubs: /<HubName> (MessagePack). Local-only: /standin/connections, /standin/notify/<hub>, /standin/version, /standin/actions.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.SignalR;
using RelayServices.Data;
using RelayServices.Data.TcxClones;
using RelayStandIn;

var options = args.Select((a, i) => (a, i)).Where(x => x.a.StartsWith("--") && x.i + 1 < args.Length).ToDictionary(x => x.a, x => args[x.i + 1]);
string port = options.GetValueOrDefault("--port", "8800");
var phone = PhoneSystem.Load(options.GetValueOrDefault("--phonesystem", "phonesystem.json"), options.GetValueOrDefault("--files", "files"));

var builder = WebApplication.CreateBuilder();
builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.AddSignalR().AddMessagePackProtocol();
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.Converters.Add(new JsonStringEnumConverter()));
var app = builder.Build();

foreach (var hub in Hubs.MethodByHub.Keys)
    app.MapHub<RelayHub>("/" + hub);

var random = new Random();
IResult Json(object value) => Results.Json(value);
IResult Text(string value) => Results.Text(value);

// The parameter list the client builds: { 'name': 'value', ... }.
Dictionary<string, string> Parameters(string text) =>
    Regex.Matches(text ?? "", @"'([^']*)'\s*:\s*'([^']*)'").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
string Decode(string base64) => Encoding.UTF8.GetString(Convert.FromBase64String(base64 ?? ""));

app.MapMethods("/{version}/{**rest}", new[] { "GET", "POST" }, async (HttpContext http, IHubContext<RelayHub> hubs) =>
{
    string rest = http.Request.Path.Value.Substring(http.Request.Path.Value.IndexOf('/', 1) + 1);
    int slash = rest.IndexOf('/');
    string resource = slash < 0 ? rest : rest.Substring(0, slash);
    string argument = slash < 0 ? "" : rest.Substring(slash + 1);
    var p = Parameters(argument);
    // A barge takes the phone system a moment to set up before its leg exists.
    if (resource == "BargeInCall") await Task.Delay(250);
    lock (phone.Lock)
    {
        switch (resource)
        {
            case "Get3CXVersion": return Json(phone.Version);
            case "Get3CXFullVersion": return Json(phone.FullVersion);
            case "GetServerOperatingSystem": return Text(phone.OperatingSystem);
            case "GetPromptsPath": return Text(phone.PromptsPath);
            case "GetCFDVoiceAppRootPath": return Text(phone.CallFlowRootPath);
            case "Get3cxBinPath": return Json(phone.BinPath);
            case "GetAllCFDs": return Json(phone.CallFlows);
            case "GetQueues": return Json(phone.Queues.Select(q => phone.Queue(q.Number)).ToList());
            case "GetQueueExtension": return Json(phone.Queue(p.GetValueOrDefault("queueNumber")));
            case "GetIVRs": return Json(phone.IVRs);
            case "DeleteIVR":
                phone.IVRs.RemoveAll(i => i.Number == argument);
                return Json(true);
            case "IVR" when http.Request.Method == "GET":
                return Json(phone.IVRs.FirstOrDefault(i => i.Number == argument) ?? new IVR());
            case "IVR":
            {
                string number = p.GetValueOrDefault("ivrNumber");
                var existing = phone.FindDN(number);
                if (string.IsNullOrEmpty(number) || (existing != null && existing.ActualTypeName != "IVR")) return Results.BadRequest();
                phone.IVRs.RemoveAll(i => i.Number == number);
                var ivr = new IVR
                {
                    Number = number, Name = Decode(p.GetValueOrDefault("ivrName")), ActualTypeName = "IVR",
                    PromptFilename = Decode(p.GetValueOrDefault("ivrPromptFile")), ForwardType = p.GetValueOrDefault("ivrForwardType"),
                    TimeoutForwardDN = p.GetValueOrDefault("ivrTimeoutForwardDn"), Timeout = p.GetValueOrDefault("ivrTimeout")
                };
                phone.IVRs.Add(ivr);
                return Json(ivr);
            }
            case "GetExtensionByNumber":
                return Json(phone.Extension(argument, new string(Enumerable.Range(0, 6).Select(_ => (char)random.Next('a', 'z' + 1)).ToArray())));
            case "GetExtensionGroups": return Json(phone.Groups.Select(phone.Group).ToList());
            case "GetMyGroups":
            {
                string ext = p.GetValueOrDefault("extNumber");
                bool managerOnly = bool.TryParse(p.GetValueOrDefault("managerOnly"), out bool m) && m;
                return Json(phone.Groups.Where(g => string.IsNullOrEmpty(ext) || g.Managers.Contains(ext) || (!managerOnly && g.Members.Contains(ext))).Select(phone.Group).ToList());
            }
            case "GetActiveConnectionsByIVR":
            {
                string ivr = p.GetValueOrDefault("IVRNumber"), party = p.GetValueOrDefault("ExternalParty");
                return Json(phone.Connections.Where(c => c.DN?.Number == ivr && (string.IsNullOrEmpty(party) || c.ExternalParty == party || c.InternalParty?.Number == party)).ToList());
            }
            case "BargeInCall":
            {
                string with = p.GetValueOrDefault("bargeInWithExt"), into = p.GetValueOrDefault("activeCallExt");
                var call = phone.Connections.FirstOrDefault(c => c.DN?.Number == into && c.Status == ConnectionStatus.Talking);
                phone.Record("BargeInCall", ("bargeInWithExt", with), ("activeCallExt", into), ("callId", call?.CallID.ToString()));
                var dn = phone.FindDN(with);
                if (call == null || dn == null) return Json(false);
                var leg = phone.AddConnection(new ActiveConnection
                {
                    CallID = call.CallID, HistoryIDOfTheCall = call.HistoryIDOfTheCall, DN = dn, Status = ConnectionStatus.Talking,
                    InternalParty = call.DN, ExternalParty = into, IsInbound = false
                });
                _ = Hubs.Send(hubs, "ConnectionInsertHub", leg);
                return Json(true);
            }
            case "DropCall":
            {
                int.TryParse(p.GetValueOrDefault("callId"), out int callId);
                string ext = p.GetValueOrDefault("extNumber");
                phone.Record("DropCall", ("callId", callId.ToString()), ("extNumber", ext));
                var gone = phone.RemoveConnection(callId, ext);
                if (gone != null) _ = Hubs.Send(hubs, "ConnectionDeleteHub", gone);
                return Json(gone != null);
            }
            case "MakeCall":
            {
                string from = p.GetValueOrDefault("dn_from"), to = p.GetValueOrDefault("number_to");
                phone.Record("MakeCall", ("dn_from", from), ("number_to", to));
                var dn = phone.FindDN(from);
                if (dn == null) return Json(false);
                int callId = phone.Connections.Select(c => c.CallID).DefaultIfEmpty(1000).Max() + 1;
                var leg = phone.AddConnection(new ActiveConnection
                {
                    CallID = callId, HistoryIDOfTheCall = callId.ToString(), DN = dn, Status = ConnectionStatus.Ringing,
                    ExternalParty = to, IsInbound = false, AttachedData = new() { ["extnumber"] = "MakeCall" }
                });
                _ = Hubs.Send(hubs, "ConnectionInsertHub", leg);
                return Json(true);
            }
            case "GUIInstallerCFDPublish":
            {
                string package = phone.Map(phone.RelayUploadPath + argument);
                phone.Record("GUIInstallerCFDPublish", ("callflowName", argument));
                if (!File.Exists(package)) return Json(false);
                string name = Path.GetFileNameWithoutExtension(argument);
                System.IO.Compression.ZipFile.ExtractToDirectory(package, phone.Map(phone.CallFlowRootPath + name), true);
                if (!phone.CallFlows.Contains(name)) phone.CallFlows.Add(name);
                return Json(true);
            }
            case "SetLinuxFolderPermissions":
            {
                string folder = Decode(p.GetValueOrDefault("folderPath"));
                phone.Record("SetLinuxFolderPermissions", ("folderPath", folder), ("permissions", Decode(p.GetValueOrDefault("permissions"))));
                return Json(Directory.Exists(phone.Map(folder)));
            }
            case "FileWavDuration":
            {
                var length = PhoneSystem.WavLength(phone.Map(Decode(p.GetValueOrDefault("filePath"))));
                return length == null ? Results.NotFound() : Json(length.Value.ToString());
            }
            case "FileDownload":
            {
                string file = phone.Map(Decode(p.GetValueOrDefault("sourcePath")));
                if (!File.Exists(file)) return Results.NotFound();
                string type = Decode(p.GetValueOrDefault("contentType"));
                return Results.File(File.ReadAllBytes(file), string.IsNullOrEmpty(type) ? "application/octet-stream" : type);
            }
            case "DeleteTempFile":
            {
                string file = phone.Map(Decode(p.GetValueOrDefault("FileNameWithPath")));
                bool exists = File.Exists(file);
                if (exists) File.Delete(file);
                return Json(exists);
            }
            case "DeleteTempAudioFileInCFDFolder":
            {
                // The file in the call-flow prompt folders whose name starts with the prefix.
                string root = phone.Map(phone.PromptsPath + "Callflows");
                string prefix = p.GetValueOrDefault("cfdFolderPrefix") ?? "";
                var files = Directory.Exists(root)
                    ? Directory.GetDirectories(root).Where(d => Path.GetFileName(d).StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                        .Select(d => Path.Combine(d, Path.GetFileName(p.GetValueOrDefault("promptFileName") ?? ""))).Where(File.Exists).ToList()
                    : new List<string>();
                files.ForEach(File.Delete);
                return Json(files.Count > 0);
            }
            case "TestSqlConnection":
                return Json(TestSql(Decode(argument)));
        }
    }
    if (resource == "UploadFile" && http.Request.HasFormContentType)
    {
        var form = await http.Request.ReadFormAsync();
        var upload = form.Files.FirstOrDefault();
        if (upload == null) return Json(false);
        string destination = form["destinationPath"].ToString();
        string target = phone.Map(destination);
        if (destination.EndsWith("/") || destination.EndsWith("\\") || Directory.Exists(target)) target = Path.Combine(target, upload.FileName);
        bool createPath = bool.TryParse(form["createPath"], out bool c) && c, overwrite = bool.TryParse(form["overwriteFile"], out bool o) && o;
        if (!Directory.Exists(Path.GetDirectoryName(target)) && !createPath) return Json(false);
        if (File.Exists(target) && !overwrite) return Json(false);
        Directory.CreateDirectory(Path.GetDirectoryName(target));
        await using (var file = File.Create(target)) await upload.CopyToAsync(file);
        phone.Record("UploadFile", ("destinationPath", destination));
        return Json(true);
    }
    return Results.NotFound();
});

// Local-only endpoints: a run or a test reports the phone system's calls and reads back what the relay did.
bool Local(HttpContext http) => IPAddress.IsLoopback(http.Connection.RemoteIpAddress ?? IPAddress.None);

app.MapPost("/standin/connections", async (HttpContext http, ActiveConnection connection, IHubContext<RelayHub> hubs) =>
{
    if (!Local(http)) return Results.Forbid();
    var change = phone.AddConnection(connection);
    await Hubs.Send(hubs, "ConnectionInsertHub", change);
    return Results.Json(change.ActiveConnection);
});
app.MapPut("/standin/connections", async (HttpContext http, ActiveConnection connection, IHubContext<RelayHub> hubs) =>
{
    if (!Local(http)) return Results.Forbid();
    var change = phone.UpdateConnection(connection);
    if (change == null) return Results.NotFound();
    await Hubs.Send(hubs, "ConnectionUpdateHub", change);
    return Results.Json(change.ActiveConnection);
});
app.MapDelete("/standin/connections/{callId:int}/{number}", async (HttpContext http, int callId, string number, IHubContext<RelayHub> hubs) =>
{
    if (!Local(http)) return Results.Forbid();
    var change = phone.RemoveConnection(callId, number);
    if (change == null) return Results.NotFound();
    await Hubs.Send(hubs, "ConnectionDeleteHub", change);
    return Results.Ok();
});
app.MapGet("/standin/connections", (HttpContext http) => Local(http) ? Results.Json(phone.Connections) : Results.Forbid());
app.MapPost("/standin/notify/{hub}", async (HttpContext http, string hub, JsonElement payload, IHubContext<RelayHub> hubs) =>
{
    if (!Local(http)) return Results.Forbid();
    if (Hubs.Canonical(hub) == null) return Results.NotFound();
    await Hubs.Send(hubs, Hubs.Canonical(hub), Plain(payload));
    return Results.Ok();
});
// Sets the phone system's version ("18.0.5.418": Get3CXVersion then answers "18.0").
app.MapPost("/standin/version/{fullVersion}", (HttpContext http, string fullVersion) =>
{
    if (!Local(http)) return Results.Forbid();
    phone.FullVersion = fullVersion;
    phone.Version = string.Join(".", fullVersion.Split('.').Take(2));
    return Results.Ok();
});
app.MapGet("/standin/actions", (HttpContext http) => { lock (phone.Lock) return Local(http) ? Results.Json(phone.Actions.ToList()) : Results.Forbid(); });

Console.WriteLine($"Relay stand-in listening on 127.0.0.1:{port}, files in {phone.FilesRoot}");
app.Run();

// A JSON value as plain values, so that MessagePack sends it as a map the client reads by names.
static object Plain(JsonElement e) => e.ValueKind switch
{
    JsonValueKind.Object => e.EnumerateObject().ToDictionary(x => x.Name, x => Plain(x.Value)),
    JsonValueKind.Array => e.EnumerateArray().Select(Plain).ToList(),
    JsonValueKind.String => e.GetString(),
    JsonValueKind.Number => e.TryGetInt64(out long l) ? l : e.GetDouble(),
    JsonValueKind.True => true,
    JsonValueKind.False => false,
    _ => null
};

// "success" when the server named by the connection string's Data Source answers on its port.
static string TestSql(string connectionString)
{
    var source = Regex.Match(connectionString, @"(?:Data Source|Server)\s*=\s*(?:tcp:)?([^;,]+)(?:,(\d+))?", RegexOptions.IgnoreCase);
    if (!source.Success) return "No Data Source in the connection string.";
    try
    {
        using var client = new TcpClient();
        string host = source.Groups[1].Value.Trim();
        if (!client.ConnectAsync(host == "(local)" || host == "." ? "127.0.0.1" : host, source.Groups[2].Success ? int.Parse(source.Groups[2].Value) : 1433).Wait(3000))
            return "A network-related error occurred: the server did not answer in time.";
        return "success";
    }
    catch (Exception ex)
    {
        return "A network-related error occurred: " + ex.GetBaseException().Message;
    }
}
