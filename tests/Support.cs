using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A new device for one test: its own data folder, and the stand-in servers on a free port
/// answering from a copy of the sample data that the test may change.
/// </summary>
public sealed class Device : IDisposable
{
    public readonly string Data = Temp();
    public readonly string ServerData = Temp();
    private HttpListener server;

    public Device(bool withServer = true)
    {
        Environment.SetEnvironmentVariable("STANDIN_DATA", Data);
        Copy(Path.Combine(AppContext.BaseDirectory, "ServerData"), ServerData);
        int port = FreePort();
        Environment.SetEnvironmentVariable("STANDIN_SERVER", "http://127.0.0.1:" + port);
        if (withServer) server = StandInServer.Start(ServerData, port);
    }

    public void StopServer()
    {
        if (server != null) server.Stop();
        server = null;
    }

    public static string Temp()
    {
        string dir = Path.Combine(Path.GetTempPath(), "standin-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    static void Copy(string from, string to)
    {
        foreach (var dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
            Directory.CreateDirectory(dir.Replace(from, to));
        foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            File.Copy(file, file.Replace(from, to));
    }

    public void Dispose()
    {
        StandInPlayer.Restart();
        StopServer();
    }
}
