using System.Collections.Generic;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// The values of one table row, in the order of the table's columns.
    /// </summary>
    public class HTKKCMCRowValue
    {
        public List<string> RowValue { get; set; }

        public HTKKCMCRowValue()
        {
            RowValue = new List<string>();
        }
    }
}
