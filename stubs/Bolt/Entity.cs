// Stand-in for Photon Bolt/UdpKit (not the real library): entities, their ids and the behaviours attached to them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Bolt
{
    public struct PrefabId
    {
        public readonly int Value;
        public PrefabId(int value) { Value = value; }
        public override string ToString() { return "[PrefabId:" + Value + "]"; }
    }

    // High 32 bits: connection id of the creating side (0 = server); low 32 bits: counter.
    public struct NetworkId : IEquatable<NetworkId>
    {
        public readonly ulong PackedValue;
        public NetworkId(ulong packed) { PackedValue = packed; }
        public bool Equals(NetworkId other) { return PackedValue == other.PackedValue; }
        public override bool Equals(object obj) { return obj is NetworkId id && Equals(id); }
        public override int GetHashCode() { return PackedValue.GetHashCode(); }
        public static bool operator ==(NetworkId a, NetworkId b) { return a.PackedValue == b.PackedValue; }
        public static bool operator !=(NetworkId a, NetworkId b) { return a.PackedValue != b.PackedValue; }
        public override string ToString() { return "[NetworkId:" + (PackedValue >> 32) + "-" + (uint)PackedValue + "]"; }
    }

    public abstract class EntityBehaviour : MonoBehaviour
    {
        BoltEntity cached;
        public BoltEntity entity { get { return cached != null ? cached : (cached = GetComponentInParent<BoltEntity>()); } }

        public virtual void Attached() { }
        public virtual void Detached() { }
        public virtual void SimulateOwner() { }
        public virtual void SimulateController() { }
        public virtual void ControlGained() { }
        public virtual void ControlLost() { }
        public virtual void ExecuteCommand(Command command, bool resetState) { }

        internal virtual string StateName { get { return null; } }
    }

    public abstract class EntityBehaviour<TState> : EntityBehaviour
    {
        public TState state { get { return entity.GetState<TState>(); } }
        internal override string StateName { get { return typeof(TState).Name; } }
    }

    // Base of the generated EntityEventListener<TState> (which would hold OnEvent overloads for entity events).
    public abstract class EntityEventListenerBase<TState> : EntityBehaviour<TState> { }
}

public class BoltEntity : MonoBehaviour
{
    internal Bolt.Core Core;
    internal Bolt.NetworkState State;
    internal BoltConnection Source;                 // the connection this proxy came from (null on the owner)
    internal BoltConnection Controller;             // owner side: the remote connection that controls it
    internal readonly HashSet<BoltConnection> Scope = new HashSet<BoltConnection>();
    internal readonly HashSet<BoltConnection> CreatedOn = new HashSet<BoltConnection>();
    internal readonly List<Bolt.Command> Queued = new List<Bolt.Command>();
    internal readonly List<Bolt.Command> Unacked = new List<Bolt.Command>();
    internal byte[] LastSent;
    internal int NextSequence;

    public Bolt.NetworkId networkId { get; internal set; }
    public Bolt.PrefabId prefabId { get; internal set; }
    public bool isOwner { get; internal set; }
    public bool hasControl { get; internal set; }
    public bool isControllerOrOwner { get { return isOwner || hasControl; } }
    // The connection this entity came from; on the owner, the connection controlling it (null if none).
    public BoltConnection source { get { return Source ?? Controller; } }

    public TState GetState<TState>()
    {
        if (State == null)
        {
            // The state is built on the first call from TState's name, and a later call with
            // another TState fails the cast; in Bolt the entity's state comes from its prefab's
            // state type when it is attached.
            State = (Bolt.NetworkState)Bolt.Factory.Create(typeof(TState).Name);
            State.Entity = this;
        }
        return (TState)(object)State;
    }

    public void SetScope(BoltConnection connection, bool inScope) { Core?.SetScope(this, connection, inScope); }
    public void AssignControl(BoltConnection connection) { Core?.AssignControl(this, connection); }
    public void TakeControl() { Core?.AssignControl(this, null); }
    public void ReleaseControl() { Core?.ReleaseControl(this); }

    public void QueueInput(Bolt.INetworkCommandData data)
    {
        if (hasControl) Queued.Add((Bolt.Command)data);
    }

    internal Bolt.EntityBehaviour[] Behaviours { get { return GetComponentsInChildren<Bolt.EntityBehaviour>(); } }

    public override string ToString() { return "[Entity " + networkId + " " + prefabId + "]"; }
}
