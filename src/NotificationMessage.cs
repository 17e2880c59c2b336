/*
 * Notification payload with a title, message, icon and kind. It is built either directly or from a
 * mission item that grants an achievement.
 */
using UnityEngine;

public class NotificationMessage
{
    public enum MessageType
    {
        Normal,
        Archivment,
        MatchRequest,
    }

    public string title;
    public string message;
    public Sprite icon;
    public MessageType type;

    public AchivmentDataClass achievement;

    public NotificationMessage(string title, string message, MessageType messageType = MessageType.Normal, Sprite icon = null)
    {
        this.message = message;
        this.title = title;

        this.icon = icon;
        this.type = messageType;
    }

    /// <summary>
    /// Uses the first Achievement gift of the mission. If there is none, its data isn't an int, or
    /// the lookup returns null, the text fields stay null and type stays Normal.
    /// </summary>
    public NotificationMessage(MissionItem missionItem)
    {
        Gift gift = missionItem.gifts.Find((i) =>
        {
            return i.type == GiftType.Achievement;
        });

        int giftId = 0;
        if (gift != null && int.TryParse(gift.GetData(), out giftId))
        {
            // Assigned before the null check, so this field may end up null.
            achievement = ShareResource.GetAchivmentWithId(giftId);
            if (achievement != null)
            {
                message = "Archivment Unlock";
                icon = null;
                title = missionItem.title_en;
                type = MessageType.Archivment;
            }
        }
    }
}
