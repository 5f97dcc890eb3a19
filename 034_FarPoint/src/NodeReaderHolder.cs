/*
 * Holds an XmlNodeReader and hands it back as an object, read through a member-wise copy of the
 * holder.
 */
using System.Security.Permissions;
using System.Xml;


class NodeReaderHolder
{
    private XmlNodeReader _reader;

    public NodeReaderHolder(XmlNodeReader reader)
    {
        _reader = reader;
    }

    public object GetReader()
    {
        return ((NodeReaderHolder)this.MemberwiseClone())._reader;
    }
}
