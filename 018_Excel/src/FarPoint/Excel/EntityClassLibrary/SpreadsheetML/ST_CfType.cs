/*
 * Maps each conditional formatting rule kind to its XML string for XmlSerializer; no member
 * carries an XmlEnumAttribute, so each member name is its string.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The kind of a conditional formatting rule.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public enum ST_CfType
    {
        /// <summary>
        /// As the first member, expression has value 0 and is what a field holds until it is set.
        /// </summary>
        expression,
        cellIs,
        colorScale,
        dataBar,
        iconSet,
        top10,
        uniqueValues,
        duplicateValues,
        containsText,
        notContainsText,
        beginsWith,
        endsWith,
        containsBlanks,
        notContainsBlanks,
        containsErrors,
        notContainsErrors,
        timePeriod,
        aboveAverage,
    }
}
