// Part of the SQL Server stand-in: reading TDS values and writing TDS tokens.
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

public class TokenWriter
{
    private readonly MemoryStream buffer = new();
    public byte[] ToArray() => buffer.ToArray();
    public void Byte(byte b) => buffer.WriteByte(b);
    public void Bytes(byte[] b) => buffer.Write(b);
    public void UShort(int v) => Bytes(BitConverter.GetBytes((ushort)v));
    public void UShortBE(ushort v) { Byte((byte)(v >> 8)); Byte((byte)v); }
    public void Int(int v) => Bytes(BitConverter.GetBytes(v));
    public void BVarChar(string s) { Byte((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { UShort(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    public void EnvChange(byte type, string newValue, string oldValue)
    {
        Byte(0xE3); UShort(1 + 1 + newValue.Length * 2 + 1 + oldValue.Length * 2);
        Byte(type); BVarChar(newValue); BVarChar(oldValue);
    }

    public void Done(byte token, ushort status, ushort curCmd, long rowCount)
    {
        Byte(token); UShort(status); UShort(curCmd); Bytes(BitConverter.GetBytes(rowCount));
    }

    /// <summary>An error of class 16, which the client raises as SqlException.</summary>
    public void Error(string message)
    {
        const string server = "SqlServerStandIn";
        if (message.Length > 2000) message = message.Substring(0, 2000);
        Byte(0xAA); UShort(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4);
        Int(50000); Byte(1); Byte(16); UsVarChar(message); BVarChar(server); BVarChar(""); Int(1);
    }
}

public class TdsReader
{
    private readonly byte[] p;
    private int pos;
    public TdsReader(byte[] payload, int start) { p = payload; pos = start; }
    public bool End => pos >= p.Length;
    public byte Peek() => p[pos];
    public byte Byte() => p[pos++];
    public ushort UShort() { var v = BitConverter.ToUInt16(p, pos); pos += 2; return v; }
    public int Int() { var v = BitConverter.ToInt32(p, pos); pos += 4; return v; }
    public byte[] Take(int n) { var b = p.AsSpan(pos, n).ToArray(); pos += n; return b; }
    public string Unicode(int chars) => Encoding.Unicode.GetString(Take(chars * 2));

    /// <summary>A parameter's TYPE_INFO followed by its value.</summary>
    public object TypedValue()
    {
        byte type = Byte();
        switch (type)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
            {
                Byte(); // max length
                int length = Byte();
                return length == 0 ? null : Fixed(type, Take(length));
            }
            case 0x30: return Fixed(0x26, Take(1));
            case 0x34: return Fixed(0x26, Take(2));
            case 0x38: return Fixed(0x26, Take(4));
            case 0x7F: return Fixed(0x26, Take(8));
            case 0x32: return Fixed(0x68, Take(1));
            case 0x3E: return Fixed(0x6D, Take(8));
            case 0x6A: case 0x6C:
            {
                Byte(); Byte(); int scale = Byte();
                int length = Byte();
                if (length == 0) return null;
                bool positive = Byte() == 1;
                var magnitude = Take(length - 1);
                decimal value = 0;
                for (int i = magnitude.Length - 1; i >= 0; i--) value = value * 256 + magnitude[i];
                for (int i = 0; i < scale; i++) value /= 10;
                return positive ? value : -value;
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
            {
                ushort max = UShort();
                bool text = type != 0xA5 && type != 0xAD;
                if (text) Take(5);
                byte[] bytes = max == 0xFFFF ? Plp() : Short();
                if (bytes == null) return null;
                if (!text) return bytes;
                return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
            }
            case 0x63: case 0x23: case 0x22:
            {
                Int();
                if (type != 0x22) Take(5);
                int length = Int();
                if (length == -1) return null;
                var bytes = Take(length);
                return type == 0x63 ? Encoding.Unicode.GetString(bytes) : type == 0x23 ? Encoding.Latin1.GetString(bytes) : bytes;
            }
            // Parameters of types that SQL Server accepts but this list lacks, such as date, time,
            // datetime2 or datetimeoffset, throw here, and the exception escapes Execute's filter
            // and ends the whole connection in RunAsync.
            default:
                throw new NotSupportedException($"Parameter type 0x{type:X2} is not supported by the SQL Server stand-in.");
        }
    }

    private byte[] Short()
    {
        ushort length = UShort();
        return length == 0xFFFF ? null : Take(length);
    }

    private byte[] Plp()
    {
        ulong total = BitConverter.ToUInt64(Take(8));
        if (total == ulong.MaxValue) return null;
        var data = new MemoryStream();
        while (true)
        {
            int chunk = Int();
            if (chunk == 0) return data.ToArray();
            data.Write(Take(chunk));
        }
    }

    private static object Fixed(byte type, byte[] b) => type switch
    {
        0x26 => b.Length switch { 1 => (object)(int)b[0], 2 => (int)BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) },
        0x68 => b[0] != 0,
        0x6D => b.Length == 4 ? (double)BitConverter.ToSingle(b) : BitConverter.ToDouble(b),
        0x6E => b.Length == 4 ? BitConverter.ToInt32(b) / 10000m : (((long)BitConverter.ToInt32(b, 0) << 32) | BitConverter.ToUInt32(b, 4)) / 10000m,
        0x6F => b.Length == 4
            ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2))
            : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b)).AddMilliseconds(BitConverter.ToUInt32(b, 4) * 10 / 3.0),
        _ => new Guid(b)
    };
}

