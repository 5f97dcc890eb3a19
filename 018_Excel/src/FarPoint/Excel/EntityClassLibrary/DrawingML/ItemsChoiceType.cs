/*
 * Names the path commands by their element names. XmlSerializer writes each member by its name, so
 * renaming one changes the XML.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The path commands of CT_Path2D.Items, by element name.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ItemsChoiceType
    {
        arcTo,
        close,
        cubicBezTo,
        lnTo,
        moveTo,
        quadBezTo,
    }
}
