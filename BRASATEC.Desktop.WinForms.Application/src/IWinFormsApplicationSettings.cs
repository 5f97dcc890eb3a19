namespace BRASATEC.Desktop.WinForms.Application
{
    using System.Drawing;

    using BRASATEC.Desktop.Application.Abstractions;

    /// <summary>
    /// The settings of a desktop program, kept between runs: they are loaded when it starts and
    /// saved when it ends.
    /// </summary>
    public interface IWinFormsApplicationSettings : IApplicationSettings
    {
        new System.Globalization.CultureInfo CurrentCulture { get; set; }

        /// <summary>
        /// Remembers where each kind of window was last shown.
        /// </summary>
        IFormStateManager FormStateManager { get; }

        /// <summary>
        /// The folder new projects are created in by default.
        /// </summary>
        string ProjectFolder { get; set; }

        /// <summary>
        /// The most recently used project files, newest first; empty strings fill unused places.
        /// </summary>
        string[] MostRecentlyUsed { get; set; }

        StartupOption StartupOption { get; set; }

        VersionCheckOptions UpdateCheckOption { get; set; }

        /// <summary>
        /// The font data files and reports are shown in.
        /// </summary>
        Font DataEditorFont { get; set; }

        /// <summary>
        /// The value of the setting with the given property name; null when there is none.
        /// </summary>
        object GetSetting(string strSettingName);

        /// <summary>
        /// False when the settings could not be read; they are then the defaults.
        /// </summary>
        bool Load(IUserInteraction userInteraction);

        bool Save(IUserInteraction userInteraction);
    }
}
