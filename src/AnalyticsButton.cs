/*
 * Reports clicks on the attached UI Button as a Button design event. The event text joins the
 * chosen event, child event, item and custom value with colons and leaves out any part set to
 * None.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnalyticsButton : MonoBehaviour
{
    public AnalyticsManager.Event targetEvent = AnalyticsManager.Event.None;
    public AnalyticsManager.Event targetEventChild = AnalyticsManager.Event.None;
    public AnalyticsManager.ItemIds targetItem = AnalyticsManager.ItemIds.None;
    public string customValue;
    private Button btn;

    // Start is called before the first frame update
    void Start()
    {
        // Without a Button component no listener is added, and the script does nothing.
        btn = GetComponent<Button>();

        if (btn != null)
        {
            btn.onClick.AddListener(OnClick);
        }
    }

    private void OnClick()
    {
        string Value = string.Empty;

        if (targetEvent != AnalyticsManager.Event.None)
        {
            Value = targetEvent.ToString();
        }

        if (targetEventChild != AnalyticsManager.Event.None)
        {
            // Example: Shop, None, GemPurchase and "pack" give "Shop:GemPurchase:pack"; a child
            // event with no parent event gives text that starts with a colon.
            Value = Value + ":" + targetEventChild.ToString();
        }

        if (targetItem != AnalyticsManager.ItemIds.None)
        {
            Value = Value + ":" + targetItem.ToString();
        }

        if (customValue != string.Empty)
        {
            Value = Value + ":" + customValue;
        }

        // Nothing is sent if no part was added.
        if (Value != string.Empty)
        {
            AnalyticsManager.DesignEvent(AnalyticsManager.Event.Button, Value);
        }
    }
}
