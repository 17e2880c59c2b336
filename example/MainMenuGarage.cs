using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static SceneKit;

/// <summary>
/// The garage (the "Upgrade" menu, Upgrade.cs): the ammo list the garage fills from the AmmoManager
/// asset, the three power-up cards, the ammo wheel, the armour / defence / paint bars, the tank
/// buttons, the play button (MainMenu.StartMatch) and the garage tutorials by level. Clicks:
/// "Upgrade.UpgradeArmor", "Upgrade.UpgradeDefence", "Upgrade.BuyTank", "Upgrade.AutoLoad",
/// "Upgrade.NextTank", "PlayMatch.onClick"; an ammo card is a button, with "upgradeBtn" on it.
/// </summary>
public static partial class MenuScenes
{
    static void BuildGarage(Menu menu, MainMenu mainMenu)
    {
        GameObject go = menu.gameObject;
        go.AddComponent<ElementRefrence>();
        go.AddComponent<Animator>().AddState("Idle", 0f);
        Upgrade garage = go.AddComponent<Upgrade>();
        garage.playBtn = Btn("PlayMatch", go.transform, mainMenu.StartMatch).GetComponent<RectTransform>();

        MatchInfoSlot info = UI<MatchInfoSlot>("MatchInfo", go.transform);
        info.leagueName = Text("leagueName", info.transform);
        info.entryCoins = Text("entryCoins", info.transform);
        info.prizeCoins = Text("prizeCoins", info.transform);
        garage.matchInfoSlot = info;

        ScrollRect gunScroll = Scroll("GunList", go.transform);
        garage.gunList = gunScroll.gameObject.AddComponent<ScrollRectSnap>();
        garage.ammoItem_ref = AmmoCard("AmmoItem", go.transform, false);
        Transform powerUps = UI("PowerUps", go.transform).transform;
        garage.superPowerItem_1 = AmmoCard("PowerUp1", powerUps, true);
        garage.superPowerItem_2 = AmmoCard("PowerUp2", powerUps, true);
        garage.superPowerItem_3 = AmmoCard("PowerUp3", powerUps, true);
        garage.superPowerItem_4 = AmmoCard("PowerUp4", powerUps, true);

        garage.themeList = Scroll("ThemeList", go.transform);
        garage.themeSlot_ref = UI<ThemeSlotUI>("ThemeSlot", go.transform);
        garage.themeSlot_ref.gameObject.AddComponent<Button>();
        // The tank's control panel: its animator's state (Buy, Lock, Upgrade, ThemeSelect) shows that state's button.
        Transform panel = UI("ControllPanel", go.transform).transform;
        garage.controllPanelAnimator = panel.gameObject.AddComponent<Animator>();
        garage.buyBtn = Btn("BuyTank", panel, garage.BuyTank).gameObject;
        garage.upgradeBtn = Btn("UpgradeTank", panel, garage.UpgradeSelectedTank).gameObject;
        garage.unlockBtn = UI<ButtonLable>("UnlockTank", panel);
        foreach (string state in new[] { "Clear", "Buy", "Lock", "Upgrade", "ThemeSelect" })
        {
            garage.controllPanelAnimator.AddState(state, 0f);
            garage.controllPanelAnimator.AddTrigger(state, state);
            garage.controllPanelAnimator.AddActive(state, "BuyTank", state == "Buy");
            garage.controllPanelAnimator.AddActive(state, "UnlockTank", state == "Lock");
            garage.controllPanelAnimator.AddActive(state, "UpgradeTank", state == "Upgrade");
        }
        garage.unlockBtn.lable_txt = Text("lable", garage.unlockBtn.transform);
        garage.tankView = UI<RawImage>("TankView", go.transform);
        garage.armorUpgradeProgress = UpgradeBar("Armor", go.transform);
        garage.defenceUpgradeProgress = UpgradeBar("Defence", go.transform);
        garage.outwardUpgradeProgress = UpgradeBar("Outward", go.transform);
        garage.autoLoad_btn = Btn("AutoLoad", go.transform, garage.AutoLoad);
        garage.autoLoad_btn.gameObject.AddComponent<Animator>().AddState("Idle", 0f);

        Revolver revolver = BattleScenes.Revolver(go.transform);
        revolver.selectedSlot = None<Slot>();
        foreach (Slot slot in revolver.slots)
        {
            slot.ammo = None<Ammo>();
        }

        RectTransform play = garage.playBtn;
        garage.garageTutorial = GarageTutorial(go.transform, "garage", play,
            "This is your garage. Load three bullets and go!", "Pick a light bullet.", "Pick a medium bullet.", "Pick a heavy bullet.");
        garage.upgradeTutorial = GarageTutorial(go.transform, "upgrade", play,
            "Stronger bullets win battles.", "Upgrade your light bullet.", "Upgraded!", "Pick a light bullet.", "Pick a medium bullet.", "Pick a heavy bullet.");
        garage.autoLoadTutorial = GarageTutorial(go.transform, "autoLoad", play, "Auto load fills your wheel with your last bullets.");
        garage.autoLoadTutorial.parts[0].targetRect = garage.autoLoad_btn.GetComponent<RectTransform>();
        garage.buyTankTutorial = GarageTutorial(go.transform, "buyTank", play, "You can buy a new tank now!");
        garage.buyTankTutorial.parts[0].targetRect = garage.buyBtn.GetComponent<RectTransform>();
    }

