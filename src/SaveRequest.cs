/*
 * Body of a state.save request; previous holds the last known save date.
 */
using System;

[Serializable]
public class SaveRequest : JSONUtilityData
{
	public SaveUserData state;
	public string lang;
	public long previous;
}
