// Stand-in for the game server: account updates, requests (profile, leaderboards, linked accounts, purchase), friends and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public sealed partial class GameServer
    {
        const int MessageFriendRequest = 0, MessageFriendAccept = 3, MessageGift = 4;
        const int GiftCoin = 0;
        const int MaxMessages = 100;

        void HandleAction(Session session, Frame f)
        {
            var a = session.Account;
            long value = f.GetLong("value");
            switch (f.Body)
            {
                case "EARN_GEMS": a.Gems += Math.Max(0, value); break;
                case "EARN_COINS": a.Coins += Math.Max(0, value); break;
                case "USE_GEMS": a.Gems = Math.Max(0, a.Gems - Math.Max(0, value)); break;
                case "USE_COINS": a.Coins = Math.Max(0, a.Coins - Math.Max(0, value)); break;
                case "LEVEL_EXPERIENCE":
                    a.Level = f.GetInt("level", a.Level);
                    a.Experience = f.GetInt("exp", a.Experience);
                    break;
                case "EARN_OUTWARDS": a.OutwardsLevel += (int)value; break;
                case "EARN_DEFENCE": a.DefenceLevel += (int)value; break;
                case "EARN_ARMOR": a.ArmorLevel += (int)value; break;
                case "UNLOCK_ACHIVMENT":
                    int achievement = f.GetInt("achivmentId");
                    if (!a.Achievements.Contains(achievement))
                        a.Achievements.Add(achievement);
                    break;
                case "PREFS_UPDATE":
                    if (f.Get("key") != null)
                        a.Prefs[f.Get("key")] = f.Get("value", "");
                    break;
                case "ADD_OR_UPDATE_TIMER":
                    if (f.Get("key") != null)
                        a.Timers[f.Get("key")] = new TimerRecord { Time = f.GetDouble("time"), SetAt = DateTime.Now };
                    break;
                case "CHANGE_NIKENAME":
                    if (!string.IsNullOrWhiteSpace(f.Other))
                        a.Nickname = f.Other;
                    break;
                case "CHANGE_EMAIL": a.Email = f.Other ?? ""; break;
                case "CHANGE_AVATAR":
                    if (int.TryParse(f.Other, out int avatar))
                        a.Avatar = avatar;
                    break;
                case "CHANGE_PROFILE_TANK":
                    if (ParseObject(f.Other) != null)
                        a.TankData = ParseObject(f.Other).ToString(Formatting.None);
                    break;
                case "SET_GOOGLE_ACCOUNT": a.GoogleExists = true; a.GoogleAccount = f.Get("data"); break;
                case "REMOVE_GOOGLE_ACCOUNT": a.GoogleExists = false; break;
                case "SET_GAMECENTER_ACCOUNT": a.GameCenterExists = true; a.GameCenterAccount = f.Get("data"); break;
                case "REMOVE_GAMECENTER_ACCOUNT": a.GameCenterExists = false; break;
                case "CLIENT_INFO":
                case "FIREBASE_ID":
                    foreach (var kv in f.Values)
                        a.Device[kv.Key] = kv.Value;
                    break;
                case "IP_INFO":
                    string country = (string)ParseObject(f.Get("data"))?["countryCode"];
                    if (!string.IsNullOrEmpty(country))
                        a.Region = country;
                    break;
                case "SET_MOD":
                    a.ModStatus = f.Get("status", a.ModStatus);
                    // Back in a menu: the player left the matchmaking scene, so stop looking for an opponent.
                    if (a.ModStatus == "Menu")
                        LeaveQueue(session);
                    break;
                case "OnApplicationPause": return;
                case "OnApplicationQuit": LeaveMatchmaking(session); return;
                case "MESSAGE_READ":
                    foreach (var m in a.Messages.Where(m => m.IdNum.ToString() == f.Get("id")))
                        m.Read = true;
                    break;
                case "FRIEND_REQUEST": FriendRequest(a, f.GetLong("accountId")); break;
                case "FRIEND_ACCEPT": FriendAccept(a, f.GetLong("accountId")); break;
                case "FRIEND_REJECT": FriendReject(a, f.GetLong("accountId")); break;
                case "FRIEND_REMOVE": FriendRemove(a, f.GetLong("accountId")); break;
                case "SEND_GIFT": SendGift(a, f.GetLong("accountId")); break;
                case "MATCH": FindMatch(session, f); return;
                case "MATCH_REQUEST": MatchRequest(session, f.GetLong("accountId"), f.Get("leagueName")); return;
                case "ACCEPT_MATCH_REQUEST": AcceptMatchRequest(session, f.GetLong("accountId")); return;
                case "REJECT_MATCH_REQUEST": RejectMatchRequest(session, f.GetLong("accountId")); return;
                case "MAKE_REQUESTED_MATCH": MakeRequestedMatch(session, f.Get("tankData")); return;
                default: return;
            }
            accounts.Save();
        }

        void HandleRequest(Session session, Frame f)
        {
            var a = session.Account;
            var r = new Frame("ResponseRequest", f.Body) { Other = f.Other };
            switch (f.Body)
            {
                case "PingPong": r.Set("serverTime", DateTime.UtcNow.Ticks); break;
                case "GetAccountProfile": Profile(r, a, f.GetLong("accountId"), f.GetBool("isBot")); break;
                case "GetGlobalLeaderboard": Leaderboard(r, a, accounts.All, "global"); break;
                case "GetLocalLeaderboard": Leaderboard(r, a, accounts.All.Where(x => x.Region == a.Region), "local"); break;
                case "GetFriendsLeaderboard": Leaderboard(r, a, accounts.All.Where(x => x.Id == a.Id || a.Friends.Contains(x.Id)), "friends"); break;
                case "GetLeagueLeaderboard":
                    var league = data.LeaderboardLeague(a.Cup);
                    int min = (int)league["minCup"], max = (int)league["maxCup"];
                    Leaderboard(r, a, accounts.All.Where(x => x.Cup >= min && x.Cup <= max), "league");
                    var now = DateTime.Now;
                    // Seasons run Monday to Monday.
                    int days = ((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7;
                    var seasonEnd = now.Date.AddDays(days == 0 ? 7 : days);
                    r.Set("leagueOrder", (int)league["leagueOrder"])
                        .Set("name", (string)league["name"])
                        .Set("remainTime", (long)(seasonEnd - now).TotalSeconds);
                    break;
                case "GETGAMEACCOUNT_GOOGLE_ACCOUNT": LinkedAccount(r, a, f.Get("data"), x => x.GoogleExists ? x.GoogleAccount : null); break;
                case "GETGAMEACCOUNT_GAMECENTER_ACCOUNT": LinkedAccount(r, a, f.Get("data"), x => x.GameCenterExists ? x.GameCenterAccount : null); break;
                // Only a receipt the billing stand-in issued (see AddIssuedReceipt) is good, and only once.
                case "PURCHASE": r.Set("status", issuedReceipts.Remove(f.Get("receipt") ?? "")); break;
                default: r.Set("error", "unknown request " + f.Body); break;
            }
            session.Send(r);
        }

        void Profile(Frame r, Account me, long id, bool isBot)
        {
            var a = isBot ? null : accounts.ById(id);
            if (a != null)
            {
                var online = OnlineSession(a.Id);
                var tankData = a.TankData ?? new JObject { ["id"] = 0, ["theme"] = 0, ["upgrade"] = 0 }.ToString(Formatting.None);
                r.Set("accountId", a.Id).Set("nikename", a.Nickname).Set("platform", a.Platform)
                    .Set("modeStatus", online != null ? a.ModStatus : "Offline").Set("region", a.Region)
                    .Set("coins", a.Coins).Set("gems", a.Gems).Set("avatar", a.Avatar).Set("level", a.Level)
                    .Set("experience", a.Experience).Set("totalCup", a.TotalCup).Set("cup", a.Cup)
                    .Set("isOnline", online != null).Set("totalPlay", a.TotalPlay).Set("totalWon", a.TotalWon)
                    .Set("totalLose", a.TotalLose).Set("canRequestMatch", online != null && a.Id != me.Id)
                    .Set("tankData", tankData).Set("achivments", new JArray(a.Achievements))
                    .Set("hasGameRequest", invites.Any(i => i.Involves(a) && i.Involves(me)));
            }
            else if (bots.TryGetValue(id, out var bot))
            {
                r.Set("accountId", bot.Id).Set("nikename", bot.Nickname).Set("platform", bot.Platform)
                    .Set("modeStatus", "Game").Set("region", bot.Region).Set("coins", bot.Coins).Set("gems", 0)
                    .Set("avatar", bot.Avatar).Set("level", bot.Level).Set("experience", 0)
                    .Set("totalCup", bot.Cup).Set("cup", bot.Cup).Set("isOnline", true)
                    .Set("totalPlay", bot.TotalPlay).Set("totalWon", bot.TotalWon).Set("totalLose", bot.TotalPlay - bot.TotalWon)
                    .Set("canRequestMatch", false).Set("tankData", bot.Tank).Set("achivments", "[]").Set("hasGameRequest", false);
            }
            else
            {
                // No such account: an empty profile, so the client's ProfileInfo still finds every field.
                r.Set("error", "no account " + id).Set("accountId", id).Set("nikename", "").Set("platform", "None")
                    .Set("modeStatus", "Offline").Set("region", "").Set("coins", 0).Set("gems", 0).Set("avatar", 0)
                    .Set("level", 0).Set("experience", 0).Set("totalCup", 0).Set("cup", 0).Set("isOnline", false)
                    .Set("totalPlay", 0).Set("totalWon", 0).Set("totalLose", 0).Set("canRequestMatch", false)
                    .Set("tankData", "{}").Set("achivments", "[]").Set("hasGameRequest", false);
            }
        }

        /// <summary>Rows ranked by cups (then level): ListData is the top 100, MyData the caller's own row; type is always read.</summary>
        void Leaderboard(Frame r, Account me, IEnumerable<Account> set, string type)
        {
            r.Set("type", type);
            var ranked = set.OrderByDescending(x => x.Cup).ThenByDescending(x => x.Level).ThenBy(x => x.Id).ToList();
            r.Set("ListData", new JArray(ranked.Take(100).Select((x, i) => Row(x, i + 1))));
            int mine = ranked.FindIndex(x => x.Id == me.Id);
            if (mine >= 0)
                r.Set("MyData", Row(me, mine + 1));
        }

        JObject Row(Account x, int rank) => new JObject
        {
            ["accountId"] = x.Id,
            ["rank"] = rank,
            ["nikename"] = x.Nickname,
            ["avatar"] = x.Avatar,
            ["level"] = x.Level,
            ["coins"] = x.Coins,
            ["cup"] = x.Cup,
            ["isOnline"] = OnlineSession(x.Id) != null,
            ["region"] = x.Region,
        };

        /// <summary>The account (other than the caller's) linked to the same sign-in user id.</summary>
        void LinkedAccount(Frame r, Account me, string data, Func<Account, string> linked)
        {
            string user = (string)ParseObject(data)?["userId"];
            var found = string.IsNullOrEmpty(user) ? null : accounts.All.FirstOrDefault(x =>
                x.Id != me.Id && (string)ParseObject(linked(x))?["userId"] == user);
            r.Set("exist", found != null);
            if (found != null)
                r.Set("loginToken", found.Token).Set("nickName", found.Nickname).Set("level", found.Level).Set("region", found.Region);
        }

        void FriendRequest(Account a, long id)
        {
            var to = accounts.ById(id);
            if (to == null || to == a || a.Friends.Contains(id))
                return;
            if (!a.FriendRequests.Contains(id))
                a.FriendRequests.Add(id);
            if (!to.Messages.Any(m => m.Type == MessageFriendRequest && m.AccountId == a.Id && !m.Read))
                AddMessage(to, a, MessageFriendRequest, "Friend Request", "Wants to be your friend!");
        }

        void FriendAccept(Account a, long id)
        {
            var from = accounts.ById(id);
            if (from == null || from == a)
                return;
            if (!a.Friends.Contains(id))
                a.Friends.Add(id);
            if (!from.Friends.Contains(a.Id))
                from.Friends.Add(a.Id);
            from.FriendRequests.Remove(a.Id);
            a.FriendRequests.Remove(id);
            MarkRequestsRead(a, id);
            OnlineSession(id)?.Send(Frame.Action("ADDED_NEW_FRIEND").Set("accountId", a.Id));
            AddMessage(from, a, MessageFriendAccept, "Request Accept", "Accepted your friend request!");
        }

        void FriendReject(Account a, long id)
        {
            accounts.ById(id)?.FriendRequests.Remove(a.Id);
            MarkRequestsRead(a, id);
        }

        void FriendRemove(Account a, long id)
        {
            a.Friends.Remove(id);
            var other = accounts.ById(id);
            if (other != null && other.Friends.Remove(a.Id))
                OnlineSession(id)?.Send(Frame.Action("REMOVE_FRIEND").Set("accountId", a.Id));
        }

        void SendGift(Account a, long id)
        {
            var to = accounts.ById(id);
            if (to != null && to != a)
                AddMessage(to, a, MessageGift, "New Gift", "Sent you a gift", GiftCoin, (string)data.Root["giftCoins"]);
        }

        static void MarkRequestsRead(Account a, long from)
        {
            foreach (var m in a.Messages.Where(m => m.Type == MessageFriendRequest && m.AccountId == from))
                m.Read = true;
        }

        /// <summary>Stores a message for the next LOGED_IN and, if its owner is online, sends it now as NEW_MESSAGE.</summary>
        void AddMessage(Account to, Account from, int type, string title, string text, int? giftType = null, string giftData = null)
        {
            var m = new MessageRecord
            {
                IdNum = to.NextMessageId++,
                Type = type,
                DateTime = DateTime.Now,
                Nickname = from.Nickname,
                AccountId = from.Id,
                Avatar = from.Avatar,
                Title = title,
                Message = text,
                GiftType = giftType,
                GiftData = giftData,
            };
            to.Messages.Add(m);
            while (to.Messages.Count > MaxMessages)
                to.Messages.Remove(to.Messages.FirstOrDefault(x => x.Read) ?? to.Messages[0]);
            OnlineSession(to.Id)?.Send(Frame.Action("NEW_MESSAGE").Set("data", m.ToJson()));
        }

        static JObject ParseObject(string json)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            try { return Frame.ParseJson(json) as JObject; }
            catch (JsonException) { return null; }
        }
    }
}
