/*
 * Computes on-screen rectangles for the parts of a spread view from its viewport layout, finds
 * span entries across every pane pair, holds the renderer and scroll-bar settings, supplies
 * indicator images by id, and tears the view down. The geometry methods read positions from
 * GetViewportLayout(true), while the cell-rectangle methods prefer cached span info over plain row
 * and column segments. Images come from a per-id MultiScalingBitmapManager when one is registered,
 * otherwise from recolored indicator bitmaps or embedded PNG resources. Layout suspension is a
 * nesting counter pushed down to child views. Dispose frees per-view resources first and the
 * cursor and painter objects only when the instance counter reaches zero.
 */
namespace FarPoint.Win.Spread
{
	using FarPoint.Win.DPISupporting;
	using FarPoint.Win.Spread.CellType;
	using FarPoint.Win.Spread.Model;
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Runtime.Serialization;

	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
		/// <summary>
		/// Returns the next visible column after the given one, or ColumnCount when none follows.
		/// Example: with 5 columns, column 1 given and column 2 hidden, it steps to 2, skips it and
		/// returns 3. A column already at or past ColumnCount comes back unchanged, since neither
		/// the increment nor the loop runs.
		/// </summary>
		internal int NextVisibleColumn (int column)
		{
			SheetView sheetView = GetSheetView();
			int columnCount = sheetView.ColumnCount;
			// The increment is guarded so a column already at the end is not pushed further past
			// ColumnCount.
			if (column < columnCount)
			{
				column++;
			}
			while (column < columnCount && !sheetView.GetColumnVisible(column))
			{
				column++;
			}
			return column;
		}

		/// <summary>
		/// The row header rectangle takes its left edge and width from the layout's content area,
		/// and its top and height from the given row viewport's start and size.
		/// </summary>
		public Rectangle GetRowHeaderRectangle (int rowViewportIndex)
		{
			GridLayout2 spreadLayout = GetViewportLayout(true);
			return new Rectangle(spreadLayout.LeftEdge, spreadLayout.GetRowStart(rowViewportIndex), spreadLayout.ContentWidth, spreadLayout.GetRowSize(rowViewportIndex));
		}

		/// <summary>
		/// Mirror of GetRowHeaderRectangle: the column viewport gives x and width, and the layout's
		/// top edge and content height give y and height.
		/// </summary>
		public Rectangle GetColumnHeaderRectangle (int columnViewportIndex)
		{
			GridLayout2 spreadLayout = GetViewportLayout(true);
			return new Rectangle(spreadLayout.GetColumnStart(columnViewportIndex), spreadLayout.TopEdge, spreadLayout.GetColumnSize(columnViewportIndex), spreadLayout.ContentHeight);
		}

        /// <summary>
        /// With includeGrayArea true the rectangle starts at the column viewport's start. With it
        /// false the width and height helpers are asked to leave out the gray area, and under
        /// right-to-left layout x may also be moved right.
        /// </summary>
        public Rectangle GetViewportRectangle(int rowViewportIndex, int columnViewportIndex, bool includeGrayArea = true)
        {
            GridLayout2 spreadLayout = GetViewportLayout(true);
            int x, y, width, height;
            // The gray-area branch and the else branch compute the same x; only the right-to-left
            // case below changes it.
            if (!includeGrayArea)
            {
                x = spreadLayout.GetColumnStart(columnViewportIndex);
                if (IsRightToLeftLayout())
                {
                    SheetView sheet = GetSheetView();
                    SpreadViewportInfo viewportInfoCore = GetViewportInfo(sheet);
                    // Only a real column pane index is adjusted; -1 and indexes at or past
                    // ColumnPaneCount keep the layout start.
                    if (columnViewportIndex < viewportInfoCore.ColumnPaneCount && columnViewportIndex != -1)
                    {
                        ColumnSegmentList pane = GetColumnPane(columnViewportIndex, true);
                        ColumnSegment viewpanel = pane.GetLeftmost(true);
                        if (viewpanel != null)
                        {
                            // x is clamped to at least the leftmost segment's start. Example:
                            // column start 40 and leftmost segment start 55 give x = 55; if the
                            // segment starts at 30, x stays 40.
                            x = Math.Max(viewpanel.Start, spreadLayout.GetColumnStart(columnViewportIndex));
                        }
                    }
                }
            }
            else
            {
                x = spreadLayout.GetColumnStart(columnViewportIndex);
            }
            y = spreadLayout.GetRowStart(rowViewportIndex);
            width = GetViewportWidth(columnViewportIndex, includeGrayArea);
            height = GetViewportHeight(rowViewportIndex, includeGrayArea);
            return new Rectangle(x, y, width, height);
        }

		/// <summary>
		/// Like the splitter and box methods below, this reads an x/width or y/height pair from
		/// fixed layout properties and the other pair from per-viewport span or group accessors; no
		/// range check is made on the index.
		/// </summary>
		public Rectangle GetRowSplitBarRectangle (int rowViewportIndex)
		{
			GridLayout2 spreadLayout = GetViewportLayout(true);
			return new Rectangle(spreadLayout.ViewportX, spreadLayout.GetRowSpanStart(rowViewportIndex), spreadLayout.ViewportWidth, spreadLayout.GetRowSpanLength(rowViewportIndex));
		}

		public Rectangle GetColumnSplitBarRectangle (int columnViewportIndex)
		{
			GridLayout2 spreadLayout = GetViewportLayout(true);
			return new Rectangle(spreadLayout.GetColumnSpanStart(columnViewportIndex), spreadLayout.ViewportY, spreadLayout.GetColumnSpanLength(columnViewportIndex), spreadLayout.ViewportHeight);
		}

