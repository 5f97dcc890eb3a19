/*
 * Maps the histogram binning element: one child picked by its runtime type, plus three optional
 * attributes.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>How a histogram puts its values in bins: by bin size or by bin count.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_Binning
    {
        /// <summary>
        /// The element name follows the runtime type: binSize for a CT_Double and binCount for a
        /// CT_UnsignedInt. Reading builds the matching type.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("binSize", typeof(DrawingML.CT_Double))]
        [System.Xml.Serialization.XmlElementAttribute("binCount", typeof(DrawingML.CT_UnsignedInt))]
        public object Item;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_IntervalClosedSide intervalClosed;

        /// <summary>
        /// intervalClosed is written only while this flag is true, and reading sets the flag when
        /// the attribute is present.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool intervalClosedSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string underflow;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string overflow;
    }
}
