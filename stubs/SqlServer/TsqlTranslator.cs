// Part of the SQL Server stand-in: rewrites the T-SQL the product sends into SQLite's dialect.
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

public static class TsqlTranslator
{
    /// <summary>Splits a batch on ';' and on GO lines, outside string literals and bracketed names.</summary>
    public static List<string> SplitStatements(string batch)
    {
        batch = Regex.Replace(batch, @"^\s*GO\s*$", ";", RegexOptions.Multiline | RegexOptions.IgnoreCase);
        var statements = new List<string>();
        var current = new StringBuilder();
        char quote = '\0';
        for (int i = 0; i < batch.Length; i++)
        {
            char c = batch[i];
            if (quote == '\0' && c == '-' && i + 1 < batch.Length && batch[i + 1] == '-')
            {
                // A comment runs to the end of its line.
                while (i + 1 < batch.Length && batch[i + 1] != '\n') i++;
                continue;
            }
            if (quote != '\0')
            {
                if (c == quote) quote = '\0';
            }
            else if (c == '\'') quote = '\'';
            else if (c == '[') quote = ']';
            else if (c == ';')
            {
                Add(statements, current);
                continue;
            }
            current.Append(c);
        }
        Add(statements, current);
        return statements;
    }

    private static void Add(List<string> statements, StringBuilder current)
    {
        string text = current.ToString();
        if (text.Trim().Length > 0) statements.Add(text.Trim());
        current.Clear();
    }

    /// <summary>The first keyword of a statement, upper case: SELECT, INSERT, UPDATE, DELETE, CREATE...</summary>
    public static string Kind(string statement)
    {
        var match = Regex.Match(statement, @"^\s*\(?\s*([A-Za-z]+)");
        return match.Success ? match.Groups[1].Value.ToUpperInvariant() : "";
    }

    /// <summary>Whether a result column built from an expression is a bit (the statement casts to BIT).</summary>
    public static bool CastsToBit(string statement) => Regex.IsMatch(statement, @"\bAS\s+BIT\s*\)", RegexOptions.IgnoreCase);

    public static string Translate(string statement)
    {
        string sql = statement;
        const RegexOptions I = RegexOptions.IgnoreCase;
        // Table hints and the schema prefix mean nothing to SQLite.
        sql = Regex.Replace(sql, @"\bWITH\s*\(\s*NOLOCK\s*\)", " ", I);
        sql = Regex.Replace(sql, @"\[dbo\]\.|\bdbo\.", "", I);
        // Unicode string literals N'...'.
        sql = Regex.Replace(sql, @"(?<![\w\]])N'", "'");
        // Identity columns and (MAX) lengths in table definitions.
        sql = Regex.Replace(sql, @"\bINT\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)(\s+NOT\s+NULL)?(\s+PRIMARY\s+KEY)?", "INTEGER PRIMARY KEY AUTOINCREMENT", I);
        sql = Regex.Replace(sql, @"\(\s*MAX\s*\)", "", I);
        sql = Regex.Replace(sql, @"\bISNULL\s*\(", "IFNULL(", I);
        sql = Regex.Replace(sql, @"\bGETDATE\s*\(\s*\)", "datetime('now','localtime')", I);
        sql = Regex.Replace(sql, @"\bSCOPE_IDENTITY\s*\(\s*\)|@@IDENTITY", "last_insert_rowid()", I);
        // SELECT TOP(n) ... becomes SELECT ... LIMIT n.
        var top = Regex.Match(sql, @"^(\s*SELECT\s+)TOP\s*\(?\s*(\d+)\s*\)?", I);
        if (top.Success)
            sql = top.Groups[1].Value + sql.Substring(top.Length) + " LIMIT " + top.Groups[2].Value;
        // INSERT ... OUTPUT INSERTED.x VALUES (...) becomes INSERT ... VALUES (...) RETURNING x.
        var output = Regex.Match(sql, @"\bOUTPUT\s+((?:INSERTED\.[\w\[\]]+\s*,?\s*)+)", I);
        if (output.Success)
        {
            string columns = Regex.Replace(output.Groups[1].Value, @"INSERTED\.", "", I).Trim();
            sql = sql.Remove(output.Index, output.Length) + " RETURNING " + columns;
        }
        return LowerParameters(sql);
    }

    /// <summary>T-SQL parameter names are case-insensitive; SQLite's are not, so both sides use lower case.</summary>
    private static string LowerParameters(string sql)
    {
        var result = new StringBuilder(sql.Length);
        char quote = '\0';
        for (int i = 0; i < sql.Length; i++)
        {
            char c = sql[i];
            if (quote != '\0')
            {
                if (c == quote) quote = '\0';
                result.Append(c);
            }
            else if (c == '\'') { quote = '\''; result.Append(c); }
            else if (c == '[') { quote = ']'; result.Append(c); }
            else if (c == '@' && i + 1 < sql.Length && (char.IsLetterOrDigit(sql[i + 1]) || sql[i + 1] == '_'))
            {
                result.Append(c);
                while (i + 1 < sql.Length && (char.IsLetterOrDigit(sql[i + 1]) || sql[i + 1] == '_'))
                    result.Append(char.ToLowerInvariant(sql[++i]));
            }
            else result.Append(c);
        }
        return result.ToString();
    }
}
