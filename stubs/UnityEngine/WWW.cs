// Stand-in for Unity's WWW: a real HTTP GET or form POST (file:// reads the file), done on the thread pool.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static HttpClient s_Client;

        readonly string m_Url;
        readonly Task m_Task;
        volatile bool m_Done;
        byte[] m_Bytes;
        string m_Error;
        Texture2D m_Texture;

        public WWW(string url)
            : this(url, (HttpContent)null)
        {
        }

        public WWW(string url, WWWForm form)
            : this(url, form != null ? form.ToContent() : null)
        {
        }

        WWW(string url, HttpContent post)
        {
            m_Url = url;
            m_Task = Task.Run(() => Fetch(post));
            EngineLoop.s_Requests.Add(this);
        }

        static HttpClient Client
        {
            get
            {
                if (s_Client == null)
                    s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
                return s_Client;
            }
        }

        async Task Fetch(HttpContent post)
        {
            try
            {
                Uri uri = new Uri(m_Url);
                if (uri.IsFile)
                {
                    m_Bytes = File.ReadAllBytes(uri.LocalPath);
                }
                else
                {
                    using (HttpResponseMessage response = post == null
                        ? await Client.GetAsync(uri)
                        : await Client.PostAsync(uri, post))
                    {
                        m_Bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                            m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                Exception inner = e is AggregateException && e.InnerException != null ? e.InnerException : e;
                m_Error = inner.Message;
            }
            finally
            {
                if (post != null)
                    post.Dispose();
                m_Done = true;
            }
        }

        // The frame loop blocks on this so that a request is done by the next frame.
        internal void WaitUntilDone(TimeSpan timeout)
        {
            try
            {
                m_Task.Wait(timeout);
            }
            catch (AggregateException)
            {
            }
        }

        public override bool keepWaiting
        {
            get { return !m_Done; }
        }

        public bool isDone
        {
            get { return m_Done; }
        }

        public float progress
        {
            get { return m_Done ? 1f : 0f; }
        }

        public string url
        {
            get { return m_Url; }
        }

        public string error
        {
            get { return m_Done ? m_Error : null; }
        }

        public byte[] bytes
        {
            get { return m_Done && m_Bytes != null ? m_Bytes : new byte[0]; }
        }

        public string text
        {
            get
            {
                byte[] b = bytes;
                return new UTF8Encoding(false).GetString(b).TrimStart('\uFEFF');
            }
        }

        // A texture decoded from the downloaded bytes (the same one on each read, as Unity caches it).
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(2, 2);
                    m_Texture.LoadImage(bytes);
                }
                return m_Texture;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (tex != null)
                tex.LoadImage(bytes);
        }

        // No asset bundle format exists here: like Unity with data that is not a bundle, an error and null.
        public AssetBundle assetBundle
        {
            get
            {
                Debug.LogError("The AssetBundle '" + m_Url + "' can't be loaded: the data is not an asset bundle.");
                return null;
            }
        }

        public void Dispose()
        {
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        public static string UnEscapeURL(string s)
        {
            return WebUtility.UrlDecode(s);
        }

        // No cache here: a plain download.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }
    }
}
