/*
 * A singleton that lives across scenes, lists every tank prefab and answers lookups by tank id.
 * Ids are matched against TankProperties.tankId on each prefab, and the index helpers log and
 * return -1 when an id is absent. The selected tank id is stored in GameNetwork online prefs under
 * "CurrentTankId", defaulting to 0. SyncMyTanksProfile sends the unlocked tanks and that tank's
 * index to the player profile.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class TankManager : MonoBehaviour
{
    //singleton
    private static TankManager _p = null;
    public static TankManager instance
    {
        get
        {
            if (_p == null)
            {
                GameObject existObject = GameObject.Find("TankManager");
                if (existObject != null)
                    _p = existObject.GetComponent<TankManager>();
            }
            if (_p == null)
            {
                // Renamed to drop "(Clone)", so a later GameObject.Find("TankManager") reuses this
                // copy.
                GameObject managerObject = (GameObject)Instantiate(Resources.Load("TankManager"));
                _p = managerObject.GetComponent<TankManager>();
                _p.name = "TankManager";
            }
            return _p;
        }
    }

    public List<TankInfo> tanks;
    
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    public static GameObject GetTankPrefabById(int id)
    {
        // An unknown id gives a null TankInfo. Check ExistTanks first if the id may be absent.
        return instance.tanks.Find(i => i.tankPerfab.tankId == id).GetPerfab();
    }

    public static GameObject GetTankPrefab(TankData tankData)
    {
        return instance.tanks.Find(i => i.tankPerfab.tankId == tankData.id).GetPerfab();
    }

    public static int GetIndexById(int id)
    {
        for (int i = 0; i < instance.tanks.Count; i++)
        {
            if (instance.tanks[i].tankPerfab.tankId == id)
                return i;
        }
        Debug.Log("Cant Find Tank by ID : " + id);

        return -1;
    }

    public static int GetIndexById(List<TankData> tanks, int id)
    {
        for (int i = 0; i < tanks.Count; i++)
        {
            if (tanks[i].id == id)
                return i;
        }
        Debug.Log("Cant Find Tank by ID : " + id);

        return -1;
    }

    public static int GetIndexById(List<TankInfo> tanks, int id)
    {
        for (int i = 0; i < tanks.Count; i++)
        {
            if (tanks[i].tankPerfab.tankId == id)
                return i;
        }
        Debug.Log("Cant Find Tank by ID : " + id);

        return -1;
    }

    public static bool ExistTanks(int id)
    {
        return instance.tanks.Exists(tankInfo => (tankInfo.tankPerfab.tankId == id));
    }

    public static void SetCurrentTankId(int id)
    {
        GameNetwork.SetOnlinePrefsInteger("CurrentTankId", id);
    }

    public static int GetCurrentTankID ()
    {
        return GameNetwork.GetOnlinePrefsInteger("CurrentTankId", 0);
    }

    public static void SyncMyTanksProfile()
    {
        List<TankData> unlockTanks =instance.unlockTanks;
        GameNetwork.SetProfileTankData(unlockTanks, GetIndexById(GetCurrentTankID()));
    }

    /// <summary>
    /// Keeps only active tanks and puts selectable ones first, because false sorts before true on
    /// !selectable. Unlocked tanks are then moved ahead of locked ones by shifting their id down by
    /// 2000; for example, unlocked id 5 becomes -1995 and precedes locked id 3. Within each group,
    /// tanks stay in id order.
    /// </summary>
    public List<TankInfo> tanks_sortByUnlock
    {
        get
        {
            return tanks
                 .Where(i => i.tankPerfab.active)
                 .OrderBy(x => !x.tankPerfab.selectable)
                 .ThenBy(x => x.tankPerfab.IsUnlock() ? -2000 + x.tankPerfab.tankId : x.tankPerfab.tankId)
                 .ToList();
        }
    }

    public List<TankData> tanksData
	{
		// Builds a new list on every access, in inspector order.
		get 
		{ 
			var res = new List<TankData> ();
            tanks.ForEach(x =>
            {
                res.Add(x.tankPerfab.GetTankData());
            });
			return res;
		}
	}

	public List<TankData> tanksData_sortByUnlock
	{
		get 
		{
			var res = new List<TankData> ();
            tanks_sortByUnlock.ForEach(x =>
            {
                res.Add(x.tankPerfab.GetTankData());
            });
            return res;
		}
	}

	public List<TankData> unlockTanks
	{
		get 
		{
			var res = new List<TankData> ();
            // Keeps the tanks_sortByUnlock order and drops locked tanks.
            tanks_sortByUnlock.ForEach(x =>
            {
                if(x.tankPerfab.IsUnlock())
                    res.Add(x.tankPerfab.GetTankData());
            });
            return res;
		}
	}

    void Update()
    {

    }
    public GameObject GetMyTank()
    {
        var index = GetIndexById(GameNetwork.GetOnlinePrefsInteger("CurrentTankId", 0));
        return tanks[index].GetPerfab();
    }

    /// <summary>
    /// True once the player's level reaches the tank's unlockLevel; for example, unlockLevel 12 is
    /// buyable from level 12 onward.
    /// </summary>
    public bool CanBuyTank (int id)
    {
		var index = GetIndexById (id);
		var level = GameNetwork.GetLevel ();
        return tanks [index].tankPerfab.unlockLevel <= level;
    }

	public TankData GetMyTankData ()
	{
		return GetMyTank ().GetComponent<TankProperties> ().GetTankData ();
	}
}

[System.Serializable]
public class TankInfo
{
    public TankProperties tankPerfab;

    public GameObject GetPerfab ()
    {
        return tankPerfab.gameObject;
    }
}
