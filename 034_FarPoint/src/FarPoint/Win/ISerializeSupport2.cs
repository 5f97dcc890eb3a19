/*
 * Adds a serialization overload that also takes restricted and added styles.
 */
namespace FarPoint.Win
{
    using System.Collections;
    using System.Xml;

    public interface ISerializeSupport2 : ISerializeSupport
    {
        bool Serialize2(XmlTextWriter w, Hashtable restrictedStyles, object addedStyles);
    }
}
