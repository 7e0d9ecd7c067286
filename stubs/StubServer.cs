// Stand-in for the two outside servers FileClient talks to, which can't be had here: the file
// server (TCP 5331 ping, TCP 5330 title list and transfers) and the metadata cache server (HTTP).
// Written from what the client sends and expects; it serves data/files and data/meta on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FileClient.Stubs
{
    public static class StubServer
    {
        /// <summary>
        /// The metadata server's API_URL, as stubs/Config.ini gives it to the client.
        /// </summary>
        public const string ApiUrl = "http://127.0.0.1:5380/cache/";

        static void Main(string[] args)
        {
            string data = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            Start(data);
            Console.WriteLine("Serving " + data + " on 127.0.0.1: TCP 5331, TCP 5330, " + ApiUrl);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts the three servers on background threads. data holds files/ (the titles) and
        /// meta/ (one XML a title and its poster).
        /// </summary>
        public static void Start(string data)
        {
            string files = Path.Combine(data, "files");
            string meta = Path.Combine(data, "meta");
            Listen(5331, Ping);
            Listen(5330, client => FileService(client, files));
            HttpListener http = new HttpListener();
            http.Prefixes.Add(ApiUrl);
            http.Start();
            Background(() =>
            {
                while (true)
                {
                    HttpListenerContext context = http.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Metadata(context, meta));
                }
            });
        }

        static void Listen(int port, Action<Socket> serve)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Background(() =>
            {
                while (true)
                {
                    Socket client = listener.AcceptSocket();
                    Background(() =>
                    {
                        try { serve(client); }
                        catch (SocketException) { }
                        finally { client.Close(); }
                    });
                }
            });
        }

        static void Background(ThreadStart work)
        {
            new Thread(work) { IsBackground = true }.Start();
        }

        static string Read(Socket client)
        {
            byte[] buffer = new byte[4096];
            int count = client.Receive(buffer);
            return Encoding.ASCII.GetString(buffer, 0, count);
        }

        static void Send(Socket client, string text)
        {
            client.Send(Encoding.ASCII.GetBytes(text));
        }

        /// <summary>
        /// "PING" gets "PONG"; a connection that sends nothing is closed.
        /// </summary>
        static void Ping(Socket client)
        {
            if (Read(client) == "PING")
                Send(client, "PONG");
        }

        /// <summary>
        /// One request a connection: "*File|" gets the list, "*Request|" and a list entry get
        /// that file behind an 8-byte header, or "ERROR".
        /// </summary>
        static void FileService(Socket client, string files)
        {
            string request = Read(client);
            if (request.StartsWith("*File|"))
            {
                string[] names = Directory.GetFiles(files);
                Array.Sort(names, StringComparer.Ordinal);
                StringBuilder list = new StringBuilder();
                foreach (string name in names)
                    list.Append("*File|" + Path.GetFileName(name) + "|" + new FileInfo(name).Length + "|=");
                list.Append("*Info|Now serving " + names.Length + " titles|");
                Send(client, list.ToString());
            }
            else if (request.StartsWith("*Request|"))
            {
                // "*Request|*File|<name>|<size>|", the entry maybe in a read of its own.
                string more = "*";
                while (request.Split('|').Length < 5 && more != "")
                    request += more = Read(client);
                string path = Path.Combine(files, Path.GetFileName(request.Split('|')[2]));
                if (!File.Exists(path))
                {
                    Send(client, "ERROR");
                    return;
                }
                byte[] content = File.ReadAllBytes(path);
                // The client's running total counts the header, so its length field does too.
                byte[] reply = new byte[content.Length + 8];
                BitConverter.GetBytes(reply.Length).CopyTo(reply, 0);
                content.CopyTo(reply, 8);
                client.Send(reply);
                if (Read(client) == "SUCCESS")
                    Send(client, "SUCCESS");
            }
        }

        /// <summary>
        /// GET ApiUrl + a file name serves that file of meta/; anything else is 404.
        /// </summary>
        static void Metadata(HttpListenerContext context, string meta)
        {
            string name = Uri.UnescapeDataString(context.Request.Url.AbsolutePath.Substring(new Uri(ApiUrl).AbsolutePath.Length));
            string path = Path.Combine(meta, Path.GetFileName(name));
            if (name != "" && File.Exists(path))
            {
                byte[] body = File.ReadAllBytes(path);
                context.Response.ContentType = name.EndsWith(".xml") ? "text/xml" : "image/png";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
            context.Response.Close();
        }
    }
}
