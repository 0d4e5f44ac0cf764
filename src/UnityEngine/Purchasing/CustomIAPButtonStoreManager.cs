/*
 * Wraps Unity IAP in one eagerly created listener. Creating the instance runs Init, which loads
 * the default product catalog, registers every catalog product with its store IDs, builds a
 * receipt validator from the tangle data and the application identifier, and starts
 * UnityPurchasing.Initialize. Unity IAP then calls the IStoreListener methods, and results reach
 * the rest of the program only through the static OnInit, OnPurchaseComplete and
 * OnCheckSubscription actions. Purchases and subscription checks need the store controller that
 * OnInitialized stores.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
    public class CustomIAPButtonStoreManager : IStoreListener
    {
        /// <summary>
        /// Values passed to OnCheckSubscription; one check can send Error more than once before the
        /// final Subscribed or NotSubscribed.
        /// </summary>
        public enum SubscriptionStatus
        {
            Subscribed,
            NotSubscribed,
            Error
        };

        /// <summary>
        /// Built by the static initializer, so the first use of the class starts store
        /// initialization.
        /// </summary>
        private static CustomIAPButtonStoreManager instance = new CustomIAPButtonStoreManager();

        /// <summary>
        /// Callbacks start as empty delegates, so invoking them with no subscriber does nothing.
        /// </summary>
        public static Action<bool> OnInit = delegate (bool success)
        {
         };
        public static Action<SubscriptionStatus> OnCheckSubscription = delegate (SubscriptionStatus status)
        {
         };
        /// <summary>
        /// Receives success, the purchase event (null for failures outside ProcessPurchase), the
        /// product and a reason; a successful purchase passes Unknown as the reason.
        /// </summary>
        public static Action<bool, PurchaseEventArgs, Product, PurchaseFailureReason> OnPurchaseComplete = delegate (bool success, PurchaseEventArgs e, Product product, PurchaseFailureReason reason)
        {
        };

        private ProductCatalog catalog;
        protected IStoreController m_StoreController;
        protected IExtensionProvider m_StoreExtensionProvider;
        protected CrossPlatformValidator validator;

        // Apple specific properties.
        protected IAppleExtensions apple;
        protected IAppleConfiguration appleConfig;

        /// <summary>
        /// True from Init until OnInitialized or OnInitializeFailed runs; InitiatePurchase reads it
        /// so that a retry does not start a second initialization.
        /// </summary>
        private bool _initializing;
        private CustomIAPButtonStoreManager()
        {
            Init();
        }

        public bool Initializing
        {
            get { return _initializing; }
        }

        public bool Initialized
        {
            get {
                // True only after OnInitialized has stored both references; a failed
                // initialization leaves it false.
                return (m_StoreController != null) && (m_StoreExtensionProvider != null);
            }
        }

        public void Init()
        {
            _initializing = true;
            // Create a builder, first passing in a suite of Unity provided stores.
            catalog = ProductCatalog.LoadDefaultCatalog();

            // Choose Fake StoreUI if you're testing in the editor.
            var module = StandardPurchasingModule.Instance();
            module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
            var builder = ConfigurationBuilder.Instance(module);

            // Grab the Apple configuration so we can support any deferred purchases.
            appleConfig = builder.Configure<IAppleConfiguration>();


            foreach (ProductCatalogItem item in catalog.allProducts)
            {
                // Products with store-specific IDs map each ID to its store, and the others are
                // added under the catalog id alone.
                if (item.allStoreIDs.Count > 0)
                {
                    var ids = new IDs();
                    foreach (StoreID storeID in item.allStoreIDs)
                    {
                        ids.Add(storeID.id, storeID.store);
                    }
                    builder.AddProduct(item.id, item.type, ids);
                }
                else
                {
                    builder.AddProduct(item.id, item.type);
                }
            }

            // After you Initialize Unity Purchasing, check to see if your game logic processed all valid receipts, remove entitlement if necessary
            validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

            // Now we're ready to initialize Unity IAP.
            UnityPurchasing.Initialize(this, builder);
        }

        public static CustomIAPButtonStoreManager Instance
        {
            get
            {
                return instance;
            }
        }

        public IStoreController StoreController
        {
            // Obtain the raw StoreController.
            get
            {
                return m_StoreController;
            }
        }

        public IExtensionProvider ExtensionProvider
        {
            // Obtain the raw extension Provider.
            get
            {
                return m_StoreExtensionProvider;
            }
        }

        /// <summary>
        /// Scans the catalog loaded in Init, so it can answer before the store finishes
        /// initializing.
        /// </summary>
        public bool HasProductInCatalog(string productID)
        {
            foreach (ProductCatalogItem item in catalog.allProducts)
            {
                if (item.id == productID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null until OnInitialized has stored the controller.
        /// </summary>
        public Product GetProduct(string productID)
        {
            if (m_StoreController != null)
            {
                return m_StoreController.products.WithID(productID);
            }
            return null;
        }

        public void InitiatePurchase(string productID)
        {
            Debug.Log(m_StoreController);
            // Without a controller, the purchase fails at once with PurchasingUnavailable and a
            // null event and product. Init is started again only when no initialization is in
            // progress, and the caller has to try again after OnInit reports success.
            if (m_StoreController == null)
            {
                OnPurchaseComplete(false, null, null, PurchaseFailureReason.PurchasingUnavailable);

                if (!Initializing)
                {
                    Init();
                }
                Debug.LogError("Purchase failed because Purchasing was not initialized correctly");
                return;
            }

            // The outcome arrives later through ProcessPurchase or OnPurchaseFailed.
            m_StoreController.InitiatePurchase(productID);
        }

        //  
        // --- IStoreListener
        //

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _initializing = false;
            // Purchasing has succeeded initializing. Collect our Purchasing references.

            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;

            // Apple specifics
            apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            if (OnInit != null)
            {
                OnInit(true);
            }
        }


        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Clearing the flag lets the next InitiatePurchase start Init again.
            _initializing = false;
            if (OnInit != null)
            {
                OnInit(false);
            }
            Debug.LogError(string.Format("Purchasing failed to initialize. Reason: {0}", error.ToString()));
        }


        /// <summary>
        /// Validate throws IAPSecurityException on a bad receipt, and that path reports
        /// SignatureInvalid. Both paths return Complete, so the store treats the transaction as
        /// finished either way and does not hand it back for processing again.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            try
            {
                validator.Validate(e.purchasedProduct.receipt);
            }
            catch (IAPSecurityException)
            {
                Debug.Log("Invalid receipt, not unlocking content");
                OnPurchaseComplete(false, e, e.purchasedProduct, PurchaseFailureReason.SignatureInvalid);
                return PurchaseProcessingResult.Complete;
            }

            OnPurchaseComplete(true, e, e.purchasedProduct, PurchaseFailureReason.Unknown);
            return PurchaseProcessingResult.Complete;
        }


        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            OnPurchaseComplete(false, null, product, reason);
        }

        /// <summary>
        /// Needs an initialized store, since it reads m_StoreController directly. Every product
        /// with a receipt is validated, and subscribed turns true only when a validated receipt is
        /// a Google Play receipt in the Purchased state, so other receipt types never count. A
        /// receipt that fails validation fires Error and the loop goes on, so two products, one
        /// invalid and neither purchased, give Error and then NotSubscribed.
        /// </summary>
        public void CheckSubscription()
        {
            bool subscribed = false;

            // Fetch the Product reference to the item
            Product[] products = m_StoreController.products.all;

            foreach (Product product in products)
            {
                if (product.hasReceipt)
                {
                    try
                    {
                        var result = validator.Validate(product.receipt);

                        // For informational purposes we're going to
                        // log some relevant information out:
                        foreach (IPurchaseReceipt productReceipt in result)
                        {
                            GooglePlayReceipt google = productReceipt as GooglePlayReceipt;

                            subscribed = subscribed || (google != null && google.purchaseState == GooglePurchaseState.Purchased);
                            // Logs for every receipt entry, whatever its purchase state.
                            Debug.Log("SUBSCRIBED WITH TRANSACTION: " + product.transactionID);
                        }
                    }
                    catch (IAPSecurityException)
                    {
                        OnCheckSubscription(SubscriptionStatus.Error);
                        Debug.Log("Invalid receipt, not unlocking content");
                    }
                }
            }

            if (subscribed)
            {
                OnCheckSubscription(SubscriptionStatus.Subscribed);
            }
            else
            {
                OnCheckSubscription(SubscriptionStatus.NotSubscribed);
            }
        }
    }
}
