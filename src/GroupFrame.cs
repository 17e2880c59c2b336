/*
 * An ordered list of DataFrame items with an id, convertible to and from a JSON object that holds
 * id and a frames array. ToJson serializes each frame through DataFrame.ToJObject, and Parse
 * rebuilds the group with DataFrame.Parse, so both use the same layout.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;

public class GroupFrame
{
    /// <summary>
    /// Stays -1 until the caller or Parse sets it.
    /// </summary>
    public int id = -1;
    private List<DataFrame> frames;

    public GroupFrame()
    {
        frames = new List<DataFrame>();
    }

    public GroupFrame(DataFrame frame)
    {
        frames = new List<DataFrame>();
        frames.Add(frame);
    }

    public GroupFrame(DataFrame[] list)
    {
        frames = new List<DataFrame>();
        foreach (DataFrame frame in list)
        {
            frames.Add(frame);
        }
    }

    /// <summary>
    /// Returns the internal list itself, so changes made through it change this group.
    /// </summary>
    public List<DataFrame> GetFrames()
    {
        return frames;
    }

    public void AddFrame(DataFrame frame)
    {
        frames.Add(frame);
    }

    public int Count()
    {
        return frames.Count;
    }

    public void Clear()
    {
        frames.Clear();
    }

    public JObject ToJson()
    {
        JObject jo = new JObject();
        JArray frameArray = new JArray();

        foreach (DataFrame item in frames)
        {
            frameArray.Add(item.ToJObject());
        }

        jo["id"] = id;
        jo["frames"] = frameArray;

        return jo;
    }

    public override string ToString()
    {
        return ToJson().ToString();
    }

    public static GroupFrame Parse(string json)
    {
        GroupFrame groupFrame = new GroupFrame();
        JObject jo = JObject.Parse(json);

        // Both id and frames must be present, and each array element must be a JSON object or the
        // cast throws.
        groupFrame.id = (int)jo["id"];

        foreach (JObject item in (JArray)jo["frames"])
        {
            groupFrame.AddFrame(DataFrame.Parse(item));
        }

        return groupFrame;
    }
}
