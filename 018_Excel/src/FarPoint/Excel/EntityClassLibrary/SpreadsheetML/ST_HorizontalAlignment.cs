/*
 * Lists the horizontal alignments for XmlSerializer under their member names.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>Horizontal alignments, in the order of the BIFF8 codes.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public enum ST_HorizontalAlignment
    {
        /// <summary>
        /// Values run from general at 0 to distributed at 7, so moving a member changes the numbers
        /// tied to those codes.
        /// </summary>
        general,
        left,
        center,
        right,
        fill,
        justify,
        centerContinuous,
        distributed,
    }
}
