/*
 * Lets a pen drawing be laid over one pane of the spreadsheet view and saves it as a picture
 * shape. It also paints the preview row text under a data row, works out column pane widths and
 * note indicator offsets, and picks the IME mode and input scope for the active cell. The ink
 * methods all call through the shared inkHost object, which ShowInkNotation creates and
 * HideInkNotation sets to null, so ShowInkNotation must succeed before any other ink method is
 * called. The IME methods share applyImeSettings with ImeModeOverride, LastSentenceMode and
 * CurrentImeMode on spreadControl. SetAutoImeMode picks the IME mode and ApplyImeMode then sets
 * the input scope for the same active cell.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// This class represents a view and stores information about a view.
	/// </summary>
	public partial class SpreadView : ISerializable, IDisposable, global::IFormulaContext
	{
		/// <summary>
		/// Exit handler that ShowInkNotation hands to the host's start method; it closes the
		/// overlay without keeping the ink.
		/// </summary>
		public void OnInkNotationExit(object o, EventArgs e)
		{
			HideInkNotation();
		}

		/// <summary>
		/// Save handler that ShowInkNotation hands to the host. It reads the viewport, bounds and
		/// picture from the host before hiding the overlay, then adds the picture as a new shape at
		/// the matching sheet position.
		/// </summary>
		public void OnInkNotationSave(object o, EventArgs e)
		{
            FarPoint.Win.Spread.DrawingSpace.RectangleShape shape = new FarPoint.Win.Spread.DrawingSpace.RectangleShape();
            // The host's pane indices pick a viewport, and its top row and left column are turned
            // into pixel offsets by adding the sizes of all earlier rows and columns. Example: top
            // row 3 with rows 20 high gives top = 60.
            int row = GetViewportTopRow(GetInkViewportRow());
            int column = GetViewportLeftColumn(GetInkViewportColumn());
            Rectangle rect = GetInkBounds();
            Image img = GetInkPicture();

            int left = 0, top = 0;
            int suffix = 1;
            string shapeName = string.Empty;
            SheetView sheetView = GetSheetView();
            for (int r = 0; r < row; r++)
            {
                top += Sheets[ActiveSheetIndex].GetRowHeight(r);
            }
            for (int c = 0; c < column; c++)
            {
                left += Sheets[ActiveSheetIndex].GetColumnWidth(c);
            }
            // This must come after every host read above, because HideInkNotation sets inkHost to
            // null.
            HideInkNotation();

            FarPoint.Win.Spread.DrawingSpace.PSShape exitShape = null;
            // Tries inkShape1, inkShape2 and so on until GetShape returns null, so an existing
            // shape name is never reused. If inkShape1 and inkShape2 exist, the loop ends on
            // inkShape3.
            do
            {
                shapeName = "inkShape" + (suffix++).ToString();
                exitShape = sheetView.GetShape(shapeName);
            }
            while (exitShape != null);

            shape.Name = shapeName;
            // A transparent background, an empty border and a zero outline leave only the ink
            // picture visible.
            shape.BackColor = Color.Transparent;
            shape.Picture = img;
            shape.Border = new EmptyBorder();
            shape.ShapeOutlineThickness = 0;
            // Shifts the viewport-relative ink rectangle into sheet coordinates. For example (10,
            // 5) with left 150 and top 60 becomes (160, 65).
            rect.Offset(left, top);
            shape.SetBounds(rect);
            sheetView.AddShape(shape);

            Invalidate();
		}

		/// <summary>
		/// Builds the ink viewport's rectangle from the layout argument and passes it to the host's
		/// set-rectangle method, so the overlay follows that pane. It needs a live inkHost.
		/// </summary>
		internal void PaintInkNotation(global::GridLayout nr)
		{
			int left = nr.GetRowStart(this.GetInkViewportColumn());
			int topRow = nr.GetColumnStart(this.GetInkViewportRow());
			int width = nr.GetRowSize(this.GetInkViewportColumn());
			int height = nr.GetColumnSize(this.GetInkViewportRow());
			Rectangle rect = new Rectangle(left, topRow, width, height);
			object[] paras = new object[] { rect };
			inkHost.InvokeMethodWithArguments(inkHost.SetNotationRectangleMethod, paras);
		}

		/// <summary>
		/// Creates the host if needed and starts a notation with the pen color, the pen size and
		/// the exit and save handlers. It then adds the host's control to spreadControl, marks ink
		/// as active and rebuilds the layouts.
		/// </summary>
		internal bool ShowInkNotation(int left, int topRow, Color penColor, int penSize)
		{
			if (inkHost == null)
				inkHost = new SpreadView.ContextMenuState();
			object[] paras = new object[] { spreadControl, left, topRow, penColor, penSize, new EventHandler(OnInkNotationExit), new EventHandler(OnInkNotationSave) };
			// A host with no start method handle is dropped and false is returned, leaving
			// inkActive and the control collection unchanged.
			if (inkHost.StartNotationMethod == null)
			{
				inkHost = null;
				return false;
			}
			inkHost.InvokeMethodWithArguments(inkHost.StartNotationMethod, paras);
			spreadControl.Controls.Add((System.Windows.Forms.Control)inkHost.InvokeMethod(inkHost.GetControlMethod));
			inkActive = true;
			// The layouts are reset after inkActive is set, so layout code that reads inkActive
			// sees the overlay as active.
			ResetAllLayouts(false);
			return true;
		}

		/// <summary>
		/// Stops the notation, removes the host's control, repaints and drops the host. inkHost
		/// must be non-null on entry; ShowInkNotation is needed again before any other ink call.
		/// </summary>
		internal void HideInkNotation()
		{
			inkHost.InvokeMethod(inkHost.StopNotationMethod);
			spreadControl.Controls.Remove((System.Windows.Forms.Control)inkHost.InvokeMethod(inkHost.GetControlMethod));
			Invalidate();
			inkActive = false;
			inkHost = null;
		}

		/// <summary>
		/// Uses the host's column pane index, or the active column viewport when the host reports
		/// -1.
		/// </summary>
		internal int GetInkViewportColumn()
		{
			int col = (int)inkHost.InvokeMethod(inkHost.GetColumnPaneIndexMethod);
			if (col == -1)
			{
				return GetActiveColumnViewportIndex();
			}
			return col;
		}

		/// <summary>
		/// Uses the host's row pane index, or the active row viewport when the host reports -1.
		/// </summary>
		internal int GetInkViewportRow()
		{
			int row = (int)inkHost.InvokeMethod(inkHost.GetRowPaneIndexMethod);
			if (row == -1)
			{
				return GetActiveRowViewportIndex();
			}
			return row;
		}

		/// <summary>
		/// Casts the host's result to Rectangle; it needs a live inkHost.
		/// </summary>
		internal Rectangle GetInkBounds()
		{
			return (Rectangle)inkHost.InvokeMethod(inkHost.GetInkRectangleMethod);
		}

		/// <summary>
		/// Casts the host's result to Image; it needs a live inkHost.
		/// </summary>
		internal Image GetInkPicture()
		{
			return (Image)inkHost.InvokeMethod(inkHost.GetInkImageMethod);
		}

		/// <summary>
		/// Asks the host to invalidate its own control.
		/// </summary>
		internal void RefreshInkHost()
		{
			inkHost.InvokeMethod(inkHost.InvalidateMethod);
		}

		/// <summary>
		/// Performs a Goal Seek on the values.
		/// </summary>
		public bool GoalSeek(int variableSheet, int variableRow, int variableColumn, int formulaSheet, int formulaRow, int formulaColumn, double desiredResult)
		{
			// Both sheets must use DefaultSheetDataModel, or the method returns false without
			// seeking. The variable sheet's model runs the seek and is given the formula sheet's
			// model and cell.
			Model.DefaultSheetDataModel variableSheetModel = Sheets[variableSheet].DataModel as Model.DefaultSheetDataModel;
			Model.DefaultSheetDataModel formulaSheetModel = Sheets[formulaSheet].DataModel as Model.DefaultSheetDataModel;
			if (variableSheetModel == null || formulaSheetModel == null)
				return false;
			return variableSheetModel.GoalSeek(variableRow, variableColumn, formulaSheetModel, formulaRow, formulaColumn, desiredResult);
		}

		#region Properties

		/// <summary>
		/// Gets or sets whether performing Undo operations is allowed.
		/// True allows undo operation. False does not.
		/// </summary>
		public bool AllowUndo
		{
			// The value is stored in IsHeaderHidden, so setting either one changes the other.
			get { return IsHeaderHidden; }
			set { IsHeaderHidden = value; }
		}

		/// <summary>
		/// Gets or sets the undo manager.
		/// </summary>
		/// <value>The undo manager.</value>
		public FarPoint.Win.Spread.UndoRedo.UndoManager UndoManager
		{
            // A child view passes both get and set to its parent, so every view in the chain
            // shares one manager. A top view creates its manager with -1 the first time it is
            // read.
            get
            {
                if (parentView != null)
                {
                    return parentView.UndoManager;
                }
                if (undoManager == null)
                {
                    undoManager = new FarPoint.Win.Spread.UndoRedo.UndoManager(this, -1);
                }
                return undoManager;
            }
            set
            {
                if (parentView != null)
                {
                    parentView.UndoManager = value;
                    return;
                }
				// Assigning null puts in a fresh manager, so the getter never returns null.
				if (value == null)
				{
					undoManager = new FarPoint.Win.Spread.UndoRedo.UndoManager(this, -1);
				}
				else
				{
					undoManager = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether moving the sheet is allowed. True if moving the sheet is enabled, otherwise False.
		/// </summary>
		public bool AllowSheetMove
		{
			// The value is stored in IsRecalculating, so setting either one changes the other.
			get { return IsRecalculating; }
			set { IsRecalculating = value; }
		}

		#endregion

		/// <summary>
		/// Refreshes the note renderer only when the sheet is the current one and the renderer is
		/// open at the given index.
		/// </summary>
		internal void RefreshSheetEditor(SheetView sheetView, int index)
		{
			if (sheetView == GetSheetView() && ActiveNoteRenderer != null && ActiveNoteRenderer.Index == index && ActiveNoteRenderer.IsOpen)
			{
				ActiveNoteRenderer.Refresh();
			}
		}

		[FpDescription("RalraNo.AllowEditorReservedLocations")]
		public bool AllowEditorReservedLocations
		{
			// The value is stored in autoScrollEnabled.
			get { return autoScrollEnabled; }
			set { autoScrollEnabled = value; }
		}

		/// <summary>
		/// Fills the preview row background, draws grid lines and the border, then for a data row
		/// draws the text supplied through the PreviewRowFetch event. An empty or zero-sized
		/// rectangle returns at once.
		/// </summary>
		private void PaintPreviewRow(System.Drawing.Graphics g, SheetView sheetView, Rectangle fromRect, int row, int columnViewportIndex,
			bool rowHeader, bool printing, bool isPreView)
		{
			if (fromRect.Width < 1 || fromRect.Height < 1)
				return;

			GridLine gridX = sheetView.HorizontalGridLine;
			GridLine gridY = sheetView.VerticalGridLine;

			bool isRightToLeft = IsRightToLeft();

			int PreViewColumnIndex = sheetView.PreviewRowInfo.ColumnIndex;

			// Calc style for background
			StyleInfo info = new StyleInfo();
			System.Drawing.Color backColor;
			IBorder border;
			// Gray output applies only when printing with PrintInfo.ShowColor turned off.
			bool grayscale = printing && !sheetView.PrintInfo.ShowColor;
            // The sheet's position in its own collection, used to index the layout cache's print
            // arrays below.
            int index = sheetView.RalraNo.Sheets.IndexOf(sheetView);
			// A row header takes the composite row header style at (-1, -1, -1); a data row takes
			// its color and border from PreviewRowInfo.
			if (rowHeader)
			{
				sheetView.RowHeaderStyleModel.GetCompositeInfo(-1, -1, -1, info);
				backColor = info.BackColor;
				border = info.Border;
			}
			else
			{
				backColor = sheetView.PreviewRowInfo.BackColor;
				border = sheetView.PreviewRowInfo.Border;
			}

			// An empty color falls back to white, so the background fill always paints.
			if (backColor == System.Drawing.Color.Empty)
			{
				backColor = System.Drawing.Color.White;
			}
			backColor = (grayscale) ? ElementWindowless.ToGrayscale(backColor) : backColor;

			// Fill background
			using (var brush = new SolidBrush(backColor))
			{
				g.FillRectangle(brush, fromRect);
			}
			// Paint Grid Lines
			if (rowHeader)
			{
				// A row header with an enhanced renderer draws its own grid lines, with
				// RightToLeft copied from the view; any other header uses the bevel drawing.
				var _RowHeaderRenderer = info.Renderer as EnhancedRowHeaderRenderer;
				if (_RowHeaderRenderer != null)
				{
					var appearance = new Appearance();
					info.GetAppearance(appearance);
					if (isRightToLeft)
					{
						appearance.RightToLeft = true;
					}
					else
					{
						appearance.RightToLeft = false;
					}
					_RowHeaderRenderer.PaintCellGridLine(g, fromRect.X, fromRect.Y, fromRect.Width, fromRect.Height, appearance);
				}
				else
				{
					DrawGridLineBevel(g,fromRect.X,fromRect.Y,fromRect.Width,fromRect.Height,gridX,gridY,backColor,isRightToLeft,grayscale);
				}
			}
			else
			{
				// Grid lines in the preview area depend on PrintInfo.ShowGrid, on screen as well
				// as when printing.
				if (sheetView.PrintInfo.ShowGrid)
				{
					DrawGridLineBevel(g,fromRect.X,fromRect.Y,fromRect.Width,fromRect.Height,gridX,gridY,backColor,isRightToLeft,grayscale);
				}
			}
			// Paint Border
			// outer x, y position
			int x = 0;
			int y = 0;

			// outer width, height
			int width = 0;
			int height = 0;

			// With a border, the method works out grid line sizes, collapsed insets, outer border
			// sizes and the inner cell bounds. It fills each side strip with the background before
			// painting the border over it.
			if (border != null)
			{
				int gridTop = 0;
				int gridLeft = 0;
				int gridRight = 0;
				int gridBottom = 0;
				GetGridLineSizes(sheetView, gridY, gridX, out gridTop, out gridLeft, out gridRight, out gridBottom);

				// inner left, right, top insets
				int il = 0;
				int ir = 0;
				int it = 0;
				GetCollapsedBorderSizes(gridLeft, gridRight, gridBottom, out il, out ir, out it);

				// outer left, top, right, bottom sizes
				int outLeft = 0;
				int outTop = 0;
				int outRight = 0;
				int outBottom = 0;
				GetBorderSizes(sheetView, info.Border, gridY, gridX, out outTop, out outLeft, out outRight, out outBottom);

				int cellLeft = fromRect.X;
				int cellTop = fromRect.Y;
				int cellWidth = fromRect.Width;
				int cellHeight = fromRect.Height;
				Rectangle cellBounds = GetCellBounds(sheetView, info.Border, gridY, gridX, cellLeft, cellTop, cellWidth, cellHeight);
				x = cellBounds.X;
				y = cellBounds.Y;
				width = cellBounds.Width;
				height = cellBounds.Height;

				// A side is filled only if its thickness is positive and its strip has positive
				// length. For example cellHeight 20 with it 1 gives a left strip 21 high.
				bool drawLeft = (outLeft > 0) && (cellHeight + it > 0);
				bool drawTop = (outTop > 0) && (cellWidth + il + ir > 0);
				bool drawRight = (outRight > 0) && (cellHeight + it > 0);
				bool drawBottom = (outBottom > 0) && (cellWidth + il + ir > 0);

				if (!backColor.IsEmpty && (drawLeft || drawTop || drawRight || drawBottom))
				{
					SolidBrush brush = new SolidBrush(backColor);
					if (drawLeft)
					{
						g.FillRectangle(brush, cellLeft - il, cellTop - it, outLeft, cellHeight + it);
					}
					if (drawTop)
					{
						g.FillRectangle(brush, cellLeft - il, cellTop - it, cellWidth + il + ir, outTop);
					}
					if (drawRight)
					{
						// The right strip starts outRight before the right edge: cellLeft 100,
						// width 80, ir 1 and outRight 2 give x = 179.
						g.FillRectangle(brush, cellLeft + cellWidth + ir - outRight, cellTop - it, outRight, cellHeight + it);
					}
					if (drawBottom)
					{
						g.FillRectangle(brush, cellLeft - il, cellTop + cellHeight - outBottom, cellWidth + il + ir, outBottom);
					}
					brush.Dispose();
				}

				// The border is moved left by the scaled width of the scrolled columns, so it
				// scrolls with the pane.
				int hOffset = (int)(GetScrolledColumnsWidth(sheetView, GetViewportLeftColumn(columnViewportIndex)) * sheetView.ScaleDimensionX);

                PaintBorder(g, cellLeft - il - hOffset, cellTop - it, cellWidth + il + ir, cellHeight + it, border, isRightToLeft, grayscale, printing);
			}

			// A row header shows only background, grid lines and border, never text.
			if (rowHeader)
				return;

            if (printing)
			{
				// When printing, the text is skipped if this page's row count is greater than both
				// cached per-sheet values, m_per_page and m_collated_copies.
				int rowCount3 = sheetView.PrintInfo.Reference[sheetView.PrintInfo.CurrentSeq].RowCount;
				if (rowCount3 > spreadControl.LayoutCache.m_per_page[index] && rowCount3 > spreadControl.LayoutCache.m_collated_copies[index])
					return;
            }

			// A column viewport index of -1, or one equal to the row header pane's RowCount, gets
			// no preview text.
			if (IsHeaderRowIndex(columnViewportIndex))
				return;

			// Draw Preview Row Contents
			object obj = null;
			// The value is read only when the preview column is inside ColumnCount; the cell type
			// is read either way.
			if (sheetView.PreviewRowInfo.ColumnIndex < sheetView.ColumnCount)
				obj = sheetView.GetValue(row, PreViewColumnIndex);
			string text = String.Empty;
			ICellType cellType = sheetView.GetCellType(row, PreViewColumnIndex);
			// Edit-based and IFormatter2 cell types format even a null value. Otherwise a null
			// value leaves the text empty, and that text is offered to PreviewRowFetch handlers.
			if (obj != null || cellType is EditBaseCellType || cellType is IFormatter2)
			{
				if (cellType != null)
				{
					text = cellType.Format(obj);
				}
				else if (obj != null)
				{
					text = obj.ToString();
				}
			}
			PreviewRowFetchEventArgs e = new PreviewRowFetchEventArgs(this, row, text);
            Owner.RaisePreviewRowFetch(e);
			// Handlers supply PreviewRowContent; if they leave it null or empty, nothing is drawn.
			if (String.IsNullOrEmpty(e.PreviewRowContent))
				return;
			Font font = (sheetView.PreviewRowInfo.Font != null) ? sheetView.PreviewRowInfo.Font : Owner.Font;
			// scale is the sheet scale, or the print scale when printing. scale2 is the owner
			// scale on screen, DpiX/96 in print preview and 1 for real printing. Example: print
			// scale 1.5 previewed at 96 DPI scales the font by 1.5, while at 144 DPI the two match
			// and no scaled font is made.
			float scale = printing ? sheetView.PrintInfo._dimensionScale : sheetView.ScaleDimensionX;
			float scale2 = printing ? (isPreView ? g.DpiX / 96 : 1) : OwnerScaleDimension;
			if (scale != scale2)
			{
				font = global::FontScaler.Scale(font, scale / scale2);
			}

            // With a border the text goes in the inner cell bounds, otherwise in the whole
            // rectangle, and the preview padding is then applied at the current scale.
            Rectangle rectangle = Rectangle.Empty;
			if (border != null)
			{
				rectangle = new Rectangle(x, y, width, height);
			}
			else
			{
				rectangle = fromRect;
			}
			rectangle = BaseCellType.ApplyCellPadding(sheetView.PreviewRowInfo.Padding, rectangle, scale);
			if (rectangle != Rectangle.Empty)
			{
				// On screen the text moves left by the scaled scrolled width, as the border does;
				// right-to-left layout reverses the sign, and printing uses no offset.
				int offset = 0;
				if (!rowHeader && !printing)
				{
					offset = (int)(GetScrolledColumnsWidth(sheetView, GetViewportLeftColumn(columnViewportIndex)) * scale);
				}
				if (isRightToLeft)
				{
					offset = -offset;
				}
				System.Drawing.Color foreColor = sheetView.PreviewRowInfo.ForeColor;
				foreColor = (grayscale) ? ElementWindowless.ToGrayscale(foreColor) : foreColor;
                FarPoint.Win.Text.DrawTextArgs args = new FarPoint.Win.Text.DrawTextArgs(g, e.PreviewRowContent, font, foreColor, new Rectangle(rectangle.X - offset, rectangle.Y, rectangle.Width, rectangle.Height)) { HorizontalAlignment = sheetView.PreviewRowInfo.HorizontalAlignment, VerticalAlignment = sheetView.PreviewRowInfo.VerticalAlignment, WordWrap = true, Multiline = true, DrawRectHeight = rectangle.Height, RightToLeft = isRightToLeft };
				FarPoint.Win.Text.TextHelper.Draw(args);
			}
			// Disposes the font only when it came from FontScaler.Scale, leaving the preview row
			// font and the owner font alone.
			if (scale != scale2)
			{
				font.Dispose();
			}
		}

		/// <summary>
		/// Returns a pane's column width. -1 means the leading frozen pane and paneCount the
		/// trailing frozen pane; any other index means the scrollable area. Hidden columns are
		/// skipped, and the result doubles when formulas are displayed.
		/// </summary>
		private int GetColumnOffsetWidth(SheetView aSheetView, int paneCount, int columnHeaderX)
		{
			int width = 0;
			int column_count = aSheetView.ColumnCount;
			int num_frozen_col = aSheetView.FrozenColumnCount;
		    if (columnHeaderX == -1)  {
		        if (num_frozen_col > 0) {
		            for (int i = 0; i < num_frozen_col; i++) {
		                // View positions are mapped to model columns before visibility and size
		                // are checked, so moved columns are measured correctly.
		                int model_index = aSheetView.GetModelColumnFromViewColumn(i);
		                if (aSheetView.GetColumnVisible(model_index)) {
	                        width += aSheetView.ColumnAxisModel.GetSize(model_index);
		                }
		            }
		        }
		    }
		    else if (columnHeaderX == paneCount)   {
		        if (aSheetView.FrozenTrailingColumnCount > 0) {
		            int k = 0;
		            int l = column_count - 1;
		            while (k < aSheetView.FrozenTrailingColumnCount) {
		                int model_index = aSheetView.GetModelColumnFromViewColumn(l);
		                if (aSheetView.GetColumnVisible(model_index)) {
	                        width += aSheetView.ColumnAxisModel.GetSize(model_index);
		                }
		                k++;
		                l--;
		            }
		        }
		    }
		    else   {
		        // On the last scrollable pane with trailing frozen columns not stuck to the edge,
		        // if the pane's last band is a trailing frozen column, the width is the pane's
		        // span, mirrored for right-to-left. It returns early, so it is never doubled for
		        // displayed formulas.
		        if (columnHeaderX == paneCount - 1 && aSheetView.FrozenTrailingColumnCount > 0 && !aSheetView.StickFrozenColumnsToEdge()) {
		            global::AxisBandList ranges = GetColumnPane(columnHeaderX, true);
		            global::AxisBandList rangesColumn = ranges;
                    if (ranges != null && rangesColumn.Count > 0 && rangesColumn[rangesColumn.Count - 1].Index >= aSheetView.ColumnCount - aSheetView.FrozenTrailingColumnCount) {
		                global::AxisBand range = rangesColumn[rangesColumn.Count - 1];
		                if (IsRightToLeft()) {
		                    width += rangesColumn[0].End - range.Start;
                        }
                        else
                        {
                            width += range.End - rangesColumn[0].Start;
                        }
		                return width;
		            }
		        }
		        // Total visible width minus leading and trailing frozen widths. For example 5
		        // columns 50 wide with one frozen on each side give 250 − 50 − 50 = 150, or 300
		        // with formulas displayed.
		        for (int i = 0; i < column_count; i++) {
		            int model_index = aSheetView.GetModelColumnFromViewColumn(i);
		            if (aSheetView.GetColumnVisible(model_index))  {
                        width += aSheetView.ColumnAxisModel.GetSize(model_index);
		            }
		        }
		        if (num_frozen_col > 0)  {
		            for (int i = 0; i < num_frozen_col; i++)    {
		                int model_index = aSheetView.GetModelColumnFromViewColumn(i);
		                if (aSheetView.GetColumnVisible(model_index)) {
                            width -= aSheetView.ColumnAxisModel.GetSize(model_index);
		                }
		            }
		        }
		        if (aSheetView.FrozenTrailingColumnCount > 0)  {
		            int k = 0;
		            int l = column_count - 1;

		            while (k < aSheetView.FrozenTrailingColumnCount) {
		                int model_index = aSheetView.GetModelColumnFromViewColumn(l);
		                if (aSheetView.GetColumnVisible(model_index)) {
                            width -=aSheetView.ColumnAxisModel.GetSize(model_index);
		                }
		                k++;
		                l--;
		            }
		        }
		    }
			if (aSheetView.Worksheet.View.DisplayFormulas)
			{
				width = width * 2;
			}
			return width;
		}

		/// <summary>
		/// Adds the widths of the columns before leftColumn and subtracts the frozen columns, which
		/// never scroll. Example: leftColumn 4, widths of 60 and 2 frozen give 240 − 120 = 120. The
		/// result is unscaled, so callers multiply by the scale.
		/// </summary>
		private int GetScrolledColumnsWidth(SheetView aSheetView, int leftColumn)
		{
			int width = 0;
			for (int i = 0; i < leftColumn; i++)
			{
				width += aSheetView.GetColumnWidth(i);
			}

			int num_frozen_col = aSheetView.FrozenColumnCount;
			if (num_frozen_col > 0)
			{
				for (int i = 0; i < num_frozen_col; i++)
				{
					width -= aSheetView.GetColumnWidth(i);
				}
			}
			return width;
		}

		/// <summary>
		/// True for -1 or for an index equal to the row header pane's RowCount.
		/// </summary>
		private bool IsHeaderRowIndex(int columnHeaderX)
		{
			return (columnHeaderX == -1) || (columnHeaderX == GetRowHeaderPane(true).RowCount);
		}

		/// <summary>
		/// True for -1 or for an index equal to the row header pane's ColumnCount.
		/// </summary>
		private bool IsFooterRowIndex(int rowHeaderY)
		{
			return (rowHeaderY == -1) || (rowHeaderY == GetRowHeaderPane(true).ColumnCount);
		}

		internal bool IsRowGrouped(SheetView sheetView,int row)
		{
			// A row counts as grouped only if the data model implements IGroupSupport and reports
			// that row as a group.
			Model.IGroupSupport groupSupport = sheetView.DataModel as Model.IGroupSupport;
			return (groupSupport != null && groupSupport.IsGroup(row));
		}

		private int[] GetNoteIndicatorOffsets(global::SheetSegment range_row, global::AxisBand range_col, global::CellSpan range_record, NoteIndicatorPosition pos, int cellWidth, int cellHeight)
		{
			// Passes -2 for both viewports with clipping off, which fails the > -2 test, so no
			// clipping takes place.
			return this.ComputeNoteIndicatorOffsets(range_row, range_col, range_record, pos, cellWidth, cellHeight, false, -2, -2);
		}

		private int[] ComputeNoteIndicatorOffsets(global::SheetSegment range_row, global::AxisBand range_col, global::CellSpan range_record, NoteIndicatorPosition pos, int cellWidth, int cellHeight, bool fToClip, int viewRow, int viewCol)
		{
			bool isRightToLeft = this.IsRightToLeft();
            return this.ComputeNoteOffsetsInternal(isRightToLeft, range_row, range_col, range_record, pos, cellWidth, cellHeight, fToClip, viewRow, viewCol);
        }

        /// <summary>
        /// Returns the indicator's [x, y] offset from the top-right spot. The size comes from the
        /// span record when its Kind is 0, otherwise from the row segment and column band. Example:
        /// an 80×20 cell, a 6×6 indicator and BottomLeft in left-to-right layout give [-74, 14];
        /// right-to-left gives [74, 14].
        /// </summary>
        private int[] ComputeNoteOffsetsInternal(bool isRightToLeft,
            global::SheetSegment range_row, global::AxisBand range_col, global::CellSpan range_record, NoteIndicatorPosition pos, int cellWidth, int cellHeight,
            bool fToClip, int viewRow, int viewCol)
        {
			bool fFixedSpanOnly = range_record != null && range_record.Kind == 0;

			int cellLeft = fFixedSpanOnly ? range_record.X : range_col.Start;
			int cellTop = fFixedSpanOnly ? range_record.Y : range_row.Origin;
			int cellX = fFixedSpanOnly ? range_record.Width : range_col.Size;
			int cellY = fFixedSpanOnly ? range_record.Height : range_row.Size;
			Rectangle rcViewPort = new Rectangle();
			// Only while animating with fToClip set and both viewport indices above -2 is the cell
			// cut to its viewport, so the offsets fit the visible part.
			if (IsAnimating && fToClip && viewRow > -2 && viewCol > -2)
			{
				rcViewPort.X = GetViewportX(viewCol);
                rcViewPort.Width = GetViewportWidth(viewCol, true);
                rcViewPort.Y = GetViewportY(viewRow);
                rcViewPort.Height = GetViewportHeight(viewRow, true);
				Rectangle clipRect = new Rectangle(cellLeft, cellTop, cellX, cellY);
				clipRect.Intersect(rcViewPort);
				cellLeft = clipRect.X;
				cellTop = clipRect.Y;
				cellX = clipRect.Width;
				cellY = clipRect.Height;
			}
			int[] point = new int[2];
			switch (pos)
			{
				case NoteIndicatorPosition.TopLeft:
					if (isRightToLeft)
                    {
                        point[0] = cellX - cellWidth;
                    }
                    else
                    {
                        point[0] = -cellX + cellWidth;
                    }
					point[1] = 0;
					break;
				case NoteIndicatorPosition.BottomLeft:
					if (isRightToLeft)
                    {
                        point[0] = cellX - cellWidth;
                    }
                    else
                    {
                        point[0] = -cellX + cellWidth;
                    }
                    point[1] = cellY - cellHeight;
					break;
				case NoteIndicatorPosition.BottomRight:
					point[0] = 0;
					point[1] = cellY - cellHeight;
					break;
				default:	// TopRight
					point[0] = 0;
					point[1] = 0;
					break;
			}
			return point;
		}

		/// <summary>
		/// Gets or sets the auto IME mode.
		/// </summary>
		/// <value>The auto IME mode.</value>
		public bool AutoImeMode
		{
			get
			{
				return applyImeSettings;
			}
			// The new value is applied at once only after the control handle exists: first the IME
			// mode, then the input scope.
			set
			{
				applyImeSettings = value;

				if(spreadControl.IsHandleCreated)
				{
					SetAutoImeMode();
					ApplyImeMode();
				}
			}
		}

		/// <summary>
		/// Default and Search scopes pass through. On or Hiragana mode keeps NumberFullWidth and
		/// turns other scopes into Default. Off or Disable turns the listed East Asian scopes into
		/// AlphanumericHalfWidth. Katakana, Alpha-full and Hangul modes give Default, and other
		/// modes keep the scope.
		/// </summary>
		private InputScopeNameValue MapImeModeToInputScope(System.Windows.Forms.ImeMode imeMode, InputScopeNameValue inputScope)
		{
			if (inputScope == InputScopeNameValue.Default)
				return inputScope;

			InputScopeNameValue result = inputScope;
			if (inputScope != InputScopeNameValue.Search)
			{
				switch (imeMode)
				{
					case System.Windows.Forms.ImeMode.On:
					case System.Windows.Forms.ImeMode.Hiragana:
						if (inputScope == InputScopeNameValue.NumberFullWidth)
							result = InputScopeNameValue.NumberFullWidth;
						else
							result = InputScopeNameValue.Default;
						break;
					case System.Windows.Forms.ImeMode.Off:
					case System.Windows.Forms.ImeMode.Disable:
						if (inputScope == InputScopeNameValue.NumberFullWidth
							|| inputScope == InputScopeNameValue.Hiragana
							|| inputScope == InputScopeNameValue.KatakanaFullWidth
							|| inputScope == InputScopeNameValue.KatakanaHalfWidth
							|| inputScope == InputScopeNameValue.AlphanumericFullWidth
							|| inputScope == InputScopeNameValue.HangulFullWidth
							|| inputScope == InputScopeNameValue.HangulHalfWidth
							|| inputScope == InputScopeNameValue.Hanja)
							result = InputScopeNameValue.AlphanumericHalfWidth;
						else
							result = inputScope;
						break;
					case System.Windows.Forms.ImeMode.Katakana:
					case System.Windows.Forms.ImeMode.KatakanaHalf:
					case System.Windows.Forms.ImeMode.AlphaFull:
					case System.Windows.Forms.ImeMode.HangulFull:
					case System.Windows.Forms.ImeMode.Hangul:
						result = InputScopeNameValue.Default;
						break;
					default:
						break;
				}
			}
			return result;
		}

		/// <summary>
		/// Sets an IME mode through imeMode for a scope and returns the scope to hand to the
		/// system. Script scopes such as kana, Hangul and Hanja are reset to Default so the IME
		/// mode drives input, while URL, number and similar scopes are kept with Alpha. Unlisted
		/// scopes give Inherit.
		/// </summary>
		private InputScopeNameValue MapInputScopeToImeMode(InputScopeNameValue inputScope, ref System.Windows.Forms.ImeMode imeMode)
		{
			switch (inputScope)
			{
				case InputScopeNameValue.Url:
				case InputScopeNameValue.EmailSmtpAddress:
				case InputScopeNameValue.Number:
				case InputScopeNameValue.TelephoneNumber:
				case InputScopeNameValue.AlphanumericHalfWidth:
					imeMode= System.Windows.Forms.ImeMode.Alpha;
					break;
				case InputScopeNameValue.Hiragana:
					imeMode = System.Windows.Forms.ImeMode.Hiragana;
					inputScope = InputScopeNameValue.Default;
					break;
				case InputScopeNameValue.NumberFullWidth:
					imeMode= System.Windows.Forms.ImeMode.Hiragana;
					break;
				case InputScopeNameValue.KatakanaFullWidth:
					imeMode = System.Windows.Forms.ImeMode.Katakana;
					inputScope = InputScopeNameValue.Default;
					break;
				case InputScopeNameValue.KatakanaHalfWidth:
					imeMode = System.Windows.Forms.ImeMode.KatakanaHalf;
					inputScope = InputScopeNameValue.Default;
					break;
				case InputScopeNameValue.AlphanumericFullWidth:
					imeMode = System.Windows.Forms.ImeMode.AlphaFull;
					inputScope = InputScopeNameValue.Default;
					break;
				case InputScopeNameValue.Hanja:
				case InputScopeNameValue.HangulHalfWidth:
					imeMode = System.Windows.Forms.ImeMode.Hangul;
					inputScope = InputScopeNameValue.Default;
					break;
				case InputScopeNameValue.HangulFullWidth:
					imeMode = System.Windows.Forms.ImeMode.HangulFull;
					inputScope = InputScopeNameValue.Default;
					break;
				default:
					imeMode = System.Windows.Forms.ImeMode.Inherit;
					break;
			}
			return inputScope;
		}

		/// <summary>
		/// Applies the input scope and IME mode of the active cell.
		/// </summary>
		internal void ApplyImeMode()
		{
			// Does nothing without a control or handle, or while spreadControl.IsInitialized2 is
			// true.
			if (spreadControl == null || !spreadControl.IsHandleCreated || spreadControl.IsInitialized2)
				return;

			// Example: a cell scope of KatakanaFullWidth sets the window's scope to Default and
			// applies Katakana mode.
			InputScopeNameValue inputScope = GetActiveInputScope();
			InputScopeNameValue currentInputScope = inputScope;
			System.Windows.Forms.ImeMode currentImeMode = System.Windows.Forms.ImeMode.Inherit;

			if (inputScope != InputScopeNameValue.Default)
			{
				inputScope = MapInputScopeToImeMode(inputScope, ref currentImeMode);
			}
			global::NativeMethods.SetInputScope(spreadControl.Handle, inputScope);

			// The branch uses the cell's original scope. A Default scope applies the control's
			// effective mode only when auto IME is on and that mode is not NoControl; any other
			// scope applies its mapped mode unless that is Inherit.
			if (currentInputScope == InputScopeNameValue.Default)
			{
				if (applyImeSettings && spreadControl.GetEffectiveImeMode() != System.Windows.Forms.ImeMode.NoControl)
				{
					spreadControl.ApplyImeMode(spreadControl.GetEffectiveImeMode());
				}
			}
			else
			{
				if (currentImeMode != System.Windows.Forms.ImeMode.Inherit)
				{
					spreadControl.ApplyImeMode(currentImeMode);
				}
			}
		}

		/// <summary>
		/// Gets the input scope.
		/// </summary>
		private InputScopeNameValue GetActiveInputScope()
		{
			// Starts from the control's scope; a cell style scope other than 0xFFFF replaces it.
			InputScopeNameValue inputScope = spreadControl.InputScope;
			SheetView sheetView = GetActiveWorkbook().GetSheetView();
			if (sheetView != null)
			{
				global::CellStyleInfo style = sheetView.GetCellExtendData(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
				if (style != null && (int)style.InputScope != 0xFFFF)
					inputScope = style.InputScope;
			}
			return inputScope;
		}

		/// <summary>
		/// While the on-screen keyboard is up, that is when its bounds have a nonzero Y, scrolls
		/// the active row pane if the keyboard covers the active cell. Nothing happens when the
		/// active cell is in the first visible row or is not in the active panes.
		/// </summary>
		internal void AutoScrollToCursor()
		{
			Rectangle visibleClientRectangle = global::TabletInputPanel.GetKeyboardBounds();
			if (visibleClientRectangle.Y == 0)
				return;

			int rowPane = GetActiveRowPane();
			int columnPane = GetActiveColumnPane();

			SheetView sv = GetSheetView();
			if (sv != null)
			{
				global::SegmentList rows = GetRowPane(rowPane, true);
				global::AxisBandList columns = GetColumnPane(columnPane, true);
				global::SheetSegment activeRow = null;
				global::AxisBand activeColumn = null;
				global::SheetSegment firstRow = null;
				if (rows != null && rows.Count > 0)
				{
					for (int i = 0; i < rows.Count; i++)
					{
						if (rows[i].Index == sv.ActiveRowIndex)
						{
							activeRow = rows[i];
							break;
						}
					}
					firstRow = rows[0];
				}
				if (columns != null && columns.Count > 0)
				{
					for (int i = 0; i < columns.Count; i++)
					{
						if (columns[i].Index == sv.ActiveColumnIndex)
						{
							activeColumn = columns[i];
							break;
						}
					}
				}
				if (activeColumn != null && activeRow != null && !object.ReferenceEquals(activeRow, firstRow))
				{
					Rectangle cellBoxEditor = new Rectangle(activeColumn.Start, activeRow.Origin, activeColumn.Size, activeRow.Size);

					Rectangle rectEditor = spreadControl.RectangleToClient(visibleClientRectangle);
					if (rectEditor.IntersectsWith(cellBoxEditor))
					{
						// row_keyboard is half the distance from the first row's top down to the
						// keyboard. With the keyboard at y 400 and the first row at 0 it is 200.
						// An active row shorter than that becomes the top row; otherwise the first
						// later row within 200 pixels above the active row does.
						int row_keyboard = (rectEditor.Y - firstRow.Origin) / 2;
						if (row_keyboard > 0)
						{
							int rowindex = -1;
							if (row_keyboard < activeRow.Size)
							{
								rowindex = activeRow.Index;
							}
							else
							{
								for (int i = 1; i < rows.Count; i++)
								{
									// Example: rows 20 high and an active row at origin 300 stop
									// at the first row whose origin is above 100, which is the row
									// at origin 120.
									if (activeRow.Origin - rows[i].Origin < row_keyboard)
									{
										rowindex = rows[i].Index;
										break;
									}
								}
							}
							// Scrolls only when a row was found and it is not row 0.
							if (rowindex > 0)
							{
								// While touch mode or selection borders are on and no editor is
								// open, the borders are updated before and after the scroll, and
								// any open drop-down is closed first.
								if (this.IsTouchStatus || PaintSelectionBorder)
								{
									if (editorControl == null)
									{
										GetActiveWorkbook().UpdateSelectionBorders();
									}
								}

								if (spreadControl.toolStripDropDown != null)
								{
									spreadControl.toolStripDropDown.Close();
								}
								SetViewportCore(rowPane, rowindex, 0, true, true, false);

								if (this.IsTouchStatus || PaintSelectionBorder)
								{
									if (editorControl == null)
									{
										GetActiveWorkbook().UpdateSelectionBorders();
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads spreadControl.PaintSelectionBorder.
		/// </summary>
		private bool PaintSelectionBorder
		{
			get
			{
				return spreadControl.PaintSelectionBorder;
			}
		}

		/// <summary>
		/// Sets the IME mode and sentence mode from the active cell.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal virtual void SetAutoImeMode()
		{
			// A data validation IME mode other than NoControl wins over the cell format's mode. If
			// the format gives Inherit, the character set of a text or combo box cell type
			// decides. The Ascii default and other cell types stay Inherit.
			if (spreadControl.IsInitialized2 || !spreadControl.IsHandleCreated)
				return;

			SheetView sheetView = GetActiveWorkbook().GetSheetView();
			System.Windows.Forms.ImeMode? imeMode = null;
			System.Windows.Forms.ImeMode newImeMode = System.Windows.Forms.ImeMode.Inherit;

			ImeSentenceMode sentenceModeInFormat = ImeSentenceMode.None;
			ImeSentenceMode sentenceModeNeedChange = ImeSentenceMode.None;

			if (applyImeSettings && sheetView != null)
			{
				GrapeCity.Spreadsheet.StyleFormat cellFormat = sheetView.GetCellStyleFormat(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, true);

				// A sentence mode found in the cell format is kept and passed later to
				// ResolveImeSentenceMode.
				ImeSentenceMode sentenceMode = global::StyleBridge.GetImeSentenceMode(ref cellFormat);
				if (sentenceMode != ImeSentenceMode.None)
					sentenceModeInFormat = sentenceMode;

				System.Windows.Forms.ImeMode formatImeMode;
				DataValidationManager validationManager = sheetView.ValidationsInternal;
				if (validationManager != null && validationManager.Count > 0)
				{
					GrapeCity.Spreadsheet.DataValidation dv = ((GrapeCity.Spreadsheet.DataValidations)validationManager)[sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex];
					if (dv != null && dv.IMEMode != GrapeCity.Spreadsheet.ImeMode.NoControl)
						formatImeMode = (System.Windows.Forms.ImeMode)dv.IMEMode;
					else
						formatImeMode = global::StyleBridge.GetImeMode(ref cellFormat);
				}
				else
				{
					formatImeMode = global::StyleBridge.GetImeMode(ref cellFormat);
				}

				if (formatImeMode != System.Windows.Forms.ImeMode.Inherit)
				{
					newImeMode = formatImeMode;
				}
				else
				{
					CharacterSet characterSet = CharacterSet.Ascii;
					ICellType cellType = global::StyleBridge.GetCellType(ref cellFormat);
					if (cellType is TextCellType)
						characterSet = ((TextCellType)cellType).CharacterSet;
					else if (cellType is ComboBoxCellType)
						characterSet = ((ComboBoxCellType)cellType).CharacterSet;
					switch (characterSet)
					{
						case CharacterSet.Alpha:
							newImeMode = System.Windows.Forms.ImeMode.Off;
							break;
						case CharacterSet.AlphaNumeric:
							newImeMode = System.Windows.Forms.ImeMode.Off;
							break;
						case CharacterSet.Numeric:
							newImeMode = System.Windows.Forms.ImeMode.Off;
							break;
						case CharacterSet.Hiragana:
							newImeMode =System.Windows.Forms.ImeMode.Hiragana;
							break;
						case CharacterSet.Katakana:
							newImeMode = System.Windows.Forms.ImeMode.Katakana;
							break;
						case CharacterSet.KatakanaHalf:
							newImeMode = System.Windows.Forms.ImeMode.KatakanaHalf;
							break;
						case CharacterSet.KanjiOnlyIME:
							newImeMode = System.Windows.Forms.ImeMode.On;
							break;
						case CharacterSet.AllIME:
							newImeMode = System.Windows.Forms.ImeMode.On;
							break;
						default:
							break;
					}
				}
			}

			// Before Disable is applied, the current sentence mode is saved in LastSentenceMode
			// unless one is already saved.
			if (newImeMode == System.Windows.Forms.ImeMode.Disable && spreadControl.LastSentenceMode == ImeSentenceMode.None)
				spreadControl.LastSentenceMode = spreadControl.CurrentSentenceMode;

			// When the cell sets a mode, the control's own effective mode is stored once in
			// ImeModeOverride (unless the control uses NoControl). When the cell sets none, the
			// stored mode is restored and cleared; a NoControl control gets NoControl, and an
			// empty override applies nothing.
			if (newImeMode != System.Windows.Forms.ImeMode.Inherit)
			{
				if (spreadControl.ImeMode != System.Windows.Forms.ImeMode.NoControl && !spreadControl.ImeModeOverride.HasValue)
				{
					spreadControl.ImeModeOverride = spreadControl.GetEffectiveImeMode();
				}
				imeMode = newImeMode;
			}
			else
			{
				imeMode = spreadControl.ImeMode == System.Windows.Forms.ImeMode.NoControl ? System.Windows.Forms.ImeMode.NoControl : spreadControl.ImeModeOverride;
				spreadControl.ImeModeOverride = null;
			}
			if (imeMode.HasValue)
			{
				spreadControl.ApplyImeMode(imeMode.Value);
			}

			// When IME is not disabled, a focused control reads its current sentence mode from the
			// window if none is known, or if none is saved and the control's mode is Default or
			// None; the format's sentence mode is then resolved.
			if (spreadControl.GetEffectiveImeMode() != System.Windows.Forms.ImeMode.Disable)
			{
				if (spreadControl.Focused)
				{
					if (spreadControl.CurrentImeMode == ImeSentenceMode.None
						|| (spreadControl.LastSentenceMode == ImeSentenceMode.None && (spreadControl.ImeSentenceMode == ImeSentenceMode.Default || spreadControl.ImeSentenceMode == ImeSentenceMode.None))
					)
					{
						spreadControl.CurrentImeMode = spreadImeHelper.GetImeSentenceMode(spreadControl.Handle);
					}
				}

				ResolveImeSentenceMode(sentenceModeInFormat, ref sentenceModeNeedChange);
			}
		}

		private void InvalidateRowsContaining(int row)
		{
			// Works only when the span model has spans and no sheet is pending. Every span
			// covering the row has its row header cells invalidated; for example a span at row 4
			// with 3 rows covers row 5 and invalidates rows 4 to 6.
			if (this.spanModel2 != null && this.spanModel2.IsEmpty() == false && this.pendingSheet == null)
			{
				System.Collections.IEnumerator spans = this.spanModel2.GetEnumerator(-1, -1, 0, 0);
				spans.Reset();
				while (spans.MoveNext())
				{
					Model.CellRange sRange = (Model.CellRange)spans.Current;

					if (row >= sRange.Row && row < sRange.Row + sRange.RowCount)
					{
						this.InvalidateRowHeaderCells(sRange.Row, -1, sRange.RowCount, -1);
					}
				}
			}
		}
	}
}
