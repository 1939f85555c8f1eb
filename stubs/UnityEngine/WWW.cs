// Stand-in for UnityEngine.WWW (Unity is not available here): a GET of an http(s) or file:// URL
// that starts at construction and runs on a background task. Coroutines can yield it; it keeps them
// waiting until the request is done, and at least until the next frame, as Unity never finishes a
// request in the frame that starts it. With Application.internetReachability set to NotReachable,
// http(s) requests fail as they would on an offline phone.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_client = new HttpClient();

        private readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        private volatile bool m_done;
        private readonly int m_frame = Time.frameCount;
        private byte[] m_bytes = new byte[0];
        private string m_error;

        public string url { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            bool offline = Application.internetReachability == NetworkReachability.NotReachable;
            Task.Run(() => Fetch(url, offline, m_cancel.Token));
        }

        public override bool keepWaiting { get { return !m_done || Time.frameCount == m_frame; } }

        // null while running and after a success; the failure message otherwise.
        public string error { get { return m_done ? m_error : null; } }

        public byte[] bytes { get { return m_done ? (byte[])m_bytes.Clone() : new byte[0]; } }

        // A new texture from the downloaded image; data that is not an image gives an 8x8 texture,
        // as Unity does.
        public Texture2D texture
        {
            get
            {
                var result = new Texture2D(8, 8);
                result.LoadImage(bytes);
                return result;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (!texture.LoadImage(bytes)) Debug.LogError("WWW.LoadImageIntoTexture: data of " + url + " is not a PNG or JPEG image");
        }

        public void Dispose()
        {
            if (!m_done) m_cancel.Cancel();
        }

        private async Task Fetch(string address, bool offline, CancellationToken token)
        {
            try
            {
                Uri uri;
                if (!Uri.TryCreate(address, UriKind.Absolute, out uri))
                {
                    m_error = "<url> malformed";
                }
                else if (uri.Scheme == Uri.UriSchemeFile)
                {
                    string path = uri.LocalPath;
                    if (File.Exists(path)) m_bytes = await File.ReadAllBytesAsync(path, token);
                    else m_error = "Couldn't open file " + path;
                }
                else if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                {
                    if (offline)
                    {
                        m_error = "Cannot resolve destination host";
                    }
                    else
                    {
                        using (var response = await s_client.GetAsync(uri, token))
                        {
                            m_bytes = await response.Content.ReadAsByteArrayAsync(token);
                            if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                else
                {
                    m_error = "Unsupported protocol " + uri.Scheme;
                }
            }
            catch (OperationCanceledException)
            {
                m_error = token.IsCancellationRequested ? "Request aborted" : "Request timeout";
            }
            catch (Exception e)
            {
                m_error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            finally
            {
                m_done = true;
            }
        }
    }
}
