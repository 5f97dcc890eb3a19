using System.Collections.Generic;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// The column layout of a dynamic table and the path of one row node below the table node.
    /// </summary>
    public class HTKKCMCRowInfo
    {
        public string RowPath { get; set; }
        public List<HTKKCMCTableCellInfo> Cells { get; set; }

        public HTKKCMCRowInfo()
        {
            Cells = new List<HTKKCMCTableCellInfo>();
        }
    }
}
