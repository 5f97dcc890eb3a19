/*
 * Manages one project's utility archives as .util files in a Utilities subfolder, and creates that
 * folder again when it is missing before listing or creating archives. Archive labels become paths
 * through GetFileName. Each archive's metadata is read from its embedded project ID file and
 * cached by full path. ArchiveList keeps only archives whose metadata names this project, and
 * existence checks, unique labels and the dependency handler all build on that list. Removal and
 * rename evict cache entries and raise UtilitiesChanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRASATEC.Files.Archive;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Shared.UniqueLabelManager;

namespace BRASATEC.Desktop.Data.Mbc.Utilities
{
    public class UtilityManager : IUtilityManager
    {
        /// <summary>
        /// Holds the projectFile argument as given and is compared, ignoring case, with each
        /// archive's Project value.
        /// </summary>
        private readonly string _projectName;
        /// <summary>
        /// Keyed by the full .util path that GetFileName or Directory.GetFiles produces.
        /// ArchiveList and GetArchiveInfo fill it, and RemoveArchive and RenameArchive evict
        /// entries from it.
        /// </summary>
        private readonly Dictionary<string, UtilityArchiveInfo> _infoCache;
        private readonly IUserInteraction _userInteration;

        public UtilityManager(string projectFile, string strFolder, IVariableInfo varinfo, IUserInteraction userInteraction)
        {
            _projectName = projectFile;
            _infoCache = new Dictionary<string, UtilityArchiveInfo>();
            _userInteration = userInteraction;

            WorkingFolder = Path.Combine(strFolder, "Utilities");
            if (!Directory.Exists(WorkingFolder))
            {
                Directory.CreateDirectory(WorkingFolder);
            }
            // varinfo must be non-null here; after this line every dependency change runs the
            // check against all listed archives.
            varinfo.VariableDependencyChanged += Varinfo_VariableDependencyChanged;
        }

        public event EventHandler UtilitiesChanged;

        public string WorkingFolder { get; private set; }
        public string UtilityFileFilter { get { return "*.util"; } }
        public string DefaultProjectIDFile { get { return "projectid.xml"; } }
        public string DefaultSettingsFile { get { return "settings.xml"; } }
        public string DefaultUtilitiesFile { get { return "utilities.csv"; } }

        /// <summary>
        /// Rescans the folder on every access and returns a new list of labels without extension.
        /// For example, Utilities\run1.util becomes "run1", but only if its metadata's Project
        /// matches this project.
        /// </summary>
        public IEnumerable<string> ArchiveList
        {
            get
            {
                CreateUtilityFolder();

                List<string> alist = new List<string>();
                foreach (string f in Directory.GetFiles(WorkingFolder, UtilityFileFilter))
                {
                    try
                    {
                        if (!_infoCache.ContainsKey(f))
                        {
                            // Cached by full path until removed or renamed here, so an archive
                            // replaced under the same name by other means keeps its first metadata.
                            _infoCache[f] = UtilityArchiveInfo.FromString(BRASATECArchive.ExtractFileContents(f, DefaultProjectIDFile));
                        }
                        // Passing true ignores case, so a project recorded as "Demo.prj" matches
                        // "demo.prj".
                        if (string.Compare(_infoCache[f].Project, _projectName, true) == 0)
                        {
                            alist.Add(Path.GetFileNameWithoutExtension(f));
                        }
                    }
                    catch
                    {
                        // skipping any errors reading the archive
                        // project file name and project extraction
                        // by name means directory/file ordering doesn't
                        // matter
                    }
                }
                return alist;
            }
        }

        public void UpdateStatus()
        {
            UtilitiesChanged?.Invoke(this, EventArgs.Empty);
        }

        public string RequestUniqueArchiveLabel(string strCandidate)
        {
            UniqueLabelManager labelManager = new UniqueLabelManager(null, false) { OnlyHandleSuffixes = true };
            // Seeds the label manager with this project's current labels, so the returned label
            // differs from them.
            labelManager.AddRange(ArchiveList, true);
            return labelManager.Uniqueify(strCandidate);
        }

        public BRASATECArchive CreateArchive(string strArchive)
        {
            CreateUtilityFolder();
            return BRASATECArchive.Create(GetFileName(strArchive));
        }

        /// <summary>
        /// Callers must handle two outcomes: a missing file throws FileNotFoundException, and a
        /// file that fails to open returns null.
        /// </summary>
        public BRASATECArchive OpenArchive(string strArchive)
        {
            string file = GetFileName(strArchive);
            if (!File.Exists(file))
            {
                throw new FileNotFoundException(string.Format("The file '{0}' could not be found.  It may have been deleted.", file));
            }
            try
            {
                return BRASATECArchive.Open(file);
            }
            catch
            {
                return null;
            }
        }

        public void RemoveArchive(string strArchive)
        {
            string file = GetFileName(strArchive);
            if (!File.Exists(file))
            {
                throw new FileNotFoundException(string.Format("The file '{0}' could not be found.  It may have been deleted.", file));
            }
            try
            {
                // The cache entry is dropped before the delete, so it is gone even when the delete
                // fails; the metadata is then read again on next use.
                _infoCache.Remove(file);
                File.Delete(file);
            }
            catch
            {
                // quietly ignore permissions errors
            }
            // Raised even when the delete was silently skipped.
            UtilitiesChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool RenameArchive(string strOldArchive, string strNewArchive)
        {
            strOldArchive = GetFileName(strOldArchive);
            strNewArchive = GetFileName(strNewArchive);
            if (!File.Exists(strOldArchive))
            {
                throw new FileNotFoundException(string.Format("The file '{0}' could not be found.  It may have been deleted.", strOldArchive));
            }
            if (File.Exists(strNewArchive))
            {
                return false;
            }
            // The file is copied and then deleted rather than moved, so the new file exists before
            // the old one goes; the overwrite flag does nothing because an existing target already
            // returned false.
            File.Copy(strOldArchive, strNewArchive, true);
            _infoCache.Remove(strOldArchive);
            // The entry for the new path is evicted as well, so its metadata is read fresh from
            // the copied file.
            _infoCache.Remove(strNewArchive);
            try
            {
                File.Delete(strOldArchive);
            }
            catch
            {
                // quietly ignore permissions errors
            }
            UtilitiesChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public bool DoesArchiveExist(string strArchive)
        {
            // The match is ordinal and uses labels from this project only. For example, "Run1" is
            // false when the file is run1.util, and a file owned by another project also gives
            // false.
            return ArchiveList.Contains(strArchive);
        }

        /// <summary>
        /// Unlike ArchiveList, this does not filter by project. It returns null when the file is
        /// missing or its metadata cannot be read.
        /// </summary>
        public UtilityArchiveInfo GetArchiveInfo(string strArchive)
        {
            try
            {
                string file = GetFileName(strArchive);
                if (!_infoCache.ContainsKey(file))
                {
                    if (File.Exists(file))
                    {
                        _infoCache[file] = UtilityArchiveInfo.FromString(BRASATECArchive.ExtractFileContents(file, DefaultProjectIDFile));
                    }
                    else
                    {
                        throw new FileNotFoundException();
                    }
                }
                return _infoCache[file];
            }
            catch
            {
                return null;
            }
        }

        public string GetArchiveSettings(string strArchive)
        {
            try
            {
                string file = GetFileName(strArchive);
                if (File.Exists(file))
                {
                    // Returns null when the file is missing or extraction throws.
                    return BRASATECArchive.ExtractFileContents(file, DefaultSettingsFile);
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        private void Varinfo_VariableDependencyChanged(int iVariable)
        {
            bool bFound = false;
            foreach (string l in ArchiveList)
            {
                // Every listed archive is checked, but at most one message is shown, whatever the
                // number of matches.
                if (GetArchiveInfo(l).DependentVariable == iVariable)
                {
                    bFound = true;
                }
            }
            if (bFound && _userInteration != null)
            {
                _userInteration.Present("Changing conditional dependencies may invalidate the utility runs for this variable.  Please review your utility runs.", "Utilities", UserInteractionOption.Ok, UserInteractionIcon.Info);
            }
        }

        /// <summary>
        /// Called before listing and creating archives, because the folder made in the constructor
        /// may have been removed since.
        /// </summary>
        private void CreateUtilityFolder()
        {
            // leave this here to ensure it still exists
            // in cases where the temp directory has been cleared
            if (!Directory.Exists(WorkingFolder))
            {
                Directory.CreateDirectory(WorkingFolder);
            }
        }

        private string GetFileName(string strArchive)
        {
            // For example, "run1" becomes WorkingFolder\run1.util. The extension is appended
            // literally and is not taken from UtilityFileFilter.
            return Path.Combine(WorkingFolder, strArchive) + ".util";
        }
    }
}
