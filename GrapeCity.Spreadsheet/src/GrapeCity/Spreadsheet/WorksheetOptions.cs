namespace GrapeCity.Spreadsheet
{
    /// <summary>Display options of a sheet.</summary>
    public class WorksheetOptions
    {
        /// <summary>The width in pixels of the line between frozen and scrolling panes.</summary>
        public int FrozenLineThickness { get; set; } = 1;

        /// <summary>The colour of the frozen line (empty for the gridline colour).</summary>
        public Color FrozenLineColor { get; set; }

        /// <summary>Puts every option back to its default (a sheet being reset).</summary>
        public void Delete()
        {
            FrozenLineThickness = 1;
            FrozenLineColor = default(Color);
        }
    }
}
