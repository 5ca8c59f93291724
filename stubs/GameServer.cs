// Stands in for the game's web server (Server.php, Update.php): a small loopback HTTP server for tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace GameWebServer
{
    public class GameServer : IDisposable
    {
        readonly List<(string Room, string Port, string Players)> posts = new List<(string, string, string)>();
        HttpListener listener;
        Thread thread;

        /// <summary>What /Update.php answers: "1" when true (a new version is out), else "0".</summary>
        public volatile bool NewVersion;

        /// <summary>"http://127.0.0.1:PORT", set by Start.</summary>
        public string Url { get; private set; }

        /// <summary>The forms posted to /Server.php, oldest first.</summary>
        public (string Room, string Port, string Players)[] Posts
        {
            get { lock (posts) return posts.ToArray(); }
        }

        public void Start()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener = new HttpListener();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            HttpListener started = listener;
            thread = new Thread(() => Serve(started)) { IsBackground = true };
            thread.Start();
        }

        void Serve(HttpListener l)
        {
            while (true)
            {
                HttpListenerContext c;
                try
                {
                    c = l.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(c);
                }
                catch (Exception)
                {
                    c.Response.Abort();
                }
            }
        }

        void Answer(HttpListenerContext c)
        {
            string reply = "";
            string path = c.Request.Url.AbsolutePath;
            if (path == "/Server.php")
            {
                var form = HttpUtility.ParseQueryString(new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd());
                lock (posts)
                {
                    posts.Add((form["RoomPost"], form["PortPost"], form["PlayersPost"]));
                }
            }
            else if (path == "/Update.php")
            {
                reply = NewVersion ? "1" : "0";
            }
            else
            {
                c.Response.StatusCode = 404;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            c.Response.ContentLength64 = bytes.Length;
            c.Response.OutputStream.Write(bytes, 0, bytes.Length);
            c.Response.Close();
        }

        public void Stop()
        {
            if (listener != null)
            {
                listener.Close();
                thread.Join(1000);
                listener = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
