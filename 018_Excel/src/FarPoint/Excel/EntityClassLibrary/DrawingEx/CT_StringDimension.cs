/*
 * Maps a string dimension: a type attribute plus a mixed list of formula and level children.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>A string dimension: its formula and its cached levels.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_StringDimension
    {
        /// <summary>
        /// Entries are written in array order, CT_Formula as "f" and CT_StringLevel as "lvl", and
        /// reading fills the array the same way.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("f", typeof(CT_Formula))]
        [System.Xml.Serialization.XmlElementAttribute("lvl", typeof(CT_StringLevel))]
        public object[] Items;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_StringDimensionType type;
    }
}
