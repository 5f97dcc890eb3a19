/*
 * Maps the workbook root element for XmlSerializer. Single children are left out when null; each
 * array has its own wrapper element whose items are read into it in document order.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The workbook part: properties, protection, views, the sheet list, defined names and calculation settings.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    [System.Xml.Serialization.XmlRootAttribute("workbook", Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main", IsNullable=false)]
    public class CT_Workbook
    {
        [System.Xml.Serialization.XmlElementAttribute("workbookPr")]
        public CT_WorkbookPr workbookPr;

        [System.Xml.Serialization.XmlElementAttribute("workbookProtection")]
        public CT_WorkbookProtection workbookProtection;

        [System.Xml.Serialization.XmlArrayAttribute("bookViews")]
        [System.Xml.Serialization.XmlArrayItemAttribute("workbookView", IsNullable=false)]
        public CT_BookView[] bookViews;

        /// <summary>
        /// The order of sheets gives the order of the sheet tabs; a null array omits the whole
        /// sheets wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("sheets")]
        [System.Xml.Serialization.XmlArrayItemAttribute("sheet", IsNullable=false)]
        public CT_Sheet[] sheets;

        /// <summary>
        /// IsNullable=false makes null entries in these arrays skipped on write rather than written
        /// as empty items.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("definedNames")]
        [System.Xml.Serialization.XmlArrayItemAttribute("definedName", IsNullable=false)]
        public CT_DefinedName[] definedNames;

        [System.Xml.Serialization.XmlElementAttribute("calcPr")]
        public CT_CalcPr calcPr;
    }
}
