// Part of the stand-in for the Unity engine: WWW (real HTTP through HttpClient after UNITY_URL_MAP; file:// reads a local file).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient();
        volatile bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error;

        public WWW(string url)
        {
            this.url = MapUrl(url);
            if (this.url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || !this.url.Contains("://"))
            {
                string path = this.url.Contains("://") ? new Uri(this.url).LocalPath : this.url;
                try { m_Bytes = File.ReadAllBytes(path); }
                catch (Exception e) { m_Error = "Cannot open file " + path + ": " + e.Message; }
                m_Done = true;
                return;
            }
            Task.Run(Fetch);
        }

        async Task Fetch()
        {
            try
            {
                using (var resp = await s_Client.GetAsync(url))
                {
                    m_Bytes = await resp.Content.ReadAsByteArrayAsync();
                    if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e) { m_Error = e.InnerException?.Message ?? e.Message; }
            m_Done = true;
        }

        // UNITY_URL_MAP: "from=to" pairs separated by ';', applied to the start of a URL.
        internal static string MapUrl(string url)
        {
            string map = Environment.GetEnvironmentVariable("UNITY_URL_MAP");
            if (string.IsNullOrEmpty(map) || url == null) return url;
            foreach (var pair in map.Split(';'))
            {
                int eq = pair.IndexOf('=');
                if (eq <= 0) continue;
                string from = pair.Substring(0, eq).Trim();
                if (url.StartsWith(from, StringComparison.Ordinal)) return pair.Substring(eq + 1).Trim() + url.Substring(from.Length);
            }
            return url;
        }

        public string url { get; private set; }
        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
        public string text { get { return m_Done ? TextAsset.Decode(m_Bytes) : ""; } }
        public override bool keepWaiting { get { return !m_Done; } }
        /// <summary>
        /// Dispose does nothing here, while Unity's WWW aborts an unfinished request and frees it.
        /// </summary>
        public void Dispose() { }
    }
}
