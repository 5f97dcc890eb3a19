using System;

/// <summary>
/// A range group model that tells on which side of its groups the summary rows and columns are.
/// </summary>
internal interface ISummaryRowModel
{
    /// <summary>
    /// Gets or sets whether the summary row is below the rows of a group.
    /// </summary>
    bool SummaryBelow { get; set; }

    /// <summary>
    /// Gets or sets whether the summary column is right of the columns of a group.
    /// </summary>
    bool SummaryRight { get; set; }

    /// <summary>
    /// Tells whether the summary side is the default one (below, right).
    /// </summary>
    bool IsSummaryDefault(bool isRowGroup);
}
