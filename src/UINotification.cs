/*
 * Badge component. Start hides the badge, registers it with the notification controller and asks
 * for a refresh. OnEnable asks for a refresh again once that controller exists, and the controller
 * then calls Activate or Disable.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.Scripts.Analytics;

public class UINotification : MonoBehaviour {

    public GameObject notifier;
    public UINotificationNames.Names notificationName;
    public TextMeshProUGUI number;

    public string specialID = string.Empty;

    void OnEnable() {
        if(GameController.Instance.UINotificationController == null) return;

        GameController.Instance.UINotificationController.UpdateNotifications();
    }

    void Start() {
        Disable();
        GameController.Instance.UINotificationController.AddNotificationObject(this);
        GameController.Instance.UINotificationController.UpdateNotifications();
    }

    public void Activate(int value = 1) {
        if(notifier) notifier.SetActive(true);
        
        // A count of exactly 1 shows "!" instead of a digit, while 3 shows "3".
        if(value == 1) 
            number.text = "!";
        else
            number.text = value.ToString();
        
    }

    public void Disable() {
        if(notifier) notifier.SetActive(false);
    }
}
