// Stand-in for UnityEngine.Networking: a real HTTP POST of a form's fields.
using System.Collections.Generic;
using System.Net.Http;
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

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;

        public override bool isDone => task.IsCompleted;
    }

    public class UnityWebRequest
    {
        /// <summary>
        /// Every request times out after a fixed 30 seconds, unlike Unity, where a UnityWebRequest
        /// has no timeout until its timeout property is set.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = System.TimeSpan.FromSeconds(30) };

        private readonly string url;
        private readonly WWWForm form;

        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        private UnityWebRequest(string url, WWWForm form)
        {
            this.url = url;
            this.form = form;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, formData);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            return new UnityWebRequestAsyncOperation { task = Send() };
        }

        private async Task Send()
        {
            try
            {
                using (var response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false))
                {
                    downloadHandler.text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (System.Exception e)
            {
                error = e.InnerException?.Message ?? e.Message;
            }
        }
    }
}