		public Rectangle GetRowSplitBoxRectangle (int rowViewportIndex)
		{
			GridLayout2 spreadLayout = GetViewportLayout(true);
			return new Rectangle(spreadLayout.RowHeaderX, spreadLayout.GetRowGroupStart(rowViewportIndex), spreadLayout.RowHeaderWidth, spreadLayout.GetRowGroupLength(rowViewportIndex));
		}

		public Rectangle GetColumnSplitBoxRectangle (int columnViewportIndex)
		{
			GridLayout2 spreadLayout = GetViewportLayout(true);
			return new Rectangle(spreadLayout.GetColumnGroupStart(columnViewportIndex), spreadLayout.RowHeaderY, spreadLayout.GetColumnGroupLength(columnViewportIndex), spreadLayout.RowHeaderHeight);
		}

		/// <summary>
		/// The width and height arguments come from GetColumnMinimum/GetColumnMaximum and the row
		/// header properties exactly as read, with no conversion.
		/// </summary>
		public Rectangle GetHorizontalScrollBarRectangle (int columnViewportIndex)
		{
			GridLayout2 spreadLayout = GetViewportLayout(true);
			return new Rectangle(spreadLayout.GetColumnMinimum(columnViewportIndex), spreadLayout.RowHeaderY, spreadLayout.GetColumnMaximum(columnViewportIndex), spreadLayout.RowHeaderHeight);
		}

		public Rectangle GetVerticalScrollBarRectangle (int rowViewportIndex)
		{
			GridLayout2 spreadLayout = GetViewportLayout(true);
			return new Rectangle(spreadLayout.RowHeaderX, spreadLayout.GetRowMinimum(rowViewportIndex), spreadLayout.RowHeaderWidth, spreadLayout.GetRowMaximum(rowViewportIndex));
		}

		/// <summary>
		/// The tab strip rectangle is the layout's body bounds, independent of any viewport index.
		/// </summary>
		public Rectangle GetTabStripRectangle ()
		{
			GridLayout2 spreadLayout = GetViewportLayout(true);
			return new Rectangle(spreadLayout.BodyX, spreadLayout.BodyY, spreadLayout.BodyWidth, spreadLayout.BodyHeight);
		}

		public Rectangle GetTabSplitBoxRectangle ()
		{
			GridLayout2 spreadLayout = GetViewportLayout(true);
			return new Rectangle(spreadLayout.FrozenX, spreadLayout.RowHeaderY, spreadLayout.FrozenWidth, spreadLayout.RowHeaderHeight);
		}

