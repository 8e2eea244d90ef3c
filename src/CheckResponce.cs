/*
 * Mirrors the JSON body of a state.check reply so it can be read with JsonUtility, with counts, a
 * forced-log flag and payment records.
 */
using System;

[Serializable]
public class CheckResponce : BaseServerResponce
{
	[Serializable]
	public class PaymentsData
	{
		[Serializable]
		public class PaymentItem
		{
			public string product;
			public string quantity;
		}

		public string status;
		public string id;
		public bool isNewPayment;
		public int test;
		public PaymentItem[] items;
	}

	[Serializable]
	public class CheckData
	{
		public int requests;
		public int gifts;
		public bool isForcedToGetLogs;
		public PaymentsData[] payments;
	}

	public CheckData data;
}
