/*
 * Sells in-app products on Android and iOS through the store plugins and reports each result
 * through OnPurchased as an error code and a market index. Store ids are the shared prefix joined
 * with a market-table index, and callbacks convert them back before reporting or verifying. The
 * static curProcess goes from None to Init to Ready once store setup finishes, switches to
 * Purchase or Restore while a request runs, then returns to Ready. On Android, permanent purchases
 * go straight to server verification, while consumables are consumed first and verified from the
 * consume callback; editor builds skip the stores.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using SA.Foundation.Templates;
using GooglePurchaseTemplate = SA.Android.InAppPurchases.GooglePurchaseTemplate;
using BillingResult = SA.Android.InAppPurchases.BillingResult;
using SA.Android.InAppPurchases;
using SA.iOS.StoreKit;

namespace SA2
{
    public partial class InAppPurchaseMgr
    {
        /// <summary>
        /// Tracks which store step is running. Init checks it to refuse a second setup, and
        /// Purchased checks it to decide whether to return to Ready.
        /// </summary>
        private enum Process
        {
            None = 0,
            Init,
            Ready,
            Purchase,
            Restore,
        }

        /// <summary>
        /// Static, so one state is shared by every caller. It starts at None so that the first Init
        /// call is allowed.
        /// </summary>
        private static Process curProcess = Process.None;

        /// <summary>
        /// Shared by IndexToProductID and ProductIDToIndex. Changing it changes every store product
        /// id and how callbacks map back to indexes.
        /// </summary>
        private static string prefix = "com.mivafen.animus2.";

        /// <summary>
        /// Receives the error code and the market index. Successes pass code 0 and the index;
        /// failures pass a non-zero code such as 54 or 56 with index -1.
        /// </summary>
        public static System.Action<int, int/*index*/> OnPurchased;
        #region ios
        /// <summary>
        /// Held in a static field so the observer registered with the iOS payment queue in Init
        /// stays referenced.
        /// </summary>
        private static IOSInAppObserver iosInAppObserver;
        #endregion
        #region android
        #endregion

        /// <summary>
        /// Inits the.
        /// </summary>
        public static void Init()
        {
            // Any state other than None means setup already ran or is running, so repeat calls do
            // nothing. On platforms not listed below the state stays None.
            if (curProcess != Process.None)
                return;

            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    // Every in-app entry of the market table is registered with the store by its
                    // built product id before connecting, so the store can look up its details.
                    List<SDataMarket> androids = SystemDataMgr.Instance.MarketMgr.Find(ShopType.InApp);
                    for (int i = 0; i < androids.Count; i++)
                    {
                        AndroidInAppPurchaseManager.Client.AddProduct(InAppPurchaseMgr.IndexToProductID(androids[i].Index));
                    }
                    // Handlers are attached before Connect so the setup-finished callback is not
                    // missed. Readiness arrives later through OnBillingConnected and then
                    // OnRetrieveProductsFinised.
                    AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
                    AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
                    AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
                    AndroidInAppPurchaseManager.Client.Connect();
                    curProcess = Process.Init;
                    break;
                case RuntimePlatform.IPhonePlayer:
                    List<SDataMarket> iOSs = SystemDataMgr.Instance.MarketMgr.Find(ShopType.InApp);
                    for (int i = 0; i < iOSs.Count; i++)
                    {
                        ISN_SKPaymentQueue.RegisterProductId(InAppPurchaseMgr.IndexToProductID(iOSs[i].Index));
                    }
                    // Marked Init before the store query starts. The callback below moves to Ready
                    // only when the query succeeds; otherwise the manager stays in Init.
                    curProcess = Process.Init;
                    iosInAppObserver = new IOSInAppObserver();
                    ISN_SKPaymentQueue.AddTransactionObserver(iosInAppObserver);
                    // The counts of found and invalid ids are logged, which shows how many
                    // registered ids the store did not recognise.
                    ISN_SKPaymentQueue.Init(delegate (ISN_SKInitResult result) {
                        Debug.Log("result.Products.Count " + result.Products.Count);
                        Debug.Log("result.InvalidProductIdentifiers.Count " + result.InvalidProductIdentifiers.Count);
                        if (result.IsSucceeded) {
                            InAppPurchaseMgr.Ready();
                        }
                    });
                    break;
                // Editor builds go straight to Ready without passing through Init.
                case RuntimePlatform.WindowsEditor: // for test
                case RuntimePlatform.OSXEditor: // for test
                    InAppPurchaseMgr.Ready();
                    break;
            }

            Debug.Log("in app purchase mgr init");
        }

        /// <summary>
        /// Ready this instance.
        /// </summary>
        public static void Ready()
        {
            curProcess = Process.Ready;
            Debug.Log("in app purchase mgr ready");
        }

        /// <summary>
        /// Gets the localized price.
        /// </summary>
        /// <returns>The localized price.</returns>
        /// <param name="index">Index.</param>
        public static string GetLocalizedPrice(int index)
        {
            // The result is the currency symbol from Util followed by the store's price text, so a
            // price of "4.99" with symbol "$" gives "$4.99".
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    var product = AndroidInAppPurchaseManager.Client.Inventory.GetProductDetails(IndexToProductID(index));
                    if(product != null)
                    {
                        return Util.GetCurrencySymbol(product.PriceCurrencyCode) + product.Price;
                    }
                    else
                    {
                        Debug.LogError("cant find product index " + index);
                    }
                    break;
                case RuntimePlatform.IPhonePlayer:
                    var isn = ISN_SKPaymentQueue.GetProductById(IndexToProductID(index));
                    if (isn != null) {
                        return Util.GetCurrencySymbol(isn.PriceLocale.CurrencyCode) + isn.Price;
                    }
                    else {
                        Debug.LogError("cant find product index " + index);
                    }
                    break;
                case RuntimePlatform.WindowsEditor: // for test
                case RuntimePlatform.OSXEditor: // for test
                    return "$0.99";
            }

            // Reached when the product is missing from store data or the platform is not handled,
            // so callers get an empty string and never null.
            return string.Empty;
        }

        /// <summary>
        /// Canpurchase this instance.
        /// </summary>
        public static bool CanPurchase()
        {
            // Returns true unconditionally, so the guards in Purchase and Restore never stop a
            // request.
            return true;
        }

        /// <summary>
        /// Purchase the specified index.
        /// </summary>
        /// <param name="index">Index.</param>
        public static void Purchase(int index)
        {
            if (CanPurchase() == false)
            {
                Debug.LogError("can not purchase");
                return;
            }

            // Set before the store call so that Purchased, reached later from a store callback or
            // at once in the editor, brings the state back to Ready.
            curProcess = Process.Purchase;
            string product_id = IndexToProductID(index);
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    AndroidInAppPurchaseManager.Client.Purchase(product_id);
                    break;
                case RuntimePlatform.IPhonePlayer:
                    ISN_SKPaymentQueue.AddPayment(product_id);
                    break;
                case RuntimePlatform.WindowsEditor: // for test
                case RuntimePlatform.OSXEditor: // for test
                    // The editor simulates an immediate success with code 0, so OnPurchased
                    // receives the index without any server verification.
                    Purchased(0, product_id);
                    break;
                // Unsupported platforms report nothing through OnPurchased; the state just returns
                // to Ready.
                default:
                    Debug.LogError("not supported device");
                    Ready();
                    break;
            }
        }

        /// <summary>
        /// Restore this instance.
        /// </summary>
        public static void Restore()
        {
            if (CanPurchase() == false)
            {
                Debug.LogError("can not restore");
                return;
            }

            curProcess = Process.Restore;
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    // Android restore replays every purchase the store inventory already holds as
                    // a success with code 0, making one OnPurchased call per purchase.
                    foreach(var item in AndroidInAppPurchaseManager.Client.Inventory.Purchases)
                    {
                        Purchased(0, item.SKU);
                    }
                    // With nothing to restore, OnPurchased receives code 56 and index -1, so the
                    // caller still gets an answer.
                    if (AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count == 0)
                    {
                        Purchased(56, string.Empty);
                    }
                    // Purchased only resets the state during Purchase, so restore has to return to
                    // Ready itself.
                    Ready();
                    break;
                case RuntimePlatform.IPhonePlayer:
                    // iOS restore only starts the request here. Results go to the registered
                    // transaction observer, and this method leaves the state at Restore.
                    ISN_SKPaymentQueue.RestoreCompletedTransactions();
                    break;
                case RuntimePlatform.WindowsEditor: // for test
                case RuntimePlatform.OSXEditor: // for test
                    Debug.LogWarning("work only on device");
                    Purchased(56, string.Empty);
                    Ready();
                    break;
            }

            Debug.Log("in app purchase mgr restore");
        }

        /// <summary>
        /// Builds the store id from the prefix and the index. ProductIDToIndex reverses it, so both
        /// must use the same prefix.
        /// </summary>
        private static string IndexToProductID(int index)
        {
            return Util.AppendString(prefix, index);
        }

        /// <summary>
        /// Strips the prefix and parses the remainder, so the prefix followed by "12" gives 12. An
        /// id whose remainder is not a plain integer makes Convert.ToInt32 throw FormatException.
        /// </summary>
        private static int ProductIDToIndex(string product_id)
        {
            return System.Convert.ToInt32(product_id.Replace(prefix, string.Empty));
        }

        private static void Purchased(int error_code, string product_id)
        {
            if (OnPurchased != null)
            {
                // An empty product id signals failure. It is reported with index -1 because no
                // index can be parsed from it.
                if (product_id == string.Empty)
                {
                    OnPurchased(error_code, -1);
                    Debug.LogError("purchased fail");
                }
                else
                {
                    int index = ProductIDToIndex(product_id);
                    OnPurchased(error_code, index);
                    Debug.Log("purchased success index " + index);
                }
            }
            else
            {
                Debug.LogError("purchased is null");
            }

            // Only a purchase ends here. During Restore the state is left for Restore to reset,
            // and in any other state nothing changes.
            if (curProcess == Process.Purchase)
            {
                Ready();
            }
        }

        /// <summary>
        /// Verifies the purchase.
        /// </summary>
        /// <param name="product_id">Product_identifier.</param>
        /// <param name="message_json">Mssage_json.</param>
        /// <param name="receipt">Receipt.</param>
        /// <param name="signature">Signature.</param>
        public static void VerifyPurchase(string product_id, string message_json, string receipt, string signature)
        {
            // An empty id is treated as a failed purchase and reported as code 54 with index -1,
            // and nothing is sent for verification.
            if (product_id != string.Empty)
            {
                int index = ProductIDToIndex(product_id);
                VerifyPurchase(index, message_json, receipt, signature);
            }
            else
            {
                Purchased(54, string.Empty);
            }
        }

        private static void VerifyPurchase(int index, string message_json, string receipt, string signature)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    // Sends the purchase to the server through PacketController with the store
                    // type, and OnVerify<JsonResult_InApp> handles the reply. The Android callers
                    // pass the purchase's original JSON and signature with an empty receipt.
                    PacketController.Instance.InAppBuy(string.Empty, (byte)InAppType.Google, index, receipt, message_json, signature, OnVerify<JsonResult_InApp>);
                    break;
                case RuntimePlatform.IPhonePlayer:
                    // The iOS request always sends an empty signature, whatever was passed in.
                    PacketController.Instance.InAppBuy(string.Empty, (byte)InAppType.Apple, index, receipt, message_json, string.Empty, OnVerify<JsonResult_InApp>);
                    break;
                case RuntimePlatform.WindowsEditor: // for test
                case RuntimePlatform.OSXEditor: // for test
                    // Editor builds use the Standalone store type and pass the arguments through
                    // unchanged.
                    PacketController.Instance.InAppBuy(string.Empty, (byte)InAppType.Standalone, index, receipt, message_json, signature, OnVerify<JsonResult_InApp>);
                    break;
                default:
                    Debug.LogError("not supported device");
                    break;
            }

            Debug.Log("in app purchase mgr verifypurchase");
        }

        /// <summary>
        /// 영구적인 상품인지 아닌지 확인 합니다.
        /// </summary>
        /// <returns><c>true</c> if this instance is permanent the specified product_id; otherwise, <c>false</c>.</returns>
        /// <param name="product_id">Product identifier.</param>
        public static bool IsPermanent(string product_id)
        {
            // Maps the product id to a market entry, then looks up the item named by that entry's
            // CurrencyIndex and decides by that item's type.
            int openMarket = ProductIDToIndex(product_id);
            SDataMarket data = SystemDataMgr.Instance.MarketMgr.Find(openMarket);
            if (data != null)
            {
                SDataItem item = SystemDataMgr.Instance.ItemMgr.Find(data.CurrencyIndex, false);
                if (item != null)
                {
                    switch (item.Type)
                    {
                        case ItemType.Consumable: return false;
                        case ItemType.Permanent: return true;
                    }
                }
            }

            // A missing market entry, a missing item or any other item type counts as not
            // permanent, so such products take the consume path on Android.
            return false;
        }
        #region android
        private static void OnProductPurchased(BillingResult result)
        {
            // Permanent products are verified right away and are not consumed. Consumable ones are
            // consumed first and then verified from OnProductConsumed.
            if (result.IsSuccess)
            {
                if (IsPermanent(result.Purchase.SKU))
                {
                    int index = ProductIDToIndex(result.Purchase.SKU);
                    VerifyPurchase(index, result.Purchase.OriginalJson, string.Empty, result.Purchase.Signature);
                }
                else
                {
                    AndroidInAppPurchaseManager.Client.Consume(result.Purchase.SKU);
                }
            }
            else
            {
                // Response code 7 is handled apart from other failures. A permanent product is
                // restored from the inventory, and a consumable one is consumed so that its
                // verification follows in OnProductConsumed.
                if (result.Response == 7)
                {
                    Debug.Log("OnProductPurchased " + result.Purchase.SKU);
                    if (IsPermanent(result.Purchase.SKU))
                    {
                        // Set back to Ready before Restore. Restore then switches to the Restore
                        // state, replays every owned purchase on Android and returns to Ready.
                        curProcess = Process.Ready;
                        InAppPurchaseMgr.Restore();
                    }
                    else
                    {
                        AndroidInAppPurchaseManager.Client.Consume(result.Purchase.SKU);
                    }
                }
                else
                {
                    //금지된 아이디 테스트시
                    VerifyPurchase(string.Empty, string.Empty, string.Empty, string.Empty);
                    // Returns to Ready even when the state was not Purchase as the failure
                    // arrived.
                    Ready();
                }
                Debug.LogError("OnProductPurchased Fail " + result.Response.ToString() + " " + result.Message);
            }

            Debug.Log("OnProductPurchased Responce: " + result.Response.ToString() + " " + result.Message);
        }

        private static void OnProductConsumed(BillingResult result)
        {
            // Consumables are verified only after a successful consume, using the consumed
            // purchase's JSON and signature. A failed consume logs an error and never reaches
            // OnPurchased.
            if (result.IsSuccess)
            {
                VerifyPurchase(ProductIDToIndex(result.Purchase.SKU), result.Purchase.OriginalJson, string.Empty, result.Purchase.Signature);
            }
            else
            {
                Debug.LogError("OnProductConsumed Fail " + result.Response.ToString() + " " + result.Message);
            }

            Debug.Log("OnProductConsumed Responce: " + result.Response.ToString() + " " + result.Message);
        }

        private static void OnBillingConnected(BillingResult result)
        {
            // Unsubscribes first so this handler runs only once for each connection attempt.
            AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
            if (result.IsSuccess)
            {
                // After a failed connection nothing more is scheduled, and the state stays Init.
                AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
                AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
            }

            Debug.Log("OnBillingConnected Response: " + result.Response.ToString() + " " + result.Message);
        }

        private static void OnRetrieveProductsFinised(BillingResult result)
        {
            // Detaches itself so a later product retrieval does not rerun this setup step.
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
            if (result.IsSuccess)
            {
                foreach (var item in AndroidInAppPurchaseManager.Client.Inventory.Purchases)
                {
                    Debug.Log(item.SKU);
                    Debug.Log(item.OriginalJson);
                }
                // Ready is reached only when product retrieval succeeds. Purchases already held
                // are only logged here and are not replayed.
                InAppPurchaseMgr.Ready();
            }

            Debug.Log("Connection Response: " + result.Response.ToString() + " " + result.Message);
        }
        #endregion
    }
}
