namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The state of the border editor's preview: the preview layout shown for the selection (one
    /// cell, two rows, two columns or two by two, which is also the index of the preview sheet), the
    /// border of the selection the custom border dialog starts from, the border that dialog gave
    /// back (applied as a whole instead of the per-side lines), and whether that border is pending
    /// for the outline or for the inside lines of the selection.
    /// </summary>
    internal class BorderPreviewControl
    {
        internal global::Mode CurrentSelection { get; set; }

        internal IBorder SourceBorder { get; set; }

        internal IBorder CachedBorder { get; set; }

        internal bool HasPendingClear { get; set; }

        internal bool HasPendingSelection { get; set; }
    }
}
