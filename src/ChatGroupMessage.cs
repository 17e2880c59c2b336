using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of chat messages with its id, title and background; a message's id on the wire is
/// "groupId,messageId".
/// </summary>
[System.Serializable]
public class ChatGroupMessage
{
    public int id;
    public string title;
    public Sprite backImage;
    public List<ChatMessage> messages = new List<ChatMessage>();
}
