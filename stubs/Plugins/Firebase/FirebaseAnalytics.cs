// Stand-in for Firebase.Analytics (Firebase SDK, analytics): each event is printed with its parameters.
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public sealed class Parameter
    {
        internal readonly string Name;
        internal readonly object Value;
        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { Name = parameterName; Value = parameterValue; }
        public override string ToString() => Name + "=" + string.Format(CultureInfo.InvariantCulture, "{0}", Value);
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name) => LogEvent(name, new Parameter[0]);

        /// <summary>
        /// Nothing is sent to Firebase here; the real LogEvent hands the event to the SDK for
        /// upload.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters) =>
            Debug.Log("Firebase event " + name + (parameters.Length == 0 ? "" : ": " + string.Join(", ", parameters.Select(p => p.ToString()))));
    }
}
