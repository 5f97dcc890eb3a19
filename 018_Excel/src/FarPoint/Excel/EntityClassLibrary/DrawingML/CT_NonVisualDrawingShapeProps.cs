/*
 * Holds the shape-specific non-visual properties: an optional extension list and whether the shape
 * is a text box.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Whether a shape is a text box.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_NonVisualDrawingShapeProps
    {
        /// <summary>
        /// Omitted when null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("extLst")]
        public CT_OfficeArtExtensionList extLst;

        /// <summary>
        /// The attribute appears only when true; reading a shape without it leaves false.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("txBox")]
        public bool txBox = false;
    }
}
