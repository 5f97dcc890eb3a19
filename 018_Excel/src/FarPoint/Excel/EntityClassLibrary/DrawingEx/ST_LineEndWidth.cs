/*
 * Names the widths of a line end decoration; XmlSerializer uses each name as its XML text.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The width of a line end decoration.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ST_LineEndWidth
    {
        /// <summary>
        /// sm is 0, the default of an unset field.
        /// </summary>
        sm,
        med,
        lg,
    }
}
