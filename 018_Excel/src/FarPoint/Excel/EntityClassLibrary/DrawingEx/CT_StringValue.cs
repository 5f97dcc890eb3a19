/*
 * Maps a cached string point: its index as an attribute and its string as the element text.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>One cached string.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_StringValue
    {
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value;

        /// <summary>
        /// idx has no Specified flag, so it is always written, 0 when unset.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint idx;
    }
}
