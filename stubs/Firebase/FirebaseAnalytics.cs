// Stand-in for Firebase Analytics (Firebase is not available here): each event is written to the
// log as "Analytics: <name> <param>=<value>" and kept in LoggedEvents.
using System.Collections.Generic;
using System.Globalization;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        private static readonly List<string> s_logged = new List<string>();

        /// <summary>
        /// Not part of Firebase: a copy of the events logged so far, oldest first, taken under the
        /// lock so that later logging leaves it unchanged.
        /// </summary>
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
            string line = parameterName == null ? name : name + " " + parameterName + "=" + parameterValue;
            lock (s_logged)
            {
                s_logged.Add(line);
            }
            UnityEngine.Debug.Log("Analytics: " + line);
        }
    }
}
