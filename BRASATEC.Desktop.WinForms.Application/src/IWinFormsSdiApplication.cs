namespace BRASATEC.Desktop.WinForms.Application
{
    using System.Windows.Forms;

    /// <summary>
    /// What the project view asks of the application hosting it.
    /// </summary>
    public interface IWinFormsSdiApplication
    {
        /// <summary>
        /// Shows the help topic (a page of the help file); a null topic shows the contents.
        /// </summary>
        void ShowHelpTopic(string topic, Control owner);
    }
}
