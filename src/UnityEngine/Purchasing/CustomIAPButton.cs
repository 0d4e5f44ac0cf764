/*
 * Purchase button for one store product, backed by CustomIAPButtonStoreManager. On Awake it fills
 * the optional title, description and price fields from store metadata, either right away if the
 * store is ready or after the store's OnInit event. On click it subscribes to the store's
 * OnPurchaseComplete, starts the purchase and forwards the result to onPurchaseComplete. Start
 * attaches the click listener and checks the product against the catalog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

namespace UnityEngine.Purchasing
{
    [RequireComponent(typeof(Button))]
    [HelpURL("https://docs.unity3d.com/Manual/UnityIAP.html")]
    public class CustomIAPButton : MonoBehaviour
    {
        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<bool, PurchaseEventArgs, Product, PurchaseFailureReason> { }


        /// <summary>
        /// The productId that will be purchased when this button is clicked.
        /// </summary>
        [HideInInspector]
        public string productId;

        [Tooltip("Event fired after trying to purchase this product")]
        public OnPurchaseCompletedEvent onPurchaseComplete;

        [Tooltip("[Optional] Displays the localized title from the app store")]
        public Text titleText;

        [Tooltip("[Optional] Displays the localized description from the app store")]
        public Text descriptionText;

        [Tooltip("[Optional] Displays the localized price from the app store")]
        public TextMeshProUGUI priceText;



        void Start()
        {
            var button = GetComponent<Button>();
            if (button)
                button.onClick.AddListener(PurchaseProduct);

            // An empty or unknown product ID is only logged; the click listener stays attached.
            if (String.IsNullOrEmpty(productId))
                Debug.LogError("IAPButton productId is empty");

            if (!CustomIAPButtonStoreManager.Instance.HasProductInCatalog(productId))
                Debug.LogWarning("The product catalog has no product with the ID \"" + productId + "\"");
        }

        void Awake()
        {
            if (CustomIAPButtonStoreManager.Instance.Initialized)
            {
                UpdateText();
            }
            else
            {
                // The handler stays subscribed after a failed init, so a later successful OnInit
                // still updates the text.
                CustomIAPButtonStoreManager.OnInit += OnInit;
            }
        }

        void OnInit(bool b)
        {
            if (b)
            {
                CustomIAPButtonStoreManager.OnInit -= OnInit;
                UpdateText();
            }
        }



        void PurchaseProduct()
        {
            Debug.Log("IAPButton.PurchaseProduct() with product ID: " + productId);
            // Subscribed on each click; ProcessPurchase removes itself on the first completion it
            // receives.
            CustomIAPButtonStoreManager.OnPurchaseComplete += ProcessPurchase;
            CustomIAPButtonStoreManager.Instance.InitiatePurchase(productId);
        }

        // Invoked by the store manager after it completes processing the purchase of this product.
        public void ProcessPurchase(bool purchased, PurchaseEventArgs e, Product product, PurchaseFailureReason reason)
        {
            CustomIAPButtonStoreManager.OnPurchaseComplete -= ProcessPurchase;
            if (purchased)
            {
                // e is only dereferenced on success.
                Debug.Log(string.Format("IAPButton.ProcessPurchase(PurchaseEventArgs {0} - {1})", e, e.purchasedProduct.definition.id));
            }
            else
            {
                Debug.Log(string.Format("IAPButton.OnPurchaseFailed(Product {0}, PurchaseFailureReason {1})", product, reason));
            }
            // Invoked for both success and failure; listeners tell them apart by the first
            // argument.
            onPurchaseComplete.Invoke(purchased, e, product, reason);
        }


        /// <summary>
        /// Refreshes the title, description and price fields if they are linked
        /// </summary>
        public void UpdateText()
        {
            // The text fields stay unchanged when the product is not found or a field is
            // unassigned.
            Product product = CustomIAPButtonStoreManager.Instance.GetProduct(productId);

            if (product != null)
            {
                if (titleText != null)
                {
                    titleText.text = product.metadata.localizedTitle;
                }
                if (descriptionText != null)
                {
                    descriptionText.text = product.metadata.localizedDescription;
                }
                if (priceText != null)
                {
                    priceText.text = product.metadata.localizedPriceString;
                }
            }
        }
    }
}
