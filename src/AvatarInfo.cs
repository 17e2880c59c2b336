using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One avatar of AvatarManager's list. Its price comes from the remote curves by its place among
/// the avatars on sale; a bought avatar is kept in the online prefs as "avatar(id)unlock".
/// </summary>
[System.Serializable]
public class AvatarInfo
{
    public int id;
    public Sprite sprite;
    public AvatarType type;
    public bool forTest;

    public Sprite GetSprite()
    {
        return sprite;
    }

    public void SetAvatarToImage(Image image)
    {
        if (image != null)
        {
            image.sprite = sprite;
        }
    }

    /// <summary>
    /// Bought, the default avatar, the one in use, or priced at nothing.
    /// </summary>
    public bool isUnlocked()
    {
        if (GameNetwork.GetOnlinePrefsBoolean("avatar(" + id + ")unlock", false))
        {
            return true;
        }
        if (id == AvatarManager.GetDefaultAvatar().id)
        {
            return true;
        }
        if (GameNetwork.hasInstance && GameNetwork.instance.avatar == id.ToString())
        {
            return true;
        }
        return GetPrice() <= 0;
    }

    /// <summary>
    /// Avatars that are not on sale (Systematic or test-only) cost nothing.
    /// </summary>
    public int GetPrice()
    {
        int index = System.Array.IndexOf(AvatarManager.GetAllAvatar(), this);
        if (index < 0)
        {
            return 0;
        }
        return TankToTank.Formula.BuyAvatarCost(index);
    }

    public void Unlock()
    {
        GameNetwork.SetOnlinePrefsBool("avatar(" + id + ")unlock", true);
    }
}
