/*
 * Lists the fill patterns with member names that are their XML strings; none is 0 and is what a
 * field holds until set.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>Fill patterns.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public enum ST_PatternType
    {
        none,
        solid,
        mediumGray,
        darkGray,
        lightGray,
        darkHorizontal,
        darkVertical,
        darkDown,
        darkUp,
        darkGrid,
        darkTrellis,
        lightHorizontal,
        lightVertical,
        lightDown,
        lightUp,
        lightGrid,
        lightTrellis,
        /// <summary>
        /// gray125 and gray0625 are the last two members, with values 17 and 18; their names are
        /// the XML strings as written.
        /// </summary>
        gray125,
        gray0625,
    }
}
