using UnityEngine;

/// <summary>
/// Persistent Android billing manager: keeps the chosen product between the store and confirm
/// scenes, starts the purchase in the confirm scene and credits bones on success.
/// </summary>
public class IAPManagerScript : MonoBehaviour 
{
	/// <summary>
	/// Each entry pairs a store product ID with the bone count one purchase adds.
	/// </summary>
	public IAPProductInfo[] m_IAPProductList;					//list of all the prices, cash values, and IDs for each IAP
	public string[] m_IAPProductIDList;							//list of all the product IDs
	/// <summary>
	/// Passed to IABAndroid.init every time permissions are refreshed.
	/// </summary>
	public string m_PublicKey;				
		
	/// <summary>
	/// Set before loading the confirm scene and read when it loads, so the purchase request depends
	/// on this order.
	/// </summary>
	private string m_ClickedProductID = string.Empty;			//clicked product ID, to pass along to the confirmation messenger
	/// <summary>
	/// Starts true and stays so until the billing check or a failure reports otherwise.
	/// </summary>
	private bool m_IAPAllowed = true;							//whether android IAP is allowed
	private float m_SpawnBackToStore;							//float that controls when to spawn the back to store button
	private Transform m_BackButtonRef;							//reference to the spawned back to store button
	public Transform m_BackToDogBoneStoreButton;				//store button to spawn after returning from IAP confirmation
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//Start
	void Start () 
	{
		//keep the store manager alive through all scenes
		DontDestroyOnLoad(transform.gameObject);
		
		//add the Android listeners
		IABAndroidManager.billingSupportedEvent += OnStoreActive;
		// The success handler credits the bought product's bones through OnIAPPurchase(true, ...).
		IABAndroidManager.purchaseSucceededEvent += OnPurchaseAndroidSuccess;
		IABAndroidManager.purchaseCancelledEvent += OnPurchaseFailed;
		// Cancel and failure share one handler; both clear the product and return to the bone
		// store.
		IABAndroidManager.purchaseFailedEvent += OnPurchaseFailed;
		
		// Re-inits billing and asks again whether billing is available; the answer arrives later
		// through OnStoreActive.
		UpdatePermissions();
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnStoreActive
	void OnStoreActive(bool isSupported)
	{
		//whether IAP is available for Android
		m_IAPAllowed = isSupported;
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	void OnPurchaseAndroidSuccess(string productID)
	{
		//credit the purchase
		OnIAPPurchase(true, productID);
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	void OnProductListRequestFailed(string error)
	{
		//store a not allowed bool
		m_IAPAllowed = false;
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	void OnPurchaseFailed(string error)
	{
		//report the purchase as unsuccessful
		OnIAPPurchase(false);
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	void OnPurchaseCancelled(string error)
	{
		//report the purchase as unsuccessful
		OnIAPPurchase(false);
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	void OnRestoreTransactionsFailed(string error)
	{
	}
	//-----------------------------------------------------------------------------------------------------------------------
	
	void OnRestoreTransactionsFinished()
	{
	}
	//-----------------------------------------------------------------------------------------------------------------------
	
	void UpdatePermissions()
	{
		// Called on each store scene load, on resume and on each purchase request, so init runs
		// many times.
		IABAndroid.init(m_PublicKey);
		IABAndroid.startCheckBillingAvailableRequest();
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnLevelWasLoaded
	void OnLevelWasLoaded(int levelIndex)
	{
		//if we have a back button spawned in
		if(m_BackButtonRef)
		{
			//get rid of it
			Destroy(m_BackButtonRef.gameObject);
		}
		
		//reset the back to store spawner
		m_SpawnBackToStore = 0.0f;
		
		//update in store menus
		if(Application.loadedLevelName == "DogPile_Menu_StoreDogBones" || 
			Application.loadedLevelName == "DogPile_Menu_StoreHUB")
		{
			// Only the two store scenes refresh billing here; the confirm scene uses the value
			// already known.
			UpdatePermissions();
		}
		
		//if we are in the confirmation screen
		if(Application.loadedLevelName == "DogPile_Menu_StoreIAPConfirm")
		{
			//request the purchase
			IABAndroid.purchaseProduct(m_ClickedProductID);
			
			//after purchasing, prepare a duration to let them know they're bank account is empty
			m_SpawnBackToStore = 10.0f;
		}
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnApplicationPause
	void OnApplicationPause(bool pause)
	{
		//since someone could have canceled reverting a subscription
		if(!pause)
		{
			//update permissions when we unpause the application
			UpdatePermissions();
		}
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//IAPCanMakePurchases
	public bool IAPCanMakePurchases()
	{
		//update in-app purchasing permissions
		UpdatePermissions();
	
		//return whether this store can purchase things or not
		return m_IAPAllowed;
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnIAPPurchaseRequest
	public void OnIAPPurchaseRequest(int productIndex)
	{
		//if IAP is unavailable
		if(!IAPCanMakePurchases())
		{
			//if we are in the confirm product screen or the dogbone store screen
			if(Application.loadedLevelName == "DogPile_Menu_StoreIAPConfirm" ||
				Application.loadedLevelName == "DogPile_Menu_StoreDogBones")
			{
				//go to the store hub, since the user is abusing the system
				Messenger<string>.Broadcast("loadlevel", "DogPile_Menu_StoreHUB");
				// Leaving early keeps the product ID unset so the confirm scene is not loaded.
				return;
			}
		}
		
		//store the requested product id
		m_ClickedProductID = m_IAPProductList[productIndex].m_ID;
	
		//go to the confirmation level
		Messenger<string>.Broadcast("loadlevel", "DogPile_Menu_StoreIAPConfirm");
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//OnIAPPurchase
	public void OnIAPPurchase(bool success, string productString = "", int quantity = 1)
	{
		//if the purchase was successful
		if(success)
		{
			//for every product setup
			foreach(IAPProductInfo productInfo in m_IAPProductList)
			{
				//if the product info matches the product string
				if(productInfo.m_ID == productString)
				{
					//add it to the player's bones
					EncryptedPlayerPrefs.SetInt("DogPile_Pref_BoneTotal", 
						EncryptedPlayerPrefs.GetInt("DogPile_Pref_BoneTotal") + productInfo.m_Amount * quantity);
					//store that they purchased an item so we don't load ads anymore
					EncryptedPlayerPrefs.SetInt("DogPile_Pref_BoneIAP", 1);
					// Credits bones for the first matching ID only; an unknown ID adds nothing and
					// leaves the ad flag unchanged. Example: amount 100, quantity 2 adds 200.
					break;
				}
			}
		}
		
		//clear the string
		m_ClickedProductID = string.Empty;
		
		//if we are in the confirmation level
		if(Application.loadedLevelName == "DogPile_Menu_StoreIAPConfirm")
		{
			//return to the dogbone store
			Messenger<string>.Broadcast("loadlevel", "DogPile_Menu_StoreDogBones");
		}
	}
	
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	/// <summary>
	/// IAP product info.
	/// </summary>
	[System.Serializable]
	public class IAPProductInfo
	{
		/// <summary>
		/// Must match the product ID used by the store exactly, since matching is an exact string
		/// compare.
		/// </summary>
		public string m_ID;
		/// <summary>
		/// Bones added per unit; the total added is this times the purchase quantity.
		/// </summary>
		public int m_Amount;
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	
	//Update
	void Update()
	{
		//if we have a timer going to spawn in the back to store button
		if(m_SpawnBackToStore > 0.0f)
		{
			//count it down
			m_SpawnBackToStore -= Time.deltaTime;
			//if it's expired and it's set up
			if(m_SpawnBackToStore <= 0.0f && m_BackToDogBoneStoreButton)
			{
				//spawn the back to dogbone store
				m_BackButtonRef = (Transform)Instantiate(m_BackToDogBoneStoreButton);
			}
		}
	}
}
