/*
 * Wraps a date-axis time unit enum as a single val attribute; with no Specified flag, val is
 * always written.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A time unit of a date axis (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_TimeUnit
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TimeUnit val;
    }
}
