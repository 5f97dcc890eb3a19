namespace GrapeCity.Spreadsheet
{
    /// <summary>A page break before a row or column: manual or automatic.</summary>
    public sealed class Break
    {
        public Break(int id, PageBreak attributes)
        {
            Id = id;
            Attributes = attributes;
        }

        /// <summary>The row or column the break is before.</summary>
        public int Id { get; }

        public PageBreak Attributes { get; }
    }
}
