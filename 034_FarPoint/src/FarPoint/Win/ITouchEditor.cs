namespace FarPoint.Win
{
    /// <summary>
    /// Describes touch functionality of editors.
    /// </summary>
    public interface ITouchEditor
    {
        /// <summary>
        /// Gets or sets a value indicating whether the grippers when selection in the editor appear.
        /// </summary>
        bool ShowGrippers { get; set; }
    }
}
