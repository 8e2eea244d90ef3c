/*
 * Base for businesses limited to a number of uses per day. Ready resets the use counter when the
 * day changes and reports readiness while counter is below maxCount.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

namespace Business
{
	public abstract class DailyBusinessItem : BusinessItem
	{
		public int day;
		public int counter;
		public int maxCount;

		protected DailyBusinessItem() : base()
		{

		}

		public override bool Ready()
		{
			DateTime now = DateTime.Now;
			// Ready changes state: the first call on a new day stores that day and zeroes counter,
			// even when the caller only wants to display readiness.
			if (now.Day != day)
			{
				day = DateTime.Now.Day;
				counter = 0;
			}

			if (counter < maxCount)
			{
				return true;
			}

			return false;
		}

		public override void Action()
		{
			base.Action();
		}

		public override void CloudAction()
		{
			base.CloudAction();
		}
	}
}
