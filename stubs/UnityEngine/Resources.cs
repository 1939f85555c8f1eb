// Stand-in for UnityEngine.Resources (Unity is not available here). Assets given to Register (the
// tests do; the player's scene registers none) are found first; text files under the Resources
// folder next to the running assembly (src/Resources is copied there) load as TextAssets, the path
// given without extension, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] s_textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        private static readonly object s_lock = new object();
        private static readonly Dictionary<string, Object> s_registry = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, TextAsset> s_textCache = new Dictionary<string, TextAsset>(StringComparer.Ordinal);

        private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        // What the Unity project would hold under a Resources folder; a null asset removes the path.
        public static void Register(string path, Object asset)
        {
            lock (s_lock)
            {
                if (ReferenceEquals(asset, null)) s_registry.Remove(Normalize(path));
                else s_registry[Normalize(path)] = asset;
            }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            lock (s_lock)
            {
                Object asset;
                if (s_registry.TryGetValue(Normalize(path), out asset))
                {
                    Object match = Match(asset, systemTypeInstance);
                    if (match != null) return match;
                }
                // Only text files are read from disk; any other type is found only if it was
                // registered, whereas Unity loads every asset type (prefabs, textures, materials)
                // from Resources folders.
                if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
                string file = FindTextFile(Normalize(path));
                return file == null ? null : LoadText(file);
            }
        }

        // Every asset of the type at the path or in the folders below it.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            lock (s_lock)
            {
                string folder = Normalize(path);
                var found = new SortedDictionary<string, T>(StringComparer.OrdinalIgnoreCase);
                foreach (var pair in s_registry)
                {
                    if (!IsUnder(pair.Key, folder)) continue;
                    var match = Match(pair.Value, typeof(T)) as T;
                    if (match != null) found[pair.Key] = match;
                }
                string directory = Path.Combine(Root, folder);
                if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(directory))
                {
                    foreach (string file in Directory.GetFiles(directory, "*", SearchOption.AllDirectories))
                    {
                        if (!s_textExtensions.Contains(Path.GetExtension(file).ToLowerInvariant())) continue;
                        string key = Path.ChangeExtension(Path.GetRelativePath(Root, file), null).Replace('\\', '/');
                        if (!found.ContainsKey(key)) found[key] = LoadText(file) as T;
                    }
                }
                return found.Values.ToArray();
            }
        }

        private static Object Match(Object asset, Type type)
        {
            if (asset == null) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            var prefab = asset as GameObject;
            return prefab != null && typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : null;
        }

        private static string Normalize(string path)
        {
            return (path ?? "").Replace('\\', '/').Trim('/');
        }

        private static bool IsUnder(string key, string folder)
        {
            return folder.Length == 0 || string.Equals(key, folder, StringComparison.OrdinalIgnoreCase)
                || key.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase);
        }

        // The text file whose path without extension is the given one, ignoring case as Unity does.
        private static string FindTextFile(string path)
        {
            string directory = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(directory)) return null;
            string name = Path.GetFileName(path);
            return Directory.GetFiles(directory)
                .Where(f => s_textExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => Path.GetFileNameWithoutExtension(f) == name ? 0 : 1)
                .FirstOrDefault();
        }

        private static TextAsset LoadText(string file)
        {
            TextAsset asset;
            if (!s_textCache.TryGetValue(file, out asset))
            {
                asset = new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
                s_textCache[file] = asset;
            }
            return asset;
        }
    }
}
