// Stand-in for the Unity engine's WWW and WWWForm: a real HTTP request through HttpClient. The environment variable
// GAME_WEB_HOST (e.g. http://127.0.0.1:5000), when set, replaces the scheme and host of every URL.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<string> request;
        string failure;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            string host = Environment.GetEnvironmentVariable("GAME_WEB_HOST");
            if (!string.IsNullOrEmpty(host)) url = host.TrimEnd('/') + new Uri(url).PathAndQuery;
            this.url = url;
            request = Send(url, form);
        }

        async Task<string> Send(string address, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null ? await http.GetAsync(address)
                    : await http.PostAsync(address, new FormUrlEncodedContent(form.fields));
                string body = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                return body;
            }
            catch (Exception e)
            {
                failure = e.Message;
                return "";
            }
        }

        public string url { get; }
        public bool isDone { get { return request.IsCompleted; } }
        public string text { get { return isDone ? request.Result : ""; } }
        public string error { get { return isDone ? failure : null; } }
        /// <summary>
        /// The body is empty here, so the request keeps running. Unity's Dispose stops a download
        /// in progress.
        /// </summary>
        public void Dispose() { }
    }
}
