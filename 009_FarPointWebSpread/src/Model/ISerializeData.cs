/*
 * Data XML serialization, with an overload that can include the data source.
 */
using System.Xml;

namespace FarPoint.Web.Spread.Model
{
    public interface ISerializeData
    {
        bool Serialize(XmlTextWriter w);
        bool Serialize(XmlTextWriter w, bool saveDataSource);
        bool Deserialize(System.Xml.XmlNodeReader r);
    }
}
