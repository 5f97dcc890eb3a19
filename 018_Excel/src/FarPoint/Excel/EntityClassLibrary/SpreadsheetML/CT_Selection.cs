/*
 * Maps the selection element of a pane: which pane it belongs to, the active cell and the selected
 * ranges.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The selection of a pane.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Selection
    {
        /// <summary>
        /// pane is written only when paneSpecified is true; otherwise the attribute is absent.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("pane")]
        public ST_Pane pane;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool paneSpecified;

        /// <summary>
        /// activeCell and sqref are kept as raw strings, are not parsed here, and are each left out
        /// when null.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("activeCell")]
        public string activeCell;

        [System.Xml.Serialization.XmlAttributeAttribute("sqref")]
        public string sqref;
    }
}
