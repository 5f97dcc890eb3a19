using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.InteropServices.ComTypes;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UI;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;


namespace FarPoint.Win.Spread
{
	public partial class SpreadView
	{
		/// <summary>
		/// Performs operations related to the value of the control and the model when cell value changed.
		/// </summary>
		/// <param name="row">Changed row.</param>
		/// <param name="column">Changed column.</param>
		/// <param name="refreshDynamic">True, to perform process for dynamic array.</param>
		internal void UpdateFormulaEditor(int row, int column, bool refreshDynamic )
		{
			// Unless a dynamic-array refresh is forced, the call is skipped while the control
			// reports IsInitialized2 or touch focus, or when the cell is the one whose text is
			// already shown. Repeated notifications for the same cell therefore leave the bar's
			// text alone.
			if (!refreshDynamic)
			{
				if (spreadControl.IsInitialized2 || spreadControl.hasTouchFocus || (row == formulaRowIndex && column == this.formulaColumnIndex))
				{
					return;
				}
			}
		    // attachedObject is cleared on every call that gets past the early check, even when
		    // FormulaTextBox is null and nothing else happens.
		    this.attachedObject = null;
            if (this.FormulaTextBox != null)
            {
                SheetView sheet = GetSheetView();
				if(sheet == null)
				{
					return;
				}

				// Disable the formula editing if the selected drawing element does not support formulas.
				if (sheet.HasDefaultStyle)
				{
					// In this mode the read-only state depends only on the drawing selection. The
					// bar is writable only when exactly one drawing object is selected and its
					// unique shape reports IsSupportedFormula; zero or several selected objects
					// make it read-only. The method returns without touching the text or the
					// stored position.
					var workbook = sheet.Worksheet;
					var enable = workbook.Drawing.SelectedDrawingObjectCount == 1;
					if (enable)
					{
						GrapeCity.Spreadsheet.Drawing.Shape shape = GrapeCity.Spreadsheet.Drawing.WorksheetDrawing.GetUniqueSelectedShape(workbook.Drawing.SelectedDrawingObjects[0]);
						enable = (shape != null) && shape.IsSupportedFormula();
					}

					this.FormulaTextBox.ReadOnly = !enable;

					return;
				}

                // Negative indices skip straight to the end, where a sheet with zero rows or zero
                // columns makes the bar read-only.
                if (row > -1 && column > -1)
                {
					RalraNoWorkbook book = sheet.Worksheet.SpreadWorkbook;
					if(book == null)
					{
						return;
					}

					if (sheet != null)
					{
						// When visibility information isn't available, the bar is blanked but the
						// position is still recorded, so the next call for this same cell is
						// skipped by the early check.
						if (!sheet.IsRowVisibleAvailable || !sheet.IsColumnVisibleAvailable)
						{
							this.FormulaTextBox.SetTextInternal(string.Empty, false, true);
							formulaRowIndex = row;
							this.formulaColumnIndex = column;
							return;
						}
					}
				    Cell cell = null;
				    try
				    {
					    // Model indices are mapped to view indices before sheet.Cells is read. A
					    // negative result for either index, or an exception, leaves cell null, and
					    // the method then returns without recording the position.
					    var rowIndex = sheet.GetViewRowFromModelRow(row);
                        if (rowIndex >= 0)
					    {
						    var columnIndex = sheet.GetViewColumnFromModelColumn(column);
                            if (columnIndex >= 0)
					        {
					            cell = sheet.Cells[rowIndex, columnIndex];
					        }
					    }
				    }
				    catch
                    {
				        // ignore the exception because the row index or column index may be in invalid state.
                    }

				    if (cell == null)
				    {
				        return;
				    }

					// Password text cells show one mask character for each character of the cell
					// text; for example, a 6-character text with '*' becomes "******".
					// IsSyncingText is set, so the formula and value branch below is skipped and
					// the bar stays read-only.
					TextCellType passwordEditor = cell.CellType as TextCellType;
					if (passwordEditor != null && passwordEditor.PasswordChar != '\0')
					{
						this.FormulaTextBox.SetTextInternal(string.Empty.PadRight(cell.Text.Length, passwordEditor.PasswordChar), false, true);
						this.FormulaTextBox.IsSyncingText = true;
						this.FormulaTextBox.ReadOnly = true;
					}
                    else if( sheet.OperationMode == OperationMode.ReadOnly)
                    {
                        // In read-only operation mode the bar is locked, but IsSyncingText keeps
                        // whatever value it already had, so the text branch below may still run.
                        this.FormulaTextBox.ReadOnly = true;
                    }
					else
					{
						this.FormulaTextBox.IsSyncingText = false;
						// On a protected sheet, a locked cell leaves ReadOnly as it was. Otherwise
						// IsActiveCellEditable decides between editable and read-only.
						if( !sheet.Protect || !sheet.GetCellStyleFormat( row, column, false ).Protection.Locked)
						{
							if(!IsActiveCellEditable(sheet))
							{
								this.FormulaTextBox.ReadOnly = true;
							}
							else
							{
								this.FormulaTextBox.ReadOnly = false;
							}
						}
					}
                    // The text is rebuilt only when the bar is not syncing. In the syncing case,
                    // only a suspended edit rewrites the text, in the else branch below.
                    if (!this.FormulaTextBox.IsSyncingText)
                    {
                        // A non-empty dynamic-array range means the cell lies inside a spilled
                        // result, even when the cell has no formula of its own. Such a cell takes
                        // the formula branch.
                        Reference dynamicArrayRange = ((Worksheet)sheet.Worksheet).GetDynamicArrayRange(row, column, false, false);

						// For a plain value with an editor, the editor's IsValid decides whether
						// the cell text or an empty string is shown. An IsValid call that throws
						// counts as invalid.
						if (string.IsNullOrEmpty(cell.Formula) && string.IsNullOrEmpty(cell.FormulaArray) && dynamicArrayRange.IsEmpty())
                        {
							if (cell.Editor != null)
							{
								bool isValid = false;
								try
								{
									isValid = cell.Editor.IsValid(cell.Value);
								}
								catch
								{
								}

								if (isValid)
								{
                                    this.FormulaTextBox.SetTextInternal(cell.Text, false, true);
								}
								else
								{
									this.FormulaTextBox.SetTextInternal(string.Empty, false, true);
								}
							}
							else if (((spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0 && cell.CellType == null) || (cell.CellType is UniversalCellType))
							{
                                // A cell with no cell type (unless the Style legacy behavior is
                                // on), or a cell with a UniversalCellType, is formatted through
                                // its style's formatter, using the workbook's format options
                                // combined with flag value 2. A QuotePrefix style puts an
                                // apostrophe before the text, so 123 shows as '123. If formatting
                                // fails, the raw value's ToString is used, and a null value gives
                                // an empty string.
                                StyleFormat styleInfo = sheet.GetStyleFormat(row, column);
								IFormatter formatter = styleInfo.GetFormatter(book, CultureInfo.CurrentCulture);
								object value = cell.Value;
								FormatResult fr = formatter.Format(value, book.FormatOptions | (FormatOptions)2);
								if (fr.Success)
								{
                                    var text = styleInfo.QuotePrefix ? "'" + fr.Text : fr.Text;
                                    this.FormulaTextBox.SetTextInternal(text, false, true);
								}
								else
								{
									this.FormulaTextBox.SetTextInternal(value != null ? value.ToString() : string.Empty, false, true);
								}
								// Only this branch resets the colour to black; a previously shown
								// spilled cell may have left the text gray.
								this.SetFormulaBarTextColor(Color.Black);
 							}
							else
							{
                                this.FormulaTextBox.SetTextInternal(cell.Text, false, true);
							}
                        }
                        else
                        {
                            // Legacy array formulas are checked only when the worksheet contains
                            // any. GetFormula reports through isArray whether this cell belongs to
                            // one.
                            bool isArray = false;
                            if (WorksheetExtension.ContainArrayFormula((Worksheet)this.Sheets[activeSheet].Worksheet))
                            {
                                string f = this.Sheets[activeSheet].Worksheet.GetFormula(row, column, out isArray, false);
                                if (!spreadControl.Enabled)
                                {
                                    this.isEnabledOverridden = true;
                                }
                                // An array formula shows braces outside edit mode: SUM(A1:A3)
                                // appears as {=SUM(A1:A3)}, and as =SUM(A1:A3) while editing.
                                if (isArray)
                                {
                                    if (EditMode)
                                    {
                                        this.FormulaTextBox.SetTextInternal("=" + f, false, true);
                                    }
                                    else
                                    {
                                        this.FormulaTextBox.SetTextInternal("{=" + f + "}", false, true);
                                    }
                                }
                            }
                            if (!isArray)
                            {
                                // We need to redraw the formula for inactive spread.
                                if (!spreadControl.Enabled)
                                {
                                    this.isEnabledOverridden = true;
                                }


                                // Get the range reference for the dynamic array result range. If empty, return cell formula instead.
                                int r1;
                                int c1;
                                // For a spilled cell the formula is read from the range's top-left
                                // anchor cell, so every cell of the spill shows the same formula
                                // text.
                                if (dynamicArrayRange.IsEmpty())
                                {
                                    r1= row;
                                    c1 = column;
                                }
                                else
                                {
                                    r1 = dynamicArrayRange.Row;

									c1 = dynamicArrayRange.Column;
									// A negative column is converted with a bitwise complement;
									// for example, -4 becomes 3.
									if (c1 < 0)
									{
										c1 = ~c1;
									}
                                }

								string tempStr = null;
                                // Worksheet-backed models read the formula in the sheet's
                                // reference style, A1 or R1C1. Other data models use
                                // SheetView.GetFormula.
                                if (sheet.DataModel is WorksheetDataModel)
                                {
									tempStr = (sheet.ReferenceStyle == ReferenceStyle.A1) ? ((Worksheet)sheet.Worksheet).Cells[r1, c1].Formula : ((Worksheet)sheet.Worksheet).Cells[r1, c1].FormulaR1C1;
                                }
                                else
                                {
                                    tempStr = sheet.GetFormula(r1, c1);
                                }
                                string text = "="+tempStr;
                                // The text is replaced only when it differs from what is shown.
                                // Here the third argument follows EditMode instead of being true.
                                if (this.FormulaTextBox.Text != text)
                                {
									this.FormulaTextBox.SetTextInternal(text, false, EditMode);
								}
                                // The anchor cell's formula is drawn black, and the other cells of
                                // the spill show it in gray. For example, with a spill anchored at
                                // row 2, column 1, the cell at row 3, column 1 is drawn gray.
                                Color color = (row == r1 && column == c1 ? Color.Black : Color.Gray);
                                this.SetFormulaBarTextColor(color);
                            }
                        }
                    }
                    else
                    {
                        // In the syncing case, a suspended edit writes cell.Text with
                        // IsSyncingText briefly false. The finally block restores the flag even if
                        // SetTextInternal throws.
                        if (this.editSuspended)
                        {
                            this.FormulaTextBox.IsSyncingText = false;
                            try
                            {
                                this.FormulaTextBox.SetTextInternal(cell.Text, false, true);
                            }
                            finally
                            {
                                this.FormulaTextBox.IsSyncingText = true;
                            }
                        }
                    }
                    // Recording the position lets the early check skip the next call for this same
                    // cell.
                    formulaRowIndex = row;
                    this.formulaColumnIndex = column;
                    return;
                }
                if( sheet.RowCount == 0 || sheet.ColumnCount == 0)
                {
                    this.FormulaTextBox.ReadOnly = true;
                }
            }
        }

        private void SetFormulaBarTextColor(Color color)
		{
			// The whole text is recoloured by selecting all of it, then the previous selection
			// start and length are put back. isUpdatingSelection is raised meanwhile and then
			// restored to its earlier value, so an outer update keeps its own flag. Nothing
			// happens when the current selection already has this colour.
			if (this.FormulaTextBox.SelectionColor != color)
			{
				bool old = this.FormulaTextBox.isUpdatingSelection;
				this.FormulaTextBox.isUpdatingSelection = true;
				int start = this.FormulaTextBox.SelectionStart;
				int len = this.FormulaTextBox.SelectionLength;
				this.FormulaTextBox.SelectAll();
				this.FormulaTextBox.SelectionColor = color;
				this.FormulaTextBox.SelectionStart = start;
				this.FormulaTextBox.SelectionLength = len;
				this.FormulaTextBox.isUpdatingSelection = old;
			}
		}

		/// <summary>
		/// For pane nRow, nCol, draws a line from each item in DeferredInvalidations to every cell
		/// that GetCellsInReferences returns for it. Only items whose text equals the active
		/// sheet's name are drawn, and only when the active data model is a DefaultSheetDataModel.
		/// An item's location is read with Y as the row and X as the column.
		/// </summary>
		private void PaintPrimaryHighlights(Graphics g, int nRow, int nCol  )
		{
			SheetView sheet = GetSheetView();
			if(sheet == null)
			{
				return;
			}
			if( this.DeferredInvalidations == null || this.DeferredInvalidations.Count == 0 )
			{
				return;
			}
			ISheetDataModel dataModel = this.Owner.ActiveDataModel;
			if( !( dataModel is DefaultSheetDataModel ) )
			{
				return;
			}
			foreach( DependencyArrow o in this.DeferredInvalidations )
			{
				string sheetName = sheet.SheetName;
				if(o.text.Equals(sheetName))
				{
					int errRow = o.location.Y;
					int errCol = o.location.X;
					List<Point> refPt = sheet.Worksheet.GetCellsInReferences(errRow, errCol);
					if(refPt.Count != 0)
					{

						int cell_start_x, cell_start_y;
						bool viewChanged, bFrozenColumn;
						Rectangle orgCellRect = ComputeRangeBounds(nRow, nCol, new Reference(errRow, errCol), true, out cell_start_x, out cell_start_y, out viewChanged, out bFrozenColumn, false);
						if(orgCellRect != Rectangle.Empty)
						{
							// Each end point sits 10 pixels in from the cell's top-left corner, or
							// on the cell's last pixel when the cell is 10 pixels or smaller. For
							// example, a cell 6 wide at X=100 with offset 0 gives X = 100 + 0 + 5
							// = 105.
							this.dragFillPaintSettings.StartPoint = new Point(orgCellRect.X + cell_start_x + (orgCellRect.Width > 10? 10 : orgCellRect.Width - 1),
								orgCellRect.Y + cell_start_y + (orgCellRect.Height > 10? 10 : orgCellRect.Height - 1));
							foreach(Point refCell in refPt)
							{
								// Points from GetCellsInReferences are passed to Reference with X
								// first and Y second, the reverse of the origin cell's order.
								Rectangle refCellRect = ComputeRangeBounds(nRow, nCol, new Reference( refCell.X, refCell.Y ),true, out cell_start_x, out cell_start_y, out bFrozenColumn, out viewChanged, false);
								if(refCellRect != Rectangle.Empty)
								{
									this.dragFillPaintSettings.EndPoint = new Point(refCellRect.X + cell_start_x + (refCellRect.Width > 10? 10 : refCellRect.Width - 1),
										refCellRect.Y + cell_start_y + (refCellRect.Height > 10? 10 : refCellRect.Height - 1));
									// A target with zero width or height still sets EndPoint but
									// is not painted.
									if(refCellRect.Height > 0 && refCellRect.Width > 0)
									{
										this.dragFillPaintSettings.Paint(g, 0, 0, 0, 0, true, true, true, true);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws the opposite direction for DeferredRefreshItems: from every cell listed by
		/// GetRefenceLocationForCell to the item's own cell. The same sheet-name and data-model
		/// filters apply as in PaintPrimaryHighlights.
		/// </summary>
		private void PaintSecondaryHighlights(Graphics g, int nRow, int nCol )
		{
			SheetView sheet = GetSheetView();
			if(sheet == null)
			{
				return;
			}
			if( this.DeferredRefreshItems == null || this.DeferredRefreshItems.Count == 0 )
			{
				return;
			}
			if( ! ( this.Owner.ActiveDataModel is DefaultSheetDataModel) || this.Owner.ActiveDataModel == null )
			{
				return;
			}
			GridLayout layoutInfo = this.GetRowHeaderPane(true);
			Rectangle clip = new Rectangle(layoutInfo.GetRowStart(nCol), layoutInfo.GetColumnStart(nRow), layoutInfo.GetRowSize(nCol), layoutInfo.GetColumnSize(nRow));

			// The graphics state is saved before the clip is narrowed and restored after the loop,
			// so the narrowed clip does not carry over into later painting.
			GraphicsState gs = g.Save( );
			g.IntersectClip(clip);
			string sheetName = sheet.SheetName;
			foreach(DependencyArrow o in this.DeferredRefreshItems)
			{
				if(o.text.Equals(sheetName))
				{
					List<Point> refPt = sheet.Worksheet.GetRefenceLocationForCell(o.location.Y, o.location.X);
					if(refPt.Count != 0)
					{
						int cell_start_x, cell_start_y;
						bool viewChanged, bFrozenColumn;
						Rectangle cellRect = this.ComputeRangeBounds(nRow, nCol, new Reference(o.location.Y,o.location.X), true, out cell_start_x, out cell_start_y, out bFrozenColumn, out viewChanged, false);
						if(cellRect != Rectangle.Empty)
						{
							this.dragFillPaintSettings.EndPoint = new Point(cellRect.X + cell_start_x + (cellRect.Width > 10? 10 : cellRect.Width - 1),
								cellRect.Y + cell_start_y + (cellRect.Height > 10? 10 : cellRect.Height - 1));
							if( cellRect != Rectangle.Empty )
							{
								foreach(Point pt in refPt)
								{
									// Points from GetRefenceLocationForCell are passed with X
									// first and Y second, while the item's own location is passed
									// with Y first.
									Rectangle tmpCellRect = this.ComputeRangeBounds(nRow, nCol, new Reference( pt.X, pt.Y ),true, out cell_start_x, out cell_start_y, out viewChanged, out bFrozenColumn, false);
									if(tmpCellRect != Rectangle.Empty)
									{
										this.dragFillPaintSettings.StartPoint = new Point(tmpCellRect.X + cell_start_x + (tmpCellRect.Width > 10? 10 : tmpCellRect.Width - 1),
											tmpCellRect.Y + cell_start_y + (tmpCellRect.Height > 10? 10 : tmpCellRect.Height - 1));
										if(tmpCellRect.Height > 0 && tmpCellRect.Width > 0)
										{
											this.dragFillPaintSettings.Paint(g, 0, 0, 0, 0, true, true, true, true);
										}
									}
								}
							}
						}
					}
				}
			}
			g.Restore( gs );
		}

		/// <summary>
		/// Outlines the reference the active formula editor points at. It draws only while a range
		/// selection is active or the caret is at the end of the formula, and not when HasSheetView
		/// is true or a modeless form is showing. A merged cell overlapping the reference widens
		/// the outline to the whole merge.
		/// </summary>
		private void PaintFocusIndicator(Graphics g, int nRow, int nCol )
		{
            IFormulaEditor2 focus = this.ActiveCellEditor;
            if (focus == null || this.HasSheetView() || this.IsModelessFormShowing)
			{
				return;
			}
			Rectangle cellRect = Rectangle.Empty;
            if (focus.ActiveReference.IsEmpty() || !this.Sheets.Contains(focus.ActiveView))
            {
                return;
            }
            CellRange range = new CellRange(focus.ActiveReference);
			Reference mergedCellRange = focus.ActiveView.Worksheet.Layout.FindOverlapMergedCell(range.Row, range.Column, range.Row2, range.Column2);
            if (!mergedCellRange.IsEmpty())
			{
                range = new CellRange(mergedCellRange);
			}
            if (this.hasActiveRangeSelection || (focus != null && focus.IsCaretAtEnd))
            {
                cellRect = GetRangeRectangle(range, nRow, nCol, true, false);
            }
			else
            {
				return;
            }

			if (!cellRect.IsEmpty)
			{
				// The clip is narrowed to the viewport and the previous region is put back
				// afterwards. The skin's renderer is used when one is set, and dashedPen
				// otherwise.
				Rectangle clip = this.GetViewportRectangle(nRow, nCol, false);
				Region oldClip = g.Clip;
				g.IntersectClip(clip);
                IFocusIndicatorRenderer focusRenderer = spreadControl.ActiveSkin.FocusIndicatorRenderer ?? dashedPen;
				bool cbH, cbT, cbV, cbB;
				this.ComputeFocusBounds(range, nRow, nCol, out cbH, out cbT, out cbV, out cbB, true);
                focusRenderer.Paint(g, cellRect.Left, cellRect.Top, cellRect.Width, cellRect.Height, cbB, cbH, cbT, cbV);
				g.SetClip(oldClip, System.Drawing.Drawing2D.CombineMode.Replace);
			}
		}

		/// <summary>
		/// Paints a coloured outline for each range of each entry in FormulaReferences. The entry
		/// equal to lastFocusedRange (when it spans several cells) or to InputMapHelper is held
		/// back as selectingBlock and drawn after all the others with IsPrimary set. For example,
		/// with references A, B, C and B held back, the drawing order is A, C, B. If the matching
		/// entry is already the last one, it is drawn in place as primary.
		/// </summary>
		private void PaintSelectionHighlights(Graphics g, int nRow, int nCol )
		{
			IFormulaEditor2 focus = this.ActiveCellEditor;
			if (focus == null || this.HasSheetView() )
				return;
			Control pFocus = focus as Control;
			if (pFocus != null && (!pFocus.Enabled))
				return;
			if( !this.Owner.Enabled )
				return;
			if (this.spreadControl.ActiveWindowlessObject != null)
				return;

			SheetView sheet = GetSheetView();
			if(sheet == null)
			{
				return;
			}
			if( this.IsFocusRenderable() )
			{
				GridLayout vi = this.GetRowHeaderPane(true);
                Rectangle rectViewPort = GetViewportRectangle(nRow, nCol, false);

                if (rectViewPort.Width == 0 || rectViewPort.Height == 0)
                    return;

                GraphicsState state = g.Save();
				g.IntersectClip(rectViewPort);

                bool canDrawLeftEdge, canDrawRightEdge, canDrawTopEdge, canDrawBottomEdge;
                var layout = sheet.Worksheet.Layout;
 
                FormulaReference selectingBlock = null;
                IFocusIndicatorRenderer selectRenderer = spreadControl.ActiveSkin.FocusIndicatorRenderer ?? dashedPen;
				for (int index = 0, count = this.FormulaReferences.Length; index < count; index++)
				{
					FormulaReference selRange = this.FormulaReferences[index];
					while(true)
					{
						bool restart = false;
						if(selRange.CanShowAsSelected(sheet))
						{
                            Color color = selRange.Color;

							CellRange[] cR = selRange.GetCellRanges(this.Owner);

							if( cR != null && cR.Length >= 1 )
							{
                                foreach ( CellRange currentt in cR )
								{
									// A range spanning more than one row is checked against
									// vi.columnOrder, and a range spanning more than one column
									// against vi.rowOrder. Any overlap found by
									// OverlapsPinnedIndexes skips the range.
									if( currentt.RowCount > 1 )
									{
										if( OverlapsPinnedIndexes( currentt.Row , currentt.Row2 , vi.columnOrder) )
											continue;
									}
									if( currentt.ColumnCount > 1 )
									{
										if( OverlapsPinnedIndexes( currentt.Column , currentt.Column2 , vi.rowOrder) )
											continue;
									}

									CellRange range = FormulaReference.ResolveRange(this.Owner, currentt);

									Reference mergedCellRange = layout.FindOverlapMergedCell(range.Row, range.Column, range.Row2, range.Column2);
									if (!mergedCellRange.IsEmpty())
									{
										range = new CellRange(mergedCellRange);
									}

									Rectangle cellRect = GetRangeRectangle(range, nRow, nCol, true, true);
                                    Rectangle cellRectForRender = cellRect;
                                    // The visibility test uses the rectangle grown by 2 pixels on
                                    // each side. For example, a cell whose Right is 99 beside a
                                    // viewport starting at x=100 still intersects after growing to
                                    // Right 101.
                                    cellRectForRender.Inflate(2, 2);
									if(cellRect.IsEmpty ||  ! rectViewPort.IntersectsWith(cellRectForRender) )
										continue;

									// selectedCell is the skin's style object or
									// defaultHighlightState. Its Color and IsPrimary are set for
									// each range and reset after drawing, so the next range starts
									// without them.
									ChartPaintStyle selectedCell = spreadControl.ActiveSkin.SelectionHighlight ?? defaultHighlightState;
									if (selectingBlock == null)
									{
										if (lastFocusedRange == selRange && !FormulaReference.IsSingleCell(Owner, currentt))
										{
											// Holding back means jumping to the next entry and
											// restarting the while loop with it. The held entry is
											// drawn in the final pass, after the last index.
											if (index < count - 1)
											{
												selectingBlock = lastFocusedRange;
												index++;
												selRange = this.FormulaReferences[index];
												restart = true;
												break;
											}
											else
											{
												selectedCell.IsPrimary = true;
											}
										}
										if (InputMapHelper == selRange)
										{
											if (index < count - 1)
											{
												selectingBlock = InputMapHelper;
												index++;
												selRange = this.FormulaReferences[index];
												restart = true;
												break;
											}
											else
											{
												selectedCell.IsPrimary = true;
											}
										}
									}
									else if (selRange == selectingBlock)
									{
										selectedCell.IsPrimary = true;
									}
									// All edges are drawn except for borderless references and
									// single-cell ranges, which get no edge flags.
									selectedCell.EdgeFlags = CellFlags.All;
									if (selRange.IsBorderless)
										selectedCell.EdgeFlags = CellFlags.None;

									if (FormulaReference.IsSingleCell(Owner, currentt))
                                    {
										selectedCell.EdgeFlags = CellFlags.None;
                                    }
									selectedCell.Color = color;
									Rectangle clipRect = GetViewportRectangle(nRow, nCol, true);
									if (clipRect.Width == 0 || clipRect.Height == 0)
									{
										continue;
									}
									Region oldClip = g.Clip;
									// For the last pane row, the clip is stretched up to the
									// bottom of pane row 0 when a gap lies between them. For
									// example, with pane 0 ending at y=200 and the clip starting
									// at y=210, the clip grows to start at 200. The column case
									// works the same way horizontally, with the gap taken on the
									// right side in right-to-left layout.
									if (nRow == GetRowPaneCount())
									{
										Rectangle updateViewPort = GetViewportRectangle(0, nCol, false);
										if (updateViewPort.Bottom != clipRect.Y)
										{
											clipRect = Rectangle.Union(new Rectangle(clipRect.X, updateViewPort.Bottom, clipRect.Width, clipRect.Y - updateViewPort.Bottom), clipRect);
										}
									}
									if (nCol == GetColumnPaneCount())
									{
										Rectangle updateViewPort = GetViewportRectangle(nRow, 0, false);

                                        if (this.IsRightToLeft())
                                        {
                                            if (updateViewPort.Left != clipRect.Right)
                                            {
                                                clipRect = Rectangle.Union(new Rectangle(clipRect.Right, clipRect.Y, updateViewPort.Left - clipRect.Right, clipRect.Height), clipRect);
                                            }
                                        }
                                        else if (updateViewPort.Right != clipRect.Left)
										{
                                            clipRect = Rectangle.Union(new Rectangle(updateViewPort.Right, clipRect.Y, clipRect.Left - updateViewPort.Right, clipRect.Height), clipRect);
                                        }
                                    }

                                    g.SetClip(clipRect, CombineMode.Replace);

									cellRectForRender = this.DrawFocusIndicator(g, nRow, nCol, range, selectedCell,
										out canDrawLeftEdge, out canDrawRightEdge, out canDrawTopEdge, out canDrawBottomEdge, false, true);

									// The saved region is put back and then disposed, because the
									// Graphics.Clip getter hands out a new Region each time.
									g.Clip = oldClip;
									oldClip.Dispose();

									selectedCell.Color = Color.Empty;
									selectedCell.IsPrimary = false;
                                    // The dashed outline is added only when the editor's
                                    // RemoveReference returns true for this entry.
                                    if (focus.RemoveReference(selRange))
                                    {
                                        selectRenderer.Paint(g, cellRect.Left, cellRect.Top, cellRect.Width, cellRect.Height, canDrawRightEdge, canDrawLeftEdge, canDrawBottomEdge, canDrawTopEdge);
                                    }
								}
							}

						}
						if (restart)
						{
							continue;
						}
						// The loop leaves after each normal entry. Only after the last index, with
						// a held-back entry, does it run once more for selectingBlock.
						if(index != count - 1 || selectingBlock == null)
						{
							break;
						}
						index++;
						selRange = selectingBlock;
					}
				}
				g.Restore( state );
			}		
		}

		/// <summary>
		/// Decides which sides of the range's outline belong to pane nRow, nCol, and sets corner
		/// flags on selectedCell. A negative nCol or nRow is judged only against the frozen column
		/// or row counts. Otherwise an edge needs the range inside the viewport and past the frozen
		/// area. The cb outputs hold the strict results. The has locals also accept a visible row
		/// or column lying exactly on the frozen line, and either form can set the corner flags.
		/// </summary>
		internal void ComputeBorderEdges(ChartPaintStyle selectedCell, int nRow, int nCol, CellRange range, out bool cbLeft, out bool cbRight, out bool cbTop, out bool cbBottom)
		{
			SheetView sheet = GetSheetView();
			selectedCell.EdgeFlags = CellFlags.None;
			int frozenColumn = sheet.FrozenColumnCount;
			int frozenRow = sheet.FrozenRowCount;
			int viewportLeftColumn = GetViewportLeftColumn(nCol);
			int viewportTopRow = GetViewportTopRow(nRow);
			// A Column of -1 is taken to span every column, 0 to ColumnCount. Otherwise max is one
			// past the last column; for example, Column 2 with ColumnCount 3 gives min 2 and max
			// 5. Rows work the same way.
			int maxColumn = (range.Column != -1) ? (range.Column + range.ColumnCount) : sheet.ColumnCount;
			int minColumn = (range.Column != -1) ? range.Column : 0;
			int maxRow = (range.Row != -1) ? (range.Row + range.RowCount) : sheet.RowCount;
			int minRow = (range.Row != -1) ? range.Row : 0;
			int viewportBottomRow = GetViewportBottomRow(nRow);
			int viewportRightColumn = GetViewportRightColumn(nCol);

			bool hasLeftEdge = false;
			bool hasTopEdge = false;
			bool hasRightEdge = false;
			bool hasBottomEdge = false;
			// In right-to-left layout the same rules are applied with left and right swapped.
			if(IsRightToLeft())
			{
				if(nCol < 0)
				{
					cbLeft = hasLeftEdge = ((range.Column >= 0) && (maxColumn <= frozenColumn)) || (selectedCell.IsPrimary && maxColumn == frozenColumn);
					if(!hasLeftEdge && maxColumn == frozenColumn && sheet.GetColumnVisible(maxColumn))
					{
						hasLeftEdge = true;
					}
				}
				else
				{
					// In a scrolling pane, the far edge shows when the range ends past the frozen
					// columns and no later than the viewport's right column. For example, with 2
					// frozen columns and a viewport right column of 10, max 5 gives true and max
					// 12 gives false.
					cbLeft = hasLeftEdge = (maxColumn > frozenColumn) && !(maxColumn > viewportRightColumn);
				}
				if(nCol >= 0)
				{
					cbRight = hasRightEdge = (minColumn >= viewportLeftColumn) && ((minColumn >= frozenColumn) || (selectedCell.IsPrimary && range.Column == frozenColumn));
					if(!hasRightEdge && minColumn == frozenColumn && sheet.GetColumnVisible(minColumn))
					{
						hasRightEdge = true;
					}
				}
				else
				{
					cbRight = hasRightEdge = (range.Column != -1) ? (range.Column < frozenColumn) : viewportLeftColumn == 0;
				}
			}
			else
			{
				if(nCol < 0)
				{
					cbRight = hasRightEdge = ((range.Column >= 0) && (maxColumn <= frozenColumn)) || (selectedCell.IsPrimary && maxColumn == frozenColumn);
					if(!hasRightEdge && maxColumn == frozenColumn && sheet.GetColumnVisible(maxColumn))
					{
						hasRightEdge = true;
					}
				}
				else
				{
					cbRight = hasRightEdge = (maxColumn > frozenColumn) && !(maxColumn > viewportRightColumn);
				}
				if(nCol >= 0)
				{
					cbLeft = hasLeftEdge = (minColumn >= viewportLeftColumn) && ((minColumn >= frozenColumn) || (selectedCell.IsPrimary && range.Column == frozenColumn));
					if(!hasLeftEdge && minColumn == frozenColumn && sheet.GetColumnVisible(minColumn) && nCol < sheet.ViewportInfo.ColumnPaneCount)
					{
						hasLeftEdge = true;
					}
				}
				else
				{
					cbLeft = hasLeftEdge = (range.Column != -1) ? (range.Column < frozenColumn) : viewportLeftColumn == 0;
				}
			}

			bool emptyArea = true;

			// If no column from minColumn-1 up to maxColumn-1 is visible, all four edges are
			// cleared and the method returns with EdgeFlags still None.
			for(int i = minColumn - 1; i < maxColumn; i++)
			{
				if(sheet.GetColumnVisible(i))
				{
					emptyArea = false;
					break;
				}
			}

			if(emptyArea)
			{
				cbTop = cbLeft = cbRight = cbBottom = false;
				return;
			}

			if(nRow < 0)
			{
				cbTop = hasTopEdge = range.Row < frozenRow;
			}
			else
			{
				// A top edge in a scrolling pane needs the first row at or below the viewport top,
				// and the row visible or collapsed in a group. The row must also be past the
				// frozen rows, unless the style is primary and the row sits exactly on the frozen
				// line.
				cbTop = hasTopEdge = minRow >= viewportTopRow
					&& (sheet.RangeGroupModel.IsCollapsed(minRow, true) || sheet.GetRowVisible(minRow))
					&& (minRow >= frozenRow || (selectedCell.IsPrimary && range.Row == frozenRow));
				if(!hasTopEdge && minRow == frozenRow && sheet.GetRowVisible(minRow) && nRow < sheet.ViewportInfo.RowPaneCount)
				{
					hasTopEdge = true;
				}
			}
			if(nRow < 0)
			{
				cbBottom = hasBottomEdge = ((range.Row >= 0) && (maxRow <= frozenRow) && (sheet.RangeGroupModel.IsCollapsed(maxRow, true) || sheet.GetRowVisible(maxRow))) || (selectedCell.IsPrimary && maxRow == frozenRow);
				if(!hasBottomEdge && maxRow == frozenRow && sheet.GetRowVisible(maxRow))
				{
					hasBottomEdge = true;
				}
			}
			else
			{
				cbBottom = hasBottomEdge = (maxRow > frozenRow) && !(maxRow > viewportBottomRow);
			}

			// Corner flags combine pairs of edges: Flag1 is left and top, Flag2 left and bottom,
			// Flag4 right and top, Flag8 right and bottom. A pair counts when both strict results
			// or both relaxed results are set.
			if( ( cbLeft && cbTop ) || ( hasLeftEdge && hasTopEdge ) )
				selectedCell.EdgeFlags |= CellFlags.Flag1;
			if( ( cbLeft && cbBottom ) || ( hasLeftEdge && hasBottomEdge ) )
				selectedCell.EdgeFlags |= CellFlags.Flag2;
			if( ( cbRight && cbTop ) || ( hasRightEdge && hasTopEdge ) )
				selectedCell.EdgeFlags |= CellFlags.Flag4;
			if( ( cbRight && cbBottom ) || ( hasRightEdge && hasBottomEdge ) )
				selectedCell.EdgeFlags |= CellFlags.Flag8;
		}
		
		internal System.Windows.Forms.AutoCompleteStringCollection AutoCompleteItems
		{
			get
			{
				// The stale flag is cleared before building, so one invalidation causes one
				// rebuild. If the active cell lies outside the sheet, nothing is built and the
				// previous cache, possibly null, is returned.
				if(this.isAutoCompleteStale || this.autoCompleteCache == null)
				{
					this.isAutoCompleteStale = false;
					SheetView sheet = GetSheetView();
					if(sheet == null)
					{
						this.autoCompleteCache = new AutoCompleteStringCollection();
					}
					else
					{
						int nRow = sheet.ActiveRowIndex;
						if ( nRow >= 0 && nRow < sheet.RowCount )
						{
						    int nColumn = sheet.ActiveColumnIndex;
						    if ( nColumn >= 0 && nColumn < sheet.ColumnCount )
						    {
						        // only apply autocomplete to the cells that can accept text values
							    this.BuildAutoCompleteItems(nRow, nColumn, sheet.Cells[nRow, nColumn].CellType);
						    }
						}
					}
				}
				return this.autoCompleteCache;
			}
			private set
			{
				this.autoCompleteCache = value;
			}
		}

		// Because user may add new record, so update the cached items when track the cell changed.
		internal void InvalidateAutoComplete(int rowIndex, int colIndex)
		{
			// A change inside the cached block (same column, row within
			// FilterRangeStart..FilterRangeEnd) keeps the cache. Any other cell marks it stale,
			// resets the column to -1 and empties the list. For example, with a cached block of
			// column 3, rows 5..9, a change at row 10, column 3 invalidates it.
			if(this.PendingFilterColumn != colIndex || this.FilterRangeStart > rowIndex || rowIndex > this.FilterRangeEnd)
			{
				this.isAutoCompleteStale = true;
				this.PendingFilterColumn = -1;
                if (this.autoCompleteCache != null)
                {
                    this.autoCompleteCache.Clear();
                }
			}
		}

		/// <summary>
		/// Collects the texts of the contiguous non-empty cells above and below row in column, and
		/// records the block as FilterRangeStart..FilterRangeEnd. The active row's own text is not
		/// read. When cellType is given, only texts it accepts through IsValid are added. For
		/// example, with rows 2..4 filled and rows 1 and 5 empty, a call at row 3 adds the texts of
		/// rows 2 and 4 and records the block 2..4.
		/// </summary>
		private System.Windows.Forms.AutoCompleteStringCollection BuildAutoCompleteItems(int row, int column, FarPoint.Win.Spread.CellType.ICellType cellType)
		{
			if (this.autoCompleteCache == null)
			{
				this.autoCompleteCache = new AutoCompleteStringCollection();
			}
			else if(this.PendingFilterColumn == column && this.FilterRangeStart <= row && row <= this.FilterRangeEnd)
			{
				return this.autoCompleteCache;
			}
			else
			{
				this.autoCompleteCache.Clear();
			}
			this.PendingFilterColumn = column;
			this.FilterRangeStart = row;

			var sheet = GetSheetView();
			// A row whose GetText throws is treated like an empty row and ends the scan.
			while(this.FilterRangeStart > 0)
			{
				this.FilterRangeStart--;
				var s = string.Empty;
				try
				{
					s = sheet.GetText(this.FilterRangeStart, column);
				}
				catch
				{
					s = null;
				}
				if (string.IsNullOrEmpty(s))
				{
					// Stepping back one row leaves FilterRangeStart on the last non-empty row;
					// FilterRangeEnd is handled the same way below.
					this.FilterRangeStart++;
					break;
				}
				if(cellType != null)
				{
					if(cellType.IsValid(s))
					{
						this.autoCompleteCache.Add(s);
					}
				}
				else
				{
					this.autoCompleteCache.Add(s);
				}
			}

			this.FilterRangeEnd = row;
			var maxRow = sheet.RowCount - 1;
			while(this.FilterRangeEnd < maxRow)
			{
				this.FilterRangeEnd++;
				var s = string.Empty;
				try
				{
					s = sheet.GetText(this.FilterRangeEnd, column);
				}
				catch
				{
					s = null;
				}

				if(string.IsNullOrEmpty(s))
				{
					this.FilterRangeEnd--;
					break;
				}
				if(cellType != null)
				{
					if(cellType.IsValid(s))
					{
						this.autoCompleteCache.Add(s);
					}
				}
				else
				{
					this.autoCompleteCache.Add(s);
				}
			}
			// The list is copied out, sorted with the default string comparer, and reloaded.
			// Duplicate texts are not removed.
			if(this.autoCompleteCache.Count > 0)
			{
				string[] list = new string[this.autoCompleteCache.Count];
				this.autoCompleteCache.CopyTo(list, 0);
				Array.Sort(list);
				this.autoCompleteCache.Clear();
				this.autoCompleteCache.AddRange(list);
			}
			return this.autoCompleteCache;
		}
        internal Cursor GetNativeCursor()
        {
            // The cursor comes from the static sharedNativeCursor field, so it is the same object
            // for every SpreadView.
            return SpreadView.sharedNativeCursor.Cursor;
        }
		internal bool IsColumnSelecting
		{
			get
			{
				// Reads and writes isPointerSelecting directly, with no other effect.
				return this.isPointerSelecting;
			}
			set
			{
				this.isPointerSelecting = value;
			}
		}
		/// <summary>
		/// Gets or sets whether the spread is in modeless selecting.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsModelessSelecting
		{
			get
			{
				return this.modelessSelecting;
			}
			set
			{
				// A change is reported only when HasDataChangedMessage is true. The event args
				// carry ModelessSelecting=true whether the flag is turning on or off.
				if (this.modelessSelecting!=value)
				{
					this.modelessSelecting=value;
					if (this.spreadControl.HasDataChangedMessage())
					{
						var e=new GrapeCity.Spreadsheet.UI.UserStateEventArgs();
						e.ModelessSelecting=true;
						this.spreadControl.RaiseDataChangedMessage(e);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the mode indicating whether a modeless form is showing.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsModelessFormShowing
		{
			get
			{
				// A child view forwards both get and set to parentView, so the count lives on the
				// root view. The getter reports true while modelessFormDepth is non-zero.
				if (this.parentView!=null)
				{
					return this.parentView.IsModelessFormShowing;
				}
				return this.modelessFormDepth!=0;
			}
			set
			{
				if (this.parentView!=null)
				{
					this.parentView.IsModelessFormShowing=value;
				}
				else
				{
					// modelessFormDepth counts nested opens. Opening while already open only
					// increments. Closing decrements and returns while other opens remain, so only
					// the last close goes on to the teardown below. Setting false while already
					// closed changes nothing, but still raises the data-changed message.
					bool bOld=this.modelessFormDepth!=0;

					// if one is already in progress, just increment it and return
					if (bOld && value )
					{
						this.modelessFormDepth+=1;
						return;
					}
					else
					{
						if (bOld!=value)
						{
							if (value)
							{
								// On the first open, the count becomes 1, any active windowless
								// chart selection is cleared, and the panel state is updated
								// before cell editing is stopped.
								this.modelessFormDepth+=1;

								if (this.spreadControl.ActiveWindowlessObject!=null)
								{
									ClearChartSelection(this.spreadControl.ActiveWindowlessObject);
								}
								UpdatePanelState(true);
							}
							else
							{
								this.modelessFormDepth-=1;
								if (this.modelessFormDepth>0)
								{
									return;
								}
							}

							bOld=value;
							// If the cell editor or the filter bar editor refuses to stop, the
							// increment made above on opening is undone and no state change is raised.
							if (!this.StopCellEditing() || !this.StopFilterBarEditing())
							{
								if (bOld)
								{
									this.modelessFormDepth-=1;
								}
								return;
							}

							// Copy selecting is reset only when opening and when IsUICopySelecting
							// is non-zero.
							if (this.IsUICopySelecting!=0 & bOld)
							{
								ResetCopySelecting();
							}
							if (this.spreadControl != null)
							{
								this.spreadControl.RaiseStateChanged(this, EventArgs.Empty);
							}
							if (this.indicatorHost!=null)
							{
								InvalidateIndicatorRanges(true, true, true);
							}
							// Opening takes the skin's ModelessFormBorder or a new 2-pixel dashed
							// renderer, starts the paint timer, remembers the active sheet in
							// editingSheetView and sets isLayoutPending. Closing undoes these
							// steps. It disposes the painter only if the painter is not the skin's
							// own border, then refreshes the formula bar.
							if (bOld)
							{
								if (this.borderPainter==null)
								{
									this.borderPainter = this.spreadControl.ActiveSkin.ModelessFormBorder ?? new DashedFocusIndicatorRenderer { Thickness = 2 };
								}
								this.StartPaintTimer();
								editingSheetView = spreadControl.ActiveSheet;
                                spreadControl.isLayoutPending = true;
							}
							else
							{
							    this.StopPaintTimer();
                                editingSheetView = null;
								if (this.borderPainter != null)
								{
									if (spreadControl.ActiveSkin.ModelessFormBorder != this.borderPainter)
									{
										this.borderPainter.Dispose();
									}
									this.borderPainter = null;
								}
								spreadControl.isLayoutPending = false;
								this.RefreshFormulaTextBox(true);
							}
						}
						if (this.spreadControl.HasDataChangedMessage())
						{
							var modelessFormShowingArgument=new GrapeCity.Spreadsheet.UI.UserStateEventArgs();
							modelessFormShowingArgument.ModelessFormShowing=true;
							this.spreadControl.RaiseDataChangedMessage(modelessFormShowingArgument);
						}
					}
				}
			}
		}

		/// <summary>
		/// While a modeless form is showing, this first searches the forms owned by the spread's
		/// form, recursively, and then those owned by its MDI parent. It returns null when nothing
		/// is showing, when no form can be found, or when no match exists.
		/// </summary>
		internal Form FindModelessForm(Form formOfSpread = null)
		{
			if(!this.IsModelessFormShowing)
			{
				return null;
			}
			if(formOfSpread == null)
			{
				formOfSpread = this.spreadControl.FindForm();
			}
			if(formOfSpread == null)
			{
				return null;
			}
			Form result = this.FindVisibleOwnedForm(formOfSpread);
			if(result != null)
				return result;

			if(formOfSpread.MdiParent != null)
				return this.FindVisibleOwnedForm(formOfSpread.MdiParent);

			return null;
		}

		private Form FindVisibleOwnedForm(Form form)
		{
			if(form != null)
			{
				foreach(Form f in form.OwnedForms)
				{
					// A ModelessForm or ModelessFormBase counts when it is visible, or, if hidden,
					// when it implements IDirtyTracking and reports IsDirty. A form whose Top is
					// at or below -16000 is not returned.
					if(f is ModelessForm || f is ModelessFormBase)
					{
						bool visible = f.Visible;
						if(!visible)
						{
							IDirtyTracking tracking = f as IDirtyTracking;
							if(tracking != null)
							{
								visible = tracking.IsDirty;
							}
						}
						if(visible && f.Top > -16000)
						{
							return f;
						}
					}

					// Each owned form, matching or not, is then searched through FindModelessForm.
					// That call re-checks IsModelessFormShowing and walks the form's own owned
					// forms and MDI parent.
					Form childFormResult = FindModelessForm(f);
					if(childFormResult != null)
						return childFormResult;
				}
			}
			return null;
		}

		/// <summary>
		/// Unlike FindModelessForm, this counts only ModelessFormBase instances that are visible.
		/// It searches only the forms directly owned by the spread's form or its MDI parent, with
		/// no recursion and no IsDirty fallback.
		/// </summary>
		internal Form FindModelessFormBase()
		{
			if(this.IsModelessFormShowing)
			{
				Form thisForm = this.spreadControl.FindForm();
				if(thisForm != null)
				{
					Form childFormResult = FindVisibleModelessBase(thisForm);
					if(childFormResult != null)
						return childFormResult;

					if(thisForm.MdiParent != null)
						return FindVisibleModelessBase(thisForm.MdiParent);
				}
			}
			return null;
		}

		private static Form FindVisibleModelessBase(Form form)
		{
			if(form != null)
			{
				foreach(Form f in form.OwnedForms)
				{
					if(f is ModelessFormBase && f.Visible && f.Top > -16000)
						return f;
				}
			}
			return null;
		}

        private bool touchResizeGripperShouldBePainted
        {
            get
            {
                // The value is stored in spreadControl.isResizing rather than in a field of this
                // view.
                return this.spreadControl.isResizing;
            }
            set
            {
                this.spreadControl.isResizing = value;
            }
        }


        private bool touchSelectionGripperShouldBePainted
        {
            get
            {
                // The value is stored in spreadControl.isKeyboardCaptured rather than in a field
                // of this view.
                return this.spreadControl.isKeyboardCaptured;
            }
            set
            {
                this.spreadControl.isKeyboardCaptured = value;
            }
        }

        internal bool UseOptimizedSelectionForTouch
        {
            get
            {
                // Falls back to RalraNo.isTouchSupported when spreadControl is null.
                return spreadControl?.UseOptimizedSelectionForTouch ?? RalraNo.isTouchSupported;
            }
        }

        internal int TouchSelectionGripperThickness
        {
            get
            {
                // Falls back to RalraNo.defaultBorderWidth when spreadControl is null.
                return spreadControl?.TouchSelectionGripperThickness ?? RalraNo.defaultBorderWidth;
            }
        }


        internal System.Drawing.Color TouchSelectionGripperLineColor
        {
            get
            {
                // Falls back to RalraNo.defaultBackColor when spreadControl is null.
                return spreadControl?.TouchSelectionGripperLineColor ?? RalraNo.defaultBackColor;
            }
        }
    }
}
