/*
 * Holds the group-specific non-visual properties, which here consist only of an optional extension
 * list.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Group-specific non-visual properties.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_NonVisualGroupDrawingShapeProps
    {
        /// <summary>
        /// A null list writes an empty element with no children.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("extLst")]
        public CT_OfficeArtExtensionList extLst;
    }
}
