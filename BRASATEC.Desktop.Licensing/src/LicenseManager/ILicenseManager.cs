namespace BRASATEC.Desktop.Licensing.LicenseManager
{
    /// <summary>
    /// Answers what the installed licence allows.
    /// </summary>
    public interface ILicenseManager
    {
        /// <summary>
        /// The limit the licence of the product sets on the component; 0 without a licence.
        /// </summary>
        int GetLicenseLimit(ProductCode product, LicenseComponent component);
    }
}
