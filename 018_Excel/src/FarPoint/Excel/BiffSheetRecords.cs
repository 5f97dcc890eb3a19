using System.Collections.Generic;

namespace FarPoint.Excel
{
    /// <summary>
    /// The records of one sheet substream of an opened workbook, kept in file order.
    /// </summary>
    internal class BiffSheetRecords
    {
        public List<IBiff8Structure> Structures { get; } = new List<IBiff8Structure>();
    }
}
