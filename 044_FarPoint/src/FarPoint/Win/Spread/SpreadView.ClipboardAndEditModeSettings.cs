/*
 * Shows a delayed text tip when the pointer rests on a sheet tab or on a cell, header or footer
 * cell, and exposes the view's clipboard, auto-fit, editing and selection options. SetTipTarget
 * records the area, row, column and anchor point under the pointer and starts the tip timer if
 * CanShowTip allows it. When the timer fires, OnTipTimerTick measures the tab or cell text against
 * the space available. It then lets the control veto or adjust the tip through ShouldShowTextTip,
 * and shows or hides it. Parent form Closing/Closed handlers, attached once by
 * HookParentFormEvents, end editing while the form closes, and several option setters push their
 * value down to the SpreadView instances held in childViews.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{

    /// <summary>
    /// Represents a class used with a <see cref="RalraNo"/> control. 
    /// </summary>
    public partial class SpreadView: ISerializable, IDisposable, IFormulaContext
    {
        #region Methods

        /// <summary>
        /// Timer callback that builds the tip. A TipViewIndex other than -1 selects the sheet-tab
        /// path. Otherwise it uses currentSheetIndex, currentColumnIndex, TipRowIndex and
        /// TipColumnIndex, stored by SetTipTarget, to pick the row header, column header, footer or
        /// data area. Every exception raised while hit-testing, measuring or running the show-tip
        /// handler ends in HideTextTip instead of escaping the timer.
        /// </summary>
        private void OnTipTimerTick(Object myObject,
                EventArgs myEventArgs)
        {
            try
            {
                // The flag stays false, letting the tip work run, when the control has no parent
                // form, or when the form holds focus and ActionButton is hidden. In every other
                // case this tick does nothing at all.
                bool isSpreadFormClosed = false;
                Form formOfSpread = spreadControl.FindForm();
                if (formOfSpread == null || formOfSpread.ContainsFocus && !ActionButton.Visible)
                {
                    isSpreadFormClosed = false;
                }
                else
                {
                    isSpreadFormClosed = true;
                }

                if (isSpreadFormClosed == false)
                {
                    // With no sheets there is neither a tab nor a cell to describe, so any visible
                    // tip is hidden and the tick ends.
                    if (spreadControl.Sheets.Count == 0)
                    {
                        HideTextTip();
                        return;
                    }

                    // SetTipTarget always resets TipViewIndex to -1, so a cell target set there
                    // always takes the else branch below.
                    if (this.TipViewIndex != -1)
                    {
                        // The screen mouse position is converted to client coordinates and
                        // hit-tested against the pane from GetColumnHeaderPane, giving tab bounds
                        // whose Index names the sheet.
                        Point pt = this.spreadControl.PointToClient(Control.MousePosition);
                        TabItemBounds hitTestResult = GetColumnHeaderPane().HitTest(pt.X, pt.Y);
                        // Only an index inside the sheet collection is used, so the Sheets lookup
                        // below stays in range. A miss or an index past the last sheet hides the
                        // tip.
                        if (hitTestResult != null && hitTestResult.Index < spreadControl.Sheets.Count)
                        {
                            int iSheetIndex = hitTestResult.Index;
                            string strSheetName = this.spreadControl.Sheets[iSheetIndex].SheetName;
                            // With a renderer that implements ITabStripLayout, the tip appears
                            // only when the measured tab text runs past the strip. Any other
                            // renderer shows the full sheet name without measuring.
                            if ((InterfaceRenderer != null) && (InterfaceRenderer is ITabStripLayout))
                            {
                                bool bLocaleSetExcelLTR = IsLeftToRight();
                                GridLayout rcStrip = GetRowHeaderPane(true);

                                // This Graphics exists only for MeasureTabText and is disposed
                                // right after measuring.
                                Graphics graphics = this.spreadControl.CreateGraphics();
                                // True only for an index above 0 that lies within sheetViews and
                                // whose worksheet is not FullyProtected. Index 0 always yields
                                // false.
                                bool isProtected = iSheetIndex > 0
                                    && iSheetIndex < this.sheetViews.Count
                                    && this.sheetViews[iSheetIndex].Worksheet.ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.FullyProtected;
                                bool isInactiveSelected;
                                // Both fonts are fetched for the tab. The out flags say whether
                                // each font is in its selected state, which decides below whether
                                // the flat renderer's ActiveFontStyle is overridden.
                                Font fontTabTextInactive = spreadControl.TabStrip.GetInactiveSheetFont(iSheetIndex, true, isProtected, out isInactiveSelected);
                                bool isActiveSelected;
                                Font fontTabTextActive = spreadControl.TabStrip.GetActiveSheetFont(iSheetIndex, true, isProtected, out isActiveSelected);
                                // For a FlatInterfaceRenderer, ActiveFontStyle is switched to the
                                // style of the font that applies to this tab (active or inactive)
                                // so the measurement uses that style. The previous style is kept
                                // in oldStyle and put back once measuring is done.
                                FlatInterfaceRenderer flatRenderer = InterfaceRenderer as FlatInterfaceRenderer;
                                FontStyle oldStyle = FontStyle.Regular;
                                if (flatRenderer != null)
                                {
                                    oldStyle = flatRenderer.ActiveFontStyle;
                                    if (iSheetIndex == ActiveSheetIndex)
                                    {
                                        if (isActiveSelected)
                                            flatRenderer.ActiveFontStyle = fontTabTextActive.Style;
                                    }
                                    else if (isInactiveSelected)
                                    {
                                        flatRenderer.ActiveFontStyle = fontTabTextInactive.Style;
                                    }
                                }
                                // MeasureTabText returns the rectangle the sheet name occupies
                                // inside the hit-tested tab bounds, given placement, text
                                // direction, enabled state and the two fonts.
                                RectangleF rcTestText =
                                    ((ITabStripLayout)InterfaceRenderer).MeasureTabText(graphics, iSheetIndex, strSheetName,
                                                               hitTestResult.X, hitTestResult.Y,
                                                               hitTestResult.Width, hitTestResult.Height,
                                                               true, iSheetIndex == ActiveSheetIndex,
                                                               this.tabStripPlacement, 
                                                               bLocaleSetExcelLTR, this.spreadControl.Enabled,
                                                               fontTabTextInactive, fontTabTextActive);
                                if (flatRenderer != null)
                                {
                                    flatRenderer.ActiveFontStyle = oldStyle;
                                }

                                graphics.Dispose();
                                // Left-to-right, the text overflows when its right edge passes
                                // LeftEdge + RightEdge of the layout. Right-to-left, it overflows
                                // when its left edge is before LeftEdge. Example: LeftEdge 20,
                                // RightEdge 300 and a text Right of 330 in left-to-right gives 330
                                // > 320, so the full name is shown with the tab width.
                                if ((bLocaleSetExcelLTR == true) && (rcTestText.Right > (rcStrip.LeftEdge + rcStrip.RightEdge)) ||
                                    (bLocaleSetExcelLTR == false) && (rcTestText.Left < rcStrip.LeftEdge))
                                {
                                    ShowTip(
                                        Control.MousePosition, false, strSheetName, true, hitTestResult.Width,
                                        false, false);
                                }
                            }
                            else
                            {
                                ShowTip(
                                    Control.MousePosition, false, strSheetName, true, hitTestResult.Width, false, false);
                            }
                        }
                        else
                        {
                            HideTextTip();
                        }
                    }
                    else
                    {
                        // A negative row or column means there is no cell target, the same
                        // condition CanShowTip checks, so the tip is hidden.
                        if ((this.TipRowIndex < 0) || (this.TipColumnIndex < 0))
                        {
                            HideTextTip();
                        }
                        else
                        {
                            // test_x and test_y are the right and bottom limits of the
                            // tip-sensitive region. test_y is Bounds.Y + Bounds.Height minus the
                            // larger of FrameWidth and BottomEdge, e.g. 0 + 400 - max(17, 12) =
                            // 383. A pointer outside hides ActionButton and leaves without
                            // touching the timer.
                            GridLayout sheetArea = GetRowHeaderPane(true);
                            int test_x = this.clientBounds.X + Bounds.Width - sheetArea.FrameY;
                            int test_y = Bounds.Y + Bounds.Height - Math.Max(sheetArea.FrameWidth, sheetArea.BottomEdge);
                            Point ptMouse = spreadControl.PointToClient(Control.MousePosition);
                            if ((ptMouse.X < 0) || (ptMouse.X >= test_x) || (ptMouse.Y < 0) || (ptMouse.Y >= test_y))
                            {
                                if (ActionButton.Visible)
                                {
                                    ActionButton.Hide();
                                }

                                return;
                            }

                            // These locals are filled by whichever area branch runs. font starts
                            // as the control font and is replaced only when the composite style
                            // carries its own font.
                            SheetView view = GetSheetView();
                            StyleInfo style = null;
                            object valueOfCell = null;
                            string strOfValue = null;
                            Font font = spreadControl.Font;
                            GridLine glHorizontal = null;
                            GridLine glVertical = null;

                            bool bOverrode = false;

                            // One Graphics serves the reserved-area test, the cell type
                            // measurement and the later MeasureString call.
                            using (Graphics graphics = spreadControl.CreateGraphics())
                            {
                                CellType.ICellType cellType;
                                StringFormat stringFormat;
                                int cellWidthPixels;

                                // Find out what the style is.
                                if (currentColumnIndex == HitTestHorizontalOffset)
                                {
                                    // Row header branch. The view row is mapped to its model row
                                    // for the style lookup, and the alternating-row index is
                                    // TipRowIndex modulo AltRowCount (row 5 with AltRowCount 2
                                    // gives 1).
                                    glHorizontal = view.RowHeaderHorizontalGridLine;
                                    glVertical = view.RowHeaderVerticalGridLine;
                                    style = view.Models.RowHeaderStyle.GetCompositeInfo(view.GetModelRowFromViewRow(TipRowIndex), TipColumnIndex, TipRowIndex % view.Models.RowHeaderStyle.AltRowCount, null);

                                    // True only when the renderer supports shrink-to-fit with it
                                    // switched on, and is not a word-wrapping renderer with
                                    // WordWrap on. In that case no display string is built and
                                    // strOfValue stays null.
                                    bool wordWrap = style.Renderer is CellType.IShrinkToFitSupport shrink && shrink.ShrinkToFit && (!(style.Renderer is IWordWrapSupport wrap) || (wrap != null && !wrap.WordWrap));
                                    if(!wordWrap)
                                    {
                                        {
                                            // A fresh StyleInfo is filled from
                                            // RowHeaderStyleModel. A RowHeaderRenderer takes the
                                            // row label, other renderers the stored header value.
                                            // A formatter turns that value into text, otherwise
                                            // ToString is used, and null stays null.
                                            var info = new StyleInfo();
                                            int sheetRow = view.GetModelRowFromViewRow(TipRowIndex);
                                            view.RowHeaderStyleModel.GetCompositeInfo(sheetRow, TipColumnIndex, TipRowIndex % view.RowHeaderStyleModel.AltRowCount, info);
                                            object rcValue = info.Renderer is CellType.RowHeaderRenderer ? view.GetRowLabel(TipRowIndex, TipColumnIndex) : view.GetRowHeaderValue<object>(TipRowIndex, TipColumnIndex);
                                            if (info.Formatter != null)
                                            {
                                                strOfValue = info.Formatter.Format(rcValue);
                                            }
                                            else
                                            {
                                                strOfValue = rcValue == null ? null : rcValue.ToString();
                                            }
                                        }
                                    }
                                    // The raw header cell value is what the cell type measures
                                    // later. When it is null, the formatted string stands in, so a
                                    // header that only shows a label still has a value to measure.
                                    valueOfCell = view.RowHeader.Cells[TipRowIndex, TipColumnIndex].Value;
                                    if (valueOfCell == null)
                                    {
                                        valueOfCell = strOfValue;
                                    }
                                    if (style.Font != null)
                                    {
                                        font = style.Font;
                                    }
                                }
                                else if (currentSheetIndex == HitTestHorizontalOffset)
                                {
                                    // Column header branch, mirroring the row header one but
                                    // mapping the view column to its model column instead of the
                                    // row.
                                    glHorizontal = view.ColumnHeaderHorizontalGridLine;
                                    glVertical = view.ColumnHeaderVerticalGridLine;
                                    style = view.Models.ColumnHeaderStyle.GetCompositeInfo(TipRowIndex, view.GetModelColumnFromViewColumn(TipColumnIndex), TipRowIndex % view.Models.ColumnHeaderStyle.AltRowCount, null);

                                    bool wordWrap = style.Renderer is CellType.IShrinkToFitSupport shrink && shrink.ShrinkToFit && (!(style.Renderer is IWordWrapSupport wrap) || (wrap != null && !wrap.WordWrap));
                                    if(!wordWrap)
                                    {
                                        {
                                            var info = new StyleInfo();
                                            view.ColumnHeaderStyleModel.GetCompositeInfo(TipRowIndex, view.GetModelColumnFromViewColumn(TipColumnIndex), TipRowIndex % view.ColumnHeaderStyleModel.AltRowCount, info);
                                            // A ColumnHeaderRenderer takes the column label, any
                                            // other renderer the stored column header value, then
                                            // the same format-or-ToString rule applies.
                                            object ciValue = info.Renderer is CellType.ColumnHeaderRenderer ? view.GetColumnLabel(TipRowIndex, TipColumnIndex) : view.GetColumnHeaderValue<object>(TipRowIndex, TipColumnIndex);
                                            if (info.Formatter != null)
                                            {
                                                strOfValue = info.Formatter.Format(ciValue);
                                            }
                                            else
                                            {
                                                strOfValue = ciValue == null ? null : ciValue.ToString();
                                            }
                                        }
                                    }
                                    valueOfCell = view.ColumnHeader.Cells[TipRowIndex, TipColumnIndex].Value;
                                    if (valueOfCell == null)
                                    {
                                        valueOfCell = strOfValue;
                                    }
                                    if (style.Font != null)
                                    {
                                        font = style.Font;
                                    }
                                }
                                else if (currentSheetIndex == FooterArea)
                                {
                                    // Footer branch. The text comes from GetColumnFooterText and
                                    // is passed through the formatter when there is one. Unlike
                                    // the header branches, a null footer cell value is not
                                    // replaced by that string.
                                    glHorizontal = view.ColumnFooterHorizontalGridLine;
                                    glVertical = view.ColumnFooterVerticalGridLine;
                                    style = view.Models.ColumnFooterStyle.GetCompositeInfo(TipRowIndex, view.GetModelColumnFromViewColumn(TipColumnIndex), TipRowIndex % view.Models.ColumnFooterStyle.AltRowCount, null);

                                    bool wordWrap = style.Renderer is CellType.IShrinkToFitSupport shrink && shrink.ShrinkToFit && (!(style.Renderer is IWordWrapSupport wrap) || (wrap != null && !wrap.WordWrap));
                                    if (!wordWrap)
                                    {
                                        {
                                            string cfTextValue = view.GetColumnFooterText(TipRowIndex, TipColumnIndex);
                                            var info = new StyleInfo();
                                            view.ColumnFooterStyleModel.GetCompositeInfo(TipRowIndex, view.GetModelColumnFromViewColumn(TipColumnIndex), TipRowIndex % view.ColumnFooterStyleModel.AltRowCount, info);
                                            if (info.Formatter != null)
                                            {
                                                strOfValue = info.Formatter.Format(cfTextValue);
                                            }
                                            else
                                            {
                                                strOfValue = cfTextValue;
                                            }
                                        }
                                    }
                                    valueOfCell = view.ColumnFooter.Cells[TipRowIndex, TipColumnIndex].Value;
                                    if (style.Font != null)
                                    {
                                        font = style.Font;
                                    }
                                }
                                else
                                {
                                    // Data area branch. Both the row and the column are mapped to
                                    // model indexes before the composite style is read from
                                    // StyleModel.
                                    glHorizontal = view.HorizontalGridLine;
                                    glVertical = view.VerticalGridLine;
                                    style = view.StyleModel.GetCompositeInfo(view.GetModelRowFromViewRow(TipRowIndex), view.GetModelColumnFromViewColumn(TipColumnIndex), TipRowIndex % view.StyleModel.AltRowCount, null);
                                    // With NeedsRefresh set and hyperLinkText null, a
                                    // HyperLinkCellType supplies LinkToolTips[linkTipIndex] as the
                                    // tip text when that index is inside the array. In every other
                                    // NeedsRefresh case strOfValue stays null.
                                    if (NeedsRefresh)
                                    {
                                        if (hyperLinkText == null)
                                        {
                                            if (style.CellType is CellType.HyperLinkCellType)
                                            {
                                                CellType.HyperLinkCellType hyperLinkCellType = (CellType.HyperLinkCellType)style.CellType;
                                                if (hyperLinkCellType.LinkToolTips != null && hyperLinkCellType.LinkToolTips.Length != 0 && linkTipIndex < hyperLinkCellType.LinkToolTips.Length)
                                                {
                                                    strOfValue = hyperLinkCellType.LinkToolTips[linkTipIndex];
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The cell text is fetched unless four checks all pass:
                                        // the cell type shrinks to fit, does not word-wrap, is not
                                        // multiline, and, for an EditBaseCellType, has no text
                                        // indent and no string trimming. When all pass, strOfValue
                                        // stays null and nothing is measured.
                                        if (style.CellType is CellType.IShrinkToFitSupport shrink && shrink.ShrinkToFit
                                            && (!(style.CellType is CellType.IWordWrapSupport wrap) || wrap != null && !wrap.WordWrap)
                                            && (!(style.CellType is CellType.IMultilineSupport muli) || muli != null && !muli.Multiline)
                                            && (!(style.CellType is CellType.EditBaseCellType editBase)
                                                || editBase.TextIndent == 0 && editBase.StringTrim == StringTrimming.None))
                                        {
                                            // no string need
                                        }
                                        else
                                        {
                                            strOfValue = view.GetText(TipRowIndex, TipColumnIndex);
                                        }
                                    }

                                    // The unformatted value goes to the cell type for both the
                                    // reserved-location test and preferred-size measuring.
                                    valueOfCell = view.GetValue(TipRowIndex, TipColumnIndex);

                                    if (style.Font != null)
                                    {
                                        font = style.Font;
                                    }
                                }

                                // A style without a cell type falls back to the active skin's
                                // renderer for the area, taken only if it implements ICellType.
                                // Column header and footer are tested before the row header here,
                                // while the style branches above test the row header first.
                                cellType = style.CellType;
                                if (cellType == null)
                                {
                                    if (currentSheetIndex == HitTestHorizontalOffset)
                                    {
                                        cellType = spreadControl.ActiveSkin.ColumnHeaderRenderer as CellType.ICellType;
                                    }
                                    else if (currentSheetIndex == FooterArea)
                                    {
                                        cellType = spreadControl.ActiveSkin.ColumnFooterRenderer as CellType.ICellType;
                                    }
                                    else if (currentColumnIndex == HitTestHorizontalOffset)
                                    {
                                        cellType = spreadControl.ActiveSkin.RowHeaderRenderer as CellType.ICellType;
                                    }
                                    else
                                    {
                                        cellType = spreadControl.ActiveSkin.Renderer as CellType.ICellType;
                                    }
                                }

                                // If the cell type has some reserved area, we don't need the tip text.
                                if (spreadControl != null && cellType != null)
                                {
                                    // The cell rectangle and an appearance copied from the style
                                    // (control font when none) are what the cell type gets to
                                    // decide whether the pointer sits on one of its own active
                                    // areas.
                                    Rectangle rect = spreadControl.GetCellRectangle(currentSheetIndex, currentColumnIndex, TipRowIndex, TipColumnIndex);
                                    Appearance appearance = new Appearance();
                                    style.GetAppearance(appearance);

                                    if (appearance.Font == null)
                                        appearance.Font = font;

                                    // Cell types implementing IReservedMouseSupport are asked with
                                    // a synthetic no-button MouseEventArgs at the pointer. Any
                                    // result other than null or the control itself counts as
                                    // reserved. Other types count as reserved when
                                    // IsReservedLocation returns non-null at the view's
                                    // ScaleDimensionX.
                                    if (cellType is IReservedMouseSupport)
                                    {
                                        object reservedObject = ((IReservedMouseSupport)cellType).GetReservedObject(new MouseEventArgs(MouseButtons.None, 0, ptMouse.X, ptMouse.Y, 0), Keys.None, rect, view, TipRowIndex, TipColumnIndex, valueOfCell);
                                        bOverrode = reservedObject != null && reservedObject != (object)this.spreadControl;
                                    }
                                    else
                                        bOverrode = cellType.IsReservedLocation(graphics, ptMouse.X, ptMouse.Y, rect, appearance, valueOfCell, view.ScaleDimensionX) != null;
                                }

                                if (bOverrode && !this.NeedsRefresh)
                                {
                                    // Don't show non-floating tip if over reserved area
                                    strOfValue = string.Empty;
                                }

                                // Near alignment plus MeasureTrailingSpaces and FitBlackBox are
                                // the settings the measuring notes below depend on. The same
                                // format is reused for MeasureString after the event.
                                stringFormat = new StringFormat();
                                stringFormat.Alignment = StringAlignment.Near;
                                stringFormat.LineAlignment = StringAlignment.Near;
                                stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                                stringFormat.FormatFlags |= StringFormatFlags.FitBlackBox;

                                // Get the column width of the cell.
                                if (currentColumnIndex == HitTestHorizontalOffset)
                                {
                                    // Row header width uses the skin's default row header column
                                    // width when the axis has no size, while other areas use
                                    // GetColumnWidth. With DisplayFormulas on, the width is
                                    // doubled, e.g. 64 becomes 128.
                                    cellWidthPixels = view.GetAxisSizeOrDefault(TipColumnIndex, spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth);
                                }
                                else
                                {
                                    cellWidthPixels = view.GetColumnWidth(TipColumnIndex);
                                }
                                if (view.Worksheet.View.DisplayFormulas)
                                {
                                    cellWidthPixels *= 2;
                                }

                                // estWidth gives the start and width of the cell or span under the
                                // pointer, looked up per area. The corner is used when both area
                                // indexes equal HitTestHorizontalOffset. No lookup happens when
                                // currentColumnIndex equals HitTestHorizontalOffset and
                                // currentSheetIndex equals FooterArea.
                                CellSpan estWidth = null;
                                if (currentColumnIndex == HitTestHorizontalOffset && currentSheetIndex == HitTestHorizontalOffset)
                                {
                                    estWidth = GetCornerRectangleAt(ptMouse.X, ptMouse.Y);
                                }
                                else if (currentColumnIndex != HitTestHorizontalOffset || currentSheetIndex != FooterArea)
                                {
                                    if (currentColumnIndex == HitTestHorizontalOffset)
                                    {
                                        estWidth = GetRowHeaderCellStart(currentSheetIndex, TipRowIndex, TipColumnIndex);
                                    }
                                    else if (currentSheetIndex == HitTestHorizontalOffset)
                                    {
                                        estWidth = GetColumnHeaderCellStart(currentColumnIndex, TipRowIndex, TipColumnIndex);
                                    }
                                    else if (currentSheetIndex == FooterArea)
                                    {
                                        estWidth = GetRowHeaderCellRowStart(currentColumnIndex, TipRowIndex, TipColumnIndex);
                                    }
                                    else
                                    {
                                        estWidth = GetCellStart(currentSheetIndex, currentColumnIndex, TipRowIndex, TipColumnIndex);
                                    }
                                }

                                // A span wider than one column replaces the column width, so text
                                // in merged cells is compared with the whole span: a 64-pixel
                                // column inside a 192-pixel span gives 192.
                                if (estWidth != null && estWidth.Width > cellWidthPixels)
                                {
                                    cellWidthPixels = estWidth.Width;
                                }

                                // The width is recomputed through GetCellBounds with the style
                                // border and the area's grid lines, and only the resulting Width
                                // is kept for the overflow comparison.
                                cellWidthPixels = GetCellBounds(view, style.Border, glVertical, glHorizontal, 0, 0, cellWidthPixels, 1).Width;
                                // leftAmt is the character count of the tip string and rightAmt
                                // its measured pixel width. testWidth starts at FillTipDuration
                                // and becomes the width handed to the tip.
                                int rightAmt = 0;
                                int leftAmt = 0;
                                int testWidth = FillTipDuration;

                                // A null string becomes empty so the later Equals and Substring
                                // calls never see null.
                                if (strOfValue != null)
                                {
                                    leftAmt = strOfValue.Length;
                                }
                                else
                                {
                                    strOfValue = "";
                                }

                                // Measuring is skipped over a reserved area or for empty text,
                                // which leaves rightAmt at 0 and testWidth at FillTipDuration.
                                if (!bOverrode)
                                {
                                    if (leftAmt > 0)
                                    {
                                        System.Drawing.SizeF sizeString;
                                        // 1) Text string's width includes right spaces so trailing space option added.
                                        // 2) FitBlackBox flag has to be set to get wider number to width, otherwise usually
                                        //    the value gets less enough to hide itself under grid line.
                                        // 3) MeasureCharacterRanges won't measue the characters over 32,000 along width.
                                        if (cellType != null && !(cellType is UniversalCellType))
                                        {
                                            // Cell types other than UniversalCellType measure
                                            // themselves through GetPreferredSize with an
                                            // unbounded size, using a DPI-scaled copy of the
                                            // style's appearance. ResetFonts is called after
                                            // measuring.
                                            Appearance cellAppearance = style.GetAppearance(new Appearance());
                                            if (cellAppearance.Font == null)
                                                cellAppearance.Font = font;

                                            cellAppearance.ScaleDimensionX = spreadControl.ScaleFactor;
                                            cellAppearance.ApplyDpiScaling();

                                            // Only data cells ask ShouldDrawButtonAt and
                                            // CanDrawSecondaryButton. Header and footer cells
                                            // measure as if both buttons are drawn.
                                            bool bVisualElements = currentColumnIndex != HitTestHorizontalOffset && currentSheetIndex != HitTestHorizontalOffset && currentSheetIndex != FooterArea;

                                            cellAppearance.DrawPrimaryButton = bVisualElements ? ShouldDrawButtonAt(view, TipRowIndex, TipColumnIndex) : true;
                                            cellAppearance.DrawSecondaryButton = bVisualElements ? CanDrawSecondaryButton(view, TipRowIndex, TipColumnIndex) : true;

                                            sizeString = (SizeF)cellType.GetPreferredSize(graphics, new Size(int.MaxValue, int.MaxValue), cellAppearance, valueOfCell, 1f);
                                            cellAppearance.ResetFonts();
                                        }
                                        else
                                        {
                                            // This path runs for UniversalCellType or when no cell
                                            // type was found. With the Style bit clear in
                                            // LegacyBehaviors, the conditional-format result is
                                            // read. The measuring type is then the cell type
                                            // itself, else the renderer StyleBridge returns for
                                            // that format, else the shared Instance when
                                            // StyleBridge returns null.
                                            var isNotOldStyle = (Owner.LegacyBehaviors & LegacyBehaviors.Style) == 0;
                                            GrapeCity.Spreadsheet.CfExecutedResult cellExecutedResult = GrapeCity.Spreadsheet.CfExecutedResult.Empty;
                                            CellType.UniversalCellType universalCellType = null;

                                            if (isNotOldStyle)
                                            {
                                                view.GetCfExecutedResult(TipRowIndex, TipColumnIndex, out cellExecutedResult);

                                                if (cellType is CellType.UniversalCellType u)
                                                {
                                                    universalCellType = u;
                                                }
                                                else
                                                {
                                                    CellType.IRenderer cellRenderer = null;
                                                    cellRenderer = StyleBridge.GetRenderer(ref cellExecutedResult.Format);
                                                    if(cellRenderer == null)
                                                    {
                                                        universalCellType = UniversalCellType.Instance;
                                                    }
                                                    else
                                                    {
                                                        // A renderer from StyleBridge that is not a
                                                        // UniversalCellType leaves universalCellType null,
                                                        // which sends measuring to the GDI+ character-range
                                                        // path.
                                                        universalCellType = cellRenderer as CellType.UniversalCellType;
                                                    }
                                                }
                                            }

                                            if (universalCellType != null)
                                            {
                                                // Universal measuring works at the current zoom, so
                                                // the result is divided by ZoomFactor and rounded
                                                // up. A width of 150 at zoom 1.5 gives 100.
                                                float scale = view.ZoomFactor;

                                                var context = new CellPaintingContext(
                                                    GrapeCity.Native.WindowsGraphics.GetMeasuringGraphics(Owner.Workbook),
                                                    null, view, Owner.SpreadScaleMode == ScaleMode.ZoomDpiSupport,
                                                    null, false);
                                                // The context uses the workbook's measuring graphics
                                                // rather than the local Graphics, and the requested
                                                // size is a large negative value in both dimensions.
                                                sizeString = (SizeF)universalCellType.GetPreferredSize(context, new Size(-2147483647, -2147483647), ref cellExecutedResult, valueOfCell, out GrapeCity.Spreadsheet.HorizontalAlignment horz);

                                                if (scale != 1f)
                                                {
                                                    sizeString = (SizeF)new Size((int)Math.Ceiling(sizeString.Width / scale), (int)Math.Ceiling(sizeString.Height / scale));
                                                }
                                            }
                                            else
                                            {
                                                // One character range covers the whole string, so
                                                // MeasureCharacterRanges returns a single region
                                                // whose bounds give the text width.
                                                CharacterRange[] ranges = { new CharacterRange(0, leftAmt) };
                                                stringFormat.SetMeasurableCharacterRanges(ranges);

                                                // Set a proper size of font.
                                                bool scaled = !(ScaleDimensionX == ZoomFactor);
                                                Font oldFont = null;
                                                if (scaled)
                                                {
                                                    oldFont = font;
                                                    font = new Font(font.FontFamily, font.Size / spreadControl.ScaleFactor, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
                                                }

                                                // The layout box is 32000 pixels wide, the limit
                                                // noted in the comment above, and 100 pixels high.
                                                Region[] stringRegions = graphics.MeasureCharacterRanges(strOfValue.Substring(0, leftAmt), font, new RectangleF(0, 0, 32000, 100), stringFormat);
                                                if (scaled)
                                                {
                                                    font.Dispose();
                                                    font = oldFont;
                                                }

                                                RectangleF rectFString = stringRegions[0].GetBounds(graphics);
                                                // The width is the region's left offset plus its
                                                // width plus one, truncated. X 1.5 and Width 80.2
                                                // give (int)82.7 = 82.
                                                int cx = (int)(rectFString.Width + rectFString.X + 1);

                                                foreach (Region region in stringRegions)
                                                {
                                                    region.Dispose();
                                                }

                                                sizeString = new SizeF(cx, 0);
                                            }
                                        }

                                        // The measured width replaces testWidth whenever it is
                                        // larger, so the tip is never narrower than the text.
                                        rightAmt = (int)sizeString.Width;

                                        if (testWidth < rightAmt)
                                        {
                                            testWidth = rightAmt;
                                        }
                                    }
                                }

                                // The tip font object is remembered before the event so that a
                                // font replaced during ShouldShowTextTip can be detected by
                                // reference.
                                Font originalToolTipFont = TipStyle.Font;

                                // Wrapping is always requested when NeedsRefresh is set and never
                                // over a reserved area. Otherwise it is requested when the text is
                                // wider than the cell: 150 pixels of text in a 100-pixel cell
                                // gives true.
                                bool wrap1;
                                if (this.NeedsRefresh)
                                    wrap1 = true;
                                else if (bOverrode)
                                    wrap1 = false;
                                else
                                    wrap1 = (rightAmt > cellWidthPixels);

                                // The two argument sets differ only in the flag that carries
                                // NeedsRefresh. The last area flags mark row header, column header
                                // and footer targets.
                                TextTipFetchEventArgs e;
                                if (NeedsRefresh)
                                {
                                    e = new TextTipFetchEventArgs(this, strOfValue, TipRowIndex, TipColumnIndex, true, testWidth, wrap1,
                                                                 currentColumnIndex == HitTestHorizontalOffset, currentSheetIndex == HitTestHorizontalOffset, currentSheetIndex == FooterArea, false);
                                }
                                else
                                {
                                    e = new TextTipFetchEventArgs(this, strOfValue, TipRowIndex, TipColumnIndex, false, testWidth, wrap1,
                                                                 currentColumnIndex == HitTestHorizontalOffset, currentSheetIndex == HitTestHorizontalOffset, currentSheetIndex == FooterArea, false);
                                }

                                // After this call, the tip is shown only when e.ShowTip is true
                                // and e.TipText is non-empty. A width changed in the arguments is
                                // shown with auto-sizing.
                                spreadControl.ShouldShowTextTip(e);

                                bool modifiedTipWidth = false;

                                if (e.ShowTip && e.TipText != null && e.TipText.Length > 0)
                                {
                                    modifiedTipWidth = (e.TipWidth != testWidth);

                                    // The text is re-measured with MeasureString at a 1000-pixel
                                    // layout width when the font object changed while the width
                                    // stayed, or when the tip text differs. Unless the width was
                                    // changed, it is raised to at least FillTipDuration and,
                                    // without wrapping, to the measured width.
                                    if ((!ReferenceEquals(originalToolTipFont, TipStyle.Font) && testWidth == e.TipWidth) || !strOfValue.Equals(e.TipText))
                                    {
                                        SizeF stringSize = graphics.MeasureString(e.TipText, TipStyle.Font, 1000, stringFormat);

                                        if (!modifiedTipWidth)
                                        {
                                            e.TipWidth = Math.Max(e.TipWidth, FillTipDuration);
                                            if (!e.WrapText)
                                            {
                                                e.TipWidth = Math.Max(e.TipWidth, (int)stringSize.Width);
                                            }
                                        }
                                    }

                                    Point pt;
                                    // The tip is offset 10 by 25 pixels from tipX, tipY when
                                    // NeedsRefresh is set, and 10 by 15 for floating policies.
                                    // Otherwise it sits exactly on the anchor, which SetTipTarget
                                    // set to the bottom-right corner.
                                    if (NeedsRefresh)
                                    {
                                        pt = new Point(tipX + 10, tipY + 25);
                                    }
                                    else if (this.TextTipPolicy == TextTipPolicy.Floating || TextTipPolicy == TextTipPolicy.FloatingFocusOnly)
                                    {
                                        pt = new Point(tipX + 10, tipY + 15);
                                    }
                                    else
                                    {
                                        pt = new Point(tipX, tipY);
                                    }

                                    // The anchor is stored in client coordinates and converted to
                                    // screen coordinates only here, right before showing.
                                    pt = spreadControl.PointToScreen(pt);
                                    if (modifiedTipWidth)
                                    {
                                        this.ShowTipWithAutoSize(pt, true, e.TipText, false, e.TipWidth, e.WrapText, true,
                                                       false);
                                    }
                                    else
                                    {
                                        this.ShowTip(pt, true, e.TipText, true, e.TipWidth, e.WrapText, true);
                                    }
                                }
                                else
                                {
                                    // A cancelled tip or empty text hides any tip left from an
                                    // earlier target.
                                    HideTextTip();
                                }

                                graphics.Dispose();

                                if (stringFormat != null)
                                {
                                    stringFormat.Dispose();
                                }
                            }
                        }

                        // The timer is one-shot. After the cell path finishes it is stopped,
                        // unhooked, disposed and nulled, so another tip needs a new timer from
                        // StartTipTimer. The early return for a pointer outside the region, and
                        // the tab path, leave the timer as it was.
                        if (tipTimer != null)
                        {
                            tipTimer.Stop();
                            tipTimer.Tick -= new System.EventHandler(this.OnTipTimerTick);
                            tipTimer.Dispose();
                            tipTimer = null;
                        }
                    }
                }
            }
            catch (System.ArgumentOutOfRangeException)
            {
                // Out-of-range and disposed-object failures are handled exactly like the general
                // catch below: the tip is hidden and the tick ends quietly.
                HideTextTip();
            }
            catch (System.ObjectDisposedException)
            {
                HideTextTip();
            }
            catch (System.Exception)
            {
                HideTextTip();
            }
        }

        /// <summary>
        /// Records a new tip target and starts the timer. The work runs when ActionButton is
        /// hidden, when any of the area, row or column values differ from the stored ones, or when
        /// forceTipRefresh is set. rowArea is stored in currentSheetIndex and columnArea in
        /// currentColumnIndex.
        /// </summary>
        internal void SetTipTarget(int rowArea, int columnArea, int row, int col, int intopleftx, int intoplefty, int rightBottomX, int rightBottomY, int sheetAreaWidth, int sheetAreaHeight)
        {
            if (!this.ActionButton.Visible || this.currentSheetIndex != rowArea || this.currentColumnIndex != columnArea || this.TipRowIndex != row || TipColumnIndex != col || forceTipRefresh)
            {
                // A visible tip belongs to the old target, so it is hidden before the new target
                // replaces the stored indexes.
                if (this.ActionButton.Visible)
                {
                    HideTextTip();
                }
                this.currentSheetIndex = rowArea;
                this.currentColumnIndex = columnArea;
                this.TipRowIndex = row;
                this.TipColumnIndex = col;
                // Resetting TipViewIndex routes the next tick to the cell path instead of the
                // sheet-tab path.
                TipViewIndex = -1;

                // Floating policies anchor the tip at the cell's top-left point, and the tick
                // later adds an offset. Other policies anchor it at the bottom-right point and use
                // it unchanged.
                if (this.TextTipPolicy == TextTipPolicy.Floating || this.TextTipPolicy == TextTipPolicy.FloatingFocusOnly)
                {
                    tipX = intopleftx;
                    tipY = intoplefty;
                }
                else
                {
                    tipX = rightBottomX;
                    tipY = rightBottomY;
                }
                tipAnchorWidth = sheetAreaWidth;
                tipAnchorHeight = sheetAreaHeight;

                // The timer starts only when CanShowTip passes, so a negative row or column
                // records the target without scheduling a tip.
                if (CanShowTip())
                {
                    StartTipTimer();
                }
            }
        }

        /// <summary>
        /// True only when ActionButton is hidden and both tip indexes are zero or more.
        /// </summary>
        private bool CanShowTip()
        {
            if (!this.ActionButton.Visible && this.TipRowIndex >= 0 && this.TipColumnIndex >= 0)
            {
                return true;
            }

            return false;
        }


        #region Clipboard Peroperties



        /// <summary>
        /// Gets or sets the clipboard options for copying, cutting and pasting.
        /// </summary>
        [DefaultValue(FarPoint.Win.Spread.ClipboardOptions.AllHeaders)]
        public ClipboardOptions ClipboardOptions
        {
            // Reads and writes ClipboardMode directly, with no validation and no propagation to
            // child views.
            get
            {
                return ClipboardMode;
            }
            set
            {
                ClipboardMode = value;
            }
        }
        /// <summary>
        /// Gets or sets the options for which cells are sized in a column when using the auto fit function.
        /// </summary>
        [DefaultValue(PreferredSizeColumnOptions.ExcludeSpans)]
        public PreferredSizeColumnOptions AutoFitColumnOptions
        {
            // A changed value is stored, then assigned to every SpreadView found in the object
            // arrays of childViews. Each child repeats this for its own children, and entries of
            // other types are skipped. Assigning the current value does nothing.
            get { return PreferredColumnOptions; }
            set
            {
                if (PreferredColumnOptions != value)
                {
                    PreferredColumnOptions = value;
                    foreach (object[] item in childViews)
                    {
                        foreach (object tempSheet in item)
                        {
                            if (tempSheet is SpreadView)
                                ((SpreadView)tempSheet).AutoFitColumnOptions = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value specifying which cells in the intersection of a selected column and a selected row are sized in a function that automatically sizes multiple rows or columns. 
        /// </summary>
        [DefaultValue(PreferredSizeRowOptions.ExcludeSpans)]
        public PreferredSizeRowOptions AutoFitRowOptions
        {
            // Same rule as AutoFitColumnOptions: only a changed value is stored and pushed down to
            // every SpreadView in childViews.
            get { return PreferredRowOptions; }
            set
            {
                if (PreferredRowOptions != value)
                {
                    PreferredRowOptions = value;
                    foreach (object[] item in childViews)
                    {
                        foreach (object tempSheet in item)
                        {
                            if (tempSheet is SpreadView)
                                ((SpreadView)tempSheet).AutoFitRowOptions = value;
                        }
                    }
                }

            }
        }

        /// <summary>  
        /// A boolean value indicating whether or not pasting is possible when the paste operation will result in filling.
        /// True means that paste to fill is enabled. 
        /// </summary>
        [DefaultValue(false)]
        public bool ClipboardPasteToFill
        {
            // The value is kept in IsTabNavigating and read back from it, with no other side
            // effect.
            get
            {
                return IsTabNavigating;
            }
            set
            {
                IsTabNavigating = value;
            }
        }

        #endregion

        /// <summary>
        /// A boolean where true indicates that the edit mode is set permanently on, 
        /// and false indicates that the edit mode is set permanently off
        /// This permanence means that the user can no longer change edit mode 
        /// with F2, F4 or CTRL-F4. And no cell type will request edit mode.
        /// This is used, for example, in making a spreadsheet move like a database, 
        /// where edit mode should always be on.
        /// </summary>
        [DefaultValue(false)]
        public bool EditModePermanent
        {
            // The value is kept in IsClipboardBusy, and the setter acts only on a change.
            // ResetSelectionState runs before the field changes, so it receives the negation of
            // the old value. The hovered-header invalidation runs after it, and only when
            // GetActiveWorkbook returns this view.
            get { return IsClipboardBusy; }
            set
            {
                if (IsClipboardBusy != value)
                {
                    bool activeFoundSheet = this.GetActiveWorkbook() == this;
                    if (activeFoundSheet) ResetSelectionState(!EditModePermanent) ;
                    IsClipboardBusy = value;
                    if (activeFoundSheet) InvalidateHoveredHeader();
                    // Children are reached only when childViews is not null, and each nested
                    // SpreadView receives the same value through this setter.
                    if (childViews != null)
                    {
                        foreach (object[] item in childViews)
                        {
                            foreach (object tempSheet in item)
                            {
                                if (tempSheet is SpreadView)
                                    ((SpreadView)tempSheet).EditModePermanent = value;
                            }
                            }
                        }
                    // The active selection is refreshed after this view and all children hold the
                    // new value.
                    UpdateActiveSelection(false);
                }
            }
        }


        /// <summary>
        /// A close that no handler has cancelled sets formClosing and turns off both cell editing
        /// and filter bar editing before the form goes away. A cancelled close leaves editing as it
        /// is.
        /// </summary>
        private void OnParentFormClosing(object sender, CancelEventArgs e)
        {
            if (e.Cancel == false)
            {
                this.formClosing = true;
                this.EditMode = false;
                this.FilterBarEditMode = false;
            }
        }

        /// <summary>
        /// Clears the flag set during Closing once the form has actually closed.
        /// </summary>
        private void OnParentFormClosed(object sender, EventArgs e)
        {
            this.formClosing = false;
        }

        /// <summary>
        /// Attaches the close handlers at most once, guarded by closeHandlersAttached. If the
        /// control has no form yet, nothing happens and the method can be called again later.
        /// </summary>
        internal void HookParentFormEvents()
        {
            if (this.spreadControl != null)
            {
                Form formOfSpread = this.spreadControl.FindForm();

                if (formOfSpread != null
                    && this.closeHandlersAttached == false)
                {
                    formOfSpread.Closing += new CancelEventHandler(OnParentFormClosing);
                    formOfSpread.Closed += new System.EventHandler(OnParentFormClosed);
                    this.closeHandlersAttached = true;
                }
            }
        }

        /// <summary>
        /// Detaches the handlers only while closeHandlersAttached is set, from whatever form
        /// FindForm returns at that moment, and clears the flag so a later hook can attach again.
        /// </summary>
        internal void UnhookParentFormEvents()
        {
            if (this.spreadControl != null)
            {
                Form formOfSpread = this.spreadControl.FindForm();

                if (formOfSpread != null
                    && this.closeHandlersAttached == true)
                {
                    formOfSpread.Closing -= new CancelEventHandler(OnParentFormClosing);
                    formOfSpread.Closed -= new System.EventHandler(OnParentFormClosed);
                    this.closeHandlersAttached = false;
                }
            }
        }


        /// <summary>
        /// A boolean value indicating whether or not cell editing is active.
        /// </summary>
        [DefaultValue(false)]
        public bool EditMode
        {
            // Editing counts as active only while an editor control exists and editing is not
            // suspended.
            get { return !this.editSuspended && this.editorControl != null; }
            set
            {
                // Setting true while editSuspended is set takes the else branch, so
                // StopCellEditing runs in that case too. Otherwise editing starts with no initial
                // input and the IsFormulaEditing3 flag.
                if (value && !this.editSuspended)
                {
                    this.StartCellEditing(null, IsFormulaEditing3());
                }
                else
                {
                    StopCellEditing();
                }
            }
        }

        /// <summary> 
        /// Replace characters mode to start editing.
        /// </summary>
        /// <remarks>
        /// True means that whenver key stroke is pressed,
        /// the data in cell is replaced by that key.
        /// False means that the key stroke is added to the data,
        /// which use to be the case in previous versions.
        /// </remarks>
        [DefaultValue(false)]
        public bool EditModeReplace
        {
            // The value is kept in IsOverlayVisible and read back from it, with no other side
            // effect.
            get { return this.IsOverlayVisible; }
            set { this.IsOverlayVisible = value; }
        }


        /// <summary> 
        /// Gets or sets a value indicating that whether or not the active cell can be changed based on the keyboard focus.
        /// True means the active cell will follow the focus. 
        /// </summary>
        [DefaultValue(true)]
        public bool MoveActiveOnFocus
        {
            // The value is kept in IsDraggingSelection and read back from it, with no other side
            // effect.
            get { return IsDraggingSelection; }
            set { IsDraggingSelection = value; }
        }

        /// <summary>
        /// Gets a value specifying the operating mode of the spreadsheet.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal OperationMode OperationMode
        {
            // Reports the sheet's EffectiveOperationMode, falling back to Normal when no sheet
            // view exists.
            get
            {
                SheetView sheetView = GetSheetView();
                if (sheetView != null)
                    return sheetView.EffectiveOperationMode;
                else
                    return FarPoint.Win.Spread.OperationMode.Normal;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal OperationMode CurrentOperationMode
        {
            get
            {
                // Returns the sheet's configured OperationMode, not the effective one, and Normal
                // without a sheet. The setter does nothing when GetSheetView returns null.
                SheetView sheetView = GetSheetView();
                if (sheetView != null)
                    return sheetView.OperationMode;
                else
                    return FarPoint.Win.Spread.OperationMode.Normal;
            }
            set
            {
                SheetView sheetView = this.GetSheetView();
                if (sheetView != null)
                {
                    sheetView.OperationMode = value;
                }
            }
        }

        [DefaultValue(true)]
        public bool RetainSelectionBlock
        {
            get
            {
                // The value is kept in IsKeyboardSelecting. Only a change stores it and repaints
                // the view through Invalidate.
                return this.IsKeyboardSelecting;
            }
            set
            {
                if (this.IsKeyboardSelecting != value)
                {
                    this.IsKeyboardSelecting = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating that the user can select cells, rows, columns, the entire sheets or a combination.
        /// </summary>
        [DefaultValue(SelectionBlockOptions.Cells | SelectionBlockOptions.Rows | SelectionBlockOptions.Columns | SelectionBlockOptions.Sheet)]
        public SelectionBlockOptions SelectionBlockOptions
        {
            get
            {
                return this.SelectionBlockMode;
            }
            set
            {
                // Any bit outside SelectionBlockOptions.All throws InvalidEnumArgumentException
                // carrying the raw integer. Zero and any combination of defined flags are accepted
                // and stored in SelectionBlockMode.
                if ((value & (~SelectionBlockOptions.All)) != 0)
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(SelectionBlockOptions));

                this.SelectionBlockMode = value;
            }
        }

        #endregion
    }
}
