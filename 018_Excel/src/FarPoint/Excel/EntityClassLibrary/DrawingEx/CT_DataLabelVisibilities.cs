/*
 * Maps three optional bool attributes. Each is paired with a Specified flag that the XML
 * serializer checks before writing the attribute and sets when reading finds it.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>Which parts the data labels show.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_DataLabelVisibilities
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool seriesName;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool seriesNameSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool categoryName;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool categoryNameSpecified;

        /// <summary>
        /// Setting value = true alone writes nothing; valueSpecified must also be true, and the
        /// same holds for seriesName and categoryName.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool value;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool valueSpecified;
    }
}
