using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Runtime.InteropServices;
using System.Drawing.Design;
using GrapeCity.Common;

using ShapeActionsCommand = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand;

namespace FarPoint.Win.Spread
{
[Designer(typeof(FarPoint.Win.Spread.Design.NameTextBoxDesigner))]
[DesignerSerializerAttribute(typeof(FarPoint.Win.Spread.Design.NameTextBoxSerializer), typeof(CodeDomSerializer))]
[ToolboxItem(true)]
[ToolboxBitmapAttribute(typeof(RalraNo), "NameBox.png")]
[LicenseProvider(typeof(SpreadLicenseProvider))]
[FpDescription("NameBox")]
public class NameBox : System.Windows.Forms.ComboBox
{
		/// <summary>
		/// Set to true in OnGotFocus before the base call and to false in OnLostFocus before the
		/// base call, so handlers of the base focus events already see the new value through
		/// IsFocus.
		/// </summary>
		private bool _isFocus = false;
		
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsFocus
		{
			get{return _isFocus;}
		}

        /// <summary>
        /// Does nothing in design mode. Workbook-level events are hooked on the control itself, but
        /// ReferenceStyleChanged and PropertyChanged are hooked only on the current active sheet;
        /// HandleActiveSheetChanging and _spreadSheet_ActiveSheetChanged later move them to
        /// whichever sheet becomes active.
        /// </summary>
        void AttachEvents()
        {
            if (!this.DesignMode)
            {
                if (_spreadSheet != null)
                {
                    _spreadSheet.EditModeOn += new EventHandler(HandleEditModeOn);
                    _spreadSheet.EditModeOff += new EventHandler(HandleEditModeOff);
                    _spreadSheet.KeyUp += new KeyEventHandler(HandleKeyUp);
                    _spreadSheet.MouseUp += new MouseEventHandler(HandleMouseUp);
                    _spreadSheet.CustomNameChanged += new CustomNameEventHandle(RebuildNameList);
                    _spreadSheet.TableChanged += new FarPoint.Win.Spread.Model.TableChangedEventHandler(HandleTableChanged);
                    _spreadSheet.SelectionChanged += new SelectionChangedEventHandler(OnSelectionChanged);
                    _spreadSheet.SelectionChanging += new SelectionChangingEventHandler(HandleSelectionChanging);
                    _spreadSheet.ActiveSheetChanging += new ActiveSheetChangingEventHandler(HandleActiveSheetChanging);
                    _spreadSheet.ActiveSheetChanged += new EventHandler(_spreadSheet_ActiveSheetChanged);
                    _spreadSheet.CellClick += new CellClickEventHandler(HandleCellClick);

                    // The name list is built before the first selection is shown, because
                    // GetNameFromRange matches against _customNames. HandleTableChanged only calls
                    // RebuildNameList as well, and both accept null arguments because
                    // RebuildNameList reads e only after a null check.
                    RebuildNameList(null, null);
                    HandleTableChanged(null, null);
                    if (_spreadSheet.SheetCount > 0 && _spreadSheet.ActiveSheet != null)
                    {
                        _spreadSheet.ActiveSheet.ReferenceStyleChanged += new FarPoint.Win.Spread.Model.ReferenceStyleEventHandle(HandleReferenceStyleChange);
                        _spreadSheet.ActiveSheet.PropertyChanged += new SheetViewPropertyChangeEventHandler(ActiveSheet_PropertyChanged);

                        // Shows the text for the first selection right away, so the box is filled
                        // without waiting for a selection event. A null selection is allowed here:
                        // CollapseMultiSpanRange returns null for it, and HandleSelectionChanged
                        // then leaves the text unchanged.
                        HandleSelectionChanged(_spreadSheet.ActiveSheet.GetSelection(0));
                    }
                }

				// The box's own events are hooked even when no control is attached, because they
				// sit outside the null check on _spreadSheet.
				SelectedIndexChanged +=new EventHandler(HandleSelectedIndexChanged);
                this.KeyDown += new KeyEventHandler(nameBox_KeyDown);
                HookShapeChanged();
            }
        }

        /// <summary>
        /// Re-enables the box directly when cell editing ends, without going through
        /// UpdateEnabledState and its chart-sheet rules.
        /// </summary>
        void HandleEditModeOff(object sender, EventArgs e)
        {
            Enabled = true;
        }

        void HandleEditModeOn(object sender, EventArgs e)
        {
            Enabled = false;
        }

        /// <summary>
        /// Returns true when the active sheet's drawing layer has a shape in text editing or at
        /// least one selected object, and the view has no pinned regions. selectedShape names the
        /// shape to display: the text-editing target, the single selected object, or the single
        /// selected child of a selected group or chart. For example, with two shapes selected the
        /// result is true with a null shape, so callers show empty text. Only the pinned-region
        /// check uses spreadView; the drawing is always read from _spreadSheet.ActiveView.
        /// </summary>
        bool TryGetSelectedDrawing(SpreadView spreadView, out GrapeCity.Spreadsheet.Drawing.Shape selectedShape)
        {

            selectedShape = null;
            GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = _spreadSheet.ActiveView.ActiveSheetView == null ? null : _spreadSheet.ActiveView.ActiveSheetView.Worksheet.Drawing;
            if (drawing == null || !spreadView.HasNoPinnedRegions())
                return false;

            // A shape in text editing wins over the selection list, even when other objects are
            // also selected.
            if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Text)
            {
                selectedShape = drawing.ShapeEditingData.TargetPicture;
                return true;
            }

            GrapeCity.Spreadsheet.Drawing.Shape[] shapes = drawing.SelectedDrawingObjects;
            if (shapes == null)
                return false;
            // With more than one selected object, selectedShape stays null, the composite check
            // below is skipped, and the method still reports true.
            if (shapes.Length == 1)
                selectedShape = shapes[0];

            GrapeCity.Spreadsheet.Drawing.ICompositeShape composite = selectedShape as GrapeCity.Spreadsheet.Drawing.ICompositeShape;
            if (composite != null)
            {
                GrapeCity.Spreadsheet.Drawing.Shape[] childs = composite.GetSelectedChilds();
                if (childs != null)
                {
                    // When several children of a group or chart are selected, no single name
                    // applies. An empty child array leaves the group itself selected.
                    if (childs.Length > 1)
                        selectedShape = null;
                    else if (childs.Length == 1)
                        selectedShape = childs[0];
                }
            }

            // An empty selection array gives false, so callers fall back to the cell or name text.
            return shapes.Length > 0;
        }

		/// <summary>
		/// Raised by the workbook set's UIManager, which can report shapes from any sheet, so
		/// events from sheets other than the active one are ignored. When a drawing is selected its
		/// name is shown. Otherwise, on a worksheet, only an added or removed shape refreshes the
		/// text from the current selection, and on a chart sheet the text is cleared.
		/// UpdateEnabledState runs on every path because on chart sheets the enabled state depends
		/// on which drawing objects are selected.
		/// </summary>
		void HandleShapeChanged(object sender, GrapeCity.Spreadsheet.Drawing.ShapeEventArgs e)
		{
            GrapeCity.Spreadsheet.Worksheet activeSheet = ((GrapeCity.Spreadsheet.Workbook)_spreadSheet.AsWorkbook()).ActiveSheet;
		    GrapeCity.Spreadsheet.ISheet iSheet = activeSheet;

		    // Compares references: the sender must be the very Worksheet object that is active in
		    // the workbook.
		    if (sender != activeSheet) return;
				
			GrapeCity.Spreadsheet.Drawing.Shape selectedShape;

            if (TryGetSelectedDrawing(_spreadSheet.ActiveView2, out selectedShape))
            {
                SetText(selectedShape == null ? "" : selectedShape.Name);
            }
			else
			{
                switch (iSheet.Type)
                {
                    case GrapeCity.Spreadsheet.WorksheetType.Worksheet:
                        if (e.Type == GrapeCity.Spreadsheet.Drawing.ShapeChangeType.Add || e.Type == GrapeCity.Spreadsheet.Drawing.ShapeChangeType.Remove)
                        {
                            // The first selection may be null; the active cell, as a 1x1 range, is
                            // used in its place.
                            FarPoint.Win.Spread.Model.CellRange range = _spreadSheet.ActiveSheet.GetSelection(0);
                            
                            if (range == null)
                            {
                                range = new FarPoint.Win.Spread.Model.CellRange(_spreadSheet.ActiveSheet.ActiveRowIndex, _spreadSheet.ActiveSheet.ActiveColumnIndex, 1, 1);
                            }

                            SelectionChangedEventArgs args = new SelectionChangedEventArgs(_spreadSheet.ActiveView, range);
                            OnSelectionChanged(_spreadSheet, args);
                        }
                            break;
                        case GrapeCity.Spreadsheet.WorksheetType.Chart:
                        SetText(string.Empty);
                            break;
                }
		    }

			UpdateEnabledState();
		}

		/// <summary>
		/// Tables appear in the list next to defined names, so any table change rebuilds the whole
		/// list.
		/// </summary>
		void HandleTableChanged(object sender, FarPoint.Win.Spread.Model.TableChangedEventArgs e)
		{
			RebuildNameList(null, null);
		}

        /// <summary>
        /// Only the "ActiveCell" property is acted on. The new active cell is passed as a 1x1 range
        /// with activeCellOnly set, so a name is looked up for that cell alone rather than for all
        /// selections.
        /// </summary>
        private void ActiveSheet_PropertyChanged(object sender, SheetViewPropertyChangeEventArgs e)
        {
            if (e.PropertyName == "ActiveCell")
            {
                FarPoint.Win.Spread.Model.CellRange cellRange = new FarPoint.Win.Spread.Model.CellRange(_spreadSheet.ActiveSheet.ActiveRowIndex, _spreadSheet.ActiveSheet.ActiveColumnIndex, 1, 1);
                SelectionChangedEventArgs selectedEvt = new SelectionChangedEventArgs(_spreadSheet.ActiveView, cellRange);
                this.HandleSelectionChanged(_spreadSheet, selectedEvt, true);
            }
            
        }

