/*
 * Special-offer popup that, after the base elements update, also shows the amount of the offer's
 * coins reward.
 */
using UnityEngine;

using TMPro;

public class UICoinsPackSpecialOffer : UISpecialOfferPopup
{
    [SerializeField] private TMP_Text _coinsTextElement;

    public override void UpdateElements()
    {
        base.UpdateElements();

        var coinsReward = _specialOffer.RewardsList.GetCoinsReward();
        _coinsTextElement.text = coinsReward.GetAmount().ToString();
    }
}
