// Stand-in for the game server: the game data file (gamedata.json) and the LOGED_IN parts built from it.
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    sealed class GameData
    {
        public readonly JObject Root;

        public GameData(string path)
        {
            Root = (JObject)Frame.ParseJson(File.ReadAllText(path));
        }

        public JObject NewAccount => (JObject)Root["newAccount"];
        public JObject Match => (JObject)Root["match"];
        public JObject Bot => (JObject)Root["bot"];
        public JArray Leagues => (JArray)Root["leagues"];
        public JArray LeaderboardLeagues => (JArray)Root["leaderboardLeagues"];

        public JObject League(string name) => Leagues.OfType<JObject>().FirstOrDefault(l => (string)l["name"] == name);

        /// <summary>The leaderboard league whose cup range holds the given cups (the last one above all ranges).</summary>
        public JObject LeaderboardLeague(int cup) =>
            LeaderboardLeagues.OfType<JObject>().FirstOrDefault(l => cup >= (int)l["minCup"] && cup <= (int)l["maxCup"])
            ?? (JObject)LeaderboardLeagues.Last;

        /// <summary>
        /// RemoteParams as the client parses it: the file's curves become remoteLineValues, its keys
        /// and each ammo's XP/Cost/BuyCost/BuyXP become keyValueParams ("&lt;ammo&gt;_XP" and so on).
        /// </summary>
        public string RemoteParams()
        {
            var lines = new JArray();
            foreach (JProperty curve in ((JObject)Root["curves"]).Properties())
                lines.Add(new JObject
                {
                    ["name"] = curve.Name,
                    ["keys"] = new JArray(curve.Value.Select(k => new JObject { ["time"] = k[0], ["value"] = k[1] })),
                });

            var keys = new JArray();
            foreach (JProperty key in ((JObject)Root["keys"]).Properties())
                keys.Add(KeyValue(key.Name, key.Value));
            foreach (JProperty ammo in ((JObject)Root["ammo"]).Properties())
                foreach (JProperty field in ((JObject)ammo.Value).Properties())
                    keys.Add(KeyValue(ammo.Name + "_" + field.Name, field.Value));

            return new JObject { ["remoteLineValues"] = lines, ["keyValueParams"] = keys }.ToString(Formatting.None);
        }

        static JObject KeyValue(string key, JToken value) => new JObject
        {
            ["key"] = key,
            ["value"] = System.Convert.ToString(((JValue)value).Value, CultureInfo.InvariantCulture),
        };

        /// <summary>Leagues as the client parses them: {type,name,xPWeight,bonusCup,bonusXp,difficultyGain}.</summary>
        public string LeaguesJson() =>
            new JArray(Leagues.Select(l => new JObject
            {
                ["type"] = l["type"],
                ["name"] = l["name"],
                ["xPWeight"] = l["xPWeight"],
                ["bonusCup"] = l["bonusCup"],
                ["bonusXp"] = l["bonusXp"],
                ["difficultyGain"] = l["difficultyGain"],
            })).ToString(Formatting.None);

        public string LeaderboardLeaguesJson() =>
            new JArray(LeaderboardLeagues.Select(l => new JObject
            {
                ["leagueOrder"] = l["leagueOrder"],
                ["minCup"] = l["minCup"],
                ["maxCup"] = l["maxCup"],
            })).ToString(Formatting.None);

        public string StoreJson() => Root["store"].ToString(Formatting.None);
    }
}
