using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.Storage;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace com.FenteRel.KingOfSteering2
{
    /// <summary>
    /// Runs Unity IAP: local receipt check, then PlayFab validation, and raises static events for
    /// success, cancel, restore and product lists.
    /// </summary>
    public class UnityIAPManager : SerializedMonoBehaviour, IStoreListener
    {
        public delegate void OnItemAvailableToPurchase(Product[] allProducts);

        /// <summary>
        /// Static events outlive this component, so subscribers must unsubscribe themselves.
        /// </summary>
        public static event OnItemAvailableToPurchase onItemAvailableToPurchase;

        public void RaiseOnItemAvailableToPurchase(Product[] allProducts)
        {
            if (onItemAvailableToPurchase != null)
            {
                onItemAvailableToPurchase(allProducts);
            }
        }

        public delegate void PurchaseSuccess(Product toBePurchasedProduct);

        public static event PurchaseSuccess onPurchaseSuccess;

        public void RaisePurchaseSuccess(Product toBePurchasedProduct)
        {
            if (onPurchaseSuccess != null)
            {
                onPurchaseSuccess(toBePurchasedProduct);
            }
        }

        public delegate void PurchaseCancel();

        public static event PurchaseCancel onPurchaseCancel;

        public void RaisePurchaseCancel()
        {
            if (onPurchaseCancel != null)
            {
                onPurchaseCancel();
            }
        }

        public delegate void Restore(bool isSuccess);

        public static event Restore OnRestore;

        public void RaiseRestore(bool isSuccess)
        {
            if (OnRestore != null)
            {
                OnRestore(isSuccess);
            }
        }

        public static UnityIAPManager Instance;

        private IStoreController m_StoreController; // The Unity Purchasing system.
        private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
        private IAppleExtensions m_AppleExtensions;
        /// <summary>
        /// Tracks the product in flight; ProcessPurchase and the validator callbacks read it rather
        /// than the event args.
        /// </summary>
        private string m_ToBePurchasedProductId = string.Empty;
        private IAPValidator m_IapValidator;
        private Product m_ToBePurchasedProduct;

        public Product[] allProducts;


        /// <summary>
        /// ObscuredString keeps the value encrypted in memory.
        /// </summary>
        private readonly ObscuredString m_SharedSecret = "YOUR_SHARED_SECRET"; // keep the string here

        /// <summary>
        /// Edited through Odin's serializer, which is why the class derives from
        /// SerializedMonoBehaviour.
        /// </summary>
        [Header("IAP Data setup")] public Dictionary<int, int> coinData = new Dictionary<int, int>();
        public ObscuredInt currentIAPVersion;

        private static Action<bool> cry;

        private void Awake()
        {
            Instance = this;
            if (!IsInitialized())
            {
                // Initialization starts here and again once the validator reports ready, guarded
                // by IsInitialized in both places.
                InitializePurchasing();
                m_IapValidator = new PlayFabIAPValidator();
                m_IapValidator.InitEvent.AddListener(OnValidatorInitilized);
                m_IapValidator.Init();
            }
        }

        /// <summary>
        /// Every failure path raises PurchaseCancel, so callers can rely on either a success or a
        /// cancel event.
        /// </summary>
        public void BuyProductById(string productId)
        {
            m_ToBePurchasedProductId = productId;
            // Set before the initialization check so later callbacks see this product even if the
            // purchase goes on asynchronously.
            m_ToBePurchasedProduct = m_StoreController != null
                ? m_StoreController.products.WithStoreSpecificID(productId)
                : null;
            // If Purchasing has been initialized ...
            if (IsInitialized())
            {
                Debug.Log("BuyProductID Purchasing : " + productId);
                // ... look up the product and ...
                Product product = m_StoreController.products.WithStoreSpecificID(productId);
                // ... see whether it's actually available for purchase.
                if (product != null)
                {
                    if (product.availableToPurchase)
                    {
                        Debug.Log(string.Format("Purchasing product " + product.definition.id));
                        // Buy the product, referenced generally via its transaction ID:
                        // "Important! Asynchronously wait to receive PurchaseEventArgs for the PurchaseSuccess signal, or PurchaseFailureReason for PurchaseFailure".
                        m_ToBePurchasedProductId = productId;
                        m_ToBePurchasedProduct = product;
                        m_StoreController.InitiatePurchase(product);
                    }
                    else
                    {
                        Debug.Log(string.Format("Purchasing product Is not Available to purchase" +
                                                product.definition.id));
                        RaisePurchaseCancel();
                    }
                }
                else
                {
                    Debug.Log(string.Format("Product not available with id " + productId));
                    RaisePurchaseCancel();
                }
            }
            else
            {
                // Otherwise ...
                // ... report the product look-up failure situation  ...
                Debug.Log("BuyProductID FAIL. Not initialized.");
                // ... and retry preparation again.
                InitializePurchasing();
                // Retrying init does not resume this purchase; the caller must buy again once
                // initialized.
                RaisePurchaseCancel();
            }
        }

        /// <summary>
        /// Every branch hides the loading popup, so callers must show it before calling.
        /// </summary>
        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                AdditiveUIManager.instance.loadingPopup.HideView();
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // If we are running on an Apple device ...
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                // ... begin restoring purchases
                Debug.Log("RestorePurchases started ...");

                // Restore Purchase 
                m_AppleExtensions.RestoreTransactions((result) =>
                {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases are available to be restored.
                    AdditiveUIManager.instance.loadingPopup.HideView();
                    Debug.Log("RestorePurchases continuing: " + result +
                              ". If no further messages, no purchases available to restore.");
                });
            }
            // Yay! if there are products to be restore, PurchaseSuccess will call fire.
            // Or
            // if call miss then no puchashe available to restore.
            else
            {
                AdditiveUIManager.instance.loadingPopup.HideView();
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " +
                          Application.platform);
            }
        }

        private void OnValidatorInitilized(bool isValidatorInitilized)
        {
            // Skips re-initializing if the store already finished from the Awake call.
            if (isValidatorInitilized && !IsInitialized())
            {
                // initializing the Unity IAP system
                InitializePurchasing();
            }
        }

        /// <summary>
        /// Initialize the unity iap system
        /// </summary>
        private void InitializePurchasing()
        {
            // Create a builder, first passing in a suite of Unity provided stores.
            var module = StandardPurchasingModule.Instance();
            ProductCatalog catalog = ProductCatalog.LoadDefaultCatalog();
            var builder = ConfigurationBuilder.Instance(module);
            // Products come from the default IAP catalog asset, not from code.
            IAPConfigurationHelper.PopulateConfigurationBuilder(ref builder, catalog);

            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Check if the unity iap system is initialized
        /// </summary>
        /// <returns> initialization state</returns>
        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        /// <summary>
        /// Removes itself after one result so each purchase triggers success or cancel once, not
        /// for every later validation.
        /// </summary>
        private void ValidationListener(bool isValid)
        {
            if (isValid)
            {
                OnVarificationComplete();
            }
            else
            {
                RaisePurchaseCancel();
            }

            m_IapValidator.ValidationEvent.RemoveListener(ValidationListener);
        }

        /// <summary>
        /// On product validation successfull
        /// </summary>
        private void OnVarificationComplete()
        {
            // Assumes a product was recorded; a restored or external purchase with none set would
            // throw here, outside the try.
            Debug.Log("==== Product ID : " + m_ToBePurchasedProduct.definition.storeSpecificId);
            try
            {
                // Any exception from a success subscriber turns into a cancel event.
                RaisePurchaseSuccess(m_ToBePurchasedProduct);
            }
            catch (Exception e)
            {
                Debug.LogError("Error" + e.StackTrace);
                RaisePurchaseCancel();
            }
        }


        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("OnInitialized: PASS");
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;
            // Apple extensions are fetched on every platform; only the Apple branch of
            // RestorePurchases uses them.
            m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
            allProducts = controller.products.all;
            RaiseOnItemAvailableToPurchase(allProducts);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // A consumable product has been purchased by this user.
            Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
            // The transaction receipt for the most recent purchase.
            Debug.Log("Receipt: " + e.purchasedProduct.receipt);
            // The receipt is stored on PlayFab before any validation, so rejected receipts are
            // stored too.
            PlayfabManager.Instance.AddNewIAPReceiptInReadOnlyData(e.purchasedProduct.receipt);
            // Only the ID is updated; m_ToBePurchasedProduct still holds whatever BuyProductById
            // set.
            m_ToBePurchasedProductId = e.purchasedProduct.definition.id;
            // Local Validation is available for GooglePlayStore, Mac App Store, and Apple App Store, and Unity IAP's fake store using the UnityChannel implementation
            bool validPurchase = true;

            CrossPlatformValidator validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
                AppleTangle.Data(), Application.identifier);
            try
            {
                // On Google Play, result has a single product ID.
                // On Apple stores, receipts contain multiple products.
                IPurchaseReceipt[] result = validator.Validate(e.purchasedProduct.receipt);
                // For informational purposes, we list the receipt(s)
                Debug.Log("Receipt is valid. Contents:");
                Debug.Log("productReceipt Count In Result : " + result.Length);
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    Debug.Log("productReceipt.productID : " + productReceipt.productID);
                    Debug.Log("productReceipt.purchaseDate : " + productReceipt.purchaseDate);
                    Debug.Log("productReceipt.transactionID : " + productReceipt.transactionID);
                    GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                    if (null != google)
                    {
                        Debug.Log(google.purchaseState);
                        Debug.Log(google.purchaseToken);
                    }

                    UnityChannelReceipt unity = productReceipt as UnityChannelReceipt;
                    if (null != unity)
                    {
                        Debug.Log(unity.productID);
                        Debug.Log(unity.purchaseDate);
                        Debug.Log(unity.transactionID);
                    }

                    AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
                    if (null != apple)
                    {
                        Debug.Log(apple.originalTransactionIdentifier);
                        Debug.Log(apple.subscriptionExpirationDate);
                        Debug.Log(apple.cancellationDate);
                        Debug.Log(apple.quantity);
                    }
                }
            }
            catch (IAPSecurityException)
            {
                Debug.Log("Invalid receipt, not unlocking content");
                validPurchase = false;
                RaisePurchaseCancel();
            }

            if (validPurchase)
            {
                Debug.Log("Call Server Varification purchase");
                // The listener is added per purchase and removed in ValidationListener after the
                // first result.
                m_IapValidator.ValidationEvent.AddListener(ValidationListener);
                m_IapValidator.ValidatePurchase(e);
            }

            // Return a flag indicating whether this product has completely been received, or if the application needs
            // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still
            // saving purchased products to the cloud, and when that save is delayed.
            return PurchaseProcessingResult.Complete;
        }


        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing
            // this reason with the user to guide their troubleshooting actions.
            Debug.Log(string.Format(
                "OnPurchaseFailed : " + product.definition.storeSpecificId + " PurchaseFailureReason: " +
                failureReason, new object[0]));
            RaisePurchaseCancel();
        }

        /// <summary>
        /// Posts the App Store receipt to Apple's production verify endpoint; status 21007 there
        /// means the receipt is from the sandbox.
        /// </summary>
        private IEnumerator WaitAndCheckSandboxPurchase(PurchaseEventArgs eventArgs)
        {
            var data = new Dictionary<string, string>();
            // Sends the raw Payload string taken from the Unity receipt wrapper.
            data["receipt-data"] = JsonUtility.FromJson<Purchase>(eventArgs.purchasedProduct.receipt).Payload;

            Debug.LogError("------------- : www Data : " + JsonConvert.SerializeObject(data));
            Dictionary<string, string> header = new Dictionary<string, string>();
            header["Method"] = "POST";
            header["Content-Type"] = "application/json";

            WWW www = new WWW("https://buy.itunes.apple.com/verifyReceipt",
                System.Text.Encoding.ASCII.GetBytes(JsonConvert.SerializeObject(data)), header);

            // Waits for the request to finish before reading error or text.
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("WaitAndCheckSandboxPurchase Failed : " + www.error);
                RaisePurchaseCancel();
            }
            else
            {
                Debug.LogError("WaitAndCheckSandboxPurchase Success : " + www.text);
                Dictionary<string, object> result =
                    Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(www.text);
                // A response with no status raises neither success nor cancel.
                if (result.ContainsKey("status"))
                {
                    Debug.LogError("Responce Status code : " + result["status"].ToString());
                    // Sandbox receipts are only refused while this build's IAP version is not
                    // newer than the one in game settings.
                    if (result["status"].ToString() == "21007" &&
                        currentIAPVersion <= DataManager.Instance.gameSettings.currentIAPVersion)
                    {
                        Debug.Log("Sand box Purchase Detected");
                        RaisePurchaseCancel();
                    }
                    else
                    {
                        m_IapValidator.ValidationEvent.AddListener(ValidationListener);
                        m_IapValidator.ValidatePurchase(eventArgs);
                    }
                }
            }
        }
    }
}
