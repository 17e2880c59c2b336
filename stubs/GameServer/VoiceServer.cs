// Stand-in for the game server: the voice clip host (voiceLink) — POST voiceupload.php stores a clip, GET voice/<name> returns it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServerStandIn
{
    sealed class VoiceServer
    {
        const int MaxClips = 200;

        readonly GameServer server;
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, byte[]> clips = new Dictionary<string, byte[]>();
        readonly Queue<string> order = new Queue<string>();

        public int Port { get; }
        public string BaseUrl => $"http://127.0.0.1:{Port}/";

        public VoiceServer(GameServer server, int port)
        {
            this.server = server;
            Port = port != 0 ? port : FreePort();
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            new Thread(Loop) { IsBackground = true, Name = "GameServer voice" }.Start();
        }

        public void Stop()
        {
            try { listener.Close(); } catch (ObjectDisposedException) { }
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                try { Handle(context); }
                catch (Exception e) { server.Log("voice: " + e.Message); }
                finally { try { context.Response.Close(); } catch (Exception) { } }
            }
        }

        void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            string path = request.Url.AbsolutePath;
            server.Log($"voice {request.HttpMethod} {path}");
            if (request.HttpMethod == "POST" && path.EndsWith("/voiceupload.php", StringComparison.Ordinal))
            {
                var body = new MemoryStream();
                request.InputStream.CopyTo(body);
                byte[] clip = FilePart(body.ToArray(), request.ContentType);
                if (clip == null)
                {
                    Reply(context, 400, Encoding.UTF8.GetBytes("no file field"));
                    return;
                }
                string name = Guid.NewGuid().ToString("N") + ".raw";
                lock (clips)
                {
                    clips[name] = clip;
                    order.Enqueue(name);
                    while (order.Count > MaxClips)
                        clips.Remove(order.Dequeue());
                }
                Reply(context, 200, Encoding.UTF8.GetBytes(name));
                return;
            }
            if (request.HttpMethod == "GET" && path.StartsWith("/voice/", StringComparison.Ordinal))
            {
                byte[] clip;
                lock (clips)
                    clips.TryGetValue(Uri.UnescapeDataString(path.Substring("/voice/".Length)), out clip);
                if (clip != null)
                    Reply(context, 200, clip, "application/octet-stream");
                else
                    Reply(context, 404, Encoding.UTF8.GetBytes("no such clip"));
                return;
            }
            Reply(context, 404, Encoding.UTF8.GetBytes("not found"));
        }

        static void Reply(HttpListenerContext context, int status, byte[] body, string type = "text/plain")
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>The bytes of the form field "file" of a multipart body; a body of another type is the clip itself.</summary>
        static byte[] FilePart(byte[] body, string contentType)
        {
            var boundary = contentType == null ? null : Regex.Match(contentType, "boundary=\"?([^\";]+)\"?", RegexOptions.IgnoreCase);
            if (boundary == null || !boundary.Success)
                return body.Length > 0 ? body : null;
            byte[] marker = Encoding.ASCII.GetBytes("--" + boundary.Groups[1].Value);
            byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            int start = IndexOf(body, marker, 0);
            while (start >= 0)
            {
                int headersAt = start + marker.Length + 2;
                int dataAt = IndexOf(body, headerEnd, headersAt);
                int next = IndexOf(body, marker, headersAt);
                if (dataAt < 0 || next < 0)
                    return null;
                string headers = Encoding.UTF8.GetString(body, headersAt, dataAt - headersAt);
                if (Regex.IsMatch(headers, "(^|;)\\s*name=\"?file\"?\\s*(;|$)", RegexOptions.IgnoreCase | RegexOptions.Multiline))
                {
                    int from = dataAt + headerEnd.Length, to = next - 2;
                    var part = new byte[Math.Max(0, to - from)];
                    Array.Copy(body, from, part, 0, part.Length);
                    return part;
                }
                start = next;
            }
            return null;
        }

        static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = Math.Max(0, from); i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }
    }
}
