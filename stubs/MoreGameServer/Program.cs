// Stands in for the more-games server: a minimal HTTP/1.1 server reached as the HTTP proxy, answering /:more_Web/index from moregame.json and /images/NAME.png with a blank placeholder PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace MoreGameServer
{
    public static class Program
    {
        private static JsonObject data;
        private static HashSet<string> imageNames;
        private static byte[] placeholderPng;

        public static async Task<int> Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;

            using CancellationTokenSource stop = new CancellationTokenSource();
            Action<PosixSignalContext> onSignal = ctx => { ctx.Cancel = true; stop.Cancel(); };
            using PosixSignalRegistration sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal);
            using PosixSignalRegistration sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal);

            await Serve(new TcpListener(IPAddress.Loopback, port), stop.Token);
            return 0;
        }

        // Listens before it first awaits (tests start it on port 0 and read the port), and serves until stop.
        internal static async Task Serve(TcpListener listener, CancellationToken stop)
        {
            data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "moregame.json"))).AsObject();
            imageNames = new HashSet<string>(data["content_list"].AsArray()
                .Select(e => Path.GetFileName(new Uri(e["material_link"].ToString()).AbsolutePath)));
            placeholderPng = Png.EncodeWhite(680, 340);

            listener.Start();
            Console.WriteLine("MoreGameServer listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            try
            {
                while (true)
                {
                    TcpClient client = await listener.AcceptTcpClientAsync(stop);
                    _ = Task.Run(() => Handle(client));
                }
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                listener.Stop();
            }
        }

        private static async Task Handle(TcpClient client)
        {
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.Latin1);
                    string requestLine = await reader.ReadLineAsync();
                    if (string.IsNullOrEmpty(requestLine))
                        return;
                    Console.WriteLine(requestLine);
                    string line;
                    while (!string.IsNullOrEmpty(line = await reader.ReadLineAsync())) { }

                    (int status, string contentType, byte[] body) = Route(requestLine);
                    string head = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n",
                        status, Reason(status), contentType, body.Length);
                    await stream.WriteAsync(Encoding.ASCII.GetBytes(head));
                    await stream.WriteAsync(body);
                }
            }
            catch (IOException)
            {
            }
        }

        private static (int, string, byte[]) Route(string requestLine)
        {
            string[] parts = requestLine.Split(' ');
            if (parts.Length != 3)
                return Text(400, "bad request");
            if (parts[0] != "GET")
                return Text(405, "method not allowed");

            string target = parts[1];
            Uri uri;
            if (target.StartsWith("/"))
                Uri.TryCreate(new Uri("http://localhost"), target, out uri);
            else
                Uri.TryCreate(target, UriKind.Absolute, out uri);
            if (uri == null)
                return Text(400, "bad request");

            string path = uri.AbsolutePath;
            if (path == "/:more_Web/index")
            {
                Dictionary<string, string> query = ParseQuery(uri.Query);
                if (!query.TryGetValue("app_id", out string appId) || appId == "")
                    return Text(400, "missing app_id");
                JsonObject answer = data.DeepClone().AsObject();
                JsonArray list = answer["content_list"].AsArray();
                foreach (JsonNode entry in list.Where(e => e["app_id"].ToString() == appId).ToList())
                    list.Remove(entry);
                return (200, "application/json", Encoding.UTF8.GetBytes(answer.ToJsonString()));
            }
            if (path.StartsWith("/images/") && imageNames.Contains(path.Substring("/images/".Length)))
                return (200, "image/png", placeholderPng);
            return Text(404, "not found");
        }

        private static Dictionary<string, string> ParseQuery(string query)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (string pair in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                result[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }
            return result;
        }

        private static (int, string, byte[]) Text(int status, string message)
        {
            return (status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(message));
        }

        private static string Reason(int status)
        {
            switch (status)
            {
                case 200: return "OK";
                case 400: return "Bad Request";
                case 404: return "Not Found";
                default: return "Method Not Allowed";
            }
        }
    }
}
