/*
 * Five attributes, each a value field plus a Specified flag: XmlSerializer writes an attribute
 * only while its flag is true and sets the flag when it reads that attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>Calculation settings.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_CalcPr
    {
        /// <summary>
        /// An enum field, so text in the file that names no ST_CalcMode member makes
        /// deserialization fail.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("calcMode")]
        public ST_CalcMode calcMode;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool calcModeSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("fullCalcOnLoad")]
        public bool fullCalcOnLoad;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool fullCalcOnLoadSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("iterate")]
        public bool iterate;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool iterateSpecified;

        /// <summary>
        /// A uint, so reading a negative count fails.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("iterateCount")]
        public uint iterateCount;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool iterateCountSpecified;

        /// <summary>
        /// XmlSerializer converts this double with XmlConvert in invariant form, for example 0.001,
        /// regardless of the current culture.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("iterateDelta")]
        public double iterateDelta;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool iterateDeltaSpecified;
    }
}
