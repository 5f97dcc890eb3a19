namespace FarPoint.Win
{
    /// <summary>
    /// Support for the vertical alignment with editors.
    /// </summary>
    public interface IVerticalAlignmentSupport
    {
        /// <summary>
        /// Updates the bounds of the editor control.
        /// </summary>
        void UpdateEditorBounds();

        /// <summary>
        /// Gets or sets whether vertical alignment is supported.
        /// </summary>
        bool AllowEditorVerticalAlignment { get; set; }
    }
}
