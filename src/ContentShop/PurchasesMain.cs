/*
 * Sets up in-app purchasing from an inspector-filled product list, starts purchases and restores,
 * and grants rewards once a store receipt validates. Awake keeps one persistent instance, and
 * Start calls InitializePurchasing, which registers each product with the store builder and fills
 * the static ContentDic keyed by IAPID. The store then calls OnInitialized, which stores the
 * controller and extension provider that BuyProductID and RestorePurchases need. ProcessPurchase
 * looks up the purchased product id in ContentDic to pick the reward, so store product ids and
 * ContentDic keys must match. Purchase starts, completions, validation failures and failure
 * reasons are reported as "Purchases" analytics events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;

namespace ContentShop
{
    /// <summary>
    /// The component is passed as the listener to UnityPurchasing.Initialize, so the store's
    /// initialization and purchase callbacks arrive on it.
    /// </summary>
    public class PurchasesMain : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Selects the branch of ProcessPurchase that grants the reward: DisableAds sets a saved
        /// flag, and Apples adds RewardValue to the saved apple count.
        /// </summary>
        public enum RewardTypeEnum
        {
            DisableAds,
            Apples
        }

        [System.Serializable]
        public class ContentClass
        {
            /// <summary>
            /// Serves as the ContentDic key and as the product id registered with the store;
            /// InitializePurchasing skips any later entry with an IAPID already present.
            /// </summary>
            public string IAPID;
            public ProductType Type;

            /// <summary>
            /// These per-store ids are paired with the Apple and Google Play store names in the IDs
            /// passed to AddProduct.
            /// </summary>
            public string AppStoreID;
            public string GPlayID;

            public RewardTypeEnum RewardType;
            /// <summary>
            /// Only the Apples branch reads this value; a DisableAds entry ignores it.
            /// </summary>
            public int RewardValue;
        }
        public List<ContentClass> Content = new List<ContentClass>();

        /// <summary>
        /// Static, so the values are shared across instances; both stay null until OnInitialized
        /// runs, and IsInitialized needs both to be set.
        /// </summary>
        public static IStoreController m_StoreController;
        private static IExtensionProvider m_StoreExtensionProvider;
        /// <summary>
        /// Filled by InitializePurchasing and read by ProcessPurchase; nothing here clears it, so
        /// an IAPID already present from an earlier call keeps its first entry.
        /// </summary>
        public static Dictionary<string, ContentClass> ContentDic = new Dictionary<string, ContentClass>();

        public static PurchasesMain Instance { get; set; }
        private void Awake()
        {
            // A later instance destroys its own GameObject and leaves the persistent first one in
            // place.
            if (Instance != null)
            {
                Destroy(this.gameObject);
                return;
            }
            Instance = this;

            DontDestroyOnLoad(gameObject);
        }
        void Start()
        {
            // Skipped when a static controller already exists from an earlier initialization.
            if (m_StoreController == null)
            {
                InitializePurchasing();
            }
        }

        public void InitializePurchasing()
        {
            if (IsInitialized())
            {
                return;
            }

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            for (int i = 0; i < Content.Count; i++)
            {
                // Checking first keeps Add from throwing on a duplicate IAPID and keeps the
                // product from being added to the builder twice.
                if (!ContentDic.ContainsKey(Content[i].IAPID))
                {
                    ContentDic.Add(Content[i].IAPID, Content[i]);
                    builder.AddProduct(Content[i].IAPID, Content[i].Type, new IDs()
                        {
                            { Content[i].AppStoreID, AppleAppStore.Name },
                            { Content[i].GPlayID,  GooglePlay.Name }
                        });
                }
            }
            // Initialization completes asynchronously: nothing can be bought until OnInitialized
            // runs, and OnInitializeFailed only writes a log line.
            UnityPurchasing.Initialize(this, builder);
        }
        public bool IsInitialized()
        {
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        public void BuyProductID(string productId)
        {
            // Before initialization, or when the id is unknown or not purchasable, the call does
            // nothing and reports nothing.
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {

                    Dictionary<string, object> Param = new Dictionary<string, object>();
                    Param.Add("StartPurchase", productId);
                    AppMetrica.Instance.ReportEvent("Purchases", Param);

                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // The outcome arrives later through ProcessPurchase or OnPurchaseFailed.
                    m_StoreController.InitiatePurchase(product);
                }
            }
        }

        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                return;
            }

            // Restoring runs only on Apple platforms; on any other platform the call returns
            // without doing anything.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");

                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // This callback only logs the result; restored transactions are delivered through
                // ProcessPurchase.
                apple.RestoreTransactions((result) => {
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("OnInitialized: PASS");
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;
        }
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {

            // Starts true and becomes false only when Validate throws IAPSecurityException; any
            // other exception type escapes this method.
            var validPurchase = true;

            // Validates receipts against the app's identifier, using the generated tangle data for
            // each store.
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
                    AppleTangle.Data(), Application.identifier);

            try
            {

                var result = validator.Validate(args.purchasedProduct.receipt);

                Debug.Log("Receipt is valid. Contents:");
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    Debug.Log(productReceipt.productID);
                    Debug.Log(productReceipt.purchaseDate);
                    Debug.Log(productReceipt.transactionID);
                }
            }
            catch (IAPSecurityException)
            {
                Debug.Log("Invalid receipt, not unlocking content");
                validPurchase = false;
            }
            if (validPurchase)
            {

                Dictionary<string, object> Param = new Dictionary<string, object>();
                Param.Add("PurchaseComplete", args.purchasedProduct.definition.id);
                AppMetrica.Instance.ReportEvent("Purchases", Param);

                // A validated product with no ContentDic entry grants nothing but is still
                // reported and completed.
                if (ContentDic.ContainsKey(args.purchasedProduct.definition.id))
                {
                    ContentClass Prize = ContentDic[args.purchasedProduct.definition.id];
                    if (Prize.RewardType == RewardTypeEnum.DisableAds)
                    {
                        // ReturnToStartScript.Retry reads this saved flag to skip interstitials.
                        PlayerPrefs.SetInt("Disable_Ads", 1);
                        ADS.ADSMain.DisableBanner();
                    }
                    else
                    if (Prize.RewardType == RewardTypeEnum.Apples)
                    {
                        // A missing key reads as 0. For example, 120 saved apples plus a
                        // RewardValue of 500 saves 620.
                        int Apples = PlayerPrefs.GetInt("Apples");
                        Apples += Prize.RewardValue;

                        PlayerPrefs.SetInt("Apples", Apples);

                        StartSceneUIMain.Instance.UpdateCounters();
                        // The optional screens refresh only when their instance exists.
                        if (PrizeSpin.PrizeSpinMain.Instance)
                        {
                            PrizeSpin.PrizeSpinMain.Instance.UpdateCounters();
                        }
                        if (Customization.CustomizationMain.UI)
                        {
                            Customization.CustomizationMain.UI.UpdateCounters();
                        }
                    }

                }
            }
            else
            {

                Dictionary<string, object> Param = new Dictionary<string, object>();
                Param.Add("ValidationFailed", args.purchasedProduct.definition.id);
                AppMetrica.Instance.ReportEvent("Purchases", Param);
            }

            // Complete is returned in every case, including failed validation, so the store treats
            // the transaction as finished.
            return PurchaseProcessingResult.Complete;
        }
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Dictionary<string, object> Param = new Dictionary<string, object>();
            // The failure reason text becomes the parameter key, and the product id becomes its
            // value.
            Param.Add(failureReason.ToString(), product.definition.id);
            AppMetrica.Instance.ReportEvent("Purchases", Param);

            ContentClass Prize = ContentDic[product.definition.id];
        }
    }

}
