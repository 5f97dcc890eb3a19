/*
 * Maps one conditional formatting rule. Child elements give the formulas, the color scale, data
 * bar or icon set settings, an inline format and raw extensions. Attributes give the rule kind,
 * the format index, the priority and per-kind options. Optional numeric and enum attributes are
 * written only when their Specified flag is set. The bool options carry default values, so
 * XmlSerializer writes them only when they differ from the default, and absent ones read back as
 * the initializer value.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A conditional formatting rule.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_CfRule
    {
        /// <summary>
        /// One formula element per entry, in order; a rule may carry more than one.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("formula")]
        public string[] formula;

        [System.Xml.Serialization.XmlElementAttribute("colorScale")]
        public CT_ColorScale colorScale;

        [System.Xml.Serialization.XmlElementAttribute("dataBar")]
        public CT_DataBar dataBar;

        [System.Xml.Serialization.XmlElementAttribute("iconSet")]
        public CT_IconSet iconSet;

        /// <summary>The differential format of a rule of the 2010 extension, which carries it inline.</summary>
        [System.Xml.Serialization.XmlElementAttribute("dxf")]
        public Dxf dxf;

        /// <summary>
        /// Holds extension content as raw XML elements, so it survives a read and a write without
        /// being interpreted.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("extLst")]
        public CT_ExtensionList extLst;

        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public ST_CfType type;
        /// <summary>
        /// When false, the type attribute is left out, and type holds only its enum default.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool typeSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("dxfId")]
        public uint dxfId;
        /// <summary>
        /// dxfId refers to an entry of the workbook's differential formats by position. This flag
        /// must be set for it to be written.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dxfIdSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("priority")]
        public int priority;
        /// <summary>
        /// Controls whether the signed priority is written. After a read it shows whether the
        /// attribute was present.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool prioritySpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("stopIfTrue")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool stopIfTrue = false;

        /// <summary>
        /// The only option here that defaults to true. A rule without the attribute reads as true,
        /// and setting it to false is what makes the attribute appear in the output.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("aboveAverage")]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool aboveAverage = true;

        [System.Xml.Serialization.XmlAttributeAttribute("percent")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool percent = false;

        [System.Xml.Serialization.XmlAttributeAttribute("bottom")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool bottom = false;

        /// <summary>
        /// Prefixed with @ because operator is a C# keyword; the attribute name stays operator.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("operator")]
        public ST_ConditionalFormattingOperator @operator;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool operatorSpecified;

        /// <summary>
        /// A null string leaves the attribute out, since XmlSerializer does not write null
        /// attribute values.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("text")]
        public string text;

        [System.Xml.Serialization.XmlAttributeAttribute("timePeriod")]
        public ST_TimePeriod timePeriod;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool timePeriodSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("rank")]
        public uint rank;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool rankSpecified;

        /// <summary>
        /// Signed, and written only when stdDevSpecified is true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("stdDev")]
        public int stdDev;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool stdDevSpecified;

        /// <summary>
        /// Defaults to false, so it is written only when true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("equalAverage")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool equalAverage = false;
    }
}
