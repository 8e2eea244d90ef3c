/*
 * Marketing milestones reported to the install tracker: sign-in counts, session length, ads,
 * tutorial, level and location progress, Facebook connection and checkout. Each is an event without
 * parameters sent through AnalyticsController.
 */
using Assets.Scripts.Analytics.Core;

namespace Assets.Scripts.Analytics
{
    public static class TrackerEventSender
    {
        public static void Signin2()
        {
            Send("signin_2");
        }

        public static void Signin10()
        {
            Send("signin_10");
        }

        public static void Signin25()
        {
            Send("signin_25");
        }

        public static void TenMinutesSession()
        {
            Send("ten_minutes_session");
        }

        public static void WatchedAd()
        {
            Send("watched_ad");
        }

        public static void CompleteTutorial()
        {
            Send("complete_tutorial");
        }

        public static void ReachedLvl20()
        {
            Send("reached_lvl_20");
        }

        public static void ReachedLvl40()
        {
            Send("reached_lvl_40");
        }

        public static void CompletedLocation()
        {
            Send("completed_location");
        }

        public static void CompletedArea()
        {
            Send("completed_area");
        }

        public static void FacebookConnect()
        {
            Send("facebook_connect");
        }

        public static void InitiateCheckout()
        {
            Send("initiate_checkout");
        }

        private static void Send(string eventName)
        {
            AnalyticsController.Instance.SendEvent(new EventObject(eventName, AnalytictsType.TRACKER));
        }
    }
}
