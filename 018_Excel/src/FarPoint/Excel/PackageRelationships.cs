/*
 * Builds an in-memory tree of the package's relationship parts and writes it back. CreateXFile
 * starts from a root XFile with an empty name and recursively loads each part's relationship table
 * through the deserializer, adding one child XFile per relationship id. Internal targets become
 * backslash paths joined to the source part's directory with ".." segments collapsed; external and
 * URI targets are kept as they are and not followed. WriteRelationFiles walks the same tree
 * depth-first, makes each target relative to its source part with forward slashes, and stores one
 * ".rels" part per source part in the cache.
 */
using System.Collections;
using FarPoint.Excel.EntityClassLibrary.Package;

namespace FarPoint.Excel
{
    internal class PackageRelationships
    {
        public static XFile CreateXFile(ObjectsDeserializer deserializer)
        {
            // The empty name makes LoadRelationFiles resolve the root's targets against "\\", so
            // "xl/workbook.xml" becomes "\\xl\\workbook.xml".
            var root = new XFile(string.Empty, string.Empty);
            LoadRelationFiles(root, deserializer);
            return root;
        }
        private static void LoadRelationFiles(XFile file, ObjectsDeserializer deserializer)
        {
            if (file == null)
            {
                return;
            }
            // A missing table leaves the part with no children and ends the recursion on this
            // branch.
            var table = RelationshipHelper.LoadRelationshipTable(file.FileName, deserializer);
            if (table != null)
            {
                foreach (string id in table.Keys)
                {
                    var relationship = (CT_Relationship)table[id];
                    if (relationship != null)
                    {
                        string target = relationship.Target;
                        ST_TargetMode? targetMode = null;
                        if (relationship.TargetModeSpecified)
                        {
                            targetMode = relationship.TargetMode;
                        }
                        // External targets are kept verbatim: no directory joining, no dot
                        // resolution and no recursion.
                        bool isExternal = (relationship.TargetModeSpecified && relationship.TargetMode == ST_TargetMode.External);
                        // Targets starting with '/' are taken as package-absolute and get no
                        // directory prefix.
                        if (!isExternal && (target.IndexOf('/') != 0))
                        {
                            if (!IsAbsoluteUri(target))
                            {
                                // Example: source "\\xl\\workbook.xml" and target
                                // "worksheets/sheet1.xml" give "\\xl\\" +
                                // "worksheets\\sheet1.xml".
                                string directory = (file.FileName == null
                                    || file.FileName.Length == 0 ? "\\" : System.IO.Path.GetDirectoryName(file.FileName) + "\\");
                                target = directory + target.Replace('/', '\\');
                            }
                        }
                        if (!isExternal)
                        {
                            // Example: "\\xl\\worksheets\\..\\theme\\theme1.xml" collapses to
                            // "\\xl\\theme\\theme1.xml".
                            target = ResolveDotSegments(target);
                        }
                        var child = new XFile(target, relationship.Type, targetMode);
                        if (!isExternal)
                        {
                            // Only internal non-URI targets are followed, so each reachable part
                            // loads its own relationship table.
                            if (!IsAbsoluteUri(target))
                            {
                                LoadRelationFiles(child, deserializer);
                            }
                        }
                        // A repeated id replaces the child stored earlier instead of throwing.
                        if (file.RelationFiles.Contains(id))
                        {
                            file.RelationFiles[id] = child;
                        }
                        else
                        {
                            file.RelationFiles.Add(id, child);
                        }
                    }
                }
            }
        }
        private static bool IsAbsoluteUri(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            if (path.StartsWith("file:///", System.StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (path.StartsWith("http://", System.StringComparison.OrdinalIgnoreCase) ||
                path.StartsWith("https://", System.StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Acts only when the path contains "..". It splits on both slash kinds, drops the previous
        /// kept segment for each "..", ignores a ".." with nothing left to drop, drops empty
        /// segments, and rebuilds the path with a leading backslash. Example: "a/b/../c" gives
        /// "\\a\\c". A path without ".." is returned unchanged, forward slashes included.
        /// </summary>
        public static string ResolveDotSegments(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            if (path.IndexOf("..") >= 0)
            {
                string[] segments = path.Split("\\/".ToCharArray());
                var parts = new ArrayList();
                for (int index = 0; index < segments.Length; index++)
                {
                    if (segments[index] == "..")
                    {
                        if (parts.Count > 0)
                        {
                            parts.RemoveAt(parts.Count - 1);
                        }
                    }
                    else
                    {
                        parts.Add(segments[index]);
                    }
                }
                path = string.Empty;
                foreach (string part in parts)
                {
                    if (!string.IsNullOrEmpty(part))
                    {
                        path += "\\" + part;
                    }
                }
            }
            return path;
        }
        /// <summary>
        /// Returns false only when file or cache is null and true otherwise; the writer is used
        /// only to detect the SpreadWin product.
        /// </summary>
        public static bool WriteRelationFiles(XFile file, CacheContext.CacheState cache, JalneFenWrite writer)
        {
            if (file == null || cache == null)
            {
                return false;
            }
            bool result = true;
            bool isSpreadWin = writer is ISupportedProduct && ((ISupportedProduct)writer).Product == SupportedProduct.SpreadWin;
            WriteRelationFilesCore(file, cache, isSpreadWin);
            return result;
        }
        private static void WriteRelationFilesCore(XFile file, CacheContext.CacheState cache, bool isSpreadWin)
        {
            // Parts with no relationships get no ".rels" part written.
            if (file == null || file.RelationFiles == null || file.RelationFiles.Count == 0 || cache == null)
            {
                return;
            }
            string directory = (string.IsNullOrEmpty(file.FileName) ? string.Empty : System.IO.Path.GetDirectoryName(file.FileName));
            string fileName = (string.IsNullOrEmpty(file.FileName) ? string.Empty : System.IO.Path.GetFileName(file.FileName));
            var table = new Hashtable();
            foreach (string id in file.RelationFiles.Keys)
            {
                var child = file.RelationFiles[id] as XFile;
                if (child != null)
                {
                    var relationship = new CT_Relationship();
                    relationship.TargetModeSpecified = (child.TargetMode.HasValue && child.TargetMode.HasValue);
                    if (relationship.TargetModeSpecified)
                    {
                        relationship.TargetMode = child.TargetMode.Value;
                    }
                    string target = child.FileName;
                    bool isExternal = (relationship.TargetModeSpecified && child.TargetMode.Value == ST_TargetMode.External);
                    // Example: directory "\\xl" and target "\\xl\\worksheets\\sheet1.xml" drop the
                    // first four characters, giving "worksheets\\sheet1.xml" and then
                    // "worksheets/sheet1.xml".
                    if (!isExternal && !string.IsNullOrEmpty(directory))
                    {
                        string targetDirectory = System.IO.Path.GetDirectoryName(target);
                        if (targetDirectory.StartsWith(directory))
                        {
                            target = target.Remove(0, directory.Length + 1);
                        }
                    }
                    target = target.Replace('\\', '/');

                    // A relative path cannot be resolved starting from a slash.
                    // The workbook.xml file cannot have a slash at the beginning.
                    if (!isExternal && target == "/xl/workbook.xml")
                        for (; target.Length > 0 && target[0] == '/'; target = target.Remove(0, 1)) ;

                    relationship.Target = target;
                    relationship.Type = child.FileType;
                    relationship.Id = id;
                    if (table.Contains(id))
                    {
                        table[id] = relationship;
                    }
                    else
                    {
                        table.Add(id, relationship);
                    }
                }
                // Recursion runs for each entry; a null child returns at once, so each descendant
                // writes its own ".rels" part.
                WriteRelationFilesCore(child, cache, isSpreadWin);
            }
            CT_Relationships relationships = RelationshipHelper.ToRelationships(table);
            if (relationships != null)
            {
                // For SpreadWin output, every relationship written from an externalLink part is
                // marked External, whatever mode the tree holds.
                if (isSpreadWin && relationships.Relationship != null && file.FileType == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLink")
                {
                    foreach (CT_Relationship item in relationships.Relationship)
                    {
                        item.TargetMode = ST_TargetMode.External;
                        item.TargetModeSpecified = true;
                    }
                }
                // Example: "\\xl" + "\\_rels\\" + "workbook.xml" + ".rels" gives
                // "\\xl\\_rels\\workbook.xml.rels"; the root, with an empty directory and name,
                // gives "\\_rels\\.rels".
                cache.SetPart(directory + "\\_rels\\" + fileName + ".rels", ExcelXMLHelpers.CreateStreamFromObject(relationships, typeof(CT_Relationships), null, null));
            }
        }
    }
}
