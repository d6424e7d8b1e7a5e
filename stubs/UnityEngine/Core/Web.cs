// Stand-in for UnityEngine.WWW: real HTTP over HttpClient, run on another thread and completed on the
// frame loop. No network exists here: the STUB_HOSTS setting ("host=127.0.0.1:port,host2=127.0.0.1:port2") sends an
// outside host to this machine over plain http; loopback URLs and file:// are served as they are; any other host
// fails as when offline (an error string, no exception).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        byte[] data = new byte[0];
        Texture2D downloadedTexture;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Send(postData, headers ?? new Dictionary<string, string>());
        }

        readonly string url;
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public override bool keepWaiting { get { return !isDone; } }

        public Texture2D texture
        {
            get
            {
                // Unlike Unity's WWW, which makes a new Texture2D on each read of texture, this
                // stub makes one on the first read and returns it after that.
                if (downloadedTexture == null)
                {
                    downloadedTexture = new Texture2D(2, 2);
                    downloadedTexture.LoadImage(data);
                }
                return downloadedTexture;
            }
        }

        public void Dispose() { }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }

        // STUB_HOSTS: "host=address:port" pairs, comma separated.
        internal static string MapUrl(Uri uri)
        {
            if (uri.IsLoopback) return uri.AbsoluteUri;
            foreach (var pair in (Environment.GetEnvironmentVariable("STUB_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split('=', 2);
                if (parts.Length == 2 && string.Equals(parts[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
                    return "http://" + parts[1].Trim() + uri.PathAndQuery;
            }
            return null;
        }

        void Send(byte[] postData, Dictionary<string, string> headers)
        {
            EngineLoop.BeginRequest();
            Task.Run(async () =>
            {
                string failure = null;
                byte[] body = new byte[0];
                try
                {
                    var uri = new Uri(url);
                    if (uri.IsFile) body = File.ReadAllBytes(uri.LocalPath);
                    else
                    {
                        var target = MapUrl(uri);
                        if (target == null) failure = "Cannot resolve destination host";
                        else
                        {
                            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
                            if (postData != null)
                            {
                                request.Content = new ByteArrayContent(postData);
                                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                            }
                            foreach (var h in headers)
                            {
                                if (h.Key.Equals("Host", StringComparison.OrdinalIgnoreCase)) continue; // the mapped host:port is the host
                                if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                                {
                                    request.Content.Headers.Remove(h.Key);
                                    request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                                }
                            }
                            using (var response = await client.SendAsync(request))
                            {
                                body = await response.Content.ReadAsByteArrayAsync();
                                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                            }
                        }
                    }
                }
                catch (Exception e) { failure = e is TaskCanceledException ? "Request timeout" : e.GetBaseException().Message; }
                EngineLoop.EndRequest(() =>
                {
                    data = body;
                    error = failure;
                    isDone = true;
                });
            });
        }
    }
}
