// Stand-in for the game's server, which is not part of this project: a small HTTP server on 127.0.0.1.
// Given a state folder it answers the game's APIs (POST /v1/api/exec as the player of the X-User-Id header,
// POST /v1/init/exec without one; see Game); it serves the files of its data folder (the event banners
// under img/, read by the client from image_path_root) and counts the requests it answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        public const int DefaultPort = 8090;

        readonly HttpListener listener = new HttpListener();
        readonly string dataRoot;
        readonly List<string> requests = new List<string>();

        public Server(int port, string dataRoot)
        {
            this.dataRoot = Path.GetFullPath(dataRoot);
            Port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        /// <summary>A server that also answers the game's APIs, keeping its players in stateFolder.</summary>
        public Server(int port, string dataRoot, string stateFolder) : this(port, dataRoot)
        {
            Game = new Game(this.dataRoot, stateFolder);
        }

        public int Port { get; private set; }

        /// <summary>The game's APIs (null for a server of files only).</summary>
        public Game Game { get; private set; }

        public string Root
        {
            get { return "http://127.0.0.1:" + Port + "/"; }
        }

        /// <summary>The paths asked for so far with their queries (the APIs called), oldest first.</summary>
        public List<string> Requests
        {
            get
            {
                lock (requests) return new List<string>(requests);
            }
        }

        /// <summary>The data folder beside the program.</summary>
        public static string DefaultDataRoot
        {
            get { return Path.Combine(AppContext.BaseDirectory, "data"); }
        }

        public Server Start()
        {
            listener.Start();
            Task.Run(Serve);
            return this;
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("server: " + e.Message);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        void Answer(HttpListenerContext context)
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            lock (requests) requests.Add(path + context.Request.Url.Query);
            if (Game != null && context.Request.HttpMethod == "POST" && (path == "v1/api/exec" || path == "v1/init/exec"))
            {
                string request = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd(), reply;
                context.Response.StatusCode = Game.Exec(Root, path == "v1/init/exec", context.Request.Headers["X-User-Id"], context.Request.Url.Query, request, out reply);
                byte[] json = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(json, 0, json.Length);
                return;
            }
            string file = Path.GetFullPath(Path.Combine(dataRoot, path));
            if (!file.StartsWith(dataRoot + Path.DirectorySeparatorChar) || !File.Exists(file))
            {
                context.Response.StatusCode = 404;
                return;
            }
            byte[] body = File.ReadAllBytes(file);
            context.Response.ContentType = file.EndsWith(".png") ? "image/png" : "application/octet-stream";
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
