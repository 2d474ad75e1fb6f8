// Stand-in for the Unity engine (UnityEngine): Resources, asset bundles, textures, sprites, fonts and sound. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    internal sealed class Registry
    {
        readonly Dictionary<string, Func<Object>> builders = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        internal IEnumerable<string> Keys { get { return builders.Keys; } }

        internal void Register(string key, Func<Object> build) { builders[key] = build; }

        internal Object Get(string key)
        {
            if (cache.TryGetValue(key, out Object o))
                return o;
            if (!builders.TryGetValue(key, out Func<Object> build))
                return null;
            o = Engine.Build(build, false);
            if (o != null && string.IsNullOrEmpty(o.name))
                o.name = key.Substring(key.LastIndexOf('/') + 1);
            return cache[key] = o;
        }

        internal void Clear()
        {
            foreach (Object o in cache.Values)
                Engine.DestroyNow(o);
            builders.Clear();
            cache.Clear();
        }
    }

    public static class Resources
    {
        internal static readonly Registry registry = new Registry();
        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static Object Load(string path) { return registry.Get(path); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = registry.Get(path);
            if (o is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance))
                return g.GetComponent(systemTypeInstance);
            if (o != null)
                return systemTypeInstance.IsInstanceOfType(o) ? o : null;
            // A missing Sprite, Texture2D, Font or AudioClip gives a named placeholder here, made
            // once per type and path; Unity's Resources.Load gives null for a path with no asset.
            if (!new[] { typeof(Sprite), typeof(Texture2D), typeof(Font), typeof(AudioClip) }.Contains(systemTypeInstance))
                return null;
            string key = systemTypeInstance.Name + ":" + path;
            if (!placeholders.TryGetValue(key, out o))
            {
                string name = path.Substring(path.LastIndexOf('/') + 1);
                o = systemTypeInstance == typeof(Sprite) ? Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f))
                    : (Object)Activator.CreateInstance(systemTypeInstance, true);
                o.name = name;
                placeholders[key] = o;
            }
            return o;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = path.TrimEnd('/') + "/";
            return registry.Keys.Where(k => k.Equals(path, StringComparison.OrdinalIgnoreCase) || k.StartsWith(folder, StringComparison.OrdinalIgnoreCase))
                .ToList().Select(registry.Get).OfType<T>().ToArray();
        }

        internal static void Reset()
        {
            registry.Clear();
            placeholders.Clear();
        }
    }

    public sealed class AssetBundle : Object
    {
        internal static readonly Registry registry = new Registry();
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        string[] entries;

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            // The bytes are read as UTF-8 lines, the first being the bundle's name and the rest
            // its entries, not as Unity's bundle format.
            string[] lines = Encoding.UTF8.GetString(binary).Replace("\r", "").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
            if (lines.Length == 0)
            {
                Debug.LogError("Failed to read data for the AssetBundle.");
                return null;
            }
            if (loaded.Any(b => b.name == lines[0]))
            {
                Debug.LogError("The AssetBundle '" + lines[0] + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            AssetBundle bundle = new AssetBundle { name = lines[0], entries = lines.Skip(1).ToArray() };
            loaded.Add(bundle);
            return bundle;
        }

        static string Short(string entry) { return System.IO.Path.GetFileNameWithoutExtension(entry); }

        public Object LoadAsset(string name)
        {
            string entry = entries.FirstOrDefault(e => e.Equals(name, StringComparison.OrdinalIgnoreCase) || Short(e).Equals(name, StringComparison.OrdinalIgnoreCase));
            return entry == null ? null : registry.Get(name) ?? registry.Get(entry) ?? registry.Get(Short(entry));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            Object o = LoadAsset(name);
            return o is GameObject g && typeof(Component).IsAssignableFrom(typeof(T)) ? g.GetComponent<T>() : o as T;
        }

        public string[] GetAllScenePaths() { return entries.Where(e => e.EndsWith(".unity")).ToArray(); }

        /// <summary>
        /// The argument is ignored and no asset is destroyed; in Unity, Unload(true) also destroys
        /// objects loaded from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { loaded.Remove(this); }

        internal static void Reset()
        {
            registry.Clear();
            loaded.Clear();
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }

        public bool LoadImage(byte[] data)
        {
            byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G' };
            // Only a PNG header is read, for its size, and no pixels are kept; Unity also decodes
            // JPG data, which fails here with an 8 by 8 size.
            if (data == null || data.Length < 24 || !data.Take(4).SequenceEqual(png))
            {
                width = height = 8;
                return false;
            }
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds { get; private set; }
        public Vector2[] vertices { get; private set; }
        public ushort[] triangles { get; private set; }
        public Vector2[] uv { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            Sprite s = new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit };
            s.bounds = new Bounds((rect.size / 2 - s.pivot) / pixelsPerUnit, rect.size / pixelsPerUnit);
            s.OverrideGeometry(new[] { Vector2.zero, new Vector2(0, rect.height), rect.size, new Vector2(rect.width, 0) }, new ushort[] { 0, 1, 2, 2, 3, 0 });
            return s;
        }

        public void OverrideGeometry(Vector2[] vertices, ushort[] triangles)
        {
            this.vertices = vertices.Select(v => (v - pivot) / pixelsPerUnit).ToArray();
            this.triangles = triangles.ToArray();
            uv = vertices.Select(v => new Vector2((rect.x + v.x) / texture.width, (rect.y + v.y) / texture.height)).ToArray();
        }
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Nothing is played: isPlaying stays true until Stop, while in Unity it turns false once
        /// the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }
}
