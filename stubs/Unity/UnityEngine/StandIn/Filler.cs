// Stand-in for Unity's scene and prefab data (Unity engine): when a component first wakes (or is put on a loaded
// template), each null field that Unity would serialize gets a blank value: a Component type a new child
// GameObject named after the field carrying it (a Transform the child's own), a GameObject a new child, an asset
// type (Sprite, Texture, Material, Font, AudioClip, ...) a blank asset; arrays and lists empty, strings "",
// [Serializable] classes and UnityEvents new instances. Fields already set are left alone, and so are those that the
// scene data left None (Engine.SetField with null). A component type
// that keeps its own instance in a static field (a singleton) gets that instance (or stays null) instead of a
// second copy. Blank objects nest at most MaxDepth deep, so cycles end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.StandIn
{
    internal static class Filler
    {
        public static int MaxDepth = 3;
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static bool Framework(Type t) => t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System."));

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        /// <summary>The type's own fields and those of its bases, down to (not including) the engine's base classes.</summary>
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(Flags)) yield return f;
        }

        internal static void Fill(Component c)
        {
            if (c is Transform) return;
            var go = c.gameObject;
            foreach (var f in Fields(c.GetType()))
                if (IsSerialized(f) && f.GetValue(c) == null && !(c.leftNone?.Contains(f.Name) ?? false))
                {
                    try
                    {
                        var v = Blank(f.FieldType, f.Name, go, 0);
                        if (v != null) f.SetValue(c, v);
                    }
                    catch (Exception e) { Debug.LogWarning($"blank fill of {c.GetType().Name}.{f.Name} failed: {(e.InnerException ?? e).Message}"); }
                }
        }

        static object Blank(Type type, string name, GameObject owner, int nesting)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return type.GetArrayRank() == 1 ? Array.CreateInstance(type.GetElementType(), 0) : null;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) return null;
            if (typeof(Object).IsAssignableFrom(type)) return BlankObject(type, name, owner);
            if (type.IsValueType || nesting >= 5) return null;
            if (!typeof(UnityEventBase).IsAssignableFrom(type) && !(type.IsSerializable && !Framework(type))) return null;
            if (type.GetConstructor(Type.EmptyTypes) == null && type.GetConstructor(Flags, null, Type.EmptyTypes, null) == null) return null;
            var inst = Activator.CreateInstance(type, true);
            foreach (var f in Fields(type))
                if (IsSerialized(f) && f.GetValue(inst) == null)
                {
                    var v = Blank(f.FieldType, f.Name, owner, nesting + 1);
                    if (v != null) f.SetValue(inst, v);
                }
            return inst;
        }

        static Object BlankObject(Type type, string name, GameObject owner)
        {
            if (type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (typeof(Component).IsAssignableFrom(type) && Singleton(type, out var existing)) return existing;
                if (owner == null || owner.fillDepth >= MaxDepth) return null;
                var child = new GameObject(name) { fillDepth = owner.fillDepth + 1 };
                child.transform.SetParent(owner.transform, false);
                if (type == typeof(GameObject)) return child;
                if (typeof(Transform).IsAssignableFrom(type)) return child.transform;
                return child.AddComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type)) { var so = ScriptableObject.CreateInstance(type); so.name = name; return so; }
            if (type.GetConstructor(Flags, null, Type.EmptyTypes, null) == null) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        static readonly Dictionary<Type, FieldInfo> singletonFields = new Dictionary<Type, FieldInfo>();
        static bool Singleton(Type type, out Object instance)
        {
            instance = null;
            if (!singletonFields.TryGetValue(type, out var field))
            {
                for (var t = type; t != null && field == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.FieldType == type) { field = f; break; }
                singletonFields[type] = field;
            }
            if (field == null) return false;
            var v = field.GetValue(null) as Object;
            instance = v ? v : null;
            return true;
        }
    }
}
