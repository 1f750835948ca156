/*
 * Drives purchases of consumable products through Unity IAP, using static state that all callers
 * share. The calls go in this order: Prepare stores the callbacks and makes a builder unless a
 * store controller already exists; AddProduct runs once per product; then Init. The store's
 * callbacks then set the controller and report each purchase or failure. A purchase stays pending
 * until Consume confirms it.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPController : IStoreListener
{
    static IStoreController m_Controller;
    static ConfigurationBuilder m_Builder;
    static Action<Product> m_actPurchase;
    static Action<Product> m_actFailed;

    public static bool Prepare(Action<Product> a_actPurchase, Action<Product> a_actFailed)
    {
        m_actPurchase = a_actPurchase;
        m_actFailed = a_actFailed;
        if (m_Controller != null)
        {
            // The store is already initialized. The new callbacks still replace the old ones, but
            // false tells the caller to skip AddProduct and Init.
            return false;
        }
        m_Builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        return true;
    }

    public static void AddProduct(string a_strProductId)
    {
        m_Builder.AddProduct(a_strProductId, ProductType.Consumable);
    }

    public static void Init()
    {
        UnityPurchasing.Initialize(new IAPController(), m_Builder);
    }

    public static void Purchase(string a_strProductId)
    {
        if (m_Controller == null)
        {
            // Before initialization has finished, the failure callback receives null instead of a
            // product.
            m_actFailed(null);
            return;
        }
        m_Controller.InitiatePurchase(a_strProductId);
    }

    public static void Consume(string a_strProductId)
    {
        Product p = m_Controller.products.WithID(a_strProductId);
        if (p != null)
        {
            m_Controller.ConfirmPendingPurchase(p);
        }
    }

    void IStoreListener.OnInitialized(IStoreController a_controller, IExtensionProvider a_extensions)
    {
        m_Controller = a_controller;
    }

    void IStoreListener.OnInitializeFailed(InitializationFailureReason a_reason)
    {
        Debug.Log("IAP init failed : " + a_reason);
    }

    PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs a_args)
    {
        m_actPurchase(a_args.purchasedProduct);
        // Pending keeps the purchase open until Consume calls ConfirmPendingPurchase for it.
        return PurchaseProcessingResult.Pending;
    }

    void IStoreListener.OnPurchaseFailed(Product a_product, PurchaseFailureReason a_reason)
    {
        Debug.Log("IAP purchase failed : " + a_reason);
        m_actFailed(a_product);
    }
}
