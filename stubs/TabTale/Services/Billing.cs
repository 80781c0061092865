// Stand-in for the maker's billing service (framework and app store not available here): no store is reachable, so
// prices are unknown and every purchase fails.
using System;
using RSG;
using strange.extensions.signal.impl;

namespace TabTale
{
    /// <summary>
    /// Real-money purchases and store prices.
    /// </summary>
    public interface IBillingService
    {
        Signal<bool> purchasesRestoredSignal { get; }

        decimal GetPriceInLocalCurrency(string productId);

        string GetISOCurrencySymbol(string productId);

        string GetLocalizedPriceString(string productId);

        void RestorePurchases();

        IPromise<PurchaseIAPResult> PurchaseItem(string productId);
    }

    /// <summary>
    /// Answers "not paid": every purchase fails. Prices are unknown (the localized price string throws, as before
    /// the store answers); restoring finds nothing.
    /// </summary>
    public class BillingService : IBillingService
    {
        private readonly Signal<bool> restoredSignal = new Signal<bool>();

        public Signal<bool> purchasesRestoredSignal
        {
            get { return restoredSignal; }
        }

        public decimal GetPriceInLocalCurrency(string productId)
        {
            return 0m;
        }

        public string GetISOCurrencySymbol(string productId)
        {
            return string.Empty;
        }

        public string GetLocalizedPriceString(string productId)
        {
            throw new InvalidOperationException("No store prices for " + productId + ": the store is not reachable.");
        }

        public void RestorePurchases()
        {
            restoredSignal.Dispatch(true);
        }

        public IPromise<PurchaseIAPResult> PurchaseItem(string productId)
        {
            PurchaseIAPResult result = new PurchaseIAPResult { result = GameServiceResult.Failed };
            Promise<PurchaseIAPResult> promise = new Promise<PurchaseIAPResult>();
            promise.Resolve(result);
            return promise;
        }
    }
}
