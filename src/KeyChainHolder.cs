/*
 * Stores one password string in PlayerPrefs under a fixed key; reading an unset key returns an
 * empty string.
 */
using UnityEngine;

public class KeyChainHolder 
{
	private static readonly string KEY_CHAIN = "KEY_CHAIN";
	
	public static string GetPassword()
	{
		return PlayerPrefs.GetString(KEY_CHAIN, "");
	}
	
	public static void SetPassword(string password)
	{
		PlayerPrefs.SetString(KEY_CHAIN, password);
	}
}
