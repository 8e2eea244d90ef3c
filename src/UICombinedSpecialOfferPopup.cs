/*
 * Special offer popup that also shows one child element for each mini pack of a combined offer,
 * placed at the matching slot of _childOffersPlacement. The child elements are rebuilt from
 * scratch on Init and again after opening, and the previous ones are destroyed first.
 */
using UnityEngine;

public class UICombinedSpecialOfferPopup : UIBaseSpecialOfferPopup
{
	[SerializeField]
	private UIElementPlacement _childOffersPlacement;

	private UISpecialOfferElement[] _elements = new UISpecialOfferElement[0];

    public override void Init(SpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
    {
        base.Init(specialOffer, specialOfferSO);

		UpdateChildElements();
	}

    public override void OpenWindow(SpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
	{
		base.OpenWindow(specialOffer, specialOfferSO);

		UpdateChildElements();
	}

	public void UpdateChildElements()
	{
		if (_childOffersPlacement != null)
		{
			for (int i = 0; i < _elements.Length; i++)
			{
				// DestroyImmediate removes the old elements at once, before their replacements are
				// created in the same frame.
				DestroyImmediate(_elements[i].gameObject);
			}

			// These as-casts give null for an offer or asset that is not of the combined type.
			CombinedSpecialOffer combinedOffer = _specialOffer as CombinedSpecialOffer;

			CombinedSpecialOfferSO combinedSO = _specialOfferSO as CombinedSpecialOfferSO;
			
			int count = combinedOffer.miniPacks.Length;

			_elements = new UISpecialOfferElement[count];

			for (int i = 0; i < _elements.Length; i++)
			{
				var miniPack = combinedOffer.miniPacks[i];
				var prefab = combinedSO.GetMiniPackElementPrefab().gameObject;

				// Element i goes into slot i, so the placement needs at least as many positions as
				// there are mini packs.
				_elements[i] = Instantiate(prefab, _childOffersPlacement.positions[i], false).GetComponent<UISpecialOfferElement>();

				AssetReferenceUtils.LoadAssets(_elements[i].gameObject);

				_elements[i].SetParentPopup(this);

				UpdateElement(_elements[i], combinedOffer.miniPacks[i]);
			}
		}
    }

    private void UpdateElement(UISpecialOfferElement element, SpecialOfferMiniPack mp)
    {
        element.SetMiniPack(_specialOffer, mp);
    }
}
