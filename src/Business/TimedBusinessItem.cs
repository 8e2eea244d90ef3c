/*
 * Base for businesses that become ready a fixed time after a start mark. Building sets startTime,
 * and Ready compares the elapsed time with time[level].
 */
using UnityEngine;

namespace Business
{
	public abstract class TimedBusinessItem : BusinessItem
	{
		public int startTime;
		public int[] time;
		public bool full;

		protected TimedBusinessItem() : base()
		{
			
		}

		public override bool Ready()
		{
			// Items that are not Built are never ready, including AvailableFree ones.
			if (state == State.Built)
			{
				// Example: with startTime 1000 and time[level] 60, Ready is false until the
				// current time reaches 1060.
				int dif = (DateTimeUtils.GetCurrentTime() - startTime);

				if (dif >= time[level])
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		public override void OnBuildAction()
		{
			base.OnBuildAction();
			startTime = DateTimeUtils.GetCurrentTime();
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
