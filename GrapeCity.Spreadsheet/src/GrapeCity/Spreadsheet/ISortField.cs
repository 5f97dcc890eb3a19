namespace GrapeCity.Spreadsheet
{
    /// <summary>One key of a sort.</summary>
    public interface ISortField
    {
        /// <summary>The column (row, for a sort of columns) of the key, relative to the sorted range.</summary>
        Reference Key { get; }

        SortOn SortOn { get; }

        SortOrder Order { get; set; }

        SortDataOption DataOption { get; set; }

        /// <summary>The colour (a <see cref="Fill"/> or <see cref="Color"/>) or <see cref="CfIcon"/> a colour or icon sort puts first.</summary>
        object SortOnValue { get; set; }

        /// <summary>A list order ("Low,Medium,High") the values sort by, or null.</summary>
        string CustomOrder { get; set; }
    }
}
