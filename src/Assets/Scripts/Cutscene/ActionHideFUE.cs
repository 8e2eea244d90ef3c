/*
 * Cutscene action that unloads one named stage from the game's FUE window. It reads that stage
 * name and the don't-wait flag from its XML subtree. Start hides the stage and then finishes in
 * the same call, so the action needs no Update frames. ForceFinish runs the same hiding, so a
 * skipped cutscene still unloads the stage.
 */
namespace Assets.Scripts.Cutscene
{
	using Assets.Scripts.Quests;
	using System;
	using System.Xml;
	using UnityEngine;
    
	class ActionHideFUE : ActionBase
	{
		public string _stageName;

		UIGameFUEWindow _fueWindow;

		public override void Start()
		{
			base.Start();

			HideFUE();
			Finish();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();

			HideFUE();
		}

		public void HideFUE()
		{
			// The window is looked up by the id "GameFUE" on every call. The result is stored in
			// _fueWindow, but nothing is reused between calls.
			_fueWindow = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
			_fueWindow.UnloadFUE(_stageName);
		}

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);

            string xmlName = string.Empty;
            string xmlValue = string.Empty;

            try
            {
                // The reader first moves to the subtree's root element. Each later element's name
                // is taken, then one extra Read steps onto its content so that Value returns the
                // text.
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                        continue;

                    xmlName = subtree.Name;
                    // This step assumes each element holds only text. The value taken is whatever
                    // node follows the start tag.
                    subtree.Read();
                    xmlValue = subtree.Value;

                    // Element names are matched exactly and case-sensitively. Any element with
                    // another name is read past and ignored.
                    switch (xmlName)
                    {
                        case "stagename":
                            _stageName = xmlValue;
                            break;
                        case "donotwaitforfinish":
                            // Convert.ToBoolean accepts "true" or "false" in any letter case. Any
                            // other text throws a FormatException, which is handled by the catch
                            // below.
                            DoNotWaitForFinish = Convert.ToBoolean(xmlValue);
                            break;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // On any exception the error is logged along with the last element name and value
                // taken, and the method returns false. Fields set before the failure keep their
                // new values.
                Debug.LogError(e.Message);
                Debug.LogErrorFormat("{0} {1}", xmlName, xmlValue);
            }

            return false;
        }
    }
}
