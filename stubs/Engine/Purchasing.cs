// Stand-in for Unity IAP (UnityEngine.Purchasing) on Google Play: a billing stand-in that answers unpaid.
// Every purchase fails (OnPurchaseFailed) unless a test's own call sets Store.s_bPays; then the product
// gets a receipt in Google Play's form ({"Payload": "{\"json\": \"{productId, purchaseToken}\"}"}).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, UserCancelled, PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class Product
    {
        public ProductDefinition definition;
        public string receipt;
    }

    public class ProductCollection
    {
        internal List<Product> m_list = new List<Product>();
        public Product WithID(string a_strId) { return m_list.FirstOrDefault(p => p.definition.id == a_strId); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal List<ProductDefinition> m_list = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule a_module) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string a_strId, ProductType a_type) { m_list.Add(new ProductDefinition { id = a_strId, type = a_type }); return this; }
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string a_strProductId);
        void ConfirmPendingPurchase(Product a_product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController a_controller, IExtensionProvider a_extensions);
        void OnInitializeFailed(InitializationFailureReason a_reason);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs a_args);
        void OnPurchaseFailed(Product a_product, PurchaseFailureReason a_reason);
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener a_listener, ConfigurationBuilder a_builder)
        {
            Store store = new Store { m_listener = a_listener };
            store.products.m_list.AddRange(a_builder.m_list.Select(d => new Product { definition = d }));
            // OnInitialized runs at once, with a null extension provider, and every added product
            // is available. Unity IAP reports initialization later and can fail it.
            a_listener.OnInitialized(store, null);
        }
    }

    class Store : IStoreController
    {
        /// <summary>Whether purchases are paid: only a test sets it.</summary>
        internal static bool s_bPays;
        internal IStoreListener m_listener;
        public ProductCollection products { get; } = new ProductCollection();

        public void InitiatePurchase(string a_strProductId)
        {
            Product p = products.WithID(a_strProductId);
            if (p == null || !s_bPays)
            {
                Console.WriteLine("[Store] purchase " + a_strProductId + ": not paid");
                m_listener.OnPurchaseFailed(p, p == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
                return;
            }
            string strToken = Guid.NewGuid().ToString("N");
            Console.WriteLine("[Store] purchase " + a_strProductId + ": paid, token " + strToken);
            string strJson = JsonSerializer.Serialize(new Dictionary<string, string> { ["productId"] = a_strProductId, ["purchaseToken"] = strToken });
            string strPayload = JsonSerializer.Serialize(new Dictionary<string, string> { ["json"] = strJson, ["signature"] = "" });
            p.receipt = JsonSerializer.Serialize(new Dictionary<string, string> { ["Store"] = "GooglePlay", ["Payload"] = strPayload });
            // The returned PurchaseProcessingResult is ignored here. In Unity IAP, Complete
            // finishes the purchase at once, and Pending waits for ConfirmPendingPurchase.
            m_listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
        }

        public void ConfirmPendingPurchase(Product a_product)
        {
            Console.WriteLine("[Store] consumed " + a_product.definition.id);
            a_product.receipt = null;
        }
    }
}
