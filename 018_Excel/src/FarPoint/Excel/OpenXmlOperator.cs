using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Excel
{
    /// <summary>
    /// Class for Open Office XML operations.
    /// </summary>
    class OpenXmlOperator
    {
        #region Save

        /// <summary> 
        /// Save file.
        /// </summary>
        /// <param name="excelWrite">
        /// The object to save.
        /// </param>
        /// <param name="fileName">
        /// A string that contains the file name to extract.
        /// </param>
        /// <param name="stream">
        /// A stream to extract from.
        /// </param>
        /// <param name="saveFlags">
        /// Save flags.
        /// </param>
        /// <remarks>Must have "fileName" or "stream" value.</remarks>
        internal bool Save(JalneFenWrite excelWrite, string fileName, Stream stream, ExcelSaveFlags saveFlags)
        {
            // A non-empty file name or a writable stream is required. When both are given, the
            // file name wins.
            if (excelWrite == null || ((fileName == null || fileName.Length == 0) && (stream == null || !stream.CanWrite)))
            {
                // Must have data to save.
                return false;
            }

            if( (saveFlags & ExcelSaveFlags.UseOOXMLFormat) != ExcelSaveFlags.UseOOXMLFormat)
            {
                // Must use xml format.
                return false;
            }
            // The stream is closed only when this method created it, so a caller's stream stays
            // open.
            bool closeStream = true;
            if (fileName != null && fileName.Length != 0)
            {
                // File.Create overwrites any existing file.
                stream = File.Create(fileName);
            }
            else if (stream != null)
            {
                closeStream = false;
            }

            if (stream == null)
            {
                // Must have stream.
                return false;
            }

            ZipHelper.MemoryFolder memorys = new ZipHelper.MemoryFolder();
            try
            {
                XFile packageFile = new XFile("", "");

                // Load locates the workbook by this same relationship type, so the two must match.
                XFile workbookFile = new XFile(@"/xl/workbook.xml", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument");
                packageFile.AddRelationFile(workbookFile);

                CT_Workbook wb = WorkbookSynchronizer.ToObject(excelWrite, workbookFile, saveFlags, memorys);
                if(wb != null)
                {
                    memorys.CreateMemoryFile(workbookFile.FileName, ExcelXMLHelpers.CreateStreamFromObject(wb, typeof(CT_Workbook)));
                }

                // Package relationships and then content types are built from packageFile after
                // the workbook part exists in memorys.
                PackageSynchronizer.ToObject(packageFile, memorys);

                FarPoint.Excel.EntityClassLibrary.Package.CT_Types types = ContentSynchronizer.BuildContentTypes(packageFile, new CacheContext.CacheState(memorys));
                if (types != null)
                {
                    memorys.CreateMemoryFile("[Content_Types].xml", ExcelXMLHelpers.CreateStreamFromObject(types, typeof(FarPoint.Excel.EntityClassLibrary.Package.CT_Types)));
                }
                if (types != null)
                {
                    ToPackageKind(memorys, saveFlags);
                    ZipHelper.CompressFiles(memorys, stream);
                }
            }
            finally
            {
                // This runs on every path, including exceptions, which still propagate to the
                // caller.
                if (closeStream)
                {
                    stream.Close();
                    stream.Dispose();
                }
                memorys.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Writes the parts in the kind of package the flags ask for: a macro-enabled workbook's content type, or the
        /// namespaces and conformance of a Strict package (the parts are written with the transitional ones).
        /// </summary>
        private static void ToPackageKind(ZipHelper.MemoryFolder memorys, ExcelSaveFlags saveFlags)
        {
            bool strict = (saveFlags & ExcelSaveFlags.SaveAsStrictOpenXml) != 0, macro = (saveFlags & ExcelSaveFlags.SaveAsMacroEnabled) != 0;
            if (!strict && !macro)
                return;
            foreach (string name in new ArrayList(memorys.FileTable.Keys))
            {
                Stream part = memorys.GetFile(name);
                if (part == null || !(name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) || name.EndsWith(".rels", StringComparison.OrdinalIgnoreCase)))
                    continue;
                part.Position = 0;
                string text = new StreamReader(part).ReadToEnd();
                if (macro)
                    text = text.Replace("\"" + ContentSynchronizer.WORKBOOK_TYPE + "\"", "\"" + ContentSynchronizer.MACRO_WORKBOOK_TYPE + "\"");
                if (strict)
                    text = text.Replace("http://schemas.openxmlformats.org/spreadsheetml/2006/main", "http://purl.oclc.org/ooxml/spreadsheetml/main")
                        .Replace("http://schemas.openxmlformats.org/officeDocument/2006/", "http://purl.oclc.org/ooxml/officeDocument/")
                        .Replace("http://schemas.openxmlformats.org/drawingml/2006/", "http://purl.oclc.org/ooxml/drawingml/");
                if (strict && name.EndsWith("workbook.xml", StringComparison.OrdinalIgnoreCase))
                    text = System.Text.RegularExpressions.Regex.Replace(text, "<(\\w+:)?workbook ", "$0conformance=\"strict\" ");
                memorys.CreateMemoryFile(name, new MemoryStream(new System.Text.UTF8Encoding(false).GetBytes(text)));
            }
        }
        #endregion

        #region Load

        /// <summary>
        /// Load a specified file.
        /// </summary>
        /// <param name="excelRead">
        /// The object to load.
        /// </param>
        /// <param name="fileName">
        /// Will open the workbook contained at the specified path.
        /// </param>
        /// <param name="inStream">
        /// A stream reference for reading.
        /// </param>
        /// <param name="excelSheetIndex">
        /// The index value of the sheet to extract.
        /// </param>
        /// <param name="sheetNames">
        /// The array list of sheet names to extract.
        /// </param>
        /// <param name="isTestFile">
        /// Set to true to check whether the file can be opened without actually 
        /// opening the file; otherwise, false.
        /// </param>
        /// <param name="openFlags">
        /// The open flags for loading the excel object.
        /// </param>
        /// <returns>true if pass; otherwise, false.</returns>
        internal bool Load(JalneFenRead excelRead, string fileName, Stream inStream, int excelSheetIndex, ArrayList sheetNames,
            bool isTestFile, ExcelOpenFlags openFlags)
        {
            if (fileName == null || fileName.Length == 0)
            {
                // No file name specified.
                if (inStream == null || !inStream.CanRead)
                {
                    // Must have stream.
                    return false;
                }
            }

            // This starts true and becomes false only when extraction throws or synchronization
            // fails.
            bool bSomeSuccessfulRead = true;
            // Extract data from the zip file.
            ZipHelper.MemoryFolder memorys = null;
            Stream actStream = null;
            try
            {

                if (fileName == null || fileName.Length == 0)
                {
                    // Copy outside stream for ZIP library reading privilege.
                    if (this.CopyStream(inStream, out actStream))
                    {
                        memorys = ZipHelper.ExtractZip(actStream);

                        // Reset original stream.
                        inStream.Seek(0, System.IO.SeekOrigin.Begin);
                    }
                }
                else
                {
                    memorys = ZipHelper.ExtractZip(fileName);
                }
            }
            catch
            {
                // In test mode, a failed extraction means the input is not a usable file.
                // Otherwise loading carries on with the result set to false.
                if (isTestFile)
                {
                    // Not a test Excel file.
                    return false;
                }
                bSomeSuccessfulRead = false;
            }
            if (memorys != null)
            {
                try
                {
                    // In test mode, a successful extraction alone counts as a pass.
                    if (!isTestFile)
                    {
                        // Operate the Excel reader.
                        if (excelRead == null)
                        {
                            return false;
                        }
                        XFile packageFile = PackageSynchronizer.ToSpread(memorys);
                        XFile workbookFile = packageFile.GetFileByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument");
                        if (workbookFile == null)
                        {
                            // Must have a workbook file.
                            return false;
                        }

                        Object o = ExcelXMLHelpers.CreateObjectFromStream(memorys.GetFile(workbookFile.FileName), 
                            typeof(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Workbook));
                        // wb is null when the part does not deserialize as CT_Workbook.
                        CT_Workbook wb = o as CT_Workbook;

                        bSomeSuccessfulRead = bSomeSuccessfulRead && 
                            WorkbookSynchronizer.ToSpread(excelRead, wb, workbookFile, excelSheetIndex, sheetNames, openFlags, memorys);
                        if (!bSomeSuccessfulRead)
                        {
                            return bSomeSuccessfulRead;
                        }
                    }
                }
                finally
                {
                    // This also runs on the early returns above.
                    memorys.Dispose();
                }
            }
            return bSomeSuccessfulRead;
        }

        /// <summary>
        /// Copy an extra stream object to the local object.
        /// </summary>
        /// <param name="inStream">The stream object to copy.</param>
        /// <param name="outStream">The result stream object.</param>
        /// <returns>True if pass; otherwise, false.</returns>
        private bool CopyStream(Stream inStream, out Stream outStream)
        {
            outStream = null;
            if (inStream == null || !inStream.CanRead)
            {
                return false;
            }

            // Prepare the target memory stream.
            outStream = new MemoryStream();
            // The buffer size only affects the chunking. The copy ends when Read returns 0.
            int count = 2048;
            byte[] bytes = new byte[count];

            // Read from inStream and write to outStream.
            while (true)
            {
                count = inStream.Read(bytes, 0, bytes.Length);
                if (count <= 0)
                {
                    break;
                }
                outStream.Write(bytes, 0, count);
            }

            // Prepare the target memory stream result.
            outStream.Seek(0, System.IO.SeekOrigin.Begin);
            return true;
        }
        #endregion
    }
}
