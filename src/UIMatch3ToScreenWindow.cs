/*
 * Fills the level results window with a title and three coin bonus amounts. Init must be called on
 * each show, and it first activates every item: a zero amount then deactivates that item, while every item
 * still gets the coin type and its number as text.
 */
using UnityEngine;
using TMPro;

public class UIMatch3ToScreenWindow : UIBaseWindow
{
    [HideInInspector]
    public string text;
    [HideInInspector]
    public float levelBonusCount; 
    [HideInInspector]
    public float moveBonusCount;
    [HideInInspector]
    public float timerBonusCount;

    public TMP_Text titleText;
	public UICurrencyItem levelBonus;
    public UICurrencyItem moveBonus;
    public UICurrencyItem timerBonus;

    /// <summary>
    /// The defaults let a caller pass only the title, which leaves all three amounts at zero and
    /// hides all three items. The values are also kept in the public fields.
    /// </summary>
    public void Init(string text = "", float levelBonusCount = 0, float moveBonusCount = 0, float timerBonusCount = 0)
    {
        this.text = text;
        this.levelBonusCount = levelBonusCount;
        this.moveBonusCount = moveBonusCount;
        this.timerBonusCount = timerBonusCount;

        titleText.text = text;

        // The check is exact equality on the float. A bonus of 0.5 stays visible and shows "0.5".
        levelBonus.gameObject.SetActive(true);
        if (levelBonusCount == 0)
        {
            levelBonus.gameObject.SetActive(false);
        }

        levelBonus.SetType(SoftCurrencyType.Coins);
        levelBonus.SetText(levelBonusCount.ToString());

        moveBonus.gameObject.SetActive(true);
        if (moveBonusCount == 0)
        {
            moveBonus.gameObject.SetActive(false);
        }

        moveBonus.SetType(SoftCurrencyType.Coins);
        moveBonus.SetText(moveBonusCount.ToString());

        timerBonus.gameObject.SetActive(true);
        if (timerBonusCount == 0)
        {
            timerBonus.gameObject.SetActive(false);
        }

        timerBonus.SetType(SoftCurrencyType.Coins);
        timerBonus.SetText(timerBonusCount.ToString());
    }
}
