// Stand-in for iOS Native's StoreKit: registered products with prices from a list, and every payment answered unpaid.
using System;
using System.Collections.Generic;
using System.Text;
using SA.Foundation.Templates;

namespace SA.iOS.StoreKit
{
    public enum ISN_SKPaymentTransactionState
    {
        SKPaymentTransactionStatePurchasing,
        SKPaymentTransactionStatePurchased,
        SKPaymentTransactionStateFailed,
        SKPaymentTransactionStateRestored,
        SKPaymentTransactionStateDeferred
    }

    public class ISN_SKPriceLocale
    {
        public string CurrencyCode;
    }

    public class ISN_SKProduct
    {
        public float Price;
        public ISN_SKPriceLocale PriceLocale;
    }

    public class ISN_SKPaymentTransaction
    {
        public ISN_SKPaymentTransaction(string productIdentifier, ISN_SKPaymentTransactionState state, SA_Error error)
        {
            ProductIdentifier = productIdentifier;
            State = state;
            Error = error;
        }

        public string ProductIdentifier { get; private set; }
        public ISN_SKPaymentTransactionState State { get; private set; }
        public SA_Error Error { get; private set; }
    }

    public class ISN_SKAppStoreReceipt
    {
        public ISN_SKAppStoreReceipt(string asBase64String)
        {
            AsBase64String = asBase64String;
        }

        public string AsBase64String { get; private set; }
    }

    public class ISN_SKInitResult : SA_Result
    {
        public ISN_SKInitResult(List<ISN_SKProduct> products, List<string> invalidProductIdentifiers)
        {
            Products = products;
            InvalidProductIdentifiers = invalidProductIdentifiers;
        }

        public List<ISN_SKProduct> Products { get; private set; }
        public List<string> InvalidProductIdentifiers { get; private set; }
    }

    public interface ISN_iSKPaymentTransactionObserver
    {
        void OnTransactionUpdated(ISN_SKPaymentTransaction result);
        void OnTransactionRemoved(ISN_SKPaymentTransaction result);
        bool OnShouldAddStorePayment(ISN_SKProduct result);
        void OnRestoreTransactionsComplete(SA_Result result);
    }

    public static class ISN_SKPaymentQueue
    {
        /// <summary>
        /// Off: every payment fails unpaid. Only a test's own call turns it on.
        /// </summary>
        public static bool TestPaidAnswer = false;

        /// <summary>
        /// Prices by product id that the host may set; a product not listed costs DefaultPrice.
        /// </summary>
        public static Dictionary<string, float> Prices = new Dictionary<string, float>();
        public static float DefaultPrice = 0.99f;
        public static string CurrencyCode = "USD";

        private static List<string> productIds = new List<string>();
        private static Dictionary<string, ISN_SKProduct> products = new Dictionary<string, ISN_SKProduct>();
        private static List<ISN_iSKPaymentTransactionObserver> observers = new List<ISN_iSKPaymentTransactionObserver>();
        private static List<string> purchased = new List<string>();

        /// <summary>
        /// Lists the ids of the products paid for.
        /// </summary>
        public static ISN_SKAppStoreReceipt AppStoreReceipt
        {
            // Unlike a real App Store receipt, which is a signed PKCS #7 container, this is only
            // Base64 of the paid ids joined by commas, so code that parses or validates receipts
            // cannot read it.
            get { return new ISN_SKAppStoreReceipt(Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Join(",", purchased)))); }
        }

        public static void RegisterProductId(string productId)
        {
            if (!productIds.Contains(productId))
            {
                productIds.Add(productId);
            }
        }

        public static void Init(Action<ISN_SKInitResult> callback)
        {
            foreach (string id in productIds)
            {
                float price;
                if (!Prices.TryGetValue(id, out price))
                {
                    price = DefaultPrice;
                }
                products[id] = new ISN_SKProduct { Price = price, PriceLocale = new ISN_SKPriceLocale { CurrencyCode = CurrencyCode } };
            }
            // InvalidProductIdentifiers is always empty in this stub, because every registered id
            // gets a product. StoreKit lists the ids the App Store does not know.
            callback(new ISN_SKInitResult(new List<ISN_SKProduct>(products.Values), new List<string>()));
        }

        public static ISN_SKProduct GetProductById(string productId)
        {
            ISN_SKProduct product;
            products.TryGetValue(productId, out product);
            return product;
        }

        public static void AddTransactionObserver(ISN_iSKPaymentTransactionObserver observer)
        {
            observers.Add(observer);
        }

        public static void AddPayment(string productId)
        {
            ISN_SKPaymentTransaction transaction;
            if (TestPaidAnswer)
            {
                purchased.Add(productId);
                transaction = new ISN_SKPaymentTransaction(productId, ISN_SKPaymentTransactionState.SKPaymentTransactionStatePurchased, null);
            }
            else
            {
                transaction = new ISN_SKPaymentTransaction(productId, ISN_SKPaymentTransactionState.SKPaymentTransactionStateFailed, new SA_Error(2, "Payment not paid."));
            }

            // Observers get the result synchronously, inside AddPayment, whereas StoreKit delivers
            // transaction updates to its observers later.
            foreach (ISN_iSKPaymentTransactionObserver observer in observers.ToArray())
            {
                observer.OnTransactionUpdated(transaction);
            }
        }

        public static void FinishTransaction(ISN_SKPaymentTransaction transaction)
        {
            foreach (ISN_iSKPaymentTransactionObserver observer in observers.ToArray())
            {
                observer.OnTransactionRemoved(transaction);
            }
        }

        /// <summary>
        /// Each product paid for comes back as a restored transaction, then the restore completes.
        /// </summary>
        public static void RestoreCompletedTransactions()
        {
            // Every payment recorded since the process started comes back, consumables included
            // and once per payment, whereas StoreKit restores only non-consumable and subscription
            // purchases.
            foreach (string id in purchased.ToArray())
            {
                ISN_SKPaymentTransaction transaction = new ISN_SKPaymentTransaction(id, ISN_SKPaymentTransactionState.SKPaymentTransactionStateRestored, null);
                foreach (ISN_iSKPaymentTransactionObserver observer in observers.ToArray())
                {
                    observer.OnTransactionUpdated(transaction);
                }
            }

            foreach (ISN_iSKPaymentTransactionObserver observer in observers.ToArray())
            {
                observer.OnRestoreTransactionsComplete(new SA_Result());
            }
        }
    }
}