        /// <summary>
        /// Handles left clicks only, and none while a modeless form is showing on the active view.
        /// _isMouseDown is set first so that HandleSelectionChanged treats header ranges (-1 in a
        /// row or column) as a drag in progress and shows a size. For example, a click on the
        /// header of column 3 builds (-1, 3, -1, 1), which HandleSelectionChanging turns into "1C".
        /// The corner, where both headers are hit, builds (-1, -1, -1, -1) for the whole sheet.
        /// </summary>
        private void HandleCellClick(object sender, CellClickEventArgs e)
        {
            if (!_spreadSheet.ActiveView.IsModelessFormShowing)
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    _isMouseDown = true;
                    if (e.RowHeader && e.ColumnHeader)
                    {
                        FarPoint.Win.Spread.Model.CellRange cellRange = new FarPoint.Win.Spread.Model.CellRange(-1, -1, -1, -1);
                        SelectionChangedEventArgs selectedEvt = new SelectionChangedEventArgs(_spreadSheet.ActiveView, cellRange);
                        this.OnSelectionChanged(_spreadSheet, selectedEvt);  
                    }
                    else if (e.ColumnHeader)
                    {
                        FarPoint.Win.Spread.Model.CellRange cellRange = new FarPoint.Win.Spread.Model.CellRange(-1, e.Column, -1, 1);
                        SelectionChangedEventArgs selectedEvt = new SelectionChangedEventArgs(_spreadSheet.ActiveView, cellRange);
                        this.OnSelectionChanged(_spreadSheet, selectedEvt);  
                    }
                    else if (e.RowHeader)
                    {
                        FarPoint.Win.Spread.Model.CellRange cellRange = new FarPoint.Win.Spread.Model.CellRange(e.Row, -1, 1, -1);
                        SelectionChangedEventArgs selectedEvt = new SelectionChangedEventArgs(_spreadSheet.ActiveView, cellRange);
                        this.OnSelectionChanged(_spreadSheet, selectedEvt);
                    }
                    else
                    {
                        FarPoint.Win.Spread.Model.CellRange cellRange = new FarPoint.Win.Spread.Model.CellRange(e.Row, e.Column, 1, 1);
                        SelectionChangedEventArgs selectedEvt = new SelectionChangedEventArgs(_spreadSheet.ActiveView, cellRange);
                        // A plain cell click takes the active-cell-only path, so the name or
                        // reference is resolved for the clicked cell and not for earlier
                        // selections that may still be present.
                        this.HandleSelectionChanged(_spreadSheet, selectedEvt, true);  
                    }
                }
            }
        }

        /// <summary>
        /// Ends a header drag for HandleSelectionChanged. A pending shift or header selection is
        /// finalised only when the modifier state is not exactly Shift and the left button is up.
        /// The selection is then shown through the normal path, because _isMouseDown is already
        /// cleared, and the flag is reset here as well.
        /// </summary>
        void HandleMouseUp(object sender, MouseEventArgs e)
        {
            _isMouseDown = false;
            // The check is ModifierKeys != Keys.Shift, so holding Shift together with another
            // modifier still lets the final text be shown.
            if (_isShiftSelecting && ModifierKeys != Keys.Shift && Control.MouseButtons != System.Windows.Forms.MouseButtons.Left)
            {
                FarPoint.Win.Spread.Model.CellRange range = _spreadSheet.ActiveSheet.GetSelection(0);
                if (range == null)
                {
                    range = new FarPoint.Win.Spread.Model.CellRange(_spreadSheet.ActiveSheet.ActiveRowIndex, _spreadSheet.ActiveSheet.ActiveColumnIndex, 1, 1);
                }
                SelectionChangedEventArgs args = new SelectionChangedEventArgs(_spreadSheet.ActiveView, range);
                this.OnSelectionChanged(_spreadSheet, args);
                _isShiftSelecting = false;
            }
        }

        /// <summary>
        /// When the Shift key is released after a shift selection, and no left-button drag is going
        /// on, the first selection or the active cell is shown. _isShiftSelecting is not cleared
        /// here; HandleSelectionChanged clears it once it takes the normal path.
        /// </summary>
        void HandleKeyUp(object sender, KeyEventArgs e)
        {
            if (_isShiftSelecting && Control.MouseButtons != System.Windows.Forms.MouseButtons.Left && ((e.KeyData & Keys.ShiftKey) == Keys.ShiftKey))
            {
                FarPoint.Win.Spread.Model.CellRange range = _spreadSheet.ActiveSheet.GetSelection(0);
                if (range == null)
                {
                    range = new FarPoint.Win.Spread.Model.CellRange(_spreadSheet.ActiveSheet.ActiveRowIndex, _spreadSheet.ActiveSheet.ActiveColumnIndex, 1, 1);
                }
                SelectionChangedEventArgs args = new SelectionChangedEventArgs(_spreadSheet.ActiveView, range);
                this.OnSelectionChanged(_spreadSheet, args);
            }
        }

        /// <summary>
        /// Mirror of AttachEvents. Each removal builds a new delegate, which still removes the
        /// earlier one, because delegate equality compares target and method. Per-sheet handlers
        /// are removed only from the sheet that is active at this moment.
        /// </summary>
        void DetachEvents()
        {
            if (!this.DesignMode)
            {
                if (_spreadSheet != null)
                {
                    _spreadSheet.EditModeOn -= new EventHandler(HandleEditModeOn);
                    _spreadSheet.EditModeOff -= new EventHandler(HandleEditModeOff);
                    _spreadSheet.KeyUp -= new KeyEventHandler(HandleKeyUp);
                    _spreadSheet.MouseUp -= new MouseEventHandler(HandleMouseUp);
                    _spreadSheet.CustomNameChanged -= new CustomNameEventHandle(RebuildNameList);
                    _spreadSheet.TableChanged -= new FarPoint.Win.Spread.Model.TableChangedEventHandler(HandleTableChanged);
                    _spreadSheet.SelectionChanged -= new SelectionChangedEventHandler(OnSelectionChanged);
                    _spreadSheet.SelectionChanging -= new SelectionChangingEventHandler(HandleSelectionChanging);
                    _spreadSheet.ActiveSheetChanging -= new ActiveSheetChangingEventHandler(HandleActiveSheetChanging);
                    _spreadSheet.ActiveSheetChanged -= new EventHandler(_spreadSheet_ActiveSheetChanged);
                    if (_spreadSheet.ActiveSheet != null)
                    {
                        _spreadSheet.ActiveSheet.ReferenceStyleChanged -= new FarPoint.Win.Spread.Model.ReferenceStyleEventHandle(HandleReferenceStyleChange);
                    }
                    _spreadSheet.CellClick -= new CellClickEventHandler(HandleCellClick);
                    if (_spreadSheet.ActiveSheet != null)
                    {
                        _spreadSheet.ActiveSheet.PropertyChanged -= new SheetViewPropertyChangeEventHandler(ActiveSheet_PropertyChanged);
                    }
                }
                SelectedIndexChanged -=new EventHandler(HandleSelectedIndexChanged);
                this.KeyDown -= new KeyEventHandler(nameBox_KeyDown);
                UnhookShapeChanged();
            }
        }
        /// <summary>
        /// Detach unhooks all events and clears the back-link on the control before the base class
        /// releases the window, so no workbook event reaches a disposed box.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Detach();
                GC.SuppressFinalize(this);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Converts selections into text for comparison in RebuildNameList. Each range is first
        /// widened to its merged cell range; a 1x1 result becomes a cell expression and anything
        /// larger a range expression. The expressions are chained left to right with the union
        /// operator, so three ranges give ((a ∪ b) ∪ c). An empty array falls back to the active
        /// cell. The result is unparsed in R1C1 or A1 form according to the sheet's reference
        /// style, and every "$?" is removed from the text. It returns an empty string when no
        /// control is attached or no sheet is active.
        /// </summary>
        private string GetExpression(FarPoint.Win.Spread.Model.CellRange[] ranges)
        {
            FarPoint.CalcEngine.Expression expression = null;
            FarPoint.CalcEngine.Expression expression2 = null;

            if (_spreadSheet == null)
            {
                return String.Empty;
            }
            SheetView sheet = _spreadSheet.ActiveSheet;
            if (sheet != null)
            {
                Cell activeCell = sheet.ActiveCell;
                FarPoint.Win.Spread.Model.ReferenceStyle style = sheet.ReferenceStyle;

                for (int i = 0; i < ranges.Length; ++i)
                {
                    // Uses the merged range rather than the raw selection, so a click inside a
                    // merged block unparses as the whole block.
                    FarPoint.Win.Spread.Model.CellRange range = sheet.GetMergedCellRange(ranges[i], true);

                    int row = range.Row;
                    int column = range.Column;
                    if (range.RowCount == 1 && range.ColumnCount == 1)
                    {

                        expression2 = new FarPoint.CalcEngine.ExternalCellExpression(sheet.DataModel, row, column, false, false);
                    }
                    else
                    {
                        expression2 = new FarPoint.CalcEngine.ExternalRangeExpression(sheet.DataModel, row, column, range.RowCount, range.ColumnCount, false, false);
                    }
                    if (i == 0)
                    {
                        expression = expression2;
                    }
                    else
                    {
                        expression = new FarPoint.CalcEngine.BinaryOperatorExpression(FarPoint.CalcEngine.BinaryOperatorInfo.UnionOperator, expression, expression2);
                    }
                }

                if (expression == null)
                {
                    FarPoint.Win.Spread.Model.CellRange cell = new FarPoint.Win.Spread.Model.CellRange(_spreadSheet.ActiveSheet.ActiveRowIndex, _spreadSheet.ActiveSheet.ActiveColumnIndex, 1, 1);                    
                    cell = sheet.GetMergedCellRange(cell, true);

                    expression = new FarPoint.CalcEngine.ExternalCellExpression(sheet.DataModel, cell.Row, cell.Column, false, false);
                }
                if (expression != null)
                {
                    FarPoint.Win.Spread.Model.Parser parser = FarPoint.Win.Spread.Model.Parser.LocalSupport;
                    bool isR1C1 = (style == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
                    int rows = 0;
                    int columns = 0;
                    // Rows and columns are passed as 0 to Unparse.
                    string text = parser.Unparse(expression, rows, columns, isR1C1).Replace("$?", string.Empty);
                    return text;
                }
            }
            return String.Empty;
        }
        private SheetView GetSheet(FarPoint.Win.Spread.Model.INameSupport n) 
        {
            if (n != null)
            {
                foreach (SheetView sheet in _spreadSheet.Sheets)
                {
                    if (n.Name == sheet.SheetName)
                    {
                        return sheet;
                    }
                }
            }
            return null;
        }
        private void ActiveSheetByName(FarPoint.Win.Spread.Model.INameSupport n)
        {
            if (n != null)
            {
                foreach (SheetView sheet in _spreadSheet.Sheets)
                {
                    if (sheet != _spreadSheet.ActiveSheet && n.Name == sheet.SheetName)
                    {
                        _spreadSheet.ActiveSheet = sheet;
                    }
                }
            }
        }
        private GrapeCity.Spreadsheet.Drawing.WorksheetDrawing GetWorksheetDrawing()
        {
            GrapeCity.Spreadsheet.Worksheet worksheet = ((GrapeCity.Spreadsheet.Workbook)_spreadSheet.AsWorkbook()).ActiveSheet;
            if (worksheet != null)
			    return worksheet.Drawing;
            return null;
        }
		/// <summary>
		/// Looks up a shape on the active sheet by name, first through the drawing's FindShape with
		/// false and then, when that finds nothing, by a recursive case-insensitive search inside
		/// each top-level GroupShape. It reports false when the view has pinned regions, and it
		/// returns as soon as one group yields a match.
		/// </summary>
		bool TryGetShapeByName(SpreadView spread, string name, out GrapeCity.Spreadsheet.Drawing.Shape foundShape)
		{
			if(!spread.HasNoPinnedRegions())
			{
				foundShape = null;
				return false;
			}
			
            GrapeCity.Spreadsheet.Worksheet worksheet = _spreadSheet.ActiveSheet.Worksheet;
            
            GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = worksheet.Drawing;
			foundShape = drawing.FindShape(name, false);
			
			if(foundShape == null)
			{
                GrapeCity.Spreadsheet.Drawing.IShapes shapes = ((GrapeCity.Spreadsheet.IWorksheet)worksheet).Shapes;
				for(int i = 0, Count=shapes.Count ; i < Count ; i++)
				{
					GrapeCity.Spreadsheet.Drawing.GroupShape group = shapes[i] as GrapeCity.Spreadsheet.Drawing.GroupShape;
					if(group != null)
					{
						TryGetShapeFromGroupShape(group, name, out foundShape);
						if(foundShape != null)
							return true;
					}
				}
				
				return false;
			}
			else
				return true;
		}
		/// <summary>
		/// Differs from TryGetShapeByName in two ways: it passes true to FindShape, and its
		/// fallback search descends into every top-level ICompositeShape, not only GroupShape.
		/// AssignNewName calls it only after TryGetShapeByName has failed.
		/// </summary>
		bool TryGetSelectedShapeByName(SpreadView spread, string name, out GrapeCity.Spreadsheet.Drawing.Shape foundShape)
		{
			if(!spread.HasNoPinnedRegions())
			{
				foundShape = null;
				return false;
			}
			
            GrapeCity.Spreadsheet.Worksheet worksheet = _spreadSheet.ActiveSheet.Worksheet;
            
            GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = worksheet.Drawing;
			foundShape = drawing.FindShape(name, true);
			
			if(foundShape == null)
			{
                GrapeCity.Spreadsheet.Drawing.IShapes shapes = ((GrapeCity.Spreadsheet.IWorksheet)worksheet).Shapes;

				for(int i = 0, Count=shapes.Count ; i < Count ; i++)
				{
					GrapeCity.Spreadsheet.Drawing.ICompositeShape group = shapes[i] as GrapeCity.Spreadsheet.Drawing.ICompositeShape;
					if(group != null)
					{						
						TryGetShapeFromGroupShape(group, name, out foundShape);
						if(foundShape != null)
							return true;
					}
				}
				
				return false;
			}
			else
				return true;
		}
		/// <summary>
		/// Commits the trimmed box text. In order, it rejects a name already used by a slicer
		/// cache; with a drawing selected and empty text it ends shape editing and scrolls to the
		/// active cell; it navigates to text that resolves as a reference or name; it selects the
		/// active cell's whole row for "R" or whole column for "C"; and otherwise it tries a chart
		/// element, a shape by name, a rename of the selected shape, and finally a new defined
		/// name. Most paths end by giving focus back to the control.
		/// </summary>
		void AssignNewName()
		{
            RalraNo ralraNo = _spreadSheet;
            GrapeCity.Spreadsheet.Slicers.ISlicerCaches slicers = ralraNo.AsWorkbook().SlicerCaches;
		    string text = this.Text.Trim();

		    // The slicer-cache check runs before any reference or shape handling, so text equal to
		    // a slicer cache name is always rejected with a message.
		    if (slicers[text] != null)
		    {
		        MessageBox.Show(SpreadResources.Strings.GetString("Exception.CustomName.CanNotBeCreated"), ralraNo.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		        ralraNo.RestoreActiveSheetFocus();
		        ralraNo.Focus();
		        return;
            }
			
            SheetView activeSheet = ralraNo.ActiveSheet;
            // Viewport indices and the active cell are read before anything changes the selection.
            // The "R" and "C" branches rely on these saved values, and the empty-text branch uses
            // the viewport indices to decide how to scroll.
            int activeViewportRowIndex = ralraNo.GetActiveRowViewportIndex();
            int activeViewportColumnIndex = ralraNo.GetActiveColumnViewportIndex();
            int idealRow = activeSheet.ActiveRowIndex;
			int idealColumn = activeSheet.ActiveColumnIndex;
            
            GrapeCity.Spreadsheet.Worksheet worksheet = activeSheet.Worksheet;

            GrapeCity.Spreadsheet.Worksheet selectedSheet = _spreadSheet.ActiveView.ActiveSheetView.Worksheet;
			SpreadView spread = ralraNo.ActiveView2;
			GrapeCity.Spreadsheet.Drawing.Shape selectedShape;
			
			bool hasSelectedShape = TryGetSelectedDrawing(spread, out selectedShape);
			GrapeCity.Spreadsheet.WorksheetReference[] references;

            // Empty text with a shape selected only ends shape editing and brings the active cell
            // into view; no name is assigned.
            if (hasSelectedShape && text.Length == 0)
            {
                _spreadSheet._shapeRenderer.EndEdit(_spreadSheet.ActiveView, selectedSheet);

                int viewportTopRow = ralraNo.GetViewportTopRow(activeViewportRowIndex);
                int viewportLeftColumn = ralraNo.GetViewportLeftColumn(activeViewportColumnIndex);

                // When the active row is visible at the viewport's left column, the cell is
                // scrolled to the nearest edge; otherwise it is placed at the top. The horizontal
                // position uses the same test with the viewport's top row and the active column.
                VerticalPosition vPosition = ralraNo.IsCellInView(activeViewportRowIndex, activeViewportColumnIndex, activeSheet.ActiveRowIndex, viewportLeftColumn) ? VerticalPosition.Nearest : VerticalPosition.Top;
                HorizontalPosition hPosition = ralraNo.IsCellInView(activeViewportRowIndex, activeViewportColumnIndex, viewportTopRow, activeSheet.ActiveColumnIndex) ? HorizontalPosition.Nearest : HorizontalPosition.Left;

                ralraNo.ShowCell(0, 0, activeSheet.ActiveRowIndex, activeSheet.ActiveColumnIndex, vPosition, hPosition);
            }
            else
            {
                // A cell edit still open while a shape is selected is stopped before the text is
                // resolved, so the selection can change cleanly.
                if (hasSelectedShape && ralraNo.EditMode2)
                    ralraNo.StopEditing();

                // TryGetNameBoxReference is asked before the literal "R" and "C" checks, so any
                // text it resolves is handled as a reference even if it is "R" or "C".
                if (GrapeCity.Spreadsheet.UI.UIHelper.TryGetNameBoxReference(worksheet, ralraNo.ActiveSheet.ActiveRowIndex, ralraNo.ActiveSheet.ActiveColumnIndex, text, out references) &&
                    references != null && references.Length > 0)
                {
                    GrapeCity.Spreadsheet.Reference r = references[0].Range;
                    GrapeCity.Spreadsheet.IWorksheet iRefSheet = references[0].Worksheet;
                    GrapeCity.Spreadsheet.Worksheet refSheet = (GrapeCity.Spreadsheet.Worksheet)iRefSheet;

                    if (((GrapeCity.Spreadsheet.ISheet)iRefSheet).Visible == GrapeCity.Spreadsheet.SheetVisibility.Visible)
                    {
                        // As written, navigation goes ahead when the legacy Protect behaviour is
                        // set, or when the referenced sheet allows selecting locked cells and
                        // either allows selecting unlocked cells or has no locked cell at the
                        // top-left of the first reference. In any other case only focus moves back
                        // to the control.
                        if ((ralraNo.LegacyBehaviors & LegacyBehaviors.Protect) != 0 || 
						    (SpreadView.IsEditAllowed(refSheet, GrapeCity.Spreadsheet.WorksheetLocks.SelectLockedCells) && (SpreadView.IsEditAllowed(refSheet, GrapeCity.Spreadsheet.WorksheetLocks.SelectUnlockedCells) || !refSheet.ContainsLockedCell(r.Row, r.Column, r.Row, r.Column))))
                        {
                            if (hasSelectedShape)
                                _spreadSheet._shapeRenderer.EndEdit(_spreadSheet.ActiveView, selectedSheet);

                            // activeSheet is read again because ending shape editing may leave a
                            // different SheetView active than the one read at the start.
                            activeSheet = ralraNo.ActiveSheet;
                            // Activating another sheet changes ralraNo.ActiveSheet, so it is read
                            // again. Shape editing on the newly activated sheet is also ended
                            // before cells are selected.
                            if (iRefSheet != activeSheet.Worksheet)
                            {
                                ((GrapeCity.Spreadsheet.ISheet)iRefSheet).Activate();
                                activeSheet = ralraNo.ActiveSheet;

                                GrapeCity.Spreadsheet.Drawing.Shape shape;
                                hasSelectedShape = TryGetSelectedDrawing(spread, out shape);
                                if (hasSelectedShape)
                                    _spreadSheet._shapeRenderer.EndEdit(_spreadSheet.ActiveView, activeSheet.Worksheet);
                            }

                            activeSheet.ClearSelection();
                            // Whole-row or whole-column references carry -1 in a row or column;
                            // the active cell clamps these to 0, while ShowCell still receives the
                            // raw values.
                            int row = Math.Max(0, r.Row);
                            int column = Math.Max(0, r.Column);

                            activeSheet.Worksheet.View.SetActiveCell(row, column, false, false);
                           
                            ralraNo.ShowCell(0, 0, r.Row, r.Column, VerticalPosition.Nearest, HorizontalPosition.Nearest);

                            // Each reference is added as its own selection, and
                            // NameSelectedChanged is raised for the entry just appended, which is
                            // the last one in the selection model.
                            foreach (GrapeCity.Spreadsheet.WorksheetReference item in references)
                            {
                                r = item.Range;


                                activeSheet.SelectionModel.AddSelection(r.Row, r.Column, r.RowCount, r.ColumnCount);
                                FireNameSelectedChanged(ralraNo.ActiveView, activeSheet.SelectionModel[activeSheet.SelectionModel.Count - 1]);
                            }

                            // Re-derives the displayed text from the new selections, so a typed
                            // reference is replaced by its defined name when one matches, or by
                            // the active cell's reference.
                            AssignCurrentSelectionName();

                        }
                        else
                        {
                            ralraNo.Focus();
                            return;
                        }
                    }
                    else
                    {
                        // A hidden target sheet is not activated, and this early return skips
                        // RestoreActiveSheetFocus.
                        ralraNo.Focus();
                        return;
                    }
                }
                else if (string.Compare(text, "R", true) == 0)
                {
                    if (hasSelectedShape)
                        _spreadSheet._shapeRenderer.EndEdit(_spreadSheet.ActiveView, worksheet);

                    activeSheet.ClearSelection();
                    // The active cell moves to column 0 of the saved active row, and (row, -1, 1,
                    // -1) selects that entire row.
                    activeSheet.SetActiveCell(idealRow, 0);
                    activeSheet.AddSelection(idealRow, -1, 1, -1);
                    ralraNo.ShowCell(activeViewportRowIndex, activeViewportColumnIndex, idealRow, 0, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                    FireNameSelectedChanged(ralraNo.ActiveView, activeSheet.SelectionModel[activeSheet.SelectionModel.Count - 1]);
                    AssignCurrentSelectionName();
                }
                else if (string.Compare(text, "C", true) == 0)
                {
                    if (hasSelectedShape)
                        _spreadSheet._shapeRenderer.EndEdit(_spreadSheet.ActiveView, worksheet);

                    activeSheet.ClearSelection();
                    // The active cell moves to row 0 of the saved active column, and (-1, column,
                    // -1, 1) selects that entire column.
                    activeSheet.SetActiveCell(0, idealColumn);
                    activeSheet.AddSelection(-1, idealColumn, -1, 1);
                    ralraNo.ShowCell(activeViewportRowIndex, activeViewportColumnIndex, 0, idealColumn, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                    FireNameSelectedChanged(ralraNo.ActiveView, activeSheet.SelectionModel[activeSheet.SelectionModel.Count - 1]);
                    AssignCurrentSelectionName();
                }
                else
                {
                    GrapeCity.Spreadsheet.Drawing.Shape foundShape;

                    // Only for a single selected chart frame whose chart has a selected child: the
                    // typed name is looked up among the chart's elements first, so a chart element
                    // name takes precedence over a worksheet shape with the same name.
                    if (hasSelectedShape && (worksheet.Drawing.SelectedDrawingObjectCount == 1))
                    {
                        // Select a graphic object from chart and Name box shows shape name "GraphicObject.				            
                        GrapeCity.Spreadsheet.Drawing.Shape selShape = worksheet.Drawing.SelectedDrawingObjects[0];
                        if (selShape.Type == GrapeCity.Spreadsheet.Drawing.ShapeType.GraphicFrame)
                        {
                            GrapeCity.Spreadsheet.Drawing.GraphicFrame graphicFrame = (GrapeCity.Spreadsheet.Drawing.GraphicFrame)selShape;
                            if (((GrapeCity.Spreadsheet.Drawing.ICompositeShape)graphicFrame).ContainsSelectedChild())
                            {
                                GrapeCity.Spreadsheet.Charts.ChartObject chartObj = (GrapeCity.Spreadsheet.Charts.ChartObject)graphicFrame.GraphicObject;
                                TryGetShapeFromGroupShape(chartObj, text, out foundShape);
                                if (foundShape != null)
                                {
                                    SelectShape(foundShape);
                                    ralraNo.RestoreActiveSheetFocus();
                                    ralraNo.Focus();
                                    return;
                                }
                            }
                        }
                    }

                    // A shape with the typed name is selected. The next branch returns without
                    // restoring focus to the control, leaving the box focused.
                    if (TryGetShapeByName(spread, text, out foundShape))
                    {
                        SelectShape(foundShape);
                    }
                    else if (TryGetSelectedShapeByName(spread, text, out foundShape))
                    {
                        return; // shape is already selected so do nothing
                    }
                    else if (hasSelectedShape && selectedShape != null)
                    {
                        this.Spread.ActiveView2.UndoManager.Execute(new ShapeActionsCommand(selectedShape, text,
                            ShapeActionsCommand.Actions.Name));
                        _text = text;
                    }
                    else if (!hasSelectedShape && !TryGetShapeByName(spread, text, out foundShape))
                    {
                        // With no drawing selected, a defined name is created over all current
                        // selections, or over the active cell when nothing is selected. Success
                        // raises CustomNameChanged on the sheet; failure restores the selection
                        // text before the message box appears.
                        if (GrapeCity.Spreadsheet.UI.UIHelper.AddDefinedName(worksheet, text.Trim(), GetSelections()))
                        {
                            activeSheet.RaiseCustomNameChanged(new CustomNameChangedEventArgs(CustomNameChangeAction.Add));
                            AssignCurrentSelectionName();
                        }
                        else
                        {
                            AssignCurrentSelectionName();
                            MessageBox.Show(SpreadResources.HelpStrings.GetString("RalraNo.NameTextBox.NameTextInvalidReferenceOrName"), ralraNo.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                }
            }
            ralraNo.RestoreActiveSheetFocus();
            ralraNo.Focus();
		}

		/// <summary>
		/// A GroupShape nested inside another GroupShape is not selected: the call clears the
		/// drawing selection, passing null, and leaves the text unchanged. Any other shape is first
		/// deselected, then selected, and its name is shown.
		/// </summary>
		void SelectShape(GrapeCity.Spreadsheet.Drawing.Shape shape)
		{
            GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = shape.WorksheetDrawing;
		    GrapeCity.Spreadsheet.Drawing.GroupShape gs = shape as GrapeCity.Spreadsheet.Drawing.GroupShape;
			if(gs != null && gs.Parent is GrapeCity.Spreadsheet.Drawing.GroupShape)
			{
				drawing.Deselect(null, false, false, true);
			}
			else
			{
				drawing.Deselect(shape, false, false, true);
				drawing.Select(shape, true, true, false, true, true);
				SetText(shape.Name);
			}
		}

		/// <summary>
		/// Depth-first, ordinal, case-insensitive search in child order. A child's own name is
		/// tested before its children are entered, and the first match wins. For example, in group
		/// G holding [A, Sub[B]], searching "b" tests A, then Sub, then enters Sub and returns B.
		/// foundShape is null when nothing matches. A match that is an IShape but not a Shape would
		/// fail the cast.
		/// </summary>
		void TryGetShapeFromGroupShape(GrapeCity.Spreadsheet.Drawing.ICompositeShape group, string name, out GrapeCity.Spreadsheet.Drawing.Shape foundShape)
		{
			for(int i = 0 , Count = group.Count ; i < Count ; i++)
			{
				GrapeCity.Spreadsheet.Drawing.IShape shape = group[i];
				
				if(string.Compare(shape.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
				{
					foundShape = (GrapeCity.Spreadsheet.Drawing.Shape)shape;
					return;
				}
				
				GrapeCity.Spreadsheet.Drawing.ICompositeShape childGroup = shape as GrapeCity.Spreadsheet.Drawing.ICompositeShape;
				if(childGroup != null)
				{
					TryGetShapeFromGroupShape(childGroup, name, out foundShape);
					if(foundShape != null)
						return;
				}
			}
			
			foundShape = null;
		}

        #region NameSelectedChanged Event

        /// <summary>
        /// Adds event handler.
        /// </summary>
        event SelectionChangedEventHandler _nameSelectedChanged;
        /// <summary>
        /// Raised only from AssignNewName, once for each selection range the box adds after
        /// navigating to a reference or selecting a whole row or column; ordinary selection changes
        /// in the control do not raise it.
        /// </summary>
        public event SelectionChangedEventHandler NameSelectedChanged
        {
            add { _nameSelectedChanged += value; }
            remove { _nameSelectedChanged -= value; }
        }
        /// <summary>
        /// Raises the NameSelectedChanged event.
        /// </summary>
        /// <param name="e">A SelectionChangedEventArgs that contains the event data.</param> 
        protected virtual void OnNameSelectedChanged(SelectionChangedEventArgs e)
        {
            if (_nameSelectedChanged != null)
            {
                _nameSelectedChanged(this, e);
            }
        }
        /// <summary>
        /// Raises the NameSelectedChanged event.
        /// </summary>
        /// <param name="range">A CellRange that contains the event data.</param> 
        private void FireNameSelectedChanged(SpreadView view, FarPoint.Win.Spread.Model.CellRange range)
        {

            // The view is passed through as given; callers pass the control's ActiveView.
            SelectionChangedEventArgs e = new SelectionChangedEventArgs(view, range);
            OnNameSelectedChanged(e);
        }

        #endregion //NameSelectedChanged Event

        bool AreBinaryRangesEqual(List<FarPoint.Win.Spread.Model.CellRange> a, List<FarPoint.Win.Spread.Model.CellRange> b)
        {
            if (a == null && b == null)
                return true;
            if ((a == null && b != null) || (b == null && a != null))
                return false;
            if (a.Count != b.Count)
                return false;

            for (int i = 0; i < a.Count; i++)
            {
                if (!a[i].Equals(b[i]))
                    return false;
            }

            return true;
        }
        bool ContainsText(StringCollection col_, string matchText)
        {
            if (col_ == null) return false;
            foreach (string c in col_)
            {
                if (String.Compare(c, matchText, true) == 0)
                    return true;
            }
            return false;
        }
        private List<FarPoint.Win.Spread.Model.CellRange> GetSelectionList()
        {
            List<FarPoint.Win.Spread.Model.CellRange> ranges = new List<FarPoint.Win.Spread.Model.CellRange>();
            foreach (FarPoint.Win.Spread.Model.CellRange r in this.Spread.ActiveSheet.GetSelections())
            {
                ranges.Add(r);
            }

            return ranges;
        }
        /// <summary>
        /// While Text is assigned, _fireSelectionChanged is true, so any SelectedIndexChanged
        /// caused by the assignment is ignored by HandleSelectedIndexChanged. The text is then
        /// recorded as committed in _text. The flag is reset to false afterwards, not to its
        /// earlier value.
        /// </summary>
        private void SetText(string text)
        {
            _fireSelectionChanged = true;
            this.Text = text;
            _text = Text;
            _fireSelectionChanged = false;
        }

        /// <summary>
        /// Turns the active sheet's selection model into spreadsheet references in selection order.
        /// The result is never empty: with no selection it holds one reference for the active cell,
        /// so a sheet with active cell (4, 2) and nothing selected gives the single range (4, 2, 1,
        /// 1). GetNameFromRange relies on this when it reads the first element.
        /// </summary>
        private GrapeCity.Spreadsheet.Reference[] GetSelections()
        {
            SheetView sheet = _spreadSheet.ActiveSheet;

            FarPoint.Win.Spread.Model.ISheetSelectionModel selection = sheet.Models.Selection;
            int count = selection.Count;
            GrapeCity.Spreadsheet.Reference[] result;

            if (count > 0)
            {
                result = new GrapeCity.Spreadsheet.Reference[count];
                for (int i = 0; i < count; i++)
                {
                    FarPoint.Win.Spread.Model.CellRange r = selection[i];

                    // a whole-sheet selection is expanded to all rows
                    if (r.RowCount == -1 && r.ColumnCount == -1)
                    {
                        // Only the row part is filled in; the column stays -1 and is left to
                        // ToRangeReference.
                        r.Row = 0;
                        r.RowCount = sheet.RowCount;
                    }

                    result[i] = (GrapeCity.Spreadsheet.Reference)r.ToRangeReference();
                }
            }
            else
            {
                FarPoint.Win.Spread.Model.CellRange ar = new FarPoint.Win.Spread.Model.CellRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, 1, 1);
                result = new GrapeCity.Spreadsheet.Reference[] { (GrapeCity.Spreadsheet.Reference)ar.ToRangeReference() };
            }
            return result;
        }

		/// <summary>
		/// Sets the box to the name that matches the current single selection. When none matches,
		/// it shows the active cell in the sheet's reference style, such as "C5" or "R5C3". Unlike
		/// SetText, a found name is assigned through Text directly; _text is then updated at the
		/// end on every path.
		/// </summary>
		void AssignCurrentSelectionName()
		{
			string name = GetNameFromRange(GetSelections());
			if (name.Length > 0)
			{
				this.Text = name;				
			}
			else
			{
                string txt = "";
                if (this._spreadSheet.ActiveSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1)
                {
                    txt = ConvertToColumnAlphabet((_spreadSheet.ActiveSheet.ActiveColumnIndex + 1), _spreadSheet.ActiveSheet.ActiveRowIndex + 1);

                }
                else
                {
                    txt = ConvertToRowColStyle("R", _spreadSheet.ActiveSheet.ActiveRowIndex + 1) + ConvertToRowColStyle("C", _spreadSheet.ActiveSheet.ActiveColumnIndex + 1);

                }
                // The comparison is case-sensitive. When the text differs, SelectedIndex is
                // cleared to -1 first, with _fireSelectionChanged raised, so the list no longer
                // marks an item and the index change is not taken as a user pick. The flag's
                // previous value is restored before SetText runs.
                if (String.Compare(this.Text, txt, false) == 0)
                {
                    SetText(txt);

                }
                else
                {
                    bool fireSelectionChanged = _fireSelectionChanged;

                    _fireSelectionChanged = true;
                    this.SelectedIndex = -1;
                    _fireSelectionChanged = fireSelectionChanged;
                    SetText(txt);
                }
			}

			_text = Text;
		}

		/// <summary>
		/// Returns a name only for a single reference. Items in _customNames are tested in list
		/// order, names sorted first and then tables, using IsMatchedNameBoxItem with the active
		/// cell. The first match gives its IName.Name, or its ITable.Name for any item that is not
		/// an IName. An empty string means no name applies.
		/// </summary>
		string GetNameFromRange(GrapeCity.Spreadsheet.Reference[] range)
		{
			// a name is only shown for a single selection
			if (range.Length > 1)
				return string.Empty;


            GrapeCity.Spreadsheet.Reference r = range[0];
			
			if(_customNames != null && _customNames.Count > 0)
			{
                GrapeCity.Spreadsheet.Worksheet worksheet = _spreadSheet.ActiveSheet.Worksheet;

			    int r0 = _spreadSheet.ActiveSheet.ActiveRowIndex;
                int c0 = _spreadSheet.ActiveSheet.ActiveColumnIndex;
                foreach (object item in _customNames)
                {
                    if (GrapeCity.Spreadsheet.UI.UIHelper.IsMatchedNameBoxItem(worksheet, r, item, r0, c0))
                    {
                        GrapeCity.Spreadsheet.IName n = item as GrapeCity.Spreadsheet.IName;
                        if (n != null)
                        {
                            return n.Name;
                        }
                        else
                        {
                            return ((GrapeCity.Spreadsheet.ITable) item).Name;
                        }
                    }
                }

            }

			return "";
		}

		/// <summary>
		/// Converts a 1-based column to letters by repeatedly taking the remainder and dividing by
		/// 26, inserting each letter at the front. For example, 28 gives (27 % 26) = 1, which is
		/// "B"; then (27 / 26) = 1 gives "A", so the result is "AB", and row 5 makes "AB5". An
		/// input of 0 is raised to 1, so a -1 index passed as index + 1 shows as the first column
		/// or row.
		/// </summary>
		string ConvertToColumnAlphabet(int column, int row)
		{
			StringBuilder sb = new StringBuilder();
			int reference = sb.Length;

			column = column == 0 ? (column + 1) : column;
			row = row == 0 ? (row + 1) : row;

			for (; column > 0; column = (column - 1) / 26)
			{
			    sb.Insert(reference, (char)((int)'A' + (column - 1) % 26));
			}
			return sb.ToString() + row.ToString();
		}

		/// <summary>
		/// Appends the 1-based number to the prefix, turning 0 into 1; ("R", 3) plus ("C", 2) gives
		/// "R3C2".
		/// </summary>
		string ConvertToRowColStyle(string row, int iValue)
		{
			iValue = iValue == 0 ? (iValue+1) : iValue;
			return (row + iValue.ToString());
		}

		#region ItemChanging logic
		/// <summary>
		/// Returns the range unchanged for whole rows or columns, for a start outside the sheet, or
		/// when the top-left cell has no span. When the range fits inside the top-left cell's row
		/// and column span it becomes that single cell. For example, with a 2x3 merge at (4, 1),
		/// the range (4, 1, 2, 3) becomes (4, 1, 1, 1), while (4, 1, 3, 3) is returned as is. Null
		/// gives null.
		/// </summary>
		FarPoint.Win.Spread.Model.CellRange CollapseMultiSpanRange(FarPoint.Win.Spread.Model.CellRange range)
		{
            if (range == null)
                return null;

			FarPoint.Win.Spread.Model.CellRange newRange = null;

			int row = range.Row;
			int col = range.Column;
            int rowCount = range.RowCount;
            int colCount = range.ColumnCount;

			// Whole row or column, nothing to collapse
			if (row == -1 | col == -1)
				return range;

			// The bounds check comes before the Cells indexer, so a range that starts past the
			// last row or column never reads span data.
			if (row >= _spreadSheet.ActiveSheet.RowCount | col >= _spreadSheet.ActiveSheet.ColumnCount)
				return range;

			// Get the cell type; are we over a merged cell or span
			int rowSpan = _spreadSheet.ActiveSheet.Cells[row, col].RowSpan;
			int colSpan = _spreadSheet.ActiveSheet.Cells[row, col].ColumnSpan;

			if (rowSpan == 1 & colSpan == 1)
				return range;

			// if over a merge or span, collapse to one cell, sized to the merge column width/row height
			if (rowCount <= rowSpan & colCount <= colSpan)
			{
				newRange = new FarPoint.Win.Spread.Model.CellRange(row, col, 1, 1);
			}
			else
			{
				newRange = range;
			}

			return newRange;
		}
		#endregion

        /// <summary>
        /// Clearing the cached extended style and the edit handle makes the next SetRTLToEditCtrl
        /// look up the edit child window again and read its style afresh, then apply the alignment
        /// under the new layout.
        /// </summary>
        public override System.Windows.Forms.RightToLeft RightToLeft
        {
            get
            {
                return base.RightToLeft;
            }
            set
            {
                base.RightToLeft = value;

                m_ExStyle = 0;
                _handle = System.IntPtr.Zero;

                SetRTLToEditCtrl();
            }
        }

        /// <summary>
        /// Does nothing until the native edit child exists. Reading NativeEditHandle can itself
        /// create the control's handle and the edit subclass. The cached style has its ES alignment
        /// bits cleared and the bit for _alignment set, then it is written to the edit window. The
        /// cache is not updated with the written value, so every call starts again from the style
        /// that was first read.
        /// </summary>
        private void SetRTLToEditCtrl()
        {
            if (NativeEditHandle != System.IntPtr.Zero)
            {
                int exstyle = ExStyle;

                // clear the alignment styles
                exstyle = exstyle & ~(ES_CENTER);
                exstyle = exstyle & ~(ES_LEFT);
                exstyle = exstyle & ~(ES_RIGHT);

                switch (_alignment)
                {
                    case HorizontalAlignment.Left:
                        exstyle |= ES_LEFT;
                        break;
                    case HorizontalAlignment.Center:
                        exstyle |= ES_CENTER;
                        break;
                    case HorizontalAlignment.Right:
                        exstyle |= ES_RIGHT;
                        break;
                }
                
                NativeMethods.SetWindowLong(_handle, NativeMethods.WindowLong.GWL_EXSTYLE, exstyle);
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
			_isFocus = true;
            base.OnGotFocus(e);
            // Alignment is applied again after each focus change.
            SetRTLToEditCtrl();
        }

        #region ExStyle property
        /// <summary>
        /// Zero means the style has not been read yet. A window whose style really is 0 is
        /// therefore read again on each access.
        /// </summary>
        private int ExStyle
        {
            get
            {
                if (m_ExStyle == 0)
                    m_ExStyle = NativeMethods.GetWindowLong(_handle, NativeMethods.WindowLong.GWL_EXSTYLE);
                return m_ExStyle;
            }
        }
        /// <summary>
        /// Used by MouseTrackWindow so that hover and leave on the edit child raise the box's own
        /// MouseEnter and MouseLeave events.
        /// </summary>
        internal void RaiseMouseEnter()
        {
            this.OnMouseEnter(EventArgs.Empty);
        }

        internal void RaiseMouseLeave()
        {
            this.OnMouseLeave(EventArgs.Empty);
        }


        #endregion

        #region NativeEditHandle
        /// <summary>
        /// Finds the first child window of the combo box on first use and subclasses it with a
        /// MouseTrackWindow. The wrapper is kept in editHandle so it stays referenced. Setting
        /// _handle back to zero, as RightToLeft and TextAlign do, makes the next read repeat the
        /// lookup and create a new wrapper.
        /// </summary>
        IntPtr NativeEditHandle
        {
            get
            {
                if (this._handle == System.IntPtr.Zero)
                {
                    this._handle = NativeMethods.GetWindow(new HandleRef(this, this.Handle), GW_CHILD);
                    editHandle = new MouseTrackWindow(this);

                    // Assign the handle to the window
                    editHandle.AssignHandle(_handle);
                }
                return this._handle;
            }
        }
        /// <summary>
        /// A NativeWindow subclass of the combo box's edit child; every message, including the two
        /// it forwards, still reaches the default window procedure.
        /// </summary>
        private class MouseTrackWindow : NativeWindow
        {
            NameBox nameBox;
            public MouseTrackWindow(NameBox combo)
            {
                nameBox = (NameBox)combo;
            }
            /// <summary>
            /// Forwards mouse hover and mouse leave messages of the edit part to the name box.
            /// </summary>
            /// <param name="m">
            /// A Message, passed by reference, that represents the Window message to process.
            /// Members of the Message structure include HWnd, Msg, WParam, LParam, and Result.
            /// </param>
            protected override void WndProc(ref Message m)
            {
                if (m.Msg == 675/*WM_MOUSELEAVE*/)
                {
                    nameBox.RaiseMouseLeave();
                }
                else if (m.Msg == 673/*WM_MOUSEHOVER*/)
                {
                    nameBox.RaiseMouseEnter();
                }

                base.WndProc(ref m);
            }
        }
        #endregion
        /// <summary>
        /// Raises the LostFocus event and restores the committed text.
        /// </summary>
        /// <param name="e">EventArgs</param>		
        protected override void OnLostFocus(EventArgs e)
        {
			// Text that was typed but never committed is dropped: _text is changed only by SetText
			// and by the selection and name handlers, so leaving the box shows the last committed
			// value again.
			_isFocus = false;
            base.OnLostFocus(e);
            SetRTLToEditCtrl();
            if (this.Text != _text)
            {
                SetText(_text);
            }
        }

        /// <summary>
        /// Gets or sets which value is assigned to the horizontal alignment.
        /// </summary>
        [FpDescription("ElementContainerControl.AlignText"), DefaultValue(System.Windows.Forms.HorizontalAlignment.Center)]
        public System.Windows.Forms.HorizontalAlignment TextAlign
        {
            // The default of Center matches the initial value of _alignment. Setting a value
            // clears both native caches and reapplies the alignment at once, then empties the
            // selected text in the edit part.
            get
            {
                return _alignment;
            }
            set
            {
                _alignment = value;
                m_ExStyle = 0;
                _handle = System.IntPtr.Zero;
                SetRTLToEditCtrl();
                this.SelectedText = "";
            }
        }
        protected override void CreateHandle()
        {
            // Alignment can only be written once a native window exists, so it is applied right
            // after the handle is created.
            base.CreateHandle();
            SetRTLToEditCtrl();
        }

        /// <summary>
        /// In Flat style, paint messages are first answered with custom drawing between BeginPaint
        /// and EndPaint, and then still passed to the base class. Worked example, with a client
        /// area of 120x22 and a scroll arrow width of 17: the button is at x = 101, y = 1, 17x20,
        /// and the arrow centre is at (101 + 8 + 1, 1 + 10) = (110, 11). Under right-to-left the
        /// button moves to x = 120 - 118 = 2 and the centre to 2 + 8 - 1 = 9.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // Paint
                case WM_PAINT:
                case WM_NCPAINT:
                    if (FlatStyle == FlatStyle.Flat)
                    {
                        NativeMethods.PAINTSTRUCT sPaint;
                        NativeMethods.BeginPaint(m.HWnd, out sPaint);

                        using (Graphics graphics = Graphics.FromHdc(sPaint.hdc))
                        {
                            GraphicsState gState = graphics.Save();
                            Rectangle clientRect = ClientRectangle;
                            int buttonWidth = SystemInformation.HorizontalScrollBarArrowWidth;
                            Rectangle borderRect = new Rectangle(clientRect.Location,
                                new Size(clientRect.Width - 1, clientRect.Height - 1));
                            Rectangle innerBorder = new Rectangle(
                                borderRect.X + 1, borderRect.Y + 1,
                                borderRect.Width - buttonWidth - 2, borderRect.Height - 2);

                            // Button
                            Rectangle buttonRect = new Rectangle(
                            innerBorder.Right + 1, innerBorder.Y,
                            buttonWidth, innerBorder.Height + 1);
                            if (RightToLeft == RightToLeft.Yes)
                                buttonRect.X = clientRect.Width - buttonRect.Right;

                            graphics.FillRectangle(Brushes.White, buttonRect);
                            Point arrowPoint = new Point(
                                buttonRect.Left + buttonRect.Width / 2,
                                buttonRect.Top + buttonRect.Height / 2);
                            if (RightToLeft == RightToLeft.Yes)
                                arrowPoint.X -= buttonRect.Width % 2;
                            else
                                arrowPoint.X += buttonRect.Width % 2;

                            // Background
                            graphics.FillRectangle(Brushes.White, clientRect);

                            Point[] arrowPoints = {
                                  new Point( arrowPoint.X-2, arrowPoint.Y-1 ),
                                  new Point( arrowPoint.X+3, arrowPoint.Y-1 ),
                                  new Point( arrowPoint.X, arrowPoint.Y+2 ) };
                            // The arrow triangle is clipped to the button rectangle and drawn in
                            // the control text colour when enabled, or the dark control colour
                            // when disabled. The saved graphics state is restored afterwards.
                            graphics.IntersectClip(buttonRect);

                            if (Enabled)
                                graphics.FillPolygon(SystemBrushes.ControlText, arrowPoints);
                            else
                                graphics.FillPolygon(SystemBrushes.ControlDark, arrowPoints);

                            graphics.Restore(gState);
                        }

                        NativeMethods.EndPaint(m.HWnd, ref sPaint);
                    }
                    base.WndProc(ref m);
                    break;

                default:
                    // Other messages go first to ModelessFormBase.m_HandleWM with the attached
                    // control; when it reports the message as handled, the base window procedure
                    // is skipped.
                    if (ModelessFormBase.m_HandleWM(ref m, _spreadSheet))
                    {
                        return;
                    }
                    base.WndProc(ref m);
                    break;
            }
        }

        #region WndProc constants

        private const int WM_PAINT = 0x000F,
                     WM_NCPAINT = 0x0085;

        #endregion

        /// <summary>
        /// Unhooks the per-sheet handlers from the outgoing sheet. _spreadSheet_ActiveSheetChanged
        /// hooks them on the incoming one, so together they keep the handlers on the active sheet
        /// only.
        /// </summary>
        private void HandleActiveSheetChanging(object sender, ActiveSheetChangingEventArgs e)
        {
            if (_spreadSheet.ActiveSheet != null)
            {
                _spreadSheet.ActiveSheet.ReferenceStyleChanged -= new FarPoint.Win.Spread.Model.ReferenceStyleEventHandle(HandleReferenceStyleChange);
                _spreadSheet.ActiveSheet.PropertyChanged -= new SheetViewPropertyChangeEventHandler(ActiveSheet_PropertyChanged);
            }
        }

        /// <summary>
        /// A switch between A1 and R1C1 redraws the reference for the first selection in the new
        /// style.
        /// </summary>
        private void HandleReferenceStyleChange(object sender, EventArgs e)
        {
            if (_spreadSheet.ActiveSheet != null)
            {
                HandleSelectionChanged(_spreadSheet.ActiveSheet.GetSelection(0));
            }
        }

        /// <summary>
        /// Shows a size while a selection is being extended, but only when the change is not
        /// cancelled and the root workbook reports NeedsRepaint2. Whole columns show "{n}C" and
        /// whole rows "{n}R". Other ranges show rows by columns, with -1 replaced by the sheet's
        /// counts. For example, dragging B2:D6 shows "5R x 3C", and a whole-sheet range on a 500x20
        /// sheet shows "500R x 20C". A drag inside a merged block collapses to "1R x 1C".
        /// </summary>
        private void HandleSelectionChanging(object sender, SelectionChangingEventArgs e)
        {
            if (e.Cancel || !_spreadSheet.GetRootWorkbook().NeedsRepaint2)
                return;

            FarPoint.Win.Spread.Model.CellRange range = CollapseMultiSpanRange(e.Range);

            bool wholeColumn = range.Row == -1 && range.Column != -1;
            bool wholeRow = range.Column == -1 && range.Row != -1;
            if (wholeColumn)
            {
                SetText(string.Format("{0}C", range.ColumnCount.ToString()));
                return;
            }
            if (wholeRow)
            {
                SetText(string.Format("{0}R", range.RowCount.ToString()));
                return;
            }

            int rowCount = range.Row == -1 ? _spreadSheet.ActiveSheet.RowCount : range.RowCount;
            int columnCount = range.Column == -1 ? _spreadSheet.ActiveSheet.ColumnCount : range.ColumnCount;
            SetText(string.Format("{0}R x {1}C", rowCount.ToString(), columnCount.ToString()));
        }

        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            // Set after the base call and cleared before the base close call, so
            // HandleSelectedIndexChanged ignores index changes only while the list is actually
            // open.
            _isDroppedDown = true;
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            _isDroppedDown = false;
            base.OnDropDownClosed(e);
        }

        /// <summary>
        /// Acts only on index changes made by the user. It returns during SetText, SelectedIndex
        /// resets or data binding, when no item is chosen and no drawing is selected, and while the
        /// list is open. During cell editing nothing is done. During formula editing a lone "=" in
        /// the formula box gets the chosen text appended, and the formula box takes focus.
        /// Otherwise the name is committed. Exceptions are swallowed. RestoreText is posted with
        /// BeginInvoke so that it runs after the current message, resetting the box to the
        /// committed text.
        /// </summary>
        private void HandleSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_fireSelectionChanged || _isSettingDataSource)
                return;

            GrapeCity.Spreadsheet.Drawing.Shape shape;
            // With nothing chosen from the list, the handler still goes on when a drawing is
            // selected.
            if (SelectedIndex < 0 && !TryGetSelectedDrawing(_spreadSheet.ActiveView2, out shape))
                return;
            if (_isDroppedDown)
                return;

            try
            {
                RalraNo spread = _spreadSheet;
                if (!spread.EditMode)
                {
                    if (spread._shapeRenderer.IsFormulaEditing)
                    {
                        if (spread.FormulaTextBox.Text == "=")
                        {
                            spread.FormulaTextBox.AppendText(this.Text);
                        }
                        spread.FormulaTextBox.Focus();
                    }
                    else
                    {
                        AssignNewName();
                    }
                }
            }
            catch (Exception)
            {
            }
            this.BeginInvoke(new DeferredCallback(RestoreText));
        }

        private void RestoreText()
        {
            SetText(_text);
        }

        /// <summary>
        /// Entry point for the RalraNo control: rebuilds the list and then reapplies the enabled
        /// rules.
        /// </summary>
        internal void RefreshNameList()
        {
            RebuildNameList(null, null);
            UpdateEnabledState();
        }

        /// <summary>
        /// Does nothing without an active sheet or for a comment-only name change. Names from the
        /// active worksheet are sorted, tables are appended in the order received, and the list is
        /// rebound. The text from before the rebind is then put back, because binding can change
        /// Text. After that, a selected drawing's name wins, HasDefaultStyle clears the text, and
        /// otherwise the text is recomputed when the old text resolves as a reference or no longer
        /// matches the unparsed selections.
        /// </summary>
        internal void RebuildNameList(object sender, CustomNameChangedEventArgs e)
        {
            if (_spreadSheet.SheetCount <= 0 || _spreadSheet.ActiveSheet == null)
                return;
            if (e != null && e.ActionType == CustomNameChangeAction.SetComment)
                return;

            string currentText = this.Text;
            // A new list is built on every call; the previous list is only replaced, never changed
            // in place.
            _customNames = new List<object>();
            List<GrapeCity.Spreadsheet.IName> names = new List<GrapeCity.Spreadsheet.IName>();
            List<GrapeCity.Spreadsheet.ITable> tables = new List<GrapeCity.Spreadsheet.ITable>();

            if (_spreadSheet.ActiveSheet != null)
            {
                object[] items = GrapeCity.Spreadsheet.UI.UIHelper.GetNameBoxList(_spreadSheet.ActiveSheet.Worksheet);
                if (items != null)
                {
                    foreach (object item in items)
                    {
                        GrapeCity.Spreadsheet.IName name = item as GrapeCity.Spreadsheet.IName;
                        if (name != null)
                            names.Add(name);
                        else
                            tables.Add((GrapeCity.Spreadsheet.ITable)item);
                    }

                    if (names.Count > 0)
                    {
                        names.Sort(CompareNames);
                        foreach (GrapeCity.Spreadsheet.IName name in names)
                        {
                            _customNames.Add(name);
                        }
                    }

                    if (tables.Count > 0)
                    {
                        _customNames.AddRange(tables.ToArray());
                    }
                }
            }

            SetDataSource(_customNames);
            SetText(currentText);

            // When the workbook has no active worksheet, only the list and the saved text are
            // updated.
            if (_spreadSheet.AsWorkbook().ActiveSheet == null)
                return;

            GrapeCity.Spreadsheet.Drawing.Shape selectedShape;
            if (TryGetSelectedDrawing(_spreadSheet.ActiveView2, out selectedShape))
            {
                SetText(selectedShape == null ? "" : selectedShape.Name);
                return;
            }

            if (_spreadSheet.ActiveSheet.HasDefaultStyle)
            {
                SetText("");
                return;
            }

            GrapeCity.Spreadsheet.WorksheetReference[] references;
            // The text is left as it is only when it neither resolves as a name box reference nor
            // differs from the unparsed selection text; otherwise AssignCurrentSelectionName
            // rewrites it.
            if (GrapeCity.Spreadsheet.UI.UIHelper.TryGetNameBoxReference(_spreadSheet.ActiveSheet.AsWorksheet(), _spreadSheet.ActiveSheet.ActiveRowIndex, _spreadSheet.ActiveSheet.ActiveColumnIndex, currentText, out references)
                || currentText != GetExpression(_spreadSheet.ActiveSheet.GetSelections()))
            {
                AssignCurrentSelectionName();
            }
        }

        /// <summary>
        /// Orders null names first. Other names are ordered by String.CompareTo, which is
        /// culture-sensitive and not ordinal.
        /// </summary>
        private static int CompareNames(GrapeCity.Spreadsheet.IName x, GrapeCity.Spreadsheet.IName y)
        {
            if (x == null)
                return y == null ? 0 : -1;
            if (y == null)
                return 1;
            return x.Name.CompareTo(y.Name);
        }

        /// <summary>
        /// Shape events come from the UIManager shared by the workbook set, which is reached only
        /// when the workbook and its set are present. Hook and unhook use the same null checks, so
        /// they pair up as long as the workbook set does not change between them.
        /// </summary>
        internal void UnhookShapeChanged()
        {
            GrapeCity.Spreadsheet.UI.UIManager uiManager = null;
            if (_spreadSheet != null && _spreadSheet.Workbook != null && ((GrapeCity.Spreadsheet.WorkbookBase)_spreadSheet.Workbook).WorkbookSet != null)
            {
                uiManager = ((GrapeCity.Spreadsheet.WorkbookBase)_spreadSheet.Workbook).WorkbookSet.UIManager;
                if (uiManager != null)
                {
                    uiManager.ShapeChanged -= new EventHandler<GrapeCity.Spreadsheet.Drawing.ShapeEventArgs>(HandleShapeChanged);
                }
            }
        }

        internal void HookShapeChanged()
        {
            GrapeCity.Spreadsheet.UI.UIManager uiManager = null;
            if (_spreadSheet != null && _spreadSheet.Workbook != null && ((GrapeCity.Spreadsheet.WorkbookBase)_spreadSheet.Workbook).WorkbookSet != null)
            {
                uiManager = ((GrapeCity.Spreadsheet.WorkbookBase)_spreadSheet.Workbook).WorkbookSet.UIManager;
                if (uiManager != null)
                {
                    uiManager.ShapeChanged += new EventHandler<GrapeCity.Spreadsheet.Drawing.ShapeEventArgs>(HandleShapeChanged);
                }
            }
        }

        private void SetDataSource(List<object> items)
        {
            // Empty lists are bound as null, so the control then has no data source rather than an
            // empty one. The flag makes HandleSelectedIndexChanged ignore the index changes that
            // binding raises.
            _isSettingDataSource = true;
            if (items != null && items.Count == 0)
            {
                items = null;
            }
            this.DataSource = items;
            _isSettingDataSource = false;
        }

        /// <summary>
        /// Entry point for the RalraNo control: re-derives the text from the first selection, or
        /// from the active cell when there is none, and then updates the enabled state even when no
        /// sheet or active cell exists.
        /// </summary>
        internal void SyncSelectionText()
        {
            if (_spreadSheet.ActiveSheet != null && _spreadSheet.ActiveSheet.ActiveCell != null)
            {
                FarPoint.Win.Spread.Model.CellRange range = _spreadSheet.ActiveSheet.GetSelection(0);
                if (range == null)
                {
                    range = new FarPoint.Win.Spread.Model.CellRange(_spreadSheet.ActiveSheet.ActiveRowIndex, _spreadSheet.ActiveSheet.ActiveColumnIndex, 1, 1);
                }
                HandleSelectionChanged(range);
            }
            UpdateEnabledState();
        }

        /// <summary>
        /// The text is cleared before the rebuild, so RebuildNameList saves and restores an empty
        /// string and does not carry the previous sheet's text over. The per-sheet handlers are
        /// then hooked on the new active sheet, and its current selection is shown.
        /// </summary>
        private void _spreadSheet_ActiveSheetChanged(object sender, EventArgs e)
        {
            this.Text = "";
            RebuildNameList(null, null);
            if (_spreadSheet.ActiveSheet != null)
            {
                _spreadSheet.ActiveSheet.ReferenceStyleChanged += new FarPoint.Win.Spread.Model.ReferenceStyleEventHandle(HandleReferenceStyleChange);
                HandleSelectionChanged(_spreadSheet.ActiveSheet.GetSelection(0));
                _spreadSheet.ActiveSheet.PropertyChanged += new SheetViewPropertyChangeEventHandler(ActiveSheet_PropertyChanged);
            }
            UpdateEnabledState();
        }

        /// <summary>
        /// Escape is handled before the active-sheet check: it restores the committed text and
        /// returns focus to the control. Without an active sheet every other key press is
        /// suppressed. Return commits the text through AssignNewName.
        /// </summary>
        private void nameBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                SetText(_text);
                _spreadSheet.Focus();
                return;
            }

            if (_spreadSheet.ActiveSheet == null)
            {
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Return)
            {
                AssignNewName();
            }
        }

        private void HandleSelectionChanged(FarPoint.Win.Spread.Model.CellRange range)
        {
            HandleSelectionChanged(range, false);
        }

        /// <summary>
        /// Takes 0-based indices. For row 4 and column 27 it shows "AB5" in A1 style and "R5C28" in
        /// R1C1 style.
        /// </summary>
        private void ShowCellReference(int row, int column)
        {
            if (_spreadSheet.ActiveSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1)
            {
                SetText(ConvertToColumnAlphabet(column + 1, row + 1));
            }
            else
            {
                SetText(ConvertToRowColStyle("R", row + 1) + ConvertToRowColStyle("C", column + 1));
            }
        }

        /// <summary>
        /// A selected drawing takes precedence over cells. The range is collapsed to one cell when
        /// it only covers a merged block. A reference is shown only in edit mode or when the range
        /// contains the active cell. If neither a name nor a reference applies, the text is kept,
        /// but _text is still set to it at the end.
        /// </summary>
        private void HandleSelectionChanged(FarPoint.Win.Spread.Model.CellRange range, bool activeCellOnly)
        {
            GrapeCity.Spreadsheet.Drawing.Shape selectedShape;
            if (TryGetSelectedDrawing(_spreadSheet.ActiveView2, out selectedShape))
            {
                SetText(selectedShape == null ? "" : selectedShape.Name);
                return;
            }

            range = CollapseMultiSpanRange(range);
            if (range == null)
                return;

            SheetView sheet = _spreadSheet.ActiveSheet;
            bool showReference = _spreadSheet.EditMode || range.Contains(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);

            // For a single cell, the name is looked up for that range alone and assigned through
            // Text directly. The other branch looks up a name for all current selections and goes
            // through SetText. In edit mode the range's top-left cell is shown; otherwise the
            // active cell is shown.
            if (activeCellOnly)
            {
                string name = GetNameFromRange(new GrapeCity.Spreadsheet.Reference[] { (GrapeCity.Spreadsheet.Reference)range.ToRangeReference() });
                if (name.Length > 0)
                {
                    this.Text = name;
                }
                else if (showReference)
                {
                    if (_spreadSheet.EditMode)
                        ShowCellReference(range.Row, range.Column);
                    else
                        ShowCellReference(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
                }
            }
            else
            {
                string name = GetNameFromRange(GetSelections());
                if (name.Length > 0)
                {
                    SetText(name);
                }
                else if (showReference)
                {
                    if (_spreadSheet.EditMode)
                        ShowCellReference(range.Row, range.Column);
                    else
                        ShowCellReference(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
                }
            }
            _text = this.Text;
        }

        internal void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            HandleSelectionChanged(sender, e, false);
        }

        /// <summary>
        /// While Shift is held or header cells are being dragged, only the size text is shown and
        /// _isShiftSelecting is set, so HandleMouseUp or HandleKeyUp can show the final name later.
        /// Otherwise the name or reference is shown, the box repaints at once through Update, and
        /// the flag is cleared.
        /// </summary>
        private void HandleSelectionChanged(object sender, SelectionChangedEventArgs e, bool activeCellOnly)
        {
            bool headerSelecting = _isMouseDown && (e.Range.Row == -1 || e.Range.Column == -1);
            if ((ModifierKeys & Keys.Shift) == Keys.Shift || headerSelecting)
            {
                SelectionChangingEventArgs args = new SelectionChangingEventArgs(e.View, e.Range, e.Range.Row, e.Range.Column);
                HandleSelectionChanging(_spreadSheet, args);
                _isShiftSelecting = true;
                return;
            }

            HandleSelectionChanged(e.Range, activeCellOnly);
            this.Update();
            _isShiftSelecting = false;
        }

        #region Data members
        /// <summary>
        /// Null while detached. Attach sets it before any event is hooked, and Detach unhooks every
        /// event before clearing it; most handlers use it without a null check.
        /// </summary>
        private RalraNo _spreadSheet;
        /// <summary>
        /// The bound DataSource items: IName entries sorted by name, followed by ITable entries.
        /// GetNameFromRange depends on this order when several items match.
        /// </summary>
        private List<object> _customNames;
        private bool _isMouseDown;
        /// <summary>
        /// While true, HandleSelectedIndexChanged returns at once. It is raised around programmatic
        /// Text and SelectedIndex changes.
        /// </summary>
        private bool _fireSelectionChanged;
        private const int ES_CENTER = 1;
        private const int ES_LEFT = 0;
        private const int ES_RIGHT = 2;
        private const int GW_CHILD = 5;
        private int m_ExStyle;
        /// <summary>
        /// Keeps the subclassing wrapper of the edit child referenced for as long as the box holds
        /// its handle.
        /// </summary>
        private MouseTrackWindow editHandle;
        /// <summary>
        /// The native edit child window; zero means it has to be looked up again on the next
        /// NativeEditHandle read.
        /// </summary>
        private IntPtr _handle;
        private bool _isDroppedDown;
        private bool _isSettingDataSource;
        /// <summary>
        /// Set while a shift or header selection shows a size instead of a name; cleared once the
        /// final text is shown.
        /// </summary>
        private bool _isShiftSelecting;
        /// <summary>
        /// The last committed text. Escape, lost focus and RestoreText return the box to this
        /// value.
        /// </summary>
        private string _text = "";
        private System.Collections.Specialized.StringCollection itemCols = new System.Collections.Specialized.StringCollection();
        private System.Windows.Forms.HorizontalAlignment _alignment = System.Windows.Forms.HorizontalAlignment.Center;
        #endregion

        #region Constructor
        /// <summary>
        /// Contructor for NameBox class
        /// </summary>
        public NameBox()
            : base()
        {

            // FlatStyle is read only here, at construction, to turn on user painting; the limit of
            // 255 characters applies to typed text.
            if (FlatStyle == FlatStyle.Flat)
                SetStyle(ControlStyles.UserPaint, true);
            this.MaxLength = 255;
        }


        #endregion

        #region SpreadSheet property
        /// <summary>
        /// Gets or sets a SpreadSheet control.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RalraNo Spread
        {
            // The setter only stores the value; it neither hooks events nor sets the control's
            // FormulaNameBox, which Attach does.
            get { return _spreadSheet; }
            set
            {
                _spreadSheet = value;
            }
        }
        /// <summary>
        /// Detachs from the current spread.
        /// </summary>
        public void Detach()
        {
            // A second call does nothing because _spreadSheet is then null. Events are unhooked
            // before the back-link and the field are cleared, and the data source is dropped so
            // the list empties.
            if (_spreadSheet != null)
            {
                if (!this.DesignMode)
                {
                    DetachEvents();
                }
                _spreadSheet.FormulaNameBox = null;
                _spreadSheet = null;
                DataSource = null;
            }
        }

        /// <summary>
        /// The box is disabled when no control or sheet is attached, during cell editing, or on a
        /// chart sheet whose selected-object array is null. A chart sheet with exactly one selected
        /// graphic frame enables the box only when one of the frame's children is selected. Focus
        /// moves to the control before a focused box is disabled, and Enabled is written only when
        /// it changes.
        /// </summary>
        internal void UpdateEnabledState()
        {
            RalraNo spread = _spreadSheet;

            bool enabled = true;
            if (spread != null && spread.ActiveSheet != null)
            {
                GrapeCity.Spreadsheet.Worksheet worksheet = spread.ActiveSheet.Worksheet;
                GrapeCity.Spreadsheet.ISheet sheet = worksheet;
                if (sheet.Type == GrapeCity.Spreadsheet.WorksheetType.Chart)
                {
                    GrapeCity.Spreadsheet.Drawing.Shape[] shapes = worksheet.Drawing.SelectedDrawingObjects;

                    if (shapes == null)
                        enabled = false;
                    else if (shapes.Length == 1 && shapes[0].Type == GrapeCity.Spreadsheet.Drawing.ShapeType.GraphicFrame)
                        enabled = ((GrapeCity.Spreadsheet.Drawing.ICompositeShape)shapes[0]).ContainsSelectedChild();
                }
                enabled = !spread.EditMode && enabled;
            }
            else
            {
                enabled = false;
            }

            if (Enabled != enabled)
            {
                if (!enabled && Focused && spread != null)
                    spread.Focus();
                Enabled = enabled;
            }
        }

        /// <summary>
        /// Attachs with the specified spread.
        /// </summary>
        /// <param name="spread">The spread control.</param>
        public void Attach(RalraNo spread)
        {
            // Refuses to attach a second control to this box, or this box to a control that
            // already has one. The back-link is set before events are hooked; in design mode only
            // the link is made.
            if (_spreadSheet != null)
            {
                throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.NameTextBox.NameTextBoxAlreadyAttached"));
            }

            if (spread.FormulaNameBox != null)
            {
                throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.NameTextBox.SpreadCannotBeAttachedTwice"));
            }

            _spreadSheet = spread;
            _spreadSheet.FormulaNameBox = this;
            if (!this.DesignMode)
            {
                AttachEvents();
                UpdateEnabledState();
            }
        }
        #endregion

        private class NameKey
        {
            public string Name;
            public object Tag;

            public NameKey(string name, object tag = null)
            {
                Name = name;
                Tag = tag;
            }

            public override bool Equals(object obj)
            {
                NameKey other = obj as NameKey;
                return other != null && string.Equals(Name, other.Name, StringComparison.CurrentCultureIgnoreCase) && other.Tag == Tag;
            }

            public override int GetHashCode()
            {
                if (Name == null)
                    return 0;
                return StringComparer.CurrentCultureIgnoreCase.GetHashCode(Name);
            }
        }

        /// <summary>
        /// Signature used to post RestoreText through BeginInvoke.
        /// </summary>
        private delegate void DeferredCallback();
    }
}
