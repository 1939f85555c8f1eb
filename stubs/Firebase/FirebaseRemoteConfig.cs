// Stand-in for Firebase Remote Config (Firebase is not available here): no server parameters are
// published, so a fetch succeeds with no new values and GetValue answers the in-app defaults,
// typed from their text as the SDK types them. Defaults are kept as an immutable snapshot, so a
// task continuation on another thread reads them safely.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public struct ConfigSettings
    {
        public bool IsDeveloperMode { get; set; }
    }

    public struct ConfigValue
    {
        private readonly string m_text;

        internal ConfigValue(string text)
        {
            m_text = text;
        }

        public string StringValue
        {
            get { return m_text ?? string.Empty; }
        }

        public bool BooleanValue
        {
            get
            {
                switch (StringValue.ToLowerInvariant())
                {
                    case "1":
                    case "true":
                    case "t":
                    case "yes":
                    case "y":
                    case "on":
                        return true;
                    case "":
                    case "0":
                    case "false":
                    case "f":
                    case "no":
                    case "n":
                    case "off":
                        return false;
                    default:
                        throw new FormatException("Remote Config value '" + m_text + "' is not a boolean");
                }
            }
        }

        public long LongValue
        {
            get { return m_text == null ? 0L : long.Parse(m_text, NumberStyles.Integer, CultureInfo.InvariantCulture); }
        }
    }

    public static class FirebaseRemoteConfig
    {
        private static readonly object s_sync = new object();
        private static volatile Dictionary<string, string> s_defaults = new Dictionary<string, string>();
        private static volatile Dictionary<string, string> s_active = new Dictionary<string, string>();
        private static Dictionary<string, string> s_fetched;
        private static ConfigSettings s_settings;

        public static ConfigSettings Settings
        {
            get
            {
                lock (s_sync)
                {
                    return s_settings;
                }
            }
            set
            {
                lock (s_sync)
                {
                    // The settings are only stored and change nothing here, while in the SDK
                    // developer mode lifts the throttling of fetches.
                    s_settings = value;
                }
            }
        }

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            Dictionary<string, string> snapshot = new Dictionary<string, string>();
            foreach (KeyValuePair<string, object> pair in defaults)
            {
                snapshot[pair.Key] = ToText(pair.Value);
            }
            s_defaults = snapshot;
        }

        // The project publishes no parameters, so the fetched config is empty.
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            // cacheExpiration is ignored: the SDK skips a server fetch while its cached values are
            // younger than this, but here every call stages a new, empty config.
            lock (s_sync)
            {
                s_fetched = new Dictionary<string, string>();
            }
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            lock (s_sync)
            {
                if (s_fetched == null)
                {
                    return false;
                }
                s_active = s_fetched;
                s_fetched = null;
                return true;
            }
        }

        public static ConfigValue GetValue(string key)
        {
            string text;
            if (s_active.TryGetValue(key, out text) || s_defaults.TryGetValue(key, out text))
            {
                return new ConfigValue(text);
            }
            return new ConfigValue(null);
        }

        internal static void Reset()
        {
            lock (s_sync)
            {
                s_defaults = new Dictionary<string, string>();
                s_active = new Dictionary<string, string>();
                s_fetched = null;
                s_settings = new ConfigSettings();
            }
        }

        private static string ToText(object value)
        {
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
        }
    }
}
