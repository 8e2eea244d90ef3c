/*
 * Cutscene action that reports an achievement, chosen by enum id, to the Achievements service and
 * finishes at once. The id and the don't-wait flag are read from the XML subtree. ForceFinish also
 * reports, so a skipped cutscene still counts toward the achievement. The report happens only when
 * an Achievements instance exists.
 */
namespace Assets.Scripts.Cutscene
{
	using System;
	using Assets.Scripts.Quests;
	using System.Xml;
	using UnityEngine;

	class ActionUnlockAchievement : ActionBase
	{
		public SocialServices.AchievementIds achievementId;

		public override void Start()
		{
			base.Start();

			UnlockAchievement();
			Finish();
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void ForceFinish()
		{
			// Here the report happens before base.ForceFinish runs.
			UnlockAchievement();
			base.ForceFinish();
		}

		private void UnlockAchievement()
		{
			// Without an Achievements instance the report is silently dropped. The action still
			// finishes.
			if(Achievements.HasInstance)
			{
				Achievements.Instance.TryReportAchievement(achievementId);
			}
		}

        public override bool ReadXml( XmlReader subtree, Quest parent, ActionStage stage )
        {
			base.ReadXml(subtree, parent, stage);

            string xmlName = string.Empty;
            string xmlValue = string.Empty;

            try {
                subtree.MoveToContent();
                while ( subtree.Read() )
                {
                    if ( subtree.NodeType != XmlNodeType.Element )
                        continue;

                    xmlName = subtree.Name;
                    subtree.Read();
                    xmlValue = subtree.Value;

                    switch ( xmlName ) {
                        case "achievementid":
                            // The text must name a member of AchievementIds, matched without
                            // regard to case. Anything else throws and is caught below, making
                            // ReadXml return false.
                            achievementId = (SocialServices.AchievementIds)Enum.Parse(typeof(SocialServices.AchievementIds), xmlValue, true);
                            break;
						case "donotwaitforfinish":
							DoNotWaitForFinish = Convert.ToBoolean( xmlValue );
							break;
                    }
                }

                return true;
            } catch (Exception e) {
                Debug.LogError(e.Message);
                Debug.LogErrorFormat("{0} {1}", xmlName, xmlValue);
            }

            return false;
        }
    }
}
