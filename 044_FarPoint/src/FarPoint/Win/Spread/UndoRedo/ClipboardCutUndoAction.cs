/*
 * Records one clipboard cut on a sheet so that the cut can be undone and redone. PerformUndoAction
 * does the cut along one of three paths: an active windowless shape, a selected drawing object
 * through ClipboardCutShapeCommand, or a cell range through ProcessClipboardRange. After a range
 * cut it reads back from the clipboard each piece the cut placed there and stores it in this
 * object's fields. RestoreFromUndo puts the content back. It reinserts or pastes the shape, undoes
 * the shape command, or pastes a DataObject rebuilt from those fields into the range, then
 * restores charts, the auto filter and any RangeActionsCommand that SaveUndoState created. Undo
 * depends on fields that PerformUndoAction fills, so a cut must be performed before it can be
 * undone.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.AutoFilter;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Localization;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.DrawingSpace;

using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Chart;

namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>
    /// This class is the Clipboard Cut undo action class.
    /// </summary>
    public class ClipboardCutUndoAction : UndoAction
    {
        #region Fields
        /// <summary>
        /// The current command.
        /// </summary>
        private Command m_command;

        /// <summary>
        /// Conditional formatting and validation captured by CaptureConditionalAndValidation before
        /// a cut whose copyOptions is Formatting or All. RestoreFromUndo reapplies it only when no
        /// m_command exists.
        /// </summary>
        private RangeUndoState m_formatAllInfo;
        /// <summary>
        /// Dependent ranges from GetDependentRanges, filled only when copyOptions is All and reset
        /// to null before each cut. DependencyNameHelper.RestoreDependentNames consumes them on
        /// undo.
        /// </summary>
        private Dictionary<string, DependencyNameHelper> m_formatInfo;

        /// <summary>
        /// Drives the cut of a selected drawing object that supports the clipboard. It is created
        /// once and then reused, so a redo runs the same command instance. When it is set,
        /// RestoreFromUndo delegates to its Undo and returns early.
        /// </summary>
        private GrapeCity.Spreadsheet.Commands.ClipboardCutShapeCommand m_ClipboardCutShapeCommand;
        /// <summary>
        /// SpreadView associated with data range.
        /// </summary>
        protected SheetView sheetView;

        /// <summary>
        /// Cell item that indicates the cell range.
        /// </summary>
        protected CellRange cellRange;

        /// <summary>
        /// Cell information model.
        /// </summary>
        protected CellInfoRange cellInfo;

        /// <summary>
        /// Spread.Stream information model.
        /// </summary>
        protected TableViewClipboardInfo tableInfo;

        /// <summary>
        /// Spread.Column Information model.
        /// </summary>
        protected ColumnClipInfoRange columnInfo;

        /// <summary>
        /// Spread.Row information model.
        /// </summary>
        protected RowClipInfoRange rowInfo;

        /// <summary>
        /// Spread.Shape information model.
        /// </summary>
        protected ShapeClipboardObject shapeInfo;

        /// <summary>
        /// The shape name.
        /// </summary>
        protected string shapeName;

        /// <summary>
        /// The Spread.Style information in sheet corners.
        /// </summary>
        protected StyleInfo sheetCornerStyle;

        /// <summary>
        /// The row grouping of the Spread.
        /// </summary>
        protected RangeGroupInfo rowRangeGroupInfo;

        /// <summary>
        /// The column grouping of Spread.
        /// </summary>
        protected RangeGroupInfo columnRangeGroupInfo;

        /// <summary>
        /// Spread.Chart Information Model.
        /// </summary>
        protected SpreadChartClipboardInfo chartInfo;

        /// <summary>
        /// Charts rejected during the range or shape cut, handed to PasteCharts when charts are
        /// restored. The field is NonSerialized, so it is not kept if the action is serialized.
        /// </summary>
        [NonSerialized]
        private List<SpreadChart> m_rejectedChartsList;

        /// <summary>
        /// Windowless drawing element.
        /// </summary>
        private ElementWindowless m_shape;

        /// <summary>
        /// Drawing element's object index.
        /// </summary>
        private int m_containedObjectIndex = -1;

        /// <summary>
        /// The SpreadView processed last.
        /// </summary>
        [NonSerialized]
        private SpreadView m_LastSpreadView;

        /// <summary>
        /// Copy option.
        /// </summary>
        protected ClipboardCopyOptions copyOptions;

        /// <summary>
        /// Export information in the text.
        /// </summary>
        protected string text;
        /// <summary>
        /// Row auto heights from cellRange.Row through Row2, captured before the cut when the
        /// AutoRowHeight legacy flag is clear and null otherwise. On undo they are written back
        /// starting at cellRange.Row.
        /// </summary>
        private int[] m_autoHeights;
        /// <summary>
        /// Sort information taken from the clipboard after the cut and put into the DataObject that
        /// the undo paste uses.
        /// </summary>
        private EnhancedSortClipboardInfo m_dataOnSpreadStream;
        /// <summary>
        /// Fallback sheet set through SetSheetView. It is consulted only while the sheetView field
        /// is null.
        /// </summary>
        private SheetView m_sheetView;
        /// <summary>
        /// Copy of the sheet's auto filter saved by the non-formatting branch of SaveUndoState.
        /// RestoreFromUndo applies it once and then clears it.
        /// </summary>
        private SpreadAutoFilterBase m_savedAutoFilter;

        #endregion

        #region Constructor -----------------------------------------
        /// <summary>
        /// The "ClipboardCutUndoAction" class constructor.
        /// </summary>
        public ClipboardCutUndoAction()
        { }

        /// <summary>
        /// The "ClipboardCutUndoAction" class constructor with Copy option.
        /// </summary>
        public ClipboardCutUndoAction(ClipboardCopyOptions copyOptions)
        {
            // Leaves sheetView and cellRange null. PerformUndoAction later takes them from
            // m_sheetView or the sender view and from the current selection.
            this.copyOptions = copyOptions;
        }

        /// <summary>
        /// Initializes a undo action object.
        /// </summary>
        /// <param name="sheetView">SpreadView associated with data range.</param>
        /// <param name="row">Row index of data range.</param>
        /// <param name="column">Column index of data range.</param>
        /// <param name="rowCount">Number of row data ranges.</param>
        /// <param name="columnCount">Number of column data ranges.</param>
        /// <param name="copyOptions">Copy option.</param>
		public ClipboardCutUndoAction(SheetView sheetView, int row, int column, int rowCount, int columnCount, ClipboardCopyOptions copyOptions)
        {
            this.sheetView = sheetView;
            // The range is stored by start and counts. Later code reads its end corner through
            // Row2 and Column2.
            this.cellRange = new CellRange(row, column, rowCount, columnCount);
            this.copyOptions = copyOptions;
        }

        /// <summary>
        /// Initializes a undo action object.
        /// </summary>
        /// <param name="sheetView">SpreadView associated with data range.</param>
        /// <param name="row">Row index of data range.</param>
        /// <param name="column">Column index of data range.</param>
        /// <param name="rowCount">Number of row data ranges.</param>
        /// <param name="columnCount">Number of column data ranges.</param>
        public ClipboardCutUndoAction(SheetView sheetView, int row, int column, int rowCount, int columnCount)
            :
            this(sheetView, row, column, rowCount, columnCount, ClipboardCopyOptions.All)
        { }
        #endregion

		#region Achievement Method ---------------------------------------------
        /// <summary>
        /// Only takes effect while sheetView is null, in PerformUndoAction and RestoreFromUndo.
        /// </summary>
        internal void SetSheetView(SheetView sheetView)
        {
            m_sheetView = sheetView;
        }

        /// <summary>
        /// Save the current state before executing cut action.
        /// SaveUndoState.
        /// </summary>
        protected override bool SaveUndoState()
        {
			// The first owning view decides whether the legacy Style behavior is on. With no
			// owner, the else branch runs.
			var spreadView = sheetView.GetFirstOwner();

			// Range-command undo is used only when an owner exists and its Style legacy flag is
			// clear.
			bool do_formatting = (spreadView != null) && (0 == (spreadView.LegacyBehaviors & LegacyBehaviors.Style));

			// Any custom row or column view index sends the code to the else branch instead, where
			// only the auto filter is saved.
			if (do_formatting && !sheetView.Models.IsAnyColumnViewIndexSet() && !sheetView.Models.IsAnyRowViewIndexSet())
			{
				// These options choose what RangeActionsCommand records now and reverts when
				// m_command.Undo runs.
				var mo = ManipulationOptions.Style
						| ManipulationOptions.Span
						| ManipulationOptions.Comment
						| ManipulationOptions.Validation
						| ManipulationOptions.Hyperlink
						| ManipulationOptions.DragAndDropDelete
						| ManipulationOptions.DragAndDropInsert
						| ManipulationOptions.Group
						| ManipulationOptions.AutoFilter;

				// When the range covers whole rows or whole columns (Row or Column is -1), the
				// sheet's span manipulation option is added as well.
				if ((cellRange.Row == -1) || (cellRange.Column == -1))
					mo |= SheetView.SpanManipulationOption;

				mo |= SheetView.ChartManipulationOption;

				// Reference takes the start and end corners, so Row2 and Column2 are used rather
				// than the counts.
				var refs = new Reference[] { new Reference(cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2) };
				m_command = new RangeActionsCommand(((Worksheet)sheetView.Worksheet), refs, mo);
				// Records the pre-cut state. A non-null m_command later makes RestoreFromUndo skip
				// the conditional, validation, dependent-name and auto-filter restores and the
				// TableViewClipboardInfo paste, and undo this command instead.
				m_command.SaveUndoState();
			}
			else
			{
				// Without the range command, only the auto filter is captured so that undo can
				// rebuild it.
				var sheetAutoFilter = (SpreadAutoFilterBase)((Worksheet)sheetView.Worksheet).AutoFilter;
				if (sheetAutoFilter != null)
				{
					// A filter range whose Row is -1 is not saved, so m_savedAutoFilter stays null
					// and undo leaves the filter alone.
					if (sheetAutoFilter.Range.Row != -1)
					{
						var aRange = sheetAutoFilter.Range;
						// The copy is made on a separately created worksheet, so it is not
						// attached to the live sheet. CopyToInternal then transfers the filter's
						// settings into it.
						m_savedAutoFilter = (SpreadAutoFilterBase)((Worksheet)WorksheetFactory.CreateWorksheet(null)).CreateAutoFilter(
							aRange.Row, aRange.Column, aRange.Row2, aRange.Column2);
						sheetAutoFilter.CopyToInternal(m_savedAutoFilter);
					}
				}
			}
            // Returns true on both branches.
            return true;
        }
		#endregion

		#region IAction Members ---------------------------------------------------
        /// <summary>
        /// Returns false only when the Protect legacy flag is clear, protection is not
        /// ProhibitCopy, a selection exists and the cells of the first selection are locked. Every
        /// other case returns true.
        /// </summary>
        internal override bool ShouldSuspendView(SpreadView sender)
        {
            var w = sender.GetSheetView().Worksheet;
            var behaviors = w.SpreadBook.Settings.LegacyBehaviors;
            if ((0 == (behaviors & LegacyBehaviors.Protect)) &&
                (((Worksheet)w).ProtectionMode != ProtectionMode.ProhibitCopy) &&
                (((Worksheet)w).View.SelectionCount > 0))
            {
                var r = ((Worksheet)w).View.GetSelection(0);
                if (((Worksheet)w).Cells[r.Row, r.Column, r.Row2, r.Column2].Locked)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Depth-first search through ChildViews. It returns the first sheet view whose
        /// DrawingContainer holds container, or null when no view holds it.
        /// </summary>
        private SheetView FindSheetViewContaining(SheetView sheetView, ElementWindowless container)
        {
            if (sheetView.DrawingContainer.ContainedObjects.Contains(container))
                return sheetView;

            foreach (SheetView cv in sheetView.ChildViews)
            {
                var sv = FindSheetViewContaining(cv, container);
                if (null != sv)
                    return sv;
            }

            return null;
        }

        /// <summary>
        /// Starts a fresh list each time, so charts rejected by an earlier cut are replaced by this
        /// cut's rejections. ProcessClipboardRange fills the list by ref.
        /// </summary>
        private void CutWithRejectedCharts(SpreadView spreadView, ClipboardCopyOptions copyOptions)
        {
            m_rejectedChartsList = new List<SpreadChart>();
            sheetView.ProcessClipboardRange(copyOptions, ref m_rejectedChartsList);
        }

        /// <summary>
        /// Creates the list on first use, so a shape cut can record a rejected chart without a
        /// prior range cut.
        /// </summary>
        private void AddRejectedChart(ElementWindowless shape)
        {
            if (null == m_rejectedChartsList)
                m_rejectedChartsList = new List<SpreadChart>();

            m_rejectedChartsList.Add((SpreadChart)shape);
        }

        /// <summary>
        /// Pastes the saved charts relative to the given active cell, skipping handling for the
        /// rejected charts recorded during the cut.
        /// </summary>
        private void RestoreCharts(SpreadChartClipboardInfo chartInfo, int activeRowIndex, int activeColumnIndex)
        {
            sheetView.PasteCharts(chartInfo, activeRowIndex, activeColumnIndex, m_rejectedChartsList);
        }

        /// <summary>
        /// Executes an undo action.
        /// PerformUndoAction.
        /// </summary>
        /// <param name="sender">Action sender.</param>
        public override bool PerformUndoAction(object sender)
        {
            // The wait cursor is shown for the whole operation. The finally block restores the
            // previous cursor on every return path.
            var oldCursor = Cursor.Current;
            if (oldCursor != Cursors.WaitCursor)
            {
                Cursor.Current = Cursors.WaitCursor;
            }
            bool hasException = false;
            try
            {
                var spreadView = sender as SpreadView;
                // A cut is refused while the active workbook is editing a cell.
                if (spreadView != null && spreadView.GetActiveWorkbook().EditMode)
                {
                    return false;
                }
                bool successful = true;
                Exception cutException = null;
                // Main path: the sender is a SpreadView with row headers shown. Any other sender,
                // including a non-view sender, goes to the else branch, which needs an existing
                // valid cellRange.
                if (null != spreadView && spreadView.ShowRowHeaders)
                {
                    // A first run after a parameterless constructor has no sheet. It falls back to
                    // m_sheetView, then to the sender's sheet.
                    if (sheetView == null)
                    {
                        sheetView = m_sheetView != null ? m_sheetView : spreadView.GetSheetView();
                    }
                    else if (sheetView.SpreadViews.Count >= 1 && !sheetView.SpreadViews.Contains(spreadView))
                    {
                        // When the action's sheet is not shown in the sender, the first view that
                        // shows it is used. The sender's active selection is cleared and that view
                        // becomes the active workbook.
                        var origSpreadView = spreadView;
                        spreadView = sheetView.SpreadViews[0] as SpreadView;
                        origSpreadView.GetActiveWorkbook().GetSheetView().ClearSelection();
                        origSpreadView.SetActiveWorkbook(spreadView);
                    }
                    // Remembered so that the finally block refreshes volatile cells in this view
                    // and RestoreFromUndo can restore dependent names through its owner.
                    m_LastSpreadView = spreadView;

                    IDataObject data = null;

                    Worksheet activeSheet = sheetView.Worksheet;
                    var drawing = activeSheet.Drawing;
                    // During a redo whose clipboard holds only chart info, the charts are removed
                    // directly and the range cut is skipped.
                    if (spreadView.UndoManager.IsRedoing)
                    {
                        var drawingContainer = sheetView.DrawingContainer;
                        var ralraNo = spreadView.Owner;

                        data = Clipboard.GetDataObject();
                        string[] allFormats = data.GetFormats();
                        if (allFormats.Length == 1 && allFormats[0].Equals(typeof(SpreadChartClipboardInfo).FullName))
                        {
                            chartInfo = ((SpreadChartClipboardInfo)Clipboard.GetDataObject().GetData(typeof(SpreadChartClipboardInfo)));
                            if (null != chartInfo)
                                ralraNo.RemoveChartsAndSelectNext(sheetView, chartInfo, drawingContainer);
                            return true;
                        }
                    }
                    // shapeInfo is set only by an earlier shape cut, so on redo the shape is
                    // removed again by its recorded name.
                    if (null != shapeInfo)
                    {
                        sheetView.DrawingContainer.RemoveShape(shapeName);
                    }
                    else if (spreadView.Owner.ActiveWindowlessObject != null)
                    {
                        //performed cut for shape level.
                        shapeName = spreadView.Owner.ActiveWindowlessObject.Name;
                        // The shape and its position are remembered so that undo can put the same
                        // object back where it was.
                        m_shape = spreadView.Owner.ActiveWindowlessObject;
                        m_containedObjectIndex = -1;

                        // A position is recorded only for a PSShape that is not a CellNote or
                        // DataValidationNote. Every other shape keeps index -1.
                        if ((m_shape != null) && (m_shape is PSShape) && !(m_shape is CellNote) && !(m_shape is DataValidationNote))
                            m_containedObjectIndex = sheetView.DrawingContainer.ContainedObjects.IndexOf(m_shape);

                        // If the current sheet holds the shape, ResolveShapeOwner may replace
                        // sheetView. Otherwise the search starts at the root sheet and walks its
                        // children, and sheetView changes only if a holder is found.
                        if ((m_shape != null) && sheetView.ContainsShape(m_shape))
                            sheetView.ResolveShapeOwner(ref sheetView, m_shape);
                        else
                        {
                            SheetView parent = sheetView;
                            while (parent.Parent != null)
                                parent = parent.Parent;
                            parent = FindSheetViewContaining(parent, m_shape);
                            if (null != parent)
                                sheetView = parent;
                        }

                        var shape = spreadView.Owner.ActiveWindowlessObject;

                        // Cuts the active shape to the clipboard on the resolved sheet.
                        sheetView.ClipboardCutShape();

                        // When no index was recorded, or the shape is still on the sheet, the
                        // clipboard shape data is kept so that undo pastes it back.
                        if ((m_containedObjectIndex == -1) || ((m_shape != null) && sheetView.ContainsShape(m_shape)))
                            shapeInfo = (ShapeClipboardObject)Clipboard.GetDataObject().GetData(typeof(ShapeClipboardObject));

                        // Chart info is read whatever the shape type and may be null when the
                        // clipboard has none.
                        chartInfo = (SpreadChartClipboardInfo)Clipboard.GetDataObject().GetData(typeof(SpreadChartClipboardInfo));

                        // A shape that is still on the sheet after the cut is treated as a
                        // rejected chart.
                        if (null != shape && sheetView.ContainsShape(shape))
                            AddRejectedChart(shape);

                        // In the same cases as above, the object reference is dropped, so undo
                        // uses the shapeInfo paste. Otherwise a removed PSShape keeps m_shape and
                        // its index, and undo reinserts the object itself.
                        if ((m_containedObjectIndex == -1) || ((m_shape != null) && sheetView.ContainsShape(m_shape)))
                        {
                            m_shape = null;
                            m_containedObjectIndex = -1;
                        }
                        return true;
                    }
                    else
                    {
                        if (null != drawing && drawing.SelectedDrawingObjectCount > 0)
                        {
                            // The drawing command runs on the first perform, or on redo when no
                            // range was stored. Only the first selected drawing object is checked
                            // for clipboard support.
                            if (!spreadView.UndoManager.IsRedoing || (cellRange == null))
                            {
                                var drawingObject = drawing.SelectedDrawingObjects[0];
                                if (drawingObject.IsClipboardSupport())
                                {
                                    if (null == m_ClipboardCutShapeCommand)
                                    {
                                        //create new Command
                                        m_ClipboardCutShapeCommand = new ClipboardCutShapeCommand(activeSheet);
                                    }
                                    // Saving state before each Execute lets the reused command
                                    // undo the latest cut.
                                    m_ClipboardCutShapeCommand.SaveUndoState();

                                    var checkResult = m_ClipboardCutShapeCommand.Execute(null);
                                    return checkResult.Success;
                                }
                            }
                        }
                        // For a chart cut, the view and sheet switch to the active workbook when
                        // it differs from the sender.
                        var spreadViewForChart = spreadView.GetActiveWorkbook();
                        if (spreadView != spreadViewForChart)
                        {
                            spreadView = spreadViewForChart;
                            sheetView = spreadView.GetSheetView();
                        }
                    }

                    if (sheetView != null)
                    {
                        // With no stored range, the last selection block is used. Its row and
                        // column counts, held in span and selectRowCount, go by ref to
                        // NormalizeSpanForCell, which may adjust them before the range is rebuilt.
                        if (cellRange == null)
                        {
                            int count = sheetView.SelectionModel.Count;
                            if (count > 0)
                            {
                                cellRange = sheetView.SelectionModel[(count - 1)];
                                int row = cellRange.Row;
                                int column = cellRange.Column;
                                int span = cellRange.RowCount;
                                int selectRowCount = cellRange.ColumnCount;
                                sheetView.NormalizeSpanForCell(row, column, ref span, ref selectRowCount);
                                cellRange = new CellRange(row, column, span, selectRowCount);
                            }
                            else
                            {
                                // With no selection, the cut covers only the active cell as a 1 by
                                // 1 range.
                                cellRange = new CellRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1);
                            }
                        }
                        else if (cellRange.IsValidRange(sheetView))
                        {
                            // On redo with a valid stored range, when the selection unit excludes
                            // cells, the active cell and the selection are set back to that range
                            // so the cut applies to it again.
                            if ((sheetView.EffectiveSelectionUnit & SelectionUnit.Cell) == 0)
                            {
                                sheetView.SetActiveCell(cellRange.Row, cellRange.Column);

                                if ((spreadView == null) || (spreadView.SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
                                {
                                    sheetView.SelectionModel.SetSelection(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                                }
                            }
                        }

                        // A whole-sheet range (Row and Column both -1) is refused on a sheet that
                        // has child relations or a parent.
                        if ((cellRange.Row == -1) && (cellRange.Column == -1))
                        {
                            if (sheetView.ChildRelationCount > 0 || sheetView.Parent != null)
                                return false;
                        }

                        // The cut is refused when the unbound new row of a sheet that allows
                        // adding is selected.
                        if (sheetView.CanAddNew && sheetView.AllowsUnboundNewRow
                            && (sheetView.UnBoundNewRowIndex != -1)
                            && sheetView.SelectionModel.IsSelected(sheetView.UnBoundNewRowIndex, -1))
                        {
                            return false;
                        }

                        try
                        {
                            // SaveUndoState must run before the clipboard is touched, so that
                            // m_command and the saved auto filter hold the pre-cut state.
                            SaveUndoState();

                            if (copyOptions == ClipboardCopyOptions.Formatting || copyOptions == ClipboardCopyOptions.All)
                            {
                                // Captured only for Formatting or All, matching the condition
                                // under which undo restores it.
                                SheetView.CaptureConditionalAndValidation(sheetView, ref m_formatAllInfo, new List<CellRange> { cellRange });
                            }

                            m_formatInfo = null;
                            if (copyOptions == ClipboardCopyOptions.All)
                                m_formatInfo = sheetView.GetDependentRanges(cellRange);

                            if(0 == (spreadView.Owner.LegacyBehaviors & LegacyBehaviors.AutoRowHeight))
                            {
                                // Heights are read before the cut changes the rows, covering
                                // cellRange.Row through Row2.
                                m_autoHeights = ((Worksheet)sheetView.Worksheet).GetAutoHeights(cellRange.Row, cellRange.Row2, true);
                            }
                            else
                            {
                                m_autoHeights = null;
                            }
                            
                            // When the sheet has a chart list, rejected charts are kept in the
                            // field for undo. Otherwise the clipboard is cleared first and the
                            // rejected list is discarded.
                            if (null != sheetView.chartList)
                                CutWithRejectedCharts(spreadView, copyOptions);
                            else
                            {
                                Clipboard.Clear();
                                List<SpreadChart> rejectedChartsList = null;
                                sheetView.ProcessClipboardRange(copyOptions, ref rejectedChartsList);
                            }

                        }
                        catch (SpreadException exception2)
                        {
                            hasException = true;
                            successful = false;
                            cutException = exception2;
                        }
                        catch (Exception exception)
                        {
                            successful = false;
                            cutException = exception;
                        }

                        // Rows are auto-fitted only after a successful cut, and only when the
                        // AutoRowHeight legacy flag is clear.
                        if (successful)
                        {
                            var ralraNo = spreadView.Owner;
                            if (0 == (ralraNo.LegacyBehaviors & LegacyBehaviors.AutoRowHeight))
                            {
                                sheetView.Worksheet.AutoFitRow(cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2, false, false);
                            }
                        }

                        if (ClipboardCopyOptions.Formatting == copyOptions || ClipboardCopyOptions.All == copyOptions)
                        {
                            // The comparison with false leaves the boolean unchanged. Its value
                            // drives both flags of ResetEditingState.
                            bool hasRowFormating = spreadView.IsActiveRangeOverlapping(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount, null) != false;
                            spreadView.ResetEditingState(hasRowFormating, true, hasRowFormating);
                            spreadView.ShowCommentForActiveCell(false);
                        }

                        // Layouts are reset whether or not the cut succeeded.
                        spreadView.ResetAllLayouts(false);

                        #region create undo action
                        // This path reads the clipboard through
                        // UndoManager.GetClipboardDataObject. The other path calls
                        // Clipboard.GetDataObject directly.
                        data = UndoManager.GetClipboardDataObject();
                        if (null != data)
                        {
                            // String options store only the text. Every other option stores the
                            // typed clipboard pieces below.
                            if(copyOptions == ClipboardCopyOptions.AsString || copyOptions == ClipboardCopyOptions.AsStringSkipHidden)
                            {
                                text = (string)data.GetData(DataFormats.Text);
                            }
                            else
                            { 
                                if(copyOptions == ClipboardCopyOptions.All)
                                {
                                    // Table info is stored only for All and is looked up by the
                                    // full type name.
                                    tableInfo = (TableViewClipboardInfo)data.GetData(typeof(TableViewClipboardInfo).FullName);
                                }
                                m_dataOnSpreadStream = (EnhancedSortClipboardInfo)data.GetData(typeof(EnhancedSortClipboardInfo));
                                // Once the sort info is captured, the sheet's EnhancedSortInfo is
                                // cleared.
                                if (m_dataOnSpreadStream != null)
                                    sheetView.EnhancedSortInfo = null;
                                cellInfo = (CellInfoRange)data.GetData(typeof(CellInfoRange));
                                columnInfo = (ColumnClipInfoRange)data.GetData(typeof(ColumnClipInfoRange));
                                rowInfo = (RowClipInfoRange)data.GetData(typeof(RowClipInfoRange));
                                sheetCornerStyle = (StyleInfo)data.GetData(typeof(StyleInfo));

                                var groupingInfos = (RangeGroupInfo[])data.GetData(typeof(RangeGroupInfo[]));
                                // The grouping array is read as [row, column]. An array with fewer
                                // than two entries leaves both group fields unchanged.
                                if (null != groupingInfos && 2 <= groupingInfos.Length)
                                {
                                    rowRangeGroupInfo = groupingInfos[0];
                                    columnRangeGroupInfo = groupingInfos[1];
                                }
                                chartInfo = (SpreadChartClipboardInfo)data.GetData(typeof(SpreadChartClipboardInfo));
                            }

                            // On failure, the captured pieces are applied back at once, passing
                            // hasException so that a SpreadException skips the cell paste. An edit
                            // error carrying the exception is then raised.
                            if (!successful)
                            {
                                RestoreFromUndo(sender, hasException);

                                if (null != spreadView)
                                {
                                    spreadView.Owner.RaiseEditError(spreadView, false, EditError.NoError, cellRange.Row, cellRange.Column, "Clipboard cut failed.", cutException, false);
                                }
                            }

                            return successful;
                        }
                        #endregion
                    }
                    // Reached when sheetView is null or the clipboard returned no data object.
                    return false;
                }
                else
                {
                    // Fallback path: it needs a stored range that passes IsValidRange with the
                    // false flag. No shape or drawing handling happens here.
                    if ((cellRange != null) && cellRange.IsValidRange(sheetView, false))
                    {
                        // Math.Max turns -1 into 0, so a whole-row or whole-column range still
                        // gets a real active cell. For example, Row -1 and Column 4 activate cell
                        // (0, 4).
                        sheetView.SetActiveCell(Math.Max(cellRange.Row, 0), Math.Max(cellRange.Column, 0));

                        if ((spreadView == null) || (spreadView.SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
                        {
                            sheetView.SelectionModel.SetSelection(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                        }

                        // SaveUndoState is not called on this path, so m_command and
                        // m_savedAutoFilter are not set by it here.
                        try
                        {
                            if (copyOptions == ClipboardCopyOptions.Formatting || copyOptions == ClipboardCopyOptions.All)
                            {
                                SheetView.CaptureConditionalAndValidation(sheetView, ref m_formatAllInfo, new List<CellRange> { cellRange });
                            }

                            m_formatInfo = null;
                            if (copyOptions == ClipboardCopyOptions.All)
                                m_formatInfo = sheetView.GetDependentRanges(cellRange);

                            if (null != sheetView.chartList)
                                CutWithRejectedCharts(spreadView, copyOptions);
                            else
                            {
                                List<SpreadChart> rejectedChartsList = null;
                                sheetView.ProcessClipboardRange(copyOptions, ref rejectedChartsList);
                            }

                        }
                        catch (Exception exception)
                        {
                            successful = false;
                            cutException = exception;
                        }

                        if (successful && spreadView != null)
                        {
                            var ralraNo = spreadView.Owner;
                            if (0 == (ralraNo.LegacyBehaviors & LegacyBehaviors.AutoRowHeight))
                            {
                                // The last AutoFitRow argument is true on this path and false on
                                // the main path.
                                sheetView.Worksheet.AutoFitRow(cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2, false, true);
                            }
                        }

                        if (spreadView != null)
                            spreadView.ResetAllLayouts(false);

                        #region create undo action
                        // Reads the clipboard directly, after the cut has written to it.
                        var data = Clipboard.GetDataObject();
                        if (null != data)
                        {
                            if(copyOptions == ClipboardCopyOptions.AsString || copyOptions == ClipboardCopyOptions.AsStringSkipHidden)
                            {
                                text = (string)data.GetData(DataFormats.Text);
                            }
                            else
                            {
                                if (copyOptions == ClipboardCopyOptions.All)
                                {
                                    tableInfo = (TableViewClipboardInfo)data.GetData(typeof(TableViewClipboardInfo).FullName);
                                }

                                m_dataOnSpreadStream = (EnhancedSortClipboardInfo)data.GetData(typeof(EnhancedSortClipboardInfo));
                                cellInfo = (CellInfoRange)data.GetData(typeof(CellInfoRange));
                                columnInfo = (ColumnClipInfoRange)data.GetData(typeof(ColumnClipInfoRange));
                                rowInfo = (RowClipInfoRange)data.GetData(typeof(RowClipInfoRange));
                                sheetCornerStyle = (StyleInfo)data.GetData(typeof(StyleInfo));

                                var groupingInfos = (RangeGroupInfo[])data.GetData(typeof(RangeGroupInfo[]));
                                if (null != groupingInfos && 2 <= groupingInfos.Length)
                                {
                                    rowRangeGroupInfo = groupingInfos[0];
                                    columnRangeGroupInfo = groupingInfos[1];
                                }

                                chartInfo = (SpreadChartClipboardInfo)data.GetData(typeof(SpreadChartClipboardInfo));
                            }
                        }
                        #endregion

                        // On failure, Undo restores with hasException false before the error is
                        // raised.
                        if (!successful)
                        {
                            Undo(sender);

                            if (null != spreadView)
                            {
                                spreadView.Owner.RaiseEditError(spreadView, false, EditError.NoError, cellRange.Row, cellRange.Column, "Clipboard cut failed.", cutException, false);
                            }
                        }
                        return successful;
                    }
                    return false;
                }
            }
            finally
            {
                Cursor.Current = oldCursor;
                if (m_LastSpreadView != null)
                    m_LastSpreadView.Owner.RefreshVolatileCells();
            }
        }

        /// <summary>
        /// Undo.
        /// </summary>
        /// <param name="sender">Action sender.</param>
        public override bool Undo(object sender)
        {
            // A plain undo never skips the cell paste.
            return RestoreFromUndo(sender, false);
        }

        /// <summary>
        /// Restores in a fixed order: reinsert the kept shape, paste saved shape data, or undo the
        /// drawing command. Each of those returns at once. Otherwise it pastes the range back, then
        /// restores charts, the auto filter and m_command. The result is success from the paste,
        /// the charts or the command's Undo, whichever ran last.
        /// </summary>
        internal bool RestoreFromUndo(object sender, bool hasException)
        {
            // Captured before any step, so the checks for the command-free restores all see the
            // state from the start.
            bool hasCommand = (null != m_command);

            var spreadView = sender as SpreadView;
            var sheetView = this.sheetView;
            // Same view switching as PerformUndoAction: when the sender does not show this sheet,
            // the first view that does is used.
            if (sheetView.SpreadViews.Count >= 1 && !sheetView.SpreadViews.Contains(spreadView))
            {
                var origSpreadView = spreadView;
                spreadView = sheetView.SpreadViews[0] as SpreadView;
                origSpreadView.GetActiveWorkbook().GetSheetView().ClearSelection();
                origSpreadView.SetActiveWorkbook(spreadView);
            }

            // A null sheet falls back to m_sheetView, then to the sender's current sheet.
            if (sheetView == null)
            {
                sheetView = m_sheetView;
            }
            if (sheetView == null && spreadView != null)
            {
                sheetView = spreadView.GetSheetView();
            }
            if (null != sheetView && null != m_shape)
            {
                // Reinserts the removed object at its old index. If a view shows the sheet, that
                // sheet is activated and the shape is made active. The owner is focused only when
                // its form already contains focus.
                sheetView.DrawingContainer.ContainedObjects.Insert(m_containedObjectIndex, m_shape);
                if (spreadView != null && spreadView.Sheets.Contains(sheetView))
                {
                    int index = spreadView.Sheets.IndexOf(sheetView);
                    if (spreadView.ActiveSheetIndex != index)
                    {
                        spreadView.ActiveSheetIndex = index;
                    }
                    spreadView.Owner.ActiveWindowlessObject = m_shape;
                    var form = spreadView.Owner.FindForm();
                    if (form != null && form.ContainsFocus)
                    {
                        spreadView.Owner.Focus();
                    }
                }
                return true;
            }
            if (null != sheetView && null != shapeInfo)
            {
                // Pastes the saved shape data. If the view shows another sheet, the sheet is
                // switched while the pasted shape stays active. The recorded name is then set on
                // the active object.
                sheetView.ClipboardPasteShape(shapeInfo);
                if (spreadView != null)
                {
                    if (spreadView.GetSheetView() != sheetView)
                    {
                        ElementWindowless shape = spreadView.Owner.ActiveWindowlessObject;
                        spreadView.Owner.ActiveSheet = sheetView;
                        spreadView.Owner.ActiveWindowlessObject = shape;
                    }
                    spreadView.Owner.ActiveWindowlessObject.Name = shapeName;
                }
                return true;
            }

            if (sheetView != null && null != m_ClipboardCutShapeCommand)
            {
                // The drawing command restores its own saved state. Its success is the result.
                var ret = m_ClipboardCutShapeCommand.Undo(true);
                return ret.Success;
            }

            bool success = false;
            
            // Without a valid range, the cell paste is skipped, but charts, the auto filter and
            // m_command can still be restored below.
            if ((cellRange != null) && cellRange.IsValidRange(sheetView, false))
            {
                sheetView.SetActiveCell(cellRange.Row, cellRange.Column);

                if ((spreadView == null) || (spreadView.SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
                {
                    // The selection is widened to the merged range that covers the stored range
                    // before the paste.
                    var originalRange = sheetView.GetMergedCellRange(cellRange, false);
                    sheetView.SelectionModel.SetSelection(originalRange.Row, originalRange.Column, originalRange.RowCount, originalRange.ColumnCount);
                }

                // After a SpreadException in the cut, the paste is skipped.
                if (!hasException)
                {
                    // The paste runs only when cell info was captured or the option is a string
                    // option. Otherwise nothing in the range is rebuilt.
                    if (cellInfo != null || copyOptions == ClipboardCopyOptions.AsString ||
                        copyOptions == ClipboardCopyOptions.AsStringSkipHidden)
                    {
                        var data = new DataObject();

                        // Table info is pasted only when no range command exists. It is cleared
                        // either way, so a later undo without a new cut leaves it out.
                        if (!hasCommand && null != tableInfo && m_command == null)
                        {
                            data.SetData(typeof(TableViewClipboardInfo).FullName, tableInfo);
                        }
                        tableInfo = null;

                        if (copyOptions == ClipboardCopyOptions.AsString || copyOptions == ClipboardCopyOptions.AsStringSkipHidden)
                        {
                            data.SetData(text);
                        }
                        else
                        {
                            if (cellInfo != null)
                            {
                                // The Undo behavior flag is set only for this paste and is removed
                                // again once the paste is done.
                                cellInfo.ClipboardBehavior |= ClipboardBehavior.Undo;
                                data.SetData(cellInfo);
                            }
                            if (m_dataOnSpreadStream != null)
                                data.SetData(m_dataOnSpreadStream);
                            if (columnInfo != null)
                            {
                                data.SetData(columnInfo);
                            }
                            if (rowInfo != null)
                            {
                                data.SetData(rowInfo);
                            }
                            if (null != sheetCornerStyle)
                            {
                                // Keyed by the full type name, unlike the other pieces, which are
                                // keyed by their type.
                                data.SetData(typeof(StyleInfo).FullName, sheetCornerStyle);
                            }
                            if ((null != rowRangeGroupInfo && rowRangeGroupInfo.HasChildren()) ||
                                (null != columnRangeGroupInfo && columnRangeGroupInfo.HasChildren()))
                            {
                                // Grouping is passed back in the same [row, column] order it was
                                // read, and only when either group has children.
                                data.SetData(new[] { rowRangeGroupInfo, columnRangeGroupInfo });
                            }
                        }

                        // The paste targets the first selection, or the active cell as a 1 by 1
                        // range when there is none.
                        var selection = sheetView.GetSelection(0);
                        if (selection == null)
                        {
                            selection = new CellRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1);
                        }

                        bool lockingChanged;
                        // Each copy option maps to the paste option of the same name. Any other
                        // value pastes All, and only that call passes whether a range command
                        // exists.
                        if (copyOptions == ClipboardCopyOptions.AsString)
                        {
                            sheetView.PasteFromClipboard(ClipboardPasteOptions.AsString, data, selection, -1, -1, false, null, null, out lockingChanged, true, false, default(ManipulationOptions));
                        }
                        else if (copyOptions == ClipboardCopyOptions.AsStringSkipHidden)
                        {
                            sheetView.PasteFromClipboard(ClipboardPasteOptions.AsStringSkipHidden, data, selection, -1, -1, false, null, null, out lockingChanged, true, false, default(ManipulationOptions));
                        }
                        else if (copyOptions == ClipboardCopyOptions.Values)
                        {
                            sheetView.PasteFromClipboard(ClipboardPasteOptions.Values, data, selection, -1, -1, false, null, null, out lockingChanged, true, false, default(ManipulationOptions));
                        }
                        else if (copyOptions == ClipboardCopyOptions.Formulas)
                        {
                            sheetView.PasteFromClipboard(ClipboardPasteOptions.Formulas, data, selection, -1, -1, false, null, null, out lockingChanged, true, false, default(ManipulationOptions));
                        }
                        else if (copyOptions == ClipboardCopyOptions.Formatting)
                        {
                            sheetView.PasteFromClipboard(ClipboardPasteOptions.Formatting, data, selection, -1, -1, false, null, null, out lockingChanged, true, false, default(ManipulationOptions));
                        }
                        else
                        {
                            sheetView.PasteFromClipboard(ClipboardPasteOptions.All, data, selection, -1, -1, false, null, null, out lockingChanged, true, (null != m_command), default(ManipulationOptions));
                        }
                        
                        // With a range command, these restores are handled by m_command.Undo
                        // below.
                        if (!hasCommand)
                        {
                            SheetView.RestoreConditionalAndValidation(m_formatAllInfo); 
                            // This uses m_LastSpreadView when a previous PerformUndoAction set it,
                            // and the sender view otherwise.
                            DependencyNameHelper.RestoreDependentNames((m_LastSpreadView ?? spreadView).Owner, m_formatInfo, null);
                        }
                        if(cellInfo != null)
                        { 
                            cellInfo.ClipboardBehavior &= ~ClipboardBehavior.Undo;
                        }

                        // The heights saved before the cut are written back starting at the first
                        // row of the range.
                        if(null != m_autoHeights)
                        {
                            ((Worksheet)sheetView.Worksheet).SetAutoHeights(m_autoHeights, cellRange.Row);
                        }
                        spreadView.ResetAllLayouts(false);
                        success = true;
                    }
                }
            }

            // Charts are restored whenever chart info and a chart list exist, even when the cell
            // paste was skipped, and this counts as success.
            if (null != sheetView && null != chartInfo && sheetView.chartList != null)
            {
                RestoreCharts(chartInfo, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                success = true;
            }

            // The current filter is deleted and a new one is applied to the saved range. The saved
            // settings are copied in, then the affected rows are marked dirty and their visibility
            // is re-notified so that filtered rows redraw. The saved copy is cleared, so the
            // filter is restored only once.
            if (!hasCommand && null != sheetView && null != m_savedAutoFilter)
            {
                var autoFilter = ((Worksheet)sheetView.Worksheet).AutoFilter;
                if (autoFilter != null)
                    autoFilter.Delete();
                var fltRange = m_savedAutoFilter.Range;
                ((Worksheet)sheetView.Worksheet).Cells[fltRange.Row, fltRange.Column, fltRange.Row2, fltRange.Column2]
                    .AutoFilter(false, true);
                m_savedAutoFilter.CopyToInternal(((Worksheet)sheetView.Worksheet).AutoFilter);
                sheetView.Worksheet.SpreadLayout.MarkRowRangeDirty(fltRange.Row, fltRange.Row2);
                sheetView.Worksheet.SpreadLayout.NotifyRowVisibilityChangedInternal(fltRange.Row, fltRange.Row2, true);
                m_savedAutoFilter = null;
                sheetView.RefreshOwningViews();
            }

            if (null != m_command)
            {
                // The command's result replaces any earlier success value. Dependent names are
                // then restored for the stored range.
                var returnInfo = m_command.Undo(true);
                success = returnInfo.Success;
                DependencyNameHelper.RestoreDependentNames(m_LastSpreadView.Owner, m_formatInfo, cellRange);
            }

            if (success)
            {
                // The active cell's comment is hidden after a successful restore of a Formatting
                // or All cut.
                if (copyOptions == ClipboardCopyOptions.Formatting || copyOptions == ClipboardCopyOptions.All)
                {
                    spreadView.ShowCommentForActiveCell(false);
                }
            }

            return success;
        }

        /// <summary>
        /// String representation.
        /// </summary>
        public override string ToString()
        {
            // The description comes from the localized resource "Action.Description.Cut".
            return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Cut", null);
        }
        #endregion
    }
}
