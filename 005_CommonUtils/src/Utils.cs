/*
 * Collects stateless helpers and extension methods: environment checks based on marker files and a
 * web request, string and number conversions, a recursive directory copy and file search, window
 * and grid setup, and a refresh of a Java policy folder from a downloaded archive.
 * FixJavaFilePolicy reports its errors in message boxes, FileSearch returns whatever it found
 * before an error, and IsInternetConnectionAvailable turns any error into false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.IO.Compression;
using FarPoint.Win.Spread;

namespace CommonUtils {
    public static class Utils {
        public enum Source {
            User,

            Timer
        };

        public static bool IsAzure {
            get {
                return File.Exists(@"C:\Gb\azure.gb");
            }
        }

        public static bool IsCloud {
            get {
                return File.Exists(@"C:\Gb\gbcloud.gb");
            }
        }

        /// <summary>
        /// Opens a read stream to a fixed web address and closes it at once. Any exception (DNS,
        /// proxy, TLS or timeout) gives false, and each read sends a new request and can block
        /// until that request finishes.
        /// </summary>
        public static bool IsInternetConnectionAvailable {
            get {
                try {
                    using (var client = new WebClient()) {

                        using (client.OpenRead("https://www.google.it")) {

                            return true;
                        }
                    }
                } catch {
                    return false;
                }
            }
        }

        /// <summary>
        /// String.Replace scans once from left to right without rescanning, so only pairs collapse:
        /// two backslashes become one, but three become two, and four also become two. A null input
        /// throws.
        /// </summary>
        public static string AdjustSlashes(this string input) {
            string output = input;

            if (input.Contains("\\\\")) {
                output = input.Replace("\\\\", "\\");
            }

            return output;
        }

        /// <summary>
        /// With the default comparer the match is culture-sensitive and case-sensitive; pass an
        /// IgnoreCase comparison to ignore case. A null on either side gives false, and an empty
        /// strToCheck gives true because IndexOf returns 0.
        /// </summary>
        public static bool ContainsNoCase(this string source, string strToCheck, StringComparison comparer = StringComparison.CurrentCulture) {
            return source != null && strToCheck != null && source.IndexOf(strToCheck, comparer) >= 0;
        }

        /// <summary>
        /// Copies this directory's files, then, when copySubDirs is true, calls itself for each
        /// subdirectory with the same exclusions and progress bar. It throws
        /// DirectoryNotFoundException for a missing source, and IOException when a target file
        /// exists, since CopyTo does not overwrite; files copied before the error remain.
        /// </summary>
        public static void DirectoryCopy(this string sourceDirName, string destDirName, bool copySubDirs, List<string> excludeFiles, ProgressBar progressBar = null) {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);

            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!Directory.Exists(destDirName))
                Directory.CreateDirectory(destDirName);

            var files = dir.GetFiles().ToList();

            // excludeFiles must not be null. A file is skipped when its name contains any entry as
            // a case-sensitive substring: with ".old", both a.mdb.old and b.older are left out.
            if (excludeFiles.Any()) {
                files = files.Where(x => !excludeFiles.Any(y => x.Name.Contains(y))).ToList();
            }

            if (progressBar != null)
                progressBar.Maximum = files.Count;

            foreach (FileInfo file in files) {
                string temppath = Path.Combine(destDirName, file.Name);
                file.CopyTo(temppath, false);
                progressBar?.PerformStep();
            }

            if (copySubDirs) {
                foreach (DirectoryInfo subdir in dirs) {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    subdir.FullName.DirectoryCopy(temppath, copySubDirs, excludeFiles, progressBar);
                }
            }
        }

        public static void FixJavaFilePolicy(Form owner, string licenza) {
            try {
                var tempFile = Path.GetTempFileName() + ".zip";

				// The root is C: unless the C:\Gb\gbcloud.gb marker exists. In that case it is E:
				// when azure.gb also exists, otherwise C:, followed by \GB-CLI\<licenza>\GB. For
				// licenza L on a cloud machine without azure.gb, the path starts C:\GB-CLI\L\GB
				// and ends with the fixed suffix ending in PolicyJava8.
				var policyPath = ((IsCloud) ? ((IsAzure) ? "E:" : "C:") + "\\GB-CLI\\" + licenza + "\\GB" : "C:") + "\\Entratel-Multifile\\prog\\Policy_Java\\PolicyJava8";
                var prefixPolicyPath = policyPath + "_prefix";

                using (WebClient webClient = new WebClient()) {
                    webClient.DownloadFile("https://www.vendor.example/servizio/Java/PolicyJava8.zip", tempFile);

                    // Directory.Move throws when its destination exists, so an older _prefix copy
                    // is deleted first. The current folder is then moved aside, so unpacking does
                    // not clash with files already there; a failure after the move leaves the old
                    // folder under the _prefix name.
                    if (Directory.Exists(prefixPolicyPath)) {
                        Directory.Delete(prefixPolicyPath, true);
                    }

                    Directory.Move(policyPath, prefixPolicyPath);

                    // Replace strips PolicyJava8 from the path and leaves the parent folder ending
                    // in Policy_Java\, so the archive's top-level entries are created there.
                    ZipFile.ExtractToDirectory(tempFile, policyPath.Replace("PolicyJava8", ""));
                }
            } catch (Exception ex) {
                MessageBox.Show(owner, "Fix fallito", owner.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                MessageBox.Show(owner, ex.Message + Environment.NewLine + ex.StackTrace, owner.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

		/// <summary>
		/// Searches depth-first through every subdirectory and keeps the paths whose lower-cased
		/// text ends with fileName, so a fileName with capitals never matches. An exception in a
		/// directory stops the search of that directory but keeps what was already added, and the
		/// caller gets no error.
		/// </summary>
		public static List<string> FileSearch(string rootDirectory, string fileName) {
            List<string> files = new List<string>();
            try {
                files.AddRange(Directory.EnumerateFiles(rootDirectory)
                    .Where(file => file.ToLower()
                        .EndsWith(fileName)));

                foreach (var directory in Directory.EnumerateDirectories(rootDirectory)) {
                    files.AddRange(FileSearch(directory, fileName));
                }
            } catch (Exception) {
            }
            return files;
        }

        /// <summary>
        /// Setting TopMost to true and then to false lifts the form above other windows without
        /// leaving it always on top; Activate, when asked for, runs while the form is topmost.
        /// </summary>
        public static void GbBringToFront(this Form ownerWindow, bool activate = false) {
            ownerWindow.TopMost = true;
            if (activate == true) {
                ownerWindow.Activate();
            }
            ownerWindow.TopMost = false;
            ownerWindow.BringToFront();
        }

        /// <summary>
        /// Accepts only text that fits an Int32 after ToString: "42" and " -7 " pass, "3.5" and
        /// "2147483648" fail, and a null input throws NullReferenceException.
        /// </summary>
        public static bool IsNumeric(this object input) {
            int parsedNumVal;
            return int.TryParse(input.ToString(), out parsedNumVal);
        }

        public static bool IsStringNotNullOrEmpty(this string input) {
            return !IsStringNullOrEmpty(input);
        }

        public static bool IsStringNullOrEmpty(this string input) {
            return string.IsNullOrEmpty(input);
        }

        public static void OpenExplorerSelectingFile(string fullFileName) {
            Process.Start("explorer.exe", "/select,\"" + fullFileName + "\"");
        }

        public static void SetDefaultProperties(this RalraNo spread) {
            spread.AllowCellOverflow = false;
            spread.AllowDragDrop = false;
            spread.AllowDragFill = false;
            spread.AllowSheetMove = false;
            spread.AllowUserFormulas = false;
            spread.BorderCollapse = BorderCollapse.Separate;
            spread.BorderStyle = BorderStyle.FixedSingle;
            spread.ButtonDrawMode = ButtonDrawModes.Always;
            spread.ClipboardOptions = ClipboardOptions.NoHeaders;
            spread.ColumnSplitBoxPolicy = SplitBoxPolicy.Always;
            spread.DefaultSkin = DefaultSpreadSkins.Default;
            spread.EditModeReplace = true;
            spread.HorizontalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
            spread.Margin = new Padding(0);
            spread.RetainSelectionBlock = false;
            spread.RowSplitBoxPolicy = SplitBoxPolicy.Always;
            spread.ScrollBarTrackPolicy = ScrollBarTrackPolicy.Both;
            spread.Sheets[0].AutoGenerateColumns = false;
            spread.Sheets[0].DataAutoCellTypes = false;
            spread.Sheets[0].DataAutoSizeColumns = false;
            spread.Sheets[0].Protect = true;
            spread.TabStripPolicy = TabStripPolicy.Never;
            spread.TabStripRatio = 0.5;
            spread.VerticalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
        }

        /// <summary>
        /// Follows Convert rules: null gives false, "true" in any case gives true, nonzero numbers
        /// give true, and other text throws FormatException.
        /// </summary>
        public static bool ToBoolean(this object input) {
            return Convert.ToBoolean(input);
        }

        /// <summary>
        /// Null gives 0, numeric text is parsed, a double 2.5 rounds to the even value 2, and
        /// out-of-range values throw OverflowException.
        /// </summary>
        public static int ToInt(this object input) {
            return Convert.ToInt32(input);
        }

        public static string TrimIpAddressZeros(this IPAddress ipAddress) {
            return TrimIpAddressZeros(ipAddress.ToString());
        }

        public static string TrimIpAddressZeros(this string ipAddress) {
            if (ipAddress.StartsWith("00")) {
                ipAddress = ipAddress.Replace("00", "");
            }

            if (ipAddress.StartsWith("0")) {
                ipAddress = ipAddress.Replace("0", "");
            }

            if (ipAddress.Contains(".00")) {
                ipAddress = ipAddress.Replace(".00", ".");
            }

            if (ipAddress.Contains(".0") && !ipAddress.EndsWith(".0")) {
                ipAddress = ipAddress.Replace(".0", ".");
            }

            ipAddress = ipAddress.Replace(",", ".");

            return ipAddress;
        }
    }
}
