// Part of the stand-in for the Unity engine: WWW and WWWForm, a real HTTP POST made with HttpClient.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }
    }

    // the request starts at once; a coroutine that yields it waits for the answer
    public class WWW : IDisposable
    {
        // the default handler, so the https_proxy and http_proxy settings are honoured
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task request;
        string answer = "";
        string failure;

        public WWW(string url, WWWForm form)
        {
            request = Send(url, form ?? new WWWForm());
        }

        public bool isDone => request.IsCompleted;
        public string error => isDone ? failure : null;
        public string text => isDone ? answer : "";

        async Task Send(string url, WWWForm form)
        {
            try
            {
                using HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields), cancel.Token).ConfigureAwait(false);
                answer = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }

        // blocks until the answer is there (frames are simulated, so a request takes no simulated time)
        internal void WaitForAnswer()
        {
            request.Wait();
        }

        public void Dispose()
        {
            if (!isDone) cancel.Cancel();
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}
