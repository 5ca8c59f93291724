/*
 * Sets up Unity IAP with eight consumable currency packs and one non-consumable ad-removal
 * product, and credits each purchase into EncryptedPlayerPrefs. Start calls InitializePurchasing,
 * and Unity then calls back OnInitialized or OnInitializeFailed on this listener. Only after
 * OnInitialized has stored both references can the button methods start a purchase through
 * BuyProductID. The store then calls ProcessPurchase, which matches the product id and adds the
 * pack amount to the stored gems or coins total, or sets the noads flag.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.Advertisements;

using UnityEngine.SceneManagement;
public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so a controller stored by one instance is seen by every IAPManager, and a later
    /// instance's Start skips initialization.
    /// </summary>
    private  static IStoreController m_StoreController;          
    private static IExtensionProvider m_StoreExtensionProvider; 

    /// <summary>
    /// The same fields are used both to register products and to match them in ProcessPurchase, so
    /// an id change affects both places.
    /// </summary>
    public static string Buy20Gems = "gems20";
    public static string Buy100Gems = "gems100";
    public static string Buy250Gems = "gems250";
    public static string Buy600Gems= "gems600";
    public static string Buy300money= "money300";
    public static string Buy700money= "money700";
    public static string Buy1600money= "money1600";
    public static string Buy3000money= "money3000";
    public static string RemoveAds = "noads";

    void Start()
    {
        // Only the controller is checked here; InitializePurchasing checks both references again.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // Returning early keeps the products from being registered and initialized a second time.
        if (IsInitialized())
        {
            
            return;
        }
        // Consumable packs can be bought repeatedly, while noads is registered as non-consumable
        // and is owned once.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(Buy20Gems, ProductType.Consumable);
        builder.AddProduct(Buy100Gems, ProductType.Consumable);
        builder.AddProduct(Buy250Gems, ProductType.Consumable);
        builder.AddProduct(Buy600Gems, ProductType.Consumable);
        builder.AddProduct(Buy300money, ProductType.Consumable);
        builder.AddProduct(Buy700money, ProductType.Consumable);
        builder.AddProduct(Buy1600money, ProductType.Consumable);
        builder.AddProduct(Buy3000money, ProductType.Consumable);
        builder.AddProduct(RemoveAds, ProductType.NonConsumable);

        // Initialization is asynchronous; the result arrives later through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    /// <summary>
    /// OnInitialized sets both references together, so a null in either means initialization has
    /// not completed.
    /// </summary>
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    /// <summary>
    /// UI button handlers, each forwarding one fixed product id to BuyProductID.
    /// </summary>
    public void Buy20gemsButt()
    {
        BuyProductID(Buy20Gems);

    }
    public void Buy100gemsButt()
    {
        BuyProductID(Buy100Gems);

    }
    public void Buy250gemsButt()
    {
        BuyProductID(Buy250Gems);

    }
    public void Buy600gemsButt()
    {
        BuyProductID(Buy600Gems);

    }
    public void Buy300moneyButt()
    {
        BuyProductID(Buy300money);

    }
    public void Buy700moneyButt()
    {
        BuyProductID(Buy700money);

    }
    public void Buy1600moneyButt()
    {
        BuyProductID(Buy1600money);

    }
    public void Buy3000moneyButt()
    {
        BuyProductID(Buy3000money);

    }
    public void NoAds()
    {
        BuyProductID(RemoveAds);
    }
    /// <summary>
    /// Starts a purchase only when the store is initialized and the product exists and is
    /// available; otherwise it only logs, and the caller gets no result.
    /// </summary>
    void BuyProductID(string productId)
    {

        if (IsInitialized())
        {

            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));



                 // The outcome comes back later through ProcessPurchase on success or
                 // OnPurchaseFailed on failure.
                 m_StoreController.InitiatePurchase(product);


                       
                    
                
                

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
    
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {

        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Credits a pack by reading the stored total and writing it back with the pack added; for
    /// example, 35 gems plus gems100 gives 135. The method returns Complete for every id, including
    /// unrecognized ones that are only logged, which tells the store the purchase has been handled.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {





        if (String.Equals(args.purchasedProduct.definition.id, Buy20Gems, StringComparison.Ordinal))
        {
            EncryptedPlayerPrefs.SetInt("gems", EncryptedPlayerPrefs.GetInt("gems") + 20);

        }

        else if (String.Equals(args.purchasedProduct.definition.id, Buy100Gems, StringComparison.Ordinal))
        {
            EncryptedPlayerPrefs.SetInt("gems", EncryptedPlayerPrefs.GetInt("gems") + 100);

        }
        else if (String.Equals(args.purchasedProduct.definition.id, Buy250Gems, StringComparison.Ordinal))
        {
            EncryptedPlayerPrefs.SetInt("gems", EncryptedPlayerPrefs.GetInt("gems") + 250);

        }
        else if (String.Equals(args.purchasedProduct.definition.id, Buy600Gems, StringComparison.Ordinal))
        {
            EncryptedPlayerPrefs.SetInt("gems", EncryptedPlayerPrefs.GetInt("gems") + 600);

        }
        else if (String.Equals(args.purchasedProduct.definition.id, Buy300money, StringComparison.Ordinal))
        {
            EncryptedPlayerPrefs.SetInt("coins", EncryptedPlayerPrefs.GetInt("coins") + 300);

        }
        else if (String.Equals(args.purchasedProduct.definition.id, Buy700money, StringComparison.Ordinal))
        {
            EncryptedPlayerPrefs.SetInt("coins", EncryptedPlayerPrefs.GetInt("coins") + 700);

        }
        else if (String.Equals(args.purchasedProduct.definition.id, Buy1600money, StringComparison.Ordinal))
        {
            EncryptedPlayerPrefs.SetInt("coins", EncryptedPlayerPrefs.GetInt("coins") + 1600);

        }
        else if (String.Equals(args.purchasedProduct.definition.id, Buy3000money, StringComparison.Ordinal))
        {
            EncryptedPlayerPrefs.SetInt("coins", EncryptedPlayerPrefs.GetInt("coins") + 3000);

        }
        else if (String.Equals(args.purchasedProduct.definition.id, RemoveAds, StringComparison.Ordinal))
        {
            // Set to 1 rather than incremented, so a repeated delivery of the non-consumable
            // leaves the same flag.
            EncryptedPlayerPrefs.SetInt("noads", 1);
        }
        

        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {

        // Logs the store-specific id, which can differ from the definition id that ProcessPurchase
        // matches.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
   
}
