/*
 * Maps a preset dash element whose only content is an optional val attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>A preset dash of a line.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_PresetLineDashProperties
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_PresetLineDashVal val;

        /// <summary>
        /// This must be true for val to be written, and XmlSerializer sets it when val is read.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool valSpecified;
    }
}
