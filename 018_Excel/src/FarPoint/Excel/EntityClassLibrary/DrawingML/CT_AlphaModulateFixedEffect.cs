namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A fixed opacity of a picture: amt in thousandths of a percent (100000 is opaque).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_AlphaModulateFixedEffect
    {
        [System.ComponentModel.DefaultValueAttribute(100000)]
        [System.Xml.Serialization.XmlAttributeAttribute("amt")]
        public int amt = 100000;
    }
}
