/*
 * A timed business item whose action plays a rewarded ad. Init copies the node values and, when an
 * advertisement manager exists, takes its icon, sets its play type to OnScene and replaces the
 * first time entry with the manager's OnScene time. Action checks Ready (item built and an ad of
 * adsType available), then either opens the ask popup or accepts directly, and runs the base
 * action in both cases. On acceptance it subscribes to the reward event and shows the ad. When the
 * reward arrives it unsubscribes, restarts the timer from the current time, hides the banner
 * objects and clears the cloud flag.
 */
using UnityEngine;

namespace Business
{
	public class AdsTimedActionBusiness : TimedActionBusiness
	{
	    public PlayType adsType;

		private RandomGameObject randomObject;

		public override void Init(string name, int[] time, int maxLvl, int price, BusinessItem.BuildType buildType,
			BusinessItem.State state, SoftCurrencyType currencyType, BusinessItem.Type type)
		{
			this.name = name;
			this.price = price;
			this.maxLvl = maxLvl;
			this.time = time;
			this.buildType = buildType;
			this.state = state;
			this.currencyType = currencyType;
			this.type = type;

			if (MonoSingleton<AdvertisementManager>.HasInstance)
			{
				storeIcon = MonoSingleton<AdvertisementManager>.Instance.settings.icon;
				MonoSingleton<AdvertisementManager>.Instance.playType = PlayType.OnScene;
				// Arrays are references, so this writes into the array passed to Init; when it
				// comes from a node, the node's first time entry changes too.
				this.time[0] = MonoSingleton<AdvertisementManager>.Instance.settings.GetTime(PlayType.OnScene);
			}

			InitPrefab();
		}

		public override void Action()
		{
			Action("Quest_Window");
		}

		public virtual void Action(string placement)
		{
			if (Ready())
			{
				var showAskPopup = MonoSingleton<AdvertisementManager>.Instance.showAskPopup;
				if (showAskPopup)
				{
					var window = UIMainController.Instance.GetWindow<UIAskAdsPopup>("AskAdsPopup");
					window.context.text = Language.Get("AskAdsPopup.Main", "Common");
					window.OpenPopup(param => OnAccepted(param, placement));
				}
				else
				{
					MonoSingleton<AdvertisementManager>.Instance.showAskPopup = false;
					OnAccepted(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted }, placement);
				}
			}

			base.Action();
		}

		protected virtual void OnAccepted(PopupCallbackParameters param, string placement)
		{
		    if (param.CallbackType == PopupCallbackType.Accepted)
		    {
		        // Removing before adding leaves exactly one subscription even if the player
		        // accepts several times.
		        MonoSingleton<AdvertisementManager>.Instance.OnRewardComplete -= OnRewardedComplete;
		        MonoSingleton<AdvertisementManager>.Instance.OnRewardComplete += OnRewardedComplete;
		        if (MonoSingleton<AdvertisementManager>.Instance.settings.Source == AdvertisementSource.Supersonic)
		        {			            
                    MonoSingleton<AdvertisementManager>.Instance.Show(adsType, placement);
		        }
		        else
		        {
                    MonoSingleton<AdvertisementManager>.Instance.ForceShow(adsType, placement);
                }
		    }
		}

		protected virtual void OnRewardedComplete(PlayType playType)
		{
			MonoSingleton<AdvertisementManager>.Instance.OnRewardComplete -= OnRewardedComplete;
			startTime = DateTimeUtils.GetCurrentTime();
			randomObject.HideAll();
			activeCloud = false;
		}

		private void FindBanner()
		{
			if (!randomObject && businessBuilding)
				randomObject = businessBuilding.GetComponentInChildren<RandomGameObject>();
		}

		public override bool Ready()
		{
			if (state == BusinessItem.State.Built && MonoSingleton<AdvertisementManager>.Instance.IsReadyByType(adsType))
			{
				FindBanner();
				return true;
			}

			return false;
		}

		/// <summary>
		/// When ready this also switches the banner objects to a random one; Ready has just looked
		/// up randomObject.
		/// </summary>
		public override string GetCloudInfo()
		{
			if (Ready())
			{
				randomObject.SetRandom();
				return "Ready";
			}

			return "Not ready!";
		}

		public override void CloudAction()
		{
			Action();
		}
	}
}
