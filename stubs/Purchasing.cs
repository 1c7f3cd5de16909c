// Stand-in for the app store (UnityEngine.Purchasing): Initialize answers OnInitialized on a later
// frame with the configured products, none with a receipt and each at a placeholder price. A
// purchase answers unpaid (OnPurchaseFailed), unless a test's own call to MarkPaid has marked that
// product paid: then that one purchase goes to ProcessPurchase.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    /// <summary>The product's id in each store.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, string store)
        {
            ids[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        /// <summary>
        /// Here a product is always available and never has a receipt, unlike the store, where both
        /// depend on the product and past purchases.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public bool hasReceipt { get { return false; } }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The type and store IDs are ignored here; the real builder uses them to find and sell the
        /// product in each store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.all.Add(new Product
            {
                definition = new ProductDefinition { id = id },
                metadata = new ProductMetadata { localizedPriceString = "(store price)" }
            });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static readonly HashSet<string> paid = new HashSet<string>();

        static UnityPurchasing()
        {
            Engine.Resetting += paid.Clear;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener, builder.products);
            Engine.Later(() => listener.OnInitialized(store, store));
        }

        /// <summary>For a test's own call only: the next purchase of the product is paid.</summary>
        public static void MarkPaid(string productId)
        {
            paid.Add(productId);
        }

        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (paid.Remove(productId))
                {
                    Console.WriteLine("store: {0} paid", productId);
                    // The returned result is ignored here; in Unity IAP, Pending keeps the
                    // purchase unfinished until it is confirmed.
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                }
                else
                {
                    Console.WriteLine("store: {0} not paid", productId);
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }
    }
}
