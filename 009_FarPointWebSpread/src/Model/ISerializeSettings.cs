/*
 * Writes settings to XML and reads them back from a node reader.
 */
using System.Xml;

namespace FarPoint.Web.Spread.Model
{
    public interface ISerializeSettings
    {
        bool Serialize(XmlTextWriter w);
        bool Deserialize(System.Xml.XmlNodeReader r);
    }
}
