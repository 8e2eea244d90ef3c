/*
 * Marketing milestones reported to the install tracker: sign-in counts, session length, ads,
 * tutorial, level and location progress, Facebook connection and checkout: the same events as
 * AdjustEventsSender's, sent to the tracker.
 */
using Assets.Scripts.Analytics.Core;

namespace Assets.Scripts.Analytics
{
    /// <summary>
    /// Each method forwards to the AdjustEventsSender method of the same name with TRACKER as the
    /// only receiver, so the event is logged under [Tracker] and not sent to Adjust.
    /// </summary>
    public static class TrackerEventSender
    {
        /// <summary>
        /// A milestone meant for both systems needs a call on each sender, and each call builds its
        /// own event.
        /// </summary>
        public static void Signin2()
        {
            AdjustEventsSender.Signin2(AnalytictsType.TRACKER);
        }

        /// <summary>
        /// The sign-in, session, ad, tutorial, level, location, Facebook and checkout events are
        /// mirrored here. Registration, retention and deposits are not, because their Adjust
        /// methods take no receiver.
        /// </summary>
        public static void Signin10()
        {
            AdjustEventsSender.Signin10(AnalytictsType.TRACKER);
        }

        public static void Signin25()
        {
            AdjustEventsSender.Signin25(AnalytictsType.TRACKER);
        }

        public static void TenMinutesSession()
        {
            AdjustEventsSender.TenMinutesSession(AnalytictsType.TRACKER);
        }

        public static void WatchedAd()
        {
            AdjustEventsSender.WatchedAd(AnalytictsType.TRACKER);
        }

        public static void CompleteTutorial()
        {
            AdjustEventsSender.CompleteTutorial(AnalytictsType.TRACKER);
        }

        public static void ReachedLvl20()
        {
            AdjustEventsSender.ReachedLvl20(AnalytictsType.TRACKER);
        }

        public static void ReachedLvl40()
        {
            AdjustEventsSender.ReachedLvl40(AnalytictsType.TRACKER);
        }

        public static void CompletedLocation()
        {
            AdjustEventsSender.CompletedLocation(AnalytictsType.TRACKER);
        }

        public static void CompletedArea()
        {
            AdjustEventsSender.CompletedArea(AnalytictsType.TRACKER);
        }

        public static void FacebookConnect()
        {
            AdjustEventsSender.FacebookConnect(AnalytictsType.TRACKER);
        }

        public static void InitiateCheckout()
        {
            AdjustEventsSender.InitiateCheckout(AnalytictsType.TRACKER);
        }
    }
}
