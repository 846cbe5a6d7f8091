// Stand-in for the Unity engine: the legacy WWW download (a real HTTP GET) and AssetBundle (content
// packs are blank: their prefabs are placeholder assets made on first load).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// In this stub, progress is 0 until the download ends and then 1, and the bundle is a blank
    /// one named after the url, unlike Unity's WWW, which reports the fraction received and builds
    /// the bundle from the downloaded bytes.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly object s_lock = new object();
        static HttpClient s_client;
        static string s_clientProxy;

        // One shared client per proxy setting: EngineHost.HttpProxy, or when null the default proxy
        // (on Linux the http_proxy environment variable).
        static HttpClient Client
        {
            get
            {
                lock (s_lock)
                {
                    var proxy = EngineHost.HttpProxy;
                    if (s_client == null || s_clientProxy != proxy)
                    {
                        var handler = new HttpClientHandler();
                        if (!string.IsNullOrEmpty(proxy))
                        {
                            handler.Proxy = new WebProxy(proxy) { BypassProxyOnLocal = false };
                            handler.UseProxy = true;
                        }
                        s_client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
                        s_clientProxy = proxy;
                    }
                    return s_client;
                }
            }
        }

        internal static int s_inFlight;
        volatile bool m_done;
        byte[] m_bytes = new byte[0];
        string m_error;
        AssetBundle m_bundle;

        public string url { get; }

        public WWW(string url)
        {
            this.url = url;
            var client = Client;
            System.Threading.Interlocked.Increment(ref s_inFlight);
            Task.Run(async () =>
            {
                try
                {
                    using (var response = await client.GetAsync(url).ConfigureAwait(false))
                    {
                        m_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (!response.IsSuccessStatusCode)
                            m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    m_error = e.InnerException != null ? e.Message + " (" + e.InnerException.Message + ")" : e.Message;
                }
                finally
                {
                    m_done = true;
                    System.Threading.Interlocked.Decrement(ref s_inFlight);
                }
            });
        }

        public bool isDone => m_done;
        public float progress => m_done ? 1f : 0f;
        public override bool keepWaiting => !m_done;
        public string error => m_done ? m_error : null;
        public byte[] bytes => m_done ? m_bytes : new byte[0];
        public int bytesDownloaded => m_done ? m_bytes.Length : 0;

        public string text
        {
            get
            {
                if (!m_done) return "";
                var s = Encoding.UTF8.GetString(m_bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (!m_done || m_error != null) return null;
                return m_bundle ?? (m_bundle = new AssetBundle { name = url });
            }
        }

        public void Dispose() { }
    }

    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();
        bool m_unloaded;

        /// <summary>
        /// The bytes are ignored in this stub and a blank bundle comes back, unlike Unity, which
        /// loads the bundle from the data.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary) => new AssetBundle();

        /// <summary>
        /// True for any name in this stub, unlike Unity, which answers whether the bundle holds
        /// that asset.
        /// </summary>
        public bool Contains(string name) => true;

        public Object LoadAsset(string name) => LoadAsset(name, typeof(GameObject));
        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));

        // The same blank asset each time for a name: a GameObject prefab (in placeholder mode, out of
        // the scene), a prefab carrying the asked component, or a blank asset of the asked type.
        public Object LoadAsset(string name, Type type)
        {
            if (m_unloaded) return null;
            string key = type.FullName + ":" + name;
            if (m_assets.TryGetValue(key, out var found) && found) return found;
            Object asset;
            if (type == typeof(GameObject) || type == typeof(Object)) asset = EngineHost.NewAssetObject(name);
            else if (typeof(Component).IsAssignableFrom(type))
            {
                var go = EngineHost.NewAssetObject(name);
                asset = go.GetComponent(type);
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
            }
            m_assets[key] = asset;
            return asset;
        }

        public Object[] LoadAllAssets() => new List<Object>(m_assets.Values).ToArray();

        public void Unload(bool unloadAllLoadedObjects)
        {
            m_unloaded = true;
            if (!unloadAllLoadedObjects) return;
            foreach (var a in m_assets.Values)
                Object.DestroyImmediate(a is Component c ? c.gameObject : a);
            m_assets.Clear();
        }
    }
}
