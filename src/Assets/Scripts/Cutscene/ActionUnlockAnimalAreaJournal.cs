/*
 * Cutscene action that unlocks an animal area in the game journal and then refreshes the match-3
 * button on the game UI. Start performs the unlock and finishes in the same call. ForceFinish
 * repeats the unlock, so skipping the cutscene still leaves the area unlocked. ReadXml reads the
 * area id and don't-wait flag. The class also holds a reward popup path that passes the area,
 * reward value and currency type to the area-reward window.
 */
namespace Assets.Scripts.Cutscene
{
	using System;
	using Assets.Scripts.Quests;
	using System.Xml;
	using UnityEngine;

	class ActionUnlockAnimalAreaJournal : ActionBase
	{

		/// <summary>
		/// Read from the "areaid" element and passed to the journal unlock.
		/// </summary>
		public string areaId;
		public int rewardValue;
		public SoftCurrencyType currencyType;

		private UIAreaRewardPopup areaRewardPopup;

		public override void Start()
		{
			base.Start();

			UnlockAnimalAreaJournal();
			Finish();
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();

			UnlockAnimalAreaJournal();
		}

		void UnlockAnimalAreaJournal()
		{
			GameController.Instance.Journal.UnlockAnimalArea(areaId);
			// The button is refreshed after the unlock so it can reflect the newly opened area.
			UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").UpdateMatch3Button();
		}

		void OnCloseUnlockPopup(PopupCallbackParameters parameters)
		{
			// As the popup's close callback, this ends the action when the player dismisses the
			// popup.
			Finish();
		}

		void ShowPopup()
		{
			areaRewardPopup = UIMainController.Instance.GetWindow<UIAreaRewardPopup>("AreaRewardPopup");
			// Popup data is set before the popup opens, with this action's close handler.
			areaRewardPopup.SetData(areaId, rewardValue, currencyType);
			areaRewardPopup.OpenPopup(OnCloseUnlockPopup);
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
                        case "areaid":
                            // Only "areaid" and "donotwaitforfinish" are read. Other elements,
                            // including any reward fields, are ignored.
                            areaId = xmlValue;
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
