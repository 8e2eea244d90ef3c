/*
 * Cutscene action that unlocks one training item by key through the training controller,
 * completing in Start. ForceFinish performs the same unlock.
 */
namespace Assets.Scripts.Cutscene
{
	using Training;

	public class ActionUnlockTrainingItem : ActionBase
	{
		public string TrainingItemKey;

		public override void Start()
		{
			base.Start();

			UnlockTrainingItem();
			Finish();
		}

		public override void Update()
		{
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();

			UnlockTrainingItem();
		}

		public void UnlockTrainingItem()
		{
            TrainingController.Instance.UnlockTrainingItem(TrainingItemKey);
		}
	}
}
