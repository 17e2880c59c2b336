/*
 * Holds one match participant's data: tank, identity, rank values, a win counter and a flag
 * marking that they left.
 */
using System;
using UnityEngine;

[Serializable]
public class MatchPlayer
{
	public TankData tankData;
	public long id;
	public string playerName;
	public string regionCode;
	public Avatar playerAvatar;
	public bool isBot;
	public int level;
	public int cup;
	public int defenceLevel;
	/// <summary>
	/// Raised by Match.OnFinishGame and zeroed by Match.Reset.
	/// </summary>
	public SInt winnCount = new SInt();
	public SessionPosition position = SessionPosition.None;
	public bool leaved;

	/// <summary>
	/// Fills in fixed defaults (tank 1,0,1, avatar 1, level 1) and leaves regionCode null.
	/// </summary>
	public MatchPlayer(string name)
	{
		id = 0;
		tankData = new TankData(1,0,1);
		playerName = name;
		playerAvatar = new Avatar(1);
		level = 1;
		winnCount.value = 0;
	}

	/// <summary>
	/// Unlike the name-only constructor, level defaults to 0 here.
	/// </summary>
	public MatchPlayer(TankData tankData, Avatar avatar, string playerName, string region = "UK", long id = 0, int level = 0, int cup = 0, int defenceLevel = 0)
	{
		this.id = id;
		this.tankData = tankData;
		this.playerName = playerName;
		this.playerAvatar = avatar;
		this.level = level;
		this.regionCode = region;
		this.cup = cup;
		this.defenceLevel = defenceLevel;
	}
	
	public int GetWinCount() {
		return winnCount.value;
	}
	public void Leave(){
		leaved = true;
	}
	/// <summary>
	/// Reads the leaved flag that Leave sets. Nothing in this class sets it back to false.
	/// </summary>
	public bool IsInMatch() {
		return !leaved;
	}
}
