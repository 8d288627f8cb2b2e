/*
 * Sets up Unity IAP with five consumable gem packs and credits gems through ResourceManager when a
 * purchase is processed. Start initializes the store when no controller exists yet; the store then
 * calls OnInitialized, which keeps the controller and extension provider in static fields that
 * later calls check through IsInitialized. BuyConsumable maps a gem amount to a product id and
 * starts an asynchronous purchase whose result arrives in ProcessPurchase or OnPurchaseFailed.
 * RestorePurchases is attempted only on Apple platforms.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class PurchaseManager : MonoBehaviour, IStoreListener {
    private static PurchaseManager instance;

    /// <summary>
    /// Static, so it stays shared with any later PurchaseManager.
    /// </summary>
    public static IStoreController m_StoreController;

    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Generic product ids, used when buying and matched in ProcessPurchase.
    /// </summary>
    public static string gem_50 = "gem_50";
    public static string gem_275 = "gem_275";
    public static string gem_600 = "gem_600";
    public static string gems_1875 = "gems_1875";
    public static string gems_6300 = "gems_6300";

    /// <summary>
    /// Google Play store ids, the same strings as the generic ids.
    /// </summary>
    public static string gem_50_G = "gem_50";
    public static string gem_275_G = "gem_275";
    public static string gem_600_G = "gem_600";
    public static string gems_1875_G = "gems_1875";
    public static string gems_6300_G = "gems_6300";

    /// <summary>
    /// Apple App Store ids; several differ from the generic id in the singular or plural spelling
    /// of gem, which is why each product maps ids per store.
    /// </summary>
    public static string gem_50_I = "gems_50";
    public static string gem_275_I = "gems_275";
    public static string gem_600_I = "gems_600";
    public static string gems_1875_I = "gem_1875";
    public static string gems_6300_I = "gem_6300";

    private void Start() {
        // Skips initialization when a store controller already exists.
        if (m_StoreController == null && instance == GetInstance()) {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing() {
        if (IsInitialized()) {
            return;
        }

        // Each AddProduct registers a consumable under its generic id and maps it to a
        // store-specific id for each store.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(gem_50, ProductType.Consumable, new IDs {
            {gem_50_I, AppleAppStore.Name},
            {gem_50_G, GooglePlay.Name}
        });

        builder.AddProduct(gem_275, ProductType.Consumable, new IDs {
            {gem_275_I, AppleAppStore.Name},
            {gem_275_G, GooglePlay.Name}
        });

        builder.AddProduct(gem_600, ProductType.Consumable, new IDs {
            {gem_600_I, AppleAppStore.Name},
            {gem_600_G, GooglePlay.Name}
        });

        builder.AddProduct(gems_1875, ProductType.Consumable, new IDs {
            {gems_1875_I, AppleAppStore.Name},
            {gems_1875_G, GooglePlay.Name}
        });

        builder.AddProduct(gems_6300, ProductType.Consumable, new IDs {
            {gems_6300_I, AppleAppStore.Name},
            {gems_6300_G, GooglePlay.Name}
        });

        // Asynchronous: success or failure arrives later through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized() {
        // Both values are set only in OnInitialized, so this stays false until that callback has
        // run.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Accepts only 50, 275, 600, 1875 or 6300; any other amount does nothing.
    /// </summary>
    public void BuyConsumable(int amount) {
        switch (amount) {
            case 50:
                BuyProductID(gem_50);
                break;
            case 275:
                BuyProductID(gem_275);
                break;
            case 600:
                BuyProductID(gem_600);
                break;
            case 1875:
                BuyProductID(gems_1875);
                break;
            case 6300:
                BuyProductID(gems_6300);
                break;
        }
    }

    void BuyProductID(string productId) {
        if (IsInitialized()) {
            // Looks the product up by its generic id; a missing or unavailable product is only
            // logged.
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase) {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // The outcome comes back through ProcessPurchase or OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);
            } else {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        } else {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void RestorePurchases() {
        if (!IsInitialized()) {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring runs only on iOS and macOS players; elsewhere it is logged as unsupported.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
            Debug.Log("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        } else {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error) {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Compares the purchased id ordinally against the generic ids and adds the matching gem count;
    /// an unknown id is only logged. Complete is returned for every id, which marks the transaction
    /// as finished rather than pending.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        if (String.Equals(args.purchasedProduct.definition.id, gem_50, StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            ResourceManager.GetInstance().addGem(50);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, gem_275, StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            ResourceManager.GetInstance().addGem(275);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, gem_600, StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            ResourceManager.GetInstance().addGem(600);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, gems_1875, StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            ResourceManager.GetInstance().addGem(1875);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, gems_6300, StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            ResourceManager.GetInstance().addGem(6300);
        } else {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
        return PurchaseProcessingResult.Complete;
    }

   
    /// <summary>
    /// Logs the store-specific id and the reason; no state changes.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// The first instance becomes the singleton; any later one destroys its GameObject immediately.
    /// </summary>
    private void Awake() {
        if (!instance) {
            instance = this;
        } else {
            DestroyImmediate(gameObject);
        }
    }

    public static PurchaseManager GetInstance()
    {
        return instance;
    }
}
