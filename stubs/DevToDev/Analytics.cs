// Stand-in for the devtodev analytics SDK (DevToDev.Analytics, DevToDev.CustomEventParams): inert, nothing is sent.
// What the game reports is kept (Analytics.Events, oldest first) and logged; Runner.Reset forgets it.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.StandIn;

namespace DevToDev
{
    /// <summary>The parameters of a custom event, in the order they were added.</summary>
    public class CustomEventParams
    {
        private readonly List<KeyValuePair<string, object>> _params = new List<KeyValuePair<string, object>>();

        public void AddParam(string key, int value)
        {
            _params.Add(new KeyValuePair<string, object>(key, value));
        }

        public void AddParam(string key, long value)
        {
            _params.Add(new KeyValuePair<string, object>(key, value));
        }

        public void AddParam(string key, double value)
        {
            _params.Add(new KeyValuePair<string, object>(key, value));
        }

        public void AddParam(string key, string value)
        {
            _params.Add(new KeyValuePair<string, object>(key, value));
        }

        public override string ToString()
        {
            var parts = new List<string>();
            foreach (KeyValuePair<string, object> p in _params)
                parts.Add(p.Key + "=" + System.Convert.ToString(p.Value, CultureInfo.InvariantCulture));
            return string.Join(", ", parts.ToArray());
        }
    }

    public static class Analytics
    {
        private static readonly List<string> Kept = new List<string>();
        private static string _userId;
        private static bool _hooked;

        /// <summary>What the game reported (custom events, payments, user id), oldest first.</summary>
        public static IList<string> Events
        {
            get { return Kept.AsReadOnly(); }
        }

        public static string UserId
        {
            get { return _userId; }
            // Each assignment, even of the same id or of null, adds an entry to Events; the
            // devtodev SDK passes the id on to its service instead.
            set
            {
                _userId = value;
                Keep("UserId " + value);
            }
        }

        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            Keep("CustomEvent " + eventName + (eventParams == null ? "" : " {" + eventParams + "}"));
        }

        public static void RealPayment(string transactionId, float inAppPrice, string inAppName, string inAppCurrencyISOCode)
        {
            Keep("RealPayment " + transactionId + " " + inAppPrice.ToString(CultureInfo.InvariantCulture) + " " + inAppName + " " + inAppCurrencyISOCode);
        }

        private static void Keep(string what)
        {
            if (!_hooked)
            {
                _hooked = true;
                Runner.Resetting += Forget;
            }
            Kept.Add(what);
            Debug.Log("[DevToDev] " + what);
        }

        private static void Forget()
        {
            Kept.Clear();
            _userId = null;
        }
    }
}
