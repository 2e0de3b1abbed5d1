// Stand-in for Unity's Resources, TextAsset and ScriptableObject: assets are files under src/Resources (copied beside the program); a prefab is a .prefab file holding a JSON list of its components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The bytes are the text re-encoded as UTF-8, not the file read as bytes as in Unity, so a
    /// binary file that is not valid UTF-8 comes back altered.
    /// </summary>
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
        public override string ToString() => text;
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            // Only OnEnable is called here. Unity's CreateInstance also calls Awake, and calls it
            // before OnEnable.
            EngineHost.Guard(() => EngineHost.FindMethod(type, "OnEnable", 0)?.Invoke(so, null));
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static void Reset() => cache.Clear();
        internal static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        static string FileFor(string path, string extension = null)
        {
            var dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(path);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name && (extension == null || Path.GetExtension(f) == extension));
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            var key = type.FullName + ":" + path;
            if (cache.TryGetValue(key, out var hit) && hit != null) return hit;
            if (cache.FirstOrDefault(c => c.Key.EndsWith(":" + path) && c.Value != null && type.IsInstanceOfType(c.Value)).Value is Object same) return same; // one asset a path
            return cache[key] = LoadFile(path, type);
        }

        static Object LoadFile(string path, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                var prefab = FileFor(path, ".prefab");
                if (prefab != null) return Prefab(Path.GetFileName(path), File.ReadAllText(prefab));
            }
            var file = FileFor(path);
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract && file != null && file.EndsWith(".json"))
            {
                var so = ScriptableObject.CreateInstance(type);
                so.name = Path.GetFileName(path);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                return so;
            }
            if (file != null && (file.EndsWith(".png") || file.EndsWith(".jpg")) && (type == typeof(Object) || Serializer.IsArt(type))) // art: a blank placeholder
                return Serializer.Placeholder(type == typeof(Object) ? typeof(Texture2D) : type, path);
            if ((type == typeof(TextAsset) || type == typeof(Object)) && file != null && !file.EndsWith(".prefab"))
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            // An art type with no file at the path still gets a blank placeholder. Unity's Load
            // returns null when nothing is found at the path.
            return Serializer.IsArt(type) ? Serializer.Placeholder(type, path) : null;
        }

        /// <summary>A prefab file: a JSON list of components, each a type name or an object with "type" and the values of its serialized fields;
        /// "path" ("A/B") puts the component on that descendant, made when missing; a reference field's value is such a path ("" the root), an asset's path in Resources, or null (left unset);
        /// an engine component's properties are set by name.</summary>
        static GameObject Prefab(string name, string json)
        {
            var go = new GameObject(name, (SceneManagement.SceneData)null);
            var values = new List<(Component, JObject)>();
            EngineHost.BeginDeferred(true);
            try
            {
                foreach (var entry in JArray.Parse(json))
                {
                    var typeName = entry.Type == JTokenType.String ? (string)entry : (string)entry["type"];
                    var type = FindType(typeName);
                    if (type == null) { Debug.LogError("Prefab " + name + ": no component type " + typeName); continue; }
                    var on = go;
                    if (entry is JObject o && o["path"] != null)
                        foreach (var part in ((string)o["path"]).Split('/'))
                        {
                            var next = on.transform.Find(part);
                            if (next == null) { next = new GameObject(part).transform; next.SetParent(on.transform, false); }
                            on = next.gameObject;
                        }
                    var c = on.GetComponent(type) is Transform t ? t : on.AddComponent(type);
                    if (!(entry is JObject v)) continue;
                    v.Remove("type"); v.Remove("path");
                    foreach (var p in v.Properties().ToList()) // an engine component's settable properties (mass, localPosition, ...)
                        if (type.Assembly == typeof(Object).Assembly && type.GetProperty(p.Name) is System.Reflection.PropertyInfo pi && pi.CanWrite)
                        { pi.SetValue(c, p.Value.ToObject(pi.PropertyType)); p.Remove(); }
                    foreach (var p in v.Properties()) if (p.Value.Type == JTokenType.Null) Serializer.KeepNull.Add((c, p.Name));
                    if (v.HasValues) values.Add((c, v));
                }
                var paths = new PathReferences(go);
                foreach (var (c, v) in values) JsonUtility.FromJsonOverwrite(v.ToString(), c, paths);
            }
            finally { EngineHost.EndDeferred(); }
            return go;
        }

        sealed class PathReferences : Newtonsoft.Json.JsonConverter
        {
            readonly GameObject root;
            public PathReferences(GameObject root) { this.root = root; }
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
            public override bool CanWrite => false;
            public override void WriteJson(Newtonsoft.Json.JsonWriter w, object v, Newtonsoft.Json.JsonSerializer s) { }
            public override object ReadJson(Newtonsoft.Json.JsonReader r, Type t, object existing, Newtonsoft.Json.JsonSerializer s)
            {
                if (!(r.Value is string path)) { JToken.Load(r); return existing; }
                var at = path == "" ? root.transform : root.transform.Find(path);
                if (at == null && typeof(ScriptableObject).IsAssignableFrom(t)) return Load(path, t);
                return at == null ? null : t == typeof(GameObject) ? at.gameObject : (object)at.GetComponent(t);
            }
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return Type.EmptyTypes; } })
                .Where(x => (x.FullName == name || x.Name == name) && typeof(Component).IsAssignableFrom(x)).OrderBy(x => x.FullName == name ? 0 : 1).FirstOrDefault();
            return types[name] = t;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Folder, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).Select(f => Path.GetFileNameWithoutExtension(f)).Distinct()
                .Select(n => Load(Path.Combine(path, n), type)).Where(o => o != null).ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest();
            EngineHost.Later(() => { request.asset = Load(path, type); request.Finish(); });
            return request;
        }

        /// <summary>
        /// Nothing is unloaded here, and the cache keeps every asset; the operation only finishes
        /// on a later frame. Unity actually frees assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            EngineHost.Later(op.Finish);
            return op;
        }
        /// <summary>
        /// The body is empty, so the asset stays in the cache and the next Load returns the same
        /// object. Unity frees the asset, and a later Load reads it from disk again.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }
}
