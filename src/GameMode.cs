/// <summary>
/// Who plays the match and over which channel: on this device, against the server's bot, or against another player through the server.
/// </summary>
public enum GameMode
{
    Editor,
    OfflineTowPlayer,
    OnlineBot,
    OnlineSinglePlayer,
    OnllineTowPlayer,
}