    /// <summary>An ammo card: icon, lock, labels, the upgrade bar (inside its own panel) and the two buttons.</summary>
    static AmmoItem AmmoCard(string name, Transform parent, bool active)
    {
        AmmoItem card = UI<AmmoItem>(name, parent, active);
        card.item = None<Ammo>();
        Transform t = card.transform;
        card.icon = UI<Image>("icon", t);
        card.lockIcon = UI<Image>("lockIcon", t);
        card.lable = Text("lable", t);
        card.value = Text("value", t);
        card.upgradeSlider = UpgradeBar("upgradeSlider", UI("UpgradePanel", t).transform);
        card.upgradeBtn = Btn("upgradeBtn", t);
        // The card itself is its button (the gun list's items and the tutorial's targets are the cards).
        card.btn = card.gameObject.AddComponent<Button>();
        card.btn.targetGraphic = card.gameObject.AddComponent<Image>();
        card.buyPanel = UI("buyPanel", t).GetComponent<RectTransform>();
        card.backGroundImg = UI<Image>("backGround", t);
        card.commingSon = UI("commingSoon", t, false);
        return card;
    }

    /// <summary>An upgrade bar on a slider (its fill rect holds an Image), with its label and "available" badge.</summary>
    static UpgradeProgress UpgradeBar(string name, Transform parent)
    {
        UpgradeProgress bar = UI<UpgradeProgress>(name, parent);
        bar.slider = UI<Slider>("slider", bar.transform);
        // The scene's bars span the game's largest upgrade (defence, 20) until the garage sets each bar's own maximum.
        bar.slider.maxValue = 20;
        bar.slider.fillRect = UI<Image>("fill", bar.slider.transform).rectTransform;
        bar.sliderLable = Text("lable", bar.transform);
        bar.availableBadge = UI("availableBadge", bar.transform, false);
        bar.maxIcon = UI<Image>("maxIcon", bar.transform);
        return bar;
    }

    /// <summary>A garage tutorial: one part per step (the garage sets the ammo targets when it fills its list), then the play button.</summary>
    static TutorialItem GarageTutorial(Transform parent, string title, RectTransform play, params string[] steps)
    {
        TutorialItem item = UI(title + "Tutorial", parent).AddComponent<TutorialItem>();
        item.title = title;
        item.parts = new List<TutorialItem.TutorialPart>();
        foreach (string step in steps)
        {
            item.parts.Add(new TutorialItem.TutorialPart
            {
                name = step, targetRect = None<RectTransform>(), viewRect = None<RectTransform>(),
                intractType = TutorialItem.IntractType.Tap, description = step,
            });
        }
        item.parts.Add(new TutorialItem.TutorialPart
        {
            name = "play", targetRect = play, viewRect = None<RectTransform>(), intractType = TutorialItem.IntractType.Tap,
            description = "Tap Play to find an opponent.",
        });
        return item;
    }
}
