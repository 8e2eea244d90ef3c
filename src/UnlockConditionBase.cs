/*
 * Base for unlock conditions that parse themselves from XML and report whether they are met.
 */
using System.Xml;

public abstract class UnlockConditionBase
{
    public abstract bool IsFullfilled();

    public abstract bool ReadXml(XmlReader subtree);
}
