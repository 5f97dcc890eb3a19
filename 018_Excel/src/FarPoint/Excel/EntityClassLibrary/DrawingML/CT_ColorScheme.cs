/*
 * Serialises a theme's colour scheme. Each slot is a separate CT_Color field mapped to the element
 * of the same name, and the scheme name is written as an attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The twelve colours of a theme: two dark and two light colours, six accents and the two hyperlink colours.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_ColorScheme
    {
        /// <summary>
        /// The first dark slot. The dk and lt pairs are separate fields, so each one maps to its
        /// own element name.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("dk1")]
        public CT_Color dk1;

        [System.Xml.Serialization.XmlElementAttribute("lt1")]
        public CT_Color lt1;

        [System.Xml.Serialization.XmlElementAttribute("dk2")]
        public CT_Color dk2;

        [System.Xml.Serialization.XmlElementAttribute("lt2")]
        public CT_Color lt2;

        /// <summary>
        /// accent1 to accent6 are the six accent slots. They are declared one by one rather than as
        /// an array, because each needs its own element name.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("accent1")]
        public CT_Color accent1;

        [System.Xml.Serialization.XmlElementAttribute("accent2")]
        public CT_Color accent2;

        [System.Xml.Serialization.XmlElementAttribute("accent3")]
        public CT_Color accent3;

        [System.Xml.Serialization.XmlElementAttribute("accent4")]
        public CT_Color accent4;

        [System.Xml.Serialization.XmlElementAttribute("accent5")]
        public CT_Color accent5;

        [System.Xml.Serialization.XmlElementAttribute("accent6")]
        public CT_Color accent6;

        /// <summary>
        /// The colour for hyperlinks; folHlink is the colour for followed ones.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("hlink")]
        public CT_Color hlink;

        [System.Xml.Serialization.XmlElementAttribute("folHlink")]
        public CT_Color folHlink;

        /// <summary>
        /// The scheme name, written as an attribute; null leaves the attribute out.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string name;
    }
}
