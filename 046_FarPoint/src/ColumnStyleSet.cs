using System;
using System.Xml;
using FarPoint.Win;
using FarPoint.Win.Spread;
using Serializer = FarPoint.Win.Spread.Serializer;

/// <summary>
/// The styles of one column of a table: of its header cell, its data cells and its total cell.
/// Each is the name of a named style or a StyleInfo; null when the column has none.
/// </summary>
[Serializable]
internal class ColumnStyleSet : ISerializeSupport
{
    public object HeaderStyle;

    public object DataStyle;

    public object TotalStyle;

    /// <summary>
    /// Writes each style that is set: a name as an element of its own, a StyleInfo as an object.
    /// </summary>
    public bool Serialize(XmlTextWriter w)
    {
        WriteStyle(w, HeaderStyle, "HeaderStyle");
        WriteStyle(w, DataStyle, "DataStyle");
        WriteStyle(w, TotalStyle, "TotalStyle");
        return true;
    }

    private static void WriteStyle(XmlTextWriter w, object style, string name)
    {
        string styleName = style as string;
        if (styleName != null)
        {
            Serializer.SerializeString(styleName, name + "Name", w);
        }
        else if (style is StyleInfo)
        {
            Serializer.SerializeObject(style, name, w);
        }
    }

    public bool Deserialize(XmlNodeReader r)
    {
        HeaderStyle = DataStyle = TotalStyle = null;
        if (r.IsEmptyElement)
            return true;
        int depth = r.Depth;
        while (r.Read())
        {
            if (r.NodeType == XmlNodeType.EndElement && r.Depth == depth)
                break;
            if (r.NodeType != XmlNodeType.Element || r.Depth != depth + 1)
                continue;
            switch (r.Name)
            {
                case "HeaderStyleName":
                    HeaderStyle = Serializer.DeserializeString(r);
                    break;
                case "DataStyleName":
                    DataStyle = Serializer.DeserializeString(r);
                    break;
                case "TotalStyleName":
                    TotalStyle = Serializer.DeserializeString(r);
                    break;
                case "HeaderStyle":
                    HeaderStyle = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                    break;
                case "DataStyle":
                    DataStyle = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                    break;
                case "TotalStyle":
                    TotalStyle = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                    break;
            }
        }
        return true;
    }
}
