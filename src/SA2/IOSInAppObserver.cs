using System.Linq;
using UnityEngine;

using SA.iOS.StoreKit;
using SA.Foundation.Templates;

using SA2;

/// Introduction of IAP product types
/// Always you must review about termination of product while purchasing it.
/// Nonrenewing Subscriptions
/// Purchase period and given benefits are not synchronized that means after user loses the benefit, user can purchase product the second again and get same benefit.

// Non-consumable Product Works like bahavior of a consumable product until it is removed from the payment queue.
/// Once removed from the queue, however, StoreKit empties all of your app’s non-consumable product transactions from the receipt to get ready to restore.
/// Assure that your app always has a way to restore transactions for all previously purchased non-consumable products once restore transaction method is called.
/// If product’s content is like level or pack of item it is recommended for being non-consumable or free. Please remember There is no way for your app to determine that a non-consumable product has expired.(Once purchased, they always stay on the user’s device. They do not expire or decrease with use.)
namespace SA2
{
    /// <summary>
    /// Receives StoreKit transaction updates; every completed, restored or failed transaction is
    /// finished so it leaves the payment queue.
    /// </summary>
    public class IOSInAppObserver : SA.iOS.StoreKit.ISN_iSKPaymentTransactionObserver
    {
        public void OnTransactionUpdated (ISN_SKPaymentTransaction transaction) {
            Debug.Log ("transaction JSON: " + JsonUtility.ToJson (transaction));
            Debug.Log ("OnTransactionComplete: " + transaction.ProductIdentifier);
            Debug.Log ("OnTransactionComplete: state: " + transaction.State);
            switch (transaction.State) {
            case ISN_SKPaymentTransactionState.SKPaymentTransactionStatePurchasing:
                break;
            case ISN_SKPaymentTransactionState.SKPaymentTransactionStatePurchased:
                // Your app must always provide a way for users to restore purchases for restoring the original transaction.
                InAppPurchaseMgr.VerifyPurchase (transaction.ProductIdentifier, string.Empty, ISN_SKPaymentQueue.AppStoreReceipt.AsBase64String, string.Empty);
                ISN_SKPaymentQueue.FinishTransaction (transaction);
                break;
            case ISN_SKPaymentTransactionState.SKPaymentTransactionStateRestored:
                // Restores re-grant only permanent products; others are just finished.
                if (InAppPurchaseMgr.IsPermanent (transaction.ProductIdentifier))
                    InAppPurchaseMgr.VerifyPurchase (transaction.ProductIdentifier, string.Empty, ISN_SKPaymentQueue.AppStoreReceipt.AsBase64String, string.Empty);
                ISN_SKPaymentQueue.FinishTransaction (transaction);
                break;
            case ISN_SKPaymentTransactionState.SKPaymentTransactionStateDeferred:
                break;
            case ISN_SKPaymentTransactionState.SKPaymentTransactionStateFailed:
                Debug.Log (string.Concat ("Transaction failed with error, code: ", transaction.Error.Code));
                Debug.Log (string.Concat ("Transaction failed with error, description: ", transaction.Error.Message));
                // Called with all-empty arguments to report failure to the purchase manager.
                InAppPurchaseMgr.VerifyPurchase (string.Empty, string.Empty, string.Empty, string.Empty);
                ISN_SKPaymentQueue.FinishTransaction (transaction);
                break;
            }

            if (transaction.State == ISN_SKPaymentTransactionState.SKPaymentTransactionStateFailed) {
                Debug.Log ("Error code: " + transaction.Error.Code + "\n" + "Error description:" + transaction.Error.Message);
            } else {
                Debug.Log ("product " + transaction.ProductIdentifier + " state: " + transaction.State);
            }
        }

        public void OnTransactionRemoved (ISN_SKPaymentTransaction result) {
        }

        public bool OnShouldAddStorePayment(ISN_SKProduct result){
            // Returning true lets purchases started from the App Store continue in the app.
            return true;
        }      

        public void OnRestoreTransactionsComplete (SA_Result result) {
            if(result.IsSucceeded){
                Debug.Log("Restore Success");
            } else {
                Debug.Log("Restore Fail");
                // A failed restore is reported like a failed purchase, with empty arguments.
                InAppPurchaseMgr.VerifyPurchase (string.Empty, string.Empty, string.Empty, string.Empty);
            }
            // Called whether the restore succeeded or failed.
            InAppPurchaseMgr.Ready();
        }
    }
}
