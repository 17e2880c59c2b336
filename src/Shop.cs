/*
 * Runs the shop window: ShowGemShop scrolls the product list to the top and ShowCoinsShop scrolls
 * it to the bottom. The static methods resolve the instance lazily, log an analytics view when an
 * item id is given, and let purchases lock the window and show a loading screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{
    static bool forceToOpen = false;
    /// <summary>
    /// Awake sets the instance; if it is read first, it is looked up through MainMenu's GemShop
    /// window.
    /// </summary>
    public static Shop instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = MainMenu.FindMenuWindow("GemShop").GetComponent<Shop>();
            }
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }
    static Shop _instance = null;
    public ScrollRect productScroll;
    public WindowsOpener window;
    public GameObject loadScreen;
    private void Awake()
    {
        window = GetComponent<WindowsOpener>();
        instance = this;
    }

    public void ShowGemShop()
    {
        window.Open();
        productScroll.verticalNormalizedPosition = 1;
    }
    public void ShowCoinsShop()
    {
        window.Open();
        productScroll.verticalNormalizedPosition = 0;
    }
    public static void OpenGemShop(AnalyticsManager.ItemIds itemID = AnalyticsManager.ItemIds.None)
    {
        instance.ShowGemShop();
        if (itemID != AnalyticsManager.ItemIds.None)
        {
            AnalyticsManager.DesignEvent(AnalyticsManager.Event.View, AnalyticsManager.Event.GemShop, itemID.ToString());

        }
    }
    public static void OpenCoinShop(AnalyticsManager.ItemIds itemID = AnalyticsManager.ItemIds.None)
    {
        instance.ShowCoinsShop();
        if (itemID != AnalyticsManager.ItemIds.None)
        {
            AnalyticsManager.DesignEvent(AnalyticsManager.Event.View, AnalyticsManager.Event.CoinShop, itemID.ToString());
        }
    }
    /// <summary>
    /// Sets the window's canClose to the opposite of forceOpen.
    /// </summary>
    public static void ForceToBeOpen(bool forceOpen)
    {
        instance.window.canClose = !forceOpen;
    }
    /// <summary>
    /// Uses _instance directly, so before the shop has been found or woken this does nothing
    /// instead of starting the lookup.
    /// </summary>
    public static void ShowLoading()
    {
        if (_instance != null)
        {
            _instance.loadScreen.gameObject.SetActive(true);
        }
    }
    public static void HideLoading()
    {
        if (_instance != null)
        {
            _instance.loadScreen.gameObject.SetActive(false);
        }
    }
}
