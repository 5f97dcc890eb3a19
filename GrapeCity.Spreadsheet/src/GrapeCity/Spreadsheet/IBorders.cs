namespace GrapeCity.Spreadsheet
{
    /// <summary>The border lines of a range or a style; setting the style or colour here sets the four edges.</summary>
    public interface IBorders : IBorder
    {
        IBorder this[BordersIndex index] { get; }

        /// <summary>Sets the lines <paramref name="border"/> sets, keeping the others.</summary>
        void ApplyBorder(Border border);
    }
}
