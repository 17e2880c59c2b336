/*
 * Fills one inbox row from a Message and wires up its buttons. SetInfo first resets the row to a
 * default look with both buttons and all gift visuals hidden. The message type then decides what
 * to show: unread friend requests get Accept and Deny, unread gifts show their icon and amount
 * with a Collect button, and simple messages show their title in the name field. Each button
 * handler calls Read on the message and asks MessageManager to rebuild the list. Read rows end up
 * at half alpha with the new-message icon off.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MessageUISlot : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public TextMeshProUGUI message;
    public CustomButton leftButton;
    public CustomButton rightButton;

    public Image newMessageicon;

    public TextMeshProUGUI userName;
    public Image avatar;
    public Image giftIcon, gemIcon, coinIcon;

    public TextMeshProUGUI giftValue;

    Message messageItem;

    // Use this for initialization
    void Start()
    {
        // SetInfo runs straight after Instantiate, before this Start, so on that first call it
        // uses the serialized canvasGroup.
        canvasGroup = GetComponent<CanvasGroup>();

    }

    public void SetInfo(Message message)
    {
        messageItem = message;

        // Full alpha and the new icon are the defaults. The IsReaded check at the end dims read
        // messages.
        canvasGroup.alpha = 1;
        this.newMessageicon.enabled = true;

        this.message.text = message.message;
        userName.text = message.nickname;
        message.avatar.SetAvatarToImage(avatar);

        leftButton.Hide();
        rightButton.Hide();
        giftIcon.gameObject.SetActive(false);
        gemIcon.gameObject.SetActive(false);
        coinIcon.gameObject.SetActive(false);
        giftValue.gameObject.SetActive(false);


        if (message.type == Message.MessageType.FrindRequest)
        {
            if (!message.IsReaded())
            {
                leftButton.Show();
                rightButton.Show();

                leftButton.Setlable("Accept");
                rightButton.Setlable("Deny");

                // The handlers capture the message itself. Each rebuild makes fresh copies of a
                // template that never gets SetInfo, so a button only carries the listeners added
                // here.
                leftButton.GetButton().onClick.AddListener(() =>
                {
                    GameNetwork.FriendAccept(message.accountId);
                    message.Read();
                    // Refresh destroys this row and builds a new one from the cached list. The
                    // message is now read there, so the new row shows no buttons.
                    MessageManager.p.Refresh();
                });


                rightButton.GetButton().onClick.AddListener(() =>
                {
                    GameNetwork.FriendReject(message.accountId);
                    message.Read();
                    MessageManager.p.Refresh();
                });
            }
            else
            {
                leftButton.Hide();
                rightButton.Hide();

            }

        }



        if (message.type == Message.MessageType.FrindAccept)
        {
            leftButton.Hide();
            rightButton.Hide();
        }


        if (message.type == Message.MessageType.Gift)
        {

            leftButton.Hide();
            rightButton.Hide();

            if (!message.IsReaded())
            {
                giftIcon.gameObject.SetActive(true);
                giftValue.gameObject.SetActive(true);
                // The same GetData text is parsed with int.Parse on collect, so coin and gem gifts
                // must carry a whole-number string.
                giftValue.text = message.giftItem.GetData();

                if (message.giftItem.type == GiftType.Gem)
                    gemIcon.gameObject.SetActive(true);

                if (message.giftItem.type == GiftType.Coin)
                    coinIcon.gameObject.SetActive(true);

                leftButton.Setlable("Collect");
                leftButton.Show();

                leftButton.GetButton().onClick.AddListener(() =>
                {
                    AudioManager.PlayAudioFx(ShareResource.instance.achivmentUnlock, 0.6f, 1f, true, 0f);
                    UICollectEffect.P.PlayEffect(giftIcon.rectTransform);


                    // The gift is collected first and then marked read. In the rebuilt row, the
                    // read message shows no Collect button, so the gift cannot be collected twice
                    // from it.
                    message.giftItem.Collect(AnalyticsManager.ItemIds.Gift);

                    message.Read();

                    if (message.giftItem.type == GiftType.Coin)
                    {
                        UIResourceCollectManager.Make(leftButton.transform, int.Parse(message.giftItem.GetData()), UIResourceCollectManager.Type.Coin);
                    }

                    if (message.giftItem.type == GiftType.Gem)
                    {
                        UIResourceCollectManager.Make(leftButton.transform, int.Parse(message.giftItem.GetData()), UIResourceCollectManager.Type.Gem);
                    }



                    MessageManager.p.Refresh();
                });
            }
            else
            {

                leftButton.Hide();
                rightButton.Hide();

            }


        }

        if (message.type == Message.MessageType.SimpleMessage)
        {

            this.message.text = message.message;
            // For simple messages, the title goes in the user name field instead of the nickname.
            userName.text = message.title;

        }




        if (message.IsReaded())
        {
            this.newMessageicon.enabled = false;
            canvasGroup.alpha = 0.5f;
        }
    }


    public void CollectGift()
    {
        AudioManager.PlayAudioFx(ShareResource.instance.achivmentUnlock, 0.6f, 1f, true, 0f);
        UICollectEffect.P.PlayEffect(giftIcon.rectTransform);


        UIResourceCollectManager.Type type = messageItem.giftItem.type == GiftType.Coin ? UIResourceCollectManager.Type.Coin : UIResourceCollectManager.Type.Gem;
        // The amount is read from giftItem.data.value, and any gift that is not a coin is treated
        // as a gem.
        UIResourceCollectManager.Make(giftIcon.transform, int.Parse(messageItem.giftItem.data.value), type);

        messageItem.giftItem.Collect(AnalyticsManager.ItemIds.Gift);

        messageItem.Read();


        MessageManager.p.Refresh();

    }

}
