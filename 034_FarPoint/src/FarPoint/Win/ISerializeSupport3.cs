/*
 * Adds a second serialization entry point that takes only the writer.
 */
namespace FarPoint.Win
{
    using System.Xml;

    public interface ISerializeSupport3 : ISerializeSupport
    {
        bool Serialize3(XmlTextWriter w);
    }
}
