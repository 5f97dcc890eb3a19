/*
 * Maps an iconSet rule of conditional formatting: the cfvo threshold values in order, optional
 * cfIcon entries, and four attributes. Each attribute pairs a DefaultValue with a matching
 * initializer, so a value equal to its default is not written, and a missing attribute reads back
 * as that same default.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>An icon set rule: its thresholds and, for a custom set, the icon of each.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_IconSet
    {
        [System.Xml.Serialization.XmlElementAttribute("cfvo")]
        public CT_Cfvo[] cfvo;

        /// <summary>
        /// cfIcon entries are read from the XML whatever custom holds; nothing in this class ties
        /// the two together.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("cfIcon")]
        public CT_CfIcon[] cfIcon;

        /// <summary>
        /// A new instance writes no iconSet attribute, because the initializer equals the default;
        /// any other set type is written.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("iconSet")]
        [System.ComponentModel.DefaultValueAttribute(ST_IconSetType.Item3TrafficLights1)]
        public ST_IconSetType iconSet = ST_IconSetType.Item3TrafficLights1;

        /// <summary>
        /// showValue defaults to true, so only false is ever written.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("showValue")]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool showValue = true;

        /// <summary>
        /// reverse defaults to false, so it is written only when true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("reverse")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool reverse = false;

        /// <summary>
        /// custom is likewise written only when true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("custom")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool custom = false;
    }
}
