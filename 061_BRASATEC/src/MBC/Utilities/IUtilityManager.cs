/*
 * Contract the utility-run view relies on: run labels for the current project, per-run metadata
 * and settings, creating, opening, renaming and removing run archives, and a UtilitiesChanged
 * event for when the set of runs changes. Labels are plain names, not paths; RenameArchive returns
 * false when the new label is already taken.
 */
using System;
using System.Collections.Generic;
using BRASATEC.Data;

namespace BRASATEC.MBC.Utilities
{
    public interface IUtilityManager
    {
        event EventHandler UtilitiesChanged;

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
        bool RenameArchive(string strOldArchive, string strNewArchive);
        UtilityArchiveInfo GetArchiveInfo(string strArchive);
        string GetArchiveSettings(string strArchive);
    }
}
