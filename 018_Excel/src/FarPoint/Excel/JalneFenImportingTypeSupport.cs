using System;


namespace FarPoint.Excel
{
    /// <summary>
    /// Tells importers whether the source is a single xlsx worksheet rather than a whole workbook.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CLSCompliant(false)]
    public interface JalneFenImportingTypeSupport : JalneFenXml
    {
        /// <summary>
        /// Return if the importing type is xlsx worksheet.
        /// </summary>
        bool IsImportingWorksheet { get;}
    }
}
