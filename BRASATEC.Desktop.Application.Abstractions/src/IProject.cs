namespace BRASATEC.Desktop.Application.Abstractions
{
    /// <summary>
    /// A document the application opens, edits and saves: a project file.
    /// </summary>
    public interface IProject
    {
        /// <summary>
        /// The project file; the file is written only on Save.
        /// </summary>
        string GetProjectFileName();

        string GetProjectPath();

        /// <summary>
        /// Writes unsaved changes. With a user interaction the user is asked first: true when
        /// saved (or nothing to save), false when the user declined, null when the user cancelled.
        /// </summary>
        bool? Save(IUserInteraction userInteraction = null);

        /// <summary>
        /// Writes the project under a new file name, which it keeps; returns whether it is still
        /// unsaved.
        /// </summary>
        bool SaveAs(string strNewProjectFile);

        /// <summary>
        /// The user's notes on the project (rich text).
        /// </summary>
        string GetNotes();

        /// <summary>
        /// Stores changed notes; returns whether the project is unsaved.
        /// </summary>
        bool SetNotes(string strNotes);

        /// <summary>
        /// Where the windows of the project were, kept with it.
        /// </summary>
        string UILocation { get; set; }
    }
}
