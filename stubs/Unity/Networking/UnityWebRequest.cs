// Stands in for Unity's UnityEngine.Networking.UnityWebRequest and UnityWebRequestAsyncOperation:
// real HTTP through System.Net.Http, finished on the frame loop (see RequestTracker).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        UnityWebRequestAsyncOperation operation;
        CancellationTokenSource cancel;
        Task<Outcome> task;
        bool done;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string url)
        {
            return new UnityWebRequest(url, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Post(string url, WWWForm formData)
        {
            var request = new UnityWebRequest(url, "POST")
            {
                uploadHandler = new UploadHandlerRaw(formData.data),
                downloadHandler = new DownloadHandlerBuffer()
            };
            foreach (var header in formData.headers) request.SetRequestHeader(header.Key, header.Value);
            return request;
        }

        public string url { get; }
        public string method { get; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        /// <summary>Seconds; 0 means no timeout.</summary>
        public int timeout { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        internal string statusText { get; private set; }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
            operation = new UnityWebRequestAsyncOperation(this);
            cancel = new CancellationTokenSource();
            if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            RequestTracker.InFlight++;
            string u = url, m = method;
            byte[] body = uploadHandler == null ? null : uploadHandler.payload;
            var sent = new List<KeyValuePair<string, string>>(headers);
            var token = cancel.Token;
            task = Task.Run(() => Exchange(u, m, body, sent, token));
            return operation;
        }

        /// <summary>Stops a request in flight; it reads as done with a network error. No effect once done.</summary>
        public void Abort()
        {
            if (operation == null || done) return;
            cancel.Cancel();
            Finish(new Outcome { error = "Request aborted" });
        }

        // Main thread only: the first call that finds the Task finished copies its result in.
        internal bool Poll()
        {
            if (done) return true;
            if (task == null || !task.IsCompleted) return false;
            Finish(task.Result);
            return true;
        }

        void Finish(Outcome outcome)
        {
            done = true;
            RequestTracker.InFlight--;
            cancel.Dispose();
            if (outcome.error != null)
            {
                isNetworkError = true;
                error = outcome.error;
                responseCode = 0;
                if (downloadHandler != null) downloadHandler.received = new byte[0];
                return;
            }
            responseCode = outcome.code;
            statusText = outcome.reason;
            if (downloadHandler != null) downloadHandler.received = outcome.body;
            if (responseCode >= 400)
            {
                isHttpError = true;
                error = "HTTP/1.1 " + responseCode + " " + outcome.reason;
            }
        }

        struct Outcome
        {
            public long code;
            public string reason;
            public byte[] body;
            public string error;
        }

        static async Task<Outcome> Exchange(string url, string method, byte[] body,
            List<KeyValuePair<string, string>> headers, CancellationToken token)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    return new Outcome { body = await File.ReadAllBytesAsync(url.Substring("file://".Length), token) };

                using var request = new HttpRequestMessage(new HttpMethod(method), url);
                if (body != null) request.Content = new ByteArrayContent(body);
                foreach (var header in headers)
                {
                    if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        if (request.Content != null) request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    else
                    {
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                using var response = await client.SendAsync(request, token);
                byte[] data = await response.Content.ReadAsByteArrayAsync(token);
                return new Outcome { code = (long)response.StatusCode, reason = response.ReasonPhrase, body = data };
            }
            catch (OperationCanceledException)
            {
                return new Outcome { error = "Request timeout" };
            }
            catch (HttpRequestException)
            {
                // Any HttpRequestException reads as this one message here, whether the name lookup
                // failed or the connection was refused. Unity reports a failed lookup separately,
                // as "Cannot resolve destination host".
                return new Outcome { error = "Cannot connect to destination host" };
            }
            catch (Exception e)
            {
                return new Outcome { error = e.Message };
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly UnityWebRequest request;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            this.request = request;
        }

        public override bool isDone => request.Poll();
    }
}
