using UnityEngine;
using System;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// These are static, so another Purchaser instance sees them and skips a second store
    /// initialization.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	[SerializeField]
	private ScrollBox3D scrollItems;

	[SerializeField]
	private GameObject specialOfferObj;

	[SerializeField]
	private UnityEngine.UI.Text specialOfferPrice;

	/// <summary>
	/// Awake overwrites this, so Instance() returns the most recently woken Purchaser, which
	/// persists across scene loads.
	/// </summary>
	private static Purchaser purchaser;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		purchaser = this;
	}

	public static Purchaser Instance()
	{
		return purchaser;
	}

    /// <summary>
    /// Only the controller is checked here; InitializePurchasing checks both references again
    /// before configuring.
    /// </summary>
    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    public void InitializePurchasing() 
	{
		// If we have already connected to Purchasing ...
		if (IsInitialized())
		{
			// ... we are done here.
			return;
		}

		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// Add a product to sell / restore by way of its identifier, associating the general identifier
		// with its store-specific identifiers.
		builder.AddProduct("ch_badger_1", ProductType.NonConsumable);
		// Each ID registered here must also be handled in ProcessPurchase and exist in the store,
		// or it can't be bought or unlocked.
		builder.AddProduct("ch_metal_1", ProductType.NonConsumable);
		builder.AddProduct("ch_patriot_1", ProductType.NonConsumable);
		builder.AddProduct("ch_cyclone_1", ProductType.NonConsumable);
		builder.AddProduct("ch_blur_1", ProductType.NonConsumable);
		builder.AddProduct("ch_shadow_1", ProductType.NonConsumable);
		builder.AddProduct("ch_thor_1", ProductType.NonConsumable);
		builder.AddProduct("ch_behemoth_1", ProductType.NonConsumable);
		builder.AddProduct("ch_superguy_1", ProductType.NonConsumable);
		builder.AddProduct("ch_stark_1", ProductType.NonConsumable);
		builder.AddProduct("ch_spidey", ProductType.NonConsumable);
		builder.AddProduct("ch_waterboy", ProductType.NonConsumable);
		builder.AddProduct("ch_greatgal", ProductType.NonConsumable);
		builder.AddProduct("ch_root", ProductType.NonConsumable);

		// The ad removal and the bundle are NonConsumable, so the store can restore them as well
		// as the characters.
		builder.AddProduct("ch_noads", ProductType.NonConsumable);
		builder.AddProduct("ch_stark_plus_noads", ProductType.NonConsumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    public bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

	/// <summary>
	/// Shows "-.--" until OnInitialized has set both store references.
	/// </summary>
	public string GetProductPrice(string productID)
	{
		if(IsInitialized()){
			return m_StoreController.products.WithID(productID).metadata.localizedPriceString;
		}
		
		return "-.--";
	}

	/// <summary>
	/// Accepts any product ID; the purchase still fails unless the ID was registered in
	/// InitializePurchasing.
	/// </summary>
	public void BuyProduct(string productID)
	{
		BuyProductID(productID);
	}

	public void BuyNoAds()
	{
		// Buy the non-consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID("ch_noads");
	}

	public void BuySpecialOffer()
	{
		// Buy the non-consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID("ch_stark_plus_noads");
	}

    private void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                // Results arrive later in ProcessPurchase or OnPurchaseFailed, not on return from
                // this call.
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ...
        if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

		// The offer price label is filled once, on successful initialization. After a failure it
		// keeps whatever text it already had.
		specialOfferPrice.text = m_StoreController.products.WithID("ch_stark_plus_noads").metadata.localizedPriceString;

    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Runs for new purchases and for purchases replayed by the store, such as restored ones, so
    /// unlocking must tolerate repeats.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
		if(String.Equals(args.purchasedProduct.definition.id, "ch_badger_1", StringComparison.Ordinal))
		{
			GameData.UnlockCharacter(CharacterType.BADGER);
		}
		if(String.Equals(args.purchasedProduct.definition.id, "ch_metal_1", StringComparison.Ordinal))
		{
			GameData.UnlockCharacter(CharacterType.METALMAN);
		}		   
		if(String.Equals(args.purchasedProduct.definition.id, "ch_patriot_1", StringComparison.Ordinal))
		{
			GameData.UnlockCharacter(CharacterType.PATRIOT);
		}		   
		if(String.Equals(args.purchasedProduct.definition.id, "ch_cyclone_1", StringComparison.Ordinal))
		{
			GameData.UnlockCharacter(CharacterType.CYCLONE);
		}		   
		else if(String.Equals(args.purchasedProduct.definition.id, "ch_blur_1", StringComparison.Ordinal))
		{
			GameData.UnlockCharacter(CharacterType.BLUR);
		}
		else if(String.Equals(args.purchasedProduct.definition.id, "ch_shadow_1", StringComparison.Ordinal))
		{
			GameData.UnlockCharacter(CharacterType.SHADOW);
		}
		else if(String.Equals(args.purchasedProduct.definition.id, "ch_thor_1", StringComparison.Ordinal))
		{
			GameData.UnlockCharacter(CharacterType.THOR);
		}
		else if(String.Equals(args.purchasedProduct.definition.id, "ch_behemoth_1", StringComparison.Ordinal))
		{
			// Product IDs and CharacterType names don't always match. These branches are the only
			// mapping between them.
			GameData.UnlockCharacter(CharacterType.HULK);
		}
		else if(String.Equals(args.purchasedProduct.definition.id, "ch_superguy_1", StringComparison.Ordinal))
		{
			GameData.UnlockCharacter(CharacterType.SUPER);
		}
		else if(String.Equals(args.purchasedProduct.definition.id, "ch_stark_1", StringComparison.Ordinal))
		{
			GameData.UnlockCharacter(CharacterType.STARK);
		}
		else if(String.Equals(args.purchasedProduct.definition.id, "ch_spidey", StringComparison.Ordinal))
		{
			GameData.UnlockCharacter(CharacterType.SPIDEY);
		}
		else if(String.Equals(args.purchasedProduct.definition.id, "ch_waterboy", StringComparison.Ordinal))
		{
			GameData.UnlockCharacter(CharacterType.WATERBOY);
		}
		else if(String.Equals(args.purchasedProduct.definition.id, "ch_greatgal", StringComparison.Ordinal))
		{
			GameData.UnlockCharacter(CharacterType.GREATGAL);
		}
		else if(String.Equals(args.purchasedProduct.definition.id, "ch_root", StringComparison.Ordinal))
		{
			GameData.UnlockCharacter(CharacterType.ROOT);
		}
		else if(String.Equals(args.purchasedProduct.definition.id, "ch_noads", StringComparison.Ordinal))
		{
			AdController.Instance().BoughtNoAds();
		}
		else if(String.Equals(args.purchasedProduct.definition.id, "ch_stark_plus_noads", StringComparison.Ordinal))
		{
			// The bundle grants the same character as "ch_stark_1" and also removes ads, then
			// hides the offer so it can't be bought again.
			AdController.Instance().BoughtNoAds();
			GameData.UnlockCharacter(CharacterType.STARK);

			specialOfferObj.SetActive(false);
		}

		// The sound and broadcast run for every processed product, including IDs that match no
		// branch. They need an AudioSource on this object and scrollItems set.
		GetComponent<AudioSource>().Play();
		scrollItems.BroadcastMessage("PurchaseSucceeded");

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, 
        // and when that save is delayed.
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Logs the store-specific ID rather than the general product ID.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }



}
