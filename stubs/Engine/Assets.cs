// Stand-in for the Unity engine: Resources (read from the Resources folder copied to the output), assets, WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture2D : Object
    {
        internal Texture2D()
        {
        }

        /// <summary>
        /// Holds only the size, with no pixel data, unlike Unity, which allocates the texture's
        /// pixels.
        /// </summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; internal set; }
        public Texture2D texture { get; internal set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot argument is ignored here, unlike Unity, where it sets the sprite's pivot.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class Font : Object
    {
    }

    public static class Resources
    {
        static Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        static string root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            Object prefab;
            if (EngineHost.prefabs.TryGetValue(path, out prefab))
            {
                return type.IsInstanceOfType(prefab) ? prefab : null;
            }
            foreach (string extension in new[] { ".xml", ".txt", ".png", ".wav" })
            {
                string file = Path.Combine(root, path + extension);
                if (File.Exists(file))
                {
                    Object asset = loadFile(file);
                    if (type.IsInstanceOfType(asset))
                    {
                        return asset;
                    }
                }
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            string folder = Path.Combine(root, path);
            if (Directory.Exists(folder))
            {
                string[] files = Directory.GetFiles(folder);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                {
                    if (loadFile(file) is T asset)
                    {
                        list.Add(asset);
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>The engine's own assets (its default font): a plain object of that name.</summary>
        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            // Gives a blank object named after the path, unlike Unity, which returns the engine's
            // actual built-in asset.
            T asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = Path.GetFileNameWithoutExtension(path);
            return asset;
        }

        /// <summary>
        /// Does nothing here, unlike Unity, which unloads assets that are no longer referenced.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }

        static Object loadFile(string file)
        {
            Object asset;
            if (_loaded.TryGetValue(file, out asset))
            {
                return asset;
            }
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                case ".xml":
                case ".txt":
                    asset = new TextAsset { text = File.ReadAllText(file) };
                    break;
                case ".png":
                    byte[] png = File.ReadAllBytes(file);
                    int width = bigEndian(png, 16);
                    int height = bigEndian(png, 20);
                    Texture2D texture = new Texture2D { width = width, height = height, name = name };
                    asset = new Sprite { rect = new Rect(0, 0, width, height), texture = texture };
                    break;
                case ".wav":
                    byte[] wav = File.ReadAllBytes(file);
                    int byteRate = BitConverter.ToInt32(wav, 28);
                    asset = new AudioClip { length = byteRate > 0 ? (wav.Length - 44) / (float)byteRate : 0f };
                    break;
                default:
                    return null;
            }
            asset.name = name;
            _loaded[file] = asset;
            return asset;
        }

        static int bigEndian(byte[] bytes, int offset)
        {
            return bytes[offset] << 24 | bytes[offset + 1] << 16 | bytes[offset + 2] << 8 | bytes[offset + 3];
        }
    }

    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }
    }

    /// <summary>A real HTTP request (GET, or POST of a form) done in the background.</summary>
    public class WWW
    {
        static HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        Task _task;
        string _text = string.Empty;
        string _error;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            _task = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = form == null
                        ? await _client.GetAsync(url)
                        : await _client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    string body = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        _text = body;
                    }
                    else
                    {
                        _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    _error = e.Message;
                }
            });
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return _task.IsCompleted; }
        }

        public string text
        {
            get { return isDone ? _text : string.Empty; }
        }

        public string error
        {
            get { return isDone ? _error : null; }
        }
    }
}
