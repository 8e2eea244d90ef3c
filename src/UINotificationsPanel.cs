/*
 * Keeps the panel's notification badges in step with manager events. The mail badge shows while
 * MailManager holds any mail. The hearts badge shows the count pushed by MessagesManager, and by
 * RequestsManager when not logged in to Facebook. Start sets the first state and subscribes, and
 * OnDestroy removes each subscription.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UINotificationsPanel : MonoBehaviour
{
    public UIAdvancedLayoutGroup advancedLayoutGroup;
    public UIHeartsNotificationElement heartsNotificationElement;
    public UIMailNotificationElement mailNotificationElement;
    public UISaleNotificationContainer saleNotificationContainer;

    void Start()
    {
        // The mail badge is set before subscribing, so it is correct even if no mail event ever
        // fires.
        UpdateMailNotifications();
        if (MonoSingleton<MailManager>.HasInstance)
        {
            MonoSingleton<MailManager>.Instance.OnAddMail += UpdateMailNotifications;
            MonoSingleton<MailManager>.Instance.OnRemoveMail += UpdateMailNotifications;
        }

        SimpleMonoSingleton<MessagesManager>.Instance.UpdateMessagesCount += OnGotRequestsList;
        GameServer.Instance.CheckServer();

        // Without a Facebook login, the hearts badge starts from the local request count and
        // follows new local requests.
        if (!FacebookActions.IsFacebookLoggedIn())
        {
            OnGotRequestsList(MonoSingleton<RequestsManager>.Instance.requests.Count);
            MonoSingleton<RequestsManager>.Instance.OnAddRequest += OnGotRequestsList;
        }
	}

    private void OnDestroy()
    {
        // Each unsubscribe first checks that its manager still exists, and removing the handlers
        // stops the managers from calling into this destroyed panel.
        if (MonoSingleton<MailManager>.HasInstance)
        {
            MonoSingleton<MailManager>.Instance.OnAddMail -= UpdateMailNotifications;
            MonoSingleton<MailManager>.Instance.OnRemoveMail -= UpdateMailNotifications;
        }


        if (SimpleMonoSingleton<MessagesManager>.Instance != null)
        {
            SimpleMonoSingleton<MessagesManager>.Instance.UpdateMessagesCount -= OnGotRequestsList;
        }

        if (MonoSingleton<RequestsManager>.HasInstance)
        {
            MonoSingleton<RequestsManager>.Instance.OnAddRequest -= OnGotRequestsList;
        }
    }

    public void UpdateHeartsNotifications(int count)
    {
        heartsNotificationElement.UpdateElement(count);
    }

    private void UpdateMailNotifications()
    {
        if (!MonoSingleton<MailManager>.HasInstance) return;

        bool hasMails = MonoSingleton<MailManager>.Instance.mails.Count > 0;
        mailNotificationElement.gameObject.SetActive(hasMails);
    }

    protected void OnGotRequestsList(int count)
    {
        UpdateHeartsNotifications(count);
    }
}
