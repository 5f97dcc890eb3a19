using System.Collections;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// An Open XML (.xlsx) workbook being saved or opened by the file handler. The package work is
    /// done by OpenXmlOperator; this keeps what the handler carries from one open to the next
    /// save: whether the package was encrypted, the cached package state and the deserializer.
    /// </summary>
    internal class OoxmlDocument
    {
        /// <summary>True when the package is or will be encrypted with a password.</summary>
        internal bool IsEncrypted { get; set; }

        /// <summary>The package state kept for a save with document caching.</summary>
        internal CacheContext.CacheState CacheState { get; set; }

        /// <summary>The deserializer of the last package opened.</summary>
        internal ObjectsDeserializer Deserializer { get; set; }

        /// <summary>Saves the workbook the writer supplies to the file, or else to the stream.</summary>
        internal bool Save(JalneFenWrite writer, string fileName, Stream stream, ExcelSaveFlags saveFlags)
        {
            return new OpenXmlOperator().Save(writer, fileName, stream, saveFlags | ExcelSaveFlags.UseOOXMLFormat);
        }

        /// <summary>
        /// Opens the package from the file, or else from the stream, into the reader. With
        /// isTestFile only checks that the input is a package.
        /// </summary>
        internal bool Open(JalneFenRead reader, string fileName, Stream stream, int excelSheetIndex, ArrayList sheetNames, bool isTestFile, ExcelOpenFlags openFlags)
        {
            return new OpenXmlOperator().Load(reader, fileName, stream, excelSheetIndex, sheetNames, isTestFile, openFlags);
        }

        /// <summary>
        /// The form the older grid calls: the same open or check as Open; checkOnly repeats
        /// isTestFile for that caller.
        /// </summary>
        internal bool OpenOrCheck(JalneFenRead reader, string fileName, Stream stream, int excelSheetIndex, ArrayList sheetNames, bool isTestFile, ExcelOpenFlags openFlags, bool checkOnly)
        {
            return Open(reader, fileName, stream, excelSheetIndex, sheetNames, isTestFile || checkOnly, openFlags);
        }
    }
}
