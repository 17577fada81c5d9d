// Stand-in for UnityEngine.Networking (Unity engine): UnityWebRequest, UnityWebRequestTexture, DownloadHandler(Texture). A request hands on to System.Net.Http.HttpClient; its answer is taken over on the frame
// loop's thread (EngineLoop.Post), where the request's AsyncOperation completes.
using System;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] m_data;
        internal virtual void Received(byte[] data) { m_data = data; }
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D m_texture;

        /// <summary>
        /// The readable flag is ignored here, while Unity uses it to decide whether the downloaded
        /// texture's pixels can be read back from script.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }

        public Texture2D texture => m_texture ??= MakeTexture(m_data);

        // the picture is not decoded: a blank texture with the size read from a PNG or JPEG header
        static Texture2D MakeTexture(byte[] d)
        {
            int w = 1, h = 1;
            if (d != null && d.Length > 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            }
            else if (d != null && d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        break;
                    }
                    i += 2 + len;
                }
            }
            return new Texture2D(Math.Max(1, w), Math.Max(1, h));
        }

        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";

        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3 }

        static readonly HttpClient s_client = new HttpClient();
        UnityWebRequestAsyncOperation m_op;

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler;
        }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public Result result { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            m_op = new UnityWebRequestAsyncOperation();
            HttpRequestMessage msg;
            try
            {
                msg = new HttpRequestMessage(new HttpMethod(method), url);
            }
            catch (Exception e)
            {
                Finish(Result.ConnectionError, e.Message, null);
                return m_op;
            }
            s_client.SendAsync(msg).ContinueWith(async t =>
            {
                if (t.IsFaulted || t.IsCanceled)
                {
                    var err = t.IsCanceled ? "Request timeout" : "Cannot connect to destination host";
                    EngineLoop.Post(() => Finish(Result.ConnectionError, err, null));
                    return;
                }
                var resp = t.Result;
                byte[] body;
                try { body = await resp.Content.ReadAsByteArrayAsync(); }
                catch (Exception) { body = new byte[0]; }
                int code = (int)resp.StatusCode;
                EngineLoop.Post(() => Finish(code >= 400 ? Result.ProtocolError : Result.Success,
                    code >= 400 ? "HTTP/1.1 " + code + " " + resp.ReasonPhrase : null, body));
            });
            return m_op;
        }

        void Finish(Result r, string err, byte[] body)
        {
            if (isDone) return;
            result = r;
            error = err;
            if (body != null) downloadHandler?.Received(body);
            isDone = true;
            m_op.Complete();
        }

        public void Dispose()
        {
            downloadHandler?.Dispose();
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => GetTexture(uri, false);
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(!nonReadable));
    }
}
