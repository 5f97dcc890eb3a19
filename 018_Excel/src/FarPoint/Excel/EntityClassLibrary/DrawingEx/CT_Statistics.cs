/*
 * Maps the statistics element, whose only content is an optional quartileMethod attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>How a box and whisker series computes its quartiles.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_Statistics
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_QuartileMethod quartileMethod;

        /// <summary>
        /// quartileMethod is written only when this is true; otherwise the element stays empty.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool quartileMethodSpecified;
    }
}
