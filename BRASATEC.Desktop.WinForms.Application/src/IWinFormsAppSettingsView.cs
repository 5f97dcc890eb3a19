namespace BRASATEC.Desktop.WinForms.Application
{
    /// <summary>
    /// The page of the settings dialog a program provides; it loads the settings when shown and
    /// writes them back on Save, when the user accepts the dialog.
    /// </summary>
    public interface IWinFormsAppSettingsView
    {
        void Save();
    }
}
