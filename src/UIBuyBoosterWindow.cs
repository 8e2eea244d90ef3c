/*
 * Purchase popup for a number of one booster type. SetData shows that booster's prefab and resets
 * the count to 1. Plus and minus change it by one within 1 to 500, and each change rewrites the
 * count and the total coin price. Buy closes with Accepted and the count as CustomData; close
 * sends Denied.
 */
using TMPro;
using UnityEngine;

public class UIBuyBoosterWindow : UIPopupWindow
{
    public RectTransform BoosterContainer;
    public TMP_Text CoinsCount;
    public TMP_Text boosterCount;

    private const int BoosterCountMax = 500;
    private const int BoosterCountMin = 1;
    private const int StepBuy = 1;
    private RectTransform _booster;
    private BoosterType _currBooster = BoosterType.NONE;

    private int _busterCount = 1;

    /// <summary>
    /// Getter and setter both clamp, so the count stays within 1 to 500; the setter also refreshes
    /// the labels.
    /// </summary>
    private int BusterCount
    {
        get
        {
            _busterCount = Mathf.Clamp(_busterCount, BoosterCountMin, BoosterCountMax);
            return _busterCount;
        }
        set
        {
            _busterCount = Mathf.Clamp(value, BoosterCountMin, BoosterCountMax);
            UpdateBuyBoosterWindow();
        }
    }

    public UIPopupWindow SetData(BoosterType boosterType, int coins)
    {
        _currBooster = boosterType;
        // The previous preview is destroyed so only one booster shows.
        if (_booster)
        {
            Destroy(_booster.gameObject);
        }

        _booster =
            Instantiate(ResourceManager.GetResource<RectTransform>(
                "UI/Match3/Boosters/" + boosterType.ToString()));
        _booster.SetParent(BoosterContainer, false);

        // Set after _currBooster so the refresh has a type; it also resets a count left from an
        // earlier opening.
        BusterCount = BoosterCountMin;

        return this;
    }

    public void ButtonPlus()
    {
        // At 500 the clamp keeps 500, and the labels are still refreshed.
        BusterCount += StepBuy;
    }

    public void ButtonMinus()
    {
        BusterCount -= StepBuy;
    }

    public void ButtonBuyAction()
    {
        CloseWindow(new PopupCallbackParameters {CallbackType = PopupCallbackType.Accepted, CustomData = BusterCount});
    }

    public void ButtonCloseAction()
    {
        CloseWindow(new PopupCallbackParameters {CallbackType = PopupCallbackType.Denied});
    }

    private void UpdateBuyBoosterWindow()
    {
        // Before any SetData the type is NONE, so no price is looked up.
        if (_currBooster == BoosterType.NONE)
        {
            return;
        }

        if (boosterCount != null)
        {
            boosterCount.text = BusterCount.ToString();
        }
        // Total is count times unit price: 3 at 50 coins each shows 150.
        CoinsCount.text = (BusterCount * MonoSingleton<GameController>.Instance.BoostersSettings.GetBoosterPrice(_currBooster)).ToString();
    }
}
