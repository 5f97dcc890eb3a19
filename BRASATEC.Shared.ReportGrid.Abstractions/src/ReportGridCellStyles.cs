namespace BRASATEC.Shared.ReportGrid.Abstractions
{
    using System;

    /// <summary>
    /// The look of a cell; the flags combine, for example Underline | Bold.
    /// </summary>
    [Flags]
    public enum ReportGridCellStyles
    {
        /// <summary>
        /// Plain cell without border.
        /// </summary>
        Normal = 0,
        Bold = 1 << 0,
        Italic = 1 << 1,
        Underline = 1 << 2,

        /// <summary>
        /// A thin border around the cell.
        /// </summary>
        Border = 1 << 3,

        /// <summary>
        /// A border around the block the cell belongs to.
        /// </summary>
        OutlineBorder = 1 << 4,
        TopBorder = 1 << 5,
        BottomBorder = 1 << 6,

        /// <summary>
        /// A border with the text indented, for labels under a heading.
        /// </summary>
        IndentedBorder = 1 << 7,

        /// <summary>
        /// A border closing a table, below its last row.
        /// </summary>
        FinalBorder = 1 << 8,

        /// <summary>
        /// Dotted leader lines.
        /// </summary>
        Dots = 1 << 9,

        /// <summary>
        /// A shaded background.
        /// </summary>
        Shade = 1 << 10,

        /// <summary>
        /// The text stays on one line.
        /// </summary>
        NoWrap = 1 << 11
    }
}
