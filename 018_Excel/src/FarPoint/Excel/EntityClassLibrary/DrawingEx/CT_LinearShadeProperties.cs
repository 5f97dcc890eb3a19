/*
 * Maps the lin element with one int attribute, ang, which is written only while angSpecified is
 * true; reading sets the flag when ang is present.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The direction of a linear gradient.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_LinearShadeProperties
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ang;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool angSpecified;
    }
}
