// Stand-in for Excel's Sheets collection: the worksheets of a workbook, numbered from 1.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    public class Sheets
    {
        private readonly List<Worksheet> _sheets = new List<Worksheet>();

        /// <summary>The sheet at a 1-based position, typed as object as the automation model returns it.</summary>
        public object this[object Index] => _sheets[System.Convert.ToInt32(Index) - 1];

        internal void Add(Worksheet sheet)
        {
            _sheets.Add(sheet);
        }
    }
}
