/*
 * Popup announcing a soft-currency reward. On open it looks up the currency's item in the game UI
 * and copies that icon to every image. It then fills the localized texts keyed by currency type
 * and scales the listed transforms in one after another.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class UIReceiveCurrencyPopup : UIBaseWindow {

    UIGameWindow gameUI;
    UICurrencyItem currencyItem;
    Tween tween;

    public SoftCurrencyType currencyType;
    public Image[] currencyIcons;
    public TMP_Text[] currencyReceiveTexts, currencyCompleteTasksTexts;
    public RectTransform[] toTween;

    public float duration = 0.5f;

    #region Window
    public override void OpenWindow() {
        base.OpenWindow();
        gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        currencyItem = gameUI.currencyController.GetCurrencyItem(currencyType);

        // This overwrites the inspector value so the whole sequence lasts about one second. With 4
        // items, each takes 0.25 s and starts 0.25 s after the previous one.
        duration = 1f / toTween.Length;

        SetCurrencyIcons();
        SetTexts(currencyReceiveTexts, "ReceiveCurrencyPopup.Receive.{0}");
        SetTexts(currencyCompleteTasksTexts, "ReceiveCurrencyPopup.CompleteTasks.{0}");
        SetTween();
    }

    void SetCurrencyIcons() {
        foreach(Image currencyIcon in currencyIcons) {
            currencyIcon.sprite = currencyItem.GetIcon().sprite;
        }
    }

    void SetTexts(TMP_Text[] texts, string key) {
        foreach(TMP_Text currencyTask in texts) {
            currencyTask.text = Language.Get(string.Format(key, currencyType.ToString()), "Common");
        }
    }
    #endregion

    #region Animation
    public void SetTween() {
        ResetTween();
        for(int i = 0, cnt = toTween.Length; i < cnt; i++) {
            RectTransform item = toTween[i];
            // Each tween is delayed by duration times its index, so they play in sequence; the
            // field keeps only the last tween created.
            tween = item.DOScale(1, duration).SetDelay(duration * i);
            tween.Play();
        }
    }

    void ResetTween() {
        for(int i = 0, cnt = toTween.Length; i < cnt; i++) {
            // Every item starts at zero scale, with z kept at 1, before tweening back to 1.
            toTween[i].localScale = new Vector3(0, 0, 1);
        }

        tween.Kill(false);
    }
    #endregion

    // <INTERFACE EVENTS>
    public void OnContinueButtonClick() {
    }
    // </INTERFACE EVENTS>
}
