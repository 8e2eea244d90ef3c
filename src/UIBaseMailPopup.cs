/*
 * Shows one mail: its image, localised title, numbered body lines, button text and an optional
 * coin cost, all read from the Mail and the "Mails" localisation section. OpenMailPopup fills the
 * view through the virtual SetMail before opening, so subclasses can extend the filling. Closing
 * reports Accepted to the stored callback and clears the mail.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBaseMailPopup : UIPopupWindow
{
    public Image mailImage;

    public TMP_Text titleTextElement;
    public TMP_Text[] textElements;
    public TMP_Text buttonTextElement;

    public GameObject goCost;
    public TMP_Text costTextElement;

    protected Mail _mail;

    public override void CloseWindow()
    {
        _mail = null;

        // The callback fires and is cleared before the base close, so it runs at most once per
        // opening and reports Accepted however the window was closed.
        if (_callback != null)
        {
            _callback(new PopupCallbackParameters
            {
                CallbackType = PopupCallbackType.Accepted
            });

            _callback = null;
        }

        base.CloseWindow();
    }

    public void OpenMailPopup(Mail mail, System.Action<PopupCallbackParameters> callback)
    {
        SetMail(mail);

        OpenPopup(callback);
    }

    protected virtual void SetMail(Mail mail)
    {
        _mail = mail;

        if (mailImage != null)
        {
            mailImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "MailSprites", _mail.UISpriteName, "png", false);
        }

        if (titleTextElement != null)
        {
            titleTextElement.text = Language.Get(_mail.TitleTextKey, "Mails");
        }

        for (var i = 0; i < textElements.Length; i++)
        {
            // Body keys are the mail key plus a dot and the element index. For example, three
            // elements for key "Welcome" look up "Welcome.0" to "Welcome.2", and any missing key
            // blanks its element.
            var textKey = string.Format("{0}.{1}", _mail.MailTextKey, i);
            if (Language.Has(textKey, "Mails"))
            {
                var currentMailText = Language.Get(textKey, "Mails");
                textElements[i].text = TextUtils.ReplaceDialogueTextByUserInput(currentMailText);
            }
            else
            {
                textElements[i].text = string.Empty;
            }
        }

        if (buttonTextElement != null)
        {
            buttonTextElement.text = Language.Get(_mail.ButtonTextKey, "Mails");
        }

        if (goCost != null)
        {
            // Only the first coins reward drives the cost display. If there is none, both the cost
            // block and its text are hidden.
            var reward = _mail.Rewards.FirstOrDefault(x => x is CoinsMailReward) as CoinsMailReward;
            if (reward != null)
            {
                goCost.SetActive(true);
                costTextElement.gameObject.SetActive(true);
                costTextElement.text = reward.Coins.ToString();
            }
            else
            {
                goCost.SetActive(false);
                costTextElement.gameObject.SetActive(false);
            }
        }
    }
}
