namespace BRASATEC.Desktop.WinForms.Core
{
    /// <summary>
    /// Asks for something to be done with a file (view it, edit it, summarize it).
    /// </summary>
    public delegate void FileOperationHandler(string strFile);
}
