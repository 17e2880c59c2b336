// Stand-in for the app store's billing behind Unity IAP (UnityEngine.Purchasing): every purchase answers unpaid; only a test's TestPayNext makes one succeed.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// A paid purchase gives a receipt, JSON {"Store","TransactionID","ProductId","Signature"}, where
    /// Signature is hex HMAC-SHA256 of ProductId + ":" + TransactionID under the key ReceiptKey, so
    /// the server can tell a receipt this store issued (IsIssuedReceipt) from any other text.
    /// Answers come before the call returns.
    /// </summary>
    public static class BillingStore
    {
        private const string StoreName = "BillingStandIn";
        private const string ReceiptKey = "billing-stand-in";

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
                ["Signature"] = Sign(sku, transactionId),
            });
            Debug.Log("BillingStore: purchase of " + sku + " paid, transaction " + transactionId);
            if (onPaid != null)
                onPaid(transactionId, receipt);
        }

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

        /// <summary>
        /// True when receipt is one this store issued for a paid purchase.
        /// </summary>
        public static bool IsIssuedReceipt(string receipt)
        {
            try
            {
                Dictionary<string, string> fields = JsonSerializer.Deserialize<Dictionary<string, string>>(receipt);
                string store, sku, transactionId, signature;
                return fields.TryGetValue("Store", out store) && store == StoreName
                    && fields.TryGetValue("ProductId", out sku) && sku != null
                    && fields.TryGetValue("TransactionID", out transactionId) && transactionId != null
                    && fields.TryGetValue("Signature", out signature) && signature == Sign(sku, transactionId);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string Sign(string sku, string transactionId)
        {
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(ReceiptKey)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(sku + ":" + transactionId));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }
}
