// Stand-in for the app store's billing behind Unity IAP (UnityEngine.Purchasing): every purchase answers unpaid; only a test's TestPayNext makes one succeed.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// A paid purchase gives a receipt, JSON {"Store","TransactionID","ProductId"}. Answers come before
    /// the call returns.
    /// </summary>
    public static class BillingStore
    {
        private const string StoreName = "BillingStandIn";

        private static readonly Dictionary<string, int> paidNext = new Dictionary<string, int>();

        public static bool IsInitialized { get; private set; }

        public static void Initialize()
        {
            IsInitialized = true;
            Debug.Log("BillingStore: initialized");
        }

        public static void Purchase(string sku, Action<string, string> onPaid, Action<string> onFail)
        {
            string error = null;
            if (!IsInitialized)
            {
                error = "Purchasing is not initialized";
            }
            else if (string.IsNullOrEmpty(sku))
            {
                error = "Product is unavailable";
            }
            else
            {
                lock (paidNext)
                {
                    int count;
                    if (paidNext.TryGetValue(sku, out count) && count > 0)
                    {
                        if (count == 1)
                            paidNext.Remove(sku);
                        else
                            paidNext[sku] = count - 1;
                    }
                    else
                    {
                        error = "Payment declined: the purchase was not paid";
                    }
                }
            }

            if (error != null)
            {
                Debug.Log("BillingStore: purchase of " + sku + " failed: " + error);
                if (onFail != null)
                    onFail(error);
                return;
            }

            string transactionId = Guid.NewGuid().ToString("N");
            string receipt = JsonSerializer.Serialize(new Dictionary<string, string>
            {
                ["Store"] = StoreName,
                ["TransactionID"] = transactionId,
                ["ProductId"] = sku,
            });
            Debug.Log("BillingStore: purchase of " + sku + " paid, transaction " + transactionId);
            TestReceiptIssued?.Invoke(receipt);
            if (onPaid != null)
                onPaid(transactionId, receipt);
        }

        /// <summary>
        /// Test hook: hears each receipt a paid purchase issues (a test hands it to the server stand-in, which
        /// accepts only the receipts the store issued).
        /// </summary>
        public static event Action<string> TestReceiptIssued;

        /// <summary>
        /// Test hook: the next purchase of sku is paid (call it n times for n purchases).
        /// </summary>
        public static void TestPayNext(string sku)
        {
            lock (paidNext)
            {
                int count;
                paidNext.TryGetValue(sku, out count);
                paidNext[sku] = count + 1;
            }
        }
    }
}
