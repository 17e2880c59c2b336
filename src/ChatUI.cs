/*
 * Runs the radio chat panel. It lists one group's preset messages as buttons and records
 * push-to-talk clips through `WalkieTalkie`, with a length cap and a cooldown. It also shows sent
 * and received messages over the left or right player. Press calls `StartRecord`; release calls
 * `EndRecord`, or `Update` calls it once `maxRecordTime` is reached. `lastTimeRecord` drives the
 * cooldown checked by `ChekChatAvalable`. The static radio hooks drive the radio button's animator
 * through `instance`.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChatUI : MonoBehaviour
{
	public static ChatUI instance;

	public bool alwaysAvalable;

	public Button radio_Btn;

	public Button record_Button;

	public Image record_Button_Area;

	public Slider recordTimer_Slider;

	public Image radioLed;

	public Text recordLable;

	/// <summary>
	/// Recording length cap in seconds; the slider's maximum is set to this value.
	/// </summary>
	public float maxRecordTime = 7f;

	/// <summary>
	/// Seconds after a sent clip before recording is allowed again.
	/// </summary>
	public float recordTurnDelay = 30f;

	private float recordTime;

	private float startRecord;

	[HideInInspector]
	public bool isRecording;

	private CanvasGroup canvasGroup;

	private int useCount;

	private UserInfo playerLeft;

	private UserInfo playerRight;

	public bool inGame = true;

	public GameObject chatSample;

	public Transform contentList;

	public Button muteButton;

	public Sprite muteButtonSprtite;

	public Sprite unMuteButtonSprite;

	private bool isOpen;

	private float lastTimeRecord;

	/// <summary>
	/// Title of the message group currently listed; it must equal a group's title exactly.
	/// </summary>
	private string groupTag = "Mosbat";

	private void Awake()
	{
		canvasGroup = GetComponent<CanvasGroup>();
		instance = this;
		if (chatSample)
		{
			// Kept inactive as a template; `Refresh` clones it for each message.
			chatSample.SetActive(false);
		}
		if (WalkieTalkie.P)
		{
			if (WalkieTalkie.P.mute)
			{
				muteButton.image.sprite = muteButtonSprtite;
			}
			else
			{
				muteButton.image.sprite = unMuteButtonSprite;
			}
		}
	}

	private void Refresh()
	{
		foreach (Transform item in contentList)
		{
			// Only clones are named "NewItem", so the template survives. Destroy is deferred to
			// the end of the frame, so iterating the children here still works.
			if (item.name == "NewItem")
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}
		}
		foreach (ChatGroupMessage chatGroupMessage in ShareResource.instance.chatGroupMessages)
		{
			if (!chatGroupMessage.title.Equals(groupTag))
			{
				continue;
			}
			foreach (ChatMessage message in chatGroupMessage.messages)
			{
				GameObject chatItem = UnityEngine.Object.Instantiate(chatSample, contentList);
				chatItem.name = "NewItem";
				Button chatButton = chatItem.GetComponent<Button>();
				chatButton.onClick.AddListener(delegate
				{
					// Sends an id of the form "groupId,messageId"; for example, message 5 of group
					// 2 gives "2,5".
					On_Click_Chat(chatGroupMessage.id + "," + message.id);
				});
				chatItem.SetActive(true);
				chatButton.GetComponent<Image>().sprite = chatGroupMessage.backImage;
				chatButton.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = message.en_message;
			}
		}
	}

	private void Start()
	{
		recordTimer_Slider.minValue = 0f;
		recordTimer_Slider.maxValue = maxRecordTime;
		CloseChatWindow();
		if (UIManager.P != null)
		{
			playerLeft = UIManager.P.player_left;
			playerRight = UIManager.P.Player_right;
		}
		// When both `UIManager` and `Result` exist, the `Result` players win because they are
		// assigned last.
		if (Result.p != null)
		{
			playerLeft = Result.p.player_Left;
			playerRight = Result.p.player_Rigth;
		}
	}

	public void Change(string groupTag)
	{
		AudioManager.PlayFxClip("Exit", 0.6f);
		this.groupTag = groupTag;
		Refresh();
	}

	private void Update()
	{
		if (isRecording)
		{
			// Elapsed time since the press; for example, a press at 10.0 with a cap of 7 ends
			// recording at 17.0.
			recordTime = Time.time - startRecord;
			if (recordTime < maxRecordTime)
			{
				recordTimer_Slider.value = recordTime;
			}
			else
			{
				EndRecord();
			}
		}
		else
		{
			recordTimer_Slider.value = 0f;
		}
	}

	public void ChekChatAvalable()
	{
		if (alwaysAvalable)
		{
			canvasGroup.interactable = true;
			if (radioLed != null)
			{
				radioLed.color = Color.green;
			}
			return;
		}
		// For example, with a delay of 30 and a clip sent at t=100, the button stays locked until
		// 130. Because `lastTimeRecord` starts at 0, recording is also locked until `Time.time`
		// passes `recordTurnDelay`.
		if (lastTimeRecord + recordTurnDelay > Time.time)
		{
			if (record_Button_Area)
			{
				record_Button_Area.gameObject.SetActive(false);
			}
			record_Button.interactable = false;
			recordLable.text = "WAIT FOR NEXT TURN";
			if (radioLed != null)
			{
				radioLed.color = Color.red;
			}
		}
		else
		{
			if (record_Button_Area)
			{
				record_Button_Area.gameObject.SetActive(true);
			}
			record_Button.interactable = true;
			recordLable.text = "HOLD TO TALK";
			if (radioLed != null)
			{
				radioLed.color = Color.green;
			}
		}
		// The touch target follows the button's state, so a locked button also stops catching
		// touches.
		record_Button.targetGraphic.raycastTarget = record_Button.interactable;
	}

	public void OnPressRecord()
	{
		StartRecord();
	}

	public void OnrReleaseRecord()
	{
		EndRecord();
	}

	public void StartRecord()
	{
		recordLable.text = "Recording...";
		startRecord = Time.time;
		isRecording = true;
		WalkieTalkie.P.Record();
	}

	public void EndRecord()
	{
		recordLable.text = "Sending...";
		// A clip shorter than one second is cancelled and doesn't start the cooldown. A longer one
		// is stopped, which sends it, and counted.
		if (recordTime < 1f)
		{
			CancelRecord();
		}
		else
		{
			WalkieTalkie.P.Stop();
			useCount++;
			lastTimeRecord = Time.time;
		}
		isRecording = false;
		recordTime = 0f;
		startRecord = 0f;
		// Invoke finds the method by name, so renaming `CloseChatWindow` breaks the delayed close.
		Invoke("CloseChatWindow", 0.5f);
	}

    public void ToggleMute()
    {
		AudioManager.PlayFxClip("Exit", 0.6f);
		WalkieTalkie.P.SetMute(!WalkieTalkie.P.mute);
		if (WalkieTalkie.P.mute)
		{
			muteButton.image.sprite = muteButtonSprtite;
		}
		else
		{
			muteButton.image.sprite = unMuteButtonSprite;
		}
	}

	public void CancelRecord()
	{
		WalkieTalkie.P.Cancel();
	}

	public void OpenChatWindow()
	{
		AnalyticsManager.DesignEvent(AnalyticsManager.Event.View, AnalyticsManager.Event.Radio);
		AudioManager.PlayFxClip("WalkieTalkie");
		canvasGroup.alpha = 1f;
		canvasGroup.blocksRaycasts = true;
		canvasGroup.interactable = true;
		ChekChatAvalable();
		isOpen = true;
		// The int overload excludes 4, so one of the three groups is chosen at random and listed.
		switch (UnityEngine.Random.Range(1, 4))
		{
		case 1:
			Change("rivalry");
			break;
		case 2:
			Change("hatred");
			break;
		case 3:
			Change("friendly");
			break;
		}
	}

	public void ToggleChatWindow()
	{
		if (isOpen)
		{
			CloseChatWindow();
		}
		else
		{
			OpenChatWindow();
		}
	}

	public void CloseChatWindow()
	{
		canvasGroup.alpha = 0f;
		canvasGroup.blocksRaycasts = false;
		canvasGroup.interactable = false;
		isOpen = false;
		// Refreshes the cooldown state even while the panel is hidden.
		ChekChatAvalable();
	}

	public void Reset()
	{
		Debug.Log("Reset Bisim");
		useCount = 0;
		// Zeroing `lastTimeRecord` measures the cooldown from game time 0 again.
		lastTimeRecord = 0f;
		CloseChatWindow();
	}

	private void On_Click_Chat(string id)
	{
		ChatMessage chatMessage = ShareResource.IdToChatMessage(id);
		if (chatMessage != null)
		{
			Match.SendChatMessage(id);
			AudioManager.PlayFxClip("Enter");
			if (inGame)
			{
				bool reverseCam = false;
				if (GameManager.P)
				{
					reverseCam = GameManager.P.reverseCam;
				}
				// In game, the sender's own message goes to the left player when its position is
				// Left, or Right when the camera is reversed; otherwise it goes to the right.
				// Outside a game it always goes to the left.
				if (Match.GetMyPositoin() == (reverseCam ? SessionPosition.Right : SessionPosition.Left))
				{
					playerLeft.ShowMessage(chatMessage, 4f);
				}
				else
				{
					playerRight.ShowMessage(chatMessage, 4f);
				}
			}
			else
			{
				playerLeft.ShowMessage(chatMessage, 4f);
			}
		}
		// The window closes even when the id matches no message.
		CloseChatWindow();
	}

	public void OnReciveSessionMessage(string messageId)
	{
		ChatMessage chatMessage = ShareResource.IdToChatMessage(messageId);
		if (chatMessage != null)
		{
			AudioManager.PlayAudioFx(ShareResource.instance.notificationAudioFx);
			if (inGame)
			{
				bool reverseCam = false;
				if (GameManager.P)
				{
					reverseCam = GameManager.P.reverseCam;
				}
				// Mirrors `On_Click_Chat`: the opponent's message goes to the side opposite the
				// local player's. Outside a game it always goes to the right.
				if (Match.GetMyPositoin() == (reverseCam ? SessionPosition.Left : SessionPosition.Right))
				{
					playerLeft.ShowMessage(chatMessage, 4f);
				}
				else
				{
					playerRight.ShowMessage(chatMessage, 4f);
				}
			}
			else
			{
				playerRight.ShowMessage(chatMessage, 4f);
			}
		}
	}

	/// <summary>
	/// Each static radio hook does nothing when no panel exists.
	/// </summary>
	public static void OnSpeakingRadio()
	{
		if (instance != null)
		{
			instance.radio_Btn.GetComponent<Animator>().SetTrigger("OnSpeaking");
		}
	}

	public static void OnTalkingRadio()
	{
		if (instance != null)
		{
			instance.radio_Btn.GetComponent<Animator>().SetTrigger("OnTalking");
		}
	}

	public static void OnEnSpeakingdRadio()
	{
		if (instance != null)
		{
			instance.radio_Btn.GetComponent<Animator>().SetTrigger("End");
			// Clears the cooldown and closes the panel once the opponent stops speaking.
			instance.Reset();
		}
	}
}
