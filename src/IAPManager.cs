using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Buys the gem packs of the server's store through the platform billing. The receipt it hands on
/// goes to the server, which grants the gems only after checking it (ShopItem.Buy).
/// </summary>
public class IAPManager : MonoBehaviour
{
    private static IAPManager _instance;

    /// <summary>
    /// Uses the object named "IAPManager" when a scene has one, else makes it; it lives across scenes.
    /// </summary>
    public static IAPManager instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject obj = GameObject.Find("IAPManager");
                if (obj != null)
                {
                    _instance = obj.GetComponent<IAPManager>();
                }
            }
            if (_instance == null)
            {
                _instance = new GameObject("IAPManager").AddComponent<IAPManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void InitializePurchasing()
    {
        if (!BillingStore.IsInitialized)
        {
            BillingStore.Initialize();
        }
    }

    /// <summary>
    /// onSuccess gets the transaction id and the receipt; onFail gets the store's reason, and is
    /// also called when purchasing was never initialized.
    /// </summary>
    public static void Purchase(string sku, Action<string, string> onSuccess, Action<string> onFail)
    {
        BillingStore.Purchase(sku, onSuccess, onFail);
    }
}
