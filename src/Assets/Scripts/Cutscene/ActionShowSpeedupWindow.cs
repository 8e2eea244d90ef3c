/*
 * Cutscene action that opens the speed-up popup for its parent quest and finishes at once. Nothing
 * opens when the quest's Duration is zero.
 */
namespace Assets.Scripts.Cutscene
{

	class ActionShowSpeedupWindow : ActionBase
	{
		public override void Start()
		{
			base.Start();

			ShowWindow();
			Finish();
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void Update()
		{
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			ShowWindow();
		}

		private void ShowWindow()
		{
			if(ParentQuest.Duration == 0)
			{
				return;
			}

			var speedUpWindow = UIMainController.Instance.GetWindow<UISpeedUpPopup>("SpeedUpPopup");
			// The close callback is empty, so the action never waits for the popup to close.
			speedUpWindow.OpenPopup(x => {}, ParentQuest);
		}
	}
}
