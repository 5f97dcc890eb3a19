/*
 * Maps the plot area region for XmlSerializer, writing the optional plot surface before the
 * series.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_PlotAreaRegion
    {
        [System.Xml.Serialization.XmlElementAttribute("plotSurface")]
        public CT_PlotSurface plotSurface;

        private CT_Series[] seriesField;

        /// <summary>
        /// XmlSerializer uses this property, which only wraps seriesField. Each entry is one
        /// "series" element, and null writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("series")]
        public CT_Series[] series
        {
            get
            {
                return this.seriesField;
            }
            set
            {
                this.seriesField = value;
            }
        }
    }
}
