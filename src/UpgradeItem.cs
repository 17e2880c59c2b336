using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop list row ordered by order, with a buy button that is disabled while locked.
/// </summary>
public class UpgradeItem : MonoBehaviour
{ 
	
	public Ammo ammo;
	public int order = 1;
	public enum ItemType {Ammo = 1 , Gun , Tank }

	public ItemType type = ItemType.Ammo;
	public bool locked = false;
	public Color lockedColor;
	public int price = 0;
	public Button buyBtn;
	public Image icon;

    private Text lable;

    void Awake()
	{
		// Sibling index is set again in every Update, so the row keeps its position when siblings
		// are added later.
		this.transform.SetSiblingIndex(order);
    }

    // Use this for initialization
    void Start ()
    {
        // Runs only when no button is assigned, and then takes the child named Buy.
        if (buyBtn == null)
        {
            buyBtn = transform.Find("Buy").GetComponent<Button>();
        }
		if (buyBtn == null)
			return;
	}

    // Update is called once per frame
    void Update ()
    {
		transform.SetSiblingIndex(order);

		if (buyBtn != null)
		{
			buyBtn.interactable = !locked;
		}
	}
	public void OnFocus()
	{
		if (buyBtn != null)
			buyBtn.gameObject.SetActive(true);
	}
	public void OnDeFocus()
	{
		if (buyBtn != null)
			buyBtn.gameObject.SetActive(false);
	}
	public void Buy()
	{
		Debug.Log("Bye succes");
    }
}
