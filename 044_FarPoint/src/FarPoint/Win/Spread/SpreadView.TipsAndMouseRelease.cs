/*
 * Manages tip windows, mouse movement and hover state for a spreadsheet view, and looks up error
 * text and group rows for its cells. Tip display runs through UpdateTipWindow, which styles, sizes
 * and positions one tip window and records it on the root workbook view, so only one tip is shown
 * across nested views until HideTip clears it. ProcessMouseMove first checks for a row-resize
 * handle, then runs a sheet-tab drag in which IsDirtyLayout, DropTargetIndex, DragTargetIndex and
 * IsDropBlocked carry state from one move to the next. ResetHoverState invalidates the cells held
 * in the hover fields before setting those fields to -1.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : System.Runtime.Serialization.ISerializable, IDisposable, IFormulaContext
	{
		/// <summary>
		/// Outputs f and g as d and e moved by the larger of the grid line size and the footer
		/// cell's border size minus its collapsed share. For example, a grid line of 1, a border of
		/// 3 and a collapsed share of 1 give Max(1, 2) = 2, so f = d - 2 left-to-right.
		/// </summary>
		private void ComputeGridOffsets(SheetView a, int b, int c, int d, int e, out int f, out int g)
		{
			GridLine l_ba = a.HorizontalGridLine;
			GridLine l_bi = a.VerticalGridLine;
			bool l_bl = IsRightToLeft();
			int l_bk = 0;
			int l_bo = 0;
			int l_bp = 0;
			int l_bs = 0;

			GetGridLineSizes(a, l_bi, l_ba, out l_bp, out l_bk, out l_bo, out l_bs);

			int l_dk = 0;
			int l_dl = 0;
			int l_dp = 0;

			GetCollapsedBorderSizes(l_bk, l_bo, l_bs, out l_dk, out l_dl, out l_dp);

			// The style is looked up for footer row b at the model column of view column c. The
			// alternating row index is b % AltRowCount, so AltRowCount must be nonzero.
			StyleInfo l_el = a.ColumnFooterStyleModel.GetCompositeInfo(
				b, a.GetModelColumnFromViewColumn(c), b % a.ColumnFooterStyleModel.AltRowCount, null);
			IBorder l_em = l_el.Border;
			int l_fa = 0;
			int l_fc = 0;
			int l_fd = 0;
			int l_we = 0;

			GetBorderSizes(a, l_em, l_bi, l_ba, out l_fd, out l_fa, out l_fc, out l_we);

			// Right-to-left layout mirrors the horizontal shift: x moves right instead of left.
			// The vertical offset below moves down in both directions.
			if (!l_bl)
				f = d - Math.Max(l_bk, l_fa - l_dk);
			else
				f = d + Math.Max(l_bk, l_fa - l_dk);

			g = e + Math.Max(l_bp, l_fd - l_dp);
		}

		/// <summary>
		/// Returns true for the Normal and RowMode operation modes, and false for any other mode or
		/// when there is no sheet view.
		/// </summary>
		private bool IsRowModeActive()
		{
			SheetView l_ba = GetSheetView();
			if(l_ba == null)
				return false;

			FarPoint.Win.Spread.OperationMode l_bi = l_ba.EffectiveOperationMode;
			return (l_bi == FarPoint.Win.Spread.OperationMode.Normal ||
				l_bi == FarPoint.Win.Spread.OperationMode.RowMode);
		}

		/// <summary>
		/// Copies the viewport geometry into the sheet's control container. Horizontal values come
		/// from column pane c and vertical values from row pane b.
		/// </summary>
		private void ApplyViewportToContainer(SheetView a, int b, int c)
		{
			a.ControlContainer.XOffset = GetViewportX(c);
			a.ControlContainer.YOffset = GetViewportY(b);
			a.ControlContainer.RowPane = b;
			a.ControlContainer.ColumnPane = c;
			a.ControlContainer.LeftColumn = GetViewportLeftColumn(c);
			a.ControlContainer.TopRow = GetViewportTopRow(b);
			a.ControlContainer.RightColumn = GetViewportRightColumn(c);
			a.ControlContainer.BottomRow = GetViewportBottomRow(b);
		}

		/// <summary>
		/// Returns true when drawing objects take the mouse move. With a windowless element
		/// present, the move is always forwarded, but true is returned only when a note is visible;
		/// otherwise the point is hit-tested against the drawing children.
		/// </summary>
		private bool TryForwardMouseMove(SheetView a, int b, int c, MouseEventArgs d)
		{
			if (a.DrawingContainer != null)
			{
				if (spreadControl.windowlessElement != null)
				{
					SheetView l_aq = a;
					SpreadView l_ar = this;

					// Walks up the parent sheets and the parent views together, so the view stays
					// matched to the sheet. The walk stops at the sheet whose container holds the
					// element, or at the root sheet if no sheet holds it.
					while (l_aq != null && l_aq.Parent != null &&
						!l_aq.DrawingContainer.ContainedObjects.Contains(spreadControl.windowlessElement))
					{
						l_aq = l_aq.Parent;
						l_ar = l_ar.parentView;
					}

					l_aq.DrawingContainer.m_cm(l_ar, b, c, false, true);
					l_aq.DrawingContainer.MouseMoveColumnPane = c;
					l_aq.DrawingContainer.MouseMoveRowPane = b;

					l_aq.DrawingContainer.DoMouseMove(spreadControl, d);

					if (spreadControl.isNoteVisible)
					{
						SetHoveredChartData(ChartDataIndicatorHoveringType.None, -1);
						return true;
					}
				}
				else
				{
					// Mouse coordinates are converted to viewport space before the hit test.
					Point l_as = a.DrawingContainer.AdjustPointForViewport(new Point(d.X, d.Y));
					if (a.DrawingContainer.ChildContains(l_as, true) != null)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Builds the rectangle of range f in row pane b and column pane c. It passes
		/// GetSplitBoxHitArea four flags that say whether the segment at d (row) and e (column)
		/// lies on the range's first or last row or column.
		/// </summary>
		private ChartDataSource HitTestCellNote(SheetView a, int b, int c, global::SheetSegment d, global::AxisBand e, Model.CellRange f, Point g)
		{
			Rectangle l_ak = GetRangeRectangle(b, c, f);

			Model.CellRange l_al = a.GetSpanCell(d.Index, e.Index);
			int l_am = d.Index;
			int l_an = e.Index;
			// Only a span anchored at the range's top-left cell changes the last row and column. A
			// single-cell range keeps its own end, and a larger range takes the span's end.
			if (l_al != (Model.CellRange)null && l_al.Row == f.Row && l_al.Column == f.Column)
			{
				l_am = f.ColumnCount == 1 && f.RowCount == 1 ? f.Row + f.RowCount - 1
					: l_al.Row + l_al.RowCount - 1;
				l_an = f.ColumnCount == 1 && f.RowCount == 1 ? f.Column + f.ColumnCount - 1
					: l_al.Column + l_al.ColumnCount - 1;
			}

			// A Row or Column of -1 covers whole columns or rows, so the start is 0 and the count
			// is the sheet's. For f.Row = -1 the bottom test compares a.RowCount - 1 with the last
			// row.
			int l_ap = f.Row == -1 ? 0 : f.Row;
			int l_aq = f.Column == -1 ? 0 : f.Column;
			int l_ar = f.Row == -1 ? a.RowCount : f.RowCount;
			int l_as = f.Column == -1 ? a.ColumnCount : f.ColumnCount;

			return GetSplitBoxHitArea(g.X, g.Y, b, c, d.Index, e.Index, l_ak.Left, l_ak.Top, l_ak.Width, l_ak.Height,
				l_aq == e.Index, l_ap == d.Index, l_aq + l_as - 1 == l_an, l_ap + l_ar - 1 == l_am);
		}

		/// <summary>
		/// Does nothing when the type and index are unchanged. The order is deliberate: the first
		/// loop repaints the ranges of the old indicator before the fields change, and the second
		/// loop repaints the ranges of the new one.
		/// </summary>
		private void SetHoveredChartData(ChartDataIndicatorHoveringType a, int b)
		{
			if (a != hoveringType || b != HoveredChartDataIndex)
			{
				foreach (Chart.SheetCellRange l_an in EnumerateIndicatorRanges(hoveringType))
				{
					RefreshRangeInViewports(l_an.m_a(), false);
				}

				hoveringType = a;
				HoveredChartDataIndex = b;

				foreach (Chart.SheetCellRange l_an in EnumerateIndicatorRanges(hoveringType))
				{
					RefreshRangeInViewports(l_an.m_a(), false);
				}
			}
		}

		/// <summary>
		/// Converts view coordinates to model coordinates, because the error sources are indexed by
		/// model row and column.
		/// </summary>
		private string GetCellErrorMessage(SheetView a, int b, int c)
		{
			int l_bk = a.GetModelRowFromViewRow(b);
			int l_bs = a.GetModelColumnFromViewColumn(c);
			return ResolveErrorText(a, l_bk, l_bs);
		}

		/// <summary>
		/// For a bound data source, returns an empty string whenever the column is unbound.
		/// Otherwise it tries IErrorTextSupport first, then falls back to IDataErrorInfo on the
		/// row's item.
		/// </summary>
		private string ResolveErrorText(SheetView a, int b, int c)
		{
			if (a.DataModel is IDataSourceSupport)
			{
				IDataSourceSupport l_bq = (IDataSourceSupport)a.DataModel;
				if (l_bq.DataSource != null)
				{
					// A column of -1 is a request for the row's error, and it counts as bound.
					bool l_bp = c > -1 ? l_bq.IsColumnBound(c) : true;
					bool l_br = true;

					if (!l_bp && l_bq is IUnboundRowSupport)
					{
						l_br = ((IUnboundRowSupport)l_bq).IsRowBound(b);
					}

					if (!l_bp || !l_br)
						return "";
				}
			}

			string l_bq2 = "";

			// This check reads Models.Data, while the bound check above reads DataModel.
			if (a.Models.Data is IErrorTextSupport)
			{
				Model.IErrorTextSupport l_bo = a.Models.Data as Model.IErrorTextSupport;

				// A negative column asks for row-level text instead of cell text.
				if (c < 0)
					l_bq2 = l_bo.GetRowErrorText(b);
				else
					l_bq2 = l_bo.GetCellErrorText(b, c);
			}

			// The fallback runs only when the first source gave null or an empty string.
			if (string.IsNullOrEmpty(l_bq2))
			{
				Model.IEditableObjectSupport l_bo = a.Models.Data as Model.IEditableObjectSupport;
				if (l_bo != null)
				{
					System.ComponentModel.IEditableObject l_pp = l_bo.GetItem(b);
					System.ComponentModel.IDataErrorInfo l_pt = l_pp as System.ComponentModel.IDataErrorInfo;
					if (l_pt != null)
					{
						try
						{
							string l_bo2 = string.Empty;
							// The indexer is used only when the column has a nonempty data column
							// name; otherwise the text stays empty.
							if (c > -1)
							{
								l_bo2 = l_bo.GetDataColumnName(c);
								if (!string.IsNullOrEmpty(l_bo2))
									l_bq2 = l_pt[l_bo2];
							}
							else
							{
								l_bq2 = l_pt.Error;
							}
						}
						catch
						{
							// Ignore errors from control
						}
					}
				}

			}

			return l_bq2;
		}

		/// <summary>
		/// Passes a cell of -1,-1, so no cell note styling applies, and turns on the 75-pixel
		/// minimum height.
		/// </summary>
		internal void ShowTip(Point a, bool b, string c, bool d, int e, bool f, bool g)
		{
			ShowTipAt(a, b, c, d, e, f, g, -1, -1);
		}

		private void ShowTipAt(Point a, bool b, string c, bool d, int e, bool f, bool g, int h, int i)
		{
			UpdateTipWindow(a, b, c, d, e, f, g, h, i, true);
		}

		/// <summary>
		/// Lets the caller choose whether the minimum height applies. Like ShowTip, it passes no
		/// cell.
		/// </summary>
		private void ShowTipWithAutoSize(Point a, bool b, string c, bool d, int e, bool f, bool g, bool h)
		{
			UpdateTipWindow(a, b, c, d, e, f, g, -1, -1, h);
		}

		/// <summary>
		/// When b is true, the window is styled from TipStyle, or from a cell note when h and i are
		/// given. When b is false, it uses Info colours with centred text and is placed at an
		/// offset from a that depends on g and the layout direction. In both cases the window is
		/// then clamped to the screen, attached to the form, shown, and recorded as the root's
		/// active tip.
		/// </summary>
		private void UpdateTipWindow(Point a, bool b, string c, bool d, int e, bool f, bool g, int h, int i, bool j)
		{
			ClickableButton l_bl = GetScrollTip();

			// IsTipHandlePending makes this run once: the window handle is checked and the flag is
			// cleared.
			if (IsTipHandlePending)
			{
				// If getting accidentally destroyed, lets recreate it.
				if (!l_bl.IsHandleCreated)
					l_bl.m_b();
				IsTipHandlePending = false;
			}

			// Clamping below uses the working area of the screen that holds point a.
			Rectangle l_bk = Screen.GetWorkingArea(a);
			Point l_bo = l_bl.Location;

			// Two values are captured before the text and settings change: whether the text
			// differs, and the previous p_b. Together they decide whether the height is
			// recomputed.
			if (b)
			{
				bool l_bp = (l_bl.Text != c);
				bool l_bu = l_bl.p_b;

				l_bl.p_b = d;
				if (l_bl.BackColor != this.TipStyle.BackColor)
					l_bl.BackColor = this.TipStyle.BackColor;
				if (l_bl.ForeColor != this.TipStyle.ForeColor)
					l_bl.ForeColor = this.TipStyle.ForeColor;
				if (l_bl.Font != this.TipStyle.Font)
					l_bl.Font = this.TipStyle.Font;
				l_bl.p_d = f;
				l_bl.p_e = System.Drawing.StringAlignment.Near;
				l_bl.p_f = System.Drawing.StringAlignment.Near;

				SheetView sv = GetSheetView();
				// e is scaled by the sheet's horizontal zoom, so e = 200 at scale 1.5 gives 300.
				// Without a sheet view, e is used as is.
				l_bl.p_a = sv != null ? (int)(e * sv.ScaleDimensionX) : e;
				if (sv != null)
					l_bl.p_c = sv.ScaleDimensionX;

				// Note styling applies only when both h and i are non-negative.
				if (h >= 0 && i >= 0 && sv != null && sv.NotesContainer != null)
				{
					int mod_r = sv.GetModelRowFromViewRow(h);
					int mod_c = sv.GetModelColumnFromViewColumn(i);

					DrawingSpace.Internal.CellNote cnt = sv.NotesContainer.m_aa(mod_r, mod_c);
					if (cnt != null)
					{
						// Note colours replace TipStyle only when they differ from Transparent and
						// the system Info defaults, so a note with default colours keeps the tip
						// style.
						if (cnt.BackColor != Color.Transparent && cnt.BackColor != SystemColors.Info)
							l_bl.BackColor = cnt.BackColor;
						if (cnt.ForeColor != Color.Transparent && cnt.ForeColor != SystemColors.InfoText)
							l_bl.ForeColor = cnt.ForeColor;
						if (cnt.Font != null && cnt.Font != Control.DefaultFont)
							l_bl.Font = cnt.Font;
						l_bl.p_d = cnt.TextWrap;
						l_bl.p_b = false;
						
						// The note's width is used without scaling and replaces the scaled value
						// set above.
						l_bl.p_a = cnt.Width;

						switch (cnt.AlignHorz)
						{
							case HorizontalAlignment.Left:
								l_bl.p_e = System.Drawing.StringAlignment.Near;
								break;
							case HorizontalAlignment.Center:
								l_bl.p_e = System.Drawing.StringAlignment.Center;
								break;
							case HorizontalAlignment.Right:
								l_bl.p_e = System.Drawing.StringAlignment.Far;
								break;
						}

						switch (cnt.AlignVert)
						{
							case VerticalAlignment.Top:
								l_bl.p_f = System.Drawing.StringAlignment.Near;
								break;
							case VerticalAlignment.Middle:
								l_bl.p_f = System.Drawing.StringAlignment.Center;
								break;
							case VerticalAlignment.Bottom:
								l_bl.p_f = System.Drawing.StringAlignment.Far;
								break;
						}
					}
				}

				l_bl.Text = c;
				l_bo = a;
				// Height is recomputed only when d is false and either the previous p_b was set or
				// the text changed. With j set, a measured height of 40 becomes 75, while 90 stays
				// 90.
				if (!d && (l_bu || l_bp))
				{
					SizeF l_bq = l_bl.m_d();

					if ((l_bq.Height < 75f) & j)
						l_bl.Height = 75;
					else
						l_bl.Height = (int)l_bq.Height;
				}

				if (l_bl.BackgroundImage != null)
				{
					l_bl.BackgroundImage.Dispose();
					l_bl.BackgroundImage = null;
				}
			}
			else
			{
				// p_a is set to 80 only when there is no background image.
				if (l_bl.BackgroundImage == null)
					l_bl.p_a = 80;

				l_bl.p_b = true;
				if (l_bl.BackColor != SystemColors.Info)
					l_bl.BackColor = SystemColors.Info;
				if (l_bl.ForeColor != this.TipStyle.ForeColor)
					l_bl.ForeColor = this.TipStyle.ForeColor;
				if (l_bl.Font != this.TipStyle.Font)
					l_bl.Font = this.TipStyle.Font;
				l_bl.p_d = false;
				l_bl.p_e = System.Drawing.StringAlignment.Center;
				l_bl.p_f = System.Drawing.StringAlignment.Center;

				SheetView l_bq = GetSheetView();
				l_bl.p_c = l_bq.ScaleDimensionX;

				if (l_bl.BackgroundImage == null)
					l_bl.Text = c;
				// Left-to-right with g set places the window below and to the left: for a =
				// (500,300) and p_a = 80 it goes to (410,320). Without g it goes above and to the
				// right.
				if (IsLeftToRight())
				{
					if (g)
					{
						l_bo.Y = a.Y + 20;
						l_bo.X = a.X - l_bl.p_a - 10;
					}
					else
					{
						l_bo.Y = a.Y - l_bl.Height - 10;
						l_bo.X = a.X + 20;
					}
				}
				else
				{
					if (g)
					{
						l_bo.Y = a.Y + 20;
						l_bo.X = SystemInformation.VerticalScrollBarWidth + a.X + 10;
					}
					else
					{
						// a is a Point value, so this change stays local. With a.X = 500 and p_a =
						// 80, a.X becomes 600 and X ends back at 500.
						a.X = a.X + l_bl.p_a + 20;
						l_bo.Y = a.Y - l_bl.Height - 10;
						l_bo.X = a.X - l_bl.p_a - 20;
					}

					l_bl.RightToLeft = RightToLeft.Yes;
				}
				l_bl.Invalidate();
				l_bl.Update();
			}

			// The margin is 1/200 of the working area, for example 9 pixels on a 1920-wide area. X
			// is pushed left, then right, and p_a is reduced if the window still runs past the
			// right edge.
			int l_bn = l_bk.Width / 200;
			if (l_bo.X + l_bl.p_a > l_bk.Left + l_bk.Width - l_bn)
				l_bo.X = l_bk.Left + l_bk.Width - l_bl.p_a - l_bn;
			if (l_bo.X < l_bk.Left + l_bn)
				l_bo.X = l_bk.Left + l_bn;
			if (l_bo.X + l_bl.p_a + l_bn > l_bk.Width + l_bk.Left)
				l_bl.p_a = l_bk.Width + l_bk.Left - l_bn - l_bo.X;

			// Vertical clamping uses the same rule with Height, for example a 5-pixel margin on a
			// 1040-high area. The top check runs last, so it takes precedence.
			int l_bp2 = l_bk.Height / 200;
			if (l_bo.Y + l_bl.Height > (l_bk.Top + l_bk.Height) - l_bp2)
				l_bo.Y = l_bk.Top + l_bk.Height - l_bl.Height - l_bp2;
			if (l_bo.Y < l_bk.Top + l_bp2)
				l_bo.Y = l_bk.Top + l_bp2;
			l_bl.Location = l_bo;

			Form l_br = spreadControl.FindForm();
			// AddOwnedForm is called only when the tip's ParentForm is not the control's form.
			if (l_br != null && l_bl.ParentForm != l_br)
			{
				l_br.AddOwnedForm(l_bl);
			}
			// The tip is made TopMost only during cell editing when the form does not hold focus.
			bool l_bs = (spreadControl.EditMode && l_br != null && !l_br.ContainsFocus);
			if (l_bl.TopMost != l_bs)
				l_bl.TopMost = l_bs;

			l_bl.m_a();

			if (b)
				spreadControl.Capture = true;

			if (l_br != null)
			{
				// IsFormActivated limits this step to the first tip shown for a topmost form. It
				// brings the tip forward and reactivates the form.
				if (!IsFormActivated && l_br.TopMost)
				{
					IsFormActivated = true;
					l_bl.BringToFront();
					l_br.Activate();
				}

				// HideTip removes this Deactivate handler again when it hides a visible
				// ActionButton.
				if (b)
					l_br.Deactivate += new EventHandler(OnActiveSheetRefresh);
			}

			// The active tip is stored on the root workbook view, so child views share it. A
			// different tip that was showing is hidden before this one is recorded.
			SpreadView l_bs2 = GetRootWorkbook();

            if (l_bs2.ActiveTipWindow != null && l_bs2.ActiveTipWindow != l_bl)
            {
                l_bs2.ActiveTipWindow.Hide();
            }

            HideTooltipForMouse(null, 0);
            l_bs2.ActiveTipWindow = l_bl;
		}

		/// <summary>
		/// Hides the root's active tip unless it is the ActionButton, in which case only the
		/// reference is cleared. It then hides a visible ActionButton, resets the tip indices to
		/// -1, releases capture and removes the Deactivate handler. IsTipShowing and IsTipPending
		/// are cleared in every case.
		/// </summary>
		private void HideTip()
		{
			SpreadView l_ap = GetRootWorkbook();

			if (l_ap.ActiveTipWindow != null)
			{
				if (l_ap.ActiveTipWindow != this.ActionButton)
				{
					l_ap.ActiveTipWindow.Hide();
					l_ap.ActiveTipWindow.BackgroundImage = null;

					if (spreadControl.Capture)
						spreadControl.Capture = false;
				}

                l_ap.ActiveTipWindow = null;
			}

			if (this.ActionButton.Visible)
			{
				this.ActionButton.Hide();
				this.TipRowIndex = -1;
				TipColumnIndex = -1;
				TipViewIndex = -1;
                this.ActionButton.BackgroundImage=null;

				if (spreadControl.Capture)
					spreadControl.Capture = false;

				Form l_bo = spreadControl.FindForm();
				if (l_bo != null)
					l_bo.Deactivate -= new EventHandler(OnActiveSheetRefresh);
			}

			this.IsTipShowing = false;
			IsTipPending = false;
		}

        /// <summary>
        /// Does nothing when no note is active. Otherwise it hides the note and drops the
        /// reference.
        /// </summary>
        private void HideCellNote()
        {
            if (activeCellNote != null)
            {
                activeCellNote.Visible=false;
                activeCellNote = null;
            }
        }
		/// <summary>
		/// The steps run in order. A row-resize handle hit sets the split cursor and returns. Next,
		/// a drag can begin or continue, and while a drag is active the method returns early.
		/// Finally the cursor is reset, tab tooltips are handled and any active cell note is
		/// hidden.
		/// </summary>
		internal void ProcessMouseMove(MouseEventArgs a)
		{
			IsNoteHovered = false;

			GridLayout l_bo = GetRowHeaderPane(true);
			// The handle is probed only when X lies within OriginX and OriginX + RowsScrolled.
			SheetSegment l_bp = l_bo.OriginX < a.X && a.X <= l_bo.OriginX + l_bo.RowsScrolled ? FindRowResizeHandleWithBias(a.Y, true) : null;
			if (l_bp != null)
			{
				spreadControl.Cursor = (SplitCursor != null) ? SplitCursor : Cursors.HSplit;
				if (this.ActionButton.Visible)
					HideTip();
				IsNoteHovered = true;
				return;
			}

			try
			{
				// A drag starts once the larger of the X and Y distances exceeds the system drag
				// width. With a width of 4, moves of 3 and 5 start a drag because 5 > 4.
				int l_bq = SystemInformation.DragSize.Width;
				bool l_br = Control.ModifierKeys == Keys.Control;

				if (!IsResizingColumn && !IsNoteVisible && !IsDragFilling2 && EffectiveAllowRowResize)
				{
					if (l_br || sheetViews.Count > 1)
					{
						if (!IsDirtyLayout &&
							(a.Button & MouseButtons.Left) == MouseButtons.Left &&
							(Math.Max(Math.Abs(a.X - DragStartX), Math.Abs(a.Y - pendingIndex)) > l_bq) &&
							!IsPointerBusy && !IsMouseSynthesized)
						{
							TabStripLayout l_bs = GetColumnHeaderPane();
							TabItemBounds l_bt = l_bs.FindItemBounds(DragSourceSheetIndex);

							// IsDirtyLayout marks the drag as active. It is set only when the tab
							// move is armed and editing is not running or has stopped.
							if (l_bt != null)
							{
								UpdateSheetTabCursor(l_br);
								spreadControl.Capture = true;

								if (IsTabMoveArmed)
								{
									if (!this.EditMode || StopCellEditing())
									{
										IsDirtyLayout = true;
										DropTargetIndex = -1;
									}
								}
							}
						}
					}
				}

				if (IsDirtyLayout)
				{
					TabStripLayout l_cb = GetColumnHeaderPane();
					TabItemBounds l_cc = l_cb.GetItemBounds(0);
					int l_bo2 = l_cb.ItemBoundsCount;
					// The insert tab is excluded from the tab count.
					if (this.TabStripInsertTab) l_bo2--;
					int l_cd = DragTargetIndex;
					GridLayout l_ce = GetRowHeaderPane(true);

					// Outside the pane, the No cursor shows and the drag state is kept.
					if (a.X < 0 || a.X > l_ce.ViewportRows || a.Y < 0 || a.Y > l_ce.ViewportColumns)
					{
						spreadControl.Cursor = Cursors.No;
						m_ahf();
					}
					else
					{
						TabItemBounds l_cf = l_cb.GetItemBounds(l_bo2 - 1);
						if (IsLeftToRight())
						{
							// Left of the first tab, the strip scrolls back to the nearest earlier
							// visible sheet and the target slot becomes 0.
							if (a.X < l_cc.X)
							{
								if (ScrollOffset > 0)
								{
									for (int n = ScrollOffset - 1; n >= 0; n--)
									{
										if (IsSheetVisible(Sheets[n]))
										{
											ScrollOffset = n;
											break;
										}
									}
									NotifyLeftTabChanged();
									m_ahf();
									l_cb = GetColumnHeaderPane();
									l_bo2 = TabStripInsertTab ? l_cb.ItemBoundsCount - 1 : l_cb.ItemBoundsCount;
								}
								l_cd = 0;
							}
							else if (a.X > l_cf.X + l_cf.Width)
							{
								// Right of the last tab, the strip scrolls forward one sheet only
								// if that tab is not fully visible. The target becomes the slot
								// after the last tab.
								if (!l_cf.isVisible && ScrollOffset < Sheets.Count - 1)
								{
									ScrollOffset++;
									NotifyLeftTabChanged();
									m_ahf();
									l_cb = GetColumnHeaderPane();
									l_bo2 = TabStripInsertTab ? l_cb.ItemBoundsCount - 1 : l_cb.ItemBoundsCount;
								}
								l_cd = l_bo2;
							}
							else
							{
								// If no tab contains X, the loop ends with the slot equal to the
								// count, which is the end position.
								l_cd = 0;
								for (; l_cd < l_bo2; l_cd++)
								{
									l_cc = l_cb.GetItemBounds(l_cd);
									if (l_cc.X <= a.X && a.X < l_cc.X + l_cc.Width)
										break;
								}
							}
						}
						else
						{
							if (a.X > l_cc.X + l_cc.Width)
							{
								if (ScrollOffset > 0)
								{
									ScrollOffset--;
									NotifyLeftTabChanged();
									m_ahf();
									l_cb = GetColumnHeaderPane();
									l_bo2 = TabStripInsertTab ? l_cb.ItemBoundsCount - 1 : l_cb.ItemBoundsCount;
								}
								l_cd = 0;
							}
							else if (a.X < l_ce.LeftEdge)
							{
								if (!l_cf.isVisible && ScrollOffset < Sheets.Count - 1)
								{
									ScrollOffset++;
									NotifyLeftTabChanged();
									m_ahf();
									l_cb = GetColumnHeaderPane();
									l_bo2 = TabStripInsertTab ? l_cb.ItemBoundsCount - 1 : l_cb.ItemBoundsCount;
								}
							}
							else
							{
								l_cd = 0;
								for (; l_cd < l_bo2; l_cd++)
								{
									l_cc = l_cb.GetItemBounds(l_cd);
									if (l_cc.X <= a.X && a.X < l_cc.X + l_cc.Width)
										break;
								}
							}
						}

						// Maps the slot to a sheet index. The end slot means one past the last
						// tab's index: with tabs indexed 4, 5 and 6, slot 3 gives 7.
						int l_cg = l_cd < l_bo2 ? l_cb.GetItemBounds(l_cd).Index : l_cb.GetItemBounds(l_bo2 - 1).Index + 1;

						// Work is redone only when the drop index or the slot changed; otherwise
						// only the cursor is refreshed.
						if (DropTargetIndex == -1 || l_cg != DropTargetIndex || DragTargetIndex != l_cd)
						{
							if (DropTargetIndex == -1 || l_cg != DropTargetIndex)
							{
								bool l_ch = false;
								int l_ci = l_cg;
								// A target after the source is reduced by one, so the index is
								// counted with the source sheet left out. For example, source 2
								// and target 5 give 4.
								if (l_ci > DragSourceSheetIndex)
								{
									l_ci--;
								}

								// A true result clears both drag flags, and a true l_ch shows the
								// No cursor. Either way, the drop index and the blocked state are
								// recorded for the next move.
								if (Owner.m_gn(DragSourceSheetIndex, l_ci, out l_ch))
								{
									IsTabMoveArmed = false;
									IsDirtyLayout = false;
								}
								else if (l_ch)
								{
									spreadControl.Cursor = Cursors.No;
								}
								else
								{
									if (spreadControl.Cursor != CurrentCursor)
									{
										spreadControl.Cursor = CurrentCursor;
									}
									DragTargetIndex = l_cd;
								}

								DropTargetIndex = l_cg;
								IsDropBlocked = l_ch;
							}
							else if (IsDropBlocked)
								spreadControl.Cursor = Cursors.No;
							else
							{
								if (spreadControl.Cursor != CurrentCursor)
									spreadControl.Cursor = CurrentCursor;
							}
							m_ahf();
						}
						else if (IsDropBlocked)
							spreadControl.Cursor = Cursors.No;
						else
						{
							if (spreadControl.Cursor != CurrentCursor)
							{
								spreadControl.Cursor = CurrentCursor;
								m_ahf();
							}
						}
					}

					// While the drag is active, the method returns here so the cursor and tips
					// below are left alone.
					if (IsDirtyLayout) return;
				}
			}
			catch (System.Exception)
			{
				throw;
			}

			if (!IsDirtyLayout)
			{
				if (BaseCursor != null)
					spreadControl.Cursor = BaseCursor;
				else
					spreadControl.Cursor = Cursors.Arrow;
			}

			// Over a tab, a change of tab hides the old tip and records the new index, and the
			// timer restarts on every move. Away from the tabs, the tip is hidden.
			if (TextTipPolicy != TextTipPolicy.Off)
			{
				TabStripLayout l_ck = GetColumnHeaderPane();
				TabItemBounds l_cl = l_ck.HitTestItem(a.X, a.Y);

				if (l_cl != null)
				{
					if (TipViewIndex != l_cl.Index)
					{
						HideTip();
						TipViewIndex = l_cl.Index;
					}
					
					StartTipTimer();
				}
				else
					HideTip();
			}

			if (activeCellNote != null)
			{
				SheetView l_cl = GetSheetView();
				activeCellNote.Visible = false;
				activeCellNote = null;
				// After the note closes, every view of the sheet except the last in SpreadViews is
				// repainted.
				if (l_cl != null && l_cl.SpreadViews.Count > 1)
				{
					for (int t = 0; t < l_cl.SpreadViews.Count - 1; t++)
					{
						((SpreadView)l_cl.SpreadViews[t]).spreadControl.Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Returns null outside Bounds. It finds the row segment at y, then recurses into a child
		/// view that shares this root, contains the point and whose parent row is that segment's
		/// model row. If no child matches, it returns this view.
		/// </summary>
		internal SpreadView FindViewAtPoint(int a, int b)
		{
			if (!Bounds.Contains(a, b))
				return null;

			int l_bp = 0;
			SheetSegment l_bq = null;
			for (l_bp = 0; l_bp < GetRowHeaderPane(true).ColumnCount; l_bp++)
			{
				GetRowPane(l_bp, true);

				SegmentList l_bo = GetRowCell(l_bp);
				if (l_bo != null)
				{
					l_bq = l_bo.GetSegmentAt(b);
					if (l_bq != null)
						break;
				}
			}

			if (l_bp < GetRowHeaderPane(true).ColumnCount && l_bq != null)
			{
				for (int l_br = 0; l_br < childViews.Count; l_br++)
				{
					SpreadView l_bs = GetChildSpreadView(l_br);
					SheetView l_bt = l_bs.GetSheetView();
					if (l_bt != null && l_bt.GetRootSheet() == GetRootWorkbook().GetSheetView())
					{
						if (l_bs.Bounds.Contains(a, b) && l_bt.ParentRowIndex == GetSheetView().GetModelRowFromViewRow(l_bq.Index))
						{
							return l_bs.FindViewAtPoint(a, b);
						}
					}
				}
			}

			return this;
		}

		internal void RefreshChartOverlay(EventArgs a)
		{
            if (spreadControl.windowlessElement != null)
            {
                spreadControl.EnableChartTooltip(spreadControl.windowlessElement);
            }
		}

		/// <summary>
		/// If the mouse is inside the editor, the hover reset is skipped, but the chart reset at
		/// the end still runs.
		/// </summary>
		internal void ResetHoverState(EventArgs a)
		{
			Point l_bo = Control.MousePosition;
			Rectangle l_bp;
			bool l_inEditor = false;

			if (editorControl != null)
			{
				l_bp = editorControl.ClientRectangle;
				if (l_bp.Contains(editorControl.PointToClient(l_bo)))
					l_inEditor = true;
			}

			if (!l_inEditor)
			{
				DescriptionPopup l_bq = NoteWindow;
				Timer l_br = tooltipTimer;

				// The tooltip is hidden before the timer stops, so a tip that is already showing
				// does not stay up.
				if (l_br != null && l_br.Enabled)
				{
					// Make sure that the tip is hidden!!
					ToolTip l_bu = spreadControl.GetMouseToolTip(false);
					if (l_bu != null)
						l_bu.Hide(spreadControl);

					l_br.Stop();
				}

				// The note window is closed only when the mouse is outside its bounds.
				if (l_bq != null && l_bq.Visible)
				{
					l_bp = l_bq.Bounds;
					if (!l_bp.Contains(l_bo))
						l_bq.m_d();
				}
				if (spreadControl.Features.EnhancedShapeEngine)
				{
					spreadControl._shapeRenderer.m_cg();
				}
				HoveredTabButton2 = TabStripButton.None;
				m_ahf();
				// Cells are invalidated while the hover fields still hold their old indices.
				// Clearing the fields first would leave the highlight painted.
				if (HoverRowHeaderRow != -1)
					InvalidateRowHeaderCells(HoverRowHeaderRow, -1, 1, -1);
				if (HoverColumnHeaderColumn != -1)
					InvalidateColumnHeaderCells(-1, HoverColumnHeaderColumn, -1, 1);
				if (HoverColumnFooterColumn != -1)
					InvalidateColumnFooterCells(-1, HoverColumnFooterColumn, -1, 1);
				if (HoverFilterBarColumn != -1)
					InvalidateFilterBar(HoverFilterBarColumn, 1);
				if (HoverCellRow != -1 || HoverColumnHeaderColumn != -1 || HoverColumnFooterColumn != -1 || HoverFilterBarColumn != -1)
					InvalidateCells(HoverCellRow, HoverCellColumn, 1, 1);
				IsColumnHeaderActive = false;
				IsRowHeaderSelecting = false;
				IsColumnHeaderSelecting = false;
				IsColumnFooterActive = false;
				IsCellSelecting = false;
				IsFilterBarSelecting = false;
				HoverRowHeaderRow = -1;
				HoverColumnHeaderColumn = -1;
				HoverFilterBarColumn = -1;
				HoverColumnFooterColumn = -1;
				HoverCellRow = HoverCellColumn = -1;
				AnchorRow3 = AnchorColumn3 = -1;
				AnchorPane = -1;
				DragRowIndex = -1;
				InvalidateCorner();
			}

			if (spreadControl != null)
			{
				// The chart object comes from the shape renderer's chart AssociatedObject when the
				// enhanced engine is on, and from the windowless element otherwise.
				object l_br = null;
				if (spreadControl.Features.EnhancedShapeEngine)
				{
					if(spreadControl._shapeRenderer._w is GrapeCity.Spreadsheet.Charts.ChartObject)
					{
						l_br = ((GrapeCity.Spreadsheet.Charts.ChartObject)spreadControl._shapeRenderer._w).AssociatedObject;
					}
				}
				else
				{
					l_br = spreadControl.windowlessElement;
				}

				if (l_br != null)
				{
					ResetChartState(l_br);
				}
			}
		}

		/// <summary>
		/// Returns the first row from a onward whose group differs from row a's group, or -1 if
		/// there is none or b is null. With rows 0 to 2 in one group and row 3 in the next, a = 1
		/// gives 3.
		/// </summary>
		private int FindNextGroupBoundary(int a, Model.IGroupFooterSupport b)
		{
			int l_bp = -1;
			Model.Group l_bq = b != null ? b.GetGroup(a) : null;
			if (b != null)
			{
				for (int l_br = a; l_br < b.RowCount; l_br++)
				{
					if (b.GetGroup(l_br) != l_bq)
					{
						l_bp = l_br;
						break;
					}
				}
			}

			return l_bp;
		}

		/// <summary>
		/// Returns the first group footer row at or after a, or -1 if there is none.
		/// </summary>
		private int FindNextGroupFooter(int a, Model.IGroupFooterSupport b)
		{
			int l_bp = -1;
			if (b != null)
			{
				for (int l_bq = a; l_bq < b.RowCount; l_bq++)
				{
					if (b.IsGroupFooter(l_bq))
					{
						l_bp = l_bq;
						break;
					}
				}
			}

			return l_bp;
		}

		/// <summary>
		/// Scans backward from a, including a itself, for a group row, and returns -1 if none is
		/// found.
		/// </summary>
		private int FindPreviousGroupRow(int a, Model.IGroupFooterSupport b)
		{
			int l_bp = -1;
			if (b != null)
			{
				for (int l_bq = a; l_bq >= 0; l_bq--)
				{
					if (b.IsGroup(l_bq))
					{
						l_bp = l_bq;
						break;
					}
				}
			}
			return l_bp;
		}

		/// <summary>
		/// Does nothing while layout is suspended. Otherwise it runs the move handling, then clears
		/// a pending refresh by hiding the mouse tooltip with 200, unless the filter bar is being
		/// selected.
		/// </summary>
		internal void HandleMouseRelease(MouseEventArgs a)
		{
			if (LayoutSuspended) return;

			HandleMouseMove2(a);

			if (NeedsRefresh && !IsFilterBarSelecting)
			{
				HideTooltipForMouse(null, 200);
				NeedsRefresh = false;
			}
		}
    }
}
