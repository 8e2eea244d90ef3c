/*
 * Window with two animated figures, one happy and one sad. ShowAlice and HideAlice pick one by the
 * flag and play its default show or hide animation, leaving the other untouched.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class UIMatch3AliceWindow : UIBaseWindow
{
    public UITweenMoveAnimation HappyAliceTrans;
    public UITweenMoveAnimation SadAliceTrans;

    public void ShowAlice(bool happy)
    {
        if (happy)
        {
            HappyAliceTrans.ShowElement(UIAnimationMode.Default);
        }
        else
        {
            SadAliceTrans.ShowElement(UIAnimationMode.Default);
        }
    }

    public void HideAlice(bool happy)
    {
        if (happy)
        {
            HappyAliceTrans.HideElement(UIAnimationMode.Default);
        }
        else
        {
            SadAliceTrans.HideElement(UIAnimationMode.Default);
        }
    }
}
