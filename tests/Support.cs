using System;
using System.IO;
using System.Linq;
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
    private readonly int port = FreePort();

    public Device(bool withServer = true)
    {
        Environment.SetEnvironmentVariable("STANDIN_DATA", Data);
        Copy(Path.Combine(AppContext.BaseDirectory, "ServerData"), ServerData);
        Environment.SetEnvironmentVariable("STANDIN_SERVER", "http://127.0.0.1:" + port);
        if (withServer) StartServer();
    }

    public void StartServer()
    {
        server = StandInServer.Start(ServerData, port);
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

    /// <summary>The server's port takes connections and never answers.</summary>
    public void HangServer()
    {
        StopServer();
        hanging = new TcpListener(IPAddress.Loopback, port);
        hanging.Start();
    }
    private TcpListener hanging;

    public void Dispose()
    {
        var errors = StandInPlayer.errors.ToArray();
        StandInPlayer.Restart();
        UnityEngine.Purchasing.StandInStore.Reset();
        StopServer();
        if (hanging != null) hanging.Stop();
        Assert.Empty(errors);
    }
}

/// <summary>What the tests tap, type and read, through the host's scene 0.</summary>
public static class Steps
{
    public const string Login = "Canvas/Login/Content";
    public const string Menu = "Canvas/NavigationActivity/MainView/MainMenu";
    public const string Gallery = Menu + "/Gallery/PhotoView";
    public const string User = "+34600111222", Password = "4821";

    public static string Bad { get { return FeedbackManager.instance.badLabel.text; } }
    public static string Good { get { return FeedbackManager.instance.goodLabel.text; } }
    public static bool LoginShown { get { return Host.Find(Login).activeSelf; } }

    /// <summary>Opens the phone sign-in form from a video, fills it and signs in.</summary>
    public static void SignIn(string user = "600111222", string password = Password, bool awaitReply = true)
    {
        Host.Tap(Gallery);
        Host.Tap(Login + "/Main/AlreadyRegisteredButton");
        Host.Type(Login + "/LoginSection/UserField", user);
        Host.Type(Login + "/LoginSection/PasswordField", password);
        Host.Tap(Login + "/LoginSection/LoginButton");
        if (awaitReply) AwaitReply();
    }

    /// <summary>Runs frames until the app takes input again: the server's reply has come.</summary>
    public static void AwaitReply()
    {
        StandInPlayer.RunUntil(() => UnityEngine.EventSystems.EventSystem.current.enabled, 9f);
    }

    /// <summary>The billing server gives the account this status (only a test does this).</summary>
    public static void SetAccount(this Device device, string msisdn, string status)
    {
        string path = System.IO.Path.Combine(device.ServerData, "accounts.json");
        var accounts = Newtonsoft.Json.Linq.JArray.Parse(System.IO.File.ReadAllText(path));
        foreach (var a in accounts) if ((string)a["msisdn"] == msisdn) a["status"] = status;
        System.IO.File.WriteAllText(path, accounts.ToString());
    }

    /// <summary>Everything written to the console while it is open.</summary>
    public sealed class Output : IDisposable
    {
        private readonly System.IO.TextWriter old = Console.Out;
        private readonly System.IO.StringWriter text = new System.IO.StringWriter();
        public Output() { Console.SetOut(text); }
        public string Text { get { return text.ToString(); } }
        public void Dispose() { Console.SetOut(old); }
    }
}
