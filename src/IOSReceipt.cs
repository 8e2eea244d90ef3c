/*
 * Parses a receipt string in the same nested layout as GoogleReceipt: an outer object, a Payload
 * parsed for json and signature, and json parsed again for orderId. The TransactionID is only
 * logged; it is not kept as a property.
 */
using SimpleJSON;

public class IOSReceipt
{
	public IOSReceipt(string receiptString)
	{
		var receiptJson = JSONNode.Parse(receiptString);

		var store = receiptJson["Store"];

		UnityEngine.Debug.Log("Store: "+store);

		string transactionId = receiptJson["TransactionID"];

		UnityEngine.Debug.Log("TransactionID: "+transactionId);

		Payload = receiptJson["Payload"];

		UnityEngine.Debug.Log("Payload: "+Payload);

		var payloadJson = JSONNode.Parse(Payload);

		JSON = payloadJson["json"];

		UnityEngine.Debug.Log("JSON: "+JSON);

		Signature = payloadJson["signature"];

		UnityEngine.Debug.Log("Signature: "+Signature);

		var jsonJson = JSONNode.Parse(payloadJson["json"]);

		OrderId = jsonJson["orderId"];

		UnityEngine.Debug.Log("OrderId: "+OrderId);
	}

	public string Payload { get; private set; }
	public string JSON { get; private set; }
	public string Signature { get; private set; }
	public string OrderId { get; private set; }

	/// <summary>
	/// As in GoogleReceipt, an empty or missing orderId marks a test purchase.
	/// </summary>
	public bool IsTestPurchase()
	{
		return string.IsNullOrEmpty(OrderId);
	}
}
