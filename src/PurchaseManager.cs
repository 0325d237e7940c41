using System.Collections.Generic;
using TALDEVIO;
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseManager : Singleton<PurchaseManager>, IStoreListener
{
	public ShopConfig shopConfig;

	// Unity IAP objects
	IStoreController m_StoreController;
	IExtensionProvider m_StoreExtensionProvider;

	public System.Action onPurchaseCompleted;

	string bundleIdentifier = "com.example.publisher.superbheem";

	public ShopConfig ShopConfig
	{
		get
		{
			if (shopConfig == null)
			{
				shopConfig = Resources.Load<ShopConfig>("Data/Configurations/ShopConfig");
			}

			return shopConfig;
		}
	}

	void Awake()
	{
		if (!Immortalize())
			return;

		if (m_StoreController == null)
		{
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

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		var consumables = ShopConfig.GetAllConsumables();
		for (int i = 0, count = consumables.Count; i < count; i++)
		{
			builder.AddProduct(bundleIdentifier + "." + consumables[i].itemInfo.productCode, ProductType.Consumable);
		}

		var nonConsumables = ShopConfig.GetAllNonConsumables();
		for (int i = 0, count = nonConsumables.Count; i < count; i++)
		{
			builder.AddProduct(bundleIdentifier + "." + nonConsumables[i].itemInfo.productCode, ProductType.NonConsumable);
		}

		UnityPurchasing.Initialize(this, builder);
	}

	bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public void BuyProductCode(string productCode)
	{
		BuyProductID(bundleIdentifier + "." + productCode);
	}

	public string GetProductPrice(string productCode)
	{
		if (m_StoreController != null)
		{
			var product = m_StoreController.products.WithID(bundleIdentifier + "." + productCode);
			if (product != null)
			{
				return product.metadata.localizedPriceString;
			}
		}

		return string.Empty;
	}

	void BuyProductID(string productId)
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
	// iOS applications must call RestorePurchases.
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
	}


	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}
	
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		OnPurchaseComplete (args.purchasedProduct);
		return PurchaseProcessingResult.Complete;
	}
	
	public void OnPurchaseComplete(Product product)
	{
		bool inStore = FindObjectOfType<UI.ShopScreen>() != null;
		
		string productId = product.definition.id.Replace(bundleIdentifier+ ".", string.Empty);
		print ("BUY " + productId);
		
		ShopEntryConfig entryConfig = shopConfig.GetEntryByProductCode (productId);
		
		if (entryConfig != null)
		{
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget ("ui_buttonBuy");

			switch (entryConfig.itemInfo.itemType)
			{
				case ShopItemType.Rewardable:
					Singleton<UserDataManager>.Instance.EarnCoinByRewardable(entryConfig.itemInfo.targetItem);
					if(inStore)
					Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("RECEIVED", entryConfig.entryInfo.title, "OK", entryConfig.entryInfo.sprite),()=>{
						string screenName = "StoreScreen";
						Dictionary<string, string> paramss = new Dictionary<string,string>();
						paramss.Add(ShopActions.BuySuccess.ToString(),entryConfig.entryInfo.title);
						BeltarixUnityWrapper.NAZARASDK.Analytics.TDLogEvent(screenName,paramss);
					});
					break;

                case ShopItemType.Unlockable:
					Singleton<UserDataManager>.Instance.Unlock(entryConfig.itemInfo.targetItem);

					if(inStore)
					Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("UNLOCKED", entryConfig.entryInfo.title, "OK", entryConfig.entryInfo.sprite),()=>{
						string screenName = "StoreScreen";
						Dictionary<string, string> paramss = new Dictionary<string,string>();
						paramss.Add(ShopActions.BuySuccess.ToString(),entryConfig.entryInfo.title);
						BeltarixUnityWrapper.NAZARASDK.Analytics.TDLogEvent(screenName,paramss);
					});
					break;
			}
		}

		if (onPurchaseCompleted != null)
		{
			onPurchaseCompleted.Invoke();
			onPurchaseCompleted = null;
		}
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		bool inStore = FindObjectOfType<UI.ShopScreen>() != null;
		
		string productId = product.definition.id.Replace(bundleIdentifier+ ".", string.Empty);
		ShopEntryConfig entryConfig = shopConfig.GetEntryByProductCode (productId);
		
		if (entryConfig != null)
		{
			if (inStore)
				Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("FAILED TO BUY: ", entryConfig.entryInfo.title, "OK", entryConfig.entryInfo.sprite),
				() => {
					string screenName = "StoreScreen";
					Dictionary<string, string> paramss = new Dictionary<string,string>();
					paramss.Add(ShopActions.BuyFailed.ToString(),entryConfig.entryInfo.title);
					BeltarixUnityWrapper.NAZARASDK.Analytics.TDLogEvent(screenName,paramss);
				});
		}

		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
