// Stand-in for the Unity engine (not the real engine): Resources (files under <app>/Resources, host-registered prefabs,
// blank placeholders for art and sound) and the asset types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static string Normalize(string path) { return path.Replace('\\', '/').Trim('/'); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            var type = systemTypeInstance;
            Runtime.prefabs.TryGetValue(path, out var prefab);
            if (prefab != null && (type == typeof(Object) || type == typeof(GameObject))) return prefab;
            if (prefab != null && typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
            if (cache.TryGetValue((path, type), out var hit) && hit) return hit;
            Object result = null;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) { var f = FindFile(path); if (f != null) result = LoadScriptable(f, type); }
            else if (type == typeof(TextAsset) || type == typeof(Object)) { var f = FindFile(path); if (f != null) result = new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) }; }
            else if (typeof(Sprite).IsAssignableFrom(type) || typeof(Texture).IsAssignableFrom(type) || typeof(AudioClip).IsAssignableFrom(type)
                     || typeof(Font).IsAssignableFrom(type) || typeof(Material).IsAssignableFrom(type) || typeof(RuntimeAnimatorController).IsAssignableFrom(type)
                     || typeof(PhysicsMaterial2D).IsAssignableFrom(type))
            {
                // A blank asset named after the last path segment is made even when no matching
                // file exists. Unity returns null for a missing asset.
                result = (Object)Activator.CreateInstance(type, true);
                result.name = path.Split('/').Last();
            }
            if (result != null) cache[(path, type)] = result;
            return result;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type type)
        {
            path = Normalize(path);
            var result = new List<Object>();
            foreach (var kv in Runtime.prefabs.OrderBy(k => k.Key, StringComparer.Ordinal))
                if (kv.Key == path || kv.Key.StartsWith(path == "" ? "" : path + "/"))
                {
                    Object o = type == typeof(Object) || type == typeof(GameObject) ? kv.Value : typeof(Component).IsAssignableFrom(type) ? kv.Value.GetComponent(type) : null;
                    if (o != null) result.Add(o);
                }
            var dir = Path.Combine(Root, path);
            if ((typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(TextAsset) || type == typeof(Object)) && Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal))
                {
                    if (f.EndsWith(".meta")) continue;
                    var rel = Normalize(Path.GetRelativePath(Root, f));
                    rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    var o = Load(rel, type);
                    if (o != null) result.Add(o);
                }
            return result.ToArray();
        }

        /// <summary>
        /// The cache is never emptied and nothing returns, unlike Unity, whose UnloadUnusedAssets
        /// gives back an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
        public static void UnloadAsset(Object assetToUnload) { }

        static string FindFile(string path)
        {
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            if (File.Exists(full)) return full;
            var name = Path.GetFileName(full);
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta"))
                .OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }

        static Object LoadScriptable(string file, Type type)
        {
            try
            {
                var so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                so.name = Path.GetFileNameWithoutExtension(file);
                return so;
            }
            catch (ArgumentException e) { Debug.LogError("Resources: " + file + ": " + e.Message); return null; }
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
        public static ScriptableObject CreateInstance(string className) { return CreateInstance(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).First(t => t != null)); }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { var s = Encoding.UTF8.GetString(data); return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s; } }
        public byte[] bytes => data;
        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public void Apply() { }
        /// <summary>
        /// The data is not decoded, so width and height stay as they were. Unity resizes the
        /// texture to the image it reads.
        /// </summary>
        public bool LoadImage(byte[] data) { return true; }
        /// <summary>
        /// This always gives white, and SetPixel changes nothing, unlike Unity, which keeps real
        /// pixel data.
        /// </summary>
        public Color GetPixel(int x, int y) { return Color.white; }
        public void SetPixel(int x, int y, Color color) { }
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; set; } = new Texture2D();
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public float pixelsPerUnit => 100;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / 100, rect.height / 100, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot }; }
        /// <summary>
        /// The pixelsPerUnit argument is dropped, and the property stays 100, unlike Unity, where
        /// it sets the sprite's scale.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
    }
    public class AudioClip : Object
    {
        public float length { get; set; }     // settable in the stand-in; placeholder clips have length 0
        public int samples => (int)(length * frequency);
        public int frequency { get; set; } = 44100;
        public int channels { get; set; } = 2;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency, channels = channels, frequency = frequency };
        }
    }
    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Material() { }
        /// <summary>
        /// Only the colour is copied, unlike Unity, which copies the shader and every property of
        /// the source material.
        /// </summary>
        public Material(Material source) { color = source.color; }
    }
    public class RuntimeAnimatorController : Object { }
}
