/*
 * Wraps one enum value as the val attribute of dispBlanksAs.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>How blank cells are plotted (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_DispBlanksAs
    {
        /// <summary>
        /// It has no Specified flag or default value, so val is always written.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_DispBlanksAs val;
    }
}
