// Stand-in for the devtodev push SDK (DevToDev.PushManager, PushMessage, ActionButton): inert. PushManager keeps
// the handlers and the enabled flag it is given and logs them; no push ever arrives, so no handler is called.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace DevToDev
{
    /// <summary>A push notification as the SDK hands it to PushOpened.</summary>
    public class PushMessage
    {
        public PushMessage(string actionString, IDictionary<string, string> additionalData)
        {
            ActionString = actionString;
            AdditionalData = additionalData ?? new Dictionary<string, string>();
        }

        public string ActionString { get; private set; }

        public IDictionary<string, string> AdditionalData { get; private set; }
    }

    /// <summary>The button of a push notification the user tapped (none here).</summary>
    public class ActionButton
    {
    }

    public static class PushManager
    {
        private static bool _pushNotificationsEnabled;
        private static bool _hooked;

        public static Action<IDictionary<string, string>> PushReceived { get; set; }

        public static Action<PushMessage, ActionButton> PushOpened { get; set; }

        public static Action<string> PushTokenReceived { get; set; }

        public static Action<string> PushTokenFailed { get; set; }

        public static bool PushNotificationsEnabled
        {
            get { return _pushNotificationsEnabled; }
            set
            {
                if (!_hooked)
                {
                    _hooked = true;
                    Runner.Resetting += Forget;
                }
                _pushNotificationsEnabled = value;
                Debug.Log("DevToDev.PushManager (stand-in): push notifications " + (value ? "enabled" : "disabled")
                    + (PushReceived != null || PushOpened != null || PushTokenReceived != null || PushTokenFailed != null ? ", handlers set" : ""));
            }
        }

        private static void Forget()
        {
            _pushNotificationsEnabled = false;
            PushReceived = null;
            PushOpened = null;
            PushTokenReceived = null;
            PushTokenFailed = null;
        }
    }
}
