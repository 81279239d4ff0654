using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store manager. It sits in LoadingScene and persists. Store ids are the package prefix plus
/// the lower-cased ProductID name, and the three special skins.
/// </summary>
public class PurchaseManager : Singleton<PurchaseManager>, IStoreListener
{
	private const string productPrefix = "com.mobs.cross2048.";

	private IStoreController storeController;

	protected PurchaseManager() { }

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		if (storeController == null)
		{
			InitializePurchasing();
		}
	}

	private void InitializePurchasing()
	{
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		foreach (ProductID pID in Enum.GetValues(typeof(ProductID)))
		{
			builder.AddProduct(productPrefix + pID.ToString().ToLower(), pID == ProductID.ADBLOCK ? ProductType.NonConsumable : ProductType.Consumable);
		}

		// The special skins are bought once, like the ad removal.
		for (int i = 1; i <= 3; i++)
		{
			builder.AddProduct(productPrefix + "specialskin" + i, ProductType.NonConsumable);
		}

		UnityPurchasing.Initialize(this, builder);
	}

	public void BuyConsumable(string productId)
	{
		if (storeController == null)
		{
			Debug.Log("BuyConsumable FAIL. Not initialized. : " + productId);
			return;
		}

		Product product = storeController.products.WithID(productId);
		if (product != null && product.availableToPurchase)
		{
			Debug.Log("Purchasing product : " + productId);
			storeController.InitiatePurchase(product);
		}
		else
		{
			Debug.Log("BuyConsumable FAIL. Not purchasing product : " + productId);
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("OnInitialized : PASS");
		storeController = controller;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason : " + error);
	}

	/// <summary>
	/// Grants a paid product: ad removal, a key bundle, an item bundle (name and count from the id,
	/// e.g. hammer15) or special skin 1 to 3 (skins 12 to 14).
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		string id = args.purchasedProduct.definition.id;
		Debug.Log("ProcessPurchase : PASS. Product : " + id);

		string name = id.Substring(productPrefix.Length).TrimEnd("0123456789".ToCharArray());
		int count = 0;
		int.TryParse(id.Substring(productPrefix.Length + name.Length), out count);

		if (name == "adblock")
		{
			StartCoroutine(Singleton<FirebaseManager>.Instance.BuyItem(name));
		}
		else if (name == "key")
		{
			StartCoroutine(Singleton<FirebaseManager>.Instance.BuyKey(count));
		}
		else if (name == "undo" || name == "hammer" || name == "magicstick")
		{
			StartCoroutine(Singleton<FirebaseManager>.Instance.ConsumeItemBuy(name, count));
		}
		else if (name == "specialskin")
		{
			StartCoroutine(Singleton<FirebaseManager>.Instance.SkinAchieveRegistor(11 + count));
		}

		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log(string.Format("OnPurchaseFailed : FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.id, failureReason));
	}
}
