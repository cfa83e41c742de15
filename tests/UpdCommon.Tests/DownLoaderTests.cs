/*
 * Checks DownLoader against an HttpListener on a free loopback port. The listener serves a fixed
 * 40001-byte random file and answers Range headers with 206 partial responses. Each test body runs
 * through ProgramFolder.Run so that UpdConfig reads and writes its config in the test output
 * folder. The server sets BufferSize to 8192 there before any download starts. The cases are a
 * split download joined back to the same bytes, an MD5 mismatch reported through downException,
 * and a failed ranged download followed by a good one.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Xunit;

namespace UpdCommon.Tests
{
    public class DownLoaderTests
    {
        /// <summary>
        /// 按 Range 头返回文件片段的 HTTP 服务。
        /// </summary>
        private class FileServer : IDisposable
        {
            /// <summary>
            /// 40001 bytes cannot be split evenly between 2 or 3 threads. The fixed seed 3 gives
            /// the same bytes on each run.
            /// </summary>
            public readonly byte[] Data = new byte[40001];
            public readonly string Url;
            /// <summary>
            /// Target sits in its own new temp folder, which Dispose deletes with everything in it.
            /// </summary>
            public readonly string Target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "pkg.zip");
            //为 true 时分段请求返回 500
            public volatile bool FailRanges;
            private readonly HttpListener listener = new HttpListener();

            public FileServer()
            {
                new Random(3).NextBytes(Data);
                int port = UpdateCheckTests.FreePort();
                Url = string.Format("http://127.0.0.1:{0}/files/pkg.zip", port);
                // The prefix is the server root, so the /files/pkg.zip request reaches Serve.
                listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
                listener.Start();
                new Thread(Serve) { IsBackground = true }.Start();

                // BufferSize is written to the config file in the current base folder, which is
                // why the tests run inside ProgramFolder.Run.
                UpdConfig config = UpdConfig.ReadConfig();
                config.BufferSize = 8192;
                config.WriteConfig();
            }

            /// <summary>
            /// Handles one request at a time on a background thread. Once Dispose closes the
            /// listener, GetContext throws and the loop returns.
            /// </summary>
            private void Serve()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext c;
                    try { c = listener.GetContext(); } catch { return; }
                    // Without a Range header the whole file is sent with the default status.
                    int start = 0, end = Data.Length - 1;
                    string range = c.Request.Headers["Range"];
                    // FailRanges rejects only ranged requests; a request without Range still gets
                    // the whole file.
                    if (range != null && FailRanges)
                    {
                        c.Response.StatusCode = 500;
                        c.Response.Close();
                        continue;
                    }
                    if (range != null)
                    {
                        // The header is read as bytes=start-end with both ends inclusive. For
                        // example, bytes=0-13333 sends 13334 bytes with Content-Range bytes
                        // 0-13333/40001.
                        string[] r = range.Substring("bytes=".Length).Split('-');
                        start = int.Parse(r[0]);
                        end = int.Parse(r[1]);
                        c.Response.StatusCode = 206;
                        c.Response.AddHeader("Content-Range", string.Format("bytes {0}-{1}/{2}", start, end, Data.Length));
                    }
                    c.Response.ContentLength64 = end - start + 1;
                    c.Response.OutputStream.Write(Data, start, end - start + 1);
                    c.Response.Close();
                }
            }

            /// <summary>
            /// Lower-case hex of the MD5 of Data, 32 characters, which is the form handed to
            /// DownLoader.
            /// </summary>
            public string Md5()
            {
                using (var md5 = System.Security.Cryptography.MD5.Create())
                    return string.Concat(md5.ComputeHash(Data).Select(b => b.ToString("x2")));
            }

            public void Dispose()
            {
                listener.Close();
                if (Directory.Exists(Path.GetDirectoryName(Target)))
                    Directory.Delete(Path.GetDirectoryName(Target), true);
            }
        }

        [Fact]
        public void ThreadsFetchRangesAndJoinThem()
        {
            ProgramFolder.Run(FetchRanges);
        }

        private static void FetchRanges()
        {
            using (FileServer server = new FileServer())
            {
                DownLoader loader = new DownLoader(3, server.Url, server.Target, server.Md5());
                loader.Start();
                // Complete is polled for up to 30 seconds. The joined file must then equal the
                // served bytes exactly.
                Assert.True(SpinWait.SpinUntil(() => loader.Complete, 30000));
                Assert.Equal(server.Data, File.ReadAllBytes(server.Target));
            }
        }

        [Fact]
        public void WrongMd5RaisesDownException()
        {
            ProgramFolder.Run(WrongMd5);
        }

        private static void WrongMd5()
        {
            using (FileServer server = new FileServer())
            {
                // An all-zero hash that differs from the data's MD5, so the download must end
                // through downException with Complete still false.
                DownLoader loader = new DownLoader(2, server.Url, server.Target, "00000000000000000000000000000000");
                Exception error = null;
                // The handler runs off the test thread, so it hands the exception back and signals
                // through this event.
                ManualResetEvent done = new ManualResetEvent(false);
                loader.downException += (s, e) => { error = e.Exception; done.Set(); };
                loader.Start();
                Assert.True(done.WaitOne(30000));
                Assert.NotNull(error);
                Assert.False(loader.Complete);
            }
        }

        [Fact]
        public void NetworkErrorRaisesDownExceptionAndNextDownloadRuns()
        {
            ProgramFolder.Run(NetworkError);
        }

        private static void NetworkError()
        {
            using (FileServer server = new FileServer())
            {
                server.FailRanges = true;
                DownLoader failed = new DownLoader(2, server.Url, server.Target, server.Md5());
                ManualResetEvent raised = new ManualResetEvent(false);
                // Only a WebException sets the event; the 500 replies to ranged requests give one.
                failed.downException += (s, e) => { if (e.Exception is WebException) raised.Set(); };
                failed.Start();
                Assert.True(raised.WaitOne(5000));

                // 上次下载的异常不影响下一次下载。
                server.FailRanges = false;
                // A new DownLoader on the same server and target must finish within 10 seconds
                // after the failed one.
                DownLoader loader = new DownLoader(2, server.Url, server.Target, server.Md5());
                loader.Start();
                Assert.True(SpinWait.SpinUntil(() => loader.Complete, 10000));
                Assert.Equal(server.Data, File.ReadAllBytes(server.Target));
            }
        }
    }
}
