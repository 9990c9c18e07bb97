/*
 * Connects the game to Unity IAP. Start initializes purchasing only while the static store
 * controller is unset, and OnInitialized is the only place that sets it. Buy requests go through
 * BuyProductID, and store callbacks arrive at ProcessPurchase or OnPurchaseFailed. Those methods
 * validate the receipt, send purchase events to Kochava, and notify the GemItemView registered for
 * the product id through AddToDictionary. The view registry is static, so registrations outlive
 * any one instance and the latest registration for an id wins.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using strange.extensions.context.api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class Purchaser : MonoBehaviour, IStoreListener {

    /// <summary>
    /// Static so a store connection made by one instance is reused by later ones; stays null until
    /// OnInitialized runs.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    /// <summary>
    /// Maps product ids to the views told about purchase results; ProcessPurchase and
    /// OnPurchaseFailed look views up here by the general product id.
    /// </summary>
    private static Dictionary<string, GemItemView> dictionary = new Dictionary<string, GemItemView>();

    [Inject]
    public Player player { get; set; }
    public PlayerGems playerGems { get; set; }
    [Inject]
    public DatabaseManager databaseManager { get; set; }

    /// <summary>
    /// Product ids registered with the store as consumables in InitializePurchasing; the same
    /// strings are the keys callers should use with AddToDictionary and BuyConsumable.
    /// </summary>
    public static string kProductIDCoins55 = "homecraft.gems.55";
    public static string kProductIDCoins150 = "homecraft.gems.150";
    public static string kProductIDCoins325 = "homecraft.gems.325";
    public static string kProductIDCoins685 = "homecraft.gems.685";
    public static string kProductIDCoins1750 = "homecraft.gems.1750";
    public static string kProductIDCoins3750 = "homecraft.gems.3750";

    public static string kProductIDPack01 = "homecraft.pack.01";
    public static string kProductIDPack02 = "homecraft.pack.02";

    // apple validate receipt
    [DllImport("__Internal", EntryPoint = "_getReceipt")]
    private static extern string _getReceipt();

    void Start() {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null) {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    public void InitializePurchasing() {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier with its store-specific identifiers.
        builder.AddProduct(kProductIDCoins55, ProductType.Consumable);
        builder.AddProduct(kProductIDCoins150, ProductType.Consumable);
        builder.AddProduct(kProductIDCoins325, ProductType.Consumable);
        builder.AddProduct(kProductIDCoins685, ProductType.Consumable);
        builder.AddProduct(kProductIDCoins1750, ProductType.Consumable);
        builder.AddProduct(kProductIDCoins3750, ProductType.Consumable);

        builder.AddProduct(kProductIDPack01, ProductType.Consumable);
        builder.AddProduct(kProductIDPack02, ProductType.Consumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized() {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Inserts or replaces, so registering an id again simply points it at the newer view.
    /// </summary>
    public void AddToDictionary(string str, GemItemView gemItemView) {
        if (!dictionary.ContainsKey(str)) {
            dictionary.Add(str, gemItemView);
        }
        else {
            dictionary[str] = gemItemView;
        }
    }

    /// <summary>
    /// Only the id "Gem Item (1)" is credited 55 gems and saved right here, before the store
    /// purchase is even started; every id, including that one, then goes through BuyProductID.
    /// </summary>
    public void BuyConsumable(string productId) {
        Debug.LogError("AddGems55");

        if(productId.Equals("Gem Item (1)")) {
            player.Gems += 55;
            databaseManager.SaveSelfData();
        }
        BuyProductID(productId);
    }

    public void BuyNonConsumable() {
    }

    public void BuySubscription() {
    }

    /// <summary>
    /// Instance-level flag shared by all BuyProductID calls: only the first uninitialized attempt
    /// retries, and every later uninitialized attempt goes straight to TurnOffSroud.
    /// </summary>
    private bool ifFirst = true;
    private void BuyProductID(string productId) {
        if (IsInitialized()) {
            // WithID returns null for an id the store does not know, and that case falls to the
            // failure log below together with products not available for purchase.
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase) {
                Debug.Log(string.Format("IAP->Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else {
                Debug.Log("IAP->BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else {
            Debug.Log("IAP->BuyProductID FAIL. Not initialized.");

            // With the store not ready and a view registered for the id, the first failure calls
            // BuyProductID again at once within the same call. If the store is still
            // uninitialized, that retry reaches the TurnOffSroud branch. When no view is
            // registered, the attempt only logs.
            if (dictionary.ContainsKey(productId)) {
                if (!ifFirst) {
                    dictionary[productId].TurnOffSroud();
                }
                else {
                    ifFirst = false;
                    BuyProductID(productId);
                }
            }
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases. Apple currently requires explicit purchase restoration for IAP.
    public void RestorePurchases() {
        if (!IsInitialized()) {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Explicit restore runs only on iOS and macOS players; every other platform just logs.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else {
            Debug.Log("IAP->RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        Debug.Log("IAP->OnInitialized: PASS");

        // These two assignments make IsInitialized true and let Start on later instances skip
        // initialization.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// Nothing is stored on failure, so the references stay null and buy attempts keep taking the
    /// not-initialized path.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error) {
        Debug.Log("IAP->OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Validates the receipt with the Google Play and Apple tangle data and the application
    /// identifier. An IAPSecurityException marks the purchase invalid. The method returns Complete
    /// on every path, so the store treats the purchase as finished whether validation passed or
    /// failed and whether or not a view was notified.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        var validPurchase = true;

        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        try {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(args.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)

            double price;
            string currencyCode;

            // One Kochava purchase event is sent per receipt entry. Price, currency and name come
            // from the store's product metadata for that entry's product id.
            foreach (IPurchaseReceipt productReceipt in result) {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);

                Kochava.Event _event = new Kochava.Event(Kochava.EventType.Purchase);

                price = (double)m_StoreController.products.WithID(productReceipt.productID).metadata.localizedPrice;
                _event.price = price;
                currencyCode = m_StoreController.products.WithID(productReceipt.productID).metadata.isoCurrencyCode;
                _event.currency = currencyCode;
                _event.name = m_StoreController.products.WithID(productReceipt.productID).definition.id;

                // The receipt is JSON with Store and Payload fields. Payload is parsed again, and
                // its json and signature fields attach a Google Play receipt to the event. This
                // local dictionary hides the static view registry for the rest of the loop body.
                Dictionary<string, object> dictionary = MiniJson.JsonDecode(args.purchasedProduct.receipt) as Dictionary<string, object>;

                if (dictionary != null) {
                    var store = (string)dictionary["Store"];
                    var payloadJSON = (string)dictionary["Payload"];
                    Dictionary<string, object> payloadObj = MiniJson.JsonDecode(payloadJSON) as Dictionary<string, object>;

                    if (payloadObj != null) {
                        var productJSON = (string)payloadObj["json"];
                        var signature = (string)payloadObj["signature"];

                        _event.setReceiptFromGooglePlayStore(productJSON, signature);
                    }
                }

                Kochava.Tracker.SendEvent(_event);
            }
        }
        catch (IAPSecurityException) {
            validPurchase = false;
        }

        // report App Store purchases to Kochava
        if (StandardPurchasingModule.Instance().appStore == AppStore.AppleAppStore) {
            if (validPurchase) {
                if (m_StoreController.products.WithID(args.purchasedProduct.definition.id) != null) {
                    Kochava.Tracker.SendEvent(new Kochava.Event(Kochava.EventType.Purchase) {
                        price = (float)m_StoreController.products.WithID(args.purchasedProduct.definition.id).metadata.localizedPrice,
                        currency = m_StoreController.products.WithID(args.purchasedProduct.definition.id).metadata.isoCurrencyCode,
                        name = m_StoreController.products.WithID(args.purchasedProduct.definition.id).definition.id
                    });
                }
            }
        }

        // A valid purchase calls OnPurchasedSucceeded on the registered view, and an id with no
        // view is only logged. An invalid purchase calls OnPurchaseFailed only when a view exists.
        if (validPurchase) {
            if (dictionary.ContainsKey(args.purchasedProduct.definition.id)) {
                Debug.Log(string.Format("IAP->ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                dictionary[args.purchasedProduct.definition.id].OnPurchasedSucceeded();
            }
            else {
                Debug.Log(string.Format("IAP->ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            }
        }
        else {
            if (dictionary.ContainsKey(args.purchasedProduct.definition.id)) {
                dictionary[args.purchasedProduct.definition.id].OnPurchaseFailed();
            }
        }

        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Logs the store-specific id but looks the view up by the general id, matching the keys used
    /// in AddToDictionary.
    /// </summary>
    public virtual void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        Debug.Log(string.Format("IAP->OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        if (dictionary.ContainsKey(product.definition.id)) {
            dictionary[product.definition.id].OnPurchaseFailed();
        }
    }
}
