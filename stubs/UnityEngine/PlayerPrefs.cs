// Stand-in for UnityEngine.PlayerPrefs (Unity is not available here): typed key/value pairs kept in
// PlayerPrefs.json in a folder: the one given to Load, else $RUNNER_PREFS_DIR, else
// <LocalApplicationData>/Runner. Every change is written at once, so a restarted program sees it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static readonly object s_lock = new object();
        private static string s_folder;
        private static Store s_store;
        private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions
        {
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
        };

        // Points PlayerPrefs at a folder and reads what is saved there (nothing saved: empty).
        public static void Load(string folder)
        {
            lock (s_lock)
            {
                s_folder = folder;
                s_store = null;
                string path = Path.Combine(folder, FileName);
                if (File.Exists(path))
                {
                    try
                    {
                        s_store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), s_options);
                    }
                    catch (JsonException e)
                    {
                        Console.Error.WriteLine("PlayerPrefs: " + path + " is unreadable, starting empty: " + e.Message);
                    }
                }
                if (s_store == null) s_store = new Store();
            }
        }

        // The folder that holds PlayerPrefs.json, where the dreamlo stand-in keeps its board too.
        internal static string Folder
        {
            get
            {
                lock (s_lock)
                {
                    EnsureLoaded();
                    return s_folder;
                }
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(() => s_store.ints, key, defaultValue); }
        /// <summary>
        /// Float keys can only be read in this stub, since it has no SetFloat, unlike Unity; a
        /// float reaches the table only from a saved file.
        /// </summary>
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(() => s_store.floats, key, defaultValue); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(() => s_store.strings, key, defaultValue); }

        public static void SetInt(string key, int value) { Set(s => s.ints[key] = value, key); }
        public static void SetString(string key, string value) { Set(s => s.strings[key] = value ?? "", key); }

        public static bool HasKey(string key)
        {
            lock (s_lock)
            {
                EnsureLoaded();
                return s_store.ints.ContainsKey(key) || s_store.floats.ContainsKey(key) || s_store.strings.ContainsKey(key);
            }
        }

        public static void Save()
        {
            lock (s_lock)
            {
                EnsureLoaded();
                Write();
            }
        }

        private static T Get<T>(Func<Dictionary<string, T>> table, string key, T defaultValue)
        {
            lock (s_lock)
            {
                EnsureLoaded();
                T value;
                return table().TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        // A key holds one type at a time: setting it removes any value of another type.
        private static void Set(Action<Store> assign, string key)
        {
            lock (s_lock)
            {
                EnsureLoaded();
                s_store.ints.Remove(key);
                s_store.floats.Remove(key);
                s_store.strings.Remove(key);
                assign(s_store);
                Write();
            }
        }

        private static void EnsureLoaded()
        {
            if (s_store != null) return;
            string folder = Environment.GetEnvironmentVariable("RUNNER_PREFS_DIR");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Runner");
            Load(folder);
        }

        private static void Write()
        {
            Directory.CreateDirectory(s_folder);
            string path = Path.Combine(s_folder, FileName);
            string temp = path + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(s_store, s_options));
            File.Move(temp, path, true);
        }
    }
}
