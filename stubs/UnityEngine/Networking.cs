// Stand-in for the Unity engine's web access: UnityEngine.WWW and UnityEngine.Networking.UnityWebRequest with its upload and
// download handlers. Real HTTP through HttpClient (file:// URLs read the file); a refused connection is an error, as offline.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        internal static readonly HttpClient Http = new HttpClient();
        private readonly Task<(byte[] data, string error)> load;

        // A GET of the URL, running in the background; poll isDone.
        public WWW(string url) { this.url = url; load = Task.Run(() => Fetch(url)); }

        // No cache here: the URL is read every time.
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        private static async Task<(byte[], string)> Fetch(string url)
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile) return File.Exists(uri.LocalPath) ? (File.ReadAllBytes(uri.LocalPath), null) : (new byte[0], "Couldn't open file " + uri.LocalPath);
                using var response = await Http.GetAsync(uri);
                byte[] body = await response.Content.ReadAsByteArrayAsync();
                return response.IsSuccessStatusCode ? (body, null) : (body, (int)response.StatusCode + " " + response.ReasonPhrase);
            }
            catch (Exception e) { return (new byte[0], e is HttpRequestException ? "Cannot connect to destination host" : e.Message); }
        }

        public string url { get; }
        public bool isDone => load.IsCompleted;
        public string error => isDone ? load.Result.error : null;
        public byte[] bytes => isDone ? load.Result.data : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
    }
}

namespace UnityEngine.Networking
{
    public abstract class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public abstract class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, "DELETE");
        public static UnityWebRequest Put(string uri, string bodyData) => Put(uri, Encoding.UTF8.GetBytes(bodyData));
        public static UnityWebRequest Put(string uri, byte[] bodyData) => new UnityWebRequest(uri, "PUT", new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        // As Unity does, the string is form-escaped and sent as a form.
        public static UnityWebRequest Post(string uri, string postData) =>
            new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(WebUtility.UrlEncode(postData))) { contentType = "application/x-www-form-urlencoded" });

        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private UnityWebRequestAsyncOperation operation;

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }

        /// <summary>
        /// Headers are only read when the request is sent, so one set afterwards is silently
        /// dropped here; Unity throws once the request has been sent.
        /// </summary>
        public void SetRequestHeader(string name, string value) => headers[name] = value;

        // Starts the request in the background; its results land on the frame loop, where the operation completes.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            var request = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler?.data != null)
            {
                request.Content = new ByteArrayContent(uploadHandler.data);
                if (uploadHandler.contentType != null) request.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
            }
            foreach (var h in headers)
                if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                {
                    request.Content.Headers.Remove(h.Key);
                    request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            Task.Run(async () =>
            {
                long code = 0; byte[] body = null; string err = null; bool netErr = false;
                using var cts = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
                try
                {
                    using var response = await WWW.Http.SendAsync(request, cts.Token);
                    code = (long)response.StatusCode;
                    body = await response.Content.ReadAsByteArrayAsync(cts.Token);
                    if (code >= 400) err = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
                }
                catch (OperationCanceledException) { netErr = true; err = "Request timeout"; }
                catch (HttpRequestException) { netErr = true; err = "Cannot connect to destination host"; }
                catch (Exception e) { netErr = true; err = e.Message; }
                EngineLoop.Post(() =>
                {
                    responseCode = code; error = err; isNetworkError = netErr; isHttpError = !netErr && code >= 400;
                    if (downloadHandler != null) downloadHandler.data = body ?? new byte[0];
                    isDone = true;
                    operation.Complete();
                });
            });
            return operation;
        }

        /// <summary>
        /// Empty in this stub, while Unity's Dispose frees the request and, by default, its
        /// handlers; a request still running here goes on to completion.
        /// </summary>
        public void Dispose() { }
    }
}
