namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// A style model whose filter styles can be held while a filter is being re-applied, so that
    /// the rows are not restyled for each intermediate step.
    /// </summary>
    internal interface IFilteredRowSupport3
    {
        /// <summary>
        /// Stops reacting to changes of the filter information until ResumeFilterInfoChanging.
        /// </summary>
        void IgnoreFilterInfoChanging();

        /// <summary>
        /// Reacts to changes of the filter information again.
        /// </summary>
        void ResumeFilterInfoChanging();
    }
}
