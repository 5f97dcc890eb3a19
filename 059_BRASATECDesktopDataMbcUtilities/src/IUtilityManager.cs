/*
 * Declares how utility archives kept in a working folder are listed, created, opened, renamed and
 * removed, how each archive's metadata and settings are read, and how a change notification is
 * raised. Callers name archives by a plain label, and the implementation maps that label to a
 * file.
 */
using System.Collections.Generic;
using BRASATEC.Files.Archive;

namespace BRASATEC.Desktop.Data.Mbc.Utilities
{
    public interface IUtilityManager
    {
        event System.EventHandler UtilitiesChanged;

        string WorkingFolder { get; }
        string UtilityFileFilter { get; }
        string DefaultProjectIDFile { get; }
        string DefaultSettingsFile { get; }
        string DefaultUtilitiesFile { get; }

        IEnumerable<string> ArchiveList { get; }
        void UpdateStatus();
        string RequestUniqueArchiveLabel(string strCandidate);

        BRASATECArchive CreateArchive(string strArchive);
        BRASATECArchive OpenArchive(string strArchive);
        void RemoveArchive(string strArchive);
        bool DoesArchiveExist(string strArchive);
        /// <summary>
        /// In UtilityManager this returns false without changing anything when the new name is
        /// already taken.
        /// </summary>
        bool RenameArchive(string strOldArchive, string strNewArchive);

        UtilityArchiveInfo GetArchiveInfo(string strArchive);
        string GetArchiveSettings(string strArchive);
    }
}
