namespace BRASATEC.Extensions.File.Core
{
    using System.IO;

    public static class FileLockStatus
    {
        /// <summary>
        /// Whether another program holds the file open so that it cannot be opened exclusively. A
        /// missing file is not open.
        /// </summary>
        /// <param name="fileName">The file to test.</param>
        /// <param name="readOnly">Test an exclusive read instead of an exclusive read and write.</param>
        public static bool IsFileOpen(string fileName, bool readOnly)
        {
            if (!System.IO.File.Exists(fileName))
            {
                return false;
            }

            try
            {
                using (new FileStream(fileName, FileMode.Open, readOnly ? FileAccess.Read : FileAccess.ReadWrite, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
        }
    }
}
