/*
 * Holds the picture-specific non-visual properties: an extension list and whether resizing keeps
 * the picture relative to its original size.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Picture-specific non-visual properties.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_NonVisualPictureProperties
    {
        /// <summary>
        /// Written only when non-null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("extLst")]
        public CT_OfficeArtExtensionList extLst;

        /// <summary>
        /// Defaults to true, so the attribute is written only when false, and a missing attribute
        /// reads back as true.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(true)]
        [System.Xml.Serialization.XmlAttributeAttribute("preferRelativeResize")]
        public bool preferRelativeResize = true;
    }
}
