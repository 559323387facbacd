// Stand-in for Photon Bolt/UdpKit (not the real library): one running Bolt session (a process is either the server
// or a client). Background threads read sockets into Inbox; BoltPoll.Update runs Inbox, the simulation and the sends
// on the main thread, so every callback runs in the frame loop.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UdpKit;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Bolt
{
    internal class BoltPoll : MonoBehaviour
    {
        internal Core Core;
        /// <summary>
        /// Polls once per rendered frame from Update, so the simulation follows the frame rate,
        /// unlike Bolt, which simulates in FixedUpdate at its configured tick rate.
        /// </summary>
        void Update() { if (Core == Core.Current) Core.Poll(); }
        void OnDestroy() { if (Core == Core.Current) Core.Shutdown(); }   // e.g. EngineHost.Reset
    }

    internal class Core
    {
        internal static Core Current;
        internal static readonly Dictionary<int, GameObject> Prefabs = new Dictionary<int, GameObject>();

        internal readonly bool IsServer;
        internal readonly ConcurrentQueue<Action> Inbox = new ConcurrentQueue<Action>();
        internal readonly List<BoltConnection> Connections = new List<BoltConnection>();
        internal readonly Dictionary<ulong, BoltEntity> Entities = new Dictionary<ulong, BoltEntity>();
        internal readonly Dictionary<string, Type> Tokens = new Dictionary<string, Type>();
        internal BoltConnection Server;
        readonly List<BoltConnection> pending = new List<BoltConnection>();
        readonly Thread mainThread = Thread.CurrentThread;
        GameObject host;
        TcpListener listener;
        uint localId, lastEntity, lastConnection;

        Core(bool server) { IsServer = server; }

        internal static void Start(bool server, int port)
        {
            if (Current != null) { Debug.LogWarning("Bolt is already running"); return; }
            var core = Current = new Core(server);
            SceneManager.sceneLoaded -= SceneLoaded;
            SceneManager.sceneLoaded += SceneLoaded;
            core.host = new GameObject("BoltNetwork");
            Object.DontDestroyOnLoad(core.host);
            core.host.AddComponent<BoltPoll>().Core = core;
            foreach (Type type in GlobalBehaviours()) core.host.AddComponent(type);
            core.Raise(l => l.BoltStartBegin());
            if (Current != core) return;
            if (server)
            {
                // Listens over TCP on IPv4 loopback only, so only clients on the same machine can
                // join, unlike Bolt, which runs over UDP through UdpKit and binds the given
                // endpoint.
                try { core.listener = new TcpListener(IPAddress.Loopback, port); core.listener.Start(); }
                catch (Exception e) { Debug.LogError("Bolt could not listen on port " + port + ": " + e.Message); core.Shutdown(); return; }
                new Thread(core.AcceptLoop) { IsBackground = true }.Start();
            }
            core.Inbox.Enqueue(() => core.Raise(l => l.BoltStartDone()));
        }

        static IEnumerable<Type> GlobalBehaviours()
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!a.GetReferencedAssemblies().Any(n => n.Name == "Bolt")) continue;
                foreach (Type t in a.GetTypes())
                    if (t.IsSubclassOf(typeof(MonoBehaviour)) && t.IsDefined(typeof(BoltGlobalBehaviourAttribute), false)) yield return t;
            }
        }

        // ---- main-thread loop ----

        internal void Poll()
        {
            for (int n = Inbox.Count; n > 0 && Inbox.TryDequeue(out Action action); n--)
            {
                Guard(action);
                if (Current != this) return;
            }
            Simulate();
            if (Current == this) Flush();
        }

        static void Guard(Action action)
        {
            try { action(); } catch (Exception e) { Debug.LogException(e); }
        }

        // Calls every enabled GlobalEventListener (found at call time, so listeners added later get callbacks too).
        internal void Raise(Action<GlobalEventListenerBase> callback)
        {
            foreach (GlobalEventListenerBase l in Object.FindObjectsOfType<GlobalEventListenerBase>())
                if (l != null && l.enabled && l.gameObject.activeInHierarchy) Guard(() => callback(l));
        }

        static void Each(BoltEntity e, Action<EntityBehaviour> callback)
        {
            foreach (EntityBehaviour b in e.Behaviours) Guard(() => callback(b));
        }

        void Simulate()
        {
            foreach (BoltEntity e in Entities.Values.ToList())
            {
                if (e == null) continue;
                if (e.isOwner) Each(e, b => b.SimulateOwner());
                if (e.hasControl) Each(e, b => b.SimulateController());
                foreach (Command cmd in e.Queued.ToList())
                {
                    cmd.Sequence = ++e.NextSequence;
                    Each(e, b => b.ExecuteCommand(cmd, false));
                    if (e.isOwner || e.Source == null) continue;
                    e.Unacked.Add(cmd);
                    Queue(e.Source, Msg.Command, w => { w.Write(e.networkId.PackedValue); w.Write(cmd.GetType().Name); w.Write(cmd.Sequence); Wire.WriteValues(w, cmd.Values); });
                }
                e.Queued.Clear();
            }
        }

        // Sends entity creations and changed states first, then the queued events/commands/destroys, per connection.
        void Flush()
        {
            foreach (var pair in Entities.ToList())
            {
                BoltEntity e = pair.Value;
                if (e == null) { Forget(e, pair.Key); continue; }
                if (!e.isOwner) continue;
                byte[] state = StateBytes(e);
                // The whole serialized state goes to every in-scope connection each frame that any
                // byte of it changed, with no priority or packet budget, unlike Bolt, which sends
                // only changed properties and ranks entities by priority.
                bool changed = e.LastSent == null || !state.AsSpan().SequenceEqual(e.LastSent);
                e.LastSent = state;
                foreach (BoltConnection c in e.Scope)
                {
                    if (c.Closed) continue;
                    if (e.CreatedOn.Add(c))
                        Write(c, Wire.Frame(Msg.Create, w =>
                        {
                            w.Write(e.networkId.PackedValue); w.Write(e.prefabId.Value); w.Write(e.Controller == c);
                            Wire.WriteValues(w, new object[] { e.transform.position, e.transform.rotation });
                            w.Write(state);
                        }));
                    else if (changed)
                        Write(c, Wire.Frame(Msg.Update, w => { w.Write(e.networkId.PackedValue); w.Write(state); }));
                }
            }
            foreach (BoltConnection c in Connections.Concat(pending).ToList()) Send(c);
        }

        static byte[] StateBytes(BoltEntity e)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(e.State?.Name ?? "");
            if (e.State != null)
            {
                foreach (object v in e.State.Values)
                    if (v is NetworkTransform t && t.Target != null) { t.Position = t.Target.position; t.Rotation = t.Target.rotation; }
                Wire.WriteValues(w, e.State.Values);
            }
            w.Flush();
            return ms.ToArray();
        }

        void ReadState(BoltEntity e, BinaryReader r)
        {
            string name = r.ReadString();
            if (name == "") return;
            if (e.State == null) { e.State = (NetworkState)Factory.Create(name); e.State.Entity = e; }
            object[] values = Wire.ReadValues(r);
            for (int i = 0; i < values.Length && i < e.State.Values.Length; i++)
            {
                if (e.State.Values[i] is NetworkTransform t && values[i] is NetworkTransform got)
                {
                    t.Position = got.Position; t.Rotation = got.Rotation;
                    if (!e.hasControl) t.Apply();
                }
                else e.State.Values[i] = values[i];
            }
        }

        // ---- sockets ----

        void AcceptLoop()
        {
            while (true)
            {
                TcpClient socket;
                try { socket = listener.AcceptTcpClient(); } catch { return; }
                Inbox.Enqueue(() =>
                {
                    var ep = (IPEndPoint)socket.Client.RemoteEndPoint;
                    var c = new BoltConnection(this, new UdpEndPoint(ep.Address.ToString(), (ushort)ep.Port));
                    pending.Add(c);
                    Open(c, socket);
                });
            }
        }

        internal void Connect(UdpEndPoint endpoint, IProtocolToken token)
        {
            var c = new BoltConnection(this, endpoint) { ConnectToken = token };
            new Thread(() =>
            {
                var socket = new TcpClient(AddressFamily.InterNetwork);
                IPAddress ip;
                string host = IPAddress.TryParse(endpoint.Host, out ip) && IPAddress.IsLoopback(ip) ? "127.0.0.1" : endpoint.Host;   // the server listens on IPv4 loopback
                try
                {
                    // Connects over TCP with one five-second wait, unlike Bolt, which performs its
                    // own connect handshake over UDP.
                    if (!socket.ConnectAsync(host, endpoint.Port).Wait(5000)) throw new TimeoutException();
                    Inbox.Enqueue(() =>
                    {
                        pending.Add(c);
                        Open(c, socket);
                        Queue(c, Msg.Connect, w => Wire.WriteToken(w, token));
                    });
                }
                catch
                {
                    socket.Close();
                    Inbox.Enqueue(() => Raise(l => l.ConnectFailed(endpoint, token)));
                }
            }) { IsBackground = true }.Start();
        }

        void Open(BoltConnection c, TcpClient socket)
        {
            socket.NoDelay = true;
            c.Socket = socket;
            new Thread(() =>
            {
                try
                {
                    var r = new BinaryReader(socket.GetStream());
                    while (true)
                    {
                        int length = r.ReadInt32();
                        byte[] body = r.ReadBytes(length);
                        if (body.Length < length) break;
                        Inbox.Enqueue(() => Receive(c, body));
                    }
                }
                catch { }
                Inbox.Enqueue(() => Lost(c));
            }) { IsBackground = true }.Start();
        }

        void Queue(BoltConnection c, Msg type, Action<BinaryWriter> body)
        {
            if (!c.Closed) c.Outbox.Add(Wire.Frame(type, body));
        }

        void Write(BoltConnection c, byte[] frame)
        {
            try { c.Socket.GetStream().Write(frame, 0, frame.Length); } catch { }
        }

        void Send(BoltConnection c)
        {
            if (c.Closed || c.Socket == null || c.Outbox.Count == 0) return;
            byte[] all = c.Outbox.SelectMany(f => f).ToArray();
            c.Outbox.Clear();
            Write(c, all);
        }

        void Close(BoltConnection c)
        {
            if (c.Closed) return;
            Send(c);
            c.Closed = true;
            c.Socket?.Close();
        }

        // ---- connection life ----

        internal void Answer(UdpEndPoint endpoint, bool accept)
        {
            BoltConnection c = pending.Find(p => p.RemoteEndPoint.Equals(endpoint));
            if (c == null) return;
            pending.Remove(c);
            if (!accept) { Queue(c, Msg.Refuse, null); Close(c); return; }
            c.Accepted = true;
            c.ConnectionId = ++lastConnection;
            Connections.Add(c);
            Queue(c, Msg.Accept, w => w.Write(c.ConnectionId));
            Inbox.Enqueue(() => Raise(l => l.Connected(c)));
        }

        internal void Disconnect(BoltConnection c)
        {
            if (Thread.CurrentThread != mainThread) { Inbox.Enqueue(() => Disconnect(c)); return; }
            if (c.Closed) return;
            Close(c);
            Inbox.Enqueue(() => Lost(c));
        }

        // The socket is gone (closed here or by the other side).
        void Lost(BoltConnection c)
        {
            c.Closed = true;
            c.Socket?.Close();
            if (Server == c) Server = null;
            if (pending.Remove(c) && !IsServer && !c.Refused)
                Raise(l => l.ConnectFailed(c.RemoteEndPoint, c.ConnectToken));
            if (!Connections.Remove(c)) return;
            foreach (BoltEntity e in Entities.Values.ToList())
            {
                if (e == null) continue;
                if (e.Source == c) { Remove(e); continue; }
                e.Scope.Remove(c);
                e.CreatedOn.Remove(c);
                if (e.Controller == c) e.Controller = null;
            }
            Raise(l => l.Disconnected(c));
        }

        internal void Shutdown()
        {
            if (Current != this) return;
            foreach (BoltConnection c in Connections.Concat(pending).ToList()) Close(c);
            listener?.Stop();
            foreach (BoltEntity e in Entities.Values.ToList()) if (e != null) Remove(e);
            Current = null;
            if (host != null) Object.Destroy(host);
        }

        static void SceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Core core = Current;
            if (core == null) return;
            // Any Unity scene load, not only one started through BoltNetwork.LoadScene, tells
            // every connection and raises SceneLoadLocalDone here, unlike Bolt, where these
            // callbacks follow only Bolt-driven scene loads.
            foreach (BoltConnection c in core.Connections) core.Queue(c, Msg.Scene, null);
            core.Inbox.Enqueue(() => core.Raise(l => l.SceneLoadLocalDone(scene.name)));
        }

        // ---- entities ----

        NetworkId NewId() { return new NetworkId(((ulong)localId << 32) | ++lastEntity); }

        internal BoltEntity Spawn(PrefabId prefab, Vector3 position, Quaternion rotation, BoltConnection source, NetworkId id)
        {
            GameObject original;
            if (!Prefabs.TryGetValue(prefab.Value, out original)) { Debug.LogError("Bolt: no prefab registered for " + prefab); return null; }
            var go = (GameObject)Object.Instantiate(original, position, rotation);
            BoltEntity e = go.GetComponent<BoltEntity>();
            e.Core = this;
            e.networkId = id;
            e.prefabId = prefab;
            e.Source = source;
            e.isOwner = source == null;
            Entities[id.PackedValue] = e;
            if (e.isOwner && !IsServer && Server != null) e.Scope.Add(Server);   // client entities always go to the server
            string stateName = e.Behaviours.Select(b => b.StateName).FirstOrDefault(n => n != null);
            if (e.State == null && stateName != null) { e.State = (NetworkState)Factory.Create(stateName); e.State.Entity = e; }
            return e;
        }

        internal BoltEntity Instantiate(PrefabId prefab, Vector3 position, Quaternion rotation)
        {
            BoltEntity e = Spawn(prefab, position, rotation, null, NewId());
            if (e != null) Attach(e);
            return e;
        }

        void Attach(BoltEntity e) { Each(e, b => b.Attached()); }

        internal void SetScope(BoltEntity e, BoltConnection c, bool inScope)
        {
            if (!e.isOwner || c == null) return;
            if (inScope) { e.Scope.Add(c); return; }
            e.Scope.Remove(c);
            if (e.CreatedOn.Remove(c)) Queue(c, Msg.Destroy, w => w.Write(e.networkId.PackedValue));
        }

        // connection null = take control here.
        internal void AssignControl(BoltEntity e, BoltConnection c)
        {
            if (!e.isOwner) return;
            ReleaseControl(e);
            if (c == null) { e.hasControl = true; Each(e, b => b.ControlGained()); return; }
            e.Controller = c;
            if (e.CreatedOn.Contains(c)) Queue(c, Msg.Control, w => { w.Write(e.networkId.PackedValue); w.Write(true); });
        }

        internal void ReleaseControl(BoltEntity e)
        {
            if (!e.isOwner) return;
            if (e.hasControl) { e.hasControl = false; Each(e, b => b.ControlLost()); }
            BoltConnection old = e.Controller;
            e.Controller = null;
            if (old != null && e.CreatedOn.Contains(old)) Queue(old, Msg.Control, w => { w.Write(e.networkId.PackedValue); w.Write(false); });
        }

        internal void DestroyEntity(GameObject go)
        {
            if (Thread.CurrentThread != mainThread) { Inbox.Enqueue(() => DestroyEntity(go)); return; }
            if (go == null) return;
            BoltEntity e = go.GetComponent<BoltEntity>();
            if (e == null || !e.isOwner) { Debug.LogError("BoltNetwork.Destroy: " + go.name + " is not an entity this side owns"); return; }
            if (Entities.ContainsKey(e.networkId.PackedValue)) Remove(e);
        }

        // Detaches, tells every side it was created on, and destroys the object.
        void Remove(BoltEntity e)
        {
            Each(e, b => b.Detached());
            Forget(e, e.networkId.PackedValue);
            Object.Destroy(e.gameObject);
        }

        void Forget(BoltEntity e, ulong id)
        {
            Entities.Remove(id);
            if (e.isOwner) foreach (BoltConnection c in e.CreatedOn) Queue(c, Msg.Destroy, w => w.Write(id));
            e.CreatedOn.Clear();
        }

        // ---- incoming frames ----

        void Receive(BoltConnection c, byte[] body)
        {
            if (c.Closed) return;
            var r = new BinaryReader(new MemoryStream(body));
            var type = (Msg)r.ReadByte();
            BoltEntity e = null;
            if (type >= Msg.Update && type <= Msg.Result) Entities.TryGetValue(r.ReadUInt64(), out e);
            switch (type)
            {
                case Msg.Connect:
                    c.ConnectToken = Wire.ReadToken(r, Tokens);
                    Raise(l => l.ConnectRequest(c.RemoteEndPoint, c.ConnectToken));
                    break;
                case Msg.Accept:
                    pending.Remove(c);
                    c.Accepted = true;
                    c.ConnectionId = localId = r.ReadUInt32();
                    Connections.Add(c);
                    Server = c;
                    Raise(l => l.Connected(c));
                    break;
                case Msg.Refuse:
                    c.Refused = true;
                    Raise(l => l.ConnectRefused(c.RemoteEndPoint, c.ConnectToken));
                    break;
                case Msg.Event:
                    ReceiveEvent(c, r);
                    break;
                case Msg.Create:
                {
                    var id = new NetworkId(r.ReadUInt64());
                    var prefab = new PrefabId(r.ReadInt32());
                    bool control = r.ReadBoolean();
                    object[] place = Wire.ReadValues(r);
                    if (Entities.ContainsKey(id.PackedValue)) break;
                    e = Spawn(prefab, (Vector3)place[0], (Quaternion)place[1], c, id);
                    if (e == null) break;
                    ReadState(e, r);
                    Attach(e);
                    if (control) { e.hasControl = true; Each(e, b => b.ControlGained()); }
                    break;
                }
                case Msg.Update:
                    if (e != null) ReadState(e, r);
                    break;
                case Msg.Control:
                    if (e == null) break;
                    bool gained = r.ReadBoolean();
                    if (gained == e.hasControl) break;
                    e.hasControl = gained;
                    e.Unacked.Clear();
                    Each(e, b => { if (gained) b.ControlGained(); else b.ControlLost(); });
                    break;
                case Msg.Destroy:
                    if (e != null && e.Source == c) Remove(e);
                    break;
                case Msg.Command:
                {
                    string name = r.ReadString();
                    int sequence = r.ReadInt32();
                    if (e == null || !e.isOwner || e.Controller != c) break;
                    var cmd = (Command)Factory.Create(name);
                    Array.Copy(Wire.ReadValues(r), cmd.Values, cmd.Values.Length);
                    Each(e, b => b.ExecuteCommand(cmd, false));
                    Queue(c, Msg.Result, w => { w.Write(e.networkId.PackedValue); w.Write(sequence); Wire.WriteValues(w, cmd.ResultData?.Values); });
                    break;
                }
                case Msg.Result:
                {
                    int sequence = r.ReadInt32();
                    Command cmd = e?.Unacked.Find(x => x.Sequence == sequence);
                    if (cmd == null) break;
                    object[] result = Wire.ReadValues(r);
                    if (cmd.ResultData != null) Array.Copy(result, cmd.ResultData.Values, cmd.ResultData.Values.Length);
                    e.Unacked.RemoveAll(x => x.Sequence <= sequence);
                    Each(e, b => b.ExecuteCommand(cmd, true));
                    foreach (Command later in e.Unacked) Each(e, b => b.ExecuteCommand(later, false));
                    break;
                }
                case Msg.Scene:
                    // Raised whenever the other side reports any scene load, without checking that
                    // it is the same scene, unlike Bolt, where it means the remote side finished
                    // loading the scene the server chose.
                    Raise(l => l.SceneLoadRemoteDone(c));
                    break;
            }
        }

        // ---- events ----

        // Event frame: name, target code (GlobalTargets, or 255 = this connection only), values.
        internal static void SendEvent(Event ev)
        {
            Core core = Current;
            if (core == null) { Debug.LogWarning("Bolt is not running: " + ev.GetType().Name + " not sent"); return; }
            if (ev.Target != null) { core.QueueEvent(ev.Target, ev, 255); return; }
            bool local = ev.Targets == GlobalTargets.Everyone || ev.Targets == GlobalTargets.OnlySelf
                || (ev.Targets == GlobalTargets.OnlyServer && core.IsServer) || (ev.Targets == GlobalTargets.AllClients && !core.IsServer);
            if (ev.Targets != GlobalTargets.OnlySelf && !(core.IsServer && ev.Targets == GlobalTargets.OnlyServer))
                foreach (BoltConnection c in core.Connections) core.QueueEvent(c, ev, (byte)ev.Targets);
            if (local) core.Inbox.Enqueue(() => { ev.FromSelf = true; core.Raise(l => ev.Dispatch(l)); });
        }

        void QueueEvent(BoltConnection c, Event ev, byte target)
        {
            Queue(c, Msg.Event, w => { w.Write(ev.GetType().Name); w.Write(target); Wire.WriteValues(w, ev.Values); });
        }

        void ReceiveEvent(BoltConnection c, BinaryReader r)
        {
            string name = r.ReadString();
            byte target = r.ReadByte();
            var ev = (Event)Factory.Create(name);
            Array.Copy(Wire.ReadValues(r), ev.Values, ev.Values.Length);
            ev.RaisedBy = c;
            var targets = (GlobalTargets)target;
            if (IsServer && target != 255 && targets != GlobalTargets.OnlyServer)   // relay a client's event to the other clients
                foreach (BoltConnection other in Connections) if (other != c) QueueEvent(other, ev, 255);
            if (!(IsServer && targets == GlobalTargets.AllClients)) Raise(l => ev.Dispatch(l));
        }
    }
}
