using System;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.IO.Exchangeable
{
    /// <summary>
    /// Data a host keeps with an object of the model (a workbook, its styles) and writes into the extension part of a
    /// saved file under its key, reading it back from there.
    /// </summary>
    public interface IExtension<T>
    {
        /// <summary>The key of the extension data in a saved file.</summary>
        Guid Key { get; }

        /// <summary>Reads the data of <paramref name="key"/> (the reader on its element).</summary>
        void ImportExtensionData(XmlReader reader, PackagePart part, ImportContext context, IExtensibleObject<T> obj, Guid key);

        /// <summary>Writes the data of <paramref name="key"/>.</summary>
        void ExportExtensionData(XmlWriter writer, ExportContext context, IExtensibleObject<T> obj, Guid key);
    }
}
