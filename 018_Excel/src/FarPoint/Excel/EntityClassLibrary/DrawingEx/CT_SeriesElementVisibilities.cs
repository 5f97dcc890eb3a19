/*
 * Maps the visibility flags of a series as five optional boolean attributes. Each is written only
 * when its paired Specified field is true, and XmlSerializer sets that field when the attribute is
 * read.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>Which elements of a series are shown.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_SeriesElementVisibilities
    {
        /// <summary>
        /// Setting connectorLines alone has no effect on output; connectorLinesSpecified must also
        /// be set, and the same pairing holds for every flag below.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool connectorLines;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool connectorLinesSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool meanLine;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool meanLineSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool meanMarker;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool meanMarkerSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool nonoutliers;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nonoutliersSpecified;

        /// <summary>
        /// outliers="false" is written only when outliersSpecified is true; otherwise the attribute
        /// is absent.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool outliers;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool outliersSpecified;
    }
}
