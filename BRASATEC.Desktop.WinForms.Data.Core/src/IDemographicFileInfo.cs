namespace BRASATEC.Desktop.WinForms.Data.Core
{
    /// <summary>
    /// The demographics file of a project as the demographics file view edits it.
    /// </summary>
    public interface IDemographicFileInfo
    {
        /// <summary>
        /// The file; empty when the project has none.
        /// </summary>
        string DemographicsFile { get; set; }
    }
}
