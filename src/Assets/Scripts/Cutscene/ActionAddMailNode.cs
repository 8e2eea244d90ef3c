
/*
 * Adds the named mail through MailManager whenever the action finishes or is force-finished. Start
 * finishes at once, so the mail is added on Start. Update is empty.
 */
namespace Assets.Scripts.Cutscene
{
    public class ActionAddMailNode : ActionBase
    {

        public string mailName;

        public ActionAddMailNode()
        {

        }

        public override void Start()
        {
            base.Start();
            Finish();
        }

        public override void Finish()
        {
            base.Finish();
			AddMail ();
        }

        public override void Update()
        {
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
			AddMail ();
        }

		private void AddMail()
		{
			MonoSingleton<MailManager>.Instance.AddMail(mailName);
		}
    }
}
