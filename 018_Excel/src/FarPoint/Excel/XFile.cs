using System;
using System.Collections;
using System.Collections.Generic;
using FarPoint.Excel.EntityClassLibrary.Package;

namespace FarPoint.Excel
{
    /// <summary>
    /// A part of an Open XML package: its name, the type of the relationship that reaches it, and
    /// the parts it refers to, keyed by relationship id. The package root has an empty name.
    /// </summary>
    public class XFile
    {
        private readonly Hashtable relationFiles = new Hashtable();

        public XFile(string fileName, string fileType)
        {
            FileName = fileName;
            FileType = fileType;
        }

        public XFile(string fileName, string fileType, ST_TargetMode? targetMode)
            : this(fileName, fileType)
        {
            TargetMode = targetMode;
        }

        public string FileName { get; set; }

        /// <summary>The relationship type URI by which the part is reached.</summary>
        public string FileType { get; set; }

        /// <summary>Set for a relationship whose target lies outside the package.</summary>
        public ST_TargetMode? TargetMode { get; set; }

        /// <summary>The parts this one refers to, keyed by relationship id.</summary>
        public Hashtable RelationFiles
        {
            get { return relationFiles; }
        }

        /// <summary>
        /// Adds a part under the next free relationship id (rId1, rId2, ...) and returns the id.
        /// </summary>
        public string AddRelationFile(XFile file)
        {
            int n = relationFiles.Count + 1;
            while (relationFiles.Contains(RelationshipSynchronizer.RELATIONSHIP_PREFIX + n))
                n++;
            string id = RelationshipSynchronizer.RELATIONSHIP_PREFIX + n;
            relationFiles.Add(id, file);
            return id;
        }

        /// <summary>The first part this one refers to with the given relationship type, or null.</summary>
        public XFile GetFileByType(string fileType)
        {
            foreach (object value in relationFiles.Values)
            {
                XFile file = value as XFile;
                if (file != null && file.FileType == fileType)
                    return file;
            }
            return null;
        }

        /// <summary>The parts this one refers to with any of the given relationship types, in no set order.</summary>
        public XFile[] GetFileListByType(params string[] fileTypes)
        {
            List<XFile> files = new List<XFile>();
            foreach (object value in relationFiles.Values)
            {
                XFile file = value as XFile;
                if (file != null && Array.IndexOf(fileTypes, file.FileType) >= 0)
                    files.Add(file);
            }
            return files.ToArray();
        }

        /// <summary>The relationship id under which this part refers to the named part, or null.</summary>
        public string GetIDByName(string fileName)
        {
            foreach (DictionaryEntry entry in relationFiles)
            {
                XFile file = entry.Value as XFile;
                if (file != null && string.Equals(file.FileName, fileName, StringComparison.OrdinalIgnoreCase))
                    return (string)entry.Key;
            }
            return null;
        }

        /// <summary>The part this one refers to under a relationship id, or null.</summary>
        public XFile GetFileByRelationID(string id)
        {
            return id == null ? null : relationFiles[id] as XFile;
        }
    }
}
