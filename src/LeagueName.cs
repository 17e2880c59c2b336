/// <summary>
/// League names; ToString gives the name the server uses for the league (League_1 ... League_6).
/// </summary>
public enum LeagueName
{
    League_1,
    League_2,
    League_3,
    League_4,
    League_5,
    League_6,
}
