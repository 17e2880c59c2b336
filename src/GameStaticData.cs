/*
 * Holds per-session game settings in one static GameStaticDataStruct that any code can read or
 * replace; fields start at defaults such as Editor mode and round 1.
 */
using System;


[Serializable] public class GameStaticDataStruct
{
    public Match match;
    public OnlineLeague selectedLeague = new OnlineLeague();
    public Challenge selectedChallenge = new Challenge();
    public string lastReturnedMenu = String.Empty;
    public GameOnlineMode onlineMode;
    public GameMode gameMode = GameMode.Editor;
    public int left_winCount;
    public int right_winCount;
    public int coupRound = 1;
}

public class GameStaticData
{

    public static GameStaticDataStruct data = new GameStaticDataStruct();

}
