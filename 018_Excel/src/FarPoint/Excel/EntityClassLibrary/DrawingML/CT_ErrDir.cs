/*
 * Wraps one enum value as the val attribute of errDir.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The direction of error bars (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_ErrDir
    {
        /// <summary>
        /// It has no Specified flag, so val is always written.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_ErrDir val;
    }
}
