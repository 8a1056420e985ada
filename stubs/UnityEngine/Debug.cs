// Stand-in for the Unity engine's Debug and PlayerPrefs: the engine log is Player.log in the
// working folder, and the preferences are kept in memory.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        private static StreamWriter log;

        /// <summary>
        /// Writes the message as a line of the engine log; safe from several threads.
        /// </summary>
        public static void Log(object message)
        {
            lock (typeof(Debug))
            {
                if (log == null)
                {
                    log = new StreamWriter(new FileStream("Player.log", FileMode.Append, FileAccess.Write, FileShare.ReadWrite));
                    log.AutoFlush = true;
                }
                log.WriteLine(message);
            }
        }

        /// <summary>
        /// Draws nothing: Unity shows these lines in the editor only.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key)
        {
            object value;
            return prefs.TryGetValue(key, out value) && value is int ? (int)value : 0;
        }

        public static string GetString(string key)
        {
            object value;
            return prefs.TryGetValue(key, out value) && value is string ? (string)value : string.Empty;
        }

        public static void SetInt(string key, int value)
        {
            prefs[key] = value;
        }

        public static void SetString(string key, string value)
        {
            prefs[key] = value;
        }
    }
}
