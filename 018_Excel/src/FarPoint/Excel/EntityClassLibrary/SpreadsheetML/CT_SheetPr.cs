namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>The sheet properties (sheetPr element): its tab colour and page setup properties.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_SheetPr
    {
        [XmlElement("tabColor")]
        public CT_Color tabColor;

        [XmlElement("pageSetUpPr")]
        public CT_PageSetUpPr pageSetUpPr;
    }
}
