using System.Collections.Generic;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The UI manager of the grid's workbook sets: the worksheet model's UI manager, keeping the data
    /// changes reported while the grid holds its processing back, for the grid to handle them when it
    /// resumes.
    /// </summary>
    public class SpreadUIManager : UIManager
    {
        private struct DataChange
        {
            internal IWorksheet Sheet;
            internal int Row, Column, Row2, Column2;
            internal ActionCategory Category;
        }

        private readonly List<DataChange> remained = new List<DataChange>();

        /// <summary>Keeps a data change to be handled when processing resumes.</summary>
        internal void QueueDataChanged(IWorksheet sheet, int row, int column, int row2, int column2, ActionCategory category)
        {
            remained.Add(new DataChange { Sheet = sheet, Row = row, Column = column, Row2 = row2, Column2 = column2, Category = category });
        }

        /// <summary>The number of data changes kept.</summary>
        protected int RemainedDataChangedCount => remained.Count;

        /// <summary>A kept data change.</summary>
        protected void GetRemainedDataChanged(int index, out IWorksheet sheet, out int row, out int column, out int row2, out int column2, out ActionCategory category)
        {
            DataChange change = remained[index];
            sheet = change.Sheet;
            row = change.Row;
            column = change.Column;
            row2 = change.Row2;
            column2 = change.Column2;
            category = change.Category;
        }

        /// <summary>
        /// Drops the kept data changes (the grid has handled them) and repaints the workbooks whose
        /// views or layout changed meanwhile.
        /// </summary>
        protected void ResumeDataChanged(bool viewInvalidated, bool viewChanged, bool layoutInvalidated)
        {
            remained.Clear();
            if (WorkbookSet == null || !(viewInvalidated || viewChanged || layoutInvalidated))
                return;
            foreach (Workbook workbook in WorkbookSet.Workbooks)
                NotifyInvalidate(workbook, layoutInvalidated ? ActionCategory.Layout : ActionCategory.Value);
        }

        /// <summary>True when state changes may be told to the listeners now (processing is not held back).</summary>
        protected bool ShouldFireStateChanged() => !IsSuspended;
    }
}
