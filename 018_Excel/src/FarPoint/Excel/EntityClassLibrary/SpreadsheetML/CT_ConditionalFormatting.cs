namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_ConditionalFormatting
    {
        [System.Xml.Serialization.XmlElementAttribute("cfRule")]
        public CT_CfRule[] cfRule;

        [System.Xml.Serialization.XmlAttributeAttribute("sqref")]
        public string[] sqref;

        /// <summary>True for a conditional formatting read from the 2010 extension list (x14), whose rules carry their formats inline.</summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsExtended;
    }
}
