namespace GrapeCity.Spreadsheet
{
    /// <summary>The comments of a sheet.</summary>
    public interface IComments
    {
        int Count { get; }

        IComment this[int index] { get; }
    }
}
