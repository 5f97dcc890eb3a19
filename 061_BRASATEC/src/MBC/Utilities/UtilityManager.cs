/*
 * Stores utility runs as ".util" archive files in a Utilities subfolder of the given folder, one
 * file per label, and lists only those whose metadata Project matches this manager's project,
 * ignoring case. Metadata is read from each archive's projectid.xml entry and cached by full path.
 * Removals and renames change the files and then raise UtilitiesChanged; UpdateStatus raises it
 * for any other change. It also watches an IVariableInfo and warns the user when a listed run
 * depends on a variable whose dependency changed. Open, remove and rename throw
 * FileNotFoundException for a missing file, while most read failures become null results or
 * skipped files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data.MBC;
using System.IO;
using BRASATEC.Application;
using BRASATEC.Data;
using System.Windows.Forms;
using BRASATEC.Data.IO;

namespace BRASATEC.MBC.Utilities
{
    public class UtilityManager : IUtilityManager
    {
        /// <summary>
        /// Every listed archive's metadata Project must equal this, ignoring case.
        /// </summary>
        private string strProject = string.Empty;
        
        /// <summary>
        /// Metadata keyed by full file path. Entries are added, and removed only when a run is
        /// removed or renamed; they are never refreshed.
        /// </summary>
        private Dictionary<string, UtilityArchiveInfo> dicInfoCache = new Dictionary<string, UtilityArchiveInfo>();

        public UtilityManager(string strProject, string strFolder, IVariableInfo varinfo)
        {
            this.strProject = strProject;
            // Created here and again on demand by CreateUtilityFolder, in case the folder is
            // removed later.
            WorkingFolder = Path.Combine(strFolder, "Utilities");

            if (!Directory.Exists(WorkingFolder))
            {
                Directory.CreateDirectory(WorkingFolder);
            }

            varinfo.VariableDependencyChanged += new VariableDependencyChangedHandler(varinfo_VariableDependencyChanged);
        }

        #region IUtilityManager Members
        /// <summary>
        /// Scans every listed run but shows at most one message, however many runs match iVariable.
        /// </summary>
        void varinfo_VariableDependencyChanged(int iVariable)
        {
            bool bReport = false;
            foreach (string strArchive in ArchiveList)
            {
                UtilityArchiveInfo info = GetArchiveInfo(strArchive);
                if (info.DependentVariable == iVariable)
                {
                    bReport = true;
                }
            }

            if (bReport)
            {
                MessageBox.Show("Changing conditional dependencies may invalidate the utility runs for this variable.  Please review your utility runs.", "Utilities", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void CreateUtilityFolder()
        {
            if (!Directory.Exists(WorkingFolder))
            {
                Directory.CreateDirectory(WorkingFolder);
            }
        }

        private string GetFileName(string strArchive)
        {
            // A label maps straight to a file name: "Run 1" becomes "Run 1.util" inside
            // WorkingFolder.
            return Path.Combine(WorkingFolder, strArchive) + ".util";
        }

        public event EventHandler UtilitiesChanged;

        public string WorkingFolder
        {
            get;
            private set;
        }

        public string UtilityFileFilter
        {
            get { return "*.util"; }
        }

        public string DefaultProjectIDFile
        {
            get { return "projectid.xml"; }
        }

        public string DefaultSettingsFile
        {
            get { return "settings.xml"; }
        }

        public string DefaultUtilitiesFile
        {
            get { return "utilities.csv"; }
        }

        public IEnumerable<string> ArchiveList
        {
            get
            {
                CreateUtilityFolder();

                List<string> list = new List<string>();

                // Only the top level of WorkingFolder is searched.
                foreach (string file in Directory.GetFiles(WorkingFolder, UtilityFileFilter))
                {
                    try
                    {
                        if (!dicInfoCache.ContainsKey(file))
                        {
                            // Archives of other projects are cached too, so no file is reread on
                            // later listings.
                            dicInfoCache[file] = UtilityArchiveInfo.FromString(BRASATECArchive.ExtractFileContents(file, DefaultProjectIDFile));
                        }

                        if (string.Compare(dicInfoCache[file].Project, strProject, true) == 0)
                        {
                            list.Add(Path.GetFileNameWithoutExtension(file));
                        }
                    }
                    catch
                    {
                    }
                }

                return list;
            }
        }

        public void UpdateStatus()
        {
            if (UtilitiesChanged != null)
            {
                UtilitiesChanged(this, EventArgs.Empty);
            }
        }

        public string RequestUniqueArchiveLabel(string strCandidate)
        {
            UniqueLabelManager manager = new UniqueLabelManager();
            manager.OnlyHandleSuffixes = true;
            // Built from ArchiveList, so only labels of this project's runs are counted.
            manager.AddRange(ArchiveList, true);

            return manager.Uniqueify(strCandidate, false);
        }

        public BRASATECArchive CreateArchive(string strArchive)
        {
            CreateUtilityFolder();
            // Raises no UtilitiesChanged; UpdateStatus is the way to announce a new run.
            return BRASATECArchive.Create(GetFileName(strArchive));
        }

        public BRASATECArchive OpenArchive(string strArchive)
        {
            string strFileName = GetFileName(strArchive);
            if (!File.Exists(strFileName))
            {
                throw new FileNotFoundException(string.Format("The file '{0}' could not be found.  It may have been deleted.", strFileName));
            }

            try
            {
                return BRASATECArchive.Open(strFileName);
            }
            catch
            {
                // A file that exists but fails to open yields null instead of an exception.
                return null;
            }
        }

        public void RemoveArchive(string strArchive)
        {
            string strFileName = GetFileName(strArchive);
            if (!File.Exists(strFileName))
            {
                throw new FileNotFoundException(string.Format("The file '{0}' could not be found.  It may have been deleted.", strFileName));
            }

            try
            {
                // A failed delete is ignored; the cache entry is still dropped and
                // UtilitiesChanged still raised.
                File.Delete(strFileName);
            }
            catch
            {
            }
            dicInfoCache.Remove(strFileName);

            if (UtilitiesChanged != null)
            {
                UtilitiesChanged(this, EventArgs.Empty);
            }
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

            // Copy then delete rather than a move; if the delete fails, both files remain.
            File.Copy(strOldArchive, strNewArchive, true);
            try
            {
                File.Delete(strOldArchive);
            }
            catch
            {
            }
            // The new path's metadata is read lazily the next time it is listed or queried.
            dicInfoCache.Remove(strOldArchive);

            if (UtilitiesChanged != null)
            {
                UtilitiesChanged(this, EventArgs.Empty);
            }
   
            return true;
        }

        public bool DoesArchiveExist(string strArchive)
        {
            // Rescans the folder on each call, so a file belonging to another project is reported
            // as absent.
            return ArchiveList.Contains(strArchive);
        }

        public UtilityArchiveInfo GetArchiveInfo(string strArchive)
        {
            try
            {
                string strFile = GetFileName(strArchive);

                if (!dicInfoCache.ContainsKey(strFile))
                {
                    if (File.Exists(strFile))
                    {
                        dicInfoCache[strFile] = UtilityArchiveInfo.FromString(BRASATECArchive.ExtractFileContents(strFile, DefaultProjectIDFile));
                    }
                    else
                    {
                        // Thrown inside the try so the caller receives null for a missing file.
                        throw new FileNotFoundException();
                    }
                }
                return dicInfoCache[strFile];
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the raw settings entry, or null when the file is missing or the entry cannot be
        /// read.
        /// </summary>
        public string GetArchiveSettings(string strArchive)
        {
            try
            {
                string strFile = GetFileName(strArchive);
                if (File.Exists(strFile))
                {
                    return BRASATECArchive.ExtractFileContents(strFile, DefaultSettingsFile);
                }             
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }
        #endregion
    }
}
