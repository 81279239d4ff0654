using UnityEngine;

/// <summary>
/// The store manager. It sits in LoadingScene and persists.
/// </summary>
public class PurchaseManager : Singleton<PurchaseManager>
{
	protected PurchaseManager() { }

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void BuyConsumable(string productId)
	{
	}
}
