// Stand-in for Photon Bolt/UdpKit (not the real library): the static API the game calls, connections and listeners.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Bolt;
using UdpKit;
using UnityEngine;

public static class BoltLauncher
{
    public static void StartServer(int port) { Core.Start(true, port); }
    public static void StartClient() { Core.Start(false, 0); }
    public static void Shutdown() { Core.Current?.Shutdown(); }
}

public static class BoltNetwork
{
    public static bool isRunning { get { return Core.Current != null; } }
    public static bool isServer { get { return Core.Current != null && Core.Current.IsServer; } }
    public static bool isClient { get { return Core.Current != null && !Core.Current.IsServer; } }
    public static BoltConnection server { get { return Core.Current?.Server; } }
    public static IEnumerable<BoltConnection> connections { get { return Core.Current?.Connections ?? new List<BoltConnection>(); } }

    // Host API (not Bolt's): the prefab BoltNetwork.Instantiate(id) clones, on the owner and on every remote side.
    public static void RegisterPrefab(PrefabId id, GameObject prefab)
    {
        if (prefab.GetComponent<BoltEntity>() == null) prefab.AddComponent<BoltEntity>();
        Core.Prefabs[id.Value] = prefab;
    }

    public static void RegisterTokenClass<T>() where T : IProtocolToken, new()
    {
        if (Core.Current != null) Core.Current.Tokens[typeof(T).FullName] = typeof(T);
    }

    public static void Connect(UdpEndPoint endpoint, IProtocolToken token = null) { Core.Current?.Connect(endpoint, token); }
    /// <summary>
    /// The accept token is ignored in this stub and never reaches the client, unlike Bolt, which
    /// sends it to the connecting client.
    /// </summary>
    public static void Accept(UdpEndPoint endpoint, IProtocolToken acceptToken = null) { Core.Current?.Answer(endpoint, true); }
    /// <summary>
    /// The refuse token is ignored in this stub, unlike Bolt, which passes it to the client's
    /// ConnectRefused callback.
    /// </summary>
    public static void Refuse(UdpEndPoint endpoint, IProtocolToken refuseToken = null) { Core.Current?.Answer(endpoint, false); }

    public static BoltEntity Instantiate(PrefabId prefab)
    {
        GameObject go;
        return Core.Prefabs.TryGetValue(prefab.Value, out go) ? Instantiate(prefab, go.transform.position, go.transform.rotation) : Instantiate(prefab, Vector3.zero, Quaternion.identity);
    }

    public static BoltEntity Instantiate(PrefabId prefab, Vector3 position, Quaternion rotation)
    {
        if (Core.Current == null) { Debug.LogError("BoltNetwork.Instantiate: Bolt is not running"); return null; }
        return Core.Current.Instantiate(prefab, position, rotation);
    }

    public static void Destroy(GameObject gameObject) { Core.Current?.DestroyEntity(gameObject); }
    public static void Destroy(BoltEntity entity) { Core.Current?.DestroyEntity(entity.gameObject); }

    public static BoltEntity FindEntity(NetworkId id)
    {
        BoltEntity e = null;
        if (Core.Current != null) Core.Current.Entities.TryGetValue(id.PackedValue, out e);
        return e;
    }
}

public class BoltConnection
{
    internal readonly Core Core;
    internal TcpClient Socket;
    internal readonly List<byte[]> Outbox = new List<byte[]>();
    internal bool Accepted, Refused, Closed;

    public uint ConnectionId { get; internal set; }
    public UdpEndPoint RemoteEndPoint { get; }
    public IProtocolToken ConnectToken { get; internal set; }
    public object UserData { get; set; }

    internal BoltConnection(Core core, UdpEndPoint endpoint) { Core = core; RemoteEndPoint = endpoint; }

    public void Disconnect() { Core.Disconnect(this); }

    public override string ToString() { return "[Connection " + ConnectionId + " " + RemoteEndPoint + "]"; }
}

public static class BoltConsole
{
    public static void Write(string line) { Console.WriteLine(line); }
    /// <summary>
    /// The colour is ignored here and the line goes to the process console, unlike Bolt, which
    /// writes it in colour to its in-game console.
    /// </summary>
    public static void Write(string line, Color color) { Console.WriteLine(line); }
}

public static class BoltUtils
{
    public static T FindComponent<T>(GameObject gameObject) where T : Component
    {
        T found = gameObject.GetComponentInParent<T>();
        return found != null ? found : gameObject.GetComponentInChildren<T>();
    }
}

// The class is added to Bolt's DontDestroyOnLoad object whenever Bolt starts.
[AttributeUsage(AttributeTargets.Class)]
public class BoltGlobalBehaviourAttribute : Attribute { }

namespace Bolt
{
    // Every enabled listener gets these callbacks; the generated GlobalEventListener adds OnEvent overloads.
    public abstract class GlobalEventListenerBase : MonoBehaviour
    {
        public virtual void BoltStartBegin() { }
        public virtual void BoltStartDone() { }
        public virtual void ConnectRequest(UdpEndPoint endpoint, IProtocolToken token) { }
        public virtual void ConnectFailed(UdpEndPoint endpoint, IProtocolToken token) { }
        public virtual void ConnectRefused(UdpEndPoint endpoint, IProtocolToken token) { }
        public virtual void Connected(BoltConnection connection) { }
        public virtual void Disconnected(BoltConnection connection) { }
        public virtual void SceneLoadLocalDone(string map) { }
        public virtual void SceneLoadRemoteDone(BoltConnection connection) { }
    }
}
