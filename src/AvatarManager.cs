/*
 * Keeps the avatar catalogue from avatarList and answers lookups by id or by sprite. The instance
 * getter finds or creates the object and, on first access, indexes the list by id into dic, which
 * the id lookups read. When GetAvatar finds nothing, it returns the avatar with id 101;
 * GetAvatarSprite returns null instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvatarManager : MonoBehaviour
{
    /// <summary>
    /// Filled from avatarList by the instance getter and keyed by id.
    /// </summary>
    public Dictionary<int, AvatarInfo> dic = new Dictionary<int, AvatarInfo>();
    public List<AvatarInfo> avatarList = new List<AvatarInfo>();
    private bool insertToDic;

    private static AvatarManager _p;
    public static AvatarManager instance
    {
        get
        {
            if (_p == null)
            {
                GameObject found = GameObject.Find("AvatarManager");
                if (found != null)
                {
                    _p = found.GetComponent<AvatarManager>();
                }
            }
            if (_p == null)
            {
                GameObject prefab = (GameObject)Resources.Load("AvatarManager");
                _p = Instantiate<GameObject>(prefab).GetComponent<AvatarManager>();
                _p.name = "AvatarManager";
            }
            // Indexing happens once per instance. With duplicate ids, the first entry in the list
            // wins, and entries added to avatarList later are not indexed.
            if (_p != null && !_p.insertToDic)
            {
                foreach (AvatarInfo info in _p.avatarList)
                {
                    if (!_p.dic.ContainsKey(info.id))
                    {
                        _p.dic.Add(info.id, info);
                    }
                }
                _p.insertToDic = true;
            }
            return _p;
        }
    }

    /// <summary>
    /// Returns null for an unknown id, unlike GetAvatar, which falls back to the default.
    /// </summary>
    public static Sprite GetAvatarSprite(int id)
    {
        AvatarInfo info;
        if (instance.dic.TryGetValue(id, out info))
        {
            return info.GetSprite();
        }
        return null;
    }


    public static AvatarInfo GetAvatar(int id)
    {
        AvatarInfo info;
        if (instance.dic.TryGetValue(id, out info))
        {
            return info;
        }
        return GetDefaultAvatar();
    }

    static System.Predicate<AvatarInfo> pr;
    public static AvatarInfo GetAvatar(Sprite sprite)
    {
        // Matches only against GetAllAvatar, so a Systematic or test avatar's sprite returns the
        // default avatar.
        AvatarInfo[] avatars = GetAllAvatar();
        foreach (AvatarInfo item in avatars)
        {
            if (item.sprite == sprite)
                return item;
        }

        return GetDefaultAvatar();
    }

    public static AvatarInfo GetDefaultAvatar()
    {
        return GetAvatar(101);
    }

    public static AvatarInfo[] GetAllAvatar()
    {
        // Hides Systematic and forTest entries and builds a new array on each call.
        List<AvatarInfo> avatars = instance.avatarList.FindAll(x => x.type != AvatarType.Systematic && !x.forTest);
        return avatars.ToArray();
    }
}
