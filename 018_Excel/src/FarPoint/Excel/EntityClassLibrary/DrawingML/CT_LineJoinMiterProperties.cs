/*
 * Maps a miter join for XmlSerializer, with an optional lim attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Mitered line joins and their limit.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_LineJoinMiterProperties
    {
        [System.Xml.Serialization.XmlAttributeAttribute("lim")]
        public int lim;

        /// <summary>
        /// lim is written only when limSpecified is true. Reading the attribute sets the flag.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool limSpecified;
    }
}
