/*
 * Maps a shape's 3-D element, holding only its preset material attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The 3-D properties of a shape.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_Shape3D
    {
        /// <summary>
        /// The initializer and DefaultValue both name warmMatte. A missing attribute reads as
        /// warmMatte, and warmMatte is never written, so only other materials appear in output.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(ST_PresetMaterialType.warmMatte)]
        [System.Xml.Serialization.XmlAttributeAttribute("prstMaterial")]
        public ST_PresetMaterialType prstMaterial = ST_PresetMaterialType.warmMatte;
    }
}
