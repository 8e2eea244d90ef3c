/*
 * Cutscene action that unlocks a story photo in the game journal by id and finishes at once. The
 * photo id and don't-wait flag come from the XML subtree. ForceFinish performs the unlock before
 * the base force-finish, so a skipped cutscene still leaves the photo unlocked.
 */
namespace Assets.Scripts.Cutscene
{
	using System;
	using Assets.Scripts.Quests;
	using System.Xml;
	using UnityEngine;

	class ActionUnlockStoryPhoto : ActionBase
	{
		public string photoId;

		public override void Start()
		{
			base.Start();
			
			UnlockStoyPhoto();
			Finish();
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void ForceFinish()
		{
			// The unlock runs before base.ForceFinish, the reverse of the order in Start.
			UnlockStoyPhoto();
			base.ForceFinish();
		}
		
		void UnlockStoyPhoto()
		{
			GameController.Instance.Journal.UnlockStoryPhoto( photoId );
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
						case "photoid":
							// The element text is stored unchanged as the photo id.
							photoId = xmlValue;
							break;
						case "donotwaitforfinish":
							DoNotWaitForFinish = Convert.ToBoolean( xmlValue );
							break;
                    }
                }

                return true;
            } catch (Exception e) {
                // Any parse failure is logged with the last name and value taken, and the method
                // returns false.
                Debug.LogError(e.Message);
                Debug.LogErrorFormat("{0} {1}", xmlName, xmlValue);
            }

            return false;
        }
    }
}
