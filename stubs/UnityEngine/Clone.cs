// Stand-in for the Unity engine (not the real engine): Instantiate's copying of a GameObject hierarchy with references remapped to the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = original.ShallowClone();
                copy.objName = original.objName + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var created = new List<GameObject>();
            var root = Shell(src, map, pairs, created);
            root.objName = src.objName + "(Clone)";
            // The clone's root is always made active here, unlike Unity, whose Instantiate gives
            // the clone the same activeSelf as the original, so an inactive original yields an
            // inactive clone.
            root.activeSelfFlag = true;
            foreach (var p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), map);
            foreach (var g in created)
            {
                Runtime.objects.Add(g);
                foreach (var c in g.components) if (c is MonoBehaviour mb) Runtime.behaviours.Add(mb);
            }
            var t = root.transform;
            if (parent != null) { t.parentRef = parent; parent.children.Add(t); }
            if (pos != null) { t.position = pos.Value; t.rotation = rot.Value; }
            else if (parent == null || worldStays) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            if (root.activeInHierarchy) Runtime.Activate(root);
            return map[original] as Object;
        }

        static GameObject Shell(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs, List<GameObject> created)
        {
            var g = new GameObject(src.objName, false) { tag = src.tag, layer = src.layer, activeSelfFlag = src.activeSelfFlag };
            created.Add(g);
            map[src] = g;
            var st = (RectTransform)src.transform; var gt = (RectTransform)g.transform;
            map[st] = gt;
            gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
            gt.sizeDelta = st.sizeDelta; gt.anchorMin = st.anchorMin; gt.anchorMax = st.anchorMax; gt.pivot = st.pivot;
            gt.offsetMin = st.offsetMin; gt.offsetMax = st.offsetMax;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObjectRef = g;
                if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
                g.components.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (var child in src.transform.children)
            {
                var cg = Shell(child.gameObject, map, pairs, created);
                cg.transform.parentRef = gt;
                gt.children.Add(cg.transform);
            }
            return g;
        }

        static object NewInstance(Type type, object src)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                try { return Activator.CreateInstance(type, true); } catch (Exception) { }
            }
            return memberwise.Invoke(src, null);
        }

        static bool EngineBase(Type t) { return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(object); }

        // Copies every field declared below the engine base classes, remapping references into the cloned hierarchy.
        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            // Every non-constant instance field is copied here, private and [NonSerialized] ones
            // included, unlike Unity, which carries over only serialized fields and leaves the
            // others at their initial values.
            for (var t = type; t != null && !EngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsLiteral) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), f.GetValue(dst), map));
                }
        }

        static object CloneValue(object v, object fresh, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string || v is Delegate || v is Type || v is MemberInfo) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is UnityEventBase ev)
            {
                var c = ev.CloneWith(x => x != null && map.TryGetValue(x, out var r) ? (Object)r : x);
                map[v] = c;
                return c;
            }
            if (v is Array a)
            {
                var c = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = c;
                for (int i = 0; i < a.Length; i++) c.SetValue(CloneValue(a.GetValue(i), null, map), i);
                return c;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var c = (IList)Activator.CreateInstance(t);
                map[v] = c;
                foreach (var x in (IList)v) c.Add(CloneValue(x, null, map));
                return c;
            }
            if (v is IEnumerable) return fresh;   // other collections (Dictionary, HashSet...) are not copied, as Unity does not serialize them
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract)
            {
                var c = NewInstance(t, v);
                map[v] = c;
                CopyFields(v, c, t, map);
                return c;
            }
            // A value of a class without [Serializable], like a delegate, is shared with the
            // original here; Unity does not serialize such fields, so its clone does not receive
            // them.
            return v;
        }
    }
}
