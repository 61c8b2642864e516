// Stand-in for Unity IAP (UnityEngine.Purchasing), the members CompleteProject/Purchaser.cs uses.
// The store reports every product added to the builder as available at "$0.99". It answers
// unpaid: a purchase fails with PaymentDeclined and a restore answers false. Only a test's own call
// to StoreStandIn.CompletePurchaseForTest makes a purchase go through.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Only NonConsumable is defined here; Unity also has Consumable and Subscription.
    /// </summary>
    public enum ProductType { NonConsumable }

    /// <summary>
    /// Unity also has Pending; here Complete is the only result.
    /// </summary>
    public enum PurchaseProcessingResult { Complete }

    /// <summary>
    /// Unity has further reasons, such as UserCancelled and ProductUnavailable; this stub only ever
    /// reports PaymentDeclined.
    /// </summary>
    public enum PurchaseFailureReason { PaymentDeclined }

    /// <summary>
    /// Empty here, as this stub never fails to initialize; Unity's enum has values such as
    /// PurchasingUnavailable.
    /// </summary>
    public enum InitializationFailureReason { }

    public interface IPurchasingModule { }

    public interface IStoreConfiguration { }

    public interface IStoreExtension { }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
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

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }

        public Product WithStoreSpecificID(string id)
        {
            return all.Find(p => p.definition.storeSpecificId == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        internal readonly List<string> productIds = new List<string>();

        /// <summary>
        /// The modules are ignored; Unity uses them to choose the stores to connect to.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public T Configure<T>() where T : IStoreConfiguration
        {
            return (T)(object)this;
        }

        public void SetPublicKey(string key)
        {
        }

        /// <summary>
        /// The type is dropped; Unity keeps it in the product's definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            productIds.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Initializes at once: the listener's OnInitialized runs before this returns.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener);
            foreach (string id in builder.productIds)
            {
                store.products.all.Add(new Product
                {
                    definition = new ProductDefinition { id = id, storeSpecificId = id },
                    metadata = new ProductMetadata { localizedPriceString = "$0.99" },
                    availableToPurchase = true,
                });
            }
            StoreStandIn.store = store;
            listener.OnInitialized(store, store);
        }
    }

    class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal readonly IStoreListener listener;
        readonly ProductCollection collection = new ProductCollection();

        internal Store(IStoreListener listener)
        {
            this.listener = listener;
        }

        public ProductCollection products { get { return collection; } }

        public void InitiatePurchase(Product product)
        {
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            callback(false);
        }
    }

    /// <summary>
    /// For tests only; nothing in the game or the host calls it.
    /// </summary>
    public static class StoreStandIn
    {
        internal static Store store;

        /// <summary>
        /// Completes a purchase of the product as if paid: the listener given to the last
        /// UnityPurchasing.Initialize gets ProcessPurchase.
        /// </summary>
        public static void CompletePurchaseForTest(string productId)
        {
            store.listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = store.products.WithID(productId) });
        }
    }
}
