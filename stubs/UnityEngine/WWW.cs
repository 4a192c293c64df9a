// Stands in for UnityEngine.WWW: a real HTTP GET or POST through HttpClient, done at once in the constructor
// (so isDone is always true); error is null on success, else the status line or the exception message.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
    public class WWW {
        /// <summary>
        /// Requests give up after 10 seconds and report the error "Request timeout"; Unity's WWW
        /// has no timeout of its own.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string url { get; private set; }
        public string text { get; private set; } = "";
        public string error { get; private set; }
        public bool isDone { get { return true; } }

        public WWW(string url) {
            Perform(url, new HttpRequestMessage(HttpMethod.Get, url));
        }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
            HttpRequestMessage req;
            try {
                req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            } catch (Exception e) {
                this.url = url;
                error = e.Message;
                return;
            }
            if (postData != null) {
                req.Content = new ByteArrayContent(postData);
                req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
            }
            if (headers != null) {
                foreach (var h in headers) {
                    if (h.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && req.Content != null) {
                        req.Content.Headers.Remove("Content-Type");
                        req.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value);
                    } else {
                        req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
            }
            Perform(url, req);
        }

        void Perform(string url, HttpRequestMessage req) {
            this.url = url;
            try {
                using (req)
                using (HttpResponseMessage resp = client.SendAsync(req).GetAwaiter().GetResult()) {
                    text = Encoding.UTF8.GetString(resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
                    if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            } catch (Exception e) {
                error = e is TaskCanceledException ? "Request timeout" : e.Message;
            }
        }
    }
}
