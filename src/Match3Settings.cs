/*
 * Holds a list of additional Match3 data entries as a creatable asset.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Match3Settings")]
public class Match3Settings : ScriptableObject
{
	public List<AdditionalMatch3Data> match3List = new List<AdditionalMatch3Data>();
}
