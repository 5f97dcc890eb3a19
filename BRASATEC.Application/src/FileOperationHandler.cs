namespace BRASATEC.Application
{
    /// <summary>
    /// Tells of an operation on a file, by its path.
    /// </summary>
    public delegate void FileOperationHandler(string strFile);
}
