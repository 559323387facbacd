// Stand-in for the Unity engine (not the real engine): WWW over HttpClient (background task; poll isDone), WWWForm, UnityEngine.Networking.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.ConvertAll(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? ""))));
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;
        string textValue = "", errorValue;
        byte[] data = new byte[0];

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try
                {
                    using var resp = form == null ? await client.GetAsync(url)
                        : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    var body = await resp.Content.ReadAsByteArrayAsync();
                    data = body;
                    textValue = Encoding.UTF8.GetString(body);
                    if (!resp.IsSuccessStatusCode) errorValue = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
                catch (Exception e) { textValue = ""; data = new byte[0]; errorValue = e.Message; }
                finally { done = true; }
            });
        }

        public string url { get; }
        public bool isDone => done;
        /// <summary>
        /// This stub reports only 0 or 1, unlike Unity, which reports partial download progress.
        /// </summary>
        public float progress => done ? 1 : 0;
        public string text => done ? textValue : "";
        public byte[] bytes => done ? data : new byte[0];
        public string error => done ? errorValue : null;
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s ?? ""); }
        /// <summary>
        /// The body is empty in this stub, unlike Unity, which aborts the request; here the
        /// background task keeps running.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    using System;
    public class UnityWebRequest
    {
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
    }
}
