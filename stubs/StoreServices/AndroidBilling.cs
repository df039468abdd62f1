// Stand-in for Android Native's Google Play billing: prices from a list, and every purchase answered unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using SA.Common.Pattern;

namespace SA.Android.InAppPurchases
{
    public class GoogleProductTemplate
    {
        public string Price;
        public string PriceCurrencyCode;
    }

    public class GooglePurchaseTemplate
    {
        public string SKU;
        public string OriginalJson = string.Empty;
        public string Signature = string.Empty;
    }

    /// <summary>
    /// Response is the Play billing response code: 0 OK, 1 user canceled, 7 item already owned,
    /// 8 item not owned.
    /// </summary>
    public class BillingResult
    {
        public BillingResult(int response, string message, GooglePurchaseTemplate purchase)
        {
            Response = response;
            Message = message;
            Purchase = purchase;
        }

        public int Response { get; private set; }
        public string Message { get; private set; }
        public GooglePurchaseTemplate Purchase { get; private set; }

        public bool IsSuccess
        {
            get { return Response == 0; }
        }
    }

    public class AndroidInventory
    {
        public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();

        internal Dictionary<string, GoogleProductTemplate> products = new Dictionary<string, GoogleProductTemplate>();

        public GoogleProductTemplate GetProductDetails(string SKU)
        {
            GoogleProductTemplate product;
            products.TryGetValue(SKU, out product);
            return product;
        }
    }

    /// <summary>
    /// Results come back in a later frame, as from the store app.
    /// </summary>
    public class AndroidInAppPurchaseManager : Singleton<AndroidInAppPurchaseManager>
    {
        /// <summary>
        /// Off: every purchase ends unpaid. Only a test's own call turns it on.
        /// </summary>
        public static bool TestPaidAnswer = false;

        /// <summary>
        /// Prices by SKU that the host may set; a product not listed costs DefaultPrice.
        /// </summary>
        public static Dictionary<string, string> Prices = new Dictionary<string, string>();
        public static string DefaultPrice = "0.99";
        public static string CurrencyCode = "USD";

        public static event Action<BillingResult> ActionBillingSetupFinished;
        public static event Action<BillingResult> ActionRetrieveProducsFinished;
        public static event Action<BillingResult> ActionProductPurchased;
        public static event Action<BillingResult> ActionProductConsumed;

        private List<string> skus = new List<string>();
        private AndroidInventory inventory = new AndroidInventory();

        public static AndroidInAppPurchaseManager Client
        {
            get { return Instance; }
        }

        public AndroidInventory Inventory
        {
            get { return inventory; }
        }

        public void AddProduct(string SKU)
        {
            if (!skus.Contains(SKU))
            {
                skus.Add(SKU);
            }
        }

        public void Connect()
        {
            // Setup succeeds every time here, whereas the plugin can report a failed setup when
            // billing is unavailable on the device.
            StartCoroutine(Answer(() => ActionBillingSetupFinished, new BillingResult(0, "Setup successful.", null)));
        }

        public void RetrieveProducDetails()
        {
            foreach (string sku in skus)
            {
                string price;
                if (!Prices.TryGetValue(sku, out price))
                {
                    price = DefaultPrice;
                }
                // Prices come as plain strings from the table, with no store lookup behind them.
                inventory.products[sku] = new GoogleProductTemplate { Price = price, PriceCurrencyCode = CurrencyCode };
            }
            StartCoroutine(Answer(() => ActionRetrieveProducsFinished, new BillingResult(0, "Products retrieved.", null)));
        }

        public void Purchase(string SKU)
        {
            BillingResult result;
            GooglePurchaseTemplate owned = inventory.Purchases.Find(p => p.SKU == SKU);
            if (!TestPaidAnswer)
            {
                // With the flag off, an item already owned also gets code 1, where Play would
                // answer 7.
                result = new BillingResult(1, "Purchase not paid.", new GooglePurchaseTemplate { SKU = SKU });
            }
            else if (owned != null)
            {
                result = new BillingResult(7, "Item already owned.", owned);
            }
            else
            {
                // Signature stays empty, and the JSON carries only the product id and state,
                // unlike Play's signed purchase data with its token.
                GooglePurchaseTemplate purchase = new GooglePurchaseTemplate { SKU = SKU, OriginalJson = "{\"productId\":\"" + SKU + "\",\"purchaseState\":0}" };
                inventory.Purchases.Add(purchase);
                result = new BillingResult(0, "Purchase successful.", purchase);
            }
            StartCoroutine(Answer(() => ActionProductPurchased, result));
        }

        public void Consume(string SKU)
        {
            BillingResult result;
            GooglePurchaseTemplate owned = inventory.Purchases.Find(p => p.SKU == SKU);
            if (owned != null)
            {
                inventory.Purchases.Remove(owned);
                result = new BillingResult(0, "Consume successful.", owned);
            }
            else
            {
                result = new BillingResult(8, "Item not owned.", new GooglePurchaseTemplate { SKU = SKU });
            }
            StartCoroutine(Answer(() => ActionProductConsumed, result));
        }

        private IEnumerator Answer(Func<Action<BillingResult>> handler, BillingResult result)
        {
            yield return null;

            Action<BillingResult> action = handler();
            if (action != null)
            {
                action(result);
            }
        }
    }
}
