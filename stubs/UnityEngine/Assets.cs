// Stand-in for the Unity engine's assets and storage: Resources (the game's files under
// src/Resources, copied beside the build: .wav an AudioClip, .png a Sprite, text a TextAsset),
// AssetBundle (a folder of PNGs), WWW (GET over http or file://), PlayerPrefs (kept in the file
// Engine.PrefsFile) and the asset types. Textures keep their size only: nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>The size from a PNG's header, or null when the bytes are no PNG.</summary>
        internal static Texture2D FromPng(byte[] bytes, string name)
        {
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (bytes.Length < 24 || !bytes.Take(8).SequenceEqual(signature))
                return null;
            Func<int, int> read = at => bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
            return new Texture2D(read(16), read(20)) { name = name };
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect, name = texture.name };
        }
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;

        /// <summary>Nothing is heard here: the music starts and stops silently.</summary>
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public static class Resources
    {
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            return Load<Object>(path);
        }

        /// <summary>The file at the path without its extension, or null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(Root, path);
            return Files(Path.GetDirectoryName(file)).Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(file))
                .Select(LoadFile).OfType<T>().FirstOrDefault();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Files(Path.Combine(Root, path)).Select(LoadFile).OfType<T>().ToArray();
        }

        internal static IEnumerable<string> Files(string folder)
        {
            return Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal) : Enumerable.Empty<string>();
        }

        internal static Object LoadFile(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                case ".wav":
                    return new AudioClip { name = name };
                case ".png":
                    Texture2D texture = Texture2D.FromPng(File.ReadAllBytes(file), name);
                    return texture == null ? null : Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
                default:
                    return new TextAsset { name = name, text = File.ReadAllText(file) };
            }
        }
    }

    public class AssetBundle : Object
    {
        string folder;

        /// <summary>Here a bundle is a folder of PNGs.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            return Directory.Exists(path) ? new AssetBundle { folder = path, name = Path.GetFileName(path) } : null;
        }

        public Object[] LoadAllAssets(Type type)
        {
            return Resources.Files(folder).Select(Resources.LoadFile).Where(type.IsInstanceOfType).ToArray();
        }
    }

    /// <summary>A GET over http or file://; a coroutine that yields it goes on once it is done.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<byte[]> request;

        public WWW(string url)
        {
            if (url.StartsWith("file://"))
                request = Task.Run(() => File.ReadAllBytes(new Uri(url).LocalPath));
            else
                request = client.GetByteArrayAsync(url);
        }

        public byte[] bytes { get { return request.Status == TaskStatus.RanToCompletion ? request.Result : new byte[0]; } }

        /// <summary>Why the request failed, or null.</summary>
        public string error { get { return request.IsFaulted ? request.Exception.InnerException.Message : null; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture { get { return Texture2D.FromPng(bytes, "download"); } }

        internal void Wait()
        {
            ((IAsyncResult)request).AsyncWaitHandle.WaitOne();
        }

        /// <summary>The reply's bytes are kept by the task; nothing else is held.</summary>
        public void Dispose()
        {
            request.Dispose();
        }
    }

    /// <summary>Kept in the file Engine.PrefsFile, written on each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loaded;

        static Dictionary<string, string> Values
        {
            get
            {
                if (loaded != Engine.PrefsFile)
                {
                    loaded = Engine.PrefsFile;
                    values = new Dictionary<string, string>();
                    if (File.Exists(loaded))
                    {
                        foreach (string line in File.ReadAllLines(loaded).Where(l => l.Contains('\t')))
                            values[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
                    }
                }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float value;
            return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            File.WriteAllLines(Engine.PrefsFile, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }
}
