// Stand-in for Unity's Instantiate (Unity engine): clones a GameObject hierarchy (names, active flags, tags,
// transforms, components) and copies the components' serialized field values (public or [SerializeField];
// every field for the engine's own component types), deep for arrays, lists and [Serializable] classes and structs.
// References to objects inside the cloned hierarchy point at the clones. Awake/OnEnable run once the whole
// clone exists. Other objects (assets) are copied member for member. A UnityEvent's persistent calls (wired
// in the editor) are carried, aimed at the clones (their object arguments too); listeners added by code are not.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        class RefEq : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) => ReferenceEquals(a, b);
            public int GetHashCode(object o) => RuntimeHelpers.GetHashCode(o);
        }
        static readonly object Skip = new object();

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position = null, Quaternion? rotation = null)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = original.CloneMembers();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(new RefEq());
            GameObject root = null;
            Engine.Defer(() =>
            {
                var pairs = new List<(Component, Component)>();
                root = CloneTree(srcGo, map, pairs);
                root.name = srcGo.name + "(Clone)";
                foreach (var (src, dst) in pairs) CopyFields(src, dst, map);
                if (parent != null) root.transform.SetParent(parent, worldStays);
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
                Engine.Refresh(root);
            });
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer, fillDepth = src.fillDepth };
            dst.activeFlag = src.activeFlag;
            map[src] = dst;
            var st = (RectTransform)src.transform; var dt = (RectTransform)dst.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            dt.anchorMin = st.anchorMin; dt.anchorMax = st.anchorMax; dt.pivot = st.pivot; dt.sizeDelta = st.sizeDelta;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = dst;
                dst.components.Add(n);
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                if (c.leftNone != null) n.leftNone = new HashSet<string>(c.leftNone);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in src.transform.children.ToArray())
            {
                if (child.destroyed) continue;
                var cc = CloneTree(child.gameObject, map, pairs);
                Engine.RemoveRoot(cc);
                cc.transform.parentT = dt;
                dt.children.Add(cc.transform);
            }
            return dst;
        }

        static bool EngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            foreach (var f in Filler.Fields(src.GetType()))
            {
                if (f.IsStatic || f.IsLiteral) continue;
                bool all = EngineType(f.DeclaringType);
                if (!all && !Filler.IsSerialized(f)) continue;
                var v = Copy(f.GetValue(src), map, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType && t.IsSerializable && !t.IsPrimitive && !t.IsEnum && !EngineType(t) && !Filler.Framework(t))
            {
                CopyFields(v, v, map, depth + 1); // v is a boxed copy of the struct: its references are mapped in it
                return v;
            }
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || t.IsValueType) return v;
            if (v is Delegate) return Skip;
            if (v is UnityEventBase ev)
            {
                var copy = (UnityEventBase)Activator.CreateInstance(t, true);
                foreach (var (target, method, argument) in ev.persistent)
                    copy.persistent.Add(((Object)Copy(target, map, depth), method, (Object)Copy(argument, map, depth)));
                return copy;
            }
            if (depth >= 7) return Skip;
            if (v is Array a)
            {
                if (a.Rank != 1) return Skip;
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = Copy(a.GetValue(i), map, depth + 1); n.SetValue(e == Skip ? null : e, i); }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { var c = Copy(e, map, depth + 1); n.Add(c == Skip ? null : c); }
                return n;
            }
            if (EngineType(t) || (t.IsSerializable && !Filler.Framework(t)))
            {
                var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : FormatterServicesShim.Uninitialized(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return Skip;
        }

        static class FormatterServicesShim
        {
            internal static object Uninitialized(Type t) => System.Runtime.Serialization.FormatterServices.GetUninitializedObject(t);
        }
    }
}
