/*
 * Shows a mail reward's UI text, hiding the text object when the reward has no text.
 */
using TMPro;
using UnityEngine;

public class UIRewardItem : MonoBehaviour {
    public TMP_Text textElement;

    public void SetReward(MailRewardBase reward) {
        string uiText = reward.GetUIText();
        if (!string.IsNullOrEmpty(uiText)) {
            textElement.gameObject.SetActive(true);
            textElement.text = uiText;
        }
        else {
            textElement.gameObject.SetActive(false);
        }
    }
}
