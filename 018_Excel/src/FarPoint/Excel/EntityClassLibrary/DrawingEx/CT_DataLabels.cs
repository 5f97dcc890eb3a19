/*
 * Maps the data labels element: numFmt, spPr, txPr, visibility and separator children in that
 * order, each left out when null, plus a pos attribute gated by posSpecified.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The data labels of a series of an extended chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_DataLabels
    {
        [System.Xml.Serialization.XmlElementAttribute("numFmt")]
        public CT_NumberFormat numFmt;

        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public DrawingML.CT_ShapeProperties spPr;

        [System.Xml.Serialization.XmlElementAttribute("txPr")]
        public DrawingML.CT_TextBody txPr;

        [System.Xml.Serialization.XmlElementAttribute("visibility")]
        public CT_DataLabelVisibilities visibility;

        /// <summary>
        /// separator is a plain string child, written with its text as given.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("separator")]
        public string separator;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_DataLabelPos pos;

        /// <summary>
        /// pos is written only while this is true, and reading sets it when pos is present.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool posSpecified;
    }
}
