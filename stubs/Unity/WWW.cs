// Stand-in for Unity's WWW: a real HTTP GET. Every address goes to WWW.Redirect (a host setting: by default this machine),
// keeping its path, so no run reaches the address the game names.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>Scheme and host that replace those of every requested address.</summary>
        public static string Redirect { get; set; } = "http://127.0.0.1:8089";

        readonly Task<string> request;

        public WWW(string url)
        {
            var uri = new Uri(url);
            this.url = Redirect.TrimEnd('/') + uri.PathAndQuery;
            request = client.GetStringAsync(this.url);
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
            get { return request.IsFaulted ? request.Exception.GetBaseException().Message : request.IsCanceled ? "timeout" : null; }
        }

        public string text
        {
            get { return request.IsCompletedSuccessfully ? request.Result : string.Empty; }
        }

        public void Dispose()
        {
        }
    }
}
