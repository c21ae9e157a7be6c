// Part of the relay stand-in: the small phone system it keeps in memory, loaded from a JSON file,
// with its files kept in a folder that stands for the phone system's disk.
using System.Text.Json;
using RelayServices.Data;
using RelayServices.Data.TcxClones;

namespace RelayStandIn;

public class PhoneSystem
{
    public class ExtensionEntry { public string Number { get; set; } public string FirstName { get; set; } public string LastName { get; set; } public string VoicemailPin { get; set; } }
    public class QueueEntry { public string Number { get; set; } public string Name { get; set; } public List<string> Members { get; set; } = new(); }
    public class GroupEntry { public string Name { get; set; } public List<string> Members { get; set; } = new(); public List<string> Managers { get; set; } = new(); }
    public record RecordedAction(DateTime Time, string Name, Dictionary<string, string> Args);

    public string Version { get; set; }
    public string FullVersion { get; set; }
    public string OperatingSystem { get; set; }
    public string PromptsPath { get; set; }
    public string CallFlowRootPath { get; set; }
    public string BinPath { get; set; }
    public string RelayUploadPath { get; set; }
    public List<ExtensionEntry> Extensions { get; set; } = new();
    public List<QueueEntry> Queues { get; set; } = new();
    public List<IVR> IVRs { get; set; } = new();
    public List<GroupEntry> Groups { get; set; } = new();
    public List<string> CallFlows { get; set; } = new();

    /// <summary>The folder that stands for the phone system's disk: every path the relay is given lies under it.</summary>
    public string FilesRoot { get; private set; }
    public List<ActiveConnection> Connections { get; } = new();
    public List<RecordedAction> Actions { get; } = new();
    public object Lock { get; } = new();
    private int nextCallConnectionId = 1;

    public static PhoneSystem Load(string jsonFile, string filesRoot)
    {
        var system = JsonSerializer.Deserialize<PhoneSystem>(File.ReadAllText(jsonFile));
        system.FilesRoot = Path.GetFullPath(filesRoot);
        system.IVRs.ForEach(i => i.ActualTypeName = "IVR");
        return system;
    }

    /// <summary>A phone-system path (Linux or Windows form) as a path under the files folder.</summary>
    public string Map(string hostPath)
    {
        string p = (hostPath ?? "").Replace('\\', '/');
        if (p.Length >= 2 && p[1] == ':') p = p.Substring(2);
        string full = Path.GetFullPath(Path.Combine(FilesRoot, p.TrimStart('/')));
        if (!full.StartsWith(FilesRoot)) throw new UnauthorizedAccessException(hostPath);
        return full;
    }

    public DN FindDN(string number)
    {
        var ext = Extensions.FirstOrDefault(e => e.Number == number);
        if (ext != null) return new DN { Number = number, Name = $"{ext.FirstName} {ext.LastName}", ActualTypeName = "Extension" };
        var queue = Queues.FirstOrDefault(q => q.Number == number);
        if (queue != null) return new DN { Number = number, Name = queue.Name, ActualTypeName = "Queue" };
        var ivr = IVRs.FirstOrDefault(i => i.Number == number);
        if (ivr != null) return new DN { Number = number, Name = ivr.Name, ActualTypeName = "IVR" };
        return null;
    }

    public Extension Extension(string number, string pinSuffix)
    {
        var e = Extensions.FirstOrDefault(x => x.Number == number);
        if (e == null) return null;
        // The relay sends the PIN encoded (Base64 of its UTF-8 text) and followed by six characters.
        string pin = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(e.VoicemailPin ?? "")) + pinSuffix;
        return new Extension { Number = e.Number, Name = $"{e.FirstName} {e.LastName}", ActualTypeName = "Extension", FirstName = e.FirstName, LastName = e.LastName, VMPIN = pin };
    }

    public Queue Queue(string number)
    {
        var q = Queues.FirstOrDefault(x => x.Number == number);
        return q == null ? null : new Queue { Number = q.Number, Name = q.Name, ActualTypeName = "Queue", Members = q.Members.Select(FindDN).Where(d => d != null).ToList() };
    }

    public Group Group(GroupEntry g) => new Group
    {
        Name = g.Name,
        Members = g.Members.Select(FindDN).Where(d => d != null).ToList(),
        Managers = g.Managers.Select(FindDN).Where(d => d != null).ToList()
    };

    public void Record(string name, params (string Key, string Value)[] args)
    {
        lock (Lock) Actions.Add(new RecordedAction(DateTime.Now, name, args.ToDictionary(a => a.Key, a => a.Value)));
        Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {name} {string.Join(", ", args.Select(a => a.Key + "=" + a.Value))}");
    }

    /// <summary>Adds a connection (giving it a leg id when it has none) and says what changed.</summary>
    public ConnectionEventArgs AddConnection(ActiveConnection connection)
    {
        lock (Lock)
        {
            if (connection.CallConnectionID == 0) connection.CallConnectionID = nextCallConnectionId++;
            else nextCallConnectionId = Math.Max(nextCallConnectionId, connection.CallConnectionID + 1);
            connection.AttachedData ??= new Dictionary<string, string>();
            Connections.Add(connection);
            return new ConnectionEventArgs { Action = NotificationAction.INSERT, ActiveConnection = connection };
        }
    }

    /// <summary>Replaces the leg with the same call id and number.</summary>
    public ConnectionEventArgs UpdateConnection(ActiveConnection connection)
    {
        lock (Lock)
        {
            var old = Connections.FirstOrDefault(c => c.CallID == connection.CallID && c.DN?.Number == connection.DN?.Number);
            if (old == null) return null;
            connection.CallConnectionID = old.CallConnectionID;
            connection.AttachedData ??= new Dictionary<string, string>();
            Connections[Connections.IndexOf(old)] = connection;
            return new ConnectionEventArgs { Action = NotificationAction.UPDATE, ActiveConnection = connection };
        }
    }

    public ConnectionEventArgs RemoveConnection(int callId, string number)
    {
        lock (Lock)
        {
            var old = Connections.FirstOrDefault(c => c.CallID == callId && c.DN?.Number == number);
            if (old == null) return null;
            Connections.Remove(old);
            return new ConnectionEventArgs { Action = NotificationAction.DELETE, ActiveConnection = old };
        }
    }

    /// <summary>The length of a PCM WAV file, read from its own header.</summary>
    public static TimeSpan? WavLength(string file)
    {
        if (!File.Exists(file)) return null;
        using var reader = new BinaryReader(File.OpenRead(file));
        if (new string(reader.ReadChars(4)) != "RIFF") return null;
        reader.ReadInt32();
        if (new string(reader.ReadChars(4)) != "WAVE") return null;
        int byteRate = 0;
        while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
        {
            string id = new string(reader.ReadChars(4));
            int size = reader.ReadInt32();
            long next = reader.BaseStream.Position + size + (size & 1);
            if (id == "fmt ")
            {
                reader.ReadInt16(); reader.ReadInt16(); reader.ReadInt32();
                byteRate = reader.ReadInt32();
            }
            else if (id == "data")
                return byteRate == 0 ? null : TimeSpan.FromTicks((long)Math.Round(size * (double)TimeSpan.TicksPerSecond / byteRate));
            reader.BaseStream.Position = next;
        }
        return null;
    }
}
