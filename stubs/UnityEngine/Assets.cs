// Stand-in for UnityEngine.PlayerPrefs, Resources and ScriptableObject (Unity engine). PlayerPrefs are kept
// in PlayerPrefs.json in Application.persistentDataPath. Resources.Load<TextAsset>(path) reads path + .json/.txt/...
// from the game's resource folder: env UNITY_RESOURCES_PATH, else ./Resources; other assets are not there (null).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) { }
    }

    public static class PlayerPrefs
    {
        static readonly object s_lock = new object();
        static string s_loadedFrom;
        static JObject s_data;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static JObject Data
        {
            get
            {
                var path = FilePath;
                if (s_data == null || s_loadedFrom != path)
                {
                    s_loadedFrom = path;
                    s_data = new JObject();
                    try
                    {
                        if (File.Exists(path)) s_data = JObject.Parse(File.ReadAllText(path));
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message);
                    }
                }
                return s_data;
            }
        }

        static void Write()
        {
            // Every Set, DeleteKey and DeleteAll rewrites the file at once, while Unity writes
            // PlayerPrefs to disk only on Save or on quit; Save here only rewrites the same file.
            File.WriteAllText(s_loadedFrom, s_data.ToString(Formatting.Indented));
        }

        static void Set(string key, JToken value)
        {
            lock (s_lock)
            {
                Data[key] = value;
                Write();
            }
        }

        public static void SetInt(string key, int value) => Set(key, new JValue(value));
        public static void SetFloat(string key, float value) => Set(key, new JValue((double)value));
        public static void SetString(string key, string value) => Set(key, new JValue(value ?? ""));

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue)
        {
            lock (s_lock) return Data[key] is JValue v && v.Type == JTokenType.Integer ? (int)(long)v.Value : defaultValue;
        }

        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue)
        {
            lock (s_lock) return Data[key] is JValue v && v.Type == JTokenType.Float ? (float)(double)v.Value : defaultValue;
        }

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue)
        {
            lock (s_lock) return Data[key] is JValue v && v.Type == JTokenType.String ? (string)v.Value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            lock (s_lock) return Data.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (s_lock)
            {
                if (Data.Remove(key)) Write();
            }
        }

        public static void DeleteAll()
        {
            lock (s_lock)
            {
                Data.RemoveAll();
                Write();
            }
        }

        public static void Save()
        {
            lock (s_lock)
            {
                var _ = Data;
                Write();
            }
        }
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { }

        public static ScriptableObject CreateInstance(string className)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = null;
                try
                {
                    foreach (var x in a.GetTypes())
                        if ((x.Name == className || x.FullName == className) && typeof(ScriptableObject).IsAssignableFrom(x)) { t = x; break; }
                }
                catch (Exception) { }
                if (t != null) return CreateInstance(t);
            }
            return null;
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            var so = (ScriptableObject)RuntimeHelpers.GetUninitializedObject(type);
            type.GetConstructor(Engine.AllInstance, null, Type.EmptyTypes, null)?.Invoke(so, null);
            var awake = type.GetMethod("Awake", Engine.AllInstance, null, Type.EmptyTypes, null);
            var onEnable = type.GetMethod("OnEnable", Engine.AllInstance, null, Type.EmptyTypes, null);
            try
            {
                awake?.Invoke(so, null);
                onEnable?.Invoke(so, null);
            }
            catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;
        public Object asset => m_asset;
    }

    public static class Resources
    {
        static readonly string[] s_textExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".md", "" };

        static string Root
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "Resources");
                return Path.GetFullPath(p);
            }
        }

        static string FindFile(string path)
        {
            var root = Root;
            foreach (var ext in s_textExtensions)
            {
                var f = Path.Combine(root, path.Replace('/', Path.DirectorySeparatorChar) + ext);
                if (File.Exists(f)) return f;
            }
            return null;
        }

        // TextAsset is written with the rendering holders (Rendering/Assets.cs)
        static TextAsset NewTextAsset(string file)
        {
            var text = File.ReadAllText(file, Encoding.UTF8);
            if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);
            return new TextAsset(text);
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            var f = FindFile(path);
            if (f == null) return null;
            var asset = NewTextAsset(f);
            asset.name = Path.GetFileNameWithoutExtension(path);
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return list.ToArray();
            var dir = Path.Combine(Root, path ?? "");
            if (!Directory.Exists(dir)) return list.ToArray();
            foreach (var f in Directory.GetFiles(dir))
                {
                var asset = NewTextAsset(f);
                asset.name = Path.GetFileNameWithoutExtension(f);
                list.Add((T)(Object)asset);
            }
            return list.ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded synchronously and the request is already complete when returned,
            // while Unity's ResourceRequest finishes on a later frame.
            var r = new ResourceRequest { m_asset = Load(path, type) };
            r.Complete();
            return r;
        }

        /// <summary>
        /// Empty here, while Unity frees the asset's loaded data.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Complete at once here, while Unity's unload runs over later frames.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
