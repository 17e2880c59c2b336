// Stand-in for the game server: the TCP side — 4-byte little-endian length framing, the MAIN handshake, keepalive echo, gzip groups and DELIVER acks.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>One TCP connection from a client. A session (a login) may move between connections.</summary>
    sealed class Connection
    {
        static int counter;

        readonly GameServer server;
        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly object writeLock = new object();

        public readonly int Number = System.Threading.Interlocked.Increment(ref counter);
        public Session Session;
        /// <summary>Client group ids seen before a login gives this connection a session.</summary>
        public HashSet<int> SeenGroups = new HashSet<int>();
        public string Version;
        public bool Closed { get; private set; }

        public Connection(GameServer server, TcpClient client)
        {
            this.server = server;
            this.client = client;
            client.NoDelay = true;
            // The client sends a keepalive every 4 s; a connection silent for 20 s is dead (the
            // client itself gives up on it after 16 s and reconnects with CONSUME).
            client.ReceiveTimeout = 20000;
            client.SendTimeout = 5000;
            stream = client.GetStream();
        }

        public void Run()
        {
            try
            {
                byte[] first;
                do first = ReadMessage(); while (first != null && first.Length == 0);
                if (first == null)
                    return;
                string hello = Encoding.ASCII.GetString(first);
                server.Log($"#{Number} handshake {hello}");
                if (!hello.StartsWith("MAIN,", StringComparison.Ordinal))
                    return;
                Version = hello.Substring(5);

                byte[] message;
                while ((message = ReadMessage()) != null)
                {
                    if (message.Length == 0)
                    {
                        WriteRaw(message);
                        continue;
                    }
                    var group = (JObject)Frame.ParseJson(Encoding.UTF8.GetString(Gunzip(message)));
                    int id = (int)group["id"];
                    var frames = ((JArray)group["frames"]).Select(f => Frame.Parse((JObject)f)).ToList();
                    lock (server.Sync)
                        server.OnGroup(this, id, frames);
                }
            }
            catch (Exception e)
            {
                // A broken or malformed stream ends this connection only; its session waits for a CONSUME.
                if (!Closed)
                    server.Log($"#{Number} dropped: {e.GetType().Name} {e.Message}");
            }
            finally
            {
                Close();
                lock (server.Sync)
                    server.OnConnectionClosed(this);
            }
        }

        /// <summary>Reads one length-prefixed message; null at the end of the stream.</summary>
        byte[] ReadMessage()
        {
            byte[] header = ReadExactly(4);
            if (header == null)
                return null;
            uint length = BitConverter.ToUInt32(header, 0);
            if (length > 16 * 1024 * 1024)
                throw new InvalidDataException("message too long: " + length);
            return length == 0 ? Array.Empty<byte>() : ReadExactly((int)length);
        }

        byte[] ReadExactly(int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                    return null;
                read += n;
            }
            return buffer;
        }

        public void WriteRaw(byte[] payload)
        {
            lock (writeLock)
            {
                if (Closed)
                    return;
                try
                {
                    var bytes = new byte[4 + payload.Length];
                    BitConverter.GetBytes((uint)payload.Length).CopyTo(bytes, 0);
                    payload.CopyTo(bytes, 4);
                    stream.Write(bytes, 0, bytes.Length);
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
                {
                    Close();
                }
            }
        }

        public void WriteGroup(int id, IEnumerable<JObject> frames)
        {
            var group = new JObject { ["id"] = id, ["frames"] = new JArray(frames) };
            WriteRaw(Gzip(Encoding.UTF8.GetBytes(group.ToString(Formatting.None))));
        }

        /// <summary>Sends frames outside the acked stream (group id -1): DELIVER acks and connection answers.</summary>
        public void SendUnacked(params Frame[] frames) => WriteGroup(-1, frames.Select(f => f.ToJObject()));

        public void Close()
        {
            lock (writeLock)
            {
                if (Closed)
                    return;
                Closed = true;
            }
            try { client.Close(); } catch (Exception) { }
        }

        static byte[] Gzip(byte[] raw)
        {
            using (var memory = new MemoryStream())
            {
                using (var gzip = new GZipStream(memory, CompressionMode.Compress, true))
                    gzip.Write(raw, 0, raw.Length);
                return memory.ToArray();
            }
        }

        static byte[] Gunzip(byte[] data)
        {
            using (var gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var memory = new MemoryStream())
            {
                gzip.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }

    /// <summary>
    /// A logged-in client: its account, its current connection and its outgoing stream. Server
    /// groups carry rising ids and go one at a time: the next group leaves when the client's
    /// DELIVER for the previous one arrives, so the client (which parses each group on a thread of
    /// its own) never sees two groups at once and keeps their order. Frames queued meanwhile ride
    /// together in the next group. On CONSUME the unacked group is sent again.
    /// </summary>
    sealed class Session
    {
        public readonly string ConnectionId = Guid.NewGuid().ToString();
        public readonly Account Account;
        public Connection Connection;
        public HashSet<int> SeenGroups;
        public DateTime DetachedAt;
        public Room Room;
        public bool Ended;

        readonly List<JObject> pending = new List<JObject>();
        int nextGroupId = 1;
        int inFlightId;
        List<JObject> inFlight;

        public Session(Account account, Connection connection)
        {
            Account = account;
            SeenGroups = connection.SeenGroups;
            Attach(connection);
        }

        public void Send(Frame frame)
        {
            if (Ended)
                return;
            pending.Add(frame.ToJObject());
            Pump();
        }

        public void OnDeliver(int id)
        {
            if (inFlight != null && inFlightId == id)
            {
                inFlight = null;
                Pump();
            }
        }

        public void Attach(Connection connection)
        {
            Connection = connection;
            connection.Session = this;
            connection.SeenGroups = SeenGroups;
            if (inFlight != null)
                connection.WriteGroup(inFlightId, inFlight);
            else
                Pump();
        }

        void Pump()
        {
            if (inFlight != null || pending.Count == 0 || Connection == null || Connection.Closed)
                return;
            inFlightId = nextGroupId++;
            inFlight = new List<JObject>(pending);
            pending.Clear();
            Connection.WriteGroup(inFlightId, inFlight);
        }
    }
}
