/*
 * Wraps the tick label position enum as a single val attribute; with no Specified flag, val is
 * always written.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Where the tick labels of an axis stand (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_TickLblPos
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TickLblPos val;
    }
}
