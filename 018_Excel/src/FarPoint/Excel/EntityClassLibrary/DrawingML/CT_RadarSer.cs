/*
 * Maps one radar series: index and order, name, look, marker, per-point overrides, labels, and
 * category and value data. They are written as child elements in field order, and each null field
 * is left out.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A series of a radar chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_RadarSer
    {
        /// <summary>
        /// idx and order are separate elements, each omitted when null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("idx")]
        public CT_UnsignedInt idx;

        [System.Xml.Serialization.XmlElementAttribute("order")]
        public CT_UnsignedInt order;

        /// <summary>
        /// Series text element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("tx")]
        public CT_SerTx tx;

        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public CT_ShapeProperties spPr;

        [System.Xml.Serialization.XmlElementAttribute("marker")]
        public CT_Marker marker;

        /// <summary>
        /// Repeated dPt elements, one per item, with no wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("dPt")]
        public CT_DPt[] dPt;

        [System.Xml.Serialization.XmlElementAttribute("dLbls")]
        public CT_DLbls dLbls;

        /// <summary>
        /// cat uses the axis data source type and val the numeric one, so category and value data
        /// are held in different shapes.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("cat")]
        public CT_AxDataSource cat;

        [System.Xml.Serialization.XmlElementAttribute("val")]
        public CT_NumDataSource val;
    }
}
