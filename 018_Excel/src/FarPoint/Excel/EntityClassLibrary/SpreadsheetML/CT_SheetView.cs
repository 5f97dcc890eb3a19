/*
 * Maps one sheetView element of a worksheet to fields that XmlSerializer fills on read and writes
 * back on save. Each boolean or number paired with a Specified flag is written only when that flag
 * is true, and reading sets the flag when the attribute is present, so false or zero stays
 * distinguishable from absent.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A sheet window.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_SheetView
    {
        /// <summary>
        /// When showFormulasSpecified is false this attribute is left out whatever showFormulas
        /// holds, so setting showFormulas alone changes nothing in the output.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("showFormulas")]
        public bool showFormulas;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool showFormulasSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("showGridLines")]
        public bool showGridLines;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool showGridLinesSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("showRowColHeaders")]
        public bool showRowColHeaders;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool showRowColHeadersSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("showZeros")]
        public bool showZeros;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool showZerosSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("rightToLeft")]
        public bool rightToLeft;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool rightToLeftSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("tabSelected")]
        public bool tabSelected;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool tabSelectedSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("topLeftCell")]
        public string topLeftCell;

        [System.Xml.Serialization.XmlAttributeAttribute("zoomScale")]
        public uint zoomScale;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool zoomScaleSpecified;

        /// <summary>
        /// Has no Specified flag, so it is always written, zero included, and reads as zero when
        /// absent.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("workbookViewId")]
        public uint workbookViewId;

        [System.Xml.Serialization.XmlElementAttribute("pane")]
        public CT_Pane pane;

        /// <summary>
        /// Repeated selection elements sit directly under sheetView with no wrapper; a null array
        /// writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("selection")]
        public CT_Selection[] selection;
    }
}
