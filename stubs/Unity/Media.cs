// Stand-in for UnityEngine.Video, UnityEngine.VR and UnityEngine.Networking: a VideoPlayer that
// prepares once its url answers (30 frames a second, one frame for each byte of the file) and
// reaches its loop point at the clip's end; VR settings as plain fields; texture downloads over
// real HTTP or from a file. STANDIN_SERVER, where set, takes every request, path and query kept.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal static class StandInNet
    {
        internal static readonly HttpClient client = new HttpClient();

        /// <summary>The address, sent to STANDIN_SERVER where that is set.</summary>
        internal static Uri Redirect(Uri uri)
        {
            string server = Environment.GetEnvironmentVariable("STANDIN_SERVER");
            if (string.IsNullOrEmpty(server) || !(uri.Scheme == "http" || uri.Scheme == "https")) return uri;
            return new Uri(server.TrimEnd('/') + uri.PathAndQuery);
        }

        /// <summary>Fetches an address (or reads a file) off the loop, then calls back on it.</summary>
        internal static void Fetch(string url, Action<byte[], string> done)
        {
            Task.Run(async () =>
            {
                try
                {
                    if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || uri.IsFile)
                        return (File.ReadAllBytes(uri != null ? uri.LocalPath : url), (string)null);
                    using (var res = await client.GetAsync(Redirect(uri)))
                    {
                        if (!res.IsSuccessStatusCode) return (null, "HTTP/1.1 " + (int)res.StatusCode + " " + res.ReasonPhrase);
                        return (await res.Content.ReadAsByteArrayAsync(), null);
                    }
                }
                catch (Exception e) { return (null, e.InnerException != null ? e.InnerException.Message : e.Message); }
            }).ContinueWith(t => StandInPlayer.Post(() => done(t.Result.Item1, t.Result.Item2)));
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public event EventHandler prepareCompleted, loopPointReached;
        public event ErrorEventHandler errorReceived;
        public string url;
        /// <summary>
        /// Has no effect in this stub, where nothing plays on awake as Unity's player does.
        /// </summary>
        public bool playOnAwake = true;
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public float frameRate { get { return 30; } }
        public ulong frameCount { get; private set; }
        public long frame { get { return (long)(time * frameRate); } set { time = value / frameRate; } }
        public double time;
        private int preparing;

        public void Prepare()
        {
            int attempt = ++preparing;
            isPrepared = false;
            StandInNet.Fetch(url, (bytes, error) =>
            {
                if (attempt != preparing || this == null) return;
                if (bytes == null) { if (errorReceived != null) errorReceived(this, error); return; }
                frameCount = (ulong)bytes.Length;
                isPrepared = true;
                Debug.Log("VideoPlayer: prepared " + url);
                if (prepareCompleted != null) prepareCompleted(this);
            });
        }

        /// <summary>
        /// When not prepared, this only prepares and does not start playing afterwards, unlike
        /// Unity, where Play prepares and then plays.
        /// </summary>
        public void Play() { if (isPrepared) isPlaying = true; else Prepare(); }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; time = 0; }

        void Update()
        {
            if (!isPlaying) return;
            time += Time.deltaTime > 0 ? Time.deltaTime : 1f / 30;
            // Always stops at the clip's end, since this stub has no looping.
            if ((ulong)frame >= frameCount)
            {
                isPlaying = false;
                if (loopPointReached != null) loopPointReached(this);
            }
        }
    }
}

namespace UnityEngine.VR
{
    public static class VRSettings
    {
        public static bool enabled;
        public static string loadedDeviceName = string.Empty;
        /// <summary>
        /// Takes effect at once here, where Unity loads the device on the next frame.
        /// </summary>
        public static void LoadDeviceByName(string deviceName) { loadedDeviceName = deviceName; Debug.Log("VRSettings: device " + deviceName); }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        public string url;
        public string error { get; internal set; }
        public bool isNetworkError { get; internal set; }
        /// <summary>The server answered with an error status (StandInNet's error text "HTTP/...").</summary>
        public bool isHttpError { get; internal set; }
        internal byte[] data;

        public AsyncOperation Send()
        {
            var op = new AsyncOperation();
            StandInNet.Fetch(url, (bytes, err) =>
            {
                data = bytes;
                error = err;
                isHttpError = err != null && err.StartsWith("HTTP/");
                isNetworkError = bytes == null && !isHttpError;
                op.isDone = true;
            });
            return op;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest { url = uri }; }
    }

    public static class DownloadHandlerTexture
    {
        /// <summary>A texture that keeps its address and the size a PNG header gives.</summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            // Decodes no pixels, unlike Unity. A body that is not a PNG gives a 0 by 0 texture.
            byte[] d = www.data ?? new byte[0];
            bool png = d.Length >= 24 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G';
            int w = png ? (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19] : 0;
            int h = png ? (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23] : 0;
            return new Texture2D(w, h) { url = www.url, name = www.url };
        }
    }
}
