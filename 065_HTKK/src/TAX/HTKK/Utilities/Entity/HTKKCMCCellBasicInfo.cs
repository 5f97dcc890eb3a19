namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// A cell position on a declaration sheet, 1-based, as written in the templates ("E_12" is
    /// column E, row 12), with the value read from or written to it.
    /// </summary>
    public class HTKKCMCCellBasicInfo
    {
        public int Index { get; set; }
        public int RowIndex { get; set; }
        public int ColIndex { get; set; }
        public string Value { get; set; }

        public HTKKCMCCellBasicInfo()
        {
            Value = "";
        }

        /// <summary>
        /// Reads an id of the form letters + "_" + row, e.g. "BE_20".
        /// </summary>
        public HTKKCMCCellBasicInfo(string cellID) : this()
        {
            string[] parts = cellID.Split('_');
            ColIndex = TAX.HTKK.Utilities.Core.HTKKFile.ColumnLettersToIndex(parts[0]);
            RowIndex = int.Parse(parts[1]);
        }

        public HTKKCMCCellBasicInfo Clone()
        {
            return (HTKKCMCCellBasicInfo)MemberwiseClone();
        }
    }
}
