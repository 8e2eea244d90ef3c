/*
 * Mail badge whose button opens the mail popup for the first queued mail key and then removes that
 * key from MailManager.
 */
using Mails;
using UnityEngine;

public class UIMailNotificationElement : MonoBehaviour
{
    UIMailPopup mailPopup;

    public UIMailPopup MailPopup
    {
        get
        {
            // Unity's null check also fetches the popup again if the cached one was destroyed.
            if (!mailPopup)
            {
                mailPopup = UIMainController.Instance.GetWindow<UIMailPopup>("MailPopup");
            }
            return mailPopup;   
        }
    }

    public void OnGetMailButton()
    {
        string key = MonoSingleton<MailManager>.Instance.mails[0];
        MailInfo info1 = ResourceManager.GetAllMails().GetMail(key);

        // The popup gets the mail system's ReceiveAllRewards action for that key and is opened
        // before the key is removed.
        MailPopup.SetModel(key, MonoSingleton<GameController>.Instance.MailSystem.GetMailById(key).ReceiveAllRewards);
        MailPopup.OpenWindow();
        MonoSingleton<MailManager>.Instance.RemoveMail(key);
    }
}
