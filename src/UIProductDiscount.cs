/*
 * Fills a discount badge from a special offer: the percent shows as "-30%" for a Percent of 30,
 * followed by the offer's localized old and new prices.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIProductDiscount : MonoBehaviour
{
    [SerializeField] private TMP_Text _discountTextElement = null;
    [SerializeField] private TMP_Text _oldPriceTextElement = null;
    [SerializeField] private TMP_Text _newPriceTextElement = null;

    /// <summary>
    /// All three text fields must be assigned in the Inspector before this is called.
    /// </summary>
    public void SetDiscount(SpecialOffer specialOffer)
    {
        _discountTextElement.text = $"-{specialOffer.Percent}%";
        _oldPriceTextElement.text = specialOffer.GetLocalizedOldPriceText();
        _newPriceTextElement.text= specialOffer.GetLocalizedNewPriceText();
    }
}
