// Stand-in for Unity's script messages (Unity engine): finds Awake, Start, Update, OnEnable, ... and
// SendMessage targets by reflection, private ones too, the most derived declaration first. A message
// that returns IEnumerator (IEnumerator Start) runs as a coroutine. Exceptions are logged, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static MethodInfo Find(Type type, string name, object arg)
        {
            MethodInfo[] methods;
            lock (cache)
                if (!cache.TryGetValue((type, name), out methods))
                {
                    var list = new List<MethodInfo>();
                    for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                        foreach (var m in t.GetMethods(Flags))
                            if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
                    cache[(type, name)] = methods = list.ToArray();
                }
            // With an argument, a one-parameter overload that takes it; else (or failing that) a parameterless one.
            if (arg != null)
                foreach (var m in methods)
                {
                    var ps = m.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg)) return m;
                }
            foreach (var m in methods)
                if (m.GetParameters().Length == 0) return m;
            return null;
        }

        /// <summary>Calls the message if the component has it; returns whether it had it.</summary>
        internal static bool Send(Component target, string name, object arg)
        {
            var m = Find(target.GetType(), name, arg);
            if (m == null) return false;
            var result = Invoke(target, m, arg);
            if (result is IEnumerator routine && target is MonoBehaviour mb && !mb.destroyed && mb.gameObject.activeInHierarchy)
                mb.StartCoroutine(routine);
            return true;
        }

        /// <summary>Calls the method and returns its result (StartCoroutine by name).</summary>
        internal static object Call(Component target, string name, object arg)
        {
            var m = Find(target.GetType(), name, arg);
            if (m == null) { Debug.LogError($"{target.GetType().Name}: method '{name}' not found"); return null; }
            return Invoke(target, m, arg);
        }

        static object Invoke(Component target, MethodInfo m, object arg)
        {
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg };
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
    }
}
