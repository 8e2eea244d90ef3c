/*
 * Badge for pending heart messages that shows the count when it is positive and hides otherwise.
 * Clicking it opens the lives inbox popup.
 */
using TMPro;
using UnityEngine;

public class UIHeartsNotificationElement : MonoBehaviour
{
    public TMP_Text heartsMessagesTextElement;

    private int MessagesCount;

    public void UpdateElement(int MessagesCount)
    {
        // A count of 3 shows the badge with "3", and 0 or less hides the whole object.
        if (MessagesCount > 0)
        {
            gameObject.SetActive(true);
            heartsMessagesTextElement.text = MessagesCount.ToString();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void OnButtonClick()
    {
        UILivesInboxPopup livesInboxPopup = UIMainController.Instance.GetWindow<UILivesInboxPopup>("LivesInboxPopup");
        livesInboxPopup.OpenPopup();
    }
}
