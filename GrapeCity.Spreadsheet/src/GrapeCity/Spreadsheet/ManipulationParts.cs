namespace GrapeCity.Spreadsheet
{
    /// <summary>The parts of the cells a <see cref="ManipulationOptions"/> value names (the one place that reads its bits).</summary>
    internal static class ManipulationParts
    {
        /// <summary>What rows (columns) reordered inside their block take along: every part but the ones kept over ranges (conditional formats, validations, merges).</summary>
        public const ManipulationOptions Reordered = ManipulationOptions.All & ~(ManipulationOptions.ConditionalFormats | ManipulationOptions.DataValidations | ManipulationOptions.MergedCells);

        public static bool Values(ManipulationOptions o) => (o & ManipulationOptions.Values) != 0;

        public static bool Formulas(ManipulationOptions o) => (o & ManipulationOptions.Formulas) != 0;

        /// <summary>The cell style (its number format included: the model keeps it in the style).</summary>
        public static bool Styles(ManipulationOptions o) => (o & ManipulationOptions.Styles) != 0;

        public static bool Comments(ManipulationOptions o) => (o & ManipulationOptions.Comments) != 0;

        public static bool Hyperlinks(ManipulationOptions o) => (o & ManipulationOptions.Hyperlinks) != 0;

        public static bool ConditionalFormats(ManipulationOptions o) => (o & ManipulationOptions.ConditionalFormats) != 0;

        public static bool DataValidations(ManipulationOptions o) => (o & ManipulationOptions.DataValidations) != 0;

        public static bool Sparklines(ManipulationOptions o) => (o & ManipulationOptions.Sparklines) != 0;

        public static bool MergedCells(ManipulationOptions o) => (o & ManipulationOptions.MergedCells) != 0;
    }
}
