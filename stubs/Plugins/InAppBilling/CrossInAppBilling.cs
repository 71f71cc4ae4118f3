// Stand-in for Plugin.InAppBilling: a store that sells the products of products.json.
//
// It answers unpaid: PurchaseAsync gives no purchase (the user did not pay) and
// GetPurchasesAsync gives none. Only a test's own call CrossInAppBilling.MarkPaid(productId)
// marks a product paid; no start, setting or argument can.
//
// A paid product's purchase carries signed data and a signature, passed to the caller's
// verifier; it counts only when the verifier accepts it. The rule, which the web-service
// stand-in checks:
//   signedData = JSON text of the purchase: {"id", "productId", "purchaseToken", "payload",
//                "transactionDateUtc" (ISO 8601)}
//   signature  = Base64(SHA256(UTF-8 bytes of signedData))
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Plugin.InAppBilling.Abstractions;
using Xamarin.Forms;

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        private static readonly Store _store = new Store();

        public static IInAppBilling Current
        {
            get { return _store; }
        }

        /// <summary>
        /// For tests only: the user has paid for the product, until its purchase is consumed.
        /// </summary>
        public static void MarkPaid(string productId)
        {
            _store.MarkPaid(productId);
        }

        /// <summary>
        /// The store: its catalogue and the purchases of the paid products.
        /// </summary>
        private class Store : IInAppBilling
        {
            private readonly object _lock = new object();
            private readonly List<CatalogueProduct> _catalogue = LoadCatalogue();
            // The paid products and their current purchases, by product id.
            private readonly Dictionary<string, InAppBillingPurchase> _paid = new Dictionary<string, InAppBillingPurchase>();

            /// <summary>
            /// Not part of the real plugin; an id missing from products.json throws
            /// ArgumentException instead of being marked.
            /// </summary>
            public void MarkPaid(string productId)
            {
                if (!_catalogue.Any(p => p.ProductId == productId))
                {
                    throw new ArgumentException("Not a product of the catalogue: " + productId, nameof(productId));
                }

                lock (_lock)
                {
                    _paid[productId] = NewPurchase(productId, null);
                }
            }

            public Task<bool> ConnectAsync()
            {
                // Always reports a connection here, while the real plugin connects to the
                // platform's billing service and can report false.
                return Task.FromResult(true);
            }

            public Task DisconnectAsync()
            {
                return Task.CompletedTask;
            }

            /// <summary>
            /// Products come from the embedded products.json and itemType is ignored, whereas the
            /// real plugin asks the platform's store for them.
            /// </summary>
            public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
            {
                // Google Play adds the app's name to a product's name.
                var suffix = Device.RuntimePlatform == Device.Android ? " (GALNOREL)" : string.Empty;
                var products = productIds
                    .Select(id => _catalogue.FirstOrDefault(p => p.ProductId == id))
                    .Where(p => p != null)
                    .Select(p => new InAppBillingProduct
                    {
                        ProductId = p.ProductId,
                        Name = p.Name + suffix,
                        Description = p.Description,
                        LocalizedPrice = p.Price,
                        CurrencyCode = p.CurrencyCode
                    })
                    .ToList();
                return Task.FromResult<IEnumerable<InAppBillingProduct>>(products);
            }

            /// <summary>
            /// The itemType argument is ignored here, and only products marked by MarkPaid are
            /// listed rather than the account's purchases held by the store.
            /// </summary>
            public async Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase = null)
            {
                List<InAppBillingPurchase> paid;
                lock (_lock)
                {
                    paid = _paid.Values.ToList();
                }

                var purchases = new List<InAppBillingPurchase>();
                foreach (var purchase in paid)
                {
                    if (await VerifyAsync(purchase, verifyPurchase))
                    {
                        purchases.Add(Copy(purchase, purchase.State));
                    }
                }
                return purchases;
            }

            /// <summary>
            /// No payment screen is shown here and itemType is ignored; buying a paid product again
            /// gives it a new id and token, so ConsumePurchaseAsync then needs the new token.
            /// </summary>
            public async Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase = null)
            {
                InAppBillingPurchase purchase;
                lock (_lock)
                {
                    if (!_paid.ContainsKey(productId))
                    {
                        return null;
                    }
                    purchase = NewPurchase(productId, payload);
                    _paid[productId] = purchase;
                }

                if (!await VerifyAsync(purchase, verifyPurchase))
                {
                    return null;
                }
                return Copy(purchase, purchase.State);
            }

            public Task<InAppBillingPurchase> ConsumePurchaseAsync(string productId, string purchaseToken)
            {
                InAppBillingPurchase consumed = null;
                lock (_lock)
                {
                    InAppBillingPurchase purchase;
                    if (productId != null && _paid.TryGetValue(productId, out purchase) && purchase.PurchaseToken == purchaseToken)
                    {
                        _paid.Remove(productId);
                        consumed = Copy(purchase, PurchaseState.Consumed);
                    }
                }
                return Task.FromResult(consumed);
            }

            private static InAppBillingPurchase NewPurchase(string productId, string payload)
            {
                return new InAppBillingPurchase
                {
                    Id = Guid.NewGuid().ToString(),
                    ProductId = productId,
                    PurchaseToken = Guid.NewGuid().ToString("N"),
                    Payload = payload,
                    State = PurchaseState.Purchased,
                    TransactionDateUtc = DateTime.UtcNow
                };
            }

            private static InAppBillingPurchase Copy(InAppBillingPurchase purchase, PurchaseState state)
            {
                return new InAppBillingPurchase
                {
                    Id = purchase.Id,
                    ProductId = purchase.ProductId,
                    PurchaseToken = purchase.PurchaseToken,
                    Payload = purchase.Payload,
                    State = state,
                    TransactionDateUtc = purchase.TransactionDateUtc
                };
            }

            /// <summary>
            /// Signs the purchase by the rule at the top of this file and asks the verifier;
            /// without a verifier the purchase counts.
            /// </summary>
            private static async Task<bool> VerifyAsync(InAppBillingPurchase purchase, IInAppBillingVerifyPurchase verifyPurchase)
            {
                if (verifyPurchase == null)
                {
                    return true;
                }

                var signedData = ToJson(new SignedPurchase
                {
                    Id = purchase.Id,
                    ProductId = purchase.ProductId,
                    PurchaseToken = purchase.PurchaseToken,
                    Payload = purchase.Payload,
                    TransactionDateUtc = purchase.TransactionDateUtc.ToString("o")
                });
                string signature;
                using (var sha256 = SHA256.Create())
                {
                    signature = Convert.ToBase64String(sha256.ComputeHash(Encoding.UTF8.GetBytes(signedData)));
                }

                return await verifyPurchase.VerifyPurchase(signedData, signature, purchase.ProductId, purchase.Id);
            }

            private static string ToJson(SignedPurchase signedPurchase)
            {
                using (var stream = new MemoryStream())
                {
                    new DataContractJsonSerializer(typeof(SignedPurchase)).WriteObject(stream, signedPurchase);
                    return Encoding.UTF8.GetString(stream.ToArray());
                }
            }

            private static List<CatalogueProduct> LoadCatalogue()
            {
                using (var stream = typeof(CrossInAppBilling).Assembly.GetManifestResourceStream("products.json"))
                {
                    return (List<CatalogueProduct>)new DataContractJsonSerializer(typeof(List<CatalogueProduct>)).ReadObject(stream);
                }
            }
        }

        /// <summary>
        /// A product of products.json.
        /// </summary>
        [DataContract]
        private class CatalogueProduct
        {
            [DataMember(Name = "productId")] public string ProductId { get; set; }
            [DataMember(Name = "name")] public string Name { get; set; }
            [DataMember(Name = "description")] public string Description { get; set; }
            [DataMember(Name = "price")] public string Price { get; set; }
            [DataMember(Name = "currencyCode")] public string CurrencyCode { get; set; }
        }

        /// <summary>
        /// The signed data of a purchase.
        /// </summary>
        [DataContract]
        private class SignedPurchase
        {
            [DataMember(Name = "id", Order = 0)] public string Id { get; set; }
            [DataMember(Name = "productId", Order = 1)] public string ProductId { get; set; }
            [DataMember(Name = "purchaseToken", Order = 2)] public string PurchaseToken { get; set; }
            [DataMember(Name = "payload", Order = 3)] public string Payload { get; set; }
            [DataMember(Name = "transactionDateUtc", Order = 4)] public string TransactionDateUtc { get; set; }
        }
    }
}
