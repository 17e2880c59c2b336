/*
 * Runs the garage screen. On opening, it renders the tank carousel into a RawImage and builds the
 * scrollable ammo list once, grouped light, medium and heavy. It then syncs the revolver, the
 * "Ready" animator flag and the control panel. Choosing an ammo writes it into the Inventory slot
 * for its weight, then moves the list and revolver to the next empty slot. Purchases and upgrades
 * open UpgradeMessageBox dialogs; their confirm callbacks apply the change, send analytics and
 * refresh the affected UI. FillProjectileList must run before anything that uses the first light,
 * medium or heavy item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class Upgrade : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it points at the most recently awakened instance.
    /// </summary>
    public static Upgrade p;
    public RectTransform playBtn;
    public MatchInfoSlot matchInfoSlot;
    /// <summary>
    /// Template for every gun-list entry; it is hidden in Start and cloned, then re-activated, in
    /// FillProjectileList.
    /// </summary>
    public AmmoItem ammoItem_ref;

    public AmmoItem superPowerItem_1;
    public AmmoItem superPowerItem_2;
    public AmmoItem superPowerItem_3;
    public AmmoItem superPowerItem_4;


    public RectTransform snapPoint;
    public ScrollRectSnap gunList;
    public ScrollRect themeList;
    public ThemeSlotUI themeSlot_ref;

    public GameObject buyBtn;
    public ButtonLable unlockBtn;
    public GameObject upgradeBtn;
    public RawImage tankView;

    //Refine
    public UpgradeProgress armorUpgradeProgress;
    public UpgradeProgress defenceUpgradeProgress;
    public UpgradeProgress outwardUpgradeProgress;
    public AudioClip chooseItemAudio;
    public AudioClip readyAudioEffect;
    public ParticleSystem tankUpgradeParticle1;

    //Aimation
    public Animator controllPanelAnimator;
    /// <summary>
    /// Caches the last panel state so the animator is only re-triggered when the state changes; an
    /// empty value forces the next refresh to fire.
    /// </summary>
    string lastControllPanelState = string.Empty;
    /// <summary>
    /// The first active item of each weight, set only in FillProjectileList; they serve as scroll
    /// targets and tutorial anchors.
    /// </summary>
    private AmmoItem firstLight;
    private AmmoItem firstMedium;
    private AmmoItem firstHeavy;

    public Button autoLoad_btn;
    private Animator animator;
    /// <summary>
    /// Set by OnChangeTank even when that tank could not be selected; the parameterless SelectTank
    /// commits it.
    /// </summary>
    private TankProperties lastChangedTank;

    //Tutorial
    public TutorialItem garageTutorial;
    public TutorialItem upgradeTutorial;
    public TutorialItem autoLoadTutorial;
    public TutorialItem buyTankTutorial;

    /// <summary>
    /// Resolves Revolver.instance on every access rather than caching it.
    /// </summary>
    public Revolver revolver { get { return Revolver.instance; } }

    ElementRefrence elementRefrence { get; set; }

    /// <summary>
    /// Sets the static p and the default online inventory before any Start method can read them.
    /// </summary>
    private void Awake()
    {
        p = this;
        elementRefrence = this.GetComponent<ElementRefrence>();

        Inventory.SetOnlineDefault();
    }

    // Use this for initialization
    void Start()
    {
        // Slider maxima come from GameNetwork, so the values RefreshControllPanel writes later fit
        // the sliders.
        armorUpgradeProgress.SetSliderMaxValue(GameNetwork.GetMaxArmor());
        defenceUpgradeProgress.SetSliderMaxValue(GameNetwork.GetMaxDefence());

        // The auto-load button pulses only while the last loadout can be restored; AutoLoad
        // switches the pulse off once used.
        autoLoad_btn.GetComponent<Animator>().enabled = Inventory.lastProjectilePack.IsReady();

        // The theme and ammo templates are hidden so only their clones show.
        themeSlot_ref.gameObject.SetActive(false);
        animator = GetComponent<Animator>();

        ammoItem_ref.gameObject.SetActive(false);

        // The tutorials are keyed to player level and each plays until it is completed.
        if (GameNetwork.GetLevel() == 1 && !garageTutorial.IsCompleted())
        {
            garageTutorial.Play();
        }
        if (GameNetwork.GetLevel() == 2 && !upgradeTutorial.IsCompleted())
        {
            upgradeTutorial.Play();
        }
        if (GameNetwork.GetLevel() == 3 && !autoLoadTutorial.IsCompleted())
        {
            autoLoadTutorial.Play();
        }
        // Unlike the first three, which need an exact level, this tutorial covers level 4 and
        // above. Only one of the four conditions can match a given level.
        if (GameNetwork.GetLevel() >= 4 && !buyTankTutorial.IsCompleted())
        {
            buyTankTutorial.Play();
        }
    }

    /// <summary>
    /// Order matters here: the ammo list must exist before the final scroll to firstLight, and the
    /// revolver must reflect the inventory before the ready check.
    /// </summary>
    public void OnMenuOpen()
    {
        MainMenu.p.rootScene.SetActive(true);

        //Play Garage Music
        Invoke("PlayMusic", 0.5f);

        // The render texture is requested at the view's own resolution, so the 3D tank preview
        // matches the on-screen size.
        Vector2 resolution = Utility.GetResulation(tankView.rectTransform);
        tankView.enabled = true;
        tankView.texture = UIGameTanks.p.GetRenderTexture(resolution);

        UIGameTanks.p.SetTanks(TankManager.instance.tanksData_sortByUnlock, false);
        UIGameTanks.p.ShowSelectedTank();

        matchInfoSlot.Show();

        // Free and Drill ammo upgrade levels follow the player level and are reset each time the
        // menu opens.
        AmmoManager.GetAmmo("Free").upgradeLevel = GameNetwork.GetLevel();
        AmmoManager.GetAmmo("Drill").upgradeLevel = GameNetwork.GetLevel();

        // A null list means the entries were never built. Later openings only refresh the existing
        // clones instead of instantiating new ones.
        if (allAmmoItems == null)
        {
            FillProjectileList();
            Debug.Log("just Fill");
        }
        else
        {
            RefreshUI_GunList();
            Debug.Log("just Refresh");
        }

        RefreshRevolver();
        ChekForReadyToGo();
        RefreshControllPanel(true);

        gunList.GoToContetn(firstLight.GetRectTransform());
    }

    /// <summary>
    /// Null until the first FillProjectileList; RefreshUI_GunList uses that null as its "not built
    /// yet" signal.
    /// </summary>
    private List<AmmoItem> allAmmoItems;
    /// <summary>
    /// Clones the template under the scroll content for every active ammo, light first, then
    /// medium, then heavy, so list order equals scroll order. It then points the garage and upgrade
    /// tutorial steps at the first item of each weight, 100 units to the right.
    /// </summary>
    public void FillProjectileList()
    {
        RectTransform contentHolder = gunList.GetScrollRect().content;
        allAmmoItems = new  List<AmmoItem>();

        Ammo[] lightAmmos = AmmoManager.GetAmmoList(AmmoLevel.Light);
        Ammo[] mediumAmmos = AmmoManager.GetAmmoList(AmmoLevel.Medium);
        Ammo[] heavyAmmos = AmmoManager.GetAmmoList(AmmoLevel.Heavy);
        AmmoItem newItem;

        // Only the first three super-power slots are bound to ammo data here.
        superPowerItem_1.SetInfo(AmmoManager.GetAmmo("Drone"));
        superPowerItem_2.SetInfo(AmmoManager.GetAmmo("AirForce"));
        superPowerItem_3.SetInfo(AmmoManager.GetAmmo("Shield"));

        foreach (Ammo ammo in lightAmmos)
        {
            if (!ammo.active)
            {
                continue;
            }
            // Instantiate with a parent puts the clone in the scroll content; the scale is forced
            // to one so it lays out like its siblings.
            newItem = Instantiate(ammoItem_ref, contentHolder);
            newItem.transform.localScale = Vector3.one;
            // The template is inactive, so every clone starts inactive and must be switched on.
            newItem.gameObject.SetActive(true);
            newItem.transform.name = "Light Item";

            newItem.SetInfo(ammo);
            allAmmoItems.Add(newItem);

            // Keeps only the first active ammo of this weight, because later iterations see a
            // non-null field.
            if (firstLight == null)
            {
                firstLight = newItem;
            }
        }

        foreach (Ammo ammo in mediumAmmos)
        {
            if (!ammo.active)
            {
                continue;
            }
            newItem = Instantiate(ammoItem_ref, contentHolder);
            newItem.transform.localScale = Vector3.one;
            newItem.gameObject.SetActive(true);
            newItem.transform.name = "Medium Item";
            newItem.SetInfo(ammo);
            allAmmoItems.Add(newItem);

            if (firstMedium == null)
            {
                firstMedium = newItem;
            }
        }

        foreach (Ammo ammo in heavyAmmos)
        {
            if (!ammo.active)
            {
                continue;
            }
            newItem = Instantiate(ammoItem_ref, contentHolder);
            newItem.transform.localScale = Vector3.one;
            newItem.gameObject.SetActive(true);
            newItem.transform.name = "Heavy Item";

            newItem.SetInfo(ammo);
            allAmmoItems.Add(newItem);

            if (firstHeavy == null)
            {
                firstHeavy = newItem;
            }
        }

        // Part indices map tutorial steps to the first item of each weight. The upgrade tutorial
        // sets parts 1, 3, 4 and 5 here.
        garageTutorial.GetPart(1).SetTarget(firstLight.GetRectTransform(), new Vector2(100, 0));
        garageTutorial.GetPart(2).SetTarget(firstMedium.GetRectTransform(), new Vector2(100, 0));
        garageTutorial.GetPart(3).SetTarget(firstHeavy.GetRectTransform(), new Vector2(100, 0));

        upgradeTutorial.GetPart(1).SetTarget(firstLight.upgradeBtn, new Vector2(0,0));
        upgradeTutorial.GetPart(3).SetTarget(firstLight.GetRectTransform(), new Vector2(100, 0));

        upgradeTutorial.GetPart(4).SetTarget(firstMedium.GetRectTransform(), new Vector2(100, 0));
        upgradeTutorial.GetPart(5).SetTarget(firstHeavy.GetRectTransform(), new Vector2(100, 0));
    }
    /// <summary>
    /// Unlike RefreshUI_GunList, this has no null guard and needs the list to be built.
    /// </summary>
    public void RefreshGunListIcons()
    {
        allAmmoItems.ForEach(ammoItem =>
        {
            ammoItem.RefreshIcon();
        });
    }

    /// <summary>
    /// Returns quietly before the list exists, so armor and defence callbacks can call it at any
    /// time.
    /// </summary>
    public void RefreshUI_GunList()
    {
        if (allAmmoItems == null) return;
        allAmmoItems.ForEach(x=> 
            x.RefreshUI(true)
        );
        superPowerItem_1.RefreshUI(true);
        superPowerItem_2.RefreshUI(true);
        superPowerItem_3.RefreshUI(true);
    }

    /// <summary>
    /// Linear search by reference on the Ammo object. Super-power items are not in allAmmoItems,
    /// and neither is inactive ammo, so both return null.
    /// </summary>
    public AmmoItem GetAmmoItem(Ammo ammo)
    {
        Debug.Log("All Ammo Item : " + allAmmoItems.Count);
        foreach (AmmoItem ammoItem in allAmmoItems)
        {
            if (ammoItem.item == ammo)
            {
                Debug.Log("Find Ammo Item");
                return ammoItem;
            }
        }
        return null;
    }
    /// <summary>
    /// Scrolls through a coroutine; even a zero delay yields once before the scroll happens.
    /// </summary>
    public void GoToGunListItem(RectTransform item,float delay = 0.0f)
    {
        StartCoroutine(GoToGunListItemProgress(item, delay));
    }

    IEnumerator GoToGunListItemProgress(RectTransform item, float delay)
    {
        yield return new WaitForSeconds(delay);
        gunList.GoToContetn(item);
    }
    /// <summary>
    /// Only Changable ammo goes through slot logic; other types skip straight to the refresh at the
    /// end. Revolver slots map heavy to 0, medium to 1 and light to 2.
    /// </summary>
    IEnumerator SelectItemProccess(AmmoItem item)
    {
        if (item.item.ammoType == AmmoType.Changable)
        {
            switch (item.item.ammoLevel)
            {
                case AmmoLevel.Light:
                    revolver.GoToSlot(2);
                    break;
                case AmmoLevel.Medium:
                    revolver.GoToSlot(1);
                    break;
                case AmmoLevel.Heavy:
                    revolver.GoToSlot(0);
                    break;
                default:
                    break;
            }

            //Current Scroll is not Item
            if (gunList.GetCurrentContetn() != item.GetRectTransform())
            {
                gunList.GoToContetn(item.GetRectTransform());
                yield return new WaitForSeconds(0.5f);
            }

            //Effect
            UIBulletEffects.P.PlayEffect(item.icon.GetComponent<RectTransform>());

            #region //Setup Inventory

            // After filling a slot, the code advances to the next empty one in a cycle (light to
            // medium to heavy to light). For example, choosing a light ammo while medium is empty
            // and heavy is filled scrolls to firstMedium after 0.3s and turns the revolver to slot
            // 1.
            if (item.item.ammoLevel == AmmoLevel.Light)
            {
                Inventory.SetLightProjectile(item.item);

                if (!Inventory.isFull())
                {
                    if (Inventory.mediumProjectile == null)
                    {
                        GoToGunListItem(firstMedium.GetRectTransform(), 0.3f);
                        revolver.GoToSlot(1);
                    }
                    else if (Inventory.heavyProjectile == null)
                    {
                        GoToGunListItem(firstHeavy.GetRectTransform(), 0.3f);
                        revolver.GoToSlot(0);
                    }
                }
            }

            // Medium looks at heavy first, then light, following the same cyclic order.
            if (item.item.ammoLevel == AmmoLevel.Medium)
            {
                Inventory.SetMediumProjectile(item.item);
                if (!Inventory.isFull())
                {
                    if (Inventory.heavyProjectile == null)
                    {
                        GoToGunListItem(firstHeavy.GetRectTransform(), 0.3f);
                        revolver.GoToSlot(0);
                    }
                    else if (Inventory.lightProjectile == null)
                    {
                        GoToGunListItem(firstLight.GetRectTransform(), 0.3f);
                        revolver.GoToSlot(2);
                    }
                }
            }

            // Heavy looks at light first, then medium.
            if (item.item.ammoLevel == AmmoLevel.Heavy)
            {
                Inventory.SetHeavyProjectile(item.item);
                if (!Inventory.isFull())
                {
                    if (Inventory.lightProjectile == null)
                    {
                        GoToGunListItem(firstLight.GetRectTransform(), 0.3f);
                        revolver.GoToSlot(2);
                    }
                    else if (Inventory.mediumProjectile == null)
                    {
                        GoToGunListItem(firstMedium.GetRectTransform(), 0.3f);
                        revolver.GoToSlot(1);
                    }
                }
            }
            #endregion
        }
        // Runs for every ammo type, so icons, revolver and the ready state always match the
        // inventory after a selection.
        RefreshGunListIcons();
        RefreshRevolver();
        ChekForReadyToGo();
    }

    /// <summary>
    /// The animator is fetched in Start, so this does nothing before then. The sound and music duck
    /// fire only on the change from not ready to full; repeated calls while full stay silent.
    /// </summary>
    public void ChekForReadyToGo()
    {
        if (animator != null)
        {
            bool isFull = Inventory.isFull();
            if (!animator.GetBool("Ready") && isFull)
            {
                // Drops garage music to 0.2; PlayMusic sets it back to 0.5 on the next menu
                // opening.
                AudioManager.SetMusicVolume("garage", 0.2f, 1.0f);
                AudioManager.PlayAudioFx(ShareResource.instance.opendMatchButtonAudioFx, 0.3f, 1f, false, 0.2f);
            }
            animator.SetBool("Ready",isFull) ;
        }
    }
    

    /// <summary>
    /// The revolver must reload the inventory contents before checking ammo availability, so the
    /// check sees current data.
    /// </summary>
    public void RefreshRevolver()
    {
        Revolver.instance.GetInventoeyContetnt();
        revolver.ChekAmmoAvalabel();
    }

    /// <summary>
    /// Only super powers open a purchase dialog. On confirm, the quantity depends on gun type:
    /// Shield buys 9, AirForce 6, Drone 3, and any other type buys nothing.
    /// </summary>
    public void BuyItem(AmmoItem item)
    {
        AudioManager.PlayAudioFx(chooseItemAudio, 0.4f, 1.0f);
        if(!item.item.active)
            return;

        if (item.item.ammoType == AmmoType.SuperPower)
        {
            AnalyticsManager.DesignEvent(AnalyticsManager.Event.View, AnalyticsManager.ItemIds.BuyPowerup, item.item.ammoName);
            UpgradeMessageBox.p.ShowBuySuperPower(item.item , () => {

                switch (item.item.gunType)
                {
                    case GunType.Shield:
                        item.item.BuyMulti(9);
                        AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.ItemIds.BuyPowerup, AnalyticsManager.ResurceType.Shield, 9);
                        break;
                    case GunType.AirForce:
                        item.item.BuyMulti(6);
                        AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.ItemIds.BuyPowerup, AnalyticsManager.ResurceType.AirForce, 6);
                        break;
                    case GunType.Drone:
                        item.item.BuyMulti(3);
                        AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.ItemIds.BuyPowerup, AnalyticsManager.ResurceType.Drone, 3);
                        break;
                    default:
                        break;
                }
                RefreshRevolver();
                item.RefreshUI(false);

            });
        }
        // These refreshes run as soon as the dialog opens, before any confirmation; the callback
        // refreshes again after the purchase.
        RefreshGunListIcons();
        RefreshRevolver();
        ChekForReadyToGo();
    }

    /// <summary>
    /// The click sound plays even when the ammo is inactive and nothing else happens.
    /// </summary>
    public void SelectItem(AmmoItem item)
    {
        AudioManager.PlayAudioFx(chooseItemAudio, 0.4f ,1.0f);
        if (!item.item.active)
            return;

        StartCoroutine(SelectItemProccess(item));
    }

    /// <summary>
    /// The price is read before the dialog opens, so it reflects the current level. Both branches
    /// share the same confirm logic and differ only in which dialog is shown.
    /// </summary>
    public void UpgradeItem(AmmoItem item)
    {
        if (!item.item.active)
            return;

        long upgradeCost = item.item.GetUpgradePrice();
        AnalyticsManager.DesignEvent(AnalyticsManager.Event.View, AnalyticsManager.ItemIds.BulletUpgrade, item.item.ammoName);

        if (item.item.ammoType == AmmoType.SuperPower)
        {
            UpgradeMessageBox.p.ShowSuperPowerUpgrade(upgradeCost, item.item, () => {

                AudioManager.PlayAudioFx(ShareResource.instance.buyAndUpgradeAudioFx, 0.6f, 1.0f);
                item.item.Upgrade();

                AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.ItemIds.BulletUpgrade, item.item.ammoName, item.item.upgradeLevel);
                item.RefreshUI(false);
                RefreshRevolver();
                // Called after Upgrade(), so the progress shows the new level.
                UpgradeMessageBox.SetUpgradeProgress(item.item.upgradeLevel);
            });
        }
        else
        {
            UpgradeMessageBox.p.ShowProjectileUpgrade(upgradeCost, item.item, () => {

                AudioManager.PlayAudioFx(ShareResource.instance.buyAndUpgradeAudioFx, 0.6f, 1.0f);
                item.item.Upgrade();

                AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.ItemIds.BulletUpgrade, item.item.ammoName, item.item.upgradeLevel);
                item.RefreshUI(false);
                RefreshRevolver();
                UpgradeMessageBox.SetUpgradeProgress(item.item.upgradeLevel);
            });
        }


    }

    void PlayMusic()
    {
        AudioManager.SetMusicVolume("garage", 0.5f, 1.0f);
        AudioManager.PlayMusic("garage", 0.5f, 1.0f);
    }
    /// <summary>
    /// The null checks allow for the main menu being destroyed first during teardown. All carousel
    /// tanks are removed here, and OnMenuOpen sets them again.
    /// </summary>
    void OnDisable()
    {
        if (MainMenu.p != null && MainMenu.p.rootScene != null)
        {
            MainMenu.p.rootScene.SetActive(false);
        }
        UIGameTanks.RemoveAll();
    }

    public void NextTank()
    {
        UIGameTanks.p.Next();
    }
    public void PrevTank()
    {
        UIGameTanks.p.Prev();
    }

    /// <summary>
    /// Overload for callers that only have the tank object.
    /// </summary>
    public void OnChangeTank(GameObject go)
    {
        OnChangeTank(go, null);
    }
    /// <summary>
    /// Ignored while the garage is inactive or the profile is open. An unlocked, selectable tank is
    /// auto-selected; any other tank is only remembered in lastChangedTank. The panel refresh is
    /// not forced, so the animator fires only if the state differs.
    /// </summary>
    public void OnChangeTank(GameObject go , TankData tankData)
    {
        if(!this.gameObject.activeInHierarchy) return;
        if (ProfileUI.IsOpen()) return;

        TankProperties tp = go.GetComponent<TankProperties>();
        AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.Event.GarageSwipeTank);
        if (tp.unlock && tp.selectable)
        {
            SelectTank(tp);
        }

        lastChangedTank = tp;
        RefreshThemeList();
        RefreshControllPanel();
    }

    public void RefreshThemeList()
    {
    }

    /// <summary>
    /// Commits the remembered tank, syncs the profile, then re-runs OnChangeTank so the panel
    /// reflects the new selection.
    /// </summary>
    public void SelectTank()
    {
        TankManager.SetCurrentTankId(lastChangedTank.tankId);
        TankManager.SyncMyTanksProfile();
        OnChangeTank(lastChangedTank.gameObject, lastChangedTank.GetTankData());
    }
    public void SelectTank(TankProperties tank)
    {
        TankManager.SetCurrentTankId(tank.tankId);
        TankManager.SyncMyTanksProfile();
    }

    /// <summary>
    /// The cost is read before the dialog opens. The analytics label
    /// "tank_&lt;id&gt;:Pimp_&lt;level&gt;" is built after UpgradeTank, so it carries the new
    /// level. SelectTank then refreshes the panel through lastChangedTank.
    /// </summary>
    public void UpgradeSelectedTank()
    {
        GameObject go = UIGameTanks.p.GetCurrentTank();
        TankProperties tankP = go.GetComponent<TankProperties>();
        long pimpCost = tankP.GetPimpCost();
        AnalyticsManager.DesignEvent(AnalyticsManager.Event.View, AnalyticsManager.ItemIds.TankPimp, tankP.tankId.ToString());
        UpgradeMessageBox.p.ShowPimpTank(pimpCost, tankP, () => {

            AudioManager.PlayAudioFx(ShareResource.instance.buyAndUpgradeAudioFx, 0.6f, 1.0f);
            tankP.UpgradeTank(true);

            AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.ItemIds.TankPimp, "tank_" + tankP.tankId + ":Pimp_" + tankP.GetUpgradeLevel());
            TankUpgradeEffect();

            SelectTank();
        });
    }

    /// <summary>
    /// Checks run in a fixed order: maxed first, then level availability, and only then the dialog.
    /// Each refusal shows a short message 150 units left of the armor slider. Cost and XP are
    /// computed before these checks.
    /// </summary>
    public void UpgradeArmor()
    {
        long cost = TankToTank.Formula.ArmoryUpgradeCost();
        int upgradeXp = TankToTank.Formula.ArmoryUpgradeXp();
        Debug.Log("Current Armor : " + GameNetwork.GetArmor());

        if (GameNetwork.IsMaxArmor())
        {
            MessageBox.ShowShortMessage("It's maxed!", armorUpgradeProgress.transform.position + Vector3.left * 150, 1f);
            return;
        }

        if (!GameNetwork.ArmorUpdateAvalable())
        {
            MessageBox.ShowShortMessage("Available in level " + GameNetwork.GetNextArmorAvalableLevel(), armorUpgradeProgress.transform.position + Vector3.left * 150, 1f);
            return;
        }

        AnalyticsManager.DesignEvent(AnalyticsManager.Event.View, AnalyticsManager.ItemIds.UpgradeArmory, GameNetwork.GetArmor());
        UpgradeMessageBox.p.ShowArmor(cost, upgradeXp , () => {
        
            AudioManager.PlayAudioFx(ShareResource.instance.buyAndUpgradeAudioFx, 0.6f, 1.0f);
            // Adds exactly one armor level per confirmed purchase, then refreshes the panel
            // sliders and the gun list.
            GameNetwork.EarnArmor(1);

            AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.ItemIds.UpgradeArmory, GameNetwork.GetArmor());
            RefreshControllPanel();
            
            RefreshUI_GunList();
        });
    }

    public void ShowOutward()
    {
        GameObject go = UIGameTanks.p.GetCurrentTank();
        TankProperties tankP = go.GetComponent<TankProperties>();
        UpgradeMessageBox.p.ShowOutward(tankP, null);
    }

    /// <summary>
    /// Same flow as UpgradeArmor, with the refusal messages placed 175 units left of the defence
    /// slider.
    /// </summary>
    public void UpgradeDefence()
    {
        long cost = TankToTank.Formula.DefenceUpgradeCost();
        if (GameNetwork.IsMaxDefence())
        {
            MessageBox.ShowShortMessage("It's maxed!", defenceUpgradeProgress.transform.position + Vector3.left * 175, 1f);
            return;
        }

        if (!GameNetwork.DefenceUpgradeAvlable())
        {
            MessageBox.ShowShortMessage("Available in level " + GameNetwork.GetNextDefenceAvalableLevel(), defenceUpgradeProgress.transform.position + Vector3.left * 175, 1f);
            return;
        }

        AnalyticsManager.DesignEvent(AnalyticsManager.Event.View, AnalyticsManager.ItemIds.UpgradeDefense, GameNetwork.GetDefenceLevel());
        UpgradeMessageBox.p.ShowDefence(cost,  () => {

            AudioManager.PlayAudioFx(ShareResource.instance.buyAndUpgradeAudioFx, 0.6f, 1.0f);
            // Adds one defence level per confirmation.
            GameNetwork.EarnDefenceLevel(1);
            AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.ItemIds.UpgradeDefense, GameNetwork.GetDefenceLevel());
            RefreshControllPanel();
            
            RefreshUI_GunList();
        });
    }
    /// <summary>
    /// A locked theme goes through the purchase dialog and is applied only after unlocking; an
    /// unlocked theme is applied at once.
    /// </summary>
    public void ChangeTankTheme(TankProperties tp, TankTheme theme)
    {
        if (!tp.IsUnLockTheam(theme))
        {
            AnalyticsManager.DesignEvent(AnalyticsManager.Event.View, AnalyticsManager.ItemIds.BuyTankTheme, "tank_" + tp.tankId + ":Theme_" + theme.id);
            UpgradeMessageBox.p.ShowTankTheme(tp, theme, () => {

                AudioManager.PlayAudioFx(ShareResource.instance.buyAndUpgradeAudioFx, 0.6f, 1.0f);

                tp.UnlockTheam(theme);

                AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.ItemIds.BuyTankTheme, "tank_" + tp.tankId + ":Theme_" + theme.id);
                RefreshThemeList();
                tp.ChangeTheme(theme.id); 
            });
        }
        else
        {
            tp.ChangeTheme(theme.id);
        }

    }

    /// <summary>
    /// Tanks that cannot be selected get no dialog; the forced panel refresh re-shows their Lock
    /// state. After purchase, OnChangeTank re-evaluates selection and the panel for the current
    /// tank.
    /// </summary>
    public void BuyTank()
    {
        GameObject go = UIGameTanks.p.GetCurrentTank();
        TankProperties tankP = go.GetComponent<TankProperties>();
        if (!tankP.selectable)
        {
            RefreshControllPanel(true);
            return;
        }
        long cost = tankP.GetCost();
        AnalyticsManager.DesignEvent(AnalyticsManager.Event.View, AnalyticsManager.ItemIds.BuyTank, tankP.tankId.ToString());
        UpgradeMessageBox.p.ShowBuyTank(cost, tankP,() => {

            AudioManager.PlayAudioFx(ShareResource.instance.buyAndUpgradeAudioFx, 0.6f, 1.0f);

            tankP.Unlock(true);
            AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.ItemIds.BuyTank, tankP.tankId.ToString());
            TankUpgradeEffect();
            OnChangeTank(UIGameTanks.p.GetCurrentTank());
        });
    }



    /// <summary>
    /// Resets the tank on screen, not lastChangedTank, then refreshes the panel unforced.
    /// </summary>
    public void ResetTank()
    {
        GameObject go = UIGameTanks.p.GetCurrentTank();
        TankProperties tankP = go.GetComponent<TankProperties>();
        tankP.Reset();
        RefreshControllPanel();
    }

    /// <summary>
    /// Picks a panel state for the tank on screen. A tank that cannot be selected gets "Lock" with
    /// the next-update label. A locked tank gets "Buy" if TankManager allows it, otherwise "Lock"
    /// with its unlock level. An owned tank gets "Upgrade", or "ThemeSelect" once fully upgraded.
    /// Swiping between two owned, non-maxed tanks keeps "Upgrade", so no triggers fire.
    /// </summary>
    public void RefreshControllPanel(bool forceClear = false)
    {
        GameObject go = UIGameTanks.p.GetCurrentTank();
        TankProperties tankP = go.GetComponent<TankProperties>();

        if (forceClear)
        {
            lastControllPanelState = string.Empty;
        }

        string state = "Buy";

        if (!tankP.selectable)
        {
            state = "Lock";
            unlockBtn.SetLable("comming in next update!");
        }
        else if (!tankP.IsUnlock())
        {
            if (TankManager.instance.CanBuyTank(tankP.tankId))
            {
                state = "Buy";
            }
            else
            {
                state = "Lock";
                unlockBtn.SetLable("Unlock In Level " + tankP.unlockLevel);
            }
        }
        else
        {
            // Sliders are only updated for owned tanks; locked states leave the last values.
            armorUpgradeProgress.value = GameNetwork.GetArmor();
            defenceUpgradeProgress.value = GameNetwork.GetDefenceLevel();


            // The outward bar counts unlocked themes against the total, for example 2 of 5 themes
            // unlocked.
            int unlockTheam = tankP.themes.FindAll(x => tankP.IsUnLockTheam(x)).Count;
            outwardUpgradeProgress.maxUpgrade = tankP.themes.Count;
            outwardUpgradeProgress.value = unlockTheam;

            outwardUpgradeProgress.HideAvlableBadge();

            // Each badge is cleared first and shown again only when the upgrade is level-available
            // and the coins cover the formula cost. A random 0.5 to 1.5 second value is passed to
            // each badge so they don't show in lockstep.
            armorUpgradeProgress.HideAvlableBadge();
            if (GameNetwork.ArmorUpdateAvalable() && GameNetwork.GetOnlineCoins(true) >=  TankToTank.Formula.ArmoryUpgradeCost())
            {
                armorUpgradeProgress.ShowAvlableBadge(UnityEngine.Random.Range(0.5f, 1.5f));
            }
            else
            {
                armorUpgradeProgress.HideAvlableBadge();
            }

            defenceUpgradeProgress.HideAvlableBadge();
            if (GameNetwork.DefenceUpgradeAvlable() && GameNetwork.GetOnlineCoins(true) >= TankToTank.Formula.DefenceUpgradeCost())
            {
                defenceUpgradeProgress.ShowAvlableBadge(UnityEngine.Random.Range(0.5f, 1.5f));
            }
            else
            {
                defenceUpgradeProgress.HideAvlableBadge();
            }
            if (tankP.IsMaxUpgrade())
            {
                state = "ThemeSelect";
            }
            else
            {
                state = "Upgrade";
            }
        }
        // "Clear" fires before the new state so the animator leaves the previous panel before
        // entering the next.
        if (lastControllPanelState != state)
        {
            controllPanelAnimator.SetTrigger("Clear");
            controllPanelAnimator.SetTrigger(state);
        }
        lastControllPanelState = state;
    }

    /// <summary>
    /// A left swipe advances to the next tank; a right swipe goes back.
    /// </summary>
    public void OnSwipeLeft()
    {
        NextTank();
    }
    public void OnSwipeRight() 
    {
        PrevTank();
    }

    public void TankUpgradeEffect()
    {
        GarageTankeUpgradeEffect.Play();
    }

    /// <summary>
    /// Restores the last loadout when it is ready, otherwise loads the default pack. Either way it
    /// scrolls to that pack's heavy ammo and turns the revolver to slot 0. The restore path waits
    /// 0.3s before scrolling; the default path scrolls after a single yield.
    /// </summary>
    public void AutoLoad()
    {
        AudioManager.PlayAudioFx(chooseItemAudio, 0.6f, 1.0f);
        if (Inventory.lastProjectilePack.IsReady())
        {
            Inventory.RestoreLastProjectile();

            GoToGunListItem(GetAmmoItem(Inventory.lastProjectilePack.heavy).GetRectTransform(), 0.3f);
            revolver.GoToSlot(0);
        }
        else
        {
            Inventory.SetDefaultProjectiles();

            GoToGunListItem(GetAmmoItem(Inventory.GetDefaultProjectilePack().heavy).GetRectTransform(), 0.0f);
            revolver.GoToSlot(0);
        }
        // Stops the button's pulse after use, whichever pack was loaded.
        autoLoad_btn.GetComponent<Animator>().enabled = false;
        RefreshGunListIcons();
        RefreshRevolver();
        ChekForReadyToGo();
    }
    //Event
    public void OnCloseProfile()
    {

        // Repeats only the carousel setup of OnMenuOpen; while the profile was open, OnChangeTank
        // ignored swipes, so the preview is rebuilt here.
        if (this.gameObject.activeInHierarchy)
        {
            Vector2 resolution = Utility.GetResulation(tankView.rectTransform);
            tankView.enabled = true;
            tankView.texture = UIGameTanks.p.GetRenderTexture(resolution);

            UIGameTanks.p.SetTanks(TankManager.instance.tanksData_sortByUnlock, false);
            UIGameTanks.p.ShowSelectedTank();

            Debug.Log("Close Profile In Garage");
        }
    }
}
