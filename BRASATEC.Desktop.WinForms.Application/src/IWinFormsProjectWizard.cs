namespace BRASATEC.Desktop.WinForms.Application
{
    using System.Windows.Forms;

    /// <summary>
    /// The dialog that collects what a new project is made from; the project view reads its
    /// answers when the dialog is accepted.
    /// </summary>
    public interface IWinFormsProjectWizard
    {
        DialogResult ShowDialog(IWin32Window owner);
    }
}
