// Stand-in for the game server: matchmaking (two players of one league, else a bot), requested matches between friends, and the match relay.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>Who sits on the other side, as MATCH_FINDED tells it.</summary>
    class Opponent
    {
        public long Id;
        public string Nickname, Region, Tank;
        public int Avatar, Level, Cup, DefenceLevel;
    }

    /// <summary>A bot opponent (the client's own TankAi plays it); kept so its profile can be asked for.</summary>
    sealed class Bot : Opponent
    {
        public string Platform;
        public long Coins;
        public int TotalPlay, TotalWon;
    }

    sealed class Waiting
    {
        public Session Session;
        public string MatchType, League, Tank;
        public DateTime Since;
    }

    /// <summary>A match: index 0 sits Left, 1 Right; a null player is the bot.</summary>
    sealed class Room
    {
        public readonly string Id = Guid.NewGuid().ToString();
        public string League;
        public readonly Session[] Players = new Session[2];
        public Bot Bot;
        public bool RoundOver;
        public readonly bool[] WantsRematch = new bool[2];

        public int IndexOf(Session s) => Players[0] == s ? 0 : 1;
        public Session Other(Session s) => Players[1 - IndexOf(s)];
        public static string Position(int i) => i == 0 ? "Left" : "Right";
    }

    /// <summary>A friend's match request: sent, then accepted, then made when both sides send MAKE_REQUESTED_MATCH.</summary>
    sealed class Invite
    {
        public Account From, To;
        public string League;
        public bool Accepted;
        public DateTime Since;
        public readonly Dictionary<long, string> Tanks = new Dictionary<long, string>();

        public bool Involves(Account a) => From == a || To == a;
        public Account OtherThan(Account a) => From == a ? To : From;
    }

    public sealed partial class GameServer
    {
        readonly List<Waiting> queue = new List<Waiting>();
        readonly List<Invite> invites = new List<Invite>();
        readonly Dictionary<long, Bot> bots = new Dictionary<long, Bot>();
        long nextBotId = 1_000_000_001;

        void FindMatch(Session s, Frame f)
        {
            LeaveQueue(s);
            LeaveRoom(s);
            var w = new Waiting
            {
                Session = s,
                MatchType = f.Get("matchType", ""),
                League = f.Get("leagueName", ""),
                Tank = Tank(f.Get("tankData")),
                Since = DateTime.UtcNow,
            };
            var partner = queue.FirstOrDefault(x => x.MatchType == w.MatchType && x.League == w.League && x.Session.Account != s.Account);
            if (partner == null)
            {
                queue.Add(w);
                return;
            }
            queue.Remove(partner);
            StartRoom(w.League, partner.Session, partner.Tank, s, w.Tank);
        }

        void MatchmakingTick(DateTime now)
        {
            foreach (var w in queue.Where(w => (now - w.Since).TotalSeconds >= BotWaitSeconds).ToList())
            {
                queue.Remove(w);
                StartBotRoom(w);
            }
            double requestWait = (double)data.Match["requestWaitSeconds"];
            foreach (var i in invites.Where(i => (now - i.Since).TotalSeconds >= (i.Accepted ? requestWait : 10 * requestWait)).ToList())
            {
                invites.Remove(i);
                foreach (var waiting in i.Tanks.Keys)
                    OnlineSession(waiting)?.Send(InviteFrame("MATCH_REQUEST_REJECTED", i.OtherThan(accounts.ById(waiting)), i.League));
            }
        }

        void StartRoom(string league, Session a, string tankA, Session b, string tankB)
        {
            var room = new Room { League = league };
            int ia = random.Next(2);
            room.Players[ia] = a;
            room.Players[1 - ia] = b;
            a.Room = b.Room = room;
            var common = CommonValues();
            a.Send(MatchFound(room, ia, common, Of(b.Account, tankB)));
            b.Send(MatchFound(room, 1 - ia, common, Of(a.Account, tankA)));
            Log($"match {room.Id}: {a.Account.Id} vs {b.Account.Id} in {league}");
        }

        void StartBotRoom(Waiting w)
        {
            var a = w.Session.Account;
            var room = new Room { League = w.League, Bot = MakeBot(a, w.Tank) };
            int me = random.Next(2);
            room.Players[me] = w.Session;
            w.Session.Room = room;
            w.Session.Send(MatchFound(room, me, CommonValues(), room.Bot));
            Log($"match {room.Id}: {a.Id} vs bot {room.Bot.Id} ({room.Bot.Nickname}) in {w.League}");
        }

        Bot MakeBot(Account a, string playerTank)
        {
            var b = data.Bot;
            int levelSpread = (int)b["levelSpread"], cupSpread = (int)b["cupSpread"];
            var tankIds = b["tankIds"].Select(t => (int)t).ToList();
            int tankId = Pick(tankIds, (int?)JObject.Parse(playerTank)["id"] ?? 0);
            int level = Math.Max(1, a.Level + random.Next(-levelSpread, levelSpread + 1));
            int played = level * 6 + random.Next(10);
            var bot = new Bot
            {
                Id = nextBotId++,
                Nickname = Pick(b["names"].Select(t => (string)t).ToList(), "Bot"),
                Avatar = Pick(b["avatars"].Select(t => (int)t).ToList(), a.Avatar),
                Region = Pick(b["regions"].Select(t => (string)t).ToList(), a.Region),
                Tank = new JObject { ["id"] = tankId, ["theme"] = 0, ["upgrade"] = 2 }.ToString(Formatting.None),
                Level = level,
                Cup = Math.Max(0, a.Cup + random.Next(-cupSpread, cupSpread + 1)),
                DefenceLevel = a.DefenceLevel,
                Platform = a.Platform,
                Coins = a.Coins / 2 + random.Next((int)Math.Min(int.MaxValue, Math.Max(1, a.Coins))),
                TotalPlay = played,
                TotalWon = played / 2 + random.Next(-played / 4, played / 4 + 1),
            };
            bots[bot.Id] = bot;
            foreach (var old in bots.Keys.Where(id => id < bot.Id - 200).ToList())
                bots.Remove(old);
            return bot;
        }

        static Opponent Of(Account a, string tank) => new Opponent
        {
            Id = a.Id,
            Nickname = a.Nickname,
            Region = a.Region,
            Tank = tank,
            Avatar = a.Avatar,
            Level = a.Level,
            Cup = a.Cup,
            DefenceLevel = a.DefenceLevel,
        };

        /// <summary>The values both sides of a match share: level, seed, distance, first turn, bank.</summary>
        Frame CommonValues()
        {
            var m = data.Match;
            var levels = m["levels"].Select(t => (string)t).ToList();
            double min = (double)m["startDistance"][0], max = (double)m["startDistance"][1];
            return new Frame()
                .Set("levelName", Pick(levels, "level_OldDesert"))
                .Set("rndSeed", random.Next(1000))
                .Set("startDistance", Math.Round(min + random.NextDouble() * (max - min), 2))
                .Set("firstTurn", Room.Position(random.Next(2)))
                .Set("existBank", random.NextDouble() < (double)m["bankChance"]);
        }

        Frame MatchFound(Room room, int index, Frame common, Opponent o)
        {
            var m = data.Match;
            var f = new Frame("MATCH_ACTION", "MATCH_FINDED")
                .Set("sessionId", room.Id)
                .Set("match.turns", (int)m["turns"])
                .Set("match.fastTurns", (int)m["fastTurns"])
                .Set("match.turnTime", (float)m["turnTime"])
                .Set("match.fastTurnTime", (float)m["fastTurnTime"])
                .Set("isBot", room.Bot != null)
                .Set("opponent_nickName", o.Nickname)
                .Set("opponent_tank", o.Tank)
                .Set("opponent_avatar", o.Avatar)
                .Set("opponent_level", o.Level)
                .Set("opponent_id", o.Id)
                .Set("opponent_region", o.Region)
                .Set("opponent_cup", o.Cup)
                .Set("opponent_defenceLevel", o.DefenceLevel)
                .Set("owner_defenceLevel", room.Players[index].Account.DefenceLevel)
                .Set("mySessionPosition", Room.Position(index));
            foreach (var kv in common.Values)
                f.Values[kv.Key] = kv.Value;
            return f;
        }

        /// <summary>A frame inside a match: the server keeps score and rematches, and passes every other frame to the other player.</summary>
        void OnMatchAction(Session s, Frame f)
        {
            var room = s.Room;
            if (room == null || f.Get("sessionId") != room.Id)
                return;
            switch (f.Body)
            {
                case "MATCH_GAME_FINISH": FinishRound(room, f.Get("winnerPosition")); break;
                case "RE_MATCH": Rematch(room, room.IndexOf(s)); break;
                case "MATCH_LEAVE":
                case "MATCH_END": LeaveRoom(s); break;
                default: room.Other(s)?.Send(f); break;
            }
        }

        /// <summary>The first result of a round counts: cups and play counts for each player in the room.</summary>
        void FinishRound(Room room, string winner)
        {
            if (room.RoundOver)
                return;
            room.RoundOver = true;
            room.WantsRematch[0] = room.WantsRematch[1] = false;
            var league = data.League(room.League);
            int bonus = league == null ? 0 : (int)league["bonusCup"];
            int cupWin = (int)data.Match["cupWin"], cupLose = (int)data.Match["cupLose"];
            bool decided = winner == "Left" || winner == "Right";
            for (int i = 0; i < 2; i++)
            {
                var p = room.Players[i];
                if (p == null)
                    continue;
                var a = p.Account;
                bool won = winner == Room.Position(i);
                int earn = won ? cupWin + bonus : decided ? -Math.Min(cupLose, a.Cup) : 0;
                a.Cup += earn;
                a.TotalCup += Math.Max(0, earn);
                a.TotalPlay++;
                if (won)
                    a.TotalWon++;
                else if (decided)
                    a.TotalLose++;
                p.Send(Frame.Action("ON_EARN_CUP").Set("cup", a.Cup).Set("earn", earn));
            }
            accounts.Save();
        }

        /// <summary>RE_MATCH after a round: a bot agrees at once; a person is asked (REMATCH_REQUEST) until both want it.</summary>
        void Rematch(Room room, int index)
        {
            if (!room.RoundOver)
                return;
            room.WantsRematch[index] = true;
            if (room.Bot == null && !room.WantsRematch[1 - index])
            {
                room.Players[1 - index]?.Send(new Frame("MATCH_ACTION", "REMATCH_REQUEST").Set("sessionId", room.Id));
                return;
            }
            room.RoundOver = false;
            room.WantsRematch[0] = room.WantsRematch[1] = false;
            var common = CommonValues();
            foreach (var p in room.Players.Where(p => p != null))
                p.Send(new Frame("MATCH_ACTION", "RE_MATCHED").Set("sessionId", room.Id)
                    .Set("startDistance", common.Get("startDistance")).Set("firstTurn", common.Get("firstTurn")));
        }

        void LeaveRoom(Session s)
        {
            var room = s.Room;
            if (room == null)
                return;
            s.Room = null;
            var other = room.Other(s);
            if (other != null && other.Room == room)
            {
                other.Room = null;
                other.Send(new Frame("MATCH_ACTION", "LEAVE_OPPONENT").Set("sessionId", room.Id));
            }
        }

        void LeaveQueue(Session s) => queue.RemoveAll(w => w.Session == s);

        /// <summary>A session going away: out of the queue, out of its match, and its match requests are turned down.</summary>
        void LeaveMatchmaking(Session s)
        {
            LeaveQueue(s);
            LeaveRoom(s);
            foreach (var i in invites.Where(i => i.Involves(s.Account)).ToList())
            {
                invites.Remove(i);
                OnlineSession(i.OtherThan(s.Account).Id)?.Send(InviteFrame("MATCH_REQUEST_REJECTED", s.Account, i.League));
            }
        }

        void MatchRequest(Session s, long id, string league)
        {
            var to = accounts.ById(id);
            if (to == null || to == s.Account)
                return;
            invites.RemoveAll(i => i.From == s.Account && i.To == to);
            invites.Add(new Invite { From = s.Account, To = to, League = league, Since = DateTime.UtcNow });
            OnlineSession(id)?.Send(InviteFrame("MATCH_REQUEST", s.Account, league));
        }

        /// <summary>At login: the match requests sent to this account while it was away, from players still online.</summary>
        void DeliverWaitingMatchRequests(Session s)
        {
            foreach (var i in invites.Where(i => i.To == s.Account && !i.Accepted && OnlineSession(i.From.Id) != null))
                s.Send(InviteFrame("MATCH_REQUEST", i.From, i.League));
        }

        void AcceptMatchRequest(Session s, long id)
        {
            var invite = invites.FirstOrDefault(i => i.From.Id == id && i.To == s.Account && !i.Accepted);
            var from = OnlineSession(id);
            if (invite == null || from == null)
            {
                if (invite != null)
                    invites.Remove(invite);
                var other = accounts.ById(id);
                if (other != null)
                    s.Send(InviteFrame("MATCH_REQUEST_REJECTED", other, invite?.League));
                return;
            }
            invite.Accepted = true;
            invite.Since = DateTime.UtcNow;
            from.Send(InviteFrame("MATCH_REQUEST_ACCEPTED", s.Account, invite.League));
        }

        void RejectMatchRequest(Session s, long id)
        {
            foreach (var i in invites.Where(i => i.Involves(s.Account) && i.OtherThan(s.Account).Id == id).ToList())
            {
                invites.Remove(i);
                OnlineSession(id)?.Send(InviteFrame("MATCH_REQUEST_REJECTED", s.Account, i.League));
            }
        }

        void MakeRequestedMatch(Session s, string tankData)
        {
            var invite = invites.FirstOrDefault(i => i.Accepted && i.Involves(s.Account));
            if (invite == null)
            {
                s.Send(InviteFrame("MATCH_REQUEST_REJECTED", s.Account, null));
                return;
            }
            LeaveQueue(s);
            LeaveRoom(s);
            invite.Tanks[s.Account.Id] = Tank(tankData);
            var from = OnlineSession(invite.From.Id);
            var to = OnlineSession(invite.To.Id);
            if (from != null && to != null && invite.Tanks.Count == 2)
            {
                invites.Remove(invite);
                StartRoom(invite.League, from, invite.Tanks[invite.From.Id], to, invite.Tanks[invite.To.Id]);
            }
        }

        /// <summary>The fields RequestMatchData(DataFrame) reads, about the account named.</summary>
        Frame InviteFrame(string body, Account about, string league) => Frame.Action(body)
            .Set("coins", about.Coins)
            .Set("accountId", about.Id)
            .Set("isOnline", OnlineSession(about.Id) != null)
            .Set("leagueName", league ?? "")
            .Set("nickname", about.Nickname)
            .Set("avatar", about.Avatar)
            .Set("region", about.Region)
            .Set("level", about.Level);

        /// <summary>A tank as {"id","theme","upgrade"} in compact JSON; the default tank when the text is not one.</summary>
        static string Tank(string json)
        {
            var jo = ParseObject(json);
            return jo != null && jo["id"] != null
                ? new JObject { ["id"] = jo["id"], ["theme"] = jo["theme"] ?? 0, ["upgrade"] = jo["upgrade"] ?? 0 }.ToString(Formatting.None)
                : new JObject { ["id"] = 0, ["theme"] = 0, ["upgrade"] = 0 }.ToString(Formatting.None);
        }
    }
}
