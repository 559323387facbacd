// Stand-in for Photon Bolt/UdpKit (not the real library): the base classes the generated states, events and
// commands derive from. Each holds its values in a slot array that Wire serializes by runtime type.
using System;
using UnityEngine;

namespace Bolt
{
    // Generated code sets Create: name of a state interface, event or command -> new instance.
    public static class Factory
    {
        public static Func<string, object> Create;
    }

    public abstract class NetworkData
    {
        internal readonly object[] Values;

        protected NetworkData(params object[] defaults) { Values = defaults; }

        protected T Get<T>(int slot)
        {
            if (Values[slot] is NetworkId id && typeof(T) == typeof(BoltEntity))
                return (T)(object)BoltNetwork.FindEntity(id);
            return (T)Values[slot];
        }

        protected void Set(int slot, object value) { Values[slot] = value; }
    }

    public class NetworkTransform
    {
        public Vector3 Position;
        public Quaternion Rotation = Quaternion.identity;
        internal Transform Target;

        internal void Apply()
        {
            if (Target == null) return;
            Target.position = Position;
            Target.rotation = Rotation;
        }
    }

    public interface IState
    {
        void SetTransforms(NetworkTransform property, Transform transform);
    }

    public abstract class NetworkState : NetworkData, IState
    {
        internal readonly string Name;
        internal BoltEntity Entity;

        protected NetworkState(string name, params object[] defaults) : base(defaults) { Name = name; }

        public void SetTransforms(NetworkTransform property, Transform transform)
        {
            property.Target = transform;
            if (Entity != null && !Entity.isOwner && !Entity.hasControl) property.Apply();
        }
    }

    public enum GlobalTargets { Everyone, Others, OnlyServer, AllClients, OnlySelf }

    public abstract class Event : NetworkData
    {
        internal GlobalTargets Targets;
        internal BoltConnection Target;

        public BoltConnection RaisedBy { get; internal set; }
        public bool FromSelf { get; internal set; }

        protected Event(params object[] defaults) : base(defaults) { }

        protected static T Init<T>(T evnt, GlobalTargets targets) where T : Event { evnt.Targets = targets; return evnt; }
        protected static T Init<T>(T evnt, BoltConnection connection) where T : Event { evnt.Target = connection; return evnt; }

        public void Send() { Core.SendEvent(this); }

        // Generated events call the listener's OnEvent overload for their type.
        protected internal abstract void Dispatch(GlobalEventListenerBase listener);
    }

    public interface INetworkCommandData { }

    // A command is its own input data; Result is a second slot array sent back by the owner.
    public abstract class Command : NetworkData, INetworkCommandData
    {
        internal int Sequence;
        protected internal readonly NetworkData ResultData;

        protected Command(NetworkData result, params object[] input) : base(input) { ResultData = result; }
    }
}
