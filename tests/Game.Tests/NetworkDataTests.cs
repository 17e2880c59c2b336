using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The frames and curves the login and the prices rest on: a group of frames survives the wire's JSON, values
/// the server sends as numbers or JSON keep their text, and a remote curve interpolates between its keys.
/// </summary>
public class NetworkDataTests
{
    [Fact]
    public void FramesKeepTheirValuesThroughAGroupsJson()
    {
        DataFrame frame = new DataFrame { packetType = "MATCH_ACTION", body = "GAME_TURN_DATA" };
        frame.SetValue("Fire_Position", new Vector3(1.5f, -2f, 0.25f));
        frame.SetValue("match.turns", 12);
        frame.SetValue("isBot", true);
        GroupFrame group = new GroupFrame(frame) { id = 7 };

        GroupFrame parsed = GroupFrame.Parse(group.ToString());
        DataFrame back = parsed.GetFrames()[0];

        Assert.Equal(7, parsed.id);
        Assert.Equal("GAME_TURN_DATA", back.body);
        Assert.Equal(new Vector3(1.5f, -2f, 0.25f), back.GetVector3("Fire_Position"));
        Assert.Equal(12, back.GetInt("match.turns"));
        Assert.True(back.GetBoolean("isBot"));
        Assert.False(back.HasValue("sessionId"));
    }

    [Fact]
    public void NumbersAndJsonFromTheServerReadAsText()
    {
        DataFrame frame = DataFrame.Parse(JObject.Parse(
            "{\"packetType\":\"ACTION\",\"body\":\"LOGED_IN\",\"values\":{\"Avatar\":101,\"IsFirstLogin\":true,\"Leagues\":[{\"type\":0}]}}"));

        Assert.Equal("101", frame.GetString("Avatar"));
        Assert.Equal(101, frame.GetInt("Avatar"));
        Assert.True(frame.GetBoolean("IsFirstLogin"));
        Assert.Equal(0, (int)JArray.Parse(frame.GetString("Leagues"))[0]["type"]);
    }

    [Fact]
    public void RemoteCurvesInterpolateAndHoldTheirEnds()
    {
        LineValue curve = new LineValue();
        curve.AddValue(10, 800);
        curve.AddValue(0, 50);
        curve.AddValue(5, 350);

        Assert.Equal(50, curve.Evalulate(-1));
        Assert.Equal(200, curve.Evalulate(2.5f));
        Assert.Equal(575, curve.Evalulate(7.5f));
        Assert.Equal(800, curve.Evalulate(20));
    }
}
