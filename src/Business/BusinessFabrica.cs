/*
 * Maps a BusinessType value to a newly constructed business object, returned as the BusinessItem
 * base type. The factory sets no fields, so the object carries only default values until the
 * concrete class's Init fills in name, price, levels and the rest. Each call creates a separate
 * instance, so two requests never share state.
 */
using UnityEngine;
using System.Xml.Serialization;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;


namespace Business
{
    public class BusinessFabrica
    {
        public enum BusinessType
        {
            TimedAction,
            TimedCurrency,
            DailyAction,
            DailyCurrency,
            AdsTimedAction
        }


        public BusinessFabrica()
        {
        }

		public BusinessItem GetBusinessItem(BusinessType type)
        {
            switch (type)
            {
                case BusinessType.DailyAction:
                    return GetNewDailyActionItem();

                case BusinessType.DailyCurrency:
                    return GetNewDailyCurrencyItem();

                case BusinessType.TimedAction:
                    return GetNewTimedActionItem();

                case BusinessType.TimedCurrency:
                    return GetNewTimedCurrecyItem();

                case BusinessType.AdsTimedAction:
                    return GetNewAdsTimedActionBusiness();

                // Any value outside the five named members, such as an int cast to BusinessType,
                // gets null rather than an exception.
                default:
                    return null;
            }
        }

		private TimedActionBusiness GetNewTimedActionItem()
        {
            return new TimedActionBusiness();
        }

		private TimedCurrencyBusiness GetNewTimedCurrecyItem()
        {
            return new TimedCurrencyBusiness();
        }

		private DailyActionBusiness GetNewDailyActionItem()
        {
            return new DailyActionBusiness();
        }

		private DailyCurrencyBusiness GetNewDailyCurrencyItem()
        {
            return new DailyCurrencyBusiness();
        }

		private AdsTimedActionBusiness GetNewAdsTimedActionBusiness()
        {
            return new AdsTimedActionBusiness();
        }
    }
}
