/*
 * A cutscene condition that is true while the player's absence time, in minutes, lies between
 * minAbsenceTime and maxAbsenceTime inclusive. Both bounds come from the minabsencetime and
 * maxabsencetime child elements of the action XML.
 */
using System;
using UnityEngine;
using System.Xml;

namespace Assets.Scripts.Cutscene
{
    class ActionConditionAbsenceTime : ActionConditionBase
    {
        public int minAbsenceTime;
        public int maxAbsenceTime;

        public override void Update()
        {
            // Both ends count. With bounds 60 and 180, an absence of 60 or 120 minutes gives true
            // and 181 gives false. Unset bounds of 0 and 0 match only an absence of 0.
            _state = GameController.Instance.AbsenceTimeInMinutes >= minAbsenceTime &&
                     GameController.Instance.AbsenceTimeInMinutes <= maxAbsenceTime;
        }

        public override bool GetState()
        {
            return base.GetState();
        }

        public override bool ReadXml(XmlReader subtree, ActionStage parent)
        {
            base.ReadXml(subtree, parent);

            var key = string.Empty;
            var val = string.Empty;

            try
            {
                // this moves to the first element (the "root_node")
                subtree.MoveToContent();

                // this moves the reader to the next node
                while (subtree.Read())
                {
                    if (subtree.NodeType == XmlNodeType.Element)
                    {
                        key = subtree.Name;
                        // Steps onto the element's text node so Value holds its content. An empty
                        // element leaves an empty string, which Convert.ToInt32 rejects.
                        subtree.Read();
                        val = subtree.Value;

                        switch (key)
                        {
                            case "minabsencetime":
                                minAbsenceTime = Convert.ToInt32(val);
                                break;
                            case "maxabsencetime":
                                maxAbsenceTime = Convert.ToInt32(val);
                                break;
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // A parse error is logged and ReadXml returns false; a bound read before the error
                // keeps its value.
                Debug.LogError(e.Message);
            }

            return false;
        }
    }
}
