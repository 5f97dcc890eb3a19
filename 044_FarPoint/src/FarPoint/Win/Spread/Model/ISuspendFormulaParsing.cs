namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Provides a pair of method that is used to choose whether a formula is parsed or not.
    /// </summary>
    public interface ISuspendFormulaParsing
    {
        /// <summary>
        /// Suspends the parsing of a formula (more than one).
        /// </summary>
        void SuspendFormulaParsing();

        /// <summary>
        /// Resumes the parsing of a formula.
        /// </summary>
        void ResumeFormulaParsing();
    }
}
