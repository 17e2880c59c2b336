/*
 * Drives one card of the armory screen for an Ammo asset. RefreshUI rebuilds the card's click
 * listeners, lock state, labels, icon and background from the assigned Ammo. Start, when an item
 * was already assigned, or SetInfo runs the first refresh. Clicks are forwarded to Upgrade.p
 * together with this card. Each refresh destroys the first UIAmmoIcon found under the icon image
 * and instantiates a new one from the item's prefab. RefreshIcon then darkens that icon when the
 * item is locked or already in the Inventory.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AmmoItem : MonoBehaviour {
	RectTransform rectTransform;
	public Ammo item;
	public TextMeshProUGUI lable;
	public TextMeshProUGUI value;
	public Image icon;
	public Image lockIcon;
    public UpgradeProgress upgradeSlider;
    public Button upgradeBtn;
	public Button btn;
    public RectTransform buyPanel;
	public Image backGroundImg;
	public Sprite lightBackground;
	public Sprite mediumBackGround;
	public Sprite heavyBackRound;
	public GameObject commingSon;
    /// <summary>
    /// Holds the icon from the latest RefreshUI that found a prefab; ShowBlackIcon and
    /// ShowNormalIcon act on it.
    /// </summary>
    UIAmmoIcon ammoIcon;

    /// <summary>
    /// Cached in Awake, so GetRectTransform has a value before Start runs.
    /// </summary>
    private void Awake() {
        rectTransform = GetComponent<RectTransform>();
    }

	/// <summary>
	/// Refreshes only when the item was assigned beforehand; otherwise SetInfo must be called.
	/// </summary>
	void Start () {
        if (item) {
	        RefreshUI(true);    
        }			
	}


    public RectTransform GetRectTransform() {
        return rectTransform;
    }

    public void SetInfo(Ammo ammo) {
        item = ammo;
        RefreshUI(true);
    }



    public void BuyItem() {
        Debug.Log("BuyIt");

        if (item.ammoType == AmmoType.Changable) {
        }
    }

    /// <summary>
    /// chekForUpgradeBadge only gates the random upgrade-available badge; the first-gift path calls
    /// back with false.
    /// </summary>
    public void RefreshUI(bool chekForUpgradeBadge = false) {
        if (!item) {
            Debug.Log("cant find item");
            return;
        }

        // The badge is hidden first, so it reappears only when the conditions near the end of the
        // unlocked branch hold.
        upgradeSlider.HideAvlableBadge();
        upgradeSlider.SetSliderMaxValue(item.GetMaxUpgrade());
        if (!item.comingSoon) {
            // Listeners are cleared before being added, so repeated refreshes don't stack
            // handlers; coming-soon items skip this block and keep their existing listeners.
            btn.onClick.RemoveAllListeners();
            upgradeBtn.onClick.RemoveAllListeners();

            if (item.isUnlock()) {
                // An unlocked SuperPower card buys a pack when clicked; any other unlocked card
                // selects the item.
                btn.onClick.AddListener(delegate () {  
                    if (item.ammoType == AmmoType.SuperPower)  {
                        Upgrade.p.BuyItem(this);
                    } else {
                        Upgrade.p.SelectItem(this);    
                    }

                });
            } else {
                btn.onClick.AddListener(ShowOpenlevel);
            }

            if (!item.IsMaxUpgrade()) {
                upgradeBtn.onClick.AddListener(delegate () {
                    Upgrade.p.UpgradeItem(this);
                });
            } else {
                upgradeBtn.onClick.AddListener(delegate () {
                    MessageBox.ShowShortMessage("It\'s maxed!", upgradeBtn.transform.position, 1);
                }); 
            }

            if (commingSon != null) {
                commingSon.SetActive(false);
            }
        } else {
            if (commingSon != null) {
                commingSon.SetActive(true);
            }
        }

        // The label holds the unlock level, but it stays visible only while the item is locked.
        if (item.ammoType == AmmoType.SuperPower) {
            lable.text = "Level\n<size=20>" + item.unlockArmor;
            value.text = item.count.ToString();
        }

        // Removes the icon left by an earlier refresh before a new one is instantiated.
        UIAmmoIcon oldIcon = icon.GetComponentInChildren<UIAmmoIcon>();
        if (oldIcon != null) {
            Destroy(oldIcon.gameObject);
        }

        var ammoIconPrefab = item.GetIcon();
        if (ammoIconPrefab) {
            ammoIcon = Instantiate(ammoIconPrefab, icon.transform);
        }

        if (ammoIcon != null) {
            if (!item.isUnlock()) {
                lable.gameObject.SetActive(true);
                ammoIcon.SetLock(true);
                if (!item.comingSoon) {
                    // A coming-soon item shows the coming-soon object instead of the lock icon.
                    lockIcon.gameObject.SetActive(true);    
                }
                // Hides the slider's parent container as a whole, not only the slider.
                upgradeSlider.transform.parent.gameObject.SetActive(false);
                upgradeBtn.interactable = false;
                if (item.ammoType == AmmoType.SuperPower) {
                    buyPanel.gameObject.SetActive(false);
                }
            } else {
                lable.gameObject.SetActive(false);
                lockIcon.gameObject.SetActive(false); 
                upgradeSlider.transform.parent.gameObject.SetActive(true);
                upgradeBtn.interactable = true;
                btn.interactable = true;
                ammoIcon.SetLock(false);
                if (item.ammoType == AmmoType.SuperPower) {
                    buyPanel.gameObject.SetActive(true);
                    // The gift message is shown once per item: CollectFirstGift records it, and
                    // the card is then redrawn with the badge roll turned off.
                    if (!item.FirstGiftCollected()) {

                        switch (item.gunType) {
                            case GunType.AirForce:
                             UpgradeMessageBox.p.Show("Congratulations!", 
                             "Airforce Power Unlocked." +
                             "\n<size=90%><color=#FFD800ff>Have the first pack for free!</color></size>" +
                             "\n Tough situation?! Use this for a game-changing event!",
                             item.GetIcon().GetSprite(),
                             null, "Unlock");
                            break;
                            case GunType.Drone:
                            UpgradeMessageBox.p.Show("Congratulations!",
                             "Drone Power Unlocked." +
                             "\n<size=90%><color=#FFD800ff>Have the first pack for free!</color></size>" +
                             "\n Go in for a kill with this powerful toy!",
                             item.GetIcon().GetSprite(),
                             null, "Unlock");

                            break;
                            case GunType.Shield:
                            UpgradeMessageBox.p.Show("Congratulations!",
                             "Shield Power Unlocked." +
                             "\n<size=90%><color=#FFD800ff>Have the first pack for free!</color></size>" +
                             "\n Use this before you fire!Your opponent will never know!",
                             item.GetIcon().GetSprite(),
                             null, "Unlock");

                            break;
                         }
                        item.CollectFirstGift();
                        RefreshUI(false);
                    }
                }
                //update progress
                upgradeSlider.value = item.upgradeLevel;

                // The badge needs the first tutorial to be done, the item not maxed, the caller's
                // flag set, and online coins at least the upgrade price. For example, 500 coins
                // against a price of 400 shows it. The value passed is random, between 0.5 and
                // 1.5.
                if (TutorialManager.IsDoneFirstTutorial() && !item.IsMaxUpgrade()) {
                    if (chekForUpgradeBadge) {
                        if (GameNetwork.GetOnlineCoins(true) >= item.GetUpgradePrice()) {
                            upgradeSlider.ShowAvlableBadge(Random.Range(0.5f, 1.5f));
                        }
                    }
                }
            }
            // Stretches the icon over its parent: anchors 0 to 1 with a zero sizeDelta give it the
            // parent's size. Scale and rotation are reset so the prefab's own transform values
            // don't carry over.
            var iconRect = ammoIcon.GetComponent<RectTransform>();
            iconRect.anchorMin = Vector2.zero;
            iconRect.anchorMax = Vector2.one;
            iconRect.sizeDelta = Vector2.zero;
            iconRect.anchoredPosition = Vector2.zero;
            iconRect.localScale = Vector3.one;
            iconRect.localRotation = Quaternion.Euler(Vector3.zero);

            // The plain Image is hidden so only the instantiated icon is drawn.
            icon.enabled = false;

        } else {
            // When there is no instantiated icon, the item's own sprite is shown. The Image takes
            // this component's enabled state.
            icon.enabled = enabled;
            icon.sprite = item.sprite;
        }

        // Only Changable ammo gets a background by level; any other type keeps its current sprite.
        if (item.ammoType == AmmoType.Changable) {
            

            if (item.ammoLevel == AmmoLevel.Light) {
                backGroundImg.sprite = lightBackground;
            }
            if (item.ammoLevel == AmmoLevel.Medium) {
                backGroundImg.sprite = mediumBackGround;
            }
            if (item.ammoLevel == AmmoLevel.Heavy) {
                backGroundImg.sprite = heavyBackRound;
            }


            
        }

        RefreshIcon();
    }

	public void RefreshIcon(){
		// A locked item, or one already in the Inventory, is drawn black.
		if (!item.isUnlock() || Inventory.isExist(item)){
			ShowBlackIcon();
		}
		else{
			ShowNormalIcon();
		}
	}

	public void ShowBlackIcon(){
		ammoIcon.ShowBlack();
	}

	public void ShowNormalIcon(){
		ammoIcon.ShowNormal();
	}

	/// <summary>
	/// Bound to clicks on locked cards. Only Changable and SuperPower items show a message.
	/// </summary>
	public void ShowOpenlevel(){
        if (item.ammoType == AmmoType.Changable)
        {
            MessageBox.ShowShortMessage("Upgrade your armory first!", transform.position, 1);
        }

        if (item.ammoType == AmmoType.SuperPower)
        {
            MessageBox.ShowShortMessage("Unlock in Level " + item.unlockArmor, transform.position, 1);
        }


	}

}
