namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Settings for iterative calculation. When Iteration is on, recalculation repeats until
    /// MaximumIterations is reached or successive results differ by less than MaximumChange.
    /// </summary>
    public interface IIterationSupport
    {
        /// <summary>
        /// Specifies a value that indicates whether the iteration is used for calculation.
        /// </summary>
        bool Iteration{ get; set; }
        /// <summary>
        /// Specifies the maximum number of iterations of the calculation will be carried out to solve for a definite result.
        /// </summary>
        int MaximumIterations { get; set; }
        /// <summary>
        /// Specifies the maximum change which indicates the target result between two iterative calculations.
        /// </summary>
        double MaximumChange { get; set; }
    }
}
