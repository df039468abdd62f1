// Stand-in for Unity's WWW: a real HTTP GET. Every address goes to WWW.Redirect (a host setting: by default this machine),
// keeping its path, so no run reaches the address the game names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>Scheme and host that replace those of every requested address.</summary>
        public static string Redirect { get; set; } = "http://127.0.0.1:8089";

        readonly Task<HttpResponseMessage> response;
        readonly Task<string> request;

        public WWW(string url)
        {
            var uri = new Uri(url);
            this.url = Redirect.TrimEnd('/') + uri.PathAndQuery;
            response = client.GetAsync(this.url);
            request = response.ContinueWith(r => r.Result.Content.ReadAsStringAsync()).Unwrap();
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public string error
        {
            get
            {
                if (!request.IsCompleted) return null;
                if (request.IsFaulted) return request.Exception.GetBaseException().Message;
                if (request.IsCanceled) return "timeout";
                HttpResponseMessage r = response.Result;
                return r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase;
            }
        }

        /// <summary>The headers the server answered with; empty when no answer came.</summary>
        public Dictionary<string, string> responseHeaders
        {
            get
            {
                if (!response.IsCompletedSuccessfully) return new Dictionary<string, string>();
                return response.Result.Headers.Concat(response.Result.Content.Headers)
                    .ToDictionary(h => h.Key.ToUpperInvariant(), h => string.Join(", ", h.Value));
            }
        }

        public string text
        {
            get { return request.IsCompletedSuccessfully && error == null ? request.Result : string.Empty; }
        }

        public void Dispose()
        {
        }
    }
}
