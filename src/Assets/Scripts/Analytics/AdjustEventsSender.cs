/*
 * Marketing milestones reported to Adjust: registration, sign-in counts, retention days, session
 * length, ads, tutorial, level and location progress, Facebook connection and deposits. Each is an
 * event without parameters sent through AnalyticsController.
 */
using Assets.Scripts.Analytics.Core;

namespace Assets.Scripts.Analytics
{
    public static class AdjustEventsSender
    {
        public static void Registration()
        {
            Send("registration");
        }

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

        public static void Deposit()
        {
            Send("deposit");
        }

        public static void FirstDeposit()
        {
            Send("first_deposit");
        }

        private static void Send(string eventName)
        {
            AnalyticsController.Instance.SendEvent(new EventObject(eventName, AnalytictsType.ADJUST));
        }
    }
}
