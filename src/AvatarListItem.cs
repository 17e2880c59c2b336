/*
 * Drives one row of the avatar shop. `SetInfo` shows exactly one of three tags (in use, use, or
 * buy) and wires the row's button to match. `Set` equips the avatar through `ProfileUI`. `Buy`
 * opens a confirm box whose callbacks unlock and then equip the avatar.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AvatarListItem : MonoBehaviour
{
	public Image icon;

	public TextMeshProUGUI price;

	public Image useTag;

	public Image inUseTag;

	public Image buyTag;

	private Button btn;

	private AvatarInfo avatar;

	private void Awake()
	{
		// `SetInfo` uses this button, so it must run after `Awake`.
		btn = GetComponent<Button>();
	}

	public void SetInfo(AvatarInfo avatarInfo)
	{
		avatar = avatarInfo;
		avatarInfo.SetAvatarToImage(icon);
		AvatarInfo equippedAvatar = GameNetwork.instance.GetAvatar().GetAvatarInfo();
		buyTag.gameObject.SetActive(false);
		inUseTag.gameObject.SetActive(false);
		useTag.gameObject.SetActive(false);
		// Clears earlier handlers so that calling `SetInfo` again on the same row doesn't stack
		// clicks.
		btn.onClick.RemoveAllListeners();
		if (avatar == equippedAvatar)
		{
			inUseTag.gameObject.SetActive(true);
		}
		else if (avatar.isUnlocked())
		{
			useTag.gameObject.SetActive(true);
			btn.onClick.AddListener(Set);
		}
		else
		{
			buyTag.gameObject.SetActive(true);
			// Builds TextMeshPro rich text; for example, a price of 150 gives "Buy
			// <b>150<space=3><sprite name="coin">".
			price.text = "Buy <b>" + avatarInfo.GetPrice().ToString() + "<space=3><sprite name=\"coin\">";
			btn.onClick.AddListener(Buy);
		}
	}

	public void Set()
	{
		ProfileUI.p.SetAvatar(avatar.id);
		AudioManager.PlayFxClip("Exit", 0.6f);
	}

	public void Buy()
	{
		UpgradeMessageBox.p.ShowAvatar(avatar, delegate
		{
			// When `UseCoins` returns false, nothing is unlocked and the GemShop window opens
			// instead.
			if (GameNetwork.UseCoins(avatar.GetPrice(), true, AnalyticsManager.ItemIds.BuyAvatar))
			{
				avatar.Unlock();
				Set();
			}
			else
			{
				MainMenu.FindMenuWindow("GemShop").Open();
			}
		}, delegate
		{
			avatar.Unlock();
			Set();
		});
	}
}
