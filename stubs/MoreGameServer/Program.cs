// Stands in for the more-games server and the ads config server: a minimal HTTP/1.1 server reached as the HTTP and HTTPS proxy, answering /:more_Web/index from moregame.json, /images/NAME.png with a blank placeholder PNG, and, on a CONNECT tunnel with TLS under a self-signed certificate made at start, /ToyFishRun/LIVE/config.json from config.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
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
        private static byte[] configJson;
        // The self-signed root the tunnels' certificates are issued under; the game trusts it through SSL_CERT_FILE.
        internal static X509Certificate2 root;

        public static async Task<int> Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            await Serve(new TcpListener(IPAddress.Loopback, port), CancellationToken.None);
            return 0;
        }

        // Listens before it first awaits (tests start it on port 0 and read the port), and serves until stop.
        internal static async Task Serve(TcpListener listener, CancellationToken stop)
        {
            data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "moregame.json"))).AsObject();
            imageNames = new HashSet<string>(data["content_list"].AsArray()
                .Select(e => Path.GetFileName(new Uri(e["material_link"].ToString()).AbsolutePath)));
            placeholderPng = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "placeholder.png"));
            configJson = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "config.json"));

            using (RSA key = RSA.Create(2048))
            {
                CertificateRequest request = new CertificateRequest("CN=MoreGameServer", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
                root = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
            }
            string pem = Path.Combine(AppContext.BaseDirectory, "MoreGameServer.pem");
            File.WriteAllText(pem, root.ExportCertificatePem());
            Console.WriteLine("MoreGameServer certificate: " + pem);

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
                    string requestLine = await ReadHead(stream);
                    if (string.IsNullOrEmpty(requestLine))
                        return;
                    if (!requestLine.StartsWith("CONNECT "))
                    {
                        await Answer(stream, requestLine);
                        return;
                    }
                    // an https request: the tunnel gets TLS with a certificate for the asked host
                    await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection Established\r\n\r\n"));
                    using (SslStream tls = new SslStream(stream))
                    {
                        await tls.AuthenticateAsServerAsync(CertificateFor(requestLine.Split(' ')[1].Split(':')[0]));
                        await Answer(tls, await ReadHead(tls));
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is AuthenticationException)
            {
            }
        }

        // Reads a request's head, prints its first line and returns it.
        private static async Task<string> ReadHead(Stream stream)
        {
            StreamReader reader = new StreamReader(stream, Encoding.Latin1);
            string requestLine = await reader.ReadLineAsync();
            if (!string.IsNullOrEmpty(requestLine))
                Console.WriteLine(requestLine);
            while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
            return requestLine;
        }

        private static async Task Answer(Stream stream, string requestLine)
        {
            (int status, string contentType, byte[] body) = Route(requestLine);
            string head = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n",
                status, Reason(status), contentType, body.Length);
            await stream.WriteAsync(Encoding.ASCII.GetBytes(head));
            await stream.WriteAsync(body);
        }

        private static X509Certificate2 CertificateFor(string host)
        {
            using (RSA key = RSA.Create(2048))
            {
                CertificateRequest request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
                names.AddDnsName(host);
                request.CertificateExtensions.Add(names.Build());
                using (X509Certificate2 issued = request.Create(root, DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(30), RandomNumberGenerator.GetBytes(8)))
                    return issued.CopyWithPrivateKey(key);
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
            if (path == "/ToyFishRun/LIVE/config.json")
                return (200, "application/json", configJson);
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
