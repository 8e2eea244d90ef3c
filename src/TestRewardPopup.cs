/*
 * A MonoBehaviour whose public test methods and close handler have empty bodies.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TestRewardPopup : MonoBehaviour
{
    public void TestAddMail(string mailId)
    {
    }

    public void Test(string mailId)
    {
    }

    private void OnCloseMailPopupWindow(Mail mail, PopupCallbackParameters callbackParameters)
    {
    }
}
