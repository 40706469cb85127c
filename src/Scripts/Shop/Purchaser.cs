using UnityEngine;
using UnityEngine.Events;

using System;
using UnityEngine.Purchasing;

/// <summary>
/// Singleton that registers every product with Unity Purchasing and receives its store callbacks as
/// the IStoreListener.
/// </summary>
public class Purchaser : PersistentManager<Purchaser>
   , IStoreListener
{
	/// <summary>
	/// Static, so the connection is shared by every instance. This and the extension provider are
	/// set only in OnInitialized, and IsInitialized requires both.
	/// </summary>
	static IStoreController m_StoreController;          // The Unity Purchasing system.
	static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
		
	[Header("Non Consumable")]
	public string productID_NoAds = "ftb_no_ads";
	public string productID_AllLevels = "ftb_all_levels";
	public string productID_AlLStuff = "ftb_all_stuff";
	public string productID_AllMusic = "ftb_all_music";
    public string productID_AllCutters = "ftb_all_cutters";
    public string productID_SpecialOffer = "ftb_special_offer";
	[Header("Consumable")]
	public string productID_Diamonds0300 = "ftb_0300";
	public string productID_Diamonds1000 = "ftb_1000";
	public string productID_Diamonds3000 = "ftb_3000";

	static Action<bool> restoreOperationResultCallback;

    /// <summary>
    /// Once a controller exists, calling this again does nothing.
    /// </summary>
    public override void Initialize(){
		if (m_StoreController == null){
			InitializePurchasing ();
		}
    }

	#region buy methods

	/// <summary>
	/// Each static buy helper resolves the singleton and passes its serialized ID, so the ID set in
	/// the Inspector is the one bought. The result arrives later in ProcessPurchase or
	/// OnPurchaseFailed.
	/// </summary>
	public static void BuyItem_Diamonds0300() {
		PersistentManager<Purchaser>.findSelf.BuyProductID (PersistentManager<Purchaser>.findSelf.productID_Diamonds0300);
	}
	public static void BuyItem_Diamonds1000() {
		PersistentManager<Purchaser>.findSelf.BuyProductID (PersistentManager<Purchaser>.findSelf.productID_Diamonds1000);
	}
	public static void BuyItem_Diamonds3000() {
		PersistentManager<Purchaser>.findSelf.BuyProductID (PersistentManager<Purchaser>.findSelf.productID_Diamonds3000);
	}
	public static void BuyItem_NoAds(){
		PersistentManager<Purchaser>.findSelf.BuyProductID (PersistentManager<Purchaser>.findSelf.productID_NoAds);
	}	
	public static void BuyItem_AllLevels(){
		PersistentManager<Purchaser>.findSelf.BuyProductID (PersistentManager<Purchaser>.findSelf.productID_AllLevels);
	}
	public static void BuyItem_AllMusic(){
		PersistentManager<Purchaser>.findSelf.BuyProductID (PersistentManager<Purchaser>.findSelf.productID_AllMusic);
	}
    public static void BuyItem_AllCutters()
    {
        PersistentManager<Purchaser>.findSelf.BuyProductID(PersistentManager<Purchaser>.findSelf.productID_AllCutters);
    }
	public static void BuyItem_AllStuff(){
		PersistentManager<Purchaser>.findSelf.BuyProductID (PersistentManager<Purchaser>.findSelf.productID_AlLStuff );
	}	
    public static void BuyItem_SpecialOffer()
    {
        PersistentManager<Purchaser>.findSelf.BuyProductID(PersistentManager<Purchaser>.findSelf.productID_SpecialOffer);
    }
    #endregion

    #region init shtuff

    /// <summary>
    /// Every ID that is bought or handled in ProcessPurchase must be listed here. A product left
    /// out is not in the controller's collection, so WithID finds nothing and BuyProductID only
    /// logs a warning.
    /// </summary>
    public void InitializePurchasing() 
	{
        print("===================================== INITIALIZING PURCHASER =====================================");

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
		ProductDefinition[] products = new ProductDefinition[]{
			// consumables
			new ProductDefinition(productID_Diamonds0300, ProductType.Consumable),
			new ProductDefinition(productID_Diamonds1000, ProductType.Consumable),
			new ProductDefinition(productID_Diamonds3000, ProductType.Consumable),
			// non-consumables
			new ProductDefinition(productID_NoAds, ProductType.NonConsumable),
			new ProductDefinition(productID_AllLevels, ProductType.NonConsumable),
			new ProductDefinition(productID_AlLStuff, ProductType.NonConsumable),
			new ProductDefinition(productID_SpecialOffer, ProductType.NonConsumable),
			new ProductDefinition(productID_AllMusic, ProductType.NonConsumable),
			new ProductDefinition(productID_AllCutters, ProductType.NonConsumable)
		};
		// Consumables can be bought again and again, and each delivery through ProcessPurchase
		// grants their content anew. Non-consumables are bought once per account.
		builder.AddProducts(products);
		
		// init purchasing
		UnityPurchasing.Initialize(this, builder);
    }

	/// <summary>
	/// True only after OnInitialized has stored both objects. After OnInitializeFailed it stays
	/// false, and no shown code retries.
	/// </summary>
	public static bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}
	
    #endregion

    /// <summary>
    /// Starts an asynchronous purchase. The outcome comes through ProcessPurchase or
    /// OnPurchaseFailed, not a return value. Unknown products, unavailable products and requests
    /// made before initialization are only logged, and no callback reaches the UI.
    /// </summary>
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
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				// Buy the product, which will prompt the user for payment.
				m_StoreController.InitiatePurchase(product);
			}
			// Otherwise ...
			else
			{
				// ... report the product look-up failure situation  
				Debug.LogWarning("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		// Otherwise ...
		else
		{
			// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
			// retrying initialization.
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
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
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

				ShopManager.ShowPopup_RestorePurchasese(result);
			});
		}
		// Otherwise ...
		else
		{
			// We are not running on an Apple device. No work is necessary to restore purchases.
			ShopManager.ShowPopup_RestorePurchasese(false);
			// On other platforms the popup gets false, the same value a failed Apple restore
			// reports.
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}
	

	/// <summary>
	/// Keeps only what remains of a formatted price after removing the digits 0-9, '.' and ','. For
	/// example, "$1,99" gives "$". Spaces and other separators stay.
	/// </summary>
	private string GetLocalizedSymbol(string priceString)
	{
		// remove numbers
		for (int i = 0; i <= 9; i++){
			priceString = priceString.Replace (i.ToString (), string.Empty);
		}

		// remove numbers delimiters 
		priceString = priceString.Replace (".", string.Empty);
		priceString = priceString.Replace (",", string.Empty);
		return priceString;
	}

	/// <summary>
	/// Fills the shop popups with prices from store metadata. IDs are compared ignoring case. Every
	/// product except the special offer shows the store's formatted price string.
	/// </summary>
	private void InitializeUIElements( Product[] products )
	{
		// Sum of the all-levels, all-music, all-cutters and no-ads prices. It is used as the full
		// value the special offer is measured against. All-stuff is not counted.
		decimal unlockAllprice = 0;
		decimal specialOfferPrice = 0;

		foreach(Product product in products) 
		{			
			// diamonds 0300
			if (	string.Equals(product.definition.id, productID_Diamonds0300, StringComparison.OrdinalIgnoreCase)) 
			{
				ShopManager.findSelf.outOfDiamondsPopup.SetPrice_0300 (product.metadata.localizedPriceString);
			}
			// diamonds 1000
			else if (string.Equals(product.definition.id, productID_Diamonds1000, StringComparison.OrdinalIgnoreCase)) 
			{
				ShopManager.findSelf.outOfDiamondsPopup.SetPrice_1000 (product.metadata.localizedPriceString);
			}
			// diamonds 3000
			else if (string.Equals(product.definition.id, productID_Diamonds3000, StringComparison.OrdinalIgnoreCase)) 
			{
				ShopManager.findSelf.outOfDiamondsPopup.SetPrice_3000 (product.metadata.localizedPriceString);
			}
            // offer
            else if (string.Equals(product.definition.id, productID_SpecialOffer, StringComparison.OrdinalIgnoreCase))
            {
                // Shows the raw decimal with the ISO code appended. For example, 4.99 and "USD"
                // give "4.99USD".
                ShopManager.findSelf.specialOfferPopup.SetPrice_Offer(product.metadata.localizedPrice + product.metadata.isoCurrencyCode);
                specialOfferPrice = product.metadata.localizedPrice;
            }
			// unlock all levels
			else if (	string.Equals(product.definition.id, productID_AllLevels, StringComparison.OrdinalIgnoreCase)) 
			{
				unlockAllprice += product.metadata.localizedPrice;
				ShopManager.findSelf.unlockAllLevelsPopup.SetPriceText (product.metadata.localizedPriceString);
			}
            // music
			else if (string.Equals(product.definition.id, productID_AllMusic, StringComparison.OrdinalIgnoreCase)) 
			{
				ShopManager.findSelf.unlockAllMusicPopup.SetPriceText (product.metadata.localizedPriceString);
				unlockAllprice += product.metadata.localizedPrice;
			} 
			else if (string.Equals(product.definition.id, productID_AllCutters, StringComparison.OrdinalIgnoreCase)) 
			{
				unlockAllprice += product.metadata.localizedPrice;				
				ShopManager.findSelf.unlockAllCuttersPopup.SetPriceText (product.metadata.localizedPriceString);
			}
            // no ads
            else if (	string.Equals(product.definition.id, productID_NoAds, StringComparison.OrdinalIgnoreCase)) 
			{			
				unlockAllprice += product.metadata.localizedPrice;
				ShopManager.findSelf.noAdsPopup.SetPrice (product.metadata.localizedPriceString);
				ShopManager.findSelf.removeAllAdsPopup.SetPriceText (product.metadata.localizedPriceString);
			}
		}

		// Both must be nonzero. Zero means the product was not returned or had no price, and a
		// zero total would make the division below throw.
		if( specialOfferPrice != 0 && unlockAllprice != 0 )
		{
			// The currency code is taken from the first product, so all products are shown in that
			// currency.
			string s = unlockAllprice + products[0].metadata.isoCurrencyCode;
			
            ShopManager.findSelf.specialOfferPopup.SetPrice_Overall (s);
            // Passes the fraction saved, not a percentage. For example, an offer of 4.00 against a
            // total of 10.00 gives 0.6.
            ShopManager.findSelf.specialOfferPopup.SetOffPct (1 - specialOfferPrice / unlockAllprice);
		}
	}

	#region STORE LISTENER 

	/// <summary>
	/// Called by Unity Purchasing once the store is ready. IsInitialized and BuyProductID work only
	/// after these two assignments.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) 
	{
		Debug.Log("OnInitialized: PASS");
		
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;		
	
		// set UI texts
		Product[] products = m_StoreController.products.all;
		InitializeUIElements(products);
	}


	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.LogWarning("OnInitializeFailed InitializationFailureReason:" + error);
	}

	/// <summary>
	/// Grants the content for a purchase or a restored transaction. The diamond amounts 300, 1000
	/// and 3000 are tied to their IDs only here.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		if( string.Equals(args.purchasedProduct.definition.id, productID_Diamonds0300, StringComparison.OrdinalIgnoreCase )) 
		{
			GameManager.AddDiamonds( 300, true );
		}
		else if( string.Equals(args.purchasedProduct.definition.id, productID_Diamonds1000, StringComparison.OrdinalIgnoreCase )) 
		{
			GameManager.AddDiamonds( 1000, true );
		}
		else if( string.Equals(args.purchasedProduct.definition.id, productID_Diamonds3000, StringComparison.OrdinalIgnoreCase )) 
		{
			GameManager.AddDiamonds( 3000, true );
		}
		else if (	string.Equals(args.purchasedProduct.definition.id, productID_NoAds, StringComparison.OrdinalIgnoreCase )) 
		{
			GameManager.UnlockNoAds ();
		}
		else if (	string.Equals(args.purchasedProduct.definition.id, productID_AllLevels, StringComparison.OrdinalIgnoreCase ))
		{
			GameManager.UnlockAllLevels ();
		}
		else if (	string.Equals(args.purchasedProduct.definition.id, productID_AllMusic, StringComparison.OrdinalIgnoreCase ))
		{
			GameManager.UnlockAllMusic ();
		}
		else if (	string.Equals(args.purchasedProduct.definition.id, productID_AllCutters, StringComparison.OrdinalIgnoreCase ))
		{
			GameManager.UnlockAllCutters ();
		}
		else if (	string.Equals(args.purchasedProduct.definition.id, productID_AlLStuff, StringComparison.OrdinalIgnoreCase ))
		{
			GameManager.UnlockAllStuff ();
		}
        else if (string.Equals(args.purchasedProduct.definition.id, productID_SpecialOffer, StringComparison.OrdinalIgnoreCase))
        {
            GameManager.UnlockSpecialOffer();
        }
        else {
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}

        // Complete tells the store the transaction is finished, so it is not delivered again. The
        // grant above must already have taken effect. Unrecognized IDs are completed too.
        return PurchaseProcessingResult.Complete;
    }


	/// <summary>
	/// Logs the store-specific ID, which can differ from the ID used in the definitions.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}

	#endregion
}
