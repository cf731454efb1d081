// Stand-in for Firebase Remote Config (Firebase.RemoteConfig). The published values are the file
// remote-config.json beside the program (AppContext.BaseDirectory), a flat JSON object of
// key: value. FetchAsync reads it and completes at once; ActivateFetched makes the fetched values
// the ones GetValue answers. In a string value, "{BaseDirectory}" stands for that folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }

    public enum FetchFailureReason
    {
        Error,
        Throttled
    }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
        public FetchFailureReason LastFetchFailureReason { get; internal set; }
        public DateTime FetchTime { get; internal set; }
        public DateTime ThrottledEndTime { get; internal set; }
    }

    public struct ConfigValue
    {
        readonly string text;

        internal ConfigValue(string text)
        {
            this.text = text;
        }

        /// <summary>An absent key reads as the empty string.</summary>
        public string StringValue
        {
            get { return text ?? ""; }
        }

        /// <summary>An absent key reads as 0.</summary>
        public long LongValue
        {
            get { return string.IsNullOrEmpty(text) ? 0 : long.Parse(text, CultureInfo.InvariantCulture); }
        }
    }

    public static class FirebaseRemoteConfig
    {
        static Dictionary<string, string> fetched;
        static Dictionary<string, string> active = new Dictionary<string, string>();
        static readonly ConfigInfo info = new ConfigInfo();

        public static ConfigInfo Info
        {
            get { return info; }
        }

        public static IEnumerable<string> Keys
        {
            get { return active.Keys; }
        }

        public static ConfigValue GetValue(string key)
        {
            string text;
            active.TryGetValue(key, out text);
            return new ConfigValue(text);
        }

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "remote-config.json");
            Dictionary<string, string> values = new Dictionary<string, string>();
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (JsonProperty property in document.RootElement.EnumerateObject())
                {
                    string text = property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : property.Value.GetRawText();
                    values[property.Name] = text.Replace("{BaseDirectory}", AppContext.BaseDirectory);
                }
            }
            fetched = values;
            info.LastFetchStatus = LastFetchStatus.Success;
            info.FetchTime = DateTime.UtcNow;
            return Task.CompletedTask;
        }

        /// <summary>False when nothing new was fetched since the last activation.</summary>
        public static bool ActivateFetched()
        {
            if (fetched == null)
            {
                return false;
            }
            active = fetched;
            fetched = null;
            return true;
        }
    }
}
