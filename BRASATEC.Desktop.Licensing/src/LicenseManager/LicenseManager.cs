namespace BRASATEC.Desktop.Licensing.LicenseManager
{
    /// <summary>
    /// The licence manager of the desktop programs. Licences are issued and installed by the
    /// licensing service only; this build has none installed and no way to make one, so every
    /// limit is 0 and the runs stop after their first respondent.
    /// </summary>
    public class LicenseManager : ILicenseManager
    {
        public int GetLicenseLimit(ProductCode product, LicenseComponent component)
        {
            // No licence is installed for any product.
            return 0;
        }
    }
}
