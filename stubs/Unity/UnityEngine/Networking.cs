// Stand-in of UnityEngine.Networking's texture download, written from the app's calls: a real
// HTTP GET in the background; the coroutine that yields the operation resumes when it is done.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        static int s_pending;

        readonly string m_url;
        internal byte[] m_data;

        /// <summary>Requests still running (the player waits for them before it calls the app idle).</summary>
        public static int Pending { get { return s_pending; } }

        public UnityWebRequest(string url) { m_url = url; }

        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var l_op = new UnityWebRequestAsyncOperation();
            Interlocked.Increment(ref s_pending);
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage l_response = await s_client.GetAsync(m_url);
                    m_data = await l_response.Content.ReadAsByteArrayAsync();
                    if (l_response.IsSuccessStatusCode) result = Result.Success;
                    else
                    {
                        result = Result.ProtocolError;
                        error = "HTTP/1.1 " + (int)l_response.StatusCode + " " + l_response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    result = Result.ConnectionError;
                    error = e.Message;
                }
                finally
                {
                    l_op.Finish();
                    Interlocked.Decrement(ref s_pending);
                }
            });
            return l_op;
        }

        /// <summary>
        /// Unlike Unity, where Dispose frees the request's native resources, Dispose does nothing
        /// in this stub.
        /// </summary>
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        volatile bool m_done;
        public override bool isDone { get { return m_done; } }
        internal void Finish() { m_done = true; }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri); }
    }

    public static class DownloadHandlerTexture
    {
        /// <summary>A texture of the downloaded picture's size (read from a PNG header).</summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            byte[] d = www.m_data ?? new byte[0];
            // Unity decodes the downloaded image into pixels; this stub only makes an empty
            // texture sized from a PNG header, and a 1 by 1 texture for anything else.
            if (d.Length >= 24 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
                return new Texture2D((d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19], (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23]);
            return new Texture2D(1, 1);
        }
    }
}
