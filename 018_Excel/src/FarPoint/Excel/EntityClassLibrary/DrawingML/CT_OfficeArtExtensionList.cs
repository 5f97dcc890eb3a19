/*
 * Wraps any number of extension elements under one list element.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A list of extensions.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_OfficeArtExtensionList
    {
        /// <summary>
        /// Each entry is written as an ext element in array order; a null array yields an empty
        /// list.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ext")]
        public CT_OfficeArtExtension[] ext;
    }
}
