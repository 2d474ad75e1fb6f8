// Stand-in for the Unity engine (UnityEngine): UnityWebRequest and WWW, handing on to HttpClient. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        internal static HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        Task<HttpResponseMessage> task;
        byte[] body;

        public UnityWebRequest(string url, string method) : this(url, method, null, null) { }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get; private set; }
        /// <summary>
        /// Progress here is only 0 before the request is published as done and 1 after, unlike
        /// Unity, which reports fractional download progress while data arrives.
        /// </summary>
        public float downloadProgress { get { return isDone ? 1f : 0f; } }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null); }

        public static UnityWebRequest Post(string uri, string postData)
        {
            UploadHandlerRaw upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData ?? "")));
            upload.contentType = "application/x-www-form-urlencoded";
            return new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), upload);
        }

        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        public AsyncOperation Send() { return SendWebRequest(); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(uploadHandler.contentType ?? "application/octet-stream");
            }
            foreach (KeyValuePair<string, string> h in headers)
                if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && message.Content != null)
                    message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                else
                    message.Headers.TryAddWithoutValidation(h.Key, h.Value);
            CancellationTokenSource cancel = timeout > 0 ? new CancellationTokenSource(timeout * 1000) : new CancellationTokenSource();
            task = Task.Run(async () =>
            {
                HttpResponseMessage response = await client.SendAsync(message, cancel.Token);
                body = await response.Content.ReadAsByteArrayAsync();
                return response;
            });
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation(this);
            Engine.operations.Add(op);
            return op;
        }

        internal bool Publish()
        {
            if (isDone || !task.IsCompleted)
                return isDone;
            if (task.IsFaulted || task.IsCanceled)
            {
                isNetworkError = true;
                error = task.IsCanceled ? "Request timeout" : "Cannot connect to destination host";
            }
            else
            {
                HttpResponseMessage response = task.Result;
                responseCode = (long)response.StatusCode;
                downloadHandler?.Receive(body);
                if (responseCode >= 400)
                {
                    isHttpError = true;
                    error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                }
            }
            return isDone = true;
        }

        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity, where it signals that the request is no
        /// longer used and should release its resources.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }

        public UnityWebRequest webRequest { get; private set; }

        internal override void Tick()
        {
            if (webRequest.Publish())
            {
                progress = 1;
                isDone = true;
            }
        }
    }

    public abstract class DownloadHandler : IDisposable
    {
        public byte[] data { get; private set; }
        public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }

        internal void Receive(byte[] bytes) { data = bytes; }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public abstract class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }
}

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url)
        {
            this.url = url;
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public string url { get; private set; }
        public override bool keepWaiting { get { return !isDone; } }
        public bool isDone { get { return request.isDone; } }
        public string error { get { return request.error; } }
        public byte[] bytes { get { return request.downloadHandler.data ?? new byte[0]; } }
        public string text { get { return request.downloadHandler.text; } }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void Dispose() { request.Dispose(); }
    }
}
