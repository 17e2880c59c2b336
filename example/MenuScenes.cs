using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using static SceneKit;

/// <summary>
/// The menu side of the scene table: LogoScene (build index 0, with the kept objects GameNetwork,
/// FadeScreenManager, MessageBox and MenuNavigator), AutoLogin, MainMenu, and the prefabs the menus
/// load by name (MenuPrefabs.cs). Each object holds the scripts the code looks up and only the field
/// values the logic reads that the scene set; everything else comes from the engine's fill pass.
/// </summary>
public static partial class MenuScenes
{
    public static void Register()
    {
        SceneManager.AddScene("LogoScene", BuildLogoScene);
        SceneManager.AddScene("AutoLogin", BuildAutoLogin);
        SceneManager.AddScene("MainMenu", BuildMainMenu);
        RegisterPrefabs();
    }

    static void BuildLogoScene()
    {
        Obj("LogoScene").AddComponent<LogoScene>();

        GameObject network = Obj("GameNetwork");
        network.AddComponent<SetDontDestroy>();
        GameNetwork gameNetwork = network.AddComponent<GameNetwork>();
        gameNetwork.address = SceneTable.serverAddress;
        gameNetwork.port = SceneTable.serverPort;
        gameNetwork.ipV6 = false;

        // The fade clips end in the OnEnd animation event; the animator rests in the state it reached.
        GameObject fade = UI("FadeScreenManager");
        fade.AddComponent<SetDontDestroy>();
        Animator fadeAnimator = fade.AddComponent<Animator>();
        fadeAnimator.AddState("Clear", 0f);
        fadeAnimator.AddState("FadeIn", 0.5f, "OnEnd");
        fadeAnimator.AddState("FadeOut", 0.5f, "OnEnd");
        fadeAnimator.AddTrigger("FadeIn", "FadeIn");
        fadeAnimator.AddTrigger("FadeOut", "FadeOut");
        FadeScreenManager fadeScreen = fade.AddComponent<FadeScreenManager>();
        fadeScreen.loadText = Text("loadText", fade.transform, "Loading...").gameObject;
        fadeScreen.loadText.SetActive(false);

        BuildMessageBox();

        GameObject navigator = Obj("MenuNavigator");
        navigator.AddComponent<SetDontDestroy>();
        navigator.AddComponent<MenuNavigator>();
    }

    /// <summary>The dialog layer: UIParent holds the title, label, icon and the two buttons (MessageBox.Ok / Cancel / Closing).</summary>
    static void BuildMessageBox()
    {
        GameObject root = UI("MessageBox");
        root.AddComponent<SetDontDestroy>();
        MessageBox box = root.AddComponent<MessageBox>();
        box.UIParent = UI("UIParent", root.transform);
        box.UIParent.AddComponent<CanvasGroup>();
        box.backGround = UI<CanvasGroup>("backGround", root.transform);
        box.titleText = Text("title", box.UIParent.transform);
        box.lableText = Text("lable", box.UIParent.transform);
        box.icon = UI<Image>("icon", box.UIParent.transform);
        box.okButton = UI<CustomButton>("okButton", box.UIParent.transform);
        box.cancelButton = UI<CustomButton>("cancelButton", box.UIParent.transform);
        box.okButton.GetButton().onClick.AddListener(box.Ok);
        box.cancelButton.GetButton().onClick.AddListener(box.Cancel);
        box.loadingParent = UI("loadingParent", root.transform, false);
        box.notificationContent = UI("notificationContent", root.transform);

        // Templates (off): the short message that floats up and the notification entries.
        GameObject shortMessage = UI("ShortMessage", root.transform, false);
        shortMessage.AddComponent<Animator>().AddState("Show", 0f);
        box.shortMessageUI_Ref = shortMessage.AddComponent<ShortMessageUISlot>();
        box.shortMessageUI_Ref.messageTxt = UI<Text>("message", shortMessage.transform);
        box.notificationSlotRef_Default = NotificationSlot("Notification", root.transform);
        box.notificationSlotRef_Theme1 = NotificationSlot("Notification_Theme1", root.transform);
        box.notificationSlotRef_Theme2 = NotificationSlot("Notification_Theme2", root.transform);
        box.notificationSlot_Ref = box.notificationSlotRef_Default;
    }

    /// <summary>A notification entry template: icon, title, text and the OK / Cancel buttons (okBtn.onClick, cancelBtn.onClick).</summary>
    static NotificationUISlot NotificationSlot(string name, Transform parent)
    {
        GameObject go = UI(name, parent, false);
        NotificationUISlot slot = go.AddComponent<NotificationUISlot>();
        slot.uiParentAnimator = go.AddComponent<Animator>();
        slot.uiParentAnimator.AddState("Open", 0f);
        slot.icon = UI<Image>("icon", go.transform);
        slot.title = Text("title", go.transform);
        slot.desc = Text("desc", go.transform);
        slot.okBtn = UI<CustomButton>("okBtn", go.transform);
        slot.cancelBtn = UI<CustomButton>("cancelBtn", go.transform);
        return slot;
    }

    static void BuildAutoLogin()
    {
        GameObject root = UI("AutoLogin_Scene");
        AutoLogin_Scene login = root.AddComponent<AutoLogin_Scene>();
        login.message = Text("message", root.transform);
        login.tryAgainWindow = Window("tryAgainWindow", root.transform, "");
        login.forceUpdateWindow = Window("forceUpdateWindow", root.transform, "A new version is required. Please update the game.");
        login.UpdateWindow = Window("UpdateWindow", root.transform, "A new version is available!");
        login.serverMaintenanceWindow = Window("serverMaintenanceWindow", root.transform, "The server is under maintenance.");
        login.serverProblemWindow = Window("serverProblemWindow", root.transform, "Server problem! Please try again later.");
        login.accountNotFoundWindow = Window("accountNotFoundWindow", root.transform, "Account not found!");
    }
}
