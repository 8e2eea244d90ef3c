/*
 * Mirrors the track.deposit reply: transaction id, in-app items and a test flag.
 */
using System;

public class ValidationResponse : BaseServerResponce
{
	[Serializable]
	public class ValidationData
	{
		[Serializable]
		public class ValidationInApp
		{
			public string product_id;
			public string transaction_id;
		}

		public string id;
		public ValidationInApp[] inApp;
		public bool test;
	}

	public ValidationData data;
}
