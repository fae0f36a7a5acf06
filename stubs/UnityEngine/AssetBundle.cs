// Stand-in for Unity 4's UnityEngine.AssetBundle and AssetBundleRequest (the engine is not
// available here): a bundle is the file that was fetched; what it holds is a blank placeholder of
// the type asked for (a TextAsset holds the file's bytes, a texture takes the image's size, a sound
// lasts the seconds that a sound bundle of the stand-in asset server, the text "AudioClip 5", gives).
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        const string ClipPrefix = "AudioClip ";

        readonly byte[] m_Bytes;
        Object m_MainAsset;

        internal AssetBundle(string url, byte[] bytes)
        {
            name = NameOf(url);
            m_Bytes = bytes;
        }

        // The file name of a URL or path, without its extension or query.
        internal static string NameOf(string url)
        {
            string path = url;
            int query = path.IndexOf('?');
            if (query >= 0) path = path.Substring(0, query);
            return Path.GetFileNameWithoutExtension(Resources.LastPart(path));
        }

        public Object mainAsset
        {
            get
            {
                if (m_MainAsset == null) m_MainAsset = Load(name, typeof(Object));
                return m_MainAsset;
            }
        }

        public bool Contains(string name)
        {
            return true;
        }

        public Object Load(string name)
        {
            return Load(name, typeof(Object));
        }

        public Object Load(string name, Type type)
        {
            if (type == typeof(Object)) type = ContentType();
            if (type == typeof(TextAsset)) return new TextAsset(name, m_Bytes);
            if (typeof(Texture).IsAssignableFrom(type) && !type.IsAbstract || type == typeof(Texture))
            {
                Texture2D texture = Texture2D.FromImage(m_Bytes);
                texture.name = name;
                return texture;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = Placeholders.Prefab(name);
                return type == typeof(GameObject) ? (Object)prefab : prefab.GetComponent(type);
            }
            if (type == typeof(AudioClip))
            {
                AudioClip clip = (AudioClip)Assets.Blank(type, name);
                float length;
                string text = Encoding.ASCII.GetString(m_Bytes);
                if (text.StartsWith(ClipPrefix) && float.TryParse(text.Substring(ClipPrefix.Length), NumberStyles.Float, CultureInfo.InvariantCulture, out length))
                    clip.length = length;
                return clip;
            }
            return Assets.Blank(type, name);
        }

        public T Load<T>(string name) where T : Object
        {
            return Load(name, typeof(T)) as T;
        }

        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            return new AssetBundleRequest(Load(name, type));
        }

        public Object[] LoadAll()
        {
            return new Object[] { mainAsset };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects && m_MainAsset != null) Destroy(m_MainAsset);
            m_Destroyed = true;
        }

        // What the file is, from its first bytes: an image, a sound, or else a prefab.
        Type ContentType()
        {
            byte[] b = m_Bytes;
            if (b.Length >= 4 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G') return typeof(Texture2D);
            if (b.Length >= 2 && b[0] == 0xFF && b[1] == 0xD8) return typeof(Texture2D);
            if (b.Length >= 4 && ((b[0] == 'O' && b[1] == 'g' && b[2] == 'g' && b[3] == 'S') || (b[0] == 'R' && b[1] == 'I' && b[2] == 'F' && b[3] == 'F')
                || (b[0] == 'I' && b[1] == 'D' && b[2] == '3') || (b[0] == 0xFF && (b[1] & 0xE0) == 0xE0)))
                return typeof(AudioClip);
            if (Encoding.ASCII.GetString(b).StartsWith(ClipPrefix)) return typeof(AudioClip);
            return typeof(GameObject);
        }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        readonly Object m_Asset;

        internal AssetBundleRequest(Object asset)
        {
            m_Asset = asset;
        }

        public Object asset { get { return m_Asset; } }
        public Object[] allAssets { get { return new Object[] { m_Asset }; } }
    }
}
