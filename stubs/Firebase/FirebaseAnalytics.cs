// Stand-in for Firebase Analytics (Firebase.Analytics): events and user properties are printed,
// one line each: "[analytics] <event> <name>=<value> ...".
using System;
using System.Globalization;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly string value;

        public Parameter(string parameterName, string parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            name = parameterName;
            value = parameterValue.ToString(CultureInfo.InvariantCulture);
        }

        public Parameter(string parameterName, double parameterValue)
        {
            name = parameterName;
            value = parameterValue.ToString(CultureInfo.InvariantCulture);
        }
    }

    public static class FirebaseAnalytics
    {
        public const string EventLevelStart = "level_start";
        public const string EventLevelEnd = "level_end";
        public const string EventPostScore = "post_score";
        public const string ParameterLevelName = "level_name";
        public const string ParameterSuccess = "success";

        public static void LogEvent(string name)
        {
            Console.WriteLine("[analytics] " + name);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        /// <summary>
        /// Events go only to the console: nothing is batched or sent, and names and parameters are
        /// not checked against the SDK's length and character rules.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Console.WriteLine("[analytics] " + name + string.Concat(parameters.Select(p => " " + p.name + "=" + p.value)));
        }

        public static void SetUserProperty(string name, string property)
        {
            Console.WriteLine("[analytics] user property " + name + "=" + property);
        }
    }
}
