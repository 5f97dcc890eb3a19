/*
 * Wraps one enum value as the val attribute of a crosses element.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Where this axis crosses the other one (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_Crosses
    {
        /// <summary>
        /// There is no Specified flag, so val is always written, even when it holds the enum's
        /// first value.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_Crosses val;
    }
}
