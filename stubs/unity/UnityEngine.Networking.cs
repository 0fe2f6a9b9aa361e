// Stands in for Unity's UnityEngine.Networking: UnityWebRequest over HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public int timeout;
        public bool isNetworkError;
        public bool isHttpError;
        public string error;
        public DownloadHandler downloadHandler = new DownloadHandler();
        string url;
        List<KeyValuePair<string, string>> form;

        public static UnityWebRequest Get(string uri)
        {
            UnityWebRequest request = new UnityWebRequest();
            request.url = uri;
            return request;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest request = Get(uri);
            request.form = formData.fields;
            return request;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
            operation.task = Send();
            Player.requests.Add(operation.task);
            return operation;
        }

        async Task Send()
        {
            using (HttpClient client = new HttpClient())
            {
                // A timeout of zero keeps HttpClient's 100-second default, where Unity treats zero
                // as no timeout.
                if (timeout > 0)
                {
                    client.Timeout = TimeSpan.FromSeconds(timeout);
                }
                try
                {
                    HttpResponseMessage response;
                    if (form == null)
                    {
                        response = await client.GetAsync(url);
                    }
                    else
                    {
                        response = await client.PostAsync(url, new FormUrlEncodedContent(form));
                    }
                    downloadHandler.text = await response.Content.ReadAsStringAsync();
                    if ((int)response.StatusCode >= 400)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.Message;
                }
            }
        }

        /// <summary>
        /// Empty here, unlike Unity, whose Dispose frees the request's native resources.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : YieldInstruction
    {
        internal Task task;

        internal override bool Done()
        {
            return task.IsCompleted;
        }
    }

    public class DownloadHandler
    {
        public string text;
    }
}
