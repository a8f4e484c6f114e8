// Stand-in for the OUYA console SDK's in-app billing (OuyaSDK). It always answers "unpaid": no
// receipts, and a purchase fails. Only a test may set TestOnly_Paid to have purchases succeed.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class OuyaSDK
{
	public interface IPurchaseListener
	{
		void OuyaPurchaseOnSuccess(Product product);
		void OuyaPurchaseOnFailure(int errorCode, string errorMessage);
		void OuyaPurchaseOnCancel();
	}

	public interface IGetReceiptsListener
	{
		void OuyaGetReceiptsOnSuccess(List<Receipt> receipts);
		void OuyaGetReceiptsOnFailure(int errorCode, string errorMessage);
		void OuyaGetReceiptsOnCancel();
	}

	public class Product { public string identifier; }

	public class Receipt { public string identifier; }

	// Tests only (nothing in the game sets it): purchases succeed and are listed as receipts.
	public static bool TestOnly_Paid;

	static readonly List<IPurchaseListener> purchaseListeners = new List<IPurchaseListener>();
	static readonly List<IGetReceiptsListener> receiptsListeners = new List<IGetReceiptsListener>();
	static readonly List<Receipt> receipts = new List<Receipt>();

	public static void registerPurchaseListener(IPurchaseListener l) { if (!purchaseListeners.Contains(l)) purchaseListeners.Add(l); }
	public static void unregisterPurchaseListener(IPurchaseListener l) { purchaseListeners.Remove(l); }
	public static void registerGetReceiptsListener(IGetReceiptsListener l) { if (!receiptsListeners.Contains(l)) receiptsListeners.Add(l); }
	public static void unregisterGetReceiptsListener(IGetReceiptsListener l) { receiptsListeners.Remove(l); }

	public static bool isIAPInitComplete() { return true; }

	public static void requestReceiptList()
	{
		List<Receipt> list = TestOnly_Paid ? new List<Receipt>(receipts) : new List<Receipt>();
		foreach (IGetReceiptsListener l in receiptsListeners.ToArray()) l.OuyaGetReceiptsOnSuccess(list);
	}

	// The answer comes a second later, as from the console's purchase dialog.
	public static void requestPurchase(string productId)
	{
		Product p = new Product { identifier = productId };
		bool paid = TestOnly_Paid;
		if (paid) receipts.Add(new Receipt { identifier = productId });
		foreach (IPurchaseListener l in purchaseListeners.ToArray())
			if (l is MonoBehaviour) ((MonoBehaviour)l).StartCoroutine(Answer(l, p, paid));
			else Answer(l, p, paid).MoveNext();
	}

	static IEnumerator Answer(IPurchaseListener l, Product p, bool paid)
	{
		if (l is MonoBehaviour) yield return new WaitForSeconds(1f);
		if (paid) l.OuyaPurchaseOnSuccess(p);
		else l.OuyaPurchaseOnFailure(1, "No billing service");
	}
}
