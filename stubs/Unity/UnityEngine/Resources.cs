// Stand-in for UnityEngine (Unity engine): Resources and AssetBundle. An asset is made from its name (the last
// path segment) and the asked type:
// - GameObject (or a component type): a new template GameObject, outside the scene, carrying the game's
//   component type with that name where there is one (popups, pages, nodes), else a bare GameObject (or the
//   asked component); its serialized fields get the blank fill. Instantiate makes live copies.
// - TextAsset: the file under GAME_RESOURCES (Engine.ResourcesDir), the path as given or with .txt, .json,
//   .csv, .bytes; null if there is none. An untyped Load gives the TextAsset if the file exists, else the
//   GameObject if the game has a component type of that name, else null.
// - Sprite, Texture, AudioClip, Material, Font, ScriptableObjects...: blank placeholders with the name.
// LoadAll: one asset per file in the folder at the path, or one per non-empty line of the text file at the
// path (a sprite sheet's sprite names), else none. Resources.Load returns the same object for the same asset.
// An AssetBundle gives the same placeholders; its AssetBundleManifest lists the non-empty lines of the
// bundle's bytes read as text (the server serves the manifest bundle as a plain list of bundle names).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => Assets.Load(path, typeof(Object), true);
        public static Object Load(string path, Type systemTypeInstance) => Assets.Load(path, systemTypeInstance, true);
        public static T Load<T>(string path) where T : Object => Assets.Load(path, typeof(T), true) as T;
        public static T[] LoadAll<T>(string path) where T : Object => Assets.LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path) => Assets.LoadAll(path, typeof(Object));
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }

    public class AssetBundle : Object
    {
        internal byte[] data = new byte[0];
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        internal static AssetBundle FromBytes(byte[] bytes)
        {
            var b = new AssetBundle { data = bytes ?? new byte[0] };
            loaded.Add(b);
            return b;
        }
        public static AssetBundle LoadFromMemory(byte[] binary) => FromBytes(binary);
        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() => loaded.ToArray();
        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public Object LoadAsset(string name, Type type)
        {
            if (typeof(AssetBundleManifest).IsAssignableFrom(type))
                return new AssetBundleManifest(Encoding.UTF8.GetString(data).Split('\r', '\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray()) { name = name };
            return Assets.Load(name, type, false);
        }
        public void Unload(bool unloadAllLoadedObjects) { loaded.Remove(this); destroyed = true; }
    }

    public class AssetBundleManifest : Object
    {
        readonly string[] bundles;
        internal AssetBundleManifest(string[] bundles) { this.bundles = bundles; }
        public string[] GetAllAssetBundles() => (string[])bundles.Clone();
    }
}

namespace UnityEngine.StandIn
{
    internal static class Assets
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();
        static readonly string[] textExtensions = { "", ".txt", ".json", ".csv", ".bytes" };

        internal static void Clear() { cache.Clear(); }

        static string LastSegment(string path) => path.Replace('\\', '/').TrimEnd('/').Split('/').Last();

        static string TextFile(string path)
        {
            foreach (var ext in textExtensions)
            {
                var f = Path.Combine(Engine.ResourcesDir, path + ext);
                if (File.Exists(f)) return f;
            }
            return null;
        }

        internal static Object Load(string path, Type type, bool fromResources)
        {
            // A prefab named N is one asset, from Resources or from a bundle; a bundle's text is its own.
            bool shared = fromResources || !typeof(TextAsset).IsAssignableFrom(type) && type != typeof(Object);
            if (shared && cache.TryGetValue((path, type), out var hit) && hit) return hit;
            var asset = Make(path, type, fromResources);
            if (shared && asset != null) cache[(path, type)] = asset;
            return asset;
        }

        static Object Make(string path, Type type, bool fromResources)
        {
            var name = LastSegment(path);
            if (type == typeof(Object) || typeof(TextAsset).IsAssignableFrom(type))
            {
                var file = fromResources ? TextFile(path) : null;
                if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = name };
                if (type != typeof(Object)) return fromResources ? null : new TextAsset("") { name = name };
            }
            if (type == typeof(Object) && ComponentType(name) == null) return null;
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = Template(name, typeof(Component).IsAssignableFrom(type) ? type : null);
                return type == typeof(Object) || type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var so = ScriptableObject.CreateInstance(type);
                so.name = name;
                return so;
            }
            if (type.IsAbstract) type = type == typeof(Texture) ? typeof(Texture2D) : null;
            if (type == null || type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            var a = (Object)Activator.CreateInstance(type, true);
            a.name = name;
            return a;
        }

        internal static Object[] LoadAll(string path, Type type)
        {
            var names = new List<string>();
            var dir = Path.Combine(Engine.ResourcesDir, path);
            if (Directory.Exists(dir))
                names.AddRange(Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
                    .Select(f => path.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(f)));
            else if (TextFile(path) is string file)
                names.AddRange(File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0).Select(l => path + "/" + l));
            return names.Select(n => Load(n, type, true)).Where(o => o != null).ToArray();
        }

        // A template: the game's component type named `name`, or `asked`, on a GameObject outside the scene.
        static GameObject Template(string name, Type asked)
        {
            var t = ComponentType(name);
            if (asked != null && (t == null || !asked.IsAssignableFrom(t))) t = asked.IsAbstract ? null : asked;
            var go = new GameObject(name);
            Engine.RemoveRoot(go);
            go.isAsset = true;
            if (t != null) go.AddComponent(t);
            return go;
        }

        static Type ComponentType(string name)
        {
            lock (componentTypes)
            {
                if (componentTypes.TryGetValue(name, out var t)) return t;
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == typeof(Object).Assembly ? 1 : 0))
                {
                    Type[] types;
                    try { types = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                    var candidates = types.Where(x => typeof(Component).IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition).ToArray();
                    // A prefab's name may differ from its component's class in case alone (ConnectToFacebookPopup).
                    t = candidates.FirstOrDefault(x => x.Name == name) ?? candidates.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                    if (t != null) break;
                }
                return componentTypes[name] = t;
            }
        }
    }
}
