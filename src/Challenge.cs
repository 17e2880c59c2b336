/*
 * Serializable data for one challenge: its name, id, type, coin reward and a time value that
 * defaults to zero.
 */
using UnityEngine;

[System.Serializable]
public class Challenge
{
    public string name;
    public int id;
    public ChallengeType type;
    public int coin;
    public CustomTime time = new CustomTime(0, 0, 0, 0);
}
