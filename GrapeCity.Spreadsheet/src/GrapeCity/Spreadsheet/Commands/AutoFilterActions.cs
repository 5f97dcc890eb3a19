namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>What a <see cref="FilterCommand"/> does to an auto filter.</summary>
    public enum AutoFilterActions
    {
        /// <summary>Filters a column by the command's criteria.</summary>
        Filter = 0,

        /// <summary>Drops the filters of a column (of every column for column -1) and shows the rows again.</summary>
        Clear = 1,

        /// <summary>Filters the rows again by the filters there are (after the data changed).</summary>
        Reapply = 2,
    }
}
