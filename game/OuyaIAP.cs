/*
 * Tracks whether the full game is unlocked, keeping it in the static unlocked flag and persisting
 * it as the value 1 in PlayerPrefs. GetPurchaseInfo trusts a stored 1. Otherwise it creates one
 * component on a new GameObject, which registers itself as purchase and receipt listener, waits
 * for the SDK's IAP initialisation, then requests receipts. A matching receipt, or a successful
 * purchase started by BuyFullGame, sets both the flag and the pref. Listeners are unregistered in
 * OnDestroy.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class OuyaIAP : MonoBehaviour, OuyaSDK.IPurchaseListener, OuyaSDK.IGetReceiptsListener
{
	//	Used to specify the product that we are purchasing
	private static string ProductIdentifier_FullGame = "FullGame";

	//	Used to persist the fact that the player has paid for the full game
	private static string FullGameEnabled_PrefsIdentifier = "ParticlesEnabled";
	//	Whether the full game has been unlocked
	private static bool unlocked;

	/// <summary>
	/// Set by GetPurchaseInfo to the component it creates. While it is non-null, later calls start
	/// no second receipt query.
	/// </summary>
	private static OuyaIAP instance;
	private List<OuyaSDK.Product> m_products = new List<OuyaSDK.Product>();
	private List<OuyaSDK.Receipt> m_receipts = new List<OuyaSDK.Receipt>();

	private void Awake()
	{
		OuyaSDK.registerPurchaseListener(this);
		OuyaSDK.registerGetReceiptsListener(this);
	}

	private void OnDestroy()
	{
		OuyaSDK.unregisterPurchaseListener(this);
		OuyaSDK.unregisterGetReceiptsListener(this);
	}

	#region IPurchaseListener Implementation
	
	public void OuyaPurchaseOnSuccess(OuyaSDK.Product product)
	{
		Debug.Log("OuyaPurchaseOnSuccess");
		// Unlocks on any successful purchase callback, without inspecting the product it carries.
		UnlockFullGame();
	}

	public void OuyaPurchaseOnFailure(int errorCode, string errorMessage)
	{
		Debug.Log("OuyaPurchaseOnFailure");
		Debug.LogError(string.Format("OuyaPurchaseOnFailure: error={0} errorMessage={1}", errorCode, errorMessage));
	}

	public void OuyaPurchaseOnCancel()
	{
		Debug.Log("OuyaPurchaseOnCancel");
		Debug.LogError(string.Format("OuyaPurchaseOnCancel:"));
	}

	#endregion

	#region IGetReceiptsListener Implementation

	public void OuyaGetReceiptsOnSuccess(List<OuyaSDK.Receipt> receipts)
	{
		foreach (OuyaSDK.Receipt r in receipts)
		{
			// Only a receipt whose identifier equals the full-game product persists the unlock;
			// other receipts are only stored.
			if (r.identifier == ProductIdentifier_FullGame)
			{
				PlayerPrefs.SetInt(FullGameEnabled_PrefsIdentifier, 1);
				unlocked = true;
			}
		}
		// Replaces the stored list with this response rather than appending to it.
		m_receipts.Clear();
		foreach (OuyaSDK.Receipt r in receipts)
		{
			m_receipts.Add(r);
		}
		Debug.Log("OuyaGetReceiptsOnSuccess");
	}

	public void OuyaGetReceiptsOnFailure(int errorCode, string errorMessage)
	{
		Debug.Log("OuyaGetReceiptsOnFailure");
		Debug.LogError(string.Format("OuyaGetReceiptsOnFailure: error={0} errorMessage={1}", errorCode, errorMessage));
	}

	public void OuyaGetReceiptsOnCancel()
	{
		Debug.Log("OuyaGetReceiptsOnCancel");
		Debug.LogError(string.Format("OuyaGetReceiptsOnCancel:"));
	}

	#endregion

	#region Helper functions

	public static void UnlockFullGame()
	{
		PlayerPrefs.SetInt(FullGameEnabled_PrefsIdentifier, 1);
		unlocked = true;
	}

	public static void GetPurchaseInfo()
	{
		// A stored 1 skips the SDK query entirely. A missing key reads as the default 0, so the
		// receipt check continues.
		var gameBought = PlayerPrefs.GetInt(FullGameEnabled_PrefsIdentifier, 0) == 1;
		if (gameBought)
		{
			unlocked = true;
			return;
		}
		if (instance == null)
		{
			// AddComponent runs Awake at once, so the listeners are registered before the
			// coroutine requests receipts.
			GameObject go = new GameObject();
			instance = go.AddComponent<OuyaIAP>();
			instance.StartCoroutine(instance.FindOutIfPurchased());
		}
	}

	private IEnumerator FindOutIfPurchased()
	{
		Debug.Log("FindOutIfPurchased");
		// Polls every 0.2 seconds, with no limit, until the SDK reports IAP init complete. The
		// receipt request is then issued once.
		while (!OuyaSDK.isIAPInitComplete())
		{
			Debug.Log("FindOutIfPurchased - while");
			yield return new WaitForSeconds(0.2f);
		}
		Debug.Log("requestReceiptList");
		OuyaSDK.requestReceiptList();
	}

	public static bool FullGameUnlocked()
	{
		// Reflects in-memory state only, so it stays false until GetPurchaseInfo, a receipt or a
		// purchase sets it.
		return unlocked;
	}

	/// <summary>
	/// Calls the OUYA IAP process to buy the full game
	/// </summary>
	public static void BuyFullGame()
	{
		OuyaSDK.requestPurchase(ProductIdentifier_FullGame);
	}

	#endregion
}
