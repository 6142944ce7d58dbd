// Part of the stand-in for the Unity engine: ScriptableObject, TextAsset, Resources and AssetBundle (folders of plain files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text { get { return Decode(m_Bytes); } }
        // UTF-8 text, its byte-order mark (if any) dropped.
        internal static string Decode(byte[] bytes) { return new StreamReader(new MemoryStream(bytes), Encoding.UTF8).ReadToEnd(); }
        public override string ToString() { return text; }
    }

    // Reads assets out of a folder: a ScriptableObject from name.json (JsonUtility), a prefab from name.prefab, a TextAsset
    // from name.txt, name.bytes, name.json or the bare name, anything else (or anything missing) as a blank placeholder
    // or its stand-in.
    internal sealed class AssetFolder
    {
        readonly string m_Root;
        readonly Dictionary<string, Object> m_Cache = new Dictionary<string, Object>();
        internal AssetFolder(string root) { m_Root = root; }

        internal string[] Names()
        {
            var names = new List<string>();
            if (m_Root != null && Directory.Exists(m_Root))
                foreach (var f in Directory.GetFiles(m_Root, "*", SearchOption.AllDirectories))
                {
                    string n = Path.GetFileNameWithoutExtension(f);
                    if (!names.Contains(n)) names.Add(n);
                }
            return names.ToArray();
        }

        string FindFile(string name)
        {
            if (m_Root == null || !Directory.Exists(m_Root)) return null;
            foreach (var ext in new[] { "", ".json", ".txt", ".bytes" })
            {
                string path = Path.Combine(m_Root, name + ext);
                if (File.Exists(path)) return path;
            }
            string stem = Path.GetFileNameWithoutExtension(name);
            foreach (var f in Directory.GetFiles(m_Root, "*", SearchOption.AllDirectories))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase)) return f;
            return null;
        }

        internal Object Load(string name, Type type)
        {
            string key = name + "|" + type.FullName;
            if (m_Cache.TryGetValue(key, out var cached) && cached) return cached;
            Object o = Create(name, type);
            if (o != null) m_Cache[key] = o;
            return o;
        }

        Object Create(string name, Type type)
        {
            string file = FindFile(name);
            string shortName = name.Substring(name.LastIndexOf('/') + 1);
            bool gameObjectType = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            // A prefab of the folder, or else (for an asset that the folder lacks) its stand-in.
            string prefab = !gameObjectType ? null : m_Root != null && File.Exists(Path.Combine(m_Root, name + ".prefab")) ? Path.Combine(m_Root, name + ".prefab")
                : (type != typeof(Object) || file == null) && File.Exists(StandIn(shortName)) ? StandIn(shortName) : null;
            Object o;
            if (type == typeof(AssetBundleManifest)) o = new AssetBundleManifest(file);
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var so = ScriptableObject.CreateInstance(type);
                if (file != null) JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                o = so;
            }
            else if (type == typeof(TextAsset) || (type == typeof(Object) && file != null && prefab == null)) o = file == null ? null : new TextAsset(File.ReadAllBytes(file));
            else if (type == typeof(Object) && prefab == null && BlankStandIn(shortName) != null) o = (Object)Activator.CreateInstance(BlankStandIn(shortName));
            else if (prefab != null)
            {
                var go = Prefab.Load(prefab, shortName);
                o = type == typeof(Object) || type == typeof(GameObject) ? (Object)go : go.GetComponent(type);
            }
            else if (gameObjectType)
            {
                var go = new GameObject(shortName, true);
                Debug.Log("Blank placeholder for the missing asset " + name + " (" + (string.IsNullOrEmpty(m_Root) ? "no such bundle" : m_Root) + ")");
                o = type == typeof(Object) || type == typeof(GameObject) ? (Object)go : go.AddComponent(type);
            }
            else if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null) o = (Object)Activator.CreateInstance(type);
            else return null;
            if (o != null && !(o is Component)) o.name = shortName;
            return o;
        }

        // A stand-in for an asset that the game's data leaves blank in the folder UNITY_STAND_IN_ASSETS: a model or an
        // effect is name.prefab, holding just the components the code looks up on it; a material (name.mat) or a sound
        // (name.clip) is a blank one of its type, for the loads that don't name the type.
        static string StandIn(string name, string extension = ".prefab")
        {
            string folder = Environment.GetEnvironmentVariable("UNITY_STAND_IN_ASSETS");
            return folder == null ? "" : Path.Combine(folder, name + extension);
        }

        static Type BlankStandIn(string name)
        {
            return File.Exists(StandIn(name, ".mat")) ? typeof(Material) : File.Exists(StandIn(name, ".clip")) ? typeof(AudioClip) : null;
        }

        internal void Clear() { m_Cache.Clear(); }
    }

    public static class Resources
    {
        static AssetFolder s_Folder;
        static AssetFolder Folder { get { return s_Folder ?? (s_Folder = new AssetFolder(Path.Combine(Application.dataPath, "Resources"))); } }

        public static Object Load(string path) { return Folder.Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Folder.Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance) { return Folder.Load(path, systemTypeInstance); }
        // Every asset of the type in the folder at path (MoonSharp, taking this for Unity, asks it for its scripts).
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var folder = new AssetFolder(Path.Combine(Application.dataPath, "Resources", path));
            return Array.FindAll(Array.ConvertAll(folder.Names(), n => folder.Load(n, systemTypeInstance)), o => o != null);
        }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        internal static void ClearCache() { s_Folder = null; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    // A bundle is the folder at the path it is loaded from (no folder: an empty bundle of placeholders).
    public class AssetBundle : Object
    {
        AssetFolder m_Folder;

        public static AssetBundle LoadFromFile(string path)
        {
            var ab = new AssetBundle { m_Folder = new AssetFolder(Directory.Exists(path) ? path : null) };
            ab.name = Path.GetFileName(path);
            return ab;
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name, Type type) { return m_Folder.Load(name, type); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var r = new AssetBundleRequest { asset = LoadAsset(name, type) };
            r.Complete();
            return r;
        }
        public string[] GetAllAssetNames() { return m_Folder.Names(); }
        public void Unload(bool unloadAllLoadedObjects) { m_Folder.Clear(); }
    }

    // Read from a plain text file in the bundle: one line per bundle, "name: dependency dependency ...".
    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string[]> m_Deps = new Dictionary<string, string[]>();
        internal AssetBundleManifest(string file)
        {
            if (file == null) return;
            foreach (var line in File.ReadAllLines(file))
            {
                int colon = line.IndexOf(':');
                string bundle = (colon < 0 ? line : line.Substring(0, colon)).Trim();
                if (bundle.Length == 0) continue;
                m_Deps[bundle] = colon < 0 ? new string[0] : line.Substring(colon + 1).Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }
        public string[] GetAllDependencies(string assetBundleName) { return m_Deps.TryGetValue(assetBundleName, out var d) ? (string[])d.Clone() : new string[0]; }
    }
}