/// <summary>A SQLite result read whole, with the SQL Server type of each column.</summary>
public class ResultSet
{
    /// <summary>
    /// Only these five column types are ever sent: decimal, numeric and money columns go out as
    /// float, and dates, GUIDs and binary go out as nvarchar text, whereas SQL Server describes
    /// each column by its own declared type.
    /// </summary>
    private enum ColumnType { Int, BigInt, Bit, Float, NVarChar }

    public List<object[]> Rows { get; } = new();
    private string[] names;
    private ColumnType[] types;

    public static ResultSet Read(SqliteDataReader reader, string statement)
    {
        var result = new ResultSet { names = new string[reader.FieldCount], types = new ColumnType[reader.FieldCount] };
        var declared = new string[reader.FieldCount];
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            for (int i = 0; i < row.Length; i++)
            {
                row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                declared[i] ??= reader.GetDataTypeName(i);
            }
            result.Rows.Add(row);
        }
        for (int i = 0; i < reader.FieldCount; i++)
        {
            result.names[i] = reader.GetName(i);
            if (declared[i] == null)
                try { declared[i] = reader.GetDataTypeName(i); } catch (Exception) { declared[i] = "TEXT"; }
            bool castToBit = Regex.IsMatch(result.names[i], @"AS\s+BIT", RegexOptions.IgnoreCase)
                || (reader.FieldCount == 1 && TsqlTranslator.CastsToBit(statement));
            result.types[i] = result.Fit(i, castToBit ? ColumnType.Bit : Declared(declared[i]));
            if (result.names[i].Length > 128) result.names[i] = "";
        }
        return result;
    }

    private static ColumnType Declared(string declared)
    {
        string d = (declared ?? "").ToUpperInvariant();
        if (d.Contains("BIGINT")) return ColumnType.BigInt;
        if (d.StartsWith("BIT")) return ColumnType.Bit;
        if (d.Contains("INT")) return ColumnType.Int;
        if (d.Contains("REAL") || d.Contains("FLOA") || d.Contains("DOUB") || d.Contains("DECIMAL") || d.Contains("NUMERIC") || d.Contains("MONEY")) return ColumnType.Float;
        return ColumnType.NVarChar;
    }

    /// <summary>The declared type, unless a stored value does not fit it; text fits every value.</summary>
    private ColumnType Fit(int column, ColumnType type)
    {
        foreach (var row in Rows)
        {
            object v = row[column];
            if (v == null) continue;
            if (type == ColumnType.Bit && !(v is long l && (l == 0 || l == 1))) type = v is long ? ColumnType.Int : ColumnType.NVarChar;
            if (type == ColumnType.Int && v is long big && (big > int.MaxValue || big < int.MinValue)) type = ColumnType.BigInt;
            if ((type == ColumnType.Int || type == ColumnType.BigInt) && v is double) type = ColumnType.Float;
            if ((type == ColumnType.Int || type == ColumnType.BigInt || type == ColumnType.Float) && !(v is long || v is double)) type = ColumnType.NVarChar;
        }
        return type;
    }

    /// <summary>
    /// Binary values are sent as Base64 text, where SQL Server would return varbinary bytes.
    /// </summary>
    private static string Text(object v) => v is byte[] b ? Convert.ToBase64String(b) : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);

    public void Write(TokenWriter w)
    {
        var plp = new bool[types.Length];
        for (int i = 0; i < types.Length; i++)
            plp[i] = types[i] == ColumnType.NVarChar && Rows.Any(r => r[i] != null && Text(r[i]).Length > 4000);

        w.Byte(0x81); w.UShort(types.Length);
        for (int i = 0; i < types.Length; i++)
        {
            w.Int(0); w.UShort(0x0001);
            switch (types[i])
            {
                case ColumnType.Int: w.Byte(0x26); w.Byte(4); break;
                case ColumnType.BigInt: w.Byte(0x26); w.Byte(8); break;
                case ColumnType.Bit: w.Byte(0x68); w.Byte(1); break;
                case ColumnType.Float: w.Byte(0x6D); w.Byte(8); break;
                default: w.Byte(0xE7); w.UShort(plp[i] ? 0xFFFF : 8000); w.Bytes(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); break;
            }
            w.BVarChar(names[i]);
        }
        foreach (var row in Rows)
        {
            w.Byte(0xD1);
            for (int i = 0; i < types.Length; i++)
            {
                object v = row[i];
                switch (types[i])
                {
                    case ColumnType.Int:
                        if (v == null) w.Byte(0); else { w.Byte(4); w.Int((int)(long)v); }
                        break;
                    case ColumnType.BigInt:
                        if (v == null) w.Byte(0); else { w.Byte(8); w.Bytes(BitConverter.GetBytes((long)v)); }
                        break;
                    case ColumnType.Bit:
                        if (v == null) w.Byte(0); else { w.Byte(1); w.Byte((byte)(long)v); }
                        break;
                    case ColumnType.Float:
                        if (v == null) w.Byte(0); else { w.Byte(8); w.Bytes(BitConverter.GetBytes(Convert.ToDouble(v))); }
                        break;
                    default:
                        byte[] bytes = v == null ? null : Encoding.Unicode.GetBytes(Text(v));
                        if (plp[i])
                        {
                            if (bytes == null) { w.Bytes(BitConverter.GetBytes(ulong.MaxValue)); break; }
                            w.Bytes(BitConverter.GetBytes((ulong)bytes.Length));
                            if (bytes.Length > 0) { w.Int(bytes.Length); w.Bytes(bytes); }
                            w.Int(0);
                        }
                        else if (bytes == null) w.UShort(0xFFFF);
                        else { w.UShort(bytes.Length); w.Bytes(bytes); }
                        break;
                }
            }
        }
    }
}
