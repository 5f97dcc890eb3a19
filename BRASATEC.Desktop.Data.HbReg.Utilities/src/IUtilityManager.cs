namespace BRASATEC.Desktop.Data.HbReg.Utilities
{
    using System;
    using System.Collections.Generic;

    using BRASATEC.Files.Archive;

    /// <summary>
    /// The utility runs of an HB regression project, each a .util archive known by its label.
    /// </summary>
    public interface IUtilityManager
    {
        event EventHandler UtilitiesChanged;

        IEnumerable<string> ArchiveList { get; }

        /// <summary>
        /// The folder files were last exported to, offered for the next export.
        /// </summary>
        string CurrentExportFolder { get; set; }

        BRASATECArchive OpenArchive(string strArchive);

        void RemoveArchive(string strArchive);

        /// <summary>
        /// Returns false when the target label is taken.
        /// </summary>
        bool RenameArchive(string strOldArchive, string strNewArchive);

        /// <summary>
        /// Null when the run cannot be read.
        /// </summary>
        UtilityArchiveInfo GetArchiveInfo(string strArchive);
    }
}
