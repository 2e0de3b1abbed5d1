/*
 * Checks Google Play purchases on the PlayFab server and reports each outcome through a bool
 * UnityEvent. Init only subscribes to the PlayFab login event. A successful login then fetches the
 * catalog, marks the validator initialized and raises InitEvent with true, while a failed login or
 * catalog call raises false. ValidatePurchase parses the store receipt with Purchase.FromJson,
 * sends its JSON and signature to PlayFab, and raises ValidationEvent with the result.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using PlayFab;
using PlayFab.ClientModels;

namespace com.FenteRel.KingOfSteering2
{
    /// <summary>
    /// Unity cannot serialize the generic UnityEvent&lt;bool&gt; directly, so this concrete
    /// subclass is used for the events below.
    /// </summary>
    public class BoolUnityEvent : UnityEvent<bool> { }

    public class PlayFabIAPValidator : IAPValidator
    {
        private bool m_IsInit = false;
        public bool IsInit { get { return m_IsInit; } }

        private BoolUnityEvent m_InitEvent;
        /// <summary>
        /// Created lazily so listeners can be added before Init runs, as a caller does before
        /// calling Init.
        /// </summary>
        public BoolUnityEvent InitEvent { get { if (m_InitEvent == null) { m_InitEvent = new BoolUnityEvent(); } return m_InitEvent; } set { m_InitEvent = value; } }

        private BoolUnityEvent m_ValidationEvent;
        public BoolUnityEvent ValidationEvent { get { if (m_ValidationEvent == null) { m_ValidationEvent = new BoolUnityEvent(); } return m_ValidationEvent; } set { m_ValidationEvent = value; } }

        /// <summary>
        /// Initialization finishes asynchronously when the login event fires, and every call adds
        /// one more subscription.
        /// </summary>
        public void Init()
        {
            // we need playfab to be logged in and with IAP Service active to proceed
            PlayfabManager.onPlayfabLoginDone += PlayfabManagerOnOnPlayfabLoginDone;
        }

        // when the playfab login is done
        private void PlayfabManagerOnOnPlayfabLoginDone(bool isSuccess, bool isnewlycreated)
        {
            if (isSuccess)
            {
                RefreshIAPItems();
            }
            else
            {
                m_IsInit = false;
                InitEvent.Invoke(m_IsInit);
            }
        }

        // For https://docs.unity3d.com/Manual/UnityIAPOrderingAndValPurchases.html
        public void ValidatePurchase(object purchase)
        {
            // The argument must be a PurchaseEventArgs; anything else throws an
            // InvalidCastException here.
            PurchaseEventArgs purchaseEvent = (PurchaseEventArgs)purchase;
            Purchase purchaseInfo = Purchase.FromJson(purchaseEvent.purchasedProduct.receipt);
            // The price is sent in hundredths, for example a localizedPrice of 0.99 becomes 99,
            // and any fraction left over is dropped by the uint cast.
            PlayFabClientAPI.ValidateGooglePlayPurchase(new ValidateGooglePlayPurchaseRequest()
            {
                CurrencyCode = purchaseEvent.purchasedProduct.metadata.isoCurrencyCode,
                PurchasePrice = (uint)(purchaseEvent.purchasedProduct.metadata.localizedPrice * 100),
                ReceiptJson = purchaseInfo.PayloadData.json,
                Signature = purchaseInfo.PayloadData.signature
            },
            (ValidateGooglePlayPurchaseResult result) =>
            {
                Debug.Log("Validation successful!");
                ValidationEvent.Invoke(true);
            },
            (PlayFabError error) =>
            {
                Debug.Log("PlayFab Validation failed: " + error.GenerateErrorReport());
                ValidationEvent.Invoke(false);
            });
        }

        // refresh our local IAP items by querying for catalog items
        private void RefreshIAPItems()
        {
            // The catalog contents are not used; only whether the call succeeds decides m_IsInit.
            PlayFabClientAPI.GetCatalogItems(new GetCatalogItemsRequest(),
            (GetCatalogItemsResult result) => { m_IsInit = true; InitEvent.Invoke(m_IsInit); },
            (PlayFabError error) => { m_IsInit = false; InitEvent.Invoke(m_IsInit); Debug.LogError(error.GenerateErrorReport()); });
        }

        /// <summary>
        /// Gets the ios payload.
        /// </summary>
        /// <returns>The ios payload.</returns>
        /// <param name="iosReceipt">Ios receipt.</param>
        private string GetIOSPayload(string iosReceipt)
        {
            // Returns the raw Payload string without parsing the nested PayloadData, unlike
            // Purchase.FromJson.
            Purchase purchase = JsonUtility.FromJson<Purchase>(iosReceipt);
            return purchase.Payload;
        }
    }
}
