/*
 * Empty class marked for XML serialization under the root element "ItemCollection".
 */
using System.Xml.Serialization;

namespace Business
{
    [XmlRoot("ItemCollection")]
    public class ItemContainer
    {
    }

}
