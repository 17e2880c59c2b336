/*
 * Shows one challenge cell on a map and reports clicks upward. Each frame, `Update` copies
 * `data.show` and `data.isCompleted` onto the image. A click sends `data` up the hierarchy as
 * "SetChallenge", which `ChallengeManager` handles.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeCell : MonoBehaviour
{
	public int id;

	public Image icon;

	public Sprite normalIcon;

	public Sprite completeIcon;

	public ChallengeCellData data;

	private void Start()
	{
		if (icon == null)
		{
			icon = GetComponent<Image>();
		}
		Button button = GetComponent<Button>();
		button.onClick.AddListener(delegate
		{
			OnClick();
		});
		// Replaces any inspector value with the league icon looked up by `data.legauename`.
		normalIcon = ShareResource.GetLeagueCellIcon(data.legauename);
	}

	private void Update()
	{
		// A hidden cell is disabled outright, so its gray tint only matters if something else
		// re-enables the image.
		icon.enabled = data.show;
		if (!data.show)
		{
			icon.color = Color.gray;
		}
		else
		{
			icon.color = Color.white;
		}
		if (data.isCompleted)
		{
			icon.sprite = completeIcon;
		}
		else
		{
			icon.sprite = normalIcon;
		}
	}

	public void OnClick()
	{
		// Missing receivers are tolerated, so a cell outside a manager's hierarchy does nothing
		// when clicked.
		SendMessageUpwards("SetChallenge", data, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Runs in the editor, so the show/hide tint is visible in the scene view while editing.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (data.show)
		{
			icon.color = Color.white;
		}
		else
		{
			icon.color = Color.gray;
		}
	}
}
