/*
 * Names the parts of a table style that a style element can format, each written to XML under its
 * member name.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>Table style element kinds.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public enum ST_TableStyleType
    {
        /// <summary>
        /// wholeTable is 0 and is what a field holds until set; values follow declaration order up
        /// to pageFieldLabels at 26 and pageFieldValues at 27.
        /// </summary>
        wholeTable,
        headerRow,
        totalRow,
        firstColumn,
        lastColumn,
        firstRowStripe,
        secondRowStripe,
        firstColumnStripe,
        secondColumnStripe,
        firstHeaderCell,
        lastHeaderCell,
        firstTotalCell,
        lastTotalCell,
        firstSubtotalColumn,
        secondSubtotalColumn,
        thirdSubtotalColumn,
        firstSubtotalRow,
        secondSubtotalRow,
        thirdSubtotalRow,
        /// <summary>
        /// blankRow, value 19, sits between the subtotal rows and the subheadings.
        /// </summary>
        blankRow,
        firstColumnSubheading,
        secondColumnSubheading,
        thirdColumnSubheading,
        firstRowSubheading,
        secondRowSubheading,
        thirdRowSubheading,
        pageFieldLabels,
        pageFieldValues,
    }
}
