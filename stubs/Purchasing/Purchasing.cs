// Stand-in for Unity IAP, the app store: it lists the products it is given, and answers every purchase unpaid.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public interface IMicrosoftConfiguration
    {
        bool useMockBillingSystem { get; set; }
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public static class WinRT
    {
        public const string Name = "WinRT";
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class IDs : List<(string id, string store)>
    {
        public void Add(string id, string store) => Add((id, store));
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class ConfigurationBuilder : IMicrosoftConfiguration
    {
        internal readonly ProductCollection products = new ProductCollection();

        public bool useMockBillingSystem { get; set; }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        /// <summary>
        /// The store has no test mode: useMockBillingSystem changes nothing.
        /// </summary>
        public T Configure<T>() => (T)(object)this;

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Prices are made up from the product count, $0.99 for the first and $1.99 for the
            // second, while Unity IAP reads localized prices from the store.
            products.all.Add(new Product
            {
                definition = new ProductDefinition { id = id, storeSpecificId = storeIDs.FirstOrDefault().id ?? id },
                metadata = new ProductMetadata { localizedPriceString = $"${products.all.Count + 0.99m}" },
                availableToPurchase = true
            });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static Store store;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            store = new Store { listener = listener, products = builder.products };
            // Unity IAP initializes asynchronously and calls OnInitialized later, but this stub
            // calls it at once, inside Initialize.
            listener.OnInitialized(store, store);
        }

        /// <summary>
        /// For tests only: the store approves a purchase of the product, as a paid one would be.
        /// </summary>
        public static void ApprovePurchase(string id)
        {
            store.listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = store.products.WithID(id) });
        }

        class Store : IStoreController, IExtensionProvider
        {
            public IStoreListener listener;

            public ProductCollection products { get; set; }

            /// <summary>
            /// Every purchase fails here as PaymentDeclined, while Unity IAP starts the store's
            /// payment flow.
            /// </summary>
            public void InitiatePurchase(Product product) => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }
}
