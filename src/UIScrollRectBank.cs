/*
 * Pager for the bank popup that refreshes the popup's tabs every time pages are recounted.
 */
using UnityEngine;

public class UIScrollRectBank :UIScrollRect
{
    public UIBankPopup bank;

    public override void Init()
    {
        base.Init();
        bank.UpdateTabs();
    }

    [ContextMenu("Test")]
    public void Test()
    {
        Start();
    }
}
