/*
 * Maps the worksheet root element, so a sheet part can be read or written directly by
 * XmlSerializer. Single child parts are left out when null. Members with XmlArray get a wrapper
 * element whose items fill the array, while conditionalFormatting repeats its elements directly
 * under worksheet with no wrapper.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A worksheet part: properties, used range, views, default sizes, columns, cells, protection, autofilter, merged areas, conditional formats, validations, page settings and breaks, drawings and extensions.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    [System.Xml.Serialization.XmlRootAttribute("worksheet", Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main", IsNullable=false)]
    public class CT_Worksheet
    {
        [System.Xml.Serialization.XmlElementAttribute("sheetPr")]
        public CT_SheetPr sheetPr;

        /// <summary>
        /// dimension is read as stored, not computed from sheetData, so after rows change it keeps
        /// its old range unless updated.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("dimension")]
        public CT_SheetDimension dimension;

        /// <summary>
        /// Each sheetView item of the wrapped sheetViews list is read into one CT_SheetView in
        /// document order.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("sheetViews")]
        [System.Xml.Serialization.XmlArrayItemAttribute("sheetView", IsNullable=false)]
        public CT_SheetView[] sheetViews;

        [System.Xml.Serialization.XmlElementAttribute("sheetFormatPr")]
        public CT_SheetFormatPr sheetFormatPr;

        [System.Xml.Serialization.XmlArrayAttribute("cols")]
        [System.Xml.Serialization.XmlArrayItemAttribute("col", IsNullable=false)]
        public CT_Col[] cols;

        /// <summary>
        /// sheetData holds the rows; a null array leaves the whole sheetData wrapper out, and an
        /// empty array writes it empty.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("sheetData")]
        [System.Xml.Serialization.XmlArrayItemAttribute("row", IsNullable=false)]
        public CT_Row[] sheetData;

        [System.Xml.Serialization.XmlElementAttribute("sheetProtection")]
        public CT_SheetProtection sheetProtection;

        [System.Xml.Serialization.XmlElementAttribute("autoFilter")]
        public CT_AutoFilter autoFilter;

        [System.Xml.Serialization.XmlElementAttribute("mergeCells")]
        public CT_MergeCells mergeCells;

        [System.Xml.Serialization.XmlElementAttribute("conditionalFormatting")]
        public CT_ConditionalFormatting[] conditionalFormatting;

        [System.Xml.Serialization.XmlElementAttribute("dataValidations")]
        public CT_DataValidations dataValidations;

        [System.Xml.Serialization.XmlElementAttribute("printOptions")]
        public CT_PrintOptions printOptions;

        [System.Xml.Serialization.XmlElementAttribute("pageMargins")]
        public CT_PageMargins pageMargins;

        [System.Xml.Serialization.XmlElementAttribute("pageSetup")]
        public CT_PageSetup pageSetup;

        [System.Xml.Serialization.XmlElementAttribute("headerFooter")]
        public CT_HeaderFooter headerFooter;

        /// <summary>
        /// rowBreaks and colBreaks share one type; whether a break list is for rows or columns is
        /// known only from the field holding it.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("rowBreaks")]
        public CT_PageBreak rowBreaks;

        [System.Xml.Serialization.XmlElementAttribute("colBreaks")]
        public CT_PageBreak colBreaks;

        [System.Xml.Serialization.XmlElementAttribute("drawing")]
        public CT_Drawing drawing;

        [System.Xml.Serialization.XmlElementAttribute("legacyDrawing")]
        public CT_LegacyDrawing legacyDrawing;

        /// <summary>The extensions of the sheet (among them the 2010 sparkline groups).</summary>
        [System.Xml.Serialization.XmlElementAttribute("extLst")]
        public CT_ExtensionList extLst;
    }
}
