/*
 * Android variant of MobileStorePaymentSystem: it supplies the "android" platform name, the GStore
 * payment method id and the receipt payload. When the receipt cannot be parsed, the error is
 * logged and a null payload is returned.
 */
using UnityEngine;

public class GoogleSStorePaymentSystem : MobileStorePaymentSystem
{
	protected override string GetPayload(string receiptString)
	{
		GoogleReceipt googleReceipt = null;
		try
		{
			googleReceipt = new GoogleReceipt(receiptString);
		}
		catch (System.Exception ex)
		{
			Debug.LogError(
				"TrackIOSPurchase parse receipt error: " + ex);
		}
		var payload = googleReceipt == null ? null : googleReceipt.Payload;
		bool testPurchase = googleReceipt != null && googleReceipt.IsTestPurchase();
		
		return payload;
	}

	protected override string GetPlatformName()
	{
		return "android";
	}

	public override int GetPaymentMethodId()
	{
		return (int) PaymentMethod.GStore;
	}
}
