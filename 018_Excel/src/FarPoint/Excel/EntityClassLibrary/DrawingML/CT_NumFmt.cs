/*
 * Holds a number format as a format code plus a flag saying whether the format follows the source
 * data.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The number format of an axis or of data labels.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_NumFmt
    {
        /// <summary>
        /// Written only when non-null.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string formatCode;

        /// <summary>
        /// Because it pairs with sourceLinkedSpecified, this is written only when that flag is
        /// true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool sourceLinked;

        /// <summary>
        /// XmlSerializer sets this to true on reading when sourceLinked was present; callers must
        /// set it to true before saving, or sourceLinked is dropped.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sourceLinkedSpecified;
    }
}
