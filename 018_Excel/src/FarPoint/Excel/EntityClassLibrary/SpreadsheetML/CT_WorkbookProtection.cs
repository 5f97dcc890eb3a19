namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>The protection of a workbook (workbookProtection element).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_WorkbookProtection
    {
        /// <summary>The 16-bit hash of the workbook password, as four hex digits.</summary>
        [XmlAttribute("workbookPassword")]
        public string workbookPassword;
        /// <summary>The 16-bit hash of the revisions password, as four hex digits.</summary>
        [XmlAttribute("revisionsPassword")]
        public string revisionsPassword;
        [XmlAttribute("lockStructure"), DefaultValue(false)]
        public bool lockStructure;
        [XmlAttribute("lockWindows"), DefaultValue(false)]
        public bool lockWindows;
        [XmlAttribute("lockRevision"), DefaultValue(false)]
        public bool lockRevision;
    }
}
