// Stand-in for the Unity engine (not the real engine): UnityEvent/UnityAction. AddPersistentListener is a stand-in extra standing for
// listeners wired in a scene: Instantiate points them at the clone's target.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// Persistent calls carry no call state here, so none can be switched off the way Unity's
        /// Off state does.
        /// </summary>
        internal class PersistentCall { public Object target; public string method; public object[] args; }
        internal List<PersistentCall> persistent = new List<PersistentCall>();
        internal List<Delegate> listeners = new List<Delegate>();

        public void AddPersistentListener(Object target, string methodName, params object[] args)
        {
            persistent.Add(new PersistentCall { target = target, method = methodName, args = args ?? new object[0] });
        }
        public int GetPersistentEventCount() { return persistent.Count; }
        public Object GetPersistentTarget(int index) { return persistent[index].target; }
        public string GetPersistentMethodName(int index) { return persistent[index].method; }
        public void RemoveAllListeners() { listeners.Clear(); }

        internal UnityEventBase CloneWith(Func<Object, Object> remap)
        {
            var c = (UnityEventBase)MemberwiseClone();
            c.listeners = new List<Delegate>(listeners);
            c.persistent = persistent.Select(p => new PersistentCall { target = remap(p.target), method = p.method, args = p.args }).ToList();
            return c;
        }

        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (var p in persistent.ToArray())
            {
                if (Object.IsNull(p.target)) continue;
                object[] args = p.args.Length > 0 ? p.args : eventArgs;
                var m = FindMethod(p.target.GetType(), p.method, args.Length) ?? FindMethod(p.target.GetType(), p.method, 0);
                if (m == null) throw new MissingMethodException(p.target.GetType().Name, p.method);
                try { m.Invoke(p.target, m.GetParameters().Length == 0 ? null : args); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
                if (m != null) return m;
            }
            return null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction d in listeners.ToArray()) d();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> d in listeners.ToArray()) d(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistent(new object[] { arg0, arg1 });
            foreach (UnityAction<T0, T1> d in listeners.ToArray()) d(arg0, arg1);
        }
    }
}
