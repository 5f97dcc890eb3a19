using System;
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The parts of an opened Excel file the grid does not model, kept as their raw XML so that a
    /// save with document caching writes them back: workbook elements, the filter drawings of each
    /// sheet and the per-sheet raw parts (see <see cref="GetSheetCaching"/>).
    /// </summary>
    public class DocumentCaching
    {
        private readonly Dictionary<string, WorksheetDocumentCaching> sheets = new Dictionary<string, WorksheetDocumentCaching>(StringComparer.OrdinalIgnoreCase);
        private readonly List<int> referencedDxfIds = new List<int>();

        internal bool workbookMarcoEnabled;
        internal string fileVersion;
        internal string fileSharing;
        internal string functionGroups;
        internal string oleSize;
        internal string customWorkbookViews;
        internal string smartTagPr;
        internal string smartTagTypes;
        internal string webPublishing;
        internal string fileRecoveryPr;
        internal string webPublishObjects;
        internal string others;

        /// <summary>The drawing part of each sheet that holds filter buttons, by sheet index.</summary>
        internal Dictionary<short, Uri> cacheHaveFilterObjectList;

        /// <summary>The raw stream of those drawing parts, by sheet index.</summary>
        internal Dictionary<short, Stream> cacheHaveFilterObjectStream;

        /// <summary>
        /// The cached parts of the sheet of that name, made on first use; <paramref name="relationCount"/>
        /// (the relationships its part already has) is where the relationships the cache adds start.
        /// </summary>
        internal WorksheetDocumentCaching GetSheetCaching(string sheetName, int relationCount)
        {
            WorksheetDocumentCaching caching;
            if (!sheets.TryGetValue(sheetName ?? string.Empty, out caching))
            {
                caching = new WorksheetDocumentCaching { startRelationIndex = relationCount };
                sheets[sheetName ?? string.Empty] = caching;
            }
            return caching;
        }

        /// <summary>
        /// Holds the differential formats of the workbook's styles that the cached parts refer to, so
        /// they are kept while the cache lives.
        /// </summary>
        internal void IncreaseDxfReferenceCount(SpreadWorkbook workbook)
        {
            if (workbook == null)
                return;
            int id = workbook.GetDefaultDxfId();
            if (id != int.MinValue && !referencedDxfIds.Contains(id))
                referencedDxfIds.Add(id);
        }
    }
}
