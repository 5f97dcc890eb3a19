namespace BRASATEC.Desktop.Licensing.LicenseManager
{
    /// <summary>
    /// The parts of a licence that carry a limit.
    /// </summary>
    public enum LicenseComponent
    {
        /// <summary>
        /// How many respondents a run may read past the first one.
        /// </summary>
        Respondents
    }
}
