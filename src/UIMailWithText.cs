/*
 * Text-only mail: SetKey loads the body from the Phrases table, and the action button only closes
 * the window.
 */
using TMPro;

public class UIMailWithText : UIMailObject
{
    public TMP_Text title;
    public TMP_Text context;

    public void SetKey(string key)
    {
        context.text = Language.Get(key, "Phrases");
    }

    public override void OnActionButtonClick()
    {
        CloseWindow();
    }
}
