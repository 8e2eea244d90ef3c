/*
 * Connects the devtodev PushManager to the game. When GameController.PushEnabled is set, InitPush
 * installs handlers that log incoming and opened pushes and forward a received push token to the
 * analytics controller. PushNotificationsEnabled is always set to the current flag, so with pushes
 * disabled no handlers are installed but the manager is still told that pushes are off.
 */
using System.Collections.Generic;
using DevToDev;
using UnityEngine;

namespace Assets.Scripts.PushNotification
{
    public class PushNotificationController : MonoSingleton<PushNotificationController>
    {
        public PushNotificationController()
        {
        }

        public void InitPush()
        {
            if (GameController.PushEnabled)
            {
                PushManager.PushReceived = PushReceived;
                PushManager.PushOpened = PushOpened;
                PushManager.PushTokenReceived = PushTokenReceived;
                PushManager.PushTokenFailed = PushTokenFailed;
            }

            PushManager.PushNotificationsEnabled = GameController.PushEnabled;
        }

        void PushReceived(IDictionary<string, string> pushAdditionalData)
        {
            Debug.Log("<==Push Received ==>");

            // Logs each key and value; nothing else reads the data.
            foreach (var value in pushAdditionalData)
            {
                Debug.Log("Key: " + value.Key + " Value: " + value.Value);
            }
        }

        void PushOpened(PushMessage pushMessage, ActionButton actionButton)
        {
            Debug.Log("<==Push Opened ==>");
            Debug.Log(pushMessage.ActionString);

            foreach (var value in pushMessage.AdditionalData)
            {
                Debug.Log("Key: " + value.Key + " Value: " + value.Value);
            }
        }

        void PushTokenReceived(string pushToken)
        {
            Debug.Log("<==Push Token Received ==>");

            // Only this success path reaches analytics; a token failure is only logged.
            Analytics.Core.AnalyticsController.Instance.SetPushToken(pushToken);
        }

        void PushTokenFailed(string error)
        {
            Debug.Log("<==Push Token Received Error ==>");

            Debug.Log(error);
        }
    }
}
