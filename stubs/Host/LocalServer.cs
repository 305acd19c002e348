// Stand-in for the dealer's servers (deploy.example, shop.example, errorlog.example): the app's
// web requests to them are answered from Root/<host>/<path>, the query ignored. A GET reads the
// file, or zips the folder that stands at the path (a folder inside it becomes a zip entry of its
// own); a POST writes the file. The answer is whole and seekable, as Silverlight's WebClient gives.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading.Tasks;

namespace dorteTro.Host
{
    public static class LocalServer
    {
        public static string Root { get; set; }

        private static bool registered;

        public static void Register(string root)
        {
            Root = root;
            if (registered)
                return;
            registered = true;
            foreach (string host in new[] { "https://deploy.example/", "https://shop.example/", "https://errorlog.example/" })
                WebRequest.RegisterPrefix(host, new Creator());
        }

        private class Creator : IWebRequestCreate
        {
            public WebRequest Create(Uri uri) { return new LocalRequest(uri); }
        }

        private static byte[] Zip(string folder)
        {
            MemoryStream ms = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                foreach (string file in Directory.GetFiles(folder))
                    using (Stream s = zip.CreateEntry(Path.GetFileName(file)).Open())
                        s.Write(File.ReadAllBytes(file));
                foreach (string sub in Directory.GetDirectories(folder))
                    using (Stream s = zip.CreateEntry(Path.GetFileName(sub)).Open())
                        s.Write(Zip(sub));
            }
            return ms.ToArray();
        }

        private class LocalRequest : WebRequest
        {
            private readonly Uri uri;
            private MemoryStream body;

            public LocalRequest(Uri uri) { this.uri = uri; }

            public override string Method { get; set; } = "GET";
            public override Uri RequestUri { get { return uri; } }
            /// <summary>
            /// Headers, ContentType, Credentials and Proxy are stored but never read, so unlike a
            /// real HTTP request nothing set here reaches or changes the answer.
            /// </summary>
            public override WebHeaderCollection Headers { get; set; } = new WebHeaderCollection();
            public override string ContentType { get; set; }
            public override long ContentLength { get; set; }
            public override ICredentials Credentials { get; set; }
            public override IWebProxy Proxy { get; set; }

            public override Stream GetRequestStream() { return body = new MemoryStream(); }
            public override Task<Stream> GetRequestStreamAsync() { return Task.FromResult(GetRequestStream()); }
            public override Task<WebResponse> GetResponseAsync() { return Task.Run(() => GetResponse()); }
            public override IAsyncResult BeginGetResponse(AsyncCallback callback, object state) { return TaskToAsync(GetResponseAsync(), callback, state); }
            public override WebResponse EndGetResponse(IAsyncResult asyncResult) { return ((Task<WebResponse>)asyncResult).GetAwaiter().GetResult(); }
            public override IAsyncResult BeginGetRequestStream(AsyncCallback callback, object state) { return TaskToAsync(GetRequestStreamAsync(), callback, state); }
            public override Stream EndGetRequestStream(IAsyncResult asyncResult) { return ((Task<Stream>)asyncResult).GetAwaiter().GetResult(); }

            private static Task<T> TaskToAsync<T>(Task<T> task, AsyncCallback callback, object state)
            {
                TaskCompletionSource<T> source = new TaskCompletionSource<T>(state);
                task.ContinueWith(t =>
                {
                    if (t.IsFaulted) source.SetException(t.Exception.InnerExceptions);
                    else source.SetResult(t.Result);
                    if (callback != null) callback(source.Task);
                });
                return source.Task;
            }

            public override WebResponse GetResponse()
            {
                string path = Path.Combine(Root, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
                Console.WriteLine(Method + " " + uri);
                if (Method == "POST")
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllBytes(path, body == null ? new byte[0] : body.ToArray());
                    return new LocalResponse(uri, new byte[0]);
                }
                if (File.Exists(path))
                    return new LocalResponse(uri, File.ReadAllBytes(path));
                if (Directory.Exists(path))
                    return new LocalResponse(uri, Zip(path));
                // The WebException carries no Response, so a caller reading its Response or status
                // code gets null, whereas HttpWebRequest attaches the server's HttpWebResponse.
                throw new WebException("The remote server returned an error: (404) Not Found: " + uri, WebExceptionStatus.ProtocolError);
            }
        }

        private class LocalResponse : WebResponse
        {
            private readonly Uri uri;
            private readonly byte[] data;

            public LocalResponse(Uri uri, byte[] data) { this.uri = uri; this.data = data; }

            /// <summary>
            /// Every call gives a new stream over the same bytes, so the body can be read more than
            /// once, which a network response stream does not allow.
            /// </summary>
            public override Stream GetResponseStream() { return new MemoryStream(data); }
            public override long ContentLength { get { return data.Length; } set { } }
            public override string ContentType { get; set; } = "application/octet-stream";
            public override Uri ResponseUri { get { return uri; } }
            public override WebHeaderCollection Headers { get; } = new WebHeaderCollection();
        }
    }
}
