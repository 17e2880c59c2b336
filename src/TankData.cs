/*
 * Serializable record of a tank's id, theme, upgrade level and unlock flag. It can be read from
 * and written to JSON with the keys id, theme and upgrade.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

[System.Serializable]
public class TankData
{
    public int id;
    public int theme;
    public int upgrade;
    public bool isUnlock;

    public TankData()
    {
        this.isUnlock = false;
    }

    /// <summary>
    /// Each value is converted to text and parsed, so a missing key throws. isUnlock is not read
    /// and stays false.
    /// </summary>
    public TankData(JObject json)
    {
        this.id = int.Parse(json["id"].ToString());
        this.theme = int.Parse(json["theme"].ToString());
        this.upgrade = int.Parse(json["upgrade"].ToString());
    }

    /// <summary>
    /// Same parsing as the JObject constructor, starting from a raw JSON string.
    /// </summary>
    public TankData(string jsonText)
    {
        JObject json = JObject.Parse(jsonText);
        this.id = int.Parse(json["id"].ToString());
        this.theme = int.Parse(json["theme"].ToString());
        this.upgrade = int.Parse(json["upgrade"].ToString());
    }

    public TankData(int id, int theme, int upgrade)
    {
        this.id = id;
        this.theme = theme;
        this.upgrade = upgrade;
    }

    /// <summary>
    /// Prefab lookup is delegated to TankManager by id.
    /// </summary>
    public GameObject GetPerfab()
    {
        return TankManager.GetTankPrefabById(id);
    }

    /// <summary>
    /// isUnlock is not written, so a round trip through JSON loses it.
    /// </summary>
    public JObject ToJson()
    {
        return new JObject()
        {
            ["id"] = this.id,
            ["theme"] = this.theme,
            ["upgrade"] = this.upgrade,
        };
    }

    public override string ToString()
    {
        return ToJson().ToString();
    }
}
