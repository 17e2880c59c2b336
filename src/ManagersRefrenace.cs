/*
 * Publishes its inspector-assigned ProfileUI, UpPanel and MessageManager to their static fields in
 * Awake, before Start methods such as MainMenu's read UpPanel.P.
 */
using UnityEngine;

public class ManagersRefrenace : MonoBehaviour {
    public static ManagersRefrenace p;
    public ProfileUI profileUI;
    public UpPanel upPanel;
    public MessageManager messageManager;

    void Awake () {
        p = this;
        ProfileUI.p = profileUI;
        UpPanel.P = upPanel;
        MessageManager.p = messageManager;
    }
}
