/// <summary>
/// A loading-screen tip.
/// </summary>
[System.Serializable]
public class Tip
{
    public string en_text;
}
