using Newtonsoft.Json.Linq;

/// <summary>
/// One leaderboard row as the server sends it: accountId, rank, nikename, avatar, level, coins,
/// cup, region and isOnline. Rank counts from 1; a missing field keeps its default.
/// </summary>
public class LeaderBoardUserData
{
    public long accountId;
    public int rank;
    public string nikename;
    public Avatar avatar;
    public int level;
    public long coins;
    public int cup;
    public string region = string.Empty;
    public bool isOnline;

    public LeaderBoardUserData(JObject jO)
    {
        accountId = (long)jO["accountId"];
        rank = (int?)jO["rank"] ?? 0;
        nikename = (string)jO["nikename"] ?? string.Empty;
        avatar = new Avatar((int?)jO["avatar"] ?? AvatarManager.GetDefaultAvatar().id);
        level = (int?)jO["level"] ?? 0;
        coins = (long?)jO["coins"] ?? 0;
        cup = (int?)jO["cup"] ?? 0;
        region = (string)jO["region"] ?? string.Empty;
        isOnline = (bool?)jO["isOnline"] ?? false;
    }

    /// <summary>
    /// A row known only by its account, such as the player's own before the list arrives.
    /// </summary>
    public LeaderBoardUserData(long accountId, string nikename)
    {
        this.accountId = accountId;
        this.nikename = nikename;
    }
}
