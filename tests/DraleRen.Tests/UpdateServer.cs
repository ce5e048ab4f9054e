/*
 * Gives each server test a stub HTTP server. The constructor makes a new app folder and starts
 * stubs/update_server.py on a free port with that folder. It waits until the port accepts
 * connections, then sends all WebRequest traffic there as the default proxy. AnswerOnce swaps in a
 * one-shot in-process listener for replies the script does not produce, and Dispose clears the
 * proxy and kills the script.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DraleRen.Tests
{
    /// <summary>
    /// Runs stubs/update_server.py on a fresh folder and points this process's web proxy at it.
    /// </summary>
    public sealed class UpdateServer : IDisposable
    {
        public readonly string Folder;
        private readonly Process process;

        public UpdateServer()
        {
            Folder = TestFiles.NewAppFolder();
            int port = FreePort();
            string script = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binary folder to the first one holding the script; past the
            // root GetDirectoryName yields null and Path.Combine throws.
            while (!File.Exists(Path.Combine(script, "stubs/update_server.py")))
                script = Path.GetDirectoryName(script);
            process = Process.Start(new ProcessStartInfo("python3",
                string.Format("\"{0}\" {1} \"{2}\"", Path.Combine(script, "stubs/update_server.py"), port, Folder)) { UseShellExecute = false });
            // Tries 102 times, 50 ms apart (about five seconds), then rethrows the last
            // SocketException.
            for (int tries = 0; ; tries++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); break; }
                catch (SocketException) { if (tries > 100) throw; Thread.Sleep(50); }
            }
            // The default proxy makes requests to any host reach the stub, so program code needs
            // no server address change.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        }

        public string Log
        {
            get { return File.ReadAllText(Path.Combine(Folder, "postings.log")); }
        }

        public static int FreePort()
        {
            // Port 0 lets the OS pick a free loopback port. The listener is stopped before
            // returning, so nothing listens there afterwards.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Answers the next request with body, for server replies the stand-in never gives.
        /// </summary>
        public static T AnswerOnce<T>(string body, Func<T> call)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            // Reads request header lines up to the blank line that ends them, then writes an
            // HTTP/1.0 reply; Content-Length is body.Length, which equals the byte count only for
            // ASCII bodies.
            Thread server = new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream);
                    while (reader.ReadLine() != "") { }
                    byte[] reply = Encoding.ASCII.GetBytes(string.Format(
                        "HTTP/1.0 200 OK\r\nContent-Length: {0}\r\nConnection: close\r\n\r\n{1}", body.Length, body));
                    stream.Write(reply, 0, reply.Length);
                }
            });
            server.Start();
            // The finally clause joins the thread, so the reply is written and the connection
            // closed before the listener stops, even if call throws.
            try { return call(); }
            finally { server.Join(); listener.Stop(); }
        }

        public void Dispose()
        {
            // The proxy is cleared so later tests without a server do not send to a port that is
            // gone.
            WebRequest.DefaultWebProxy = null;
            process.Kill();
            process.WaitForExit();
        }
    }
}
