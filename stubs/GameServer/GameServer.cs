// Stand-in for the game server: the public host (Start/Stop/Port), logins, reconnects (CONSUME) and session lifetimes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>
    /// The game server stand-in, on 127.0.0.1 only. Host it in-process with
    /// <c>var server = new GameServer(); server.Start(0, accountsFile); ... server.Port ... server.Stop();</c>
    /// (port 0 picks a free port). Every state change happens under one lock.
    /// </summary>
    public sealed partial class GameServer
    {
        /// <summary>The client's ServerErrorType order: NotfoundAccount, ServerError, ForceUpdate, Maintenance.</summary>
        const int ErrorNotfoundAccount = 0;
        /// <summary>A session whose connection is gone waits this long for a CONSUME (the client gives up after 60 s).</summary>
        const double DetachedSeconds = 60;

        internal readonly object Sync = new object();
        readonly GameData data;
        readonly Random random = new Random();
        readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        readonly List<Connection> connections = new List<Connection>();
        readonly HashSet<string> issuedReceipts = new HashSet<string>();
        AccountStore accounts;
        TcpListener listener;
        VoiceServer voice;
        Timer timer;

        /// <param name="gameDataFile">The game data; by default gamedata.json beside the program.</param>
        public GameServer(string gameDataFile = null)
        {
            GameDataFile = Path.GetFullPath(gameDataFile ?? Path.Combine(AppContext.BaseDirectory, "gamedata.json"));
            data = new GameData(GameDataFile);
            LastVersion = (float)data.Root["lastVersion"];
            BotWaitSeconds = (double)data.Match["botWaitSeconds"];
        }

        public string GameDataFile { get; }
        /// <summary>The game port (the one chosen when Start was given 0).</summary>
        public int Port { get; private set; }
        /// <summary>The HTTP port of the voice clips (voiceLink); 0 before Start picks a free one.</summary>
        public int VoicePort { get; set; }
        /// <summary>Sent as lastVersion in LOGED_IN; above the app's version it opens the client's update window.</summary>
        public float LastVersion { get; set; }
        /// <summary>How long MATCH waits for a second player before a bot answers.</summary>
        public double BotWaitSeconds { get; set; }
        /// <summary>Writes one line per received frame; replace it to silence or capture the log.</summary>
        public Action<string> Logger { get; set; } = Console.WriteLine;

        public void Start(int port, string accountsFile)
        {
            accounts = new AccountStore(accountsFile);
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            voice = new VoiceServer(this, VoicePort);
            VoicePort = voice.Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer accept" }.Start();
            timer = new Timer(_ => { lock (Sync) try { Tick(); } catch (Exception e) { Log("tick failed: " + e); } }, null, 200, 200);
            Log($"game server on 127.0.0.1:{Port}, voice clips on {voice.BaseUrl}, accounts in {Path.GetFullPath(accountsFile)}");
        }

        public void Stop()
        {
            timer?.Dispose();
            try { listener?.Stop(); } catch (SocketException) { }
            voice?.Stop();
            lock (Sync)
                foreach (var c in connections.ToList())
                    c.Close();
        }

        /// <summary>Marks a receipt as issued by the billing stand-in, so one PURCHASE with it is accepted.</summary>
        public void AddIssuedReceipt(string receipt)
        {
            lock (Sync)
                issuedReceipts.Add(receipt);
        }

        internal void Log(string line) => Logger?.Invoke(line);

        void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                var connection = new Connection(this, client);
                lock (Sync)
                    connections.Add(connection);
                new Thread(connection.Run) { IsBackground = true, Name = "GameServer #" + connection.Number }.Start();
            }
        }

        /// <summary>A group from the client: ack it (id other than -1), drop one seen before, handle its frames in order.</summary>
        internal void OnGroup(Connection connection, int id, List<Frame> frames)
        {
            if (id != -1)
            {
                connection.SendUnacked(new Frame("DELIVER", null).Set("packetId", id));
                if (id != -2 && !connection.SeenGroups.Add(id))
                {
                    Log($"#{connection.Number} group {id} again: dropped");
                    return;
                }
            }
            foreach (var frame in frames)
            {
                Log($"#{connection.Number} {connection.Session?.Account.Id.ToString() ?? "-"} {frame}");
                try { Dispatch(connection, frame); }
                catch (Exception e) { Log($"#{connection.Number} {frame} failed: {e}"); }
            }
        }

        void Dispatch(Connection connection, Frame frame)
        {
            if (frame.PacketType == "DELIVER")
            {
                connection.Session?.OnDeliver(frame.GetInt("packetId"));
                return;
            }
            if (frame.PacketType == "ACTION" && frame.Body == "LOGIN")
            {
                Login(connection, frame);
                return;
            }
            if (frame.PacketType == "ACTION" && frame.Body == "CONSUME")
            {
                Consume(connection, frame);
                return;
            }
            var session = connection.Session;
            if (session == null || session.Ended)
                return;
            switch (frame.PacketType)
            {
                case "Request": HandleRequest(session, frame); break;
                case "ACTION": HandleAction(session, frame); break;
                case "MATCH_ACTION": OnMatchAction(session, frame); break;
                case null when frame.Body == "DISCONNECT": EndSession(session, "client disconnect"); break;
            }
        }

        void Login(Connection connection, Frame frame)
        {
            string token = frame.Get("loginToken", "NO_TOKEN");
            bool first = token == "NO_TOKEN";
            var account = first ? accounts.Create(data) : accounts.ByToken(token);
            if (account == null)
            {
                connection.SendUnacked(Frame.Action("ON_SERVER_ERROR").Set("errorCode", ErrorNotfoundAccount));
                return;
            }
            if (connection.Session != null)
                EndSession(connection.Session, "login on its connection", false);
            foreach (var old in sessions.Values.Where(s => s.Account == account).ToList())
                EndSession(old, "logged in again", true);

            if (first)
            {
                account.GoogleExists = frame.GetBool("googleAccount.exist");
                account.GoogleAccount = frame.Get("googleAccount.data");
                account.GameCenterExists = frame.GetBool("gameCenterAccount.exist");
                account.GameCenterAccount = frame.Get("gameCenterAccount.data");
            }
            else
            {
                account.LastLoginAt = account.LoginAt;
                account.LoginAt = DateTime.Now;
            }
            account.Platform = frame.Get("platform", account.Platform);
            foreach (var key in new[] { "deviceModel", "deviceName", "deviceUniqueIdentifier", "version", "systemLanguage" })
                if (frame.Get(key) != null)
                    account.Device[key] = frame.Get(key);

            var session = new Session(account, connection);
            sessions[session.ConnectionId] = session;
            session.Send(LoggedIn(session, first));
            account.CupAtLastLogin = account.Cup;
            accounts.Save();
            DeliverWaitingMatchRequests(session);
        }

        /// <summary>LOGED_IN: every field GameNetwork.OnLoginToServer reads, with the type it parses.</summary>
        Frame LoggedIn(Session session, bool first)
        {
            var a = session.Account;
            var now = DateTime.Now;
            var f = Frame.Action("LOGED_IN")
                .Set("IsFirstLogin", first)
                .Set("loginToken", a.Token)
                .Set("connectionId", session.ConnectionId)
                .Set("Nickname", a.Nickname)
                .Set("Region", a.Region)
                .Set("Email", a.Email)
                .Set("Avatar", a.Avatar)
                .Set("MyCoins", a.Coins)
                .Set("MyGems", a.Gems)
                .Set("UniqId", a.UniqId)
                .Set("ArmorLevel", a.ArmorLevel)
                .Set("DefenceLevel", a.DefenceLevel)
                .Set("OutwardsLevel", a.OutwardsLevel)
                .Set("lastVersion", LastVersion)
                .Set("MyLevel", a.Level)
                .Set("MyExperience", a.Experience)
                .Set("Cup", a.Cup)
                .Set("DeltaChange", a.Cup - a.CupAtLastLogin)
                .Set("Id", a.Id)
                .Set("TurnTime", (float)data.Match["turnTime"])
                .Set("inviteLink", voice.BaseUrl + "invite")
                .Set("voiceLink", voice.BaseUrl)
                // "yyyy-MM-dd HH:mm:ss" parses in any culture and is not turned into a JSON date.
                .Set("LoginDateTime", a.LoginAt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture))
                .Set("LastLoginDateTime", a.LastLoginAt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture))
                .Set("LoginTimestamp", TimeSpan.FromSeconds(Math.Floor((DateTime.UtcNow - DateTime.UnixEpoch).TotalSeconds)).ToString("c"))
                .Set("clientIpUrlWebsite", "NONE")
                .Set("GamePrefs", new JArray(a.Prefs.Select(p => new JObject { ["key"] = p.Key, ["value"] = p.Value })))
                .Set("GameTimers", new JArray(a.Timers.Select(t => new JObject
                {
                    ["key"] = t.Key,
                    ["time"] = t.Value.Time,
                    ["elapseTime"] = Math.Max(0, (now - t.Value.SetAt).TotalSeconds),
                })))
                .Set("Leagues", data.LeaguesJson())
                .Set("Messages", new JArray(a.Messages.Select(m => m.ToJson())))
                .Set("FriendList", new JArray(a.Friends))
                .Set("FriendRequestList", new JArray(a.FriendRequests))
                .Set("LeaderboardLeagues", data.LeaderboardLeaguesJson())
                .Set("StoreData", data.StoreJson())
                .Set("googleAccount.exist", a.GoogleExists && a.GoogleAccount != null)
                .Set("gameCenterAccount.exist", a.GameCenterExists && a.GameCenterAccount != null)
                .Set("RemoteParams", data.RemoteParams());
            if (a.GoogleExists && a.GoogleAccount != null)
                f.Set("googleAccount.data", a.GoogleAccount);
            if (a.GameCenterExists && a.GameCenterAccount != null)
                f.Set("gameCenterAccount.data", a.GameCenterAccount);
            return f;
        }

        /// <summary>A reconnect: re-attach the session to this connection and send again what was not acked.</summary>
        void Consume(Connection connection, Frame frame)
        {
            string id = frame.Get("connectionId", "");
            if (!sessions.TryGetValue(id, out var session) || session.Ended)
            {
                connection.SendUnacked(Frame.Action("DISCONNECT"));
                return;
            }
            var old = session.Connection;
            connection.SendUnacked(Frame.Action("CONSUME").Set("connectionId", id));
            session.Attach(connection);
            if (old != null && old != connection)
                old.Close();
        }

        internal void OnConnectionClosed(Connection connection)
        {
            connections.Remove(connection);
            var session = connection.Session;
            if (session == null || session.Ended || session.Connection != connection)
                return;
            session.Connection = null;
            session.DetachedAt = DateTime.UtcNow;
            Log($"#{connection.Number} {session.Account.Id} connection lost; waiting {DetachedSeconds} s for CONSUME");
            var other = session.Room?.Other(session);
            if (other != null)
                other.Send(new Frame("MATCH_ACTION", "OPPONENT_LOW_CONNECTION").Set("sessionId", session.Room.Id));
        }

        void EndSession(Session session, string reason, bool closeConnection = true)
        {
            if (session.Ended)
                return;
            Log($"{session.Account.Id} session ended: {reason}");
            LeaveMatchmaking(session);
            session.Ended = true;
            sessions.Remove(session.ConnectionId);
            if (closeConnection)
                session.Connection?.Close();
        }

        void Tick()
        {
            var now = DateTime.UtcNow;
            foreach (var s in sessions.Values.Where(s => s.Connection == null && (now - s.DetachedAt).TotalSeconds > DetachedSeconds).ToList())
                EndSession(s, "no reconnect");
            MatchmakingTick(now);
        }

        Session OnlineSession(long accountId) => sessions.Values.FirstOrDefault(s => s.Account.Id == accountId && !s.Ended);

        T Pick<T>(IList<T> list, T fallback) => list.Count == 0 ? fallback : list[random.Next(list.Count)];
    }
}
