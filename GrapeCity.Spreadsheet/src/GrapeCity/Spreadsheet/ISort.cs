namespace GrapeCity.Spreadsheet
{
    /// <summary>A sort of a range by its sort fields.</summary>
    public interface ISort
    {
        Reference Range { get; }

        ISortFields SortFields { get; }

        YesNoGuess Header { get; set; }

        SortOrientation Orientation { get; set; }

        bool MatchCase { get; set; }

        void SetRange(Reference range);

        /// <summary>Sorts the range.</summary>
        void Apply();
    }
}
