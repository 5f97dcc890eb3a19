namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A worksheet part: used range, views, default sizes, columns, cells, merged areas and page settings.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    [System.Xml.Serialization.XmlRootAttribute("worksheet", Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main", IsNullable=false)]
    public class CT_Worksheet
    {
        [System.Xml.Serialization.XmlElementAttribute("dimension")]
        public CT_SheetDimension dimension;

        [System.Xml.Serialization.XmlArrayAttribute("sheetViews")]
        [System.Xml.Serialization.XmlArrayItemAttribute("sheetView", IsNullable=false)]
        public CT_SheetView[] sheetViews;

        [System.Xml.Serialization.XmlElementAttribute("sheetFormatPr")]
        public CT_SheetFormatPr sheetFormatPr;

        [System.Xml.Serialization.XmlArrayAttribute("cols")]
        [System.Xml.Serialization.XmlArrayItemAttribute("col", IsNullable=false)]
        public CT_Col[] cols;

        [System.Xml.Serialization.XmlArrayAttribute("sheetData")]
        [System.Xml.Serialization.XmlArrayItemAttribute("row", IsNullable=false)]
        public CT_Row[] sheetData;

        [System.Xml.Serialization.XmlElementAttribute("mergeCells")]
        public CT_MergeCells mergeCells;

        [System.Xml.Serialization.XmlElementAttribute("printOptions")]
        public CT_PrintOptions printOptions;

        [System.Xml.Serialization.XmlElementAttribute("pageMargins")]
        public CT_PageMargins pageMargins;

        [System.Xml.Serialization.XmlElementAttribute("headerFooter")]
        public CT_HeaderFooter headerFooter;

        [System.Xml.Serialization.XmlElementAttribute("drawing")]
        public CT_Drawing drawing;

        [System.Xml.Serialization.XmlElementAttribute("legacyDrawing")]
        public CT_LegacyDrawing legacyDrawing;
    }
}
