using System;
using System.IO;

namespace BRASATEC.Legacy.Tests
{
    /// <summary>
    /// A temporary folder for the small files a test writes.
    /// </summary>
    public sealed class StudyFiles : IDisposable
    {
        /// <summary>
        /// A fresh GUID per instance keeps tests from sharing or overwriting each other's files.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "cbc-" + Guid.NewGuid().ToString("N"));

        public StudyFiles()
        {
            Directory.CreateDirectory(Folder);
        }

        public string Write(string strName, params string[] lines)
        {
            string strPath = Path.Combine(Folder, strName);
            File.WriteAllLines(strPath, lines);
            return strPath;
        }

        public void Dispose()
        {
            // Recursive, so everything the test wrote goes with the folder. Throws if a file in it
            // is still open.
            Directory.Delete(Folder, true);
        }
    }
}
