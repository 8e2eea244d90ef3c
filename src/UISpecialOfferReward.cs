/*
 * The base reward label writes "x" followed by the amount. The lives reward instead treats the
 * amount as seconds and writes a localized minutes-only or hours-only timer.
 */
using UnityEngine;
using TMPro;
using System;

public class UISpecialOfferLivesReward : UISpecialOfferReward
{
    public override void SetAmount(int amount)
    {
        UpdateTimerText(amount);
    }

    private void UpdateTimerText(int amount)
    {
        // Negative amounts leave the text unchanged.
        if (amount >= 0)
        {
            TimeSpan timeSpan = new TimeSpan(0, 0, amount);
            // 2700 seconds is 0 whole hours, so it shows 45 minutes. 5400 seconds shows 1 hour,
            // because the leftover minutes are dropped.
            if ((int)timeSpan.TotalHours == 0)
            {
                string textFormat = Language.Get("TimerFormat.OnlyMinutes", "Common");
                _rewardTextElement.text = string.Format(textFormat, timeSpan.Minutes);
            }
            else
            {
                string textFormat = Language.Get("TimerFormat.OnlyHours", "Common");
                _rewardTextElement.text = string.Format(textFormat, (int)timeSpan.TotalHours);
            }
        }
    }
}

public class UISpecialOfferReward : MonoBehaviour
{
    [SerializeField]
    protected TMP_Text _rewardTextElement;

    public virtual void SetAmount(int amount)
    {
        _rewardTextElement.text = "x" + amount;
    }
}
