/*
 * Models inbox messages and shows them in a scrolling list. A Message is built either from a JSON
 * object, where the type field decides whether title and text come from the JSON or from fixed
 * strings, or directly from values. Read marks it read once and sends a MESSAGE_READ action frame
 * with its id. MessageManager fetches the messages from GameNetwork, sorts them newest first, and
 * instantiates one copy of a hidden template slot per message under the scroll content, giving the
 * content a height of rowHeight per row. When the manager is disabled, simple and friend-accept
 * messages are marked read and the badges are refreshed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Message
{
    public enum MessageType
    {
        FrindRequest,
        Ads,
        SimpleMessage,
        FrindAccept,
        Gift,
    }

    /// <summary>
    /// Only the JSON constructor and Read set this flag. The value-based constructors leave it
    /// false.
    /// </summary>
    private bool read; 
    public long id;
    public DateTime dateTime;
    public string title;
    public string message;
    public string nickname;
    public long accountId;
    public Avatar avatar;
    public MessageType type;


    public Gift giftItem;

    public Message()
    {


    }

    public Message(Newtonsoft.Json.Linq.JObject jObject)
    {
        id = (System.Int64)jObject["idNum"];
        // The integer is cast straight to the enum, so the declaration order is what the data must
        // use: 0 FrindRequest, 1 Ads, 2 SimpleMessage, 3 FrindAccept, 4 Gift.
        type = (MessageType)(int)jObject["type"];
        dateTime = (DateTime)jObject["dateTime"];
        read = (bool)jObject["read"];

        nickname = (string)jObject["nickname"];
        accountId = (System.Int64)jObject["accountId"];
        avatar = new Avatar((int)jObject["avatar"]);

        // Ads has no case, so such messages keep a null title and message.
        switch (type)
        {
            case MessageType.SimpleMessage:
                title = (string)jObject["title"];
                message = (string)jObject["message"];
                break;
            case MessageType.FrindRequest:

                title = "Friend Request";
                message = "Wants to be your friend!";
                break;
            case MessageType.FrindAccept:

                title = "Request Accept";
                message = "Accepted your friend request!";
                break;
            case MessageType.Gift:
                // giftItem stays null when the JSON carries no gift field.
                if (jObject["gift"] != null)
                    giftItem = Gift.Parse((Newtonsoft.Json.Linq.JObject)jObject["gift"]);

                title = "New Gift";
                message = "Sent you a gift";
                break;
        }
    }

    public Message(MessageType type, string title, string message, string nikeName, long accountId, Avatar avatar)
    {
        this.type = type;
        this.title = title;
        this.message = message;
        this.nickname = nikeName;
        this.accountId = accountId;
        this.avatar = avatar;
    }

    public Message(MessageType type, Gift gift, string title, string message, string nikeName, long accountId, Avatar avatar)
    {
        this.type = type;
        this.title = title;
        this.message = message;
        this.nickname = nikeName;
        this.accountId = accountId;
        this.avatar = avatar;
        this.giftItem = gift;
    }


    public bool IsReaded()
    {
        return read;
    }

    public void Read()
    {
        // This guard makes Read idempotent: the network frame is sent only on the first call.
        if (!read)
        {
            read = true;
            DataFrame df = new DataFrame();
            df.packetType = "ACTION";
            df.body = "MESSAGE_READ";
            df.SetValue("id", id.ToString());
            GameNetwork.SendFrame(df);
        }
    }

}

public class MessageManager : MonoBehaviour
{
    public static MessageManager p;

    public MessageUISlot messageSlotRef;
    public ScrollRect messageScroll;
    List<Message> messageList;



    public InputField supportMessageinput; 

    public GameObject emptyMessageAlert;
    public WindowsOpener window;

    /// <summary>
    /// Lets static callers reach the manager even when Awake has not yet assigned p.
    /// </summary>
    public static MessageManager GetInstance()
    {
        if (p == null)
        {
            p = ManagersRefrenace.p.messageManager;
        }

        return p;
    }

    void Awake()
    {
        p = this;
    }

    // Use this for initialization
    void Start()
    {
        // CleanList skips the template by reference, so the template is never destroyed.
        messageSlotRef.gameObject.SetActive(false);

        supportMessageinput.text = string.Empty;
    }

    private void OnDisable()
    {
        // Only SimpleMessage and FrindAccept are marked read here. Friend requests and gifts stay
        // unread until their row buttons call Read.
        ReadAll();
        UpPanel.P.RefreshBadges();
    }

    // Update is called once per frame
    void Update()
    {

    }
    public float rowHeight = 60;

    public void SendSupportMessage()
    {
        if (!string.IsNullOrEmpty(supportMessageinput.text))
        {
            supportMessageinput.text = string.Empty;
        }

    }

    public void GetMessageList()
    {
        messageList = GameNetwork.instance.GetMessages();

        // Comparing y with x gives descending dates, so the newest message comes first.
        messageList.Sort((Message x, Message y) =>
        {
            return DateTime.Compare(y.dateTime, x.dateTime);
        });


    }

    public void OnWindowOpen()
    {
        ShowMessages();

    }

    public void ShowMessages()
    {
        CleanList();
        GetMessageList();

        foreach (Message message in messageList)
        {
            MessageUISlot uiSlot = GameObject.Instantiate(messageSlotRef);
            uiSlot.SetInfo(message);

            uiSlot.transform.parent = messageScroll.content.transform;
            uiSlot.gameObject.SetActive(true);
            RectTransform rect = uiSlot.GetComponent<RectTransform>();
            rect.localScale = Vector3.one;

        }

        Vector2 size = messageScroll.content.sizeDelta;
        // The content height is the row count times rowHeight. For example, 5 messages at 60 give
        // 300.
        size.y = rowHeight * messageList.Count;
        messageScroll.content.sizeDelta = size;

        // CleanList always re-shows the empty alert, so it is hidden only when at least one
        // message is listed.
        if (messageList.Count > 0)
        {
            emptyMessageAlert.gameObject.SetActive(false);
        }



    }

    /// <summary>
    /// Rebuilds the rows from the cached list without fetching again, so read flags changed by row
    /// buttons show immediately. ShowMessages must have filled messageList first.
    /// </summary>
    public void Refresh()
    {
        CleanList();

        foreach (Message message in messageList)
        {
            MessageUISlot uiSlot = GameObject.Instantiate(messageSlotRef);
            uiSlot.SetInfo(message);
            uiSlot.transform.parent = messageScroll.content.transform;
            uiSlot.gameObject.SetActive(true);
            RectTransform rect = uiSlot.GetComponent<RectTransform>();
            rect.localScale = Vector3.one;


        }



        if (messageList.Count > 0)
        {
            emptyMessageAlert.gameObject.SetActive(false);
        }

        Vector2 size = messageScroll.content.sizeDelta;
        size.y = rowHeight * messageList.Count;
        messageScroll.content.sizeDelta = size;
    }

    public void CleanList()
    {
        MessageUISlot[] uiSlotsList = messageScroll.content.GetComponentsInChildren<MessageUISlot>();
        foreach (MessageUISlot uiSlot in uiSlotsList)
        {
            if (uiSlot != messageSlotRef)
            {
                GameObject.Destroy(uiSlot.gameObject);
            }
        }

        emptyMessageAlert.gameObject.SetActive(true);


    }

    public void ReadAll()
    {
        // Before the first fetch there is nothing to mark.
        if (messageList == null)
            return;

        foreach (Message m in messageList)
        {
            if (m.type == Message.MessageType.SimpleMessage || m.type == Message.MessageType.FrindAccept)
            {
                m.Read();
            }
        }
    }

    public static void Open()
    {
        GetInstance().window.Open();

    }

    public static void Close()
    {
        GetInstance().window.Hide();

    }

}
