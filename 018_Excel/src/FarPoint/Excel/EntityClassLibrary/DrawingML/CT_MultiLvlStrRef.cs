/*
 * Maps a multi-level string reference of a chart to its formula text, for XmlSerializer.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A multi-level string reference (its formula).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_MultiLvlStrRef
    {
        /// <summary>
        /// Only the formula is kept. A null f writes no f element, and reading a reference without
        /// one leaves f null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("f")]
        public string f;
    }
}
