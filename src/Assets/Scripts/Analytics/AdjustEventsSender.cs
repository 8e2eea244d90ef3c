/*
 * Marketing milestones reported to Adjust: registration, sign-in counts, retention days, session
 * length, ads, tutorial, level and location progress, Facebook connection and deposits. Each is an
 * event without parameters sent through AnalyticsController. The milestones the install tracker
 * shares take the receiver (TrackerEventSender sends them with TRACKER).
 */
using Assets.Scripts.Analytics.Core;

namespace Assets.Scripts.Analytics
{
    public static class AdjustEventsSender
    {
        /// <summary>
        /// Registration has no receiver parameter, so it always goes to Adjust alone; the retention
        /// and deposit events below work the same way.
        /// </summary>
        public static void Registration()
        {
            Send("registration");
        }

        /// <summary>
        /// The to flag replaces Adjust rather than adding to it. TRACKER sends the event only to
        /// the tracker, and a combined value such as ADJUST | TRACKER would log it for both
        /// systems.
        /// </summary>
        public static void Signin2(AnalytictsType to = AnalytictsType.ADJUST)
        {
            Send("signin_2", to);
        }

        public static void Signin10(AnalytictsType to = AnalytictsType.ADJUST)
        {
            Send("signin_10", to);
        }

        public static void Signin25(AnalytictsType to = AnalytictsType.ADJUST)
        {
            Send("signin_25", to);
        }

        /// <summary>
        /// Retention days are reported only here; TrackerEventSender has no counterpart for them.
        /// </summary>
        public static void D1Retention()
        {
            Send("d1_retention");
        }

        public static void D7Retention()
        {
            Send("d7_retention");
        }

        public static void D30Retention()
        {
            Send("d30_retention");
        }

        public static void TenMinutesSession(AnalytictsType to = AnalytictsType.ADJUST)
        {
            Send("ten_minutes_session", to);
        }

        public static void WatchedAd(AnalytictsType to = AnalytictsType.ADJUST)
        {
            Send("watched_ad", to);
        }

        public static void CompleteTutorial(AnalytictsType to = AnalytictsType.ADJUST)
        {
            Send("complete_tutorial", to);
        }

        public static void ReachedLvl20(AnalytictsType to = AnalytictsType.ADJUST)
        {
            Send("reached_lvl_20", to);
        }

        public static void ReachedLvl40(AnalytictsType to = AnalytictsType.ADJUST)
        {
            Send("reached_lvl_40", to);
        }

        public static void CompletedLocation(AnalytictsType to = AnalytictsType.ADJUST)
        {
            Send("completed_location", to);
        }

        public static void CompletedArea(AnalytictsType to = AnalytictsType.ADJUST)
        {
            Send("completed_area", to);
        }

        public static void FacebookConnect(AnalytictsType to = AnalytictsType.ADJUST)
        {
            Send("facebook_connect", to);
        }

        public static void InitiateCheckout(AnalytictsType to = AnalytictsType.ADJUST)
        {
            Send("initiate_checkout", to);
        }

        /// <summary>
        /// Deposit and FirstDeposit are Adjust-only events without parameters; payment amounts go
        /// through AnalyticsController.RealPayment instead.
        /// </summary>
        public static void Deposit()
        {
            Send("deposit");
        }

        public static void FirstDeposit()
        {
            Send("first_deposit");
        }

        /// <summary>
        /// Each call builds a fresh EventObject with no parameters. With only the ADJUST or TRACKER
        /// flag set, SendEvent just writes a log line such as "[Adjust] registration " (the
        /// trailing space comes from joining an empty parameter list).
        /// </summary>
        private static void Send(string eventName, AnalytictsType to = AnalytictsType.ADJUST)
        {
            AnalyticsController.Instance.SendEvent(new EventObject(eventName, to));
        }
    }
}
