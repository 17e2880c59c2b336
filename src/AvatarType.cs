/// <summary>
/// Kind of avatar; Systematic avatars are not offered in the avatar shop.
/// </summary>
public enum AvatarType
{
    Systematic,
}
