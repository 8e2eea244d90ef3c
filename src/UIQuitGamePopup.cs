/*
 * Quit confirmation popup whose action exits the application.
 */
using UnityEngine;

public class UIQuitGamePopup : UIPopupWindow
{

    public void EndGameAction()
    {
        Application.Quit();
    }

}
