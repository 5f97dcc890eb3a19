/*
 * Binds a preset text warp for XmlSerializer: the prst attribute picks the warp shape, and the
 * avLst wrapper holds the guides that adjust it.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A preset text warp of a text body (prstTxWarp) and its adjust values.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_PresetTextShape
    {
        /// <summary>
        /// Each guide is a gd child inside avLst, and a null array leaves avLst out.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("avLst")]
        [System.Xml.Serialization.XmlArrayItemAttribute("gd", IsNullable=false)]
        public CT_GeomGuide[] avLst;

        /// <summary>
        /// A prst name not listed in ST_TextShapeType makes deserialization fail.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("prst")]
        public ST_TextShapeType prst;
    }
}
