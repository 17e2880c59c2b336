// Stand-in for Unity's UnityEngine.WWW: a real HTTP request with HttpClient, started at construction; a coroutine can yield it.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        volatile bool m_IsDone;
        volatile string m_Error;
        volatile float m_UploadProgress;
        byte[] m_Bytes = new byte[0];

        /// A GET of url.
        public WWW(string url) : this(url, (HttpContent)null) { }

        /// A POST of the form's fields to url.
        public WWW(string url, WWWForm form) : this(url, form.ToContent()) { }

        WWW(string url, HttpContent content)
        {
            this.url = url;
            Task.Run(() => Send(content));
        }

        async Task Send(HttpContent content)
        {
            try
            {
                using (HttpResponseMessage response = content == null ? await client.GetAsync(url) : await client.PostAsync(url, content))
                {
                    m_UploadProgress = 1f;
                    m_Bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Error = e.InnerException?.Message ?? e.Message;
            }
            finally
            {
                content?.Dispose();
                m_IsDone = true;
            }
        }

        public string url { get; }
        public bool isDone => m_IsDone;
        /// Null while running and after a success; the failure's text otherwise.
        public string error => m_Error;
        public float uploadProgress => m_UploadProgress;
        /// The download's progress: 1 once the response is in.
        public float progress => m_IsDone ? 1f : 0f;
        /// The response body ("" until done).
        public byte[] bytes => m_IsDone ? m_Bytes : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);

        public override bool keepWaiting => !m_IsDone;

        public void Dispose() { }
    }
}
