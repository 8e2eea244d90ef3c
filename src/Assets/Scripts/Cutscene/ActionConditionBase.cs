/*
 * Base for cutscene conditions: Update recomputes the protected _state, GetState returns that
 * cached value, and ReadXml records the parent stage.
 */
using System.Xml;

namespace Assets.Scripts.Cutscene
{
    public class ActionConditionBase
    {
        protected ConditionType Type;
        protected bool _state;
        public ActionStage ParentStage;

        public virtual void Update() { }
        public virtual bool GetState()
        {
            return _state;
        }

        public virtual bool ReadXml(XmlReader subtree, ActionStage parent)
        {
            ParentStage = parent;

            // Returns false, so subclasses report their own parse result after calling this.
            return false;
        }
    }
}                                                                         
