/*
 * Maps one chartex series for XmlSerializer. Child elements hold its name, shape, points, labels,
 * data link, layout and axes, and attributes hold its layout, visibility, owner and identity. Null
 * children and null arrays are not written.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>A series of an extended chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_Series
    {
        [System.Xml.Serialization.XmlElementAttribute("tx")]
        public CT_Text tx;

        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public DrawingML.CT_ShapeProperties spPr;

        [System.Xml.Serialization.XmlElementAttribute("dataPt")]
        public CT_DataPoint[] dataPt;

        [System.Xml.Serialization.XmlElementAttribute("dataLabels")]
        public CT_DataLabels dataLabels;

        [System.Xml.Serialization.XmlElementAttribute("dataId")]
        public CT_DataId dataId;

        [System.Xml.Serialization.XmlElementAttribute("layoutPr")]
        public CT_SeriesLayoutProperties layoutPr;

        /// <summary>
        /// One "axisId" element is written per entry, each carrying its number in val.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("axisId")]
        public CT_UnsignedInt[] axisId;

        /// <summary>
        /// layoutId and hidden have no Specified flag, so both are always written, with hidden as
        /// false by default.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_SeriesLayout layoutId;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool hidden;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint ownerIdx;

        /// <summary>
        /// ownerIdx is written only while this is true.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ownerIdxSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string uniqueId;
    }
}
