namespace GrapeCity.Spreadsheet
{
    /// <summary>The auto filter of a sheet or a table.</summary>
    public interface IAutoFilter
    {
        IRange Range { get; }

        IFilters Filters { get; }

        /// <summary>Filters the rows again by the current criteria.</summary>
        void ApplyFilter();

        /// <summary>Shows every row again; <paramref name="clearCriteria"/> also drops the criteria.</summary>
        void ShowAllData(bool clearCriteria);
    }
}
