// Stand-in for the game server: the accounts and their JSON file, written on every change so they outlive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public sealed class Account
    {
        public long Id;
        public string Token;
        public string UniqId;
        public string Nickname;
        public string Email = "";
        public string Region;
        public string Platform = "None";
        public string ModStatus = "Menu";
        public int Avatar;
        public long Coins;
        public long Gems;
        public int Level;
        public int Experience;
        public int ArmorLevel;
        public int DefenceLevel;
        public int OutwardsLevel;
        public int Cup;
        public int TotalCup;
        public int CupAtLastLogin;
        public int TotalPlay;
        public int TotalWon;
        public int TotalLose;
        /// <summary>The profile's tanks as the client last sent them: {"tanks":[{id,theme,upgrade}],"selectedIndex":n}.</summary>
        public string TankData;
        public bool GoogleExists;
        public string GoogleAccount;
        public bool GameCenterExists;
        public string GameCenterAccount;
        public DateTime CreatedAt;
        public DateTime LoginAt;
        public DateTime LastLoginAt;
        public Dictionary<string, string> Prefs = new Dictionary<string, string>();
        public Dictionary<string, TimerRecord> Timers = new Dictionary<string, TimerRecord>();
        public Dictionary<string, string> Device = new Dictionary<string, string>();
        public List<int> Achievements = new List<int>();
        public List<long> Friends = new List<long>();
        /// <summary>Friend requests this account sent that are not answered yet.</summary>
        public List<long> FriendRequests = new List<long>();
        public List<MessageRecord> Messages = new List<MessageRecord>();
        public long NextMessageId = 1;
    }

    public sealed class TimerRecord
    {
        public double Time;
        public DateTime SetAt;
    }

    public sealed class MessageRecord
    {
        public long IdNum;
        public int Type;
        public DateTime DateTime;
        public bool Read;
        public string Nickname;
        public long AccountId;
        public int Avatar;
        public string Title;
        public string Message;
        public int? GiftType;
        public string GiftData;

        /// <summary>The JSON the client's Message(JObject) reads.</summary>
        public JObject ToJson()
        {
            var jo = new JObject
            {
                ["idNum"] = IdNum,
                ["type"] = Type,
                ["dateTime"] = DateTime.ToString("yyyy-MM-ddTHH:mm:ss"),
                ["read"] = Read,
                ["nickname"] = Nickname,
                ["accountId"] = AccountId,
                ["avatar"] = Avatar,
                ["title"] = Title,
                ["message"] = Message,
            };
            if (GiftType != null)
                jo["gift"] = new JObject { ["type"] = GiftType.Value, ["data"] = GiftData };
            return jo;
        }
    }

    sealed class AccountStore
    {
        readonly string path;
        readonly Dictionary<long, Account> byId = new Dictionary<long, Account>();
        long nextId = 1001;

        public AccountStore(string path)
        {
            this.path = Path.GetFullPath(path);
            if (File.Exists(this.path) && new FileInfo(this.path).Length > 0)
            {
                var file = (JObject)Frame.ParseJson(File.ReadAllText(this.path));
                nextId = (long?)file["nextId"] ?? nextId;
                foreach (var account in file["accounts"]?.ToObject<List<Account>>() ?? new List<Account>())
                    byId[account.Id] = account;
            }
        }

        public IEnumerable<Account> All => byId.Values;

        public Account ById(long id) => byId.TryGetValue(id, out var a) ? a : null;

        public Account ByToken(string token) => byId.Values.FirstOrDefault(a => a.Token == token);

        public Account Create(GameData data)
        {
            var d = data.NewAccount;
            var now = DateTime.Now;
            var account = new Account
            {
                Id = nextId++,
                Token = RandomHex(16),
                UniqId = RandomHex(8),
                Region = (string)d["region"],
                Avatar = (int)d["avatar"],
                Coins = (long)d["coins"],
                Gems = (long)d["gems"],
                Level = (int)d["level"],
                Experience = (int)d["experience"],
                CreatedAt = now,
                LoginAt = now,
                LastLoginAt = now,
            };
            account.Nickname = (string)d["nicknamePrefix"] + account.Id;
            byId[account.Id] = account;
            Save();
            return account;
        }

        public void Save()
        {
            var file = new JObject
            {
                ["nextId"] = nextId,
                ["accounts"] = JArray.FromObject(byId.Values.OrderBy(a => a.Id)),
            };
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string temp = path + ".tmp";
            File.WriteAllText(temp, file.ToString(Formatting.Indented));
            File.Move(temp, path, true);
        }

        static string RandomHex(int bytes) => Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();
    }
}
