/*
 * Routes native purchase messages to delegates, parsing the list of available items from JSON and
 * the restore count from decimal text.
 */
using System;

using UnityEngine;

namespace PrilaNia
{
    public abstract class cPurchaseStatus : MonoBehaviour
    {
        public System.Action<string[]> onBillingBecomesAvailable = delegate { };
        public System.Action<string> onPurchaseSucceeded = delegate { };
        public System.Action<string> onPurchaseStateChange = delegate { };
        public System.Action<int?> onPurchasesRestored = delegate { };

        /// <summary>
        /// Subclasses react here; it runs only after a successful purchase, once the delegate has
        /// been raised.
        /// </summary>
        protected abstract void EventObserved();

        private void BillingBecomesAvailable(string message)
        {
            // JSON null yields a null array, and a non-string element makes the cast throw.
            string[] itemList = VALVATORValueConversion.deserializeAsStringArray(message);
            onBillingBecomesAvailable(itemList);
        }

        private void PurchaseSuccess(string message)
        {
            onPurchaseSucceeded(message);
            EventObserved();
        }

        private void PurchaseStateChange(string message)
        {
            onPurchaseStateChange(message);
        }

        private void PurchasesRestored(string message)
        {
            // An empty message reports null rather than zero, and non-numeric text throws in
            // int.Parse.
            int? numItemsDelivered = null;
            if (message.Length > 0)
            {
                numItemsDelivered = int.Parse(message);
            }
            onPurchasesRestored(numItemsDelivered);
        }
    }
}
