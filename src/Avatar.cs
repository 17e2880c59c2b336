using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's avatar as the server sends it: only the id. The sprite and the shop rules are in the
/// AvatarInfo that AvatarManager holds for that id (unknown ids give the default avatar).
/// </summary>
[System.Serializable]
public class Avatar
{
    public int id;

    public Avatar(int id)
    {
        this.id = id;
    }

    public AvatarInfo GetAvatarInfo()
    {
        return AvatarManager.GetAvatar(id);
    }

    public Sprite GetSprite()
    {
        return GetAvatarInfo().GetSprite();
    }

    public void SetAvatarToImage(Image image)
    {
        GetAvatarInfo().SetAvatarToImage(image);
    }
}
