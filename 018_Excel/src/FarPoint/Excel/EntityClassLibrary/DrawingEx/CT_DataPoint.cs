/*
 * Maps one data point element: an optional spPr child and an idx attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The format of one data point of an extended chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_DataPoint
    {
        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public DrawingML.CT_ShapeProperties spPr;

        /// <summary>
        /// idx has no Specified flag, so it is always written, and a point left at 0 gets idx="0".
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint idx;
    }
}
