// Stand-in for Unity IAP (UnityEngine.Purchasing): the store initialises, and every purchase is
// answered unpaid (OnPurchaseFailed) on a later frame unless a test's own call sets AnswerPaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable }
    public enum PurchaseFailureReason { UserCancelled, ProductUnavailable }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product item, PurchaseFailureReason reason);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> products = new List<string>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Only a test's own call sets this: the store then answers paid.</summary>
        internal static bool AnswerPaid;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener, products = builder.products };
            // OnInitialized is called synchronously, inside Initialize, whereas Unity IAP reports
            // initialisation later, once the store has answered.
            listener.OnInitialized(store, store);
        }

        sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal IStoreListener listener;
            internal List<string> products;

            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
            /// <summary>
            /// The callback is dropped, so deferred purchases are never reported.
            /// </summary>
            public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
            /// <summary>
            /// Answers success at once without restoring anything, whereas Unity's Apple extension
            /// answers later, after contacting the store.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) { callback(true); }

            public void InitiatePurchase(string productId)
            {
                Debug.Log("Store: purchase " + productId);
                var product = new Product { definition = new ProductDefinition { id = productId } };
                Engine.Post(() =>
                {
                    if (AnswerPaid && products.Contains(productId))
                        listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                    else
                        listener.OnPurchaseFailed(product, products.Contains(productId) ? PurchaseFailureReason.UserCancelled : PurchaseFailureReason.ProductUnavailable);
                });
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    /// <summary>Receipt validation is not used by the scripts; the namespace is imported.</summary>
    internal static class Validation { }
}
