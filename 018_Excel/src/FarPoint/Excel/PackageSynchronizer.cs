/*
 * Builds and writes the tree of relationship links in a package held in a MemoryFolder. ToSpread
 * starts from a root XFile with an empty name and reads its .rels file through
 * RelationshipSynchronizer. It then recurses into each target, so every XFile holds its children
 * in RelationFiles, keyed by relationship id. ToObject walks the same tree back, turning each
 * file's children into relative targets and writing a .rels file for each file that has children.
 * Paths inside the tree use backslashes, while .rels targets use forward slashes.
 */
using System;
using System.Collections.Generic;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using FarPoint.Excel.EntityClassLibrary.Package;
using static FarPoint.Excel.ZipHelper;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using System.Collections;
using System.IO;
using System.Xml.Schema;

namespace FarPoint.Excel
{
    /// <summary>
    /// this class is for sync between X packages and entities
    /// more specificly, for CT_Types relationship
    /// </summary>
    internal class PackageSynchronizer
    {
        #region methods
        public static XFile ToSpread(MemoryFolder mFolder)
        {
            if (null == mFolder)
            {
                return null;
            }

            XFile root = new XFile(string.Empty, string.Empty);
            LoadXFileRelationFiles(root, mFolder);
            return root;
        }

        /// <summary>
        /// Fills xFile.RelationFiles depth first; a file whose .rels file yields no table gets no
        /// children.
        /// </summary>
        private static void LoadXFileRelationFiles(XFile xFile, MemoryFolder mFolder)
        {
            if (null == xFile || null == mFolder)
            {
                return;
            }

            //get relationships for current xFile
            Hashtable htRelationShip = RelationshipSynchronizer.GetRelationshipsByBaseName(xFile.FileName, mFolder);
            if (null != htRelationShip)
            {
                //sync relationship
                foreach (string key in htRelationShip.Keys)
                {
                    string[] value = (string[])htRelationShip[key];
                    //value[0] : target
                    //value[1] : type
                    if (value.Length < 2)
                    {
                        // An entry without a second value ends the load of this file at once, and
                        // any keys not yet visited stay unloaded.
                        return;
                    }
                    
                    string target = value[0];
                    //if target file name is like "../sharedStrings.xml"
                    //should change it to "xl/sharedStrings.xml"
                    if (target.IndexOf('/')!=0 && !IsAbsolutePath(target) && target.IndexOf("://") < 0)
                    {
                        // Relative targets are resolved against the source file's folder. Source
                        // xl\worksheets\sheet1.xml with target ../comments1.xml becomes
                        // xl\worksheets\../comments1.xml, which FixFileName reduces to
                        // \xl\comments1.xml. Under the root the target is used as given.
                        target = (null == xFile.FileName || xFile.FileName.Length == 0 ? "" : System.IO.Path.GetDirectoryName(xFile.FileName) + @"\") + value[0];
                    }
                    
                    target = FixFileName(target);
                    XFile subXFile = new XFile(target, value[1]);
                    //if file is not absolute path, load it
                    if (!IsAbsolutePath(target))
                    {
                        LoadXFileRelationFiles(subXFile, mFolder);
                    }

                    //add XFile to RelationFiles
                    if (xFile.RelationFiles.Contains(key))
                    {
                        xFile.RelationFiles[key] = subXFile;
                    }
                    else
                    {
                        xFile.RelationFiles.Add(key, subXFile);
                    }
                }
            }
            return;
        }

        private static bool IsAbsolutePath(string fileName)
        {
            return (-1 != fileName.IndexOf("file:///") || -1 != fileName.IndexOf("File:///") || -1 != fileName.IndexOf("FILE:///"));
        }

        /// <summary>
        /// Collapses '..' segments by popping the last kept segment, then rejoins with backslashes.
        /// For example, xl/media/../media/image1.jpeg splits into xl, media, .., media and
        /// image1.jpeg, and the kept list ends as xl, media, image1.jpeg, giving
        /// \xl\media\image1.jpeg with a leading backslash. Any segment that merely contains '..'
        /// counts as a parent step, and a leading '..' is dropped. Names without '..' come back
        /// unchanged, separators included.
        /// </summary>
        public static string FixFileName(string fileName)
        {
            if (ExcelXMLHelpers.IsNullOrEmpty(fileName))
            {
                return fileName;
            }
            
            //remove the .. from file name like "xl/media/../media/image1.jpeg
            if (fileName.IndexOf("..") >= 0)
            {
                string[] ss = fileName.Split(new char[]{'\\','/'});
                ArrayList altemp = new ArrayList();
                for (int i = 0; i < ss.Length; i++)
                {
                    if (ss[i].IndexOf("..") >= 0)
                    {
                        if (altemp.Count > 0)
                        {
                            altemp.RemoveAt(altemp.Count - 1);
                        }
                    }
                    else
                    {
                        altemp.Add(ss[i]);
                    }
                }

                //check file name
                fileName = "";
                foreach (string s in altemp)
                {
                    if (!ExcelXMLHelpers.IsNullOrEmpty(s))
                    {
                        fileName = fileName + @"\" + s;
                    }
                }
            }
            return fileName;
        }

        /// <summary>
        /// Returns false only for null input; once saving starts, it reports true.
        /// </summary>
        public static bool ToObject(XFile rootFile, MemoryFolder mFolder)
        {
            if (null == rootFile || null == mFolder)
            {
                return false;
            }
            
            bool ret = true;
            SaveXFileRelationFiles(rootFile, mFolder);
            return ret;
        }

        /// <summary>
        /// Returns early for a file without children, so leaf files get no .rels file. Each child
        /// is handled inside the loop, so children's .rels files are created before this file's
        /// own.
        /// </summary>
        private static void SaveXFileRelationFiles(XFile xFile, MemoryFolder mFolder)
        {
            if (null == xFile || null == xFile.RelationFiles || xFile.RelationFiles.Count == 0 || null == mFolder)
            {
                return;
            }

            //get xFile information
            string dir = ExcelXMLHelpers.IsNullOrEmpty(xFile.FileName) ? "" : Path.GetDirectoryName(xFile.FileName);
            string name = ExcelXMLHelpers.IsNullOrEmpty(xFile.FileName) ? "" : Path.GetFileName(xFile.FileName);

            Hashtable htRelationShip = new Hashtable();

            //add relationship to hashtable
            foreach (string key in xFile.RelationFiles.Keys)
            {
                XFile subXFile = xFile.RelationFiles[key] as XFile;
                if (null != subXFile)
                {
                    string[] values = new string[2];
                    string target = subXFile.FileName;
                    if (!ExcelXMLHelpers.IsNullOrEmpty(dir))
                    {
                        string targetDir = Path.GetDirectoryName(target);
                        if (targetDir.StartsWith(dir))
                        {
                            // Strips the source folder and the separator after it. With dir xl,
                            // the target xl\worksheets\sheet1.xml becomes worksheets\sheet1.xml,
                            // and the slash swap below makes it worksheets/sheet1.xml.
                            target = target.Remove(0, dir.Length + 1);
                        }
                    }
                    values[0] = target.Replace('\\', '/');
                    values[1] = subXFile.FileType;

                    //add to htRelationShip
                    if (htRelationShip.Contains(key))
                    {
                        htRelationShip[key] = values;
                    }
                    else
                    {
                        htRelationShip.Add(key, values);
                    }
                }

                SaveXFileRelationFiles(subXFile, mFolder);
            }

            CT_Relationships ctRelationships = RelationshipSynchronizer.ToObject(htRelationShip);
            //save to files
            if (null != ctRelationships)
            {
                // The .rels file goes in a _rels folder beside the source. xl\workbook.xml gives
                // xl\_rels\workbook.xml.rels, and the root, with an empty dir and name, gives
                // \_rels\.rels.
                mFolder.CreateMemoryFile(dir + @"\_rels\" + name + ".rels", ExcelXMLHelpers.CreateStreamFromObject(ctRelationships, typeof(CT_Relationships)));
            }
        }
        #endregion methods

    }
}
