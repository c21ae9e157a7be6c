// Part of the SQL Server stand-in: one client connection speaking TDS 7.4 without encryption
// (PRELOGIN, LOGIN7 with any SQL login, SQL batches, sp_executesql RPC calls, attention).
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

public class TdsSession
{
    private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
    private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
    private static readonly Encoding Latin1 = Encoding.Latin1;

    private readonly TcpClient client;
    private readonly string dataFolder;
    private NetworkStream stream;
    private SqliteConnection db;
    private int packetSize = 4096;

    public TdsSession(TcpClient client, string dataFolder)
    {
        this.client = client;
        this.dataFolder = dataFolder;
    }

    public void RunAsync()
    {
        try
        {
            using (client)
            {
                stream = client.GetStream();
                while (true)
                {
                    var (type, payload) = ReadMessage();
                    if (payload == null) break;
                    var response = new TokenWriter();
                    switch (type)
                    {
                        case 0x12: Prelogin(response); break;
                        case 0x10: Login(payload, response); break;
                        case 0x01: Batch(payload, response); break;
                        case 0x03: Rpc(payload, response); break;
                        case 0x06: response.Done(0xFD, DoneAttn, 0, 0); break;
                        default: response.Done(0xFD, 0, 0, 0); break;
                    }
                    Send(response.ToArray());
                }
            }
        }
        catch (IOException) { }
        catch (Exception ex) { Console.Error.WriteLine(ex); }
        finally { db?.Dispose(); }
    }

    private (int, byte[]) ReadMessage()
    {
        var message = new MemoryStream();
        int type = 0;
        var header = new byte[8];
        while (true)
        {
            if (!ReadExactly(header)) return (0, null);
            type = header[0];
            int length = (header[2] << 8) | header[3];
            var body = new byte[length - 8];
            if (!ReadExactly(body)) return (0, null);
            message.Write(body);
            if ((header[1] & 0x01) != 0) return (type, message.ToArray());
        }
    }

    private bool ReadExactly(byte[] buffer)
    {
        int read = 0;
        while (read < buffer.Length)
        {
            int n = stream.Read(buffer, read, buffer.Length - read);
            if (n == 0) return false;
            read += n;
        }
        return true;
    }

    private void Send(byte[] data)
    {
        int max = packetSize - 8;
        byte id = 1;
        for (int offset = 0; offset < data.Length || offset == 0; offset += max)
        {
            int size = Math.Min(max, data.Length - offset);
            bool last = offset + size >= data.Length;
            var packet = new byte[size + 8];
            packet[0] = 0x04;
            packet[1] = (byte)(last ? 0x01 : 0x00);
            packet[2] = (byte)((size + 8) >> 8);
            packet[3] = (byte)(size + 8);
            // Bytes 4 and 5 of the header, which carry the server process id from SQL Server,
            // always stay zero in this stub.
            packet[6] = id++;
            Array.Copy(data, offset, packet, 8, size);
            stream.Write(packet);
            if (last) break;
        }
    }

