namespace BRASATEC.Desktop.WinForms.Application
{
    using System.Windows.Forms;

    using BRASATEC.Desktop.Application.Abstractions;

    /// <summary>
    /// The view of the one project a single-document application has open. The application asks
    /// it to create, open and close projects, and reads the project's file name and dirty state
    /// for its title. The view may merge its own menu items into the host form's main menu.
    /// </summary>
    public class SdiProjectView : UserControl
    {
        /// <summary>
        /// The open project's file; null when no project is open.
        /// </summary>
        public virtual string ProjectFileName => null;

        /// <summary>
        /// The dirty state of the open project; null when no project is open.
        /// </summary>
        public virtual ISupportDirtyEvents DirtyEvents => null;

        /// <summary>
        /// The file the project described by the wizard will be written to.
        /// </summary>
        public virtual string GetProjectFileName(IWinFormsProjectWizard wizard)
        {
            return null;
        }

        /// <summary>
        /// Creates a project from the wizard's answers; false when it was not created.
        /// </summary>
        public virtual bool CreateProject(IWinFormsProjectWizard wizard, IAdvancedStatus status, IUserInteraction userInteraction)
        {
            return false;
        }

        public virtual bool OpenProject(string projectFileName, IAdvancedStatus status, IUserInteraction userInteraction)
        {
            return false;
        }

        /// <summary>
        /// Closes the open project, asking to save it; Cancel when the user kept it open.
        /// </summary>
        public virtual DialogResult Close(IUserInteraction userInteraction)
        {
            return DialogResult.OK;
        }
    }
}
