/*
 * Base popup for a special offer. It fills the title and description from the offer's data asset
 * and reports to the special offers system when the window opens or closes. Offers shown together
 * with the bank (DefaultOrNoLives) open the bank popup first. Such an offer closes only when it is
 * a one-time purchase; the parent object is then hidden and the bank's scroll list is
 * re-initialised. Other offers close normally.
 */
using TMPro;
using UnityEngine;

public abstract class UIBaseSpecialOfferPopup : UISimpleWindow 
{
	[SerializeField]
	private TMP_Text _titleTextElement;
	[SerializeField]
	private TMP_Text _descriptionTextElement;

	protected SpecialOffer _specialOffer;
    protected SpecialOfferSO _specialOfferSO;

	public override void OpenWindow()
{
        base.OpenWindow();
        MonoSingleton<GameController>.Instance.SpecialOffers.ReportSpecialOfferWindowStateChange(true);
    }

	public override void CloseWindow()
	{
		// A DefaultOrNoLives offer that is not a one-time purchase stays open, and no close is
		// reported.
		if (_specialOffer.LocationFlags == SpecialOfferLocation.DefaultOrNoLives)
		{
			if (_specialOffer.OneTimePurchase)
			{
				base.CloseWindow();
				transform.parent.gameObject.SetActive(false);
				UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup").scrollRect.Init();	

                MonoSingleton<GameController>.Instance.SpecialOffers.ReportSpecialOfferWindowStateChange(false);
            }
		}
		else
		{
			base.CloseWindow();
            MonoSingleton<GameController>.Instance.SpecialOffers.ReportSpecialOfferWindowStateChange(false);
        }
		
	}

	public virtual void OnBuyButtonClick() 
	{
		// The window closes first, so Use runs after the close report.
		CloseWindow();

		_specialOffer.Use();
	}

	public virtual void OpenWindow(SpecialOffer specialOffer, SpecialOfferSO specialOfferSO) 
	{
		// Must run first, because it assigns _specialOffer, which the location check reads.
		Init(specialOffer, specialOfferSO);

		if (_specialOffer.LocationFlags == SpecialOfferLocation.DefaultOrNoLives)
		{
			UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup").OpenWindow();
		}

		OpenWindow();
	}

	public virtual void UpdateElements() 
	{
		_titleTextElement.text = _specialOfferSO.GetLocalizedTitleText();
		_descriptionTextElement.text = _specialOfferSO.GetLocalizedDescriptionText();
	}

    public virtual void Init(SpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
    {
        _specialOffer = specialOffer;
        _specialOfferSO = specialOfferSO;

        UpdateElements();
    }
}
