namespace BRASATEC.Desktop.Licensing.LicenseManager
{
    /// <summary>
    /// The licensed products.
    /// </summary>
    public enum ProductCode
    {
        /// <summary>
        /// The menu-based choice programs: counts, build, logit, HB and simulation.
        /// </summary>
        MBC,

        /// <summary>
        /// The HB regression programs.
        /// </summary>
        HbReg
    }
}
