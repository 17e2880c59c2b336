/*
 * Drives one shared purchase and upgrade dialog for projectiles, power-ups, armor, defense, tanks,
 * tank themes and avatars, reached through the static instance p. Every Show method first calls
 * OpenWindow, which cancels any running effect, and then ResetElemets, which restores every widget
 * to a neutral state before the caller's title, icon, XP and price are filled in. Prices go
 * through GetPayMethod and SetUpPayButtons, which decide which of the coin, gem and video buttons
 * appear and bind them to CoinPay, GemPay or VideoPay. A successful payment runs the caller's
 * callback and then closes the window, either at once or after the upgrade animation played by the
 * PlayEffect coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using TankToTank;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeMessageBox : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake; the static Close and PlayEffect check it for null so they do nothing
    /// before this component exists.
    /// </summary>
    public static UpgradeMessageBox p;
    public WindowsOpener upgradeWindow;
    public TextMeshProUGUI title;
    public Button closeBtn;
    public CustomButton buyBtn;
    public CustomButton buyGemBtn;
    public Button videoBtn;
    public TextMeshProUGUI description;
    public Image icon;
    public RawImage tankIcon;
    public GameObject xpParent;
    public TextMeshProUGUI xpValue;
    public TextMeshProUGUI xpLable;
    public ThemeSelectorUI themeSelector;
    public RectTransform bulletPropertiesPanel;
    public BulletPropertiesUISlot propertiesSlot;
    private System.Action onClose_Listener = null;
    /// <summary>
    /// Cleared by ShowAds so Hide cannot close the window while an ad plays; only ResetElemets sets
    /// it back to true.
    /// </summary>
    private bool canHide = true;

    /// <summary>
    /// Which buttons SetUpPayButtons shows; GetPayMethod picks one from the coin price, and
    /// ShowBuySuperPower forces Gem.
    /// </summary>
    public enum PayMethods
    {
        Coin,
        CoinAndGem,
        CoinAndVideo,
        Gem
    }

    /// <summary>
    /// Only Upgrade plays an animation in PlayEffectProccess; None and Buy run the completion
    /// callback without waiting.
    /// </summary>
    public enum EffectType
    {
        None,
        Upgrade,
        Buy
    }

    /// <summary>
    /// ShowTank checks each value separately, so a value other than 1 or 2 leaves the cost at 0 and
    /// keeps the labels set by ResetElemets.
    /// </summary>
    public enum MessageType
    {
        Upgrade = 1,
        Buy = 2
    }

    private void Awake()
    {
        // Assigned in Awake so the instance exists before other objects call the static helpers in
        // their Start.
        p = this;
    }

    private void Start()
    {
        upgradeWindow.Hide();
    }

    private void FixeUpdate()
    {
    }

    /// <summary>
    /// Stopping all coroutines first cancels any pending upgrade effect, so its delayed Close
    /// cannot hide the window that is being reopened.
    /// </summary>
    void OpenWindow()
    {
        p.StopAllCoroutines();
        p.PlayFx("Enter", 0.6f);
        upgradeWindow.Open();
    }


    /// <summary>
    /// Clears all listeners and actions on the close, video, buy and gem buttons, so callbacks
    /// bound for a previous item never fire for the next one; callers must call it after OpenWindow
    /// and before setting their own content. Icon scale and rotation are restored because some Show
    /// methods enlarge, mirror or tilt the icon.
    /// </summary>
    public void ResetElemets()
    {
        bulletPropertiesPanel.gameObject.SetActive(false);
        title.text = "No Title";
        description.text = "No Descriptions";
        closeBtn.onClick.RemoveAllListeners();
        videoBtn.onClick.RemoveAllListeners();
        buyBtn.RemoveAllActions();
        buyGemBtn.RemoveAllActions();
        SetBuyValue("0");
        buyBtn.gameObject.SetActive(true);
        buyGemBtn.gameObject.SetActive(true);
        buyBtn.Setlable("Upgrade");
        themeSelector.gameObject.SetActive(false);
        videoBtn.gameObject.SetActive(false);
        icon.gameObject.SetActive(false);
        icon.transform.localScale = Vector3.one;
        icon.rectTransform.eulerAngles = Vector3.zero;
        HideTankIcon();
        ShowXp(true);
        canHide = true;
    }


    /// <summary>
    /// Plain message box: XP and the gem button are hidden and btnLable is shown as the buy
    /// button's value text. With OnAccept the button only runs that callback and leaves the window
    /// open; without it the button plays the upgrade effect and closes.
    /// </summary>
    public void Show(string title, string descript, Sprite spriteIcon, System.Action OnAccept = null,
        string btnLable = "OK")
    {
        OpenWindow();
        ResetElemets();
        ShowXp(false);
        icon.gameObject.SetActive(true);
        buyGemBtn.gameObject.SetActive(false);
        this.title.text = title;
        description.text = descript;
        icon.sprite = spriteIcon;
        SetBuyValue(btnLable);
        buyBtn.Setlable("");
        buyBtn.RemoveAllActions();
        if (OnAccept != null)
            buyBtn.GetButton().onClick.AddListener(() => { OnAccept(); });
        else
            buyBtn.GetButton().onClick.AddListener(() => { CloseWithEffect(); });
    }


    /// <summary>
    /// Icon shows the next upgrade level; gem price is derived from the coin price. At maximum
    /// level no pay action is bound, since ResetElemets removed the earlier ones.
    /// </summary>
    public void ShowProjectileUpgrade(long coinPrice, Ammo ammo, System.Action OnBuy)
    {
        OpenWindow();
        ResetElemets();
        buyBtn.gameObject.SetActive(true);
        icon.gameObject.SetActive(true);
        buyBtn.Setlable("Upgrade");
        title.text = "UPGRADE";
        SetXpTitle("Upgrade Gives");
        SetXp(Formula.BulletUpgradeXp(ammo.upgradeLevel, ammo.properties.name));
        var gemPrice = GameNetwork.CoinsToGem(coinPrice);
        icon.sprite = ammo.GetIconFromUpgrade(ammo.upgradeLevel + 1);
        if (ammo.ammoType == AmmoType.Changable)
        {
            description.text = "Increase overall damage and efficiency";
            icon.rectTransform.eulerAngles = new Vector3(0, 0, 25);
            Debug.Log("Rotate the Icon");
        }

        var properties = ammo.properties;
        if (properties.upgradeItems.Count > 0) bulletPropertiesPanel.gameObject.SetActive(true);
        // Old rows are destroyed before new ones are created from the propertiesSlot template, so
        // the panel matches the current ammo's upgradeItems.
        BulletPropertiesUISlot[] slots = bulletPropertiesPanel.GetComponentsInChildren<BulletPropertiesUISlot>();
        foreach (var s in slots)
        {
            Destroy(s.gameObject);
        }

        for (int i = 0; i < properties.upgradeItems.Count; i++)
        {
            UpgradableItem.Properties.Item item = properties.upgradeItems[i];
            BulletPropertiesUISlot slot = Instantiate(propertiesSlot, bulletPropertiesPanel);
            // Each property row shows the current and next level; for example, if GetValueUpgrade
            // gives 10 at level 2 and unlockArmor is 1, value is 10 + 2 + 0.6 = 12.6, and
            // nextValue repeats this with level 3.
            float value = item.GetValueUpgrade(properties, ammo.upgradeLevel) + ammo.upgradeLevel + ammo.unlockArmor * 0.6f;
            float nextValue = item.GetValueUpgrade(properties, ammo.upgradeLevel + 1) + (ammo.upgradeLevel + 1) +
                              ammo.unlockArmor * 0.6f;
            slot.SetInfo(item.type.ToString(), item.GetIcon(), value, nextValue);
            slot.gameObject.SetActive(true);
        }


        string[] messages =
        {
            "Upgrade your projectile to gain the upper hand in battle",
            "Each upgrade makes victory easier",
            "Want to destroy your opponents faster?"
        };

        // Random.Range with int bounds excludes the upper bound, so the index is 0, 1 or 2.
        description.text = messages[UnityEngine.Random.Range(0, messages.Length)];
        if (ammo.IsMaxUpgrade())
        {
            SetBuyValue("Maximum!");
        }
        else
        {
            SetUpPayButtons(coinPrice, gemPrice, GetPayMethod(coinPrice), AnalyticsManager.ItemIds.BulletUpgrade,
                OnBuy);
        }
    }


    /// <summary>
    /// Same flow as ShowProjectileUpgrade but with power-up XP and analytics id; Shield, AirForce
    /// and Drone get their own icon scale and text, and other gun types keep the unit scale and
    /// generic text.
    /// </summary>
    public void ShowSuperPowerUpgrade(long coinPrice, Ammo ammo, System.Action OnBuy)
    {
        OpenWindow();
        ResetElemets();
        icon.gameObject.SetActive(true);
        buyBtn.Setlable("Upgrade");
        title.text = "UPGRADE";
        SetXpTitle("Upgrade Gives");
        SetXp(Formula.PowerUpgradeXp(ammo.upgradeLevel, ammo.properties.name));
        var gemPrice = GameNetwork.CoinsToGem(coinPrice);
        icon.sprite = ammo.GetIconFromUpgrade(ammo.upgradeLevel + 1);
        description.text = "Increase overall damage and efficiency";
        icon.rectTransform.eulerAngles = Vector3.zero;
        switch (ammo.gunType)
        {
            case GunType.Shield:
                icon.rectTransform.localScale = Vector3.one * 0.9f;
                description.text = $"<size=90%>Upgrade your Shield\n to make it look more AWESOME!";
                break;
            case GunType.AirForce:
                icon.rectTransform.localScale = Vector3.one * 1.4f;
                description.text = $"<size=90%>Increase the power of your Air Force!";
                break;
            case GunType.Drone:
                icon.rectTransform.localScale = Vector3.one * 1.4f;
                description.text = $"<size=90%>Increase the power of your Drone Attack!";
                break;
        }

        var properties = ammo.properties;
        if (properties.upgradeItems.Count > 0) bulletPropertiesPanel.gameObject.SetActive(true);
        BulletPropertiesUISlot[] slots = bulletPropertiesPanel.GetComponentsInChildren<BulletPropertiesUISlot>();
        foreach (var s in slots)
        {
            Destroy(s.gameObject);
        }

        for (int i = 0; i < properties.upgradeItems.Count; i++)
        {
            UpgradableItem.Properties.Item item = properties.upgradeItems[i];
            BulletPropertiesUISlot slot = Instantiate(propertiesSlot, bulletPropertiesPanel);
            float value = item.GetValueUpgrade(properties, ammo.upgradeLevel) + ammo.upgradeLevel + ammo.unlockArmor * 0.6f;
            float nextValue = item.GetValueUpgrade(properties, ammo.upgradeLevel + 1) + (ammo.upgradeLevel + 1) +
                              ammo.unlockArmor * 0.6f;
            slot.SetInfo(item.type.ToString(), item.GetIcon(), value, nextValue);
            slot.gameObject.SetActive(true);
        }

        if (ammo.IsMaxUpgrade())
        {
            SetBuyValue("Maximum!");
        }
        else
        {
            SetUpPayButtons(coinPrice, gemPrice, GetPayMethod(coinPrice), AnalyticsManager.ItemIds.UpgradePowerUp,
                OnBuy);
        }
    }


    /// <summary>
    /// Power-ups are bought with gems only: the coin price passed to SetUpPayButtons is 0 and
    /// PayMethods.Gem shows just the gem button, priced from ammo.coinPrice.
    /// </summary>
    public void ShowBuySuperPower(Ammo ammo, System.Action onBuy)
    {
        OpenWindow();
        ResetElemets();
        icon.gameObject.SetActive(true);
        title.text = "BUY ITEM";
        buyBtn.Setlable("Buy");
        SetXpTitle("Buy Gives");
        description.text = "Do you want to buy this item ?";
        var gemPrice = GameNetwork.CoinsToGem(ammo.coinPrice);
        icon.sprite = ammo.GetIconFromUpgrade(ammo.upgradeLevel + 1);
        description.text = "Increase overall damage and efficiency";
        icon.rectTransform.eulerAngles = Vector3.zero;
        switch (ammo.gunType)
        {
            case GunType.Shield:
                icon.rectTransform.localScale = Vector3.one * 0.9f;
                break;
            case GunType.AirForce:
                icon.rectTransform.localScale = Vector3.one * 1.4f;
                break;
            case GunType.Drone:
                icon.rectTransform.localScale = Vector3.one * 1.4f;
                break;
        }

        title.text = "BUY POWERUP";
        SetXp(Formula.BuyPowerUpXp(ammo.upgradeLevel, ammo.properties.name));
        switch (ammo.gunType)
        {
            case GunType.Shield:
                description.text = "A Pack of 9 Shields.\nConfirm?";
                break;
            case GunType.AirForce:
                description.text = "A Pack of 6 Air Force Attacks.\nConfirm?";
                break;
            case GunType.Drone:
                description.text = "A Pack of 3 Drone Powers.\nConfirm?";
                break;
        }

        SetUpPayButtons(0, gemPrice, PayMethods.Gem, AnalyticsManager.ItemIds.BuyPowerup, onBuy);
    }


    /// <summary>
    /// The video option appears only when the price is at most the video-ad coin cost and an ad is
    /// ready in the Upgrade zone; the gem button is hidden in that case even if the player is at
    /// level 2 or lower and the video button stays hidden.
    /// </summary>
    public void SetUpAds(System.Action OnWatchAds, long price)
    {
        if (price <= Formula.VideoAdCoinCost() && AdsManager.ReadyAdsCount(Zone.Upgrade) > 0)
        {
            if (GameNetwork.GetLevel() > 2) videoBtn.gameObject.SetActive(true);
            buyGemBtn.gameObject.SetActive(false);
            if (OnWatchAds != null)
            {
                videoBtn.onClick.RemoveAllListeners();
                videoBtn.onClick.AddListener(() => { ShowAds(OnWatchAds); });
            }
        }
    }

    /// <summary>
    /// Holds the game network and blocks Hide for the whole ad. Only a Finished result with a
    /// callback runs OnFinishAds and then starts CloseWithEffect, so a skipped or failed ad leaves
    /// the window open and canHide false until the next ResetElemets.
    /// </summary>
    public void ShowAds(System.Action OnFinishAds)
    {
        canHide = false;
        GameNetwork.Hold();
        AdsManager.ShowAds(result =>
        {
            if (result == AdsShowResult.Finished && OnFinishAds != null)
            {
                OnFinishAds();
                CloseWithEffect();
            }
        }, Zone.Upgrade);
    }


    public void ShowPimpTank(long coinPrice, TankProperties tank, System.Action OnBuy)
    {
        OpenWindow();
        ResetElemets();
        title.text = "PIMP YOUR TANK";
        description.text = "\n<size=80%>Make your tank more mean-looking!</size>";
        buyBtn.Setlable("Upgrade");
        TankData tankData = tank.GetTankData();
        // The incremented upgrade is what ShowTankIcon previews, so the player sees the tank as it
        // will look after pimping.
        tankData.upgrade++;
        long gemPrice = GameNetwork.CoinsToGem(coinPrice);
        SetXpTitle("Upgrade Gives");
        SetXp(tank.GetPimpXp());
        ShowTankIcon(tankData);
        SetUpPayButtons(coinPrice, gemPrice, GetPayMethod(coinPrice), AnalyticsManager.ItemIds.TankPimp, OnBuy);
    }

    public void ShowBuyTank(long coinPrice, TankProperties tank, System.Action OnBuy)
    {
        OpenWindow();
        ResetElemets();
        title.text = "BUY TANK";
        description.text = "\nUnlock this tank";
        buyBtn.Setlable("Unlock");
        TankData tankData = tank.GetTankData();
        long gemPrice = GameNetwork.CoinsToGem(coinPrice);
        SetXpTitle("Buy Gives");
        SetXp(tank.GetBuyXp());
        ShowTankIcon(tankData);
        SetUpPayButtons(coinPrice, gemPrice, GetPayMethod(coinPrice), AnalyticsManager.ItemIds.BuyTank, OnBuy);
    }


    /// <summary>
    /// Unlike the other Show methods, the buy button here takes no coins or gems: it runs OnBuy and
    /// closes, so the caller's OnBuy must do any payment. The displayed cost is GetPimpCost or
    /// GetCost, converted to gems when useGem is true, while the ad offer is set up only for coin
    /// pricing.
    /// </summary>
    public void ShowTank(TankProperties tank, System.Action OnBuy, System.Action OnWatchAds = null,
        MessageType messageType = MessageType.Upgrade, bool useGem = false)
    {
        OpenWindow();
        ResetElemets();
        buyBtn.gameObject.SetActive(true);
        TankData tankData = tank.GetTankData();
        long cost = 0;
        if (messageType == MessageType.Upgrade)
        {
            tankData.upgrade++;
            cost = tank.GetPimpCost();
            SetXpTitle("Upgrade Gives");
            SetXp(tank.GetPimpXp());
            title.text = "PIMP YOUR TANK";
            description.text = "\n<size=80%>Make your tank more mean-looking!</size>";
            buyBtn.Setlable("Upgrade");
        }

        if (messageType == MessageType.Buy)
        {
            cost = tank.GetCost();
            SetXpTitle("Buy Gives");
            SetXp(tank.GetBuyXp());
            title.text = "BUY TANK";
            description.text = "\nUnlock this tank";
            buyBtn.Setlable("Unlock");
        }

        if (useGem)
        {
            cost = GameNetwork.CoinsToGem(cost);
        }
        else
        {
            SetUpAds(OnWatchAds, cost);
        }

        // With useGem the already converted number is passed with useGem true so SetBuyValue
        // labels it with the gem sprite instead of converting it a second time.
        SetBuyValue(cost.ToString(), useGem);
        ShowTankIcon(tankData);
        buyBtn.RemoveAllActions();
        buyBtn.GetButton().onClick.AddListener(() => { OnBuy(); });
        buyBtn.GetButton().onClick.AddListener(() => { Close(); });
    }

    /// <summary>
    /// Previews the profile tank wearing the chosen theme by setting its theme id before
    /// ShowTankIcon. OnClose is attached after ResetElemets cleared the close button, so it applies
    /// only to this opening.
    /// </summary>
    public void ShowTankTheme(TankProperties tp, TankTheme tankTheme, System.Action OnBuy,
        System.Action OnClose = null)
    {
        OpenWindow();
        ResetElemets();
        title.text = "BUY THEME";
        description.text = "\nHow do you like to pay?";
        icon.sprite = tankTheme.icon;
        SetXpTitle("Buy Gives");
        long coinPrice = tp.GetThemePrice(tankTheme);
        long gemPrice = GameNetwork.CoinsToGem(coinPrice);
        TankData tankData = UIProfileTankManager.p.GetMyTankData();
        tankData.theme = tankTheme.id;
        SetXp(tp.GetThemeUnlockXp(tankTheme));
        ShowTankIcon(tankData);
        SetUpPayButtons(coinPrice, gemPrice, GetPayMethod(coinPrice), AnalyticsManager.ItemIds.BuyTankTheme, OnBuy);
        if (OnClose != null) closeBtn.onClick.AddListener(() => { OnClose(); });
    }

    /// <summary>
    /// The icon comes from the first ammo unlocked at the next armor level and is hidden if there
    /// is none. When no armor upgrade is available yet, the text shows the required level and the
    /// button value reads OK with no pay action bound.
    /// </summary>
    public void ShowArmor(long coinPrice, int xp, System.Action onBuy)
    {
        OpenWindow();
        ResetElemets();
        icon.gameObject.SetActive(true);
        buyBtn.gameObject.SetActive(true);
        SetXpTitle("Unlock Gives");
        buyBtn.Setlable("Unlock");
        title.text = "UPGAREDE";
        description.text = $" Unlock New Projectile." +
                           $"\n<size=80%><color=#FFD800ff>Will be applied to all your tanks!</color></size>";
        SetXp(xp);
        var gemPrice = GameNetwork.CoinsToGem(coinPrice);
        List<Ammo> items = AmmoManager.GetArmorItems(GameNetwork.GetArmor() + 1);
        if (items.Count > 0)
        {
            icon.sprite = items[0].GetSprite();
        }
        else
        {
            icon.gameObject.SetActive(false);
        }

        if (!GameNetwork.ArmorUpdateAvalable())
        {
            description.text =
                "Next upgrade at <color=red><size=120%>Level " + GameNetwork.GetNextArmorAvalableLevel() +
                "</size></color>";
            SetBuyValue("OK");
            onBuy = Close;
        }
        else
        {
            SetUpPayButtons(coinPrice, gemPrice, GetPayMethod(coinPrice), AnalyticsManager.ItemIds.UpgradeArmory, onBuy);
        }
    }


    /// <summary>
    /// Hides all three buttons, enables the ones the pay method allows, and rebinds every action,
    /// so nothing from an earlier setup survives. The video listener is bound even when the button
    /// stays hidden; CoinAndVideo shows it only past level 2 with an Upgrade-zone ad ready.
    /// </summary>
    public void SetUpPayButtons(long coinPrice, long gemPrice, PayMethods payMethod,
        AnalyticsManager.ItemIds analyticsItemId, System.Action OnSuccess, System.Action OnFaild = null)
    {
        buyGemBtn.gameObject.SetActive(false);
        videoBtn.gameObject.SetActive(false);
        buyBtn.gameObject.SetActive(false);
        switch (payMethod)
        {
            case PayMethods.Gem:
                buyGemBtn.gameObject.SetActive(true);
                break;
            case PayMethods.CoinAndGem:
                buyGemBtn.gameObject.SetActive(true);
                buyBtn.gameObject.SetActive(true);
                break;
            case PayMethods.CoinAndVideo:
                if (GameNetwork.GetLevel() > 2 && AdsManager.ReadyAdsCount(Zone.Upgrade) > 0)
                    videoBtn.gameObject.SetActive(true);
                buyBtn.gameObject.SetActive(true);
                break;
            default:
                buyBtn.gameObject.SetActive(true);
                break;
        }

        SetPriceValue(coinPrice, gemPrice);
        buyBtn.RemoveAllActions();
        buyGemBtn.RemoveAllActions();
        videoBtn.onClick.RemoveAllListeners();
        buyBtn.AddOnClickAction(() => { CoinPay(coinPrice, OnSuccess, analyticsItemId); });
        buyGemBtn.AddOnClickAction(() => { GemPay(gemPrice, OnSuccess, analyticsItemId); });
        videoBtn.onClick.AddListener(() => { VideoPay(OnSuccess, analyticsItemId); });
    }


    /// <summary>
    /// Worked cases, assuming the video-ad cost is below 10000: a price at or under that cost gives
    /// CoinAndVideo, 20000 gives CoinAndGem, 50000 gives Gem, while exactly 10000 or exactly 30000
    /// fall through to Coin because both bounds are strict.
    /// </summary>
    public PayMethods GetPayMethod(long coinPrice)
    {
        PayMethods payMethod = PayMethods.Coin;
        if (coinPrice <= Formula.VideoAdCoinCost())
        {
            payMethod = PayMethods.CoinAndVideo;
        }
        else if (coinPrice < 30000 && coinPrice > 10000)
        {
            payMethod = PayMethods.CoinAndGem;
        }
        else if (coinPrice > 30000)
        {
            payMethod = PayMethods.Gem;
        }
        else
        {
            payMethod = PayMethods.Coin;
        }

        return payMethod;
    }


    /// <summary>
    /// On success the callback runs first; tank purchases and pimps close at once while every other
    /// item plays the upgrade effect before closing. If UseCoins fails, the window closes and the
    /// coin shop opens with the item id as the reason.
    /// </summary>
    public void CoinPay(long coinPrice, System.Action OnPaySucess,
        AnalyticsManager.ItemIds analyticsItemId = AnalyticsManager.ItemIds.None)
    {
        if (GameNetwork.UseCoins(coinPrice, true, analyticsItemId))
        {
            OnPaySucess();
            if (analyticsItemId == AnalyticsManager.ItemIds.BuyTank ||
                analyticsItemId == AnalyticsManager.ItemIds.TankPimp)
            {
                Close();
            }
            else
            {
                CloseWithEffect();
            }
        }
        else
        {
            OpenCoinShop(analyticsItemId);
        }
    }

    /// <summary>
    /// Mirrors CoinPay with gems; a failed UseGems closes the window and opens the gem shop
    /// instead.
    /// </summary>
    public void GemPay(long gemPrice, System.Action OnPaySucess,
        AnalyticsManager.ItemIds analyticsItemId = AnalyticsManager.ItemIds.None)
    {
        if (GameNetwork.UseGems(gemPrice, analyticsItemId))
        {
            OnPaySucess();
            if (analyticsItemId == AnalyticsManager.ItemIds.BuyTank ||
                analyticsItemId == AnalyticsManager.ItemIds.TankPimp)
            {
                Close();
            }
            else
            {
                CloseWithEffect();
            }
        }
        else
        {
            OpenGemShop(analyticsItemId);
        }
    }

    /// <summary>
    /// Grants the item only after a finished ad. After this callback returns, ShowAds also starts
    /// CloseWithEffect.
    /// </summary>
    public void VideoPay(System.Action OnVideoDone, AnalyticsManager.ItemIds analyticsItemId = AnalyticsManager.ItemIds.None)
    {
        ShowAds(() =>
        {
            OnVideoDone();
            if (analyticsItemId == AnalyticsManager.ItemIds.BuyTank ||
                analyticsItemId == AnalyticsManager.ItemIds.TankPimp)
            {
                Close();
            }
            else
            {
                CloseWithEffect();
            }
        });
    }

    /// <summary>
    /// Icon shows the next defense level enlarged to 1.2. When the defense upgrade is locked, the
    /// text names the level that unlocks it and the button value reads OK with no pay action bound.
    /// </summary>
    public void ShowDefence(long coinPrice, System.Action OnBuy = null)
    {
        OpenWindow();
        ResetElemets();
        SetXpTitle("Upgrade Gives");
        UIAmmoIcon defenceIcon = ShareResource.GetDefenceIcon();
        buyBtn.gameObject.SetActive(true);
        icon.gameObject.SetActive(true);
        icon.sprite = defenceIcon.GetSpriteFromUpgrade(GameNetwork.GetDefenceLevel() + 1);
        icon.rectTransform.localScale = Vector3.one * 1.2f;
        title.text = "UPGRADE";
        description.text =
            $"Increase Defense\n<size=80%><color=#FFD800ff>Will be applied to all your tanks!</color></size>";
        SetXp(Formula.DefenceUpgradeXp());
        var gemPrice = GameNetwork.CoinsToGem(coinPrice);
        if (!GameNetwork.DefenceUpgradeAvlable())
        {
            description.text = "Next upgrade at <color=red><size=120%>Level " +
                               GameNetwork.GetNextDefenceAvalableLevel() + "</size></color>";
            SetBuyValue("OK");
            OnBuy = Close;
        }
        else
        {
            SetUpPayButtons(coinPrice, gemPrice, GetPayMethod(coinPrice), AnalyticsManager.ItemIds.UpgradeDefense,
                OnBuy);
        }
    }


    /// <summary>
    /// The avatar price drives both the ad offer and the button value; the icon is mirrored
    /// horizontally with a -1 x scale, which ResetElemets undoes on the next opening. The buy
    /// button runs onBuy and then the upgrade effect without taking any currency here.
    /// </summary>
    public void ShowAvatar(AvatarInfo avatarInfo, System.Action onBuy, System.Action OnWatchAds = null)
    {
        OpenWindow();
        ResetElemets();
        SetXpTitle("Buy Gives");
        SetXp(0);
        var gemPrice = avatarInfo.GetPrice();
        SetUpAds(OnWatchAds, gemPrice);
        buyBtn.gameObject.SetActive(true);
        icon.gameObject.SetActive(true);
        icon.transform.localScale = new Vector3(-1, 1, 1);
        icon.sprite = avatarInfo.GetSprite();
        title.text = "Buy New Avatar";
        description.text = "Unlock New Avatar";
        SetBuyValue(gemPrice.ToString());
        buyBtn.GetButton().onClick.AddListener(() => { onBuy(); });
        buyBtn.GetButton().onClick.AddListener(() => { CloseWithEffect(); });
    }


    /// <summary>
    /// Static so payment callbacks and other screens can close the dialog without a reference; it
    /// plays the exit sound at 0.6 volume and hides the window.
    /// </summary>
    public static void Close()
    {
        if (p != null)
        {
            p.PlayFx("Exit", 0.6f);
            p.upgradeWindow.Hide();
        }
    }

    /// <summary>
    /// Plays the upgrade animation through PlayEffect and hides the window only when it ends.
    /// </summary>
    public static void CloseWithEffect(EffectType effect = EffectType.Upgrade)
    {
        PlayEffect(EffectType.Upgrade, Close);
    }

    /// <summary>
    /// Closing that respects canHide, so it does nothing while an ad started by ShowAds is running.
    /// </summary>
    public void Hide()
    {
        if (canHide) Close();
    }

    /// <summary>
    /// Integer division happens before rounding, so 25000 coins gives 2 and 9999 gives 0.
    /// </summary>
    public int CoinsToGem(int coins)
    {
        return Mathf.RoundToInt(coins / 10000);
    }

    /// <summary>
    /// Paint-job view: XP and both pay buttons are hidden and the theme selector, filled from the
    /// tank, takes over the choice.
    /// </summary>
    public void ShowOutward(TankProperties tank, System.Action OnBuy)
    {
        OpenWindow();
        ResetElemets();
        ShowXp(false);
        themeSelector.gameObject.SetActive(true);
        buyBtn.Hide();
        buyGemBtn.Hide();
        title.SetText("PAINT JOB");
        description.text = System.Environment.NewLine + "Select Theme";
        themeSelector.SetInfo(tank);
        ShowTankIcon(tank.GetTankData());
    }


    /// <summary>
    /// Each value is thousands-separated and followed by TextMeshPro rich-text tags that shrink the
    /// text and insert the coin or gem sprite.
    /// </summary>
    public void SetPriceValue(long coinPrice, long gemPrice)
    {
        buyBtn.SetValueLable(Utility.SeparatThousands(coinPrice) +
                             "<size=25><space=3><sprite name=\"coin\">");
        buyGemBtn.SetValueLable(Utility.SeparatThousands(gemPrice) +
                                "<size=25><space=3><sprite name=\"gem\">");
    }

    /// <summary>
    /// Numeric text such as "1500" is formatted with the coin sprite on the buy button and
    /// converted to gems for the gem button; non-numeric text such as "OK" or "Maximum!" is shown
    /// unchanged on both; null or empty text hides both value displays.
    /// </summary>
    public void SetBuyValue(string value, bool useGem = false)
    {
        var valueInCoin = value;
        var valueInGem = value;
        long actualCoinCost = -1;
        buyBtn.ShowValue();
        buyGemBtn.ShowValue();
        if (!string.IsNullOrEmpty(value))
        {
            if (long.TryParse(value, out actualCoinCost))
            {
                var gemPrice = GameNetwork.CoinsToGem(actualCoinCost);
                valueInGem = Utility.SeparatThousands(gemPrice) +
                             "<size=25><space=3><sprite name=\"gem\">";
                if (!useGem)
                    valueInCoin = Utility.SeparatThousands(actualCoinCost) +
                                  "<size=25><space=3><sprite name=\"coin\">";
                else
                    valueInCoin = Utility.SeparatThousands(actualCoinCost) +
                                  "<size=25><space=3><sprite name=\"gem\">";
            }
        }
        else
        {
            buyBtn.HideValue();
            buyGemBtn.HideValue();
        }

        buyBtn.SetValueLable(valueInCoin);
        buyGemBtn.SetValueLable(valueInGem);
    }

    /// <summary>
    /// Stopping all coroutines first means only one effect runs at a time, and the callback of an
    /// interrupted effect never runs.
    /// </summary>
    public static Coroutine PlayEffect(EffectType effect, System.Action OnEffectDone = null)
    {
        if (p == null) return null;
        p.StopAllCoroutines();
        return p.StartCoroutine(p.PlayEffectProccess(effect, OnEffectDone));
    }

    /// <summary>
    /// For Upgrade, waits the length of the animator's current state on layer 0 plus half a second
    /// before running the callback; other effect types call it straight away.
    /// </summary>
    IEnumerator PlayEffectProccess(EffectType effect, System.Action OnEffectDone)
    {
        Animator animator = upgradeWindow.GetAnimator();
        switch (effect)
        {
            case EffectType.Upgrade:
            {
                animator.Play("Upgrade_Effect");
                yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length + 0.5f);
            }
                break;
        }

        if (OnEffectDone != null) OnEffectDone();
    }

    /// <summary>
    /// Plays the upgrade effect on every property row under the panel that GetComponentsInChildren
    /// finds.
    /// </summary>
    public void OnUpgradeEffect()
    {
        BulletPropertiesUISlot[] slots = bulletPropertiesPanel.GetComponentsInChildren<BulletPropertiesUISlot>();
        foreach (var s in slots)
        {
            s.PlayUpgradeEffect();
        }
    }

    public static void SetUpgradeProgress(int value)
    {
        if (p == null) return;
    }

    public static void RefreshTankIcon()
    {
        UIProfileTankManager.p.RefreshTank();
    }

    /// <summary>
    /// The preview is rendered into a texture at twice the icon's resolution; for example, a 200 by
    /// 150 result from GetResulation requests a 400 by 300 render texture. The icon's parent is
    /// what gets shown, and HideTankIcon hides it again.
    /// </summary>
    public void ShowTankIcon(TankData tankData)
    {
        tankIcon.transform.parent.gameObject.SetActive(true);
        Vector2 resolution = Utility.GetResulation(tankIcon.rectTransform) * 2;
        tankIcon.texture = UIProfileTankManager.p.GetRenderTexture(resolution);
        UIProfileTankManager.p.ShowUserTank(tankData);
    }

    public void HideTankIcon()
    {
        tankIcon.transform.parent.gameObject.SetActive(false);
    }

    public void SetXpTitle(string label = "Upgrade Gives")
    {
        xpLable.text = label;
    }

    public void SetXp(int xp)
    {
        xpValue.text = xp.ToString();
    }

    public void ShowXp(bool show = true)
    {
        xpParent.gameObject.SetActive(show);
    }

    /// <summary>
    /// Integer division, so 2500 coins gives 250 and 9 gives 0.
    /// </summary>
    public int CalculateXp(int coins)
    {
        return coins / 10;
    }

    public void PlayFx(string fxName, float volume = 1)
    {
        AudioManager.PlayFxClip(fxName, volume);
    }

    /// <summary>
    /// Closes the dialog before opening the shop so the two windows are not shown together.
    /// </summary>
    public void OpenGemShop(AnalyticsManager.ItemIds reason)
    {
        Close();
        Shop.OpenGemShop(reason);
    }

    public void OpenCoinShop(AnalyticsManager.ItemIds reason)
    {
        Close();
        Shop.OpenCoinShop(reason);
    }
}
