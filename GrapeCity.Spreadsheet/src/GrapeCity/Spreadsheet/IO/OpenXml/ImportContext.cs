namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>What reading a spreadsheet file needs: the unit converter and the options.</summary>
    public class ImportContext
    {
        public ImportContext(UnitConverter converter)
        {
            Converter = converter ?? new UnitConverter(96);
        }

        public UnitConverter Converter { get; }

        public ImportOptions Options { get; set; }

        /// <summary>The package of the file being read (set by the reader that opened it), or null.</summary>
        public System.IO.Packaging.Package Package { get; set; }

        /// <summary>The sheet being read, or null.</summary>
        public Worksheet Worksheet { get; set; }
    }
}
