/*
 * On OUYA only, drives the full-game purchase. Execute starts a purchase unless the game is
 * already unlocked, and success unlocks it. Failure, cancellation or a store that has not finished
 * initialising return to the main menu.
 */
using UnityEngine;

[System.Serializable]
public class Level3_Ouya_PurchaseFullGame : AbstractExternalEvent, OuyaSDK.IPurchaseListener {
	
	[DoNotSerialize]
	public GUIController guiController;
	
	/// <summary>
	/// Registers for purchase callbacks and asks for current purchase info at load, only on OUYA.
	/// </summary>
	public virtual void Awake() {
		if (MySettings.targetPlatform != TargetPlatform.OUYA) {
			return;
		}
		
		OuyaSDK.registerPurchaseListener(this);
		
		OuyaIAP.GetPurchaseInfo();
	}
	
	/// <summary>
	/// Unregisters on every platform, including those where Awake never registered.
	/// </summary>
	public virtual void OnDestroy() {
		OuyaSDK.unregisterPurchaseListener(this);
	}
	
	public virtual void OuyaPurchaseOnSuccess (OuyaSDK.Product product) {
		OuyaIAP.UnlockFullGame();
	}
	
	public virtual void OuyaPurchaseOnFailure (int errorCode, string errorMessage) {
		guiController.LoadMainMenu();
	}
	
	public virtual void OuyaPurchaseOnCancel () {
		guiController.LoadMainMenu();
	}
	
	//this will function also as start
	public override void Execute() {
		if (MySettings.targetPlatform != TargetPlatform.OUYA) {
			return;
		}
		
		if (OuyaIAP.FullGameUnlocked())
			return;
		
		if (OuyaSDK.isIAPInitComplete() == false) {
			guiController.LoadMainMenu();
		} else {
			OuyaIAP.BuyFullGame();
		}
	}
}
