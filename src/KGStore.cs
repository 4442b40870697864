/*
 * Sets up in-app purchasing for three products and reacts when the store reports a purchase. Start
 * begins asynchronous initialization, and OnInitialized stores the controller and extensions.
 * Until both are set, BuyProductID and RestorePurchases only log and return. Completed purchases
 * arrive in ProcessPurchase, which hands rewards to the MenuScript found on the same GameObject in
 * Start.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class KGStore : MonoBehaviour, IStoreListener
{

    private IStoreController controller;                                // The Unity Purchasing system.
    private IExtensionProvider extensions;                              // The store-specific Purchasing subsystems.

    /// <summary>
    /// Set in Start; ProcessPurchase dereferences it, so a MenuScript must be on this GameObject.
    /// </summary>
    private MenuScript menuScript;

    void Start()
    {
        menuScript = GetComponent<MenuScript>();
        if (controller == null)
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

        // The first two products are consumable and can be bought repeatedly; the third is
        // non-consumable.
        builder.AddProduct("com.cylerel.dodgeballarena.pack1", ProductType.Consumable);

        builder.AddProduct("com.cylerel.dodgeballarena.pack2", ProductType.Consumable);
        
        builder.AddProduct("com.cylerel.dodgeballarena.pack3", ProductType.NonConsumable);

        // Returns before the store answers; the result arrives later through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        this.controller = controller;
        this.extensions = extensions;
    }

    private bool IsInitialized()
    {
        // Both references come only from OnInitialized.
        return controller != null && extensions != null;
    }

    /// <summary>
    /// A failed initialization leaves controller null, so purchase calls keep logging the
    /// not-initialized message.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
    }

    public void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = controller.products.WithID(productId);

            // The product must be registered with the store and currently purchasable; the outcome
            // comes back through ProcessPurchase or OnPurchaseFailed.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                controller.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring is only supported on Apple players here; restored transactions are delivered
        // through ProcessPurchase like new purchases.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = extensions.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, "com.cylerel.dodgeballarena.pack1", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The first two products both call saveBuyStarsOnDB(false), so this code treats them
            // the same.
            menuScript.saveBuyStarsOnDB(false);
            menuScript.buyedMenu.enabled = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.cylerel.dodgeballarena.pack2", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            menuScript.saveBuyStarsOnDB(false);
            menuScript.buyedMenu.enabled = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.cylerel.dodgeballarena.pack3", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The non-consumable product turns off random ads instead of saving stars.
            menuScript.disableRandomAds();
            menuScript.buyedMenu.enabled = true; ;
        }
        else
        {
            // Unrecognized products are only logged and are still reported as Complete below.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }
}
