using UnityEngine;
using Xunit;
using static UnityEngine.Host;

// Buying bones in the bone store, through the confirm scene and the billing plug-in
public class BillingTests : EngineTest
{
	// one test: the manager's billing handlers stay registered for the life of the process
	[Fact]
	public void RefusedPurchaseCreditsNothingAndAPaidOneCreditsTheBones()
	{
		Transform loadManager = LoadManagerPrefab().transform;
		IAPManagerScript iapPrefab = Prefab<IAPManagerScript>("IAPManager", "IAPManager");
		iapPrefab.m_IAPProductList = new[] { new IAPManagerScript.IAPProductInfo { m_ID = "bones_100", m_Amount = 100 } };
		Transform adManager = Prefab("AdManager").transform;
		adManager.tag = "AdManager";
		foreach(string scene in new[] { "DogPile_Menu_StoreDogBones", "DogPile_Menu_StoreIAPConfirm" })
			Host.RegisterScene(scene, () => PlaceGameManager(new[] { loadManager, iapPrefab.transform }, new[] { adManager }));
		Application.LoadLevelAsync("DogPile_Menu_StoreDogBones");
		StepFor(0.1f);
		IAPManagerScript iap = (IAPManagerScript)Object.FindObjectOfType(typeof(IAPManagerScript));

		iap.OnIAPPurchaseRequest(0);
		StepFor(0.2f);
		Assert.Equal("DogPile_Menu_StoreIAPConfirm", Application.loadedLevelName);
		StepFor(0.2f);
		Assert.Equal("DogPile_Menu_StoreDogBones", Application.loadedLevelName);
		Assert.Equal(0, EncryptedPlayerPrefs.GetInt("DogPile_Pref_BoneTotal"));
		Assert.NotNull(GameObject.FindWithTag("AdManager"));

		IABAndroid.SucceedNextPurchase();
		iap.OnIAPPurchaseRequest(0);
		StepFor(0.4f);
		Assert.Equal("DogPile_Menu_StoreDogBones", Application.loadedLevelName);
		Assert.Equal(100, EncryptedPlayerPrefs.GetInt("DogPile_Pref_BoneTotal"));
		Assert.Equal(1, EncryptedPlayerPrefs.GetInt("DogPile_Pref_BoneIAP"));
		Assert.Null(GameObject.FindWithTag("AdManager"));	// no ads once bones were bought
	}
}
