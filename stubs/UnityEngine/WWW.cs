// Stands in for Unity's WWW / WWWForm: a real HTTP request through HttpClient (which honours HTTP_PROXY and HTTPS_PROXY), whose answer is there when the game next checks isDone; texture decodes the image with StbImageSharp.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using StbImageSharp;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    public class WWW : IDisposable
    {
        // Tests replace it with a client whose proxy is a local server.
        internal static HttpClient client = new HttpClient();

        private readonly Task sending;
        private string errorText;
        private byte[] bytes = Array.Empty<byte>();
        private ImageResult image;
        private Color[] colors;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            HttpRequestMessage request;
            if (form == null)
            {
                request = new HttpRequestMessage(HttpMethod.Get, url);
            }
            else
            {
                request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = new FormUrlEncodedContent(form.fields);
            }
            sending = Task.Run(() => Send(request));
        }

        private async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (request)
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                        errorText = string.Format("{0} {1}", (int)response.StatusCode, response.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                errorText = e.Message;
            }
        }

        // waits for the answer (or the client's own timeout), so no game time passes while the network works
        public bool isDone { get { sending.Wait(); return true; } }

        public string error { get { return errorText; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture
        {
            get
            {
                // decoded once; each read gets a new texture, as in Unity
                if (image == null)
                {
                    image = ImageResult.FromMemory(bytes, ColorComponents.RedGreenBlueAlpha);
                    colors = new Color[image.Width * image.Height];
                    for (int y = 0; y < image.Height; y++)
                    {
                        int src = (image.Height - 1 - y) * image.Width * 4;
                        for (int x = 0; x < image.Width; x++)
                        {
                            int p = src + x * 4;
                            colors[y * image.Width + x] = new Color(image.Data[p] / 255f, image.Data[p + 1] / 255f, image.Data[p + 2] / 255f, image.Data[p + 3] / 255f);
                        }
                    }
                }
                Texture2D tex = new Texture2D(image.Width, image.Height, TextureFormat.RGBA32, false);
                tex.SetPixels(colors);
                tex.Apply();
                return tex;
            }
        }

        // the game reads isDone before it disposes, so the request has ended by then
        public void Dispose()
        {
        }

        public static string EscapeURL(string s)
        {
            const string forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                if (b == (byte)' ')
                    sb.Append('+');
                else if (b < 32 || b > 126 || forbidden.IndexOf((char)b) >= 0)
                    sb.Append('%').Append(b.ToString("X2"));
                else
                    sb.Append((char)b);
            }
            return sb.ToString();
        }
    }
}
