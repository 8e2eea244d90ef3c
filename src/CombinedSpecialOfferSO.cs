/*
 * Extends the special offer asset with the name of a mini pack element prefab.
 * GetMiniPackElementPrefab loads that prefab from the "uibundle" bundle and returns its
 * UISpecialOfferElement component.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CombinedSpecialOfferSO", menuName = "Packs/Combined Special Offer SO", order = 1)]
public class CombinedSpecialOfferSO : SpecialOfferSO
{
	public string miniPackElementName;

	public UISpecialOfferElement GetMiniPackElementPrefab()
	{
		return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle",
			miniPackElementName, true).GetComponent<UISpecialOfferElement>();
	}
}
