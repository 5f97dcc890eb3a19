using System.Collections.Generic;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// The fixed cells above (Header) or below (Footer) the rows of a dynamic table.
    /// </summary>
    public class HTKKCMCSectionInfo
    {
        public List<HTKKCMCCellInfo> StaticCells { get; set; }

        public HTKKCMCSectionInfo()
        {
            StaticCells = new List<HTKKCMCCellInfo>();
        }
    }
}
