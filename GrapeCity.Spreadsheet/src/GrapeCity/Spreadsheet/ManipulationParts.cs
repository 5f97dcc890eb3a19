namespace GrapeCity.Spreadsheet
{
    /// <summary>Which parts of cells a <see cref="ManipulationOptions"/> value names (None and All name every part).</summary>
    internal static class ManipulationParts
    {
        private static bool Every(ManipulationOptions o) => o == ManipulationOptions.All || o == ManipulationOptions.None
            || (o & (ManipulationOptions.Everything | ManipulationOptions.EntireData)) != 0 && (o & (ManipulationOptions.EntireStyle | ManipulationOptions.Everything)) != 0;

        public static bool Values(ManipulationOptions o) => Every(o) || (o & (ManipulationOptions.Values | ManipulationOptions.Value | ManipulationOptions.ClearValues
            | ManipulationOptions.Data | ManipulationOptions.AllData | ManipulationOptions.Contents | ManipulationOptions.CellValueFormula | ManipulationOptions.EntireData
            | ManipulationOptions.Everything | ManipulationOptions.RemoveData)) != 0;

        public static bool Formulas(ManipulationOptions o) => Every(o) || (o & (ManipulationOptions.Formulas | ManipulationOptions.Formula | ManipulationOptions.FormulaCell
            | ManipulationOptions.ClearExistingFormulas | ManipulationOptions.Data | ManipulationOptions.AllData | ManipulationOptions.Contents
            | ManipulationOptions.CellValueFormula | ManipulationOptions.EntireData | ManipulationOptions.Everything | ManipulationOptions.RemoveData)) != 0;

        public static bool Styles(ManipulationOptions o) => Every(o) || (o & (ManipulationOptions.Style | ManipulationOptions.Format | ManipulationOptions.Formatting
            | ManipulationOptions.CellFormat | ManipulationOptions.ClearStyles | ManipulationOptions.EntireStyle | ManipulationOptions.DefaultStyle
            | ManipulationOptions.Everything)) != 0;

        public static bool Comments(ManipulationOptions o) => Every(o) || (o & (ManipulationOptions.Comments | ManipulationOptions.Everything)) != 0;

        public static bool Hyperlinks(ManipulationOptions o) => Every(o) || (o & ManipulationOptions.Everything) != 0;
    }
}
