namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>The page setup properties of a sheet (sheetPr/pageSetUpPr): whether it prints fitted to pages.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_PageSetUpPr
    {
        [XmlAttribute("fitToPage"), DefaultValue(false)]
        public bool fitToPage;
    }
}
