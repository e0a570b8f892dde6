// Stand-in for the vendor's download host, which can't be reached here. A small HTTP server on
// 127.0.0.1 that programs reach through http_proxy=http://127.0.0.1:<port>: any host's
// /downloads/dirlist.php?product=<product>[&subdir=<channel>] lists the files in
// <folder>/<product>/<channel>, one name per line; any other /downloads/<path> serves
// <folder>/<path>.
// Usage: mono DownloadServer.exe <folder> [port]   (port 8089 if none is given)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DownloadServer
{
    public class Server
    {
        private readonly string m_folder;
        private readonly TcpListener m_listener;

        public Server(string folder, int port)
        {
            m_folder = Path.GetFullPath(folder);
            m_listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port { get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; } }

        public static void Main(string[] args)
        {
            Server server = new Server(args[0], args.Length > 1 ? int.Parse(args[1]) : 8089);
            server.Start();
            Console.WriteLine("Serving " + server.m_folder + " on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            m_listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = m_listener.AcceptTcpClient(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Answer(client));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            m_listener.Stop();
        }

        private void Answer(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                string[] requestLine = (reader.ReadLine() ?? string.Empty).Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                if (requestLine.Length < 2)
                    return;
                // a proxy request names the whole URL, a direct one only its path
                Uri url = new Uri(new Uri("http://localhost/"), requestLine[1]);
                string path = Uri.UnescapeDataString(url.AbsolutePath);
                byte[] body = null;
                if (path.StartsWith("/downloads/dirlist.php"))
                {
                    string product = QueryValue(url, "product"), subdir = QueryValue(url, "subdir") ?? string.Empty;
                    string dir = Path.Combine(m_folder, product ?? string.Empty, subdir);
                    if (product != null && Directory.Exists(dir))
                        body = Encoding.UTF8.GetBytes(string.Join("\n", Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n)) + "\n");
                }
                else if (path.StartsWith("/downloads/"))
                {
                    string file = Path.GetFullPath(Path.Combine(m_folder, string.Join("/", path.Substring(11).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))));
                    if (file.StartsWith(m_folder) && File.Exists(file))
                        body = File.ReadAllBytes(file);
                }
                string head = body != null ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found";
                body = body ?? Encoding.ASCII.GetBytes("not found");
                byte[] header = Encoding.ASCII.GetBytes(head + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(header, 0, header.Length);
                stream.Write(body, 0, body.Length);
            }
        }

        // the last value of a query parameter, as a PHP page reads a repeated one
        private static string QueryValue(Uri url, string name)
        {
            return url.Query.TrimStart('?').Split('&').Select(p => p.Split(new[] { '=' }, 2))
                .Where(p => p.Length == 2 && p[0] == name).Select(p => Uri.UnescapeDataString(p[1])).LastOrDefault();
        }
    }
}
