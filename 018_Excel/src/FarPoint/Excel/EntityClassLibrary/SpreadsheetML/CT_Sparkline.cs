/*
 * Holds one sparkline as two strings mapped to child elements in the 2006 Excel main namespace,
 * though the type itself is declared in the 2009 namespace.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>One sparkline: the data range it draws and the cell it is drawn in.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/spreadsheetml/2009/9/main")]
    public class CT_Sparkline
    {
        /// <summary>
        /// Serialized as element text; a null value writes no f element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("f", Namespace="http://schemas.microsoft.com/office/excel/2006/main")]
        public string Formula;

        /// <summary>
        /// A null value writes no sqref element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("sqref", Namespace="http://schemas.microsoft.com/office/excel/2006/main")]
        public string ReferenceSequence;
    }
}
