/*
 * Maps a scatter chart element whose fields serialize as child elements in declaration order:
 * style, varyColors, series, then axis ids.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A scatter chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_ScatterChart
    {
        /// <summary>
        /// Null leaves scatterStyle out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("scatterStyle")]
        public CT_ScatterStyle scatterStyle;

        [System.Xml.Serialization.XmlElementAttribute("varyColors")]
        public CT_Boolean varyColors;

        /// <summary>
        /// One ser element per item with no wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ser")]
        public CT_ScatterSer[] ser;

        /// <summary>
        /// Each id becomes its own axId element with no wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("axId")]
        public CT_UnsignedInt[] axId;
    }
}
