/*
 * Builds a scrollable list of avatar entries. Each time the object is enabled, it destroys the
 * existing entries under the scroll content, clones a template item once per avatar returned by
 * AvatarManager.GetAllAvatar, and scrolls back to the start. The static p holds the most recently
 * awakened instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileAvatarList : MonoBehaviour {

	public static ProfileAvatarList p;
	public AvatarListItem avatarItem_ref;
	public ScrollRect avatarListScroll;

	// Use this for initialization
	void Awake () {
		p = this;
	}

	void Start () {
		// Hides the template so it never appears as an entry itself; each clone is activated
		// separately in RefreshAvatarList.
		avatarItem_ref.gameObject.SetActive(false);
	}

	void OnEnable()
	{
		RefreshAvatarList();
	}
	// Update is called once per frame
	void Update () {
		
	}

	public void RefreshAvatarList()
	{
		ClearAvatarList();
		AvatarInfo[] avatars = AvatarManager.GetAllAvatar();
		RectTransform parent = avatarListScroll.content;
		foreach(AvatarInfo avatarInfo in avatars)
		{ 
			AvatarListItem item = Instantiate(avatarItem_ref);
      item.gameObject.SetActive(true);
			item.SetInfo(avatarInfo);
			item.transform.parent = parent.transform;
			item.gameObject.SetActive(true);
			RectTransform itemRect = item.GetComponent<RectTransform>();
			itemRect.localScale = Vector3.one;
		}
		// A value of 0 moves the horizontal scroll to its left end.
		avatarListScroll.horizontalNormalizedPosition = 0f;
	}
	public void ClearAvatarList()
	{
		AvatarListItem[] itemList = avatarListScroll.content.GetComponentsInChildren<AvatarListItem>();
		foreach(AvatarListItem item in itemList)
		{
			// Skipping the template keeps it alive for later refreshes, even if it sits under the
			// scroll content.
			if(item != avatarItem_ref)
			{
				Destroy(item.gameObject);
			}
		}
	}
	public void Close() {
		gameObject.SetActive(false);
	}
}
