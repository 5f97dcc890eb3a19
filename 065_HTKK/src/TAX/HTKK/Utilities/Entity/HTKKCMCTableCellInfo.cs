namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// A column of a dynamic table. CellTemplate holds its column (and the template row);
    /// indexColumnSelectedValue, ChildValue and ParentValue name related columns by their letters.
    /// </summary>
    public class HTKKCMCTableCellInfo
    {
        public string Path { get; set; }
        public string Controltype { get; set; }
        public string DefaultValue { get; set; }
        public HTKKCMCCellBasicInfo CellTemplate { get; set; }
        public string indexColumnSelectedValue { get; set; }
        public string ChildValue { get; set; }
        public string ParentValue { get; set; }
        public HTKKCMCValidateInfo Validate { get; set; }

        public HTKKCMCTableCellInfo()
        {
            Controltype = "";
            DefaultValue = "";
            Validate = new HTKKCMCValidateInfo();
        }
    }
}
