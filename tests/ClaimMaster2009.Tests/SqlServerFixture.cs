using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>
/// Starts the SQL Server stand-in once for the tests that need it, on the port and login of the
/// program's App.config, with the CMSQL database of db/, its sample data and the billing
/// sample database.
/// </summary>
public sealed class SqlServerFixture : IDisposable
{
    public const string User = "cmsql", Password = "cmsql-pass", DataSource = "127.0.0.1,14333";
    private readonly Process server;

    public SqlServerFixture()
    {
        string root = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "ClaimMaster2009.csproj")))
        {
            root = Path.GetDirectoryName(root.TrimEnd('/'));
        }
        ProcessStartInfo start = new ProcessStartInfo("python3",
            "stubs/sqlserver/tds_server.py --port 14333 --user " + User + " --password " + Password +
            " CMSQL=db/cmsql.sql CMSQL=stubs/sqlserver/cmsql_sample.sql billing=stubs/sqlserver/billing.sql");
        start.WorkingDirectory = root;
        start.UseShellExecute = false;
        start.RedirectStandardOutput = true;
        server = Process.Start(start);
        string line = server.StandardOutput.ReadLine();
        Assert.StartsWith("ready", line);
    }

    public void Dispose()
    {
        server.Kill();
        server.WaitForExit();
    }
}

[CollectionDefinition("sqlserver")]
public class SqlServerCollection : ICollectionFixture<SqlServerFixture> { }
