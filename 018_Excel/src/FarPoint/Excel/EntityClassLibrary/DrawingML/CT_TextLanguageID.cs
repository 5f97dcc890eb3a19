/*
 * Wraps a language tag string in the chart namespace as a single val attribute, which is omitted
 * when null.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The editing language of a chart (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_TextLanguageID
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string val;
    }
}
