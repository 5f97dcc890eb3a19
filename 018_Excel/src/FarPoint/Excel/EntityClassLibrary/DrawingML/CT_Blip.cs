namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A picture, named by the relationship to its image part.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_Blip
    {
        /// <summary>The effects on the picture, in file order (an alpha modulation sets its opacity).</summary>
        [System.Xml.Serialization.XmlElementAttribute("alphaModFix", typeof(CT_AlphaModulateFixedEffect))]
        public object[] Items;

        [System.ComponentModel.DefaultValueAttribute("")]
        [System.Xml.Serialization.XmlAttributeAttribute("embed", Namespace="http://schemas.openxmlformats.org/officeDocument/2006/relationships")]
        public string embed = "";

        [System.ComponentModel.DefaultValueAttribute("")]
        [System.Xml.Serialization.XmlAttributeAttribute("link", Namespace="http://schemas.openxmlformats.org/officeDocument/2006/relationships")]
        public string link = "";
    }
}
