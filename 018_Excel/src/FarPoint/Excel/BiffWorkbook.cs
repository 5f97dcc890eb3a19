using System.Collections.Generic;

namespace FarPoint.Excel
{
    /// <summary>
    /// The records of an opened .xls workbook: the workbook globals and, per sheet, its kind and
    /// its records. A save with document caching writes records that the host does not supply
    /// (defined names without formulas, object formulas) back from here, and the control streams
    /// of the file.
    /// </summary>
    internal class BiffWorkbook
    {
        /// <summary>The records of the workbook globals substream.</summary>
        public List<IBiff8Structure> Records { get; } = new List<IBiff8Structure>();

        public List<BiffSheetRecords> SheetBlocks { get; } = new List<BiffSheetRecords>();

        /// <summary>The kind of each sheet, parallel to SheetBlocks.</summary>
        public List<SheetKind> SheetKinds { get; } = new List<SheetKind>();

        /// <summary>The ActiveX controls stream of the file; null when it had none.</summary>
        public byte[] ActiveXStream { get; set; }

        /// <summary>The control data stream of the file; null when it had none.</summary>
        public byte[] ControlDataStream { get; set; }
    }
}