    private static void Prelogin(TokenWriter w)
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, terminator; then their data.
        byte[] options = { 0x00, 0x01, 0x02, 0x03, 0x04 };
        byte[][] data = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, Array.Empty<byte>(), new byte[] { 0 } };
        int offset = options.Length * 5 + 1;
        for (int i = 0; i < options.Length; i++)
        {
            w.Byte(options[i]);
            w.UShortBE((ushort)offset);
            w.UShortBE((ushort)data[i].Length);
            offset += data[i].Length;
        }
        w.Byte(0xFF);
        foreach (var d in data) w.Bytes(d);
    }

    /// <summary>
    /// Any login is accepted here: the user name and password are never read, only the packet size
    /// and the database name, whereas SQL Server rejects a login whose credentials it cannot
    /// verify.
    /// </summary>
    private void Login(byte[] p, TokenWriter w)
    {
        int requested = BitConverter.ToInt32(p, 8);
        if (requested >= 512 && requested <= 32767) packetSize = requested;
        string database = Encoding.Unicode.GetString(p, BitConverter.ToUInt16(p, 68), BitConverter.ToUInt16(p, 70) * 2);
        db = new SqliteConnection($"Data Source={Program.CatalogFile(dataFolder, database)};Default Timeout=30");
        db.Open();

        w.EnvChange(1, database, "master");
        w.Byte(0xE3); w.UShort(1 + 1 + Collation.Length + 1); w.Byte(7); w.Byte((byte)Collation.Length); w.Bytes(Collation); w.Byte(0);
        w.EnvChange(4, packetSize.ToString(), "4096");
        const string name = "Microsoft SQL Server";
        w.Byte(0xAD); w.UShort((ushort)(1 + 4 + 1 + name.Length * 2 + 4));
        w.Byte(1); w.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); w.BVarChar(name); w.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
        w.Done(0xFD, 0, 0, 0);
    }

    private static int SkipAllHeaders(byte[] p) => BitConverter.ToInt32(p, 0);

    private void Batch(byte[] p, TokenWriter w)
    {
        int start = SkipAllHeaders(p);
        string sql = Encoding.Unicode.GetString(p, start, p.Length - start);
        Execute(sql, new Dictionary<string, object>(), w, inProc: false);
        w.Done(0xFD, 0, 0, 0);
    }

    private void Rpc(byte[] p, TokenWriter w)
    {
        var r = new TdsReader(p, SkipAllHeaders(p));
        ushort nameLength = r.UShort();
        string procedure = nameLength == 0xFFFF ? (r.UShort() == 10 ? "sp_executesql" : "?") : r.Unicode(nameLength);
        r.UShort(); // option flags
        var values = new List<(string Name, object Value)>();
        while (!r.End && r.Peek() != 0x80 && r.Peek() != 0xFF)
        {
            string name = r.Unicode(r.Byte());
            r.Byte(); // status flags
            values.Add((name, r.TypedValue()));
        }
        // Only sp_executesql is run; any other procedure name gets this not-found error, whereas
        // SQL Server runs any stored procedure that exists in the database.
        if (!procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) || values.Count == 0)
        {
            w.Error($"Could not find stored procedure '{procedure}'.");
            w.Done(0xFE, DoneError, 0, 0);
            return;
        }
        var parameters = new Dictionary<string, object>();
        foreach (var (name, value) in values.Skip(2))
            parameters[name.ToLowerInvariant()] = value;
        Execute((string)values[0].Value, parameters, w, inProc: true);
        w.Byte(0x79); w.Int(0);
        w.Done(0xFE, 0, 0, 0);
    }

    /// <summary>Runs each statement of the batch; stops at the first error, which reaches the client.</summary>
    private void Execute(string batch, Dictionary<string, object> parameters, TokenWriter w, bool inProc)
    {
        byte doneToken = inProc ? (byte)0xFF : (byte)0xFD;
        foreach (string statement in TsqlTranslator.SplitStatements(batch))
        {
            string kind = TsqlTranslator.Kind(statement);
            ushort curCmd = kind switch { "SELECT" => 0xC1, "INSERT" => 0xC3, "DELETE" => 0xC4, "UPDATE" => 0xC5, _ => 0 };
            try
            {
                using var cmd = db.CreateCommand();
                // Each statement runs on SQLite after translation, not as T-SQL on SQL Server, so
                // the error messages a client sees are SQLite's.
                cmd.CommandText = TsqlTranslator.Translate(statement);
                foreach (var (name, value) in parameters)
                    cmd.Parameters.AddWithValue(name, ToSqlite(value));
                using var reader = cmd.ExecuteReader();
                if (reader.FieldCount > 0)
                {
                    var result = ResultSet.Read(reader, statement);
                    result.Write(w);
                    w.Done(doneToken, (ushort)(DoneCount | DoneMore), curCmd, result.Rows.Count);
                }
                else
                {
                    ushort status = curCmd == 0 ? DoneMore : (ushort)(DoneCount | DoneMore);
                    w.Done(doneToken, status, curCmd, Math.Max(0, reader.RecordsAffected));
                }
            }
            catch (Exception ex) when (ex is SqliteException || ex is InvalidOperationException || ex is FormatException)
            {
                w.Error(ex.Message);
                w.Done(doneToken, (ushort)(DoneError | DoneMore), curCmd, 0);
                return;
            }
        }
    }

    private static object ToSqlite(object value) => value switch
    {
        null => DBNull.Value,
        bool b => b ? 1L : 0L,
        byte or short or int or long => Convert.ToInt64(value),
        float or decimal => Convert.ToDouble(value),
        DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.fff"),
        Guid g => g.ToString(),
        _ => value
    };
}
