/*
 * Lists whether a formula runs by column or by row; the names are written as the XML values.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public enum ST_FormulaDirection
    {
        col,
        row,
    }
}
