namespace GrapeCity.Spreadsheet
{
    public partial class Workbook
    {
        internal void RaiseWorksheetCreated(Worksheet worksheet, bool initializeStyles, bool createChartData)
            => OnWorksheetCreated(worksheet, initializeStyles, createChartData);

        internal void RaiseWorksheetMoved(Worksheet worksheet, int oldIndex) => OnWorksheetMoved(worksheet, oldIndex);

        /// <summary>Called after a sheet was made in this workbook and put in its sheets (<see cref="Worksheets.Insert(int, string, WorksheetType, bool, bool)"/>).</summary>
        protected virtual void OnWorksheetCreated(Worksheet worksheet, bool initializeStyles = true, bool createChartData = true)
        {
        }

        /// <summary>Called after a sheet left this workbook.</summary>
        internal virtual void OnWorksheetRemoved(Worksheet worksheet)
        {
            Invalidate();
        }

        /// <summary>Called after a sheet moved in the tab order from <paramref name="oldIndex"/>.</summary>
        protected virtual void OnWorksheetMoved(Worksheet worksheet, int oldIndex)
        {
        }

        /// <summary>Called after <paramref name="worksheet"/> was copied; the copy is at <paramref name="index"/>.</summary>
        internal virtual void OnWorksheetCopied(Worksheet worksheet, int index)
        {
        }
    }
}
