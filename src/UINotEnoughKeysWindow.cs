/*
 * Tells the player a soft currency is short. The title, description and icon all come from
 * currencyType.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UINotEnoughKeysWindow : UIBaseWindow
{
    public SoftCurrencyType currencyType;
    public TMP_Text title;
    public TMP_Text description;
    public Image icon;
    UIGameWindow gameUI;

    public override void OpenWindow()
    {
        base.OpenWindow();

        gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        // Localization keys are built from the enum name, e.g. Stars gives
        // "NotEnoughKeysWindow.Title.Stars" in the "Common" table.
        title.text = Language.Get(string.Format("NotEnoughKeysWindow.Title.{0}", currencyType.ToString()), "Common");
        description.text = Language.Get(string.Format("NotEnoughKeysWindow.Description.{0}", currencyType.ToString()), "Common");
        // The icon is copied from the matching item in GameUI's currency controller, so GameUI
        // must exist when this opens.
        icon.sprite = gameUI.currencyController.GetCurrencyItem(currencyType).GetIcon().sprite;
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }

    public void ButtonContinueAction()
    {
        base.CloseWindow();
        switch (currencyType)
        {
            case SoftCurrencyType.Stars:
                break;
            case SoftCurrencyType.Materials:
                break;
            case SoftCurrencyType.Food:
                break;
        }
    }

    public void ButtonCloseAction()
    {
        // Switches GameUI back to its default panel. This window is not closed here.
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ShowDefaultPanel();
    }
}
