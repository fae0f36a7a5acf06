// Stand-in for Unity 4's UnityEngine.Resources and TextAsset (the engine is not available here):
// files of the game's Resources folder are read from disk; a prefab, which is engine data nobody
// wrote, is a placeholder GameObject (see Placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset()
        {
            m_Bytes = new byte[0];
        }

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            m_Bytes = bytes;
        }

        // Read as UTF-8, a byte order mark dropped, as Unity does.
        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        public byte[] bytes { get { return m_Bytes; } }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static string s_Root;
        static Dictionary<string, string> s_PrefabComponents;
        static List<string[]> s_PrefabData;
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        static readonly string[] s_TextExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv", ".html", ".htm", ".yaml" };
        static readonly string[] s_ImageExtensions = { ".png", ".jpg", ".jpeg" };
        static readonly string[] s_SoundExtensions = { ".ogg", ".wav", ".mp3" };

        // UNITY_RESOURCES, else the first src/Resources (or Resources holding Table/) above the working directory.
        internal static string Root
        {
            get
            {
                if (s_Root != null) return s_Root;
                string root = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
                if (string.IsNullOrEmpty(root))
                {
                    for (DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
                    {
                        string src = Path.Combine(dir.FullName, "src", "Resources");
                        if (Directory.Exists(src))
                        {
                            root = src;
                            break;
                        }
                        string plain = Path.Combine(dir.FullName, "Resources");
                        if (Directory.Exists(Path.Combine(plain, "Table")))
                        {
                            root = plain;
                            break;
                        }
                    }
                }
                s_Root = root ?? string.Empty;
                return s_Root;
            }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            Object loaded;
            if (s_Loaded.TryGetValue(key, out loaded) && loaded) return loaded;
            loaded = LoadUncached(path, systemTypeInstance);
            if (!ReferenceEquals(loaded, null)) s_Loaded[key] = loaded;
            return loaded;
        }

        static Object LoadUncached(string path, Type type)
        {
            string name = LastPart(path);
            string file = FindFile(path);
            if (file != null)
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                if (Array.IndexOf(s_TextExtensions, ext) >= 0 && type.IsAssignableFrom(typeof(TextAsset)))
                    return new TextAsset(name, File.ReadAllBytes(file));
                if (Array.IndexOf(s_ImageExtensions, ext) >= 0 && (type == typeof(Object) || typeof(Texture).IsAssignableFrom(type)))
                {
                    Texture2D texture = Texture2D.FromImage(File.ReadAllBytes(file));
                    texture.name = name;
                    return texture;
                }
                if (Array.IndexOf(s_SoundExtensions, ext) >= 0 && type.IsAssignableFrom(typeof(AudioClip)))
                    return Assets.Blank(typeof(AudioClip), name);
            }
            // Unity returns null for a path with no asset of the asked type, but here only a
            // TextAsset load gives null. Any other type gets a placeholder prefab, a component of
            // one, or a blank asset, so callers never see null for it.
            if (type == typeof(TextAsset)) return null;
            if (type == typeof(Object)) type = GuessType(path);
            if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = Placeholders.Prefab(path);
                if (type == typeof(GameObject) || type == typeof(Object)) return prefab;
                return prefab.GetComponent(type);
            }
            return Assets.Blank(type, name);
        }

        // What an untyped load of a missing file stands for, from the folder it is in.
        static Type GuessType(string path)
        {
            string folder = path.Replace('\\', '/');
            int slash = folder.LastIndexOf('/');
            folder = slash < 0 ? string.Empty : folder.Substring(0, slash);
            if (folder.IndexOf("Picture", StringComparison.OrdinalIgnoreCase) >= 0 || folder.IndexOf("Texture", StringComparison.OrdinalIgnoreCase) >= 0)
                return typeof(Texture2D);
            if (folder.IndexOf("Sound", StringComparison.OrdinalIgnoreCase) >= 0 || folder.IndexOf("Audio", StringComparison.OrdinalIgnoreCase) >= 0)
                return typeof(AudioClip);
            return typeof(Object);
        }

        static string FindFile(string path)
        {
            if (Root.Length == 0) return null;
            string full = Path.Combine(Root, path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full);
            string name = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir))
            {
                if (Path.GetFileNameWithoutExtension(file) == name && !file.EndsWith(".meta")) return file;
            }
            return null;
        }

        internal static string LastPart(string path)
        {
            string p = path.Replace('\\', '/').TrimEnd('/');
            int slash = p.LastIndexOf('/');
            return slash < 0 ? p : p.Substring(slash + 1);
        }

        // The component a prefab carries when its name is not the component's (PrefabComponents.txt).
        internal static string PrefabComponent(string path)
        {
            if (s_PrefabComponents == null)
            {
                s_PrefabComponents = new Dictionary<string, string>();
                foreach (string[] parts in ReadList("PrefabComponents.txt", 2))
                    s_PrefabComponents[parts[0]] = parts[1];
            }
            string component;
            return s_PrefabComponents.TryGetValue(path, out component) ? component : null;
        }

        // The few values that scripts read from their prefabs (PrefabData.txt), a line each: where
        // ("Script.field", or "Script.field/child path" below the field's object), what (values,
        // size, name, children, active, checked, receiver) and the value.
        internal static List<string[]> PrefabData()
        {
            if (s_PrefabData == null) s_PrefabData = ReadList("PrefabData.txt", 3);
            return s_PrefabData;
        }

        // A tab-separated list of the Resources folder: its lines of at least that many parts.
        static List<string[]> ReadList(string name, int parts)
        {
            List<string[]> lines = new List<string[]>();
            string list = Root.Length == 0 ? null : Path.Combine(Root, name);
            if (list == null || !File.Exists(list)) return lines;
            foreach (string line in File.ReadAllLines(list))
            {
                string[] split = line.Split('\t');
                if (split.Length < parts || split[0].Trim().Length == 0) continue;
                for (int i = 0; i < split.Length; i++)
                    split[i] = split[i].Trim();
                lines.Add(split);
            }
            return lines;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            // Only the cache entries for this object are dropped, and the object itself is left as
            // it is, unlike Unity, which unloads the asset from memory. The next Load of the same
            // path builds a new object.
            List<string> keys = new List<string>();
            foreach (KeyValuePair<string, Object> pair in s_Loaded)
            {
                if (ReferenceEquals(pair.Value, assetToUnload)) keys.Add(pair.Key);
            }
            foreach (string key in keys)
                s_Loaded.Remove(key);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded here, unlike Unity, which frees assets that nothing references;
            // the operation is returned at once.
            return new AsyncOperation();
        }

        internal static void Reset()
        {
            s_Loaded.Clear();
            Placeholders.Reset();
            s_PrefabComponents = null;
            s_PrefabData = null;
            s_Root = null;
        }
    }
}
