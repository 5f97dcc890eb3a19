namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The raw XML of the worksheet elements the grid does not model, read from an opened file and
    /// written back on a save with document caching, with the relationship ids of the drawing parts.
    /// </summary>
    public class WorksheetDocumentCaching
    {
        internal int startRelationIndex;
        internal string drawing;
        internal string drawingId;
        internal string drawingHF;
        internal string drawingHFId;
        internal string legacyDrawing;
        internal string legacyDrawingId;
        internal string legacyDrawingHF;
        internal string legacyDrawingHFId;
        internal string sheetCalcPr;
        internal string protectedRanges;
        internal string scenarios;
        internal string dataConsolidate;
        internal string customSheetViews;
        internal string phoneticPr;
        internal string hyperlinks;
        internal string customProperties;
        internal string cellWatches;
        internal string ignoredErrors;
        internal string smartTags;
        internal string oleObjects;
        internal string controls;
        internal string webPublishItems;
    }
}
