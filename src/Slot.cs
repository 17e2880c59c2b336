/*
 * A UI slot that shows one Ammo item, greys out and disables its Button while inactive, and eases
 * its scale toward a target size every frame. SetAmmo stores the ammo, derives Active from its
 * unlock state and calls Refresh to update the sprite and name. Open enlarges the slot, shows its
 * child named Fire and moves it to the front; Fire notifies UIManager.P, deactivates the slot,
 * counts the use and closes it. Start caches the RectTransform that Update, Open and ForceToFront
 * use.
 */
using UnityEngine;
using UnityEngine.UI;

public class Slot : MonoBehaviour
{
	public Ammo ammo;
	public string name;
	public int value;
	public Image image;
	public Text lable;
	[Range (0, 3)]
	public int amount;
	public bool active = true;

	private RectTransform slot;
	private Image img { get; set; }
	private float size = 1;
	private float changeSizeSpeed = 1;
	private GameObject fireBtn;
	private Button btn;

	public int useCount;

	public int Amount {
		get { return amount; }
		set {
			// Clamps into 0..3 to match the Range attribute; for example, 5 becomes 3 and -1
			// becomes 0.
			amount = Mathf.Max (Mathf.Min (value, 3), 0);
		}
	}

	public bool Active {
		get { return active; }
		set {

			if (image != null) {
				if (!value) {
					image.color = new Color (0.22f, 0.22f, 0.22f);
				} else {
					image.color = Color.white;
				}
			}
			if (btn != null) {
				btn.interactable = value;
			}
			active = value;
		}
	}

	void Start ()
	{
		img = GetComponent<Image> ();
		btn = GetComponent<Button> ();
		useCount = 0;
		slot = GetComponent<RectTransform> ();
		SetAmount (amount);
		fireBtn = Utility.FindInChilld (transform, "Fire");

	}

	void Update ()
	{
		// Runs the setter every frame so that values written straight to the public field, for
		// example from the Inspector, still update the tint and the button.
		Active = active;
		// Each frame closes a Time.deltaTime * changeSizeSpeed fraction of the gap to the target
		// scale, so a higher speed settles faster.
		slot.localScale = Vector3.Lerp (slot.localScale, new Vector3 (size, size, 1), Time.deltaTime * changeSizeSpeed);
	}

	public void Use ()
	{
		useCount++;
	}

	public void ChangeSlotSize (float size, float speed)
	{
		this.size = size;
		changeSizeSpeed = speed;
	}

	public void Open ()
	{
		Open (6);
	}

	public void Open (int speed)
	{
		// Inactive slots ignore opening, so locked or already fired ammo can't be enlarged and
		// can't show the fire button.
		if (!Active)
			return;
		
		if (fireBtn != null)
			fireBtn.SetActive (true);

		ChangeSlotSize (1.2f, speed);
		ForceToFront ();
	}

	public void Close ()
	{
		if (fireBtn != null)
			fireBtn.SetActive (false);

		ChangeSlotSize (1, 3);
	}

	public void ForceClose ()
	{
		if (fireBtn != null)
			fireBtn.SetActive (false);

		ChangeSlotSize (1, 20);
	}

	public void ForceToFront ()
	{
		slot.SetSiblingIndex (100);
	}


	public void SetAmount(int value){
		Amount = value;
	}
	public void Refresh ()
	{
		if (ammo == null) {
			image.enabled = false;
			return;
		}

		image.enabled = true;
		image.sprite = ammo.GetSprite ();
		name = ammo.ammoName;
	}

	public void SetAmmo (Ammo ammoItem)
	{
		ammo = ammoItem;

		if (ammo != null) {
			// Locked ammo leaves the slot inactive, which also makes its button non-interactable
			// through the Active setter.
			Active = ammo.isUnlock ();
		} else {
			Active = false;
		}
		Refresh ();
	}

	public void Fire ()
	{
		UIManager.P.Fire ();
		// Because Open returns early while the slot is inactive, a fired slot can't be reopened
		// until Active is set true again, for example by SetAmmo.
		Active = false;
		Use ();
		Close ();
	}

}
