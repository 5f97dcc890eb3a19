namespace FarPoint.Win.Chart
{
    /// <summary>Specifies how text should be displayed in a chart.</summary>
    [System.ComponentModel.Editor("FarPoint.Win.Chart.Design.TextDirectionEditor, FarPoint.Win.Chart.Design", typeof(System.Drawing.Design.UITypeEditor))]
    [System.Serializable]
    public enum TextDirection
    {
        /// <summary>The text is horizontal.</summary>
        Horizontal = 0,
        /// <summary>The text is vertical.</summary>
        Vertical = 1,
        /// <summary>The text is vertical from right to left.</summary>
        VerticalRTL = 2,
        /// <summary>The text is rotated to a 90 degree.</summary>
        Rotate90Degree = 3,
        /// <summary>The text is rotated to a 270 degree.</summary>
        Rotate270Degree = 4,
        /// <summary>Each character is horizontal and stacked vertically.</summary>
        Stacked = 5,
        /// <summary>Each character is horizontal and stacked vertically from right to left.</summary>
        StackedRTL = 6
    }
}
