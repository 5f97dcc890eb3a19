namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The scaling of a category axis of an extended chart (its gap width, "auto" or a number).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_CategoryAxisScaling
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string gapWidth;
    }
}
