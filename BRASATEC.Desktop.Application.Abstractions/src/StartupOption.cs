namespace BRASATEC.Desktop.Application.Abstractions
{
    using System.ComponentModel;

    /// <summary>
    /// What the application does when it starts.
    /// </summary>
    public enum StartupOption
    {
        [Description("Show the start page")]
        ShowStartPage,

        [Description("Open the most recent project")]
        OpenMostRecentProject,

        [Description("Start a new project")]
        NewProject
    }
}
