namespace BRASATEC.Desktop.Data.HbReg.Core
{
    /// <summary>
    /// The data file of a project.
    /// </summary>
    public interface IData
    {
        /// <summary>
        /// Opens the file at its first respondent; the caller closes it.
        /// </summary>
        IDataFile OpenDataFile();
    }
}
