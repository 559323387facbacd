// Stand-in for the game's matchmaking (MM) server (not the real server): players log in by name and invite
// each other to friendly matches. Speaks the protocol of src/FootballClient/MMClient.cs (UTF-8 lines, tab-separated).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class MMServer
{
    // Commands of src/FootballClient/MMClient.cs.
    const string Login = "LOGIN", Invite = "INVITE", Accept = "ACCEPT", Decline = "DECLINE", Cancel = "CANCEL";
    const string InviteCreated = "INVITE_CREATED", InviteReceived = "INVITE_RECEIVED", InviteError = "INVITE_ERROR",
        InviteAccepted = "INVITE_ACCEPTED", InviteDeclined = "INVITE_DECLINED", InviteCanceled = "INVITE_CANCELED";

    class Connection
    {
        public TcpClient Tcp;
        public StreamWriter Writer;
        public string Name;
    }

    readonly TcpListener _listener;
    readonly object _lock = new object();
    readonly Dictionary<string, Connection> _online = new Dictionary<string, Connection>();
    readonly Dictionary<string, (string Sender, string Receiver)> _invites = new Dictionary<string, (string, string)>();
    readonly List<Connection> _connections = new List<Connection>();

    public MMServer(int port)
    {
        _listener = new TcpListener(IPAddress.Loopback, port);
    }

    public void Start()
    {
        _listener.Start();
        new Thread(AcceptLoop) { IsBackground = true }.Start();
    }

    public bool IsOnline(string name)
    {
        lock (_lock) return _online.ContainsKey(name);
    }

    public void Stop()
    {
        _listener.Stop();
        lock (_lock)
        {
            foreach (var c in _connections) c.Tcp.Close();
            _connections.Clear();
            _online.Clear();
            _invites.Clear();
        }
    }

    void AcceptLoop()
    {
        try
        {
            while (true)
            {
                var tcp = _listener.AcceptTcpClient();
                var c = new Connection { Tcp = tcp, Writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true } };
                lock (_lock) _connections.Add(c);
                new Thread(() => Serve(c)) { IsBackground = true }.Start();
            }
        }
        catch (SocketException) { } // stopped
        catch (ObjectDisposedException) { }
        catch (InvalidOperationException) { } // stopped before the first accept
    }

    void Serve(Connection c)
    {
        try
        {
            var reader = new StreamReader(c.Tcp.GetStream(), Encoding.UTF8);
            string line;
            while ((line = reader.ReadLine()) != null)
                lock (_lock) Handle(c, line.Split('\t'));
        }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
        lock (_lock)
        {
            _connections.Remove(c);
            if (c.Name != null && _online.TryGetValue(c.Name, out var current) && current == c) _online.Remove(c.Name);
        }
        c.Tcp.Close();
    }

    // Runs under _lock.
    void Handle(Connection c, string[] f)
    {
        string arg = f.Length > 1 ? f[1] : "";
        switch (f[0])
        {
            case Login:
                c.Name = arg;
                _online[arg] = c;
                break;
            case Invite:
                if (c.Name == null || arg == c.Name || !_online.ContainsKey(arg))
                {
                    Send(c, InviteError, "Player " + arg + " is not online");
                    break;
                }
                string token = Guid.NewGuid().ToString();
                _invites[token] = (c.Name, arg);
                Send(c, InviteCreated, token, c.Name, arg);
                Send(_online[arg], InviteReceived, token, c.Name, arg);
                break;
            case Accept:
            case Decline:
            case Cancel:
                if (!_invites.Remove(arg, out var invite))
                {
                    Send(c, InviteError, "No such invite");
                    break;
                }
                if (f[0] == Accept)
                {
                    string game = Guid.NewGuid().ToString();
                    SendTo(invite.Sender, InviteAccepted, game);
                    SendTo(invite.Receiver, InviteAccepted, game);
                }
                else if (f[0] == Decline) SendTo(invite.Sender, InviteDeclined, arg);
                else { SendTo(invite.Sender, InviteCanceled, arg); SendTo(invite.Receiver, InviteCanceled, arg); }
                break;
        }
    }

    void SendTo(string name, params string[] fields)
    {
        if (_online.TryGetValue(name, out var c)) Send(c, fields);
    }

    static void Send(Connection c, params string[] fields)
    {
        try { c.Writer.WriteLine(string.Join("\t", fields)); }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
    }
}
