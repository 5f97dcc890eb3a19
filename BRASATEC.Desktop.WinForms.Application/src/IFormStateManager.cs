namespace BRASATEC.Desktop.WinForms.Application
{
    using System.Windows.Forms;

    /// <summary>
    /// Keeps the size and place of the program's windows: an attached window is shown where a
    /// window of its kind was last closed.
    /// </summary>
    public interface IFormStateManager
    {
        void Attach(Form form);
    }
}
