// Stand-in for Plugin.InAppBilling's abstractions: the types that the app and the store
// stand-in (CrossInAppBilling) share.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType
    {
        InAppPurchase,
        Subscription
    }

    /// <summary>
    /// The state of a purchase. The first member is Unknown, so a new product is not Purchased.
    /// </summary>
    public enum PurchaseState
    {
        Unknown,
        Purchasing,
        Purchased,
        Canceled,
        Refunded,
        Failed,
        Restored,
        Consumed
    }

    /// <summary>
    /// A product of the store's catalogue.
    /// </summary>
    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string LocalizedPrice { get; set; }
        public string CurrencyCode { get; set; }
    }

    /// <summary>
    /// A purchase that the store reports.
    /// </summary>
    public class InAppBillingPurchase
    {
        public string Id { get; set; }
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public string Payload { get; set; }
        public PurchaseState State { get; set; }
        public DateTime TransactionDateUtc { get; set; }
    }

    /// <summary>
    /// The app's check of a purchase's signed data and signature.
    /// </summary>
    public interface IInAppBillingVerifyPurchase
    {
        Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null);
    }

    /// <summary>
    /// The store.
    /// </summary>
    public interface IInAppBilling
    {
        Task<bool> ConnectAsync();
        Task DisconnectAsync();
        /// <summary>The catalogue's products among the ids, in their order; unknown ids give none.</summary>
        Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);
        /// <summary>The purchases of paid products that verify.</summary>
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase = null);
        /// <summary>A new purchase of a paid product when it verifies, else null.</summary>
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase = null);
        /// <summary>The consumed purchase, which makes the product unpaid again; null when no paid purchase matches.</summary>
        Task<InAppBillingPurchase> ConsumePurchaseAsync(string productId, string purchaseToken);
    }
}
