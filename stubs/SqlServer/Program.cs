// Stand-in for SQL Server (no SQL Server runs here and none is served): a small TDS server on
// 127.0.0.1 that keeps each catalog in its own SQLite file and runs the product's T-SQL there.
// Usage: SqlServerStandIn --port 14330 --data <folder> [--catalog "<Name>=<script.sql>"]...
// A catalog named with --catalog is created from its T-SQL script when its file is new.
using System.Net;
using System.Net.Sockets;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

public static class Program
{
    public static async Task Main(string[] args)
    {
        int port = 14330;
        string dataFolder = "data";
        var catalogs = new List<(string Name, string Script)>();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--port": port = int.Parse(args[i + 1]); break;
                case "--data": dataFolder = args[i + 1]; break;
                case "--catalog":
                    var parts = args[i + 1].Split('=', 2);
                    catalogs.Add((parts[0], parts[1]));
                    break;
            }
        }
        Directory.CreateDirectory(dataFolder);
        foreach (var (name, script) in catalogs)
            CreateCatalog(dataFolder, name, script);

        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}, catalogs in {Path.GetFullPath(dataFolder)}");
        while (true)
        {
            var client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(() => new TdsSession(client, dataFolder).RunAsync());
        }
    }

    public static string CatalogFile(string dataFolder, string catalog) =>
        Path.Combine(dataFolder, (string.IsNullOrEmpty(catalog) ? "master" : catalog) + ".db");

    /// <summary>Runs the catalog's T-SQL script when its SQLite file does not exist yet.</summary>
    private static void CreateCatalog(string dataFolder, string catalog, string scriptFile)
    {
        string file = CatalogFile(dataFolder, catalog);
        if (File.Exists(file)) return;
        try
        {
            using var connection = new SqliteConnection("Data Source=" + file + ";Pooling=False");
            connection.Open();
            using (var wal = connection.CreateCommand())
            {
                wal.CommandText = "PRAGMA journal_mode=WAL";
                wal.ExecuteNonQuery();
            }
            foreach (var statement in TsqlTranslator.SplitStatements(File.ReadAllText(scriptFile)))
            {
                using var cmd = connection.CreateCommand();
                cmd.CommandText = TsqlTranslator.Translate(statement);
                cmd.ExecuteNonQuery();
            }
        }
        catch (Exception)
        {
            File.Delete(file);
            throw;
        }
        Console.WriteLine($"Created catalog '{catalog}' from {scriptFile}");
    }
}
