// Stand-in for the Unity engine's WWW and WWWForm: a real HTTP request, made synchronously (enough on
// loopback), so the request is done when the constructor returns.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        public string text { get; private set; } = string.Empty;
        public string error { get; private set; }
        public bool isDone { get; private set; }

        public WWW(string url) { Send(new HttpRequestMessage(HttpMethod.Get, url)); }

        public WWW(string url, WWWForm form)
        {
            Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) });
        }

        void Send(HttpRequestMessage request)
        {
            try
            {
                using (var response = client.Send(request))
                {
                    text = response.Content.ReadAsStringAsync().Result;
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            isDone = true;
        }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

        /// <summary>
        /// Empty here, unlike Unity's WWW, which releases the request; this request has already
        /// finished in the constructor.
        /// </summary>
        public void Dispose() { }
    }
}
