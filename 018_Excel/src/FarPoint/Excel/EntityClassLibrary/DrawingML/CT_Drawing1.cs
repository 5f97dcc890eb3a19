namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The drawing part of a worksheet: its shapes, pictures, charts and groups, each held by a two-cell, one-cell or absolute anchor.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing")]
    [System.Xml.Serialization.XmlRootAttribute("wsDr", Namespace="http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing", IsNullable=false)]
    public class CT_Drawing1
    {
        public CT_Drawing1()
        {
        }

        /// <summary>A sheet drawing to be written for the host, with the drawing data the host kept from the file it read.</summary>
        public CT_Drawing1(IUnsupportedData unsupportedData, short sheetIndex)
        {
            UnsupportedData = unsupportedData;
            SheetIndex = sheetIndex;
        }

        /// <summary>The host's kept drawing data; null for none. (Not yet written into the part.)</summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public IUnsupportedData UnsupportedData;

        /// <summary>The sheet the drawing belongs to.</summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public short SheetIndex;

        [System.Xml.Serialization.XmlElementAttribute("twoCellAnchor")]
        public CT_TwoCellAnchor[] twoCellAnchor;

        [System.Xml.Serialization.XmlElementAttribute("oneCellAnchor")]
        public CT_OneCellAnchor[] oneCellAnchor;

        [System.Xml.Serialization.XmlElementAttribute("absoluteAnchor")]
        public CT_AbsoluteAnchor[] absoluteAnchor;
    }
}
