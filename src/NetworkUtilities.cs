/*
 * Network checks. CheckInternetConnection answers through the callback: true when the device
 * reports a carrier or local-area network, false when the internet is not reachable.
 */
using System;
using UnityEngine;

public static class NetworkUtilities
{
	public static void CheckInternetConnection(Action<bool> callback)
	{
		bool isReachable = Application.internetReachability != NetworkReachability.NotReachable;
		if (callback != null)
		{
			callback(isReachable);
		}
	}
}
