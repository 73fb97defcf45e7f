// Stand-in for the engine's download backend: fetches a URL's bytes on a later frame for UnityWebRequest and WWW (file:// reads files, a relative file:// path lies under Application.DataRoot; http(s):// only to loopback, through HttpClient, answered within the frame).
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal sealed class WebSource
    {
        private static readonly HttpClient Http = new HttpClient();

        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private Action<WebSource> _done;

        private WebSource(string url)
        {
            Url = url;
        }

        public string Url { get; }

        public bool IsDone { get; private set; }

        public byte[] Data { get; private set; }

        public string Error { get; private set; }

        public bool IsNetworkError { get; private set; }

        public long ResponseCode { get; private set; }

        /// <summary>Starts the fetch; the result arrives on a later frame, then done is called.</summary>
        public static WebSource Begin(string url, Action<WebSource> done)
        {
            var source = new WebSource(url) { _done = done };
            EngineLoop.NextFrame(source.Run);
            return source;
        }

        /// <summary>Ends the fetch at once with an error, as an aborted request does.</summary>
        public void Abort()
        {
            if (!IsDone)
            {
                _cancel.Cancel();
                Fail("Request aborted", 0);
            }
        }

        /// <summary>The URL without its query or fragment, as the cache keys it.</summary>
        public static string StripQuery(string url)
        {
            int cut = url.IndexOfAny(new[] { '?', '#' });
            return cut < 0 ? url : url.Substring(0, cut);
        }

        /// <summary>The file a file:// URL names: an absolute path as is, a relative one under Application.DataRoot.</summary>
        public static string FilePath(string url)
        {
            string path = Uri.UnescapeDataString(StripQuery(url).Substring("file://".Length));
            return Path.IsPathRooted(path) ? path : Path.Combine(Application.DataRoot, path);
        }

        private void Run()
        {
            if (IsDone)
            {
                return;
            }

            if (Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                ReadFile();
            }
            else if (Url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || Url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Uri uri;
                if (!Uri.TryCreate(Url, UriKind.Absolute, out uri) || !IsLoopback(uri))
                {
                    Fail("Cannot resolve destination host", 0);
                    return;
                }

                // Only loopback is served, so the request is answered within the frame: the
                // result does not depend on how fast frames run.
                _cancel.CancelAfter(TimeSpan.FromSeconds(100));
                Task<HttpResponseMessage> task = Http.GetAsync(uri, _cancel.Token);
                try
                {
                    task.Wait();
                }
                catch (AggregateException)
                {
                }

                Answer(task);
            }
            else
            {
                Fail("Unsupported Protocol", 0);
            }
        }

        private void ReadFile()
        {
            string path = FilePath(Url);
            if (!File.Exists(path))
            {
                Fail("Cannot connect to destination host", 0);
                return;
            }

            try
            {
                Succeed(File.ReadAllBytes(path), 200);
            }
            catch (IOException e)
            {
                Fail(e.Message, 0);
            }
        }

        private void Answer(Task<HttpResponseMessage> task)
        {
            if (IsDone)
            {
                return;
            }

            if (task.IsCanceled || task.IsFaulted)
            {
                Fail(task.IsCanceled ? "Request timeout" : "Cannot connect to destination host", 0);
                return;
            }

            HttpResponseMessage response = task.Result;
            byte[] body = response.Content.ReadAsByteArrayAsync().Result;
            long code = (long) response.StatusCode;
            if (response.IsSuccessStatusCode)
            {
                Succeed(body, code);
            }
            else
            {
                Data = body;
                Error = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
                ResponseCode = code;
                Finish();
            }
        }

        private static bool IsLoopback(Uri uri)
        {
            if (uri.IsLoopback)
            {
                return true;
            }

            IPAddress address;
            return IPAddress.TryParse(uri.Host, out address) && IPAddress.IsLoopback(address);
        }

        private void Succeed(byte[] data, long code)
        {
            Data = data;
            ResponseCode = code;
            Finish();
        }

        private void Fail(string error, long code)
        {
            Error = error;
            IsNetworkError = true;
            ResponseCode = code;
            Finish();
        }

        private void Finish()
        {
            IsDone = true;
            var done = _done;
            _done = null;
            done?.Invoke(this);
        }
    }
}
