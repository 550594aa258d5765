// Stand-in for UnityEngine.WWW (Unity is not available here): a real HTTP GET on a Task. Yielding it waits
// for the download (in real time, up to AsyncOperation.PendingTimeout from the start) so runs are repeatable;
// reading its results before it is done blocks until it is, as Unity documents.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>WWW has no timeout of its own; this bounds a download whose server never answers.</summary>
        internal static readonly int DownloadTimeoutSeconds = 100;

        readonly CancellationTokenSource abort = new CancellationTokenSource();
        readonly Task<WebTransport.Response> download;
        readonly Stopwatch started = Stopwatch.StartNew();

        public WWW(string url)
        {
            this.url = url;
            download = Task.Run(() => WebTransport.Send("GET", url, new KeyValuePair<string, string>[0], null, null, DownloadTimeoutSeconds, abort.Token));
        }

        public string url { get; private set; }
        public bool isDone { get { return download.IsCompleted; } }

        public override bool keepWaiting
        {
            get
            {
                if (download.IsCompleted) return false;
                var left = AsyncOperation.PendingTimeout - started.Elapsed;
                if (left > TimeSpan.Zero) ((IAsyncResult)download).AsyncWaitHandle.WaitOne(left);
                return !download.IsCompleted;
            }
        }

        WebTransport.Response Result { get { return download.GetAwaiter().GetResult(); } }

        /// <summary>Null when the download worked; the network failure, or the HTTP status line ("404 Not Found").</summary>
        public string error
        {
            get
            {
                var r = Result;
                if (r.networkError != null) return r.networkError;
                return r.status >= 400 ? r.status + " " + r.reason : null;
            }
        }
        public byte[] bytes { get { return (byte[])Result.body.Clone(); } }
        public string text { get { return Decode(Result.body); } }
        public Dictionary<string, string> responseHeaders { get { return new Dictionary<string, string>(Result.headers, StringComparer.OrdinalIgnoreCase); } }

        /// <summary>A new texture on each read, from the downloaded PNG; other data gives Unity's 8x8 question mark.</summary>
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImageOrQuestionMark(Result.body);
                return t;
            }
        }

        /// <summary>Replaces the texture's contents with the downloaded image; left untouched while not done.</summary>
        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (ReferenceEquals(texture, null)) throw new ArgumentNullException(nameof(texture));
            if (isDone) texture.LoadImageOrQuestionMark(Result.body);
        }

        public void Dispose() { if (!download.IsCompleted) abort.Cancel(); }

        internal static string Decode(byte[] data)
        {
            if (data == null || data.Length == 0) return "";
            int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(data, skip, data.Length - skip);
        }
    }
}
