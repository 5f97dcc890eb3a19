namespace BRASATEC.Desktop.Application.Abstractions
{
    using System.ComponentModel;

    /// <summary>
    /// How often the application is to look for a newer version.
    /// </summary>
    public enum VersionCheckOptions
    {
        [Description("Never")]
        Never,

        [Description("Every week")]
        Weekly,

        [Description("Every month")]
        Monthly
    }
}
