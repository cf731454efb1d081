// Stand-in for Unity's engine: SceneManager and AsyncOperation (scenes are built by registered builders),
// and WWW, which fetches for real (file and http URLs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal int scene = -1;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : scene >= 0 ? 0.9f : 0f; } }
    }

    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<byte[]> fetch;
        public string url { get; }

        public WWW(string url)
        {
            this.url = url;
            // A file of this machine is read at once, so it is done in the frame that asks for it. Files
            // served from this machine name the program's folder "{BaseDirectory}", as in remote-config.json.
            if (url.StartsWith("file://"))
            {
                fetch = new Task<byte[]>(() => File.ReadAllBytes(new Uri(url.Replace("{BaseDirectory}", AppContext.BaseDirectory)).LocalPath));
                fetch.RunSynchronously(TaskScheduler.Default);
            }
            else
                fetch = client.GetByteArrayAsync(url);
        }
        public bool isDone { get { return fetch.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return fetch.IsFaulted || fetch.IsCanceled ? (fetch.Exception?.GetBaseException().Message ?? "cancelled") : isDone ? null : ""; } }
        public byte[] bytes { get { return fetch.IsCompletedSuccessfully ? fetch.Result : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public void LoadImageIntoTexture(Texture2D texture) { texture.LoadImage(bytes); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static AsyncOperation pending;

        /// <summary>Host: the code that builds scene buildIndex.</summary>
        public static void RegisterBuilder(int buildIndex, Action builder) { builders[buildIndex] = builder; }

        public static void LoadScene(int sceneBuildIndex) { Engine.BuildScene(builders[sceneBuildIndex]); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            pending = new AsyncOperation { scene = sceneBuildIndex };
            return pending;
        }

        internal static void ActivatePending()
        {
            if (pending == null || !pending.allowSceneActivation) return;
            AsyncOperation op = pending;
            pending = null;
            LoadScene(op.scene);
            op.isDone = true;
        }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Named by the game's usings only; the game fetches through WWW.</summary>
    public class UnityWebRequest
    {
    }
}
