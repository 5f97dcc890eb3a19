using System;
using System.Xml;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// Data the grid keeps with a row or column of a worksheet beside what the worksheet model holds
    /// (sort indicator, tag, merge policy, page break...): the axis storage keeps one instance per
    /// row or column, and the workbook writes it into and reads it from the extension part of a
    /// saved file.
    /// </summary>
    [Serializable]
    public abstract class SpreadWinAxisExtendData
    {
        /// <summary>
        /// No property is set.
        /// </summary>
        internal abstract bool IsEmptyInternal();

        internal abstract bool EqualsInternal(SpreadWinAxisExtendData value);

        /// <summary>
        /// Writes the properties that are set as XML of the grid's own format.
        /// </summary>
        internal abstract void Serialize(XmlTextWriter writer);

        /// <summary>
        /// The page break before the row or column; null when not set.
        /// </summary>
        internal abstract bool? GetPageBreak();

        internal abstract MergePolicy? GetMergePolicy();

        internal abstract bool? GetResizable();

        /// <summary>
        /// Drops the page break and resizable settings (the worksheet holds them after an import).
        /// </summary>
        internal abstract void ExecuteResetPageBreakAndResizable();

        /// <summary>
        /// Whether anything has to be written into the extension part of the file.
        /// </summary>
        public abstract bool IsRequiredExport(ExportContext context);

        public abstract void ExportExtensionData(XmlWriter writer, ExportContext context);

        public abstract void ImportExtensionData(XmlReader reader, ImportContext context);
    }
}
