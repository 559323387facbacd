// Stand-in for the game's backend (not the real server): the HTTP server (HttpListener) that serves /api/
// and the MM server beside it. Tests start it in-process with Backend.Start(httpPort, mmPort).
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;

public class Backend : IDisposable
{
    public BackendStore Store { get; }
    public MMServer MM { get; }
    readonly BackendApi _api;
    readonly HttpListener _http = new HttpListener();

    Backend(int httpPort, int mmPort, string dataPath)
    {
        Store = new BackendStore(BackendStore.FindData(dataPath));
        MM = new MMServer(mmPort);
        _api = new BackendApi(Store, MM);
        _http.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
        _http.Prefixes.Add("http://localhost:" + httpPort + "/");
    }

    public static Backend Start(int httpPort, int mmPort = 26000, string dataPath = null)
    {
        var backend = new Backend(httpPort, mmPort, dataPath);
        backend._http.Start();
        backend.MM.Start();
        new Thread(backend.Listen) { IsBackground = true }.Start();
        return backend;
    }

    void Listen()
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = _http.GetContext(); }
            catch (Exception) { return; }   // stopped
            ThreadPool.QueueUserWorkItem(_ => Serve(context));
        }
    }

    void Serve(HttpListenerContext context)
    {
        string[] target = context.Request.RawUrl.Split('?', 2);
        string path = Uri.UnescapeDataString(target[0]);
        string answer = null;
        try
        {
            if (path.StartsWith("/api/"))
                lock (Store) answer = _api.Handle(path.Substring(5).Trim('/'), new BackendQuery(target.Length > 1 ? target[1] : ""));
        }
        catch (Exception e)   // a stand-in bug must not take the test process down
        {
            context.Response.StatusCode = 500;
            answer = e.ToString();
        }
        try
        {
            if (answer == null)
            {
                context.Response.StatusCode = 404;
                answer = "Not found";
            }
            byte[] body = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
        catch (Exception) { }   // the client went away
    }

    public void Stop()
    {
        try { _http.Stop(); _http.Close(); } catch (ObjectDisposedException) { }
        MM.Stop();
    }

    public void Dispose() => Stop();
}

// The query string as the client builds it: values are taken raw, so base64 '+' stays '+'.
public class BackendQuery
{
    readonly Dictionary<string, string> _raw = new Dictionary<string, string>();

    public BackendQuery(string query)
    {
        foreach (string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] kv = pair.Split('=', 2);
            _raw[kv[0]] = kv.Length > 1 ? kv[1] : "";
        }
    }

    public string Raw(string name) => _raw.TryGetValue(name, out var v) ? v : null;
    public string this[string name] => Raw(name) == null ? null : Uri.UnescapeDataString(Raw(name));
    public string Form(string name) => Raw(name) == null ? null : Uri.UnescapeDataString(Raw(name).Replace('+', ' ')); // WWW.EscapeURL
}
