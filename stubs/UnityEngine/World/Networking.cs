// Part of the engine stand-in: UnityEngine.Networking over HttpClient (requests go only to the hosts mapped by EngineHost.MapHost).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>Runs on a worker thread and completes by itself; isDone can be polled from any thread.</summary>
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress, Success, ConnectionError, ProtocolError
        }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        /// <summary>
        /// Redirects are not followed here, so a 3xx reply becomes the final result; Unity follows
        /// them up to redirectLimit, which is 32 by default.
        /// </summary>
        static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler { UseProxy = false, AllowAutoRedirect = false }) {
            Timeout = Timeout.InfiniteTimeSpan
        };
        internal static readonly ConcurrentDictionary<UnityWebRequest, byte> s_InFlight = new ConcurrentDictionary<UnityWebRequest, byte>();

        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        CancellationTokenSource m_Cancel;
        UnityWebRequestAsyncOperation m_Operation;
        volatile bool m_Done;
        int m_Finished;

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        /// <summary>Seconds; 0 waits for ever.</summary>
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isDone => m_Done;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        /// <summary>
        /// Here the value jumps from 0 to 1 when the request completes, while Unity reports partial
        /// progress as the body arrives.
        /// </summary>
        public float downloadProgress => m_Done ? 1f : 0f;

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

        /// <summary>Posts the form's fields url-encoded (as application/x-www-form-urlencoded).</summary>
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            byte[] data = formData?.data;
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(),
                data != null && data.Length > 0 ? new UploadHandlerRaw(data) : null);
            if (formData != null) foreach (var h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
            return r;
        }

        /// <summary>Posts the string url-encoded, with Content-Type application/x-www-form-urlencoded.</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            byte[] data = string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(WWWForm.UrlEncode(postData));
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), data != null ? new UploadHandlerRaw(data) : null);
            if (r.uploadHandler != null) r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }

        public void SetRequestHeader(string name, string value) => m_Headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its data cannot be altered");
            m_Operation = new UnityWebRequestAsyncOperation(this);
            m_Cancel = new CancellationTokenSource();
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                Finish(0, Result.ConnectionError, "Malformed URL", null);
            }
            else if (uri.IsFile)
            {
                s_InFlight[this] = 0;
                Task.Run(() =>
                {
                    try
                    {
                        Finish(0, Result.Success, null, File.ReadAllBytes(uri.LocalPath));
                    }
                    catch (Exception)
                    {
                        Finish(0, Result.ConnectionError, "Cannot connect to destination host", null);
                    }
                });
            }
            else if (!EngineHost.TryMapUrl(uri, out Uri target))
            {
                // A host not mapped by EngineHost.MapHost fails here as a connection error, where
                // Unity would resolve the name and connect.
                Finish(0, Result.ConnectionError, "Cannot resolve destination host", null);
            }
            else
            {
                s_InFlight[this] = 0;
                if (timeout > 0) m_Cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
                Task.Run(() => SendAsync(target));
            }
            return m_Operation;
        }

        async Task SendAsync(Uri target)
        {
            try
            {
                using var msg = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), target);
                msg.Headers.ConnectionClose = true; // no pooled connection outlives a server stand-in restart
                byte[] body = uploadHandler?.data;
                if (body != null)
                {
                    msg.Content = new ByteArrayContent(body);
                    string ct = uploadHandler.contentType ?? "application/octet-stream";
                    msg.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
                }
                foreach (var h in m_Headers)
                {
                    if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    {
                        msg.Content ??= new ByteArrayContent(new byte[0]);
                        msg.Content.Headers.Remove(h.Key);
                        msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else
                    {
                        msg.Headers.Remove(h.Key);
                        msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                using HttpResponseMessage resp = await s_Client.SendAsync(msg, m_Cancel.Token).ConfigureAwait(false);
                byte[] data = await resp.Content.ReadAsByteArrayAsync(m_Cancel.Token).ConfigureAwait(false);
                int code = (int)resp.StatusCode;
                if (code >= 400) Finish(code, Result.ProtocolError, "HTTP/1.1 " + code + " " + resp.ReasonPhrase, data);
                else Finish(code, Result.Success, null, data);
            }
            catch (OperationCanceledException)
            {
                Finish(0, Result.ConnectionError, "Request timeout", null);
            }
            catch (Exception)
            {
                Finish(0, Result.ConnectionError, "Cannot connect to destination host", null);
            }
        }

        void Finish(long code, Result res, string err, byte[] data)
        {
            if (Interlocked.Exchange(ref m_Finished, 1) == 1) return;
            responseCode = code;
            error = err;
            if (downloadHandler != null) downloadHandler.m_Data = data;
            result = res;
            s_InFlight.TryRemove(this, out _);
            m_Done = true;
            m_Operation.Complete();
        }

        /// <summary>Stops the request; it ends as a network error.</summary>
        public void Abort()
        {
            if (m_Done || m_Cancel == null) return;
            try
            {
                m_Cancel.Cancel();
            }
            catch (ObjectDisposedException)
            {
            }
            Finish(0, Result.ConnectionError, "Request aborted", null);
        }

        public void Dispose()
        {
            Abort();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        /// <summary>
        /// The request argument is ignored here, unlike Unity, whose operation exposes it through
        /// webRequest.
        /// </summary>
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
        }
    }

    public abstract class DownloadHandler
    {
        internal volatile byte[] m_Data;

        public byte[] data => m_Data;
        /// <summary>The body as UTF-8 text ("" when there is none).</summary>
        public string text => m_Data == null || m_Data.Length == 0 ? "" : Encoding.UTF8.GetString(m_Data);
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        AssetBundle m_Bundle;

        /// <summary>
        /// The url and crc are ignored here, so nothing is cached and no CRC is checked; Unity
        /// checks the CRC when it is nonzero.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc)
        {
        }

        /// <summary>The downloaded bundle (read on first use), or null.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && m_Data != null && m_Data.Length > 0) m_Bundle = AssetBundle.LoadFromMemory(m_Data);
                return m_Bundle;
            }
        }
        public static AssetBundle GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle;
    }

    public abstract class UploadHandler
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public string contentType { get; set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            m_Data = data;
        }
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, 0), null);
    }
}

namespace UnityEngine
{
    /// <summary>Form fields, sent url-encoded.</summary>
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));

        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => UrlEncode(f.Key) + "=" + UrlEncode(f.Value))));

        const string Forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";

        /// <summary>Unity's form escaping: space as '+', reserved and non-ASCII bytes as %XX.</summary>
        internal static string UrlEncode(string s)
        {
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                if (b == (byte)' ') sb.Append('+');
                else if (b < 32 || b > 126 || Forbidden.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("X2"));
                else sb.Append((char)b);
            }
            return sb.ToString();
        }
    }
}
