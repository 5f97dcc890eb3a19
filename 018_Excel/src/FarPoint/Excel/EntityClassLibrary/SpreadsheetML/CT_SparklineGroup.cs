/*
 * Maps one sparklineGroup element of the 2009 spreadsheet extension namespace for XmlSerializer.
 * The colors, formula and sparklines are child elements, left out when null; the settings are
 * attributes. Each attribute with a DefaultValue is initialized to that same value, so an absent
 * attribute reads as the default and a field holding the default is not written, which keeps a
 * read and write round trip unchanged.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A group of sparklines sharing one kind, colors and axis settings.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/spreadsheetml/2009/9/main")]
    public class CT_SparklineGroup
    {
        [System.Xml.Serialization.XmlElementAttribute("colorSeries")]
        public CT_Color SeriesColor;

        [System.Xml.Serialization.XmlElementAttribute("colorNegative")]
        public CT_Color NegativeColor;

        [System.Xml.Serialization.XmlElementAttribute("colorAxis")]
        public CT_Color AxisColor;

        [System.Xml.Serialization.XmlElementAttribute("colorMarkers")]
        public CT_Color MarkersColor;

        [System.Xml.Serialization.XmlElementAttribute("colorFirst")]
        public CT_Color FirstMarkerColor;

        [System.Xml.Serialization.XmlElementAttribute("colorLast")]
        public CT_Color LastMarkerColor;

        [System.Xml.Serialization.XmlElementAttribute("colorHigh")]
        public CT_Color HighMarkerColor;

        [System.Xml.Serialization.XmlElementAttribute("colorLow")]
        public CT_Color LowMarkerColor;

        /// <summary>
        /// Unlike the other members, this element is in the excel 2006 main namespace, so an f
        /// element in the sparkline namespace would not match and Formula would stay null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("f", Namespace="http://schemas.microsoft.com/office/excel/2006/main")]
        public string Formula;

        [System.Xml.Serialization.XmlElementAttribute("sparklines")]
        public CT_Sparklines Sparklines;

        /// <summary>
        /// ManualMax and ManualMin have neither a Specified flag nor a default, so both are always
        /// written, as 0 when unset, and read as 0 when absent.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("manualMax")]
        public double ManualMax;

        [System.Xml.Serialization.XmlAttributeAttribute("manualMin")]
        public double ManualMin;

        /// <summary>
        /// The initializer must equal the DefaultValue: with an initializer of 1 and a DefaultValue
        /// of 0.75, setting 0.75 would omit the attribute, and reading that file back would give 1
        /// instead.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("lineWeight")]
        [System.ComponentModel.DefaultValueAttribute(0.75D)]
        public double LineWeight = 0.75D;

        /// <summary>
        /// A group whose Type stays line writes no type attribute.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        [System.ComponentModel.DefaultValueAttribute(ST_SparklineType.line)]
        public ST_SparklineType Type = ST_SparklineType.line;

        [System.Xml.Serialization.XmlAttributeAttribute("dateAxis")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DateAxis = false;

        /// <summary>
        /// Showing empty cells as zero is the default, so only other choices write
        /// displayEmptyCellsAs.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("displayEmptyCellsAs")]
        [System.ComponentModel.DefaultValueAttribute(ST_DispBlanksAs.zero)]
        public ST_DispBlanksAs DisplayEmptyCellAs = ST_DispBlanksAs.zero;

        /// <summary>
        /// This and each following flag default to false and are written only when true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("markers")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Markers = false;

        [System.Xml.Serialization.XmlAttributeAttribute("high")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool High = false;

        [System.Xml.Serialization.XmlAttributeAttribute("low")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Low = false;

        [System.Xml.Serialization.XmlAttributeAttribute("first")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool First = false;

        [System.Xml.Serialization.XmlAttributeAttribute("last")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Last = false;

        [System.Xml.Serialization.XmlAttributeAttribute("negative")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Negative = false;

        [System.Xml.Serialization.XmlAttributeAttribute("displayXAxis")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DisplayXAxis = false;

        [System.Xml.Serialization.XmlAttributeAttribute("displayHidden")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DisplayHidden = false;

        [System.Xml.Serialization.XmlAttributeAttribute("rightToLeft")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool RightToLeft = false;

        /// <summary>
        /// MinAxisType and MaxAxisType default to individual and are written only for another
        /// value; ManualMin and ManualMax are written regardless of these.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("minAxisType")]
        [System.ComponentModel.DefaultValueAttribute(ST_SparklineAxisMinMax.individual)]
        public ST_SparklineAxisMinMax MinAxisType = ST_SparklineAxisMinMax.individual;

        [System.Xml.Serialization.XmlAttributeAttribute("maxAxisType")]
        [System.ComponentModel.DefaultValueAttribute(ST_SparklineAxisMinMax.individual)]
        public ST_SparklineAxisMinMax MaxAxisType = ST_SparklineAxisMinMax.individual;
    }
}
