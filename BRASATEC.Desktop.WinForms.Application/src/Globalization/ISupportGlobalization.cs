namespace BRASATEC.Desktop.WinForms.Application.Globalization
{
    /// <summary>
    /// A control that takes its texts from a globalization manager under its tag.
    /// </summary>
    public interface ISupportGlobalization
    {
        string GlobalizationTag { get; set; }

        void GetGlobalizationInfo(IGlobalizationManager manager);
    }
}
