// Stand-in for Firebase Analytics (Firebase is not available here): each accepted event is written
// to the log as "Analytics: <name> <param>=<value>" and kept in LoggedEvents. Names are checked as
// Firebase checks them (a letter first, then letters, digits and underscores, at most 40, no
// reserved prefix); an event with a bad name is dropped with an error, as the SDK drops it.
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        private static readonly Regex s_validName = new Regex("^[A-Za-z][A-Za-z0-9_]{0,39}$");
        private static readonly string[] s_reservedPrefixes = { "firebase_", "google_", "ga_" };
        private static readonly List<string> s_logged = new List<string>();

        public static IReadOnlyList<string> LoggedEvents
        {
            get
            {
                lock (s_logged)
                {
                    return s_logged.ToArray();
                }
            }
        }

        public static void LogEvent(string name)
        {
            Log(name, null, null);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Log(name, parameterName, parameterValue);
        }

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            Log(name, parameterName, parameterValue.ToString(CultureInfo.InvariantCulture));
        }

        internal static void ClearLoggedEvents()
        {
            lock (s_logged)
            {
                s_logged.Clear();
            }
        }

        private static void Log(string name, string parameterName, string parameterValue)
        {
            if (!IsValidName(name))
            {
                UnityEngine.Debug.LogError("Analytics: event name '" + name + "' is invalid, event dropped");
                return;
            }
            string line = name;
            if (parameterName != null)
            {
                if (!IsValidName(parameterName))
                {
                    UnityEngine.Debug.LogError("Analytics: parameter name '" + parameterName + "' of event " + name + " is invalid, event dropped");
                    return;
                }
                line += " " + parameterName + "=" + parameterValue;
            }
            lock (s_logged)
            {
                s_logged.Add(line);
            }
            UnityEngine.Debug.Log("Analytics: " + line);
        }

        private static bool IsValidName(string name)
        {
            if (name == null || !s_validName.IsMatch(name))
            {
                return false;
            }
            foreach (string prefix in s_reservedPrefixes)
            {
                if (name.StartsWith(prefix, System.StringComparison.Ordinal))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
