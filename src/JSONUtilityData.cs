/*
 * Serializable base whose ToString returns the object as JsonUtility JSON.
 */
using System;
using UnityEngine;

[Serializable]
public class JSONUtilityData
{
	public override string ToString()
	{
		return JsonUtility.ToJson(this);
	}
}
