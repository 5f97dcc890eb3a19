/*
 * Base XML write and read contract. ISerializeSupport2 adds a second writer, Serialize2.
 */
using System.Xml;

namespace FarPoint.Web.Spread.Model
{
    public interface ISerializeSupport
    {
        bool Serialize(XmlTextWriter w);
        bool Deserialize(System.Xml.XmlNodeReader r);
    }

    public interface ISerializeSupport2 : ISerializeSupport
    {
        bool Serialize2(XmlTextWriter w);
    }
}
