// Stand-in for the OpenIAB billing plug-in (OnePF): a store that answers unpaid; only a test's TestMakePurchase lets a purchase through.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_EVERYTHING }

    public class Options
    {
        public OptionsVerifyMode verifyMode;
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public class SkuDetails
    {
        public string Sku { get; internal set; }
        public string Price { get; internal set; }
        public string PriceValue { get; internal set; }
        public string CurrencyCode { get; internal set; }
    }

    public class Purchase
    {
        public string Sku { get; internal set; }
        public string OrderId { get; internal set; }
        public string Token { get; internal set; }
        public string DeveloperPayload { get; internal set; }
        public string AppstoreName { get; internal set; }
    }

    public class Inventory
    {
        readonly List<SkuDetails> skus = new List<SkuDetails>();
        readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();

        internal Inventory(IEnumerable<string> askedSkus, IEnumerable<Purchase> owned)
        {
            foreach (string sku in askedSkus)
                skus.Add(new SkuDetails { Sku = sku, Price = "", PriceValue = "", CurrencyCode = "" });
            foreach (Purchase p in owned) purchases[p.Sku] = p;
        }

        public List<SkuDetails> GetAllAvailableSkus() { return new List<SkuDetails>(skus); }
        public Purchase GetPurchase(string sku) { Purchase p; return purchases.TryGetValue(sku, out p) ? p : null; }
        public bool HasPurchase(string sku) { return purchases.ContainsKey(sku); }
    }

    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
        internal static void QueryInventorySucceeded(Inventory i) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(i); }
        internal static void QueryInventoryFailed(string e) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(e); }
        internal static void PurchaseSucceeded(Purchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
        internal static void PurchaseFailed(int code, string e) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, e); }
        internal static void ConsumeSucceeded(Purchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
        internal static void ConsumeFailed(string e) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(e); }

        public static void ResetStandIn()
        {
            billingSupportedEvent = null; billingNotSupportedEvent = null;
            queryInventorySucceededEvent = null; queryInventoryFailedEvent = null;
            purchaseSucceededEvent = null; purchaseFailedEvent = null;
            consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null;
        }
    }

    public static class OpenIAB
    {
        public const int ERROR_PAYMENT = 6;

        static bool started;
        static string store = "";
        static int orders;
        static readonly Dictionary<string, string> storeSkus = new Dictionary<string, string>();
        static readonly Dictionary<string, string[]> allowed = new Dictionary<string, string[]>();
        static readonly Dictionary<string, Purchase> owned = new Dictionary<string, Purchase>();

        /// <summary>
        /// storeName is ignored, so one mapping per sku serves every store, and it is read only for
        /// the purchase log line. The real OpenIAB keeps a separate mapping for each store.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku) { storeSkus[sku] = storeSku; }

        // The store keys are taken but not read.
        public static void init(Options options)
        {
            started = true;
            foreach (string name in options.storeKeys.Keys) { store = name; break; }
            // billingSupportedEvent is raised inside init, before it returns. The real plug-in
            // raises it later, once the store's billing service has bound.
            OpenIABEventManager.BillingSupported();
        }

        public static void unbindService() { started = false; }

        public static void queryInventory(string[] skus)
        {
            if (!started) { OpenIABEventManager.QueryInventoryFailed("billing not started"); return; }
            OpenIABEventManager.QueryInventorySucceeded(new Inventory(skus, new List<Purchase>(owned.Values)));
        }

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            string[] paid;
            // Without a TestMakePurchase entry for the sku, the purchase fails at once with
            // ERROR_PAYMENT, and one purchase uses the entry up. The real plug-in opens the
            // store's purchase flow instead.
            if (!started || !allowed.TryGetValue(sku, out paid))
            {
                Debug.Log("OpenIAB: purchase of " + sku + " not paid");
                OpenIABEventManager.PurchaseFailed(ERROR_PAYMENT, "Unable to buy item: no payment was made for " + sku);
                return;
            }
            allowed.Remove(sku);
            orders++;
            string storeSku;
            Purchase p = new Purchase {
                Sku = sku, DeveloperPayload = paid[0] ?? developerPayload, AppstoreName = store,
                OrderId = paid[1] ?? "order." + orders, Token = "token." + orders
            };
            owned[sku] = p;
            Debug.Log("OpenIAB: purchased " + sku + " (store sku " + (storeSkus.TryGetValue(sku, out storeSku) ? storeSku : sku) + "), order " + p.OrderId);
            OpenIABEventManager.PurchaseSucceeded(p);
        }

        public static void consumeProduct(Purchase purchase)
        {
            Purchase p;
            if (purchase == null || !owned.TryGetValue(purchase.Sku, out p) || p.Token != purchase.Token)
            {
                OpenIABEventManager.ConsumeFailed("Item not owned: " + (purchase == null ? "null" : purchase.Sku));
                return;
            }
            owned.Remove(purchase.Sku);
            Debug.Log("OpenIAB: consumed " + purchase.Sku);
            OpenIABEventManager.ConsumeSucceeded(purchase);
        }

        // Test hook: the next purchaseProduct of sku goes through. A null developerPayload keeps the payload the game passes;
        // a null orderId gives "order.N".
        public static void TestMakePurchase(string sku, string developerPayload, string orderId = null)
        {
            allowed[sku] = new[] { developerPayload, orderId };
        }

        public static void ResetStandIn()
        {
            started = false;
            store = "";
            orders = 0;
            storeSkus.Clear(); allowed.Clear(); owned.Clear();
            OpenIABEventManager.ResetStandIn();
        }
    }
}
