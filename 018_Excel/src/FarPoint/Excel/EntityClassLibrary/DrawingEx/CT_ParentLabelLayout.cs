/*
 * Maps one element whose only content is a val attribute. With no Specified flag, val is always
 * written, as the enum's zero value if never set.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>How the labels of parent categories are laid out.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_ParentLabelLayout
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_ParentLabelLayout val;
    }
}