        /// <summary>
        /// Scans every row and column pane pair for a span segment containing the cell and returns
        /// the first whose Mode is 1, or null if none matches or there is no layout.
        /// </summary>
        public CellRange GetMergeCell(int row, int column)
        {
            GridLayout2 spreadLayout = GetViewportLayout(true);
            if (spreadLayout == null)
            {
                return null;
            }
            // Both loops run from -1 through the count inclusive, so RowCount + 2 row indexes are
            // visited. Example: RowCount 1 and ColumnCount 1 give the 3 x 3 = 9 pairs (-1..1,
            // -1..1), checked row-major.
            for (int i = -1; i <= spreadLayout.RowCount; i++)
            {
                for (int j = -1; j <= spreadLayout.ColumnCount; j++)
                {
                    CellSpanInfo viewCellInfo = GetSpanSegment(i, j, row, column);
                    if (viewCellInfo != null && viewCellInfo.Mode == 1)
                    {
                        // The CellRange arguments are taken from Level, Depth, ColumnCount and
                        // RowCount in that order; GetFloatCell and the list methods build their
                        // ranges the same way.
                        return new CellRange(viewCellInfo.Level, viewCellInfo.Depth, viewCellInfo.ColumnCount, viewCellInfo.RowCount);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same search as GetMergeCell but returns the first span segment whose Mode is 2.
        /// </summary>
        public CellRange GetFloatCell(int row, int column)
        {
            GridLayout2 spreadLayout = GetViewportLayout(true);
            if (spreadLayout == null)
            {
                return null;
            }
            for (int i = -1; i <= spreadLayout.RowCount; i++)
            {
                for (int j = -1; j <= spreadLayout.ColumnCount; j++)
                {
                    CellSpanInfo viewCellInfo = GetSpanSegment(i, j, row, column);
                    if (viewCellInfo != null && viewCellInfo.Mode == 2)
                    {
                        return new CellRange(viewCellInfo.Level, viewCellInfo.Depth, viewCellInfo.ColumnCount, viewCellInfo.RowCount);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gathers every span entry with Mode 2 from the span cache of every pane pair. It returns
        /// null when there is no layout, and an empty list when the layout exists but holds no such
        /// entry.
        /// </summary>
        public ArrayList GetFloatCells()
        {
            GridLayout2 spreadLayout = GetViewportLayout(true);
            if (spreadLayout == null)
            {
                return null;
            }
            ArrayList ranges = new ArrayList();
            for (int i = -1; i <= spreadLayout.RowCount; i++)
            {
                for (int j = -1; j <= spreadLayout.ColumnCount; j++)
                {
                    // The pane loops cover the same -1 through count range as GetMergeCell; a pane
                    // with no cache is skipped.
                    CellLayout viewPortInfo = GetSpanCache(i, j, true);
                    if (viewPortInfo != null)
                    {
                        for (int k = viewPortInfo.Count, count = 0; count < k; count++)
                        {
                            CellSpanInfo viewCellInfo = viewPortInfo[count];
                            if (viewCellInfo.Mode == 2)
                            {
                                CellRange cellRanges = new CellRange(viewCellInfo.Level, viewCellInfo.Depth, viewCellInfo.ColumnCount, viewCellInfo.RowCount);
                                // ArrayList.Contains compares with Equals, so a span that shows up
                                // in several panes is added once only when CellRange treats equal
                                // ranges as equal.
                                if (!ranges.Contains(cellRanges))
                                {
                                    ranges.Add(cellRanges);
                                }
                            }
                        }
                    }
                }
            }
            return ranges;
        }

        /// <summary>
        /// Same scan as GetFloatCells but keeps entries whose Mode is 1.
        /// </summary>
        public ArrayList GetMergeCells()
        {
            GridLayout2 spreadLayout = GetViewportLayout(true);
            if (spreadLayout == null)
            {
                return null;
            }
            ArrayList ranges = new ArrayList();
            for (int i = -1; i <= spreadLayout.RowCount; i++)
            {
                for (int j = -1; j <= spreadLayout.ColumnCount; j++)
                {
                    CellLayout viewPortInfo = GetSpanCache(i, j, true);
                    if (viewPortInfo != null)
                    {
                        for (int k = viewPortInfo.Count, count = 0; count < k; count++)
                        {
                            CellSpanInfo viewCellInfo = viewPortInfo[count];
                            if (viewCellInfo.Mode == 1)
                            {
                                CellRange cellRanges = new CellRange(viewCellInfo.Level, viewCellInfo.Depth, viewCellInfo.ColumnCount, viewCellInfo.RowCount);
                                if (!ranges.Contains(cellRanges))
                                {
                                    ranges.Add(cellRanges);
                                }
                            }
                        }
                    }
                }
            }
            return ranges;
        }

        /// <summary>
        /// The cached corner span for the pane pair wins. Otherwise the rectangle is built from the
        /// row and column segments, and Rectangle.Empty is returned when either segment is missing.
        /// </summary>
        private Rectangle GetCornerCellRectangle(int rowViewportIndex, int columnViewportIndex)
        {
            BandRange rowInfo4 = GetRowItems().GetSegment(rowViewportIndex);
            ColumnSegment columnInfo3 = GetColumnItems().GetSegment(columnViewportIndex);
            CellSpanInfo viewCellInfo11 = GetCachedCornerCells().GetSpan(rowViewportIndex, columnViewportIndex);
            if (viewCellInfo11 != null)
            {
                // The span's view coordinates are used directly: ViewColumn as x, ViewRow as y,
                // ViewColumnCount as width and ViewRowCount as height.
                return new Rectangle(viewCellInfo11.ViewColumn, viewCellInfo11.ViewRow, viewCellInfo11.ViewColumnCount, viewCellInfo11.ViewRowCount);
            }
            if (rowInfo4 != null && columnInfo3 != null)
            {
                // The row segment's Count serves as the height.
                return new Rectangle(columnInfo3.Start, rowInfo4.Start, columnInfo3.Width, rowInfo4.Count);
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Same precedence as the corner rectangle: span info for the cell first, then the header
        /// row segment with the column segment of the given viewport, else Rectangle.Empty.
        /// </summary>
        public Rectangle GetColumnHeaderCellRectangle(int columnViewportIndex, int row, int column)
        {
            BandRange rowInfo = GetRowPaneByIndex(row);
            ColumnSegment columnInfo = GetColumnPaneSegment(columnViewportIndex, column);
            CellSpanInfo viewCellInfo1 = GetColumnSpanSegmentForRow(columnViewportIndex, row, column);
            if (viewCellInfo1 != null)
            {
                return new Rectangle(viewCellInfo1.ViewColumn, viewCellInfo1.ViewRow, viewCellInfo1.ViewColumnCount, viewCellInfo1.ViewRowCount);
            }
            if (rowInfo != null && columnInfo != null)
            {
                return new Rectangle(columnInfo.Start, rowInfo.Start, columnInfo.Width, rowInfo.Count);
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Footer variant: the row comes from GetRowResizePaneByIndex and the span from
        /// GetColumnSpanSegment; the fall-back order is the same as for the header.
        /// </summary>
        public Rectangle GetColumnFooterCellRectangle(int columnViewportIndex, int row, int column)
        {
            BandRange rowInfo = GetRowResizePaneByIndex(row);
            ColumnSegment columnInfo = GetColumnPaneSegment(columnViewportIndex, column);
            CellSpanInfo viewCellInfo2 = GetColumnSpanSegment(columnViewportIndex, row, column);
            if (viewCellInfo2 != null)
            {
                return new Rectangle(viewCellInfo2.ViewColumn, viewCellInfo2.ViewRow, viewCellInfo2.ViewColumnCount, viewCellInfo2.ViewRowCount);
            }
            if (rowInfo != null && columnInfo != null)
            {
                return new Rectangle(columnInfo.Start, rowInfo.Start, columnInfo.Width, rowInfo.Count);
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Row header variant: the row viewport picks the row segment and the column index picks
        /// the column segment directly.
        /// </summary>
        public Rectangle GetRowHeaderCellRectangle(int rowViewportIndex, int row, int column)
        {
            BandRange rowInfo2 = GetRowPaneSegment(rowViewportIndex, row);
            ColumnSegment columnInfo2 = GetColumnPaneByIndex(column);
            CellSpanInfo viewCellInfo = GetRowSpanSegment(rowViewportIndex, row, column);
            if (viewCellInfo != null)
            {
                return new Rectangle(viewCellInfo.ViewColumn, viewCellInfo.ViewRow, viewCellInfo.ViewColumnCount, viewCellInfo.ViewRowCount);
            }
            if (rowInfo2 != null && columnInfo2 != null)
            {
                return new Rectangle(columnInfo2.Start, rowInfo2.Start, columnInfo2.Width, rowInfo2.Count);
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// An explicitly set renderer takes priority; while the field is null the active skin's
        /// renderer is used, so setting null goes back to the skin.
        /// </summary>
        public ISelectionRenderer SelectionRenderer
        {
            get
            {
                return this.selectionRenderer ?? this.spreadControl.ActiveSkin.SelectionRenderer;
            }
            set
            {
                this.selectionRenderer = value;
                // Repaints so the new renderer shows at once.
                Invalidate();
            }
        }

        /// <summary>
        /// Same fall-back rule as SelectionRenderer: own field first, then the active skin.
        /// </summary>
        public IInterfaceRenderer InterfaceRenderer
        {
            get
            {
                return this.interfaceRenderer ?? this.spreadControl.ActiveSkin.InterfaceRenderer;
            }
            set
            {
                this.interfaceRenderer = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The getter casts the stored renderer to INoteIndicatorRenderer2. The setter moves the
        /// PropertyChanged subscription to the new renderer, so a change raised by it repaints the
        /// view.
        /// </summary>
        public INoteIndicatorRenderer2 CellNoteIndicatorRenderer
        {
            get
            {
                return (INoteIndicatorRenderer2)(object)this.defaultNoteRenderer;
            }
            set
            {
                // The handler is detached from the current notification source before the field
                // changes; otherwise the old renderer would keep repainting this view.
                INotifyPropertyChanged notifyPropertyChanged = (object)NoteIndicatorRenderer as INotifyPropertyChanged;
                if (notifyPropertyChanged != null)
                {
                    notifyPropertyChanged.PropertyChanged -= new PropertyChangedEventHandler(this.OnNoteIndicatorPropertyChanged);
                }
                this.defaultNoteRenderer = value;
                // A null value is replaced by a fresh DefaultNoteIndicatorRenderer, so after any
                // set the field is not null.
                if (this.defaultNoteRenderer == null)
                {
                    this.defaultNoteRenderer = new DefaultNoteIndicatorRenderer();
                }
                notifyPropertyChanged = ((object)NoteIndicatorRenderer as INotifyPropertyChanged);
                if (notifyPropertyChanged != null)
                {
                    notifyPropertyChanged.PropertyChanged += new PropertyChangedEventHandler(this.OnNoteIndicatorPropertyChanged);
                }
                Invalidate();
            }
        }

        private void OnNoteIndicatorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// A child view whose renderer is still the same object as the default one inherits its
        /// parent's renderer. A view with its own renderer, or with no parent, uses its own. The
        /// active skin fills in when the result is null.
        /// </summary>
        public IFocusIndicatorRenderer FocusRenderer
        {
            get
            {
                IFocusIndicatorRenderer focusIndicatorRenderer = null;
                // The test compares references, so a different instance of the default renderer
                // type still counts as the view's own.
                if (parentView2 == null || (object)this.focusIndicatorRenderer != (object)defaultFocusIndicatorRenderer)
                {
                    focusIndicatorRenderer = this.focusIndicatorRenderer;
                }
                else
                {
                    focusIndicatorRenderer = parentView2.FocusRenderer;
                }
                return focusIndicatorRenderer ?? this.spreadControl.ActiveSkin.FocusRenderer;
            }
            set
            {
                // The timer is stopped for an animated old renderer before the swap, then started
                // again only if the new one is animated too; a non-animated value leaves it
                // stopped.
                if (this.focusIndicatorRenderer is IAnimatedFocusIndicatorRenderer)
                {
                    StopPaintTimer();
                }

                this.focusIndicatorRenderer = value;

                if (value is IAnimatedFocusIndicatorRenderer)
                {
                    StartPaintTimer();
                }
                else
                {
                    StopPaintTimer();
                }

                Invalidate();
            }
        }

        /// <summary>
        /// -1 and positive values are accepted; 0 and anything below -1 are ignored silently, with
        /// no change and no exception.
        /// </summary>
        [DefaultValue(-1), Browsable(false)]
		public int HorizontalScrollBarHeight
		{
			get
			{
				return horizontalScrollBarHeightSetting;
			}
			set
			{
				if (-1 <= value && value != 0)
				{
					// The size check applies only while the control exists and is not yet
					// initialized. Example: a control 100 high rejects 150 with ArgumentException
					// but accepts 80; -1 never exceeds a non-negative height.
					if (this.spreadControl != null && !this.spreadControl.IsInitialized && value > this.spreadControl.Height)
					{
						throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.ScrollBarHeightTooLarge"), "HorizontalScrollBarHeight");
					}
					this.horizontalScrollBarHeightSetting = value;
					// The layout is rebuilt so the new height takes effect.
					ResetLayout();
				}
			}
		}

        /// <summary>
        /// Only positive values are stored; 0 or negative leaves the old step.
        /// </summary>
        [DefaultValue(1), Browsable(false)]
		public int HorizontalScrollBarSmallChange
		{
			get
			{
				return horizontalScrollSteps;
			}
			set
			{
				if (value > 0)
				{
					this.horizontalScrollSteps = value;
					// The scroll bars are refreshed only once a viewport layout exists; before
					// that the value is just stored for later use.
					if (viewportLayout != null)
					{
						RefreshHorizontalScrollBars();
					}
				}
			}
		}

        [DefaultValue(1), Browsable(false)]
		public int VerticalScrollBarSmallChange
		{
			get
			{
				return verticalScrollSteps;
			}
			set
			{
				if (value > 0)
				{
					this.verticalScrollSteps = value;
					if (viewportLayout != null)
					{
						RefreshVerticalScrollBars();
					}
				}
			}
		}

        /// <summary>
        /// Same rules as HorizontalScrollBarHeight, with the control's Width as the limit while it
        /// is not initialized.
        /// </summary>
        [DefaultValue(-1), Browsable(false)]
		public int VerticalScrollBarWidth
		{
			get
			{
				return verticalScrollBarWidthSetting;
			}
			set
			{
				if (-1 <= value && value != 0)
				{
					if (this.spreadControl != null && !this.spreadControl.IsInitialized && value > this.spreadControl.Width)
					{
						throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.ScrollBarWidthTooLarge"), "VerticalScrollBarWidth");
					}
					this.verticalScrollBarWidthSetting = value;
					ResetLayout();
				}
			}
		}

        [DefaultValue(true), Browsable(false)]
		public bool AllowUserZoom
		{
			get
			{
				return allowUserZoom;
			}
			set
			{
                allowUserZoom = value;
            }
		}

		/// <summary>
		/// True only when a sheet exists with at least one row and column, the active cell is
		/// inside it, user formulas are allowed, the cell's editor implements IEditFormula, and the
		/// cell already holds a non-empty formula.
		/// </summary>
		internal bool CanEditFormulaAtActiveCell ()
		{
			SheetView activeSheetView = this.GetSheetView();
			if (activeSheetView == null)
			{
				return false;
			}
			if (activeSheetView.RowCount == 0 || activeSheetView.ColumnCount == 0)
			{
				return false;
			}
			int activeRowIndex = activeSheetView.ActiveRowIndex;
			int activeColumnIndex = activeSheetView.ActiveColumnIndex;
			// Only the upper bounds are checked here; the active indexes are then used as view
			// indexes.
			if (activeRowIndex >= activeSheetView.RowCount || activeColumnIndex >= activeSheetView.ColumnCount)
			{
				return false;
			}
			// Style lookups use model coordinates, so the view row and column are mapped first
			// while GetFormula keeps the view indexes.
			int modelRowFromViewRow = activeSheetView.GetModelRowFromViewRow(activeRowIndex);
			int modelColumnFromViewColumn = activeSheetView.GetModelColumnFromViewColumn(activeColumnIndex);
			// The row index modulo AltRowCount picks the alternating-row style; this relies on
			// AltRowCount not being zero, since % by zero throws.
			StyleInfo compositeInfo = activeSheetView.StyleModel.GetCompositeInfo(modelRowFromViewRow, modelColumnFromViewColumn, activeRowIndex % activeSheetView.StyleModel.AltRowCount, null);
			string formula = activeSheetView.GetFormula(activeRowIndex, activeColumnIndex);
			IEditor editor = compositeInfo.Editor;
			// Without an editor on the style, the universal cell type stands in unless the Style
			// legacy flag is set; under that flag a missing editor makes the result false.
			if (editor == null && (this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None)
			{
				editor = UniversalCellType.Instance;
			}
			return this.AllowUserFormulasInternal && editor is IEditFormula && formula != null && formula.Length > 0;
		}

		/// <summary>
		/// activeSheetIndex serves as a nesting counter: each set to true adds one, each set to
		/// false takes one off but never goes below zero. The view counts as suspended while the
		/// counter is above zero or its parent is suspended.
		/// </summary>
		internal bool LayoutSuspended
		{
			get
			{
				return this.activeSheetIndex > 0 || (this.parentView2 != null && this.parentView2.LayoutSuspended);
			}
			set
			{
				if (value)
				{
					this.activeSheetIndex++;
				}
				else if (this.activeSheetIndex > 0)
				{
					this.activeSheetIndex--;
				}
				// Each set is passed on to every child view, so nested counters move together with
				// this one.
				for (int i = 0; i < this.childViews.Count; i++)
				{
					SpreadView childWorkbook = this.GetParentViewAt(i);
					if (childWorkbook != null)
					{
						childWorkbook.LayoutSuspended = value;
					}
				}
			}
		}

		/// <summary>
		/// Clears the nesting count at once no matter how many suspends are pending, then does the
		/// same for every child view.
		/// </summary>
		internal void ResetLayoutSuspension ()
		{
			this.activeSheetIndex = 0;
			for (int i = 0; i < this.childViews.Count; i++)
			{
				SpreadView childWorkbook = this.GetParentViewAt(i);
				if (childWorkbook != null)
				{
					childWorkbook.ResetLayoutSuspension();
				}
			}
		}

		/// <summary>
		/// Rebuilds the expand, collapse, arrow and disabled indicator bitmaps at the owner's
		/// scale. The plus and minus glyphs are recolored from black to the style's fore color, and
		/// the other images map a fixed ARGB color and white to the system ControlDark and
		/// ControlLightLight colors.
		/// </summary>
		private void UpdateIndicatorBitmaps (StyleInfo style)
		{
			SheetView sheetView = GetSheetView();
			Color color;
			// ControlText is used when there is no sheet or the style has no fore color; a blank
			// StyleInfo therefore gives ControlText.
			if (sheetView != null)
			{
				if (!style.ForeColor.IsEmpty)
				{
					color = style.ForeColor;
				}
				else
				{
					color = SystemColors.ControlText;
				}
			}
			else
			{
				color = SystemColors.ControlText;
			}
			// Each old bitmap is disposed before its field is replaced, so repeated calls do not
			// leave orphaned GDI bitmaps.
			if (this.backgroundImage != null)
			{
				this.backgroundImage.Dispose();
			}
			this.backgroundImage = minusBitmaps.GetBitmap(this.OwnerScaleDimension,
				new ColorBitmapProcessor(Color.Black, color), null);
			if (this.minusDisabledImage != null)
			{
				this.minusDisabledImage.Dispose();
			}
			this.minusDisabledImage = minusDisabledBitmaps.GetBitmap(this.OwnerScaleDimension,
				new ColorBitmapProcessor(new Color[]
				{
						Color.FromArgb (255, 170, 170, 170),
						Color.White
				}, new Color[]
				{
						SystemColors.ControlDark,
						SystemColors.ControlLightLight
				}), null);
			if (this.backgroundImage2 != null)
			{
				this.backgroundImage2.Dispose();
			}
			this.backgroundImage2 = plusBitmaps.GetBitmap(this.OwnerScaleDimension,
				new ColorBitmapProcessor(Color.Black, color), null);
			if (this.plusDisabledImage != null)
			{
				this.plusDisabledImage.Dispose();
			}
			// The disabled plus image is taken from bitmapManager, the same source
			// GetImageForScale uses for id 1.
			this.plusDisabledImage = bitmapManager.GetBitmap(this.OwnerScaleDimension,
				new ColorBitmapProcessor(new Color[]
				{
						Color.FromArgb (255, 170, 170, 170),
						Color.White
				}, new Color[]
				{
						SystemColors.ControlDark,
						SystemColors.ControlLightLight
				}), null);
			if (this.upArrowImage != null)
			{
				this.upArrowImage.Dispose();
			}
			this.upArrowImage = upArrowBitmaps.GetBitmap(this.OwnerScaleDimension,
			new ColorBitmapProcessor(new Color[]
			{
					Color.FromArgb (255, 170, 170, 170),
					Color.White
			}, new Color[]
			{
					SystemColors.ControlDark,
					SystemColors.ControlLightLight
			}), null);
			if (this.upArrowDisabledImage != null)
			{
				this.upArrowDisabledImage.Dispose();
			}
			this.upArrowDisabledImage = upArrowDisabledBitmaps.GetBitmap(this.OwnerScaleDimension,
				new ColorBitmapProcessor(new Color[]
				{
						Color.FromArgb (255, 170, 170, 170),
						Color.White
				}, new Color[]
				{
						SystemColors.ControlDark,
						SystemColors.ControlLightLight
				}), null);
			if (this.dragFillImage != null)
			{
				this.dragFillImage.Dispose();
			}
			// dragFillImage gets the down-arrow bitmap; GetImageForScale returns it for id 6.
			this.dragFillImage = downArrowBitmaps.GetBitmap(this.OwnerScaleDimension,
				new ColorBitmapProcessor(new Color[]
				{
						Color.FromArgb (255, 170, 170, 170),
						Color.White
				}, new Color[]
				{
						SystemColors.ControlDark,
						SystemColors.ControlLightLight
				}), null);
			if (this.downArrowDisabledImage != null)
			{
				this.downArrowDisabledImage.Dispose();
			}
			this.downArrowDisabledImage = downArrowDisabledBitmaps.GetBitmap(this.OwnerScaleDimension,
				new ColorBitmapProcessor(new Color[]
				{
						Color.FromArgb (255, 170, 170, 170),
						Color.White
				}, new Color[]
				{
						SystemColors.ControlDark,
						SystemColors.ControlLightLight
				}), null);
		}

		/// <summary>
		/// The number of image ids that GetAllImages walks, 0 through 31.
		/// </summary>
		private static int ImageSlotCount
		{
			get
			{
				return 32;
			}
		}

		/// <summary>
		/// Wraps the image as a single 1.0-scale entry and registers it for the id. A new Bitmap
		/// copy is stored, so the caller keeps ownership of the image passed in; null is stored as
		/// null.
		/// </summary>
		public void SetImage (int id, Image url)
		{
            Dictionary<float, Bitmap> bitmapList = new Dictionary<float, Bitmap>();
            bitmapList.Add(1.0f, url==null ? null : new Bitmap(url));

            SetImageDPISupport(id, new MultiScalingBitmapManager(bitmapList));
        }

        /// <summary>
        /// Any manager already registered for the id is disposed before it is replaced, so a
        /// manager handed in here is owned by the view and is disposed when the id is set again.
        /// </summary>
        public void SetImageDPISupport(int id, MultiScalingBitmapManager imageManager)
        {
            MultiScalingBitmapManager bitmap = null;
            if (bitmapsByScale.TryGetValue(id, out bitmap))
            {
                bitmap.Dispose();
            }

            bitmapsByScale[id] = imageManager;

            // Repaints so glyphs drawn from this id pick up the new image.
            Invalidate();
        }

        /// <summary>
        /// Returns one cached image per id. On a miss it loads the 1.0-scale image, clones it and
        /// stores the clone; a hit hands back that same stored object, so callers share it.
        /// </summary>
        private Image GetCachedImage (int id)
		{
            Image image = null;
            if (imageCache != null && this.imageCache.ContainsKey(id))
            {
                //lookup the cached image
                image = (Image)this.imageCache[id];
            }
            else
            {
                //get the image
                image = GetImageForScale(id, 1.0f);

                // A null image leads to the indicator bitmaps being rebuilt from a blank style,
                // then a retry at the owner's scale, which can differ from 1.0.
                if (image == null)
                {
                    //create the style
                    StyleInfo style = new StyleInfo();
                    this.UpdateIndicatorBitmaps(style);

                    //get the image
                    image = GetImage(id);
                }

                //clone the image
                image = (image != null ? (System.Drawing.Image)image.Clone() : null);

                //add this image to the cache.
                if (image != null)
                {
                    //create the cache
                    if (this.imageCache == null)
                    {
                        this.imageCache = new Hashtable();
                    }

                    //store the image...
                    this.imageCache.Add(id, image);
                }
            }

            return image;
        }

		/// <summary>
		/// Reads the image for the id at the owner's current scale.
		/// </summary>
		public Image GetImage (int id)
		{
            return GetImageForScale(id, this.OwnerScaleDimension);
        }

        /// <summary>
        /// A registered manager that yields a bitmap wins. Otherwise the switch supplies recolored
        /// indicator bitmaps for ids 0 to 7 or embedded PNG resources for 20 to 31, and ids 8 to 19
        /// give null. Each image returned is a clone the caller owns.
        /// </summary>
        private Image GetImageForScale(int id, float dpiScale)
        {
            // First, try to get the image from the image manager
            Image image = null;
            MultiScalingBitmapManager imageManager = null;
            if (bitmapsByScale.TryGetValue(id, out imageManager))
            {
                image = imageManager.GetBitmap(dpiScale);
                if (image != null) return (Image)image.Clone();
            }

            switch (id)
            {
                case 0:
                    // For the indicator ids, a bitmap already built by UpdateIndicatorBitmaps is
                    // used; otherwise the raw bitmap at the requested scale is taken.
                    image = (this.backgroundImage2 == null ? plusBitmaps.GetBitmap(dpiScale) : this.backgroundImage2);
                    break;
                case 1:
                    image = bitmapManager.GetBitmap(dpiScale);
                    break;
                case 2:
                    image = (this.backgroundImage == null ? minusBitmaps.GetBitmap(dpiScale) : this.backgroundImage);
                    break;
                case 3:
                    image = (this.minusDisabledImage == null ? minusDisabledBitmaps.GetBitmap(dpiScale) : this.minusDisabledImage);
                    break;
                case 4:
                    image = (this.upArrowImage == null ? upArrowBitmaps.GetBitmap(dpiScale) : this.upArrowImage);
                    break;
                case 5:
                    image = (this.upArrowDisabledImage == null ? upArrowDisabledBitmaps.GetBitmap(dpiScale) : this.upArrowDisabledImage);
                    break;
                case 6:
                    image = (this.dragFillImage == null ? downArrowBitmaps.GetBitmap(dpiScale) : this.dragFillImage);
                    break;
                case 7:
                    image = (this.downArrowDisabledImage == null ? downArrowDisabledBitmaps.GetBitmap(dpiScale) : this.downArrowDisabledImage);
                    break;
                // The ids from 20 on come in pairs that load the same embedded resource, for
                // example 20 and 21.
                case 20:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblFilteringSortAsc.png", dpiScale);
                    break;
                case 21:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblFilteringSortAsc.png", dpiScale);
                    break;
                case 22:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblSortAsc.png", dpiScale);
                    break;
                case 23:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblSortAsc.png", dpiScale);
                    break;
                case 24:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblFilteringSortDesc.png", dpiScale);
                    break;
                case 25:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblFilteringSortDesc.png", dpiScale);
                    break;
                case 26:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblSortDesc.png", dpiScale);
                    break;
                case 27:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblSortDesc.png", dpiScale);
                    break;
                case 28:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblFiltering.png", dpiScale);
                    break;
                case 29:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblFiltering.png", dpiScale);
                    break;
                case 30:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblDropdown.png", dpiScale);
                    break;
                case 31:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblDropdown.png", dpiScale);
                    break;
            }
            // Cloning keeps callers from disposing or altering the stored bitmaps and the image
            // fields.
            if (image != null)
            {
                image = (Image)image.Clone();
            }
            return image;
        }

        /// <summary>
        /// Returns the registered manager itself, not a copy, or null when the id has none.
        /// </summary>
        internal MultiScalingBitmapManager GetBitmapManager(int id)
        {
            MultiScalingBitmapManager image = null;
            if (bitmapsByScale.TryGetValue(id, out image))
            {
                return image;
            }
            return null;
        }

        /// <summary>
        /// Loads every slot at the owner's scale; unfilled slots stay null and each filled one is a
        /// separate clone.
        /// </summary>
        private Image[] GetAllImages ()
		{
			int num = SpreadView.ImageSlotCount;
			Image[] array = new Image[SpreadView.ImageSlotCount];
			for (int i = 0; i < num; i++)
			{
				array[i] = this.GetImage(i);
			}
			return array;
		}

		/// <summary>
		/// Aborts any pointer operation in progress: it releases mouse capture, commits a range
		/// selection, stops column selection, then clears the related flags and snapshot.
		/// </summary>
		internal void CancelActiveOperations ()
		{
			if (this.spreadControl.Capture)
			{
				this.spreadControl.Capture = false;
			}
			// anchorRow is -1 when no anchor is set; a pending mouse range selection is committed,
			// not dropped, before the anchor is cleared.
			if (this.anchorRow != -1)
			{
				if (this.isMouseRangeSelecting)
				{
					InvalidateHoveredHeader();
					CommitSelectionChange();
				}
				this.anchorRow = -1;
				this.columnSelectionIndex = -1;
			}
			if (this.clickedViewColumn != -1)
			{
				if (this.columnSelecting)
				{
					InvalidateHoveredHeader();
					this.StopColumnSelecting();
				}
				this.clickedViewColumn = -1;
			}
			// The repaint is requested before the flags are cleared, and only when one of them was
			// set.
			if (this.columnGroupBar || this.columnIndicatorActive)
			{
				this.Invalidate();
			}
			// All three flags are cleared in one chained assignment whatever their previous state.
			this.columnGroupBar = (this.columnIndicatorActive = (this.headerPaintingDisabled = false));
			if (this.snapshot != null)
			{
				this.snapshot = null;
			}
		}

		/// <summary>
		/// Drops the cached input font so it is rebuilt on next use.
		/// </summary>
		internal void ResetRenderCache ()
		{
			this.InputState.ResetFont();
		}

		/// <summary>
		/// Runs the full dispose path, releasing managed resources as well.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Dispose ()
		{
			this.Dispose(true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void Dispose (bool disposing)
		{
            if (!this.isDisposing)
			{
				// The instance counter is changed under a lock on SelectedDrawingObject, the same
				// lock that guards the last-instance cleanup below.
				lock (SelectedDrawingObject)
				{
                    instanceCount--;
				}
				// Managed objects are released only when disposing is true; the skin detach and
				// last-instance cleanup below run either way.
				if (disposing)
				{
                    DisposeCachedFonts();
					if (this.backgroundImage != null)
					{
						this.backgroundImage.Dispose();
					}
					if (this.minusDisabledImage != null)
					{
						this.minusDisabledImage.Dispose();
					}
					if (this.backgroundImage2 != null)
					{
						this.backgroundImage2.Dispose();
					}
					if (this.plusDisabledImage != null)
					{
						this.plusDisabledImage.Dispose();
					}
					if (this.dragFillActiveImage != null)
					{
						this.dragFillActiveImage.Dispose();
					}
					if (this.dragFillNormalImage != null)
					{
						this.dragFillNormalImage.Dispose();
					}
                    ResetManipulation();
					if (this.touchTargetView != null)
					{
						this.touchTargetView.ResetManipulation();
					}
                    StopPaintTimer();
					this.visualStyleTheme.Dispose();
					this.InputState.Dispose();
					if (this.DropDown != null)
					{
						this.DropDown.FilterChanged -= new AutoFilterMenu.FilterChangedHandler(this.OnAutoFilterMenuFilterChanged);
						this.DropDown.Dispose();
					}
                    tabTheme.Dispose();
                    tabButtonTheme.Dispose();
                    // Child views are disposed before childViews is cleared, since
                    // GetChildWorkbooks is read first.
                    System.Collections.ArrayList arrayList = GetChildWorkbooks();
					foreach (SpreadView view in arrayList)
					{
						view.Dispose();
					}
                    childViews.Clear();
                    columnHeaderRenderer.Dispose();
                    DetachHorizontalScrollBars();
                    DetachVerticalScrollBars();
                    if (this.formulaEditor != null)
                        this.formulaEditor.Detach();
                    this.formulaEditor = null;

                    if (this.nameBox != null)
                        this.nameBox.Detach();

                    this.nameBox = null;

                    // The collection and per-sheet handlers are removed so the sheets no longer
                    // hold a reference back to this view through their events.
                    sheetViews.Changing -= new CollectionChangeEventHandler(HandleSheetViewsRemovedOrCleared);
                    sheetViews.Changed -= new CollectionChangeEventHandler(HandleSheetViewCollectionChanged);
                    this.DetachSheetViewModels();
                    foreach (SheetView sheet in Sheets)
					{
                        sheet.PropertyChanged -= new SheetViewPropertyChangeEventHandler(this.OnSheetViewPropertyChanged);
                        sheet.PropertyChanging -= new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(this.OnSheetViewPropertyChanging);
                        sheet.CustomNameChanged -= new CustomNameEventHandle(this.OnCustomNameChanged);
                        sheet.TableChanged -= new TableChangedEventHandler(this.OnSheetTableChanged);
					}
                    RemoveFilterBarEditor();
                    ReleaseEditorControl(true);
                    activeEditor = null;
                    generalCellType = null;
                    // Finalization is suppressed only on the disposing path.
                    System.GC.SuppressFinalize(this);

                    if (this.VisibleRegion != null)
                        this.VisibleRegion.Dispose();
                }
                // The view leaves its skin's view list and stops listening to its changes whether
                // or not disposing is true.
                if (this.skin != null)
				{
                    this.skin.RemoveView(this);
                    this.skin.Changed -= new EventHandler(OnSkinChanged);
                }
                lock (SelectedDrawingObject)
				{
                    // Only when the counter reaches zero are these cursors, painters and menu
                    // handlers released, each set to null after disposal.
                    if (instanceCount == 0)
					{
						if (spreadCursorDefault != null)
						{
                            spreadCursorDefault.Dispose();
                            spreadCursorDefault = null;
						}
						if (dragCursorProvider != null)
						{
                            dragCursorProvider.Dispose();
                            dragCursorProvider = null;
						}
						if (DefaultCursorHolder != null)
						{
                            DefaultCursorHolder.Dispose();
                            DefaultCursorHolder = null;
						}
						if (DragFillCursorHolder != null)
						{
                            DragFillCursorHolder.Dispose();
                            DragFillCursorHolder = null;
						}
						if (nativeDefaultCursor != null)
						{
                            nativeDefaultCursor.Dispose();
                            nativeDefaultCursor = null;
						}
						if (nativeIBeamCursor != null)
						{
                            nativeIBeamCursor.Dispose();
                            nativeIBeamCursor = null;
						}
						if (this.copyCellMenuItem != null)
						{
                            this.copyCellMenuItem.Click -= new EventHandler(this.OnCopyCellClick);
						}
						if (this.fillFormatsMenuItem != null)
						{
                            this.fillFormatsMenuItem.Click -= new EventHandler(this.OnFillSeriesClick);
						}
						if (this.fillFormattingMenuItem != null)
						{
                            this.fillFormattingMenuItem.Click -= new EventHandler(this.OnFillFormattingClick);
						}
						if (this.fillWithoutFormatsMenuItem != null)
						{
                            this.fillWithoutFormatsMenuItem.Click -= new EventHandler(this.OnFillWithoutFormattingClick);
						}
						if (this.filterBarGlyphPainter != null)
						{
                            this.filterBarGlyphPainter.Dispose();
                            this.filterBarGlyphPainter = null;
						}
						if (this.errorIconRenderer != null)
						{
                            this.errorIconRenderer.Dispose();
                            this.errorIconRenderer = null;
						}
					}
				}
			}
			// The touch strips are disposed outside the isDisposing guard, so each call to Dispose
			// runs these lines.
			if (this.cellTouchStrip != null)
			{
                this.cellTouchStrip.Dispose();
			}
			if (this.rowTouchStrip != null)
			{
                this.rowTouchStrip.Dispose();
			}
			if (this.columnTouchStrip != null)
			{
                this.columnTouchStrip.Dispose();
			}
			if (this.shapeTouchStrip != null)
			{
                this.shapeTouchStrip.Dispose();
			}
			if (this.chartTouchStrip != null)
			{
                this.chartTouchStrip.Dispose();
			}
            // Set last, so the guarded cleanup above runs on the first call only.
            this.isDisposing = true;
        }
    }
}
