// The stand-in servers, on 127.0.0.1, answering from a data folder:
// - the carrier billing account API that DVLoginMcm calls (account, account with password,
//   account-remind), from accounts.json: no account there is "active" unless a test writes one;
// - the content API that API calls, from content/rubrics.json and content/videos.json;
// - the files (thumbnails, videos) under files/, by their path.
// Usage: StandInServer DATAFOLDER [PORT]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

public static class StandInServer
{
    public static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: StandInServer DATAFOLDER [PORT]");
            return 2;
        }
        int port = args.Length > 1 ? int.Parse(args[1]) : 8765;
        Start(args[0], port);
        Console.WriteLine("Stand-in server on http://127.0.0.1:" + port + "/ from " + Path.GetFullPath(args[0]));
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }

    /// <summary>Starts answering on the port; stop it with the listener's Stop.</summary>
    public static HttpListener Start(string dataFolder, int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(dataFolder, context));
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static void Answer(string data, HttpListenerContext context)
    {
        var res = context.Response;
        try
        {
            string path = context.Request.Url.AbsolutePath;
            string msisdn = context.Request.QueryString["msisdn"];
            string password = context.Request.QueryString["password"];
            if (path.StartsWith("/public/mcm/api/account-remind/"))
            {
                if (FindAccount(data, msisdn) != null) Send(res, 204, null, null);
                else Send(res, 404, "application/json", "{\"result_code\":\"error\",\"message\":\"User not found\"}");
            }
            else if (path.StartsWith("/public/mcm/api/account/"))
            {
                JObject account = FindAccount(data, msisdn);
                bool matches = account != null && (password == null || (string)account["password"] == password);
                Send(res, 200, "application/json", matches ? new JArray(account).ToString() : "[]");
            }
            else if (path == "/public/api/rubrics" || path == "/public/api/videos")
            {
                Send(res, 200, "application/json", File.ReadAllText(Path.Combine(data, "content", path.Substring("/public/api/".Length) + ".json")));
            }
            else
            {
                string file = Path.GetFullPath(Path.Combine(data, path.TrimStart('/')));
                if (file.StartsWith(Path.GetFullPath(Path.Combine(data, "files"))) && File.Exists(file))
                {
                    byte[] bytes = File.ReadAllBytes(file);
                    res.StatusCode = 200;
                    res.ContentLength64 = bytes.Length;
                    res.OutputStream.Write(bytes, 0, bytes.Length);
                    res.Close();
                }
                else Send(res, 404, "text/plain", "Not found");
            }
        }
        catch (Exception e)
        {
            Send(res, 500, "text/plain", e.Message);
        }
    }

    static JObject FindAccount(string data, string msisdn)
    {
        var accounts = JArray.Parse(File.ReadAllText(Path.Combine(data, "accounts.json")));
        return accounts.OfType<JObject>().FirstOrDefault(a => msisdn != null && (string)a["msisdn"] == msisdn);
    }

    static void Send(HttpListenerResponse res, int status, string type, string body)
    {
        res.StatusCode = status;
        if (body != null)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            res.ContentType = type;
            res.ContentLength64 = bytes.Length;
            res.OutputStream.Write(bytes, 0, bytes.Length);
        }
        res.Close();
    }
}
