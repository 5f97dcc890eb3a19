namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The error bars of a series.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_ErrBars
    {
        [System.Xml.Serialization.XmlElementAttribute("errDir")]
        public CT_ErrDir errDir;

        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public CT_ShapeProperties spPr;

        /// <summary>
        /// Resolves the theme colours of the error bars' line and fill against the theme, so that
        /// the bars keep their colours when written without it.
        /// </summary>
        internal void ApplyStyleSheet(CT_OfficeStyleSheet theme)
        {
            if (spPr == null)
                return;
            ResolveSchemeColor(spPr.solidFill, theme);
            if (spPr.ln != null)
                ResolveSchemeColor(spPr.ln.solidFill, theme);
        }

        private static void ResolveSchemeColor(CT_SolidColorFillProperties fill, CT_OfficeStyleSheet theme)
        {
            if (fill == null || fill.schemeClr == null)
                return;
            System.Drawing.Color? color = FarPoint.Excel.ExcelXMLHelpers.GetColorByDrawingColor(fill.schemeClr, theme);
            if (color == null)
                return;
            fill.schemeClr = null;
            fill.srgbClr = FarPoint.Excel.ExcelXMLHelpers.GetDrawingColorByColor(color.Value);
        }
    }
}
