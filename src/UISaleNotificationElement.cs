/*
 * Displays a special offer's notification with an optional percent label and handles taps on its
 * icon.
 */
using TMPro;
using UnityEngine;

public class UISaleNotificationElement : UIObject<SpecialOffer>
{
    [SerializeField] private TMP_Text _percentTextElement;

    protected override void OnOriginSet()
    {
        base.OnOriginSet();
        if (_percentTextElement != null)
        {
            // A percent of zero or below shows an empty label instead of the formatted percent.
            _percentTextElement.text = Origin.Percent <= 0 ? string.Empty : Origin.GetPercentText();
        }
    }

    public void UpdateElement()
    {
    }

    public void OnIconClick()
    {
        MonoSingleton<GameController>.Instance.SpecialOffers.ShowSpecialOffer(Origin);

        // Offers with DefaultOrNoLives also open the bank popup snapped to its first tab; other
        // offers hide this notification after being shown.
        if (Origin.LocationFlags == SpecialOfferLocation.DefaultOrNoLives)
        {
            var bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
            bankPopup.scrollRect.SetCurrentImmediately(0);
            bankPopup.OpenWindow();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
