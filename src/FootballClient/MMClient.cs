// FootballClient: the project's own matchmaking client library — MMClient talks to the MM server over TCP.
//
// Wire protocol: UTF-8 text lines ending in '\n', fields separated by '\t'.
//   client -> server                      server -> client
//   LOGIN    name                         INVITE_CREATED  inviteToken sender receiver   (to the sender)
//   INVITE   receiverName                 INVITE_RECEIVED inviteToken sender receiver   (to the receiver)
//   ACCEPT   inviteToken                  INVITE_ERROR    text                          (unknown/offline receiver, unknown invite)
//   DECLINE  inviteToken                  INVITE_ACCEPTED gameToken                     (to both players)
//   CANCEL   inviteToken                  INVITE_DECLINED inviteToken                   (to the sender)
//                                         INVITE_CANCELED inviteToken                   (to both players)
// Player names are the players' tokens (Invite.Sender.Token, Invite.Receiver.Token).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using FootballClient.Models;

namespace FootballClient
{
    public class MMClient
    {
        public Action<string> OnInviteAccepted;
        public Action OnInviteDeclined;
        public Action<Invite> OnInviteRecieved;
        public Action<string> OnInviteError;
        public Action<Invite> OnInviteCreated;
        public Action OnInviteCanceled;

        private readonly string _name;
        private Socket _socket;
        private readonly List<byte> _received = new List<byte>();

        public MMClient(string name)
        {
            _name = name;
        }

        // Connects (2 s timeout; throws when the server is down) and logs in by name.
        public void Connect(IPAddress address, int port)
        {
            var socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(2)))
                    socket.ConnectAsync(new IPEndPoint(address, port), timeout.Token).AsTask().GetAwaiter().GetResult();
            }
            catch
            {
                socket.Dispose();
                throw;
            }
            _socket = socket;
            _received.Clear();
            Client.Log("MM: connected to " + address + ":" + port);
            Send("LOGIN", _name);
        }

        public void CreateInvite(string receiverName) => Send("INVITE", receiverName);
        public void AcceptInvite(string inviteToken) => Send("ACCEPT", inviteToken);
        public void DeclineInvite(string inviteToken) => Send("DECLINE", inviteToken);
        public void CancelInvite(string inviteToken) => Send("CANCEL", inviteToken);

        // Reads what has arrived without blocking and runs the callbacks on this thread; false once disconnected.
        public bool Tick()
        {
            if (_socket == null) return false;
            try
            {
                var buffer = new byte[4096];
                while (_socket.Poll(0, SelectMode.SelectRead))
                {
                    int n = _socket.Receive(buffer);
                    if (n == 0) { Disconnect(); break; }
                    for (int i = 0; i < n; i++) _received.Add(buffer[i]);
                }
            }
            catch (SocketException e)
            {
                Client.Log("MM: " + e.Message);
                Disconnect();
            }

            int end;
            while ((end = _received.IndexOf((byte)'\n')) >= 0)
            {
                string line = Encoding.UTF8.GetString(_received.GetRange(0, end).ToArray());
                _received.RemoveRange(0, end + 1);
                Handle(line.Split('\t'));
            }
            return _socket != null;
        }

        public void Disconnect()
        {
            if (_socket == null) return;
            _socket.Close();
            _socket = null;
            Client.Log("MM: disconnected");
        }

        private void Handle(string[] f)
        {
            Client.Log("MM: " + string.Join(" ", f));
            switch (f[0])
            {
                case "INVITE_CREATED": OnInviteCreated?.Invoke(ToInvite(f)); break;
                case "INVITE_RECEIVED": OnInviteRecieved?.Invoke(ToInvite(f)); break;
                case "INVITE_ERROR": OnInviteError?.Invoke(f[1]); break;
                case "INVITE_ACCEPTED": OnInviteAccepted?.Invoke(f[1]); break;
                case "INVITE_DECLINED": OnInviteDeclined?.Invoke(); break;
                case "INVITE_CANCELED": OnInviteCanceled?.Invoke(); break;
            }
        }

        private static Invite ToInvite(string[] f)
        {
            return new Invite { Token = f[1], Sender = new Player(f[2]), Receiver = new Player(f[3]) };
        }

        private void Send(params string[] fields)
        {
            if (_socket == null) throw new InvalidOperationException("Not connected to the MM server");
            _socket.Send(Encoding.UTF8.GetBytes(string.Join("\t", fields) + "\n"));
        }
    }
}
