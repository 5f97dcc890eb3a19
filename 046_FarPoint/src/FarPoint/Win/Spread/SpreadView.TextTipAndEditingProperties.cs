/*
 * Shows delayed text tips for the spread view and holds a set of editing, clipboard, auto-fit,
 * operation-mode and selection-block properties. SetTipTarget records the hovered region and cell
 * coordinates and the tip point, then starts the tip timer. When the timer fires, OnTipTimerTick
 * does one of two things: it shows the sheet name when a tab's text runs past the viewport, or it
 * measures the hovered cell's or header's text against its width. In the second case it passes the
 * result through the control's RequestTextTip and then shows or hides the tip. LastTipRow,
 * LastTipColumn, LastTipFooterIndex, hoverRowIndex and hoverColumnIndex are the state shared by
 * the two methods. Several setters push their new value into each SpreadView held in childViews,
 * and the form-closing handlers only run after HookOwnerClose has attached them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A serializable object that provides all of the actual spread functionality, including painting.
    /// </summary>
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Protection mode compared with a worksheet's ProtectionMode when working out the editable
        /// flag passed to the tab font lookups; it is made by casting a number directly to the
        /// enum.
        /// </summary>
        private const GrapeCity.Spreadsheet.ProtectionMode LockedTabProtectionMode = (GrapeCity.Spreadsheet.ProtectionMode)2;

        #region tooltip

        /// <summary>
        /// Timer callback that decides which tip, if any, to show for the current hover target. It
        /// checks, in order: form focus, no sheets, the tab strip, then a cell or header. Only the
        /// cell path and the no-target path reach the timer teardown at the end; every earlier
        /// return leaves the timer as it is.
        /// </summary>
        private void OnTipTimerTick(object sender, EventArgs e)
        {
            // Every exception is caught here, so a failure while measuring or inside the fetch
            // request never leaves the tick handler; the catch only hides the tip.
            try
            {
                Form form = this.spreadControl.FindForm();
                // A null form does not block the tip. A hosted form must contain the focus, and no
                // tip may already be visible.
                if (form != null && (!form.ContainsFocus || this.toolTip.Visible))
                {
                    return;
                }
                // With no sheets there is nothing to describe, so the tip is hidden.
                if (this.spreadControl.Sheets.Count == 0)
                {
                    this.HideTextTip2();
                    return;
                }

                // Any value other than -1 selects the tab-strip path. SetTipTarget resets this to
                // -1, so a cell target set there always goes to the cell path.
                if (this.LastTipFooterIndex != -1)
                {
                    Point tabPoint = this.spreadControl.PointToClient(Control.MousePosition);
                    // Hit-tests the tab strip at the current mouse position in client coordinates;
                    // a miss, or a tab index past the sheet count, hides the tip.
                    TabLayoutBounds tab = this.GetDrawingLayer().FindBarRing(tabPoint.X, tabPoint.Y);
                    if (tab == null || tab.SheetIndex >= this.spreadControl.Sheets.Count)
                    {
                        this.HideTextTip2();
                        return;
                    }
                    int sheetIndex = tab.SheetIndex;
                    string sheetName = this.spreadControl.Sheets[sheetIndex].SheetName;
                    ITabStripLayout tabLayout = this.InterfaceRenderer as ITabStripLayout;
                    // Without an ITabStripLayout the tab text cannot be measured, so the full
                    // sheet name is shown at once, sized to the tab width.
                    if (tabLayout == null)
                    {
                        this.ShowTextTip(Control.MousePosition, false, sheetName, true, tab.Width, false, false);
                        return;
                    }
                    bool leftToRight = this.IsLeftToRight();
                    GridLayout2 tabViewport = this.GetViewportLayout(true);
                    Graphics tabGraphics = this.spreadControl.CreateGraphics();
                    // The editable flag feeds both font lookups below. It is false when the index
                    // falls outside the checked range or the worksheet uses
                    // LockedTabProtectionMode.
                    bool isEditable = sheetIndex > 0 && sheetIndex < this.sheetViews.Count
                        && ((GrapeCity.Spreadsheet.Worksheet)this.sheetViews[sheetIndex].Worksheet).ProtectionMode != LockedTabProtectionMode;
                    bool hasTabFont;
                    Font tabFont = this.spreadControl.TabStrip.GetTabFont(sheetIndex, true, isEditable, out hasTabFont);
                    bool hasActiveTabFont;
                    Font activeTabFont = this.spreadControl.TabStrip.ResolveTabFont(sheetIndex, true, isEditable, out hasActiveTabFont);
                    FlatInterfaceRenderer flatRenderer = this.InterfaceRenderer as FlatInterfaceRenderer;
                    // The flat renderer's ActiveFontStyle is swapped for the style of the font
                    // that applies: the active-tab font for the active sheet, the normal tab font
                    // otherwise, each only when a font was found. This way MeasureTabText measures
                    // with that style. The saved style is put back right after measuring.
                    FontStyle savedFontStyle = FontStyle.Regular;
                    if (flatRenderer != null)
                    {
                        savedFontStyle = flatRenderer.ActiveFontStyle;
                        if (sheetIndex == this.ActiveSheetIndex)
                        {
                            if (hasActiveTabFont)
                            {
                                flatRenderer.ActiveFontStyle = activeTabFont.Style;
                            }
                        }
                        else if (hasTabFont)
                        {
                            flatRenderer.ActiveFontStyle = tabFont.Style;
                        }
                    }
                    RectangleF textBounds = tabLayout.MeasureTabText(tabGraphics, sheetIndex, sheetName, tab.X, tab.Y, tab.Width, tab.Height, true,
                        sheetIndex == this.ActiveSheetIndex, this.tabPlacement, leftToRight, this.spreadControl.Enabled, tabFont, activeTabFont);
                    if (flatRenderer != null)
                    {
                        flatRenderer.ActiveFontStyle = savedFontStyle;
                    }
                    // The Graphics from CreateGraphics is only needed for MeasureTabText and is
                    // disposed before the display decision.
                    tabGraphics.Dispose();
                    // The tip appears only when the measured text passes the viewport body edge on
                    // the reading side: the right edge in left-to-right layout, the left edge
                    // otherwise. Example: BodyX 0 and BodyWidth 400 with text ending at 430 shows
                    // the tip, while text ending at 380 shows nothing.
                    if ((leftToRight && textBounds.Right > tabViewport.BodyX + tabViewport.BodyWidth) || (!leftToRight && textBounds.Left < tabViewport.BodyX))
                    {
                        this.ShowTextTip(Control.MousePosition, false, sheetName, true, tab.Width, false, false);
                    }
                    return;
                }

                // Cell and header path. Both tip coordinates must be zero or greater, the same
                // test CanStartTip uses; otherwise the final else hides the tip.
                if (this.LastTipRow >= 0 && this.LastTipColumn >= 0)
                {
                    GridLayout2 viewport = this.GetViewportLayout(true);
                    // The mouse must lie inside limits taken from the view bounds less the header
                    // sizes. Example: clip X 0, width 500 and row header width 40 give a right
                    // limit of 460, so mouse X 460 or more hides a visible tip and returns.
                    int rightLimit = this.clipBounds.X + this.Bounds.Width - viewport.RowHeaderWidth;
                    int bottomLimit = this.Bounds.Y + this.Bounds.Height - Math.Max(viewport.RowHeaderHeight, viewport.BodyHeight);
                    Point mouse = this.spreadControl.PointToClient(Control.MousePosition);
                    if (mouse.X < 0 || mouse.X >= rightLimit || mouse.Y < 0 || mouse.Y >= bottomLimit)
                    {
                        if (this.toolTip.Visible)
                        {
                            this.toolTip.Hide();
                        }
                        return;
                    }

                    // The hover indices carry region markers. A column marker means the row
                    // header, a row marker of HeaderRegionMarker means the column header, and
                    // FooterRegionMarker means the column footer. Both header flags at once select
                    // the corner span lookup further down.
                    bool isRowHeader = this.hoverColumnIndex == HeaderRegionMarker;
                    bool isColumnHeader = this.hoverRowIndex == HeaderRegionMarker;
                    bool isColumnFooter = this.hoverRowIndex == FooterRegionMarker;
                    bool overReservedArea = false;
                    SheetView sheet = this.GetSheetView();
                    StyleInfo style;
                    object cellValue;
                    string text = null;
                    // The control font is the fallback when the composite style carries no font.
                    Font font = this.spreadControl.Font;
                    GridLine horizontalLine;
                    GridLine verticalLine;

                    // The row header style is composed for the model row of LastTipRow; LastTipRow
                    // modulo AltRowCount picks the alternating style. Example: row 5 with
                    // AltRowCount 2 uses index 1.
                    if (isRowHeader)
                    {
                        horizontalLine = sheet.RowHeaderHorizontalGridLine;
                        verticalLine = sheet.RowHeaderVerticalGridLine;
                        style = sheet.Models.RowHeaderStyle.GetCompositeInfo(sheet.GetModelRowFromViewRow(this.LastTipRow), this.LastTipColumn,
                            this.LastTipRow % sheet.Models.RowHeaderStyle.AltRowCount, null);
                        IShrinkToFitSupport shrink = style.Renderer as IShrinkToFitSupport;
                        IWordWrapSupport wrap = style.Renderer as IWordWrapSupport;
                        // When the renderer shrinks to fit without word wrap, no label text is
                        // gathered, so text stays null and nothing is measured later.
                        if (!(shrink != null && shrink.ShrinkToFit && (wrap == null || !wrap.WordWrap)))
                        {
                            StyleInfo labelStyle = new StyleInfo();
                            sheet.RowHeaderStyleModel.GetCompositeInfo(sheet.GetModelRowFromViewRow(this.LastTipRow), this.LastTipColumn,
                                this.LastTipRow % sheet.RowHeaderStyleModel.AltRowCount, labelStyle);
                            // A RowHeaderRenderer label style uses the generated row label, and
                            // any other renderer uses the stored header value. The label style's
                            // formatter, when present, turns it into text; otherwise ToString is
                            // used, and null stays null.
                            object label = labelStyle.Renderer is RowHeaderRenderer
                                ? sheet.GetRowLabel(this.LastTipRow, this.LastTipColumn)
                                : sheet.GetRowHeaderValue<object>(this.LastTipRow, this.LastTipColumn);
                            if (labelStyle.Formatter != null)
                            {
                                text = labelStyle.Formatter.Format(label);
                            }
                            else
                            {
                                text = label == null ? null : label.ToString();
                            }
                        }
                        // The stored header cell value is what measuring and the reserved-area
                        // check receive; when it is null, the label text takes its place.
                        cellValue = sheet.RowHeader.Cells[this.LastTipRow, this.LastTipColumn].Value;
                        if (cellValue == null)
                        {
                            cellValue = text;
                        }
                    }
                    else if (isColumnHeader)
                    {
                        horizontalLine = sheet.ColumnHeaderHorizontalGridLine;
                        verticalLine = sheet.ColumnHeaderVerticalGridLine;
                        // Same rules as the row header, except that the column index is mapped
                        // from view to model and the row index is used as given.
                        style = sheet.Models.ColumnHeaderStyle.GetCompositeInfo(this.LastTipRow, sheet.GetModelColumnFromViewColumn(this.LastTipColumn),
                            this.LastTipRow % sheet.Models.ColumnHeaderStyle.AltRowCount, null);
                        IShrinkToFitSupport shrink = style.Renderer as IShrinkToFitSupport;
                        IWordWrapSupport wrap = style.Renderer as IWordWrapSupport;
                        if (!(shrink != null && shrink.ShrinkToFit && (wrap == null || !wrap.WordWrap)))
                        {
                            StyleInfo labelStyle = new StyleInfo();
                            sheet.ColumnHeaderStyleModel.GetCompositeInfo(this.LastTipRow, sheet.GetModelColumnFromViewColumn(this.LastTipColumn),
                                this.LastTipRow % sheet.ColumnHeaderStyleModel.AltRowCount, labelStyle);
                            object label = labelStyle.Renderer is ColumnHeaderRenderer
                                ? sheet.GetColumnLabel(this.LastTipRow, this.LastTipColumn)
                                : sheet.GetColumnHeaderCell<object>(this.LastTipRow, this.LastTipColumn);
                            if (labelStyle.Formatter != null)
                            {
                                text = labelStyle.Formatter.Format(label);
                            }
                            else
                            {
                                text = label == null ? null : label.ToString();
                            }
                        }
                        cellValue = sheet.ColumnHeader.Cells[this.LastTipRow, this.LastTipColumn].Value;
                        if (cellValue == null)
                        {
                            cellValue = text;
                        }
                    }
                    else if (isColumnFooter)
                    {
                        horizontalLine = sheet.ColumnFooterHorizontalGridLine;
                        verticalLine = sheet.ColumnFooterVerticalGridLine;
                        // Footer styles are composed the same way, with the model column from the
                        // view column.
                        style = sheet.Models.ColumnFooterStyle.GetCompositeInfo(this.LastTipRow, sheet.GetModelColumnFromViewColumn(this.LastTipColumn),
                            this.LastTipRow % sheet.Models.ColumnFooterStyle.AltRowCount, null);
                        IShrinkToFitSupport shrink = style.Renderer as IShrinkToFitSupport;
                        IWordWrapSupport wrap = style.Renderer as IWordWrapSupport;
                        // Footer text comes from GetColumnFooterText, formatted when the footer
                        // style has a formatter. Unlike the headers, a null footer cell value is
                        // not replaced by this text.
                        if (!(shrink != null && shrink.ShrinkToFit && (wrap == null || !wrap.WordWrap)))
                        {
                            string footerText = sheet.GetColumnFooterText(this.LastTipRow, this.LastTipColumn);
                            StyleInfo footerStyle = new StyleInfo();
                            sheet.ColumnFooterStyleModel.GetCompositeInfo(this.LastTipRow, sheet.GetModelColumnFromViewColumn(this.LastTipColumn),
                                this.LastTipRow % sheet.ColumnFooterStyleModel.AltRowCount, footerStyle);
                            text = footerStyle.Formatter != null ? footerStyle.Formatter.Format(footerText) : footerText;
                        }
                        cellValue = sheet.ColumnFooter.Cells[this.LastTipRow, this.LastTipColumn].Value;
                    }
                    else
                    {
                        // Body cells map both indices from view to model before composing the
                        // style, and use the sheet's main grid lines.
                        horizontalLine = sheet.HorizontalGridLine;
                        verticalLine = sheet.VerticalGridLine;
                        style = sheet.StyleModel.GetCompositeInfo(sheet.GetModelRowFromViewRow(this.LastTipRow), sheet.GetModelColumnFromViewColumn(this.LastTipColumn),
                            this.LastTipRow % sheet.StyleModel.AltRowCount, null);
                        // In hyperlink mode the text is the hyperlink cell type's tooltip at
                        // lastSelectedIndex. It is used only when ToolTipText is null and the
                        // index is inside the LinkToolTips array; otherwise text stays null.
                        if (this.hyperlinkMode)
                        {
                            if (this.ToolTipText == null)
                            {
                                HyperLinkCellType linkType = style.CellType as HyperLinkCellType;
                                if (linkType != null && linkType.LinkToolTips != null && linkType.LinkToolTips.Length != 0
                                    && this.lastSelectedIndex < linkType.LinkToolTips.Length)
                                {
                                    text = linkType.LinkToolTips[this.lastSelectedIndex];
                                }
                            }
                        }
                        else
                        {
                            EditBaseCellType editType = style.CellType as EditBaseCellType;
                            IShrinkToFitSupport shrink = style.CellType as IShrinkToFitSupport;
                            IWordWrapSupport wrap = style.CellType as IWordWrapSupport;
                            IMultilineSupport multiline = style.CellType as IMultilineSupport;
                            // Body text is skipped only when the cell type shrinks to fit and word
                            // wrap, multiline, edit display flags and string trimming are all
                            // inactive or absent. Any one of these being active makes GetText
                            // supply the text.
                            bool shrinksToFit = shrink != null && shrink.ShrinkToFit
                                && (wrap == null || !wrap.WordWrap)
                                && (multiline == null || !multiline.Multiline)
                                && (editType == null || (editType.DisplayFlags == 0 && editType.StringTrim == StringTrimming.None));
                            if (!shrinksToFit)
                            {
                                text = sheet.GetText(this.LastTipRow, this.LastTipColumn);
                            }
                        }
                        cellValue = sheet.GetValue(this.LastTipRow, this.LastTipColumn);
                    }
                    if (style.Font != null)
                    {
                        font = style.Font;
                    }

                    Graphics graphics = this.spreadControl.CreateGraphics();
                    ICellType cellType = style.CellType;
                    // When the style has no cell type, the active skin's renderer for the hovered
                    // region supplies one, but only if that renderer implements ICellType.
                    if (cellType == null)
                    {
                        if (isColumnHeader)
                        {
                            cellType = this.spreadControl.ActiveSkin.ColumnHeaderRenderer as ICellType;
                        }
                        else if (isColumnFooter)
                        {
                            cellType = this.spreadControl.ActiveSkin.ColumnFooterRenderer as ICellType;
                        }
                        else if (isRowHeader)
                        {
                            cellType = this.spreadControl.ActiveSkin.RowHeaderRenderer as ICellType;
                        }
                        else
                        {
                            cellType = this.spreadControl.ActiveSkin.Renderer as ICellType;
                        }
                    }
                    // Decides whether the mouse is over a reserved part of the cell. A type with
                    // IReservedMouseSupport is asked through a synthetic no-button MouseEventArgs,
                    // and any returned object other than the control itself counts. Other types
                    // answer through IsReservedLocation.
                    if (this.spreadControl != null && cellType != null)
                    {
                        Rectangle cellRect = this.spreadControl.GetCellRectangle(this.hoverRowIndex, this.hoverColumnIndex, this.LastTipRow, this.LastTipColumn);
                        Appearance cellAppearance = new Appearance();
                        style.GetAppearance(cellAppearance);
                        if (cellAppearance.Font == null)
                        {
                            cellAppearance.Font = font;
                        }
                        IReservedMouseSupport reservedSupport = cellType as IReservedMouseSupport;
                        if (reservedSupport != null)
                        {
                            MouseEventArgs mouseArgs = new MouseEventArgs(MouseButtons.None, 0, mouse.X, mouse.Y, 0);
                            object reserved = reservedSupport.GetReservedObject(mouseArgs, Keys.None, cellRect, sheet, this.LastTipRow, this.LastTipColumn, cellValue);
                            overReservedArea = reserved != null && !ReferenceEquals(reserved, this.spreadControl);
                        }
                        else
                        {
                            overReservedArea = cellType.IsReservedLocation(graphics, mouse.X, mouse.Y, cellRect, cellAppearance, cellValue, sheet.ScaleDimensionX) != null;
                        }
                    }
                    // Over a reserved area the tip text is cleared, except in hyperlink mode,
                    // where the link tooltip stays.
                    if (overReservedArea && !this.hyperlinkMode)
                    {
                        text = string.Empty;
                    }

                    // These format settings are shared by the character-range measurement and by
                    // the later re-measuring of text replaced through RequestTextTip.
                    StringFormat format = new StringFormat();
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Near;
                    format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                    format.FormatFlags |= StringFormatFlags.FitBlackBox;

                    // Row headers use their own column width, with the skin's default as fallback;
                    // other regions use the sheet column width. Displaying formulas doubles it, so
                    // 64 becomes 128.
                    int columnWidth = isRowHeader
                        ? sheet.GetRowHeaderColumnWidthOrDefault(this.LastTipColumn, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth)
                        : sheet.GetColumnWidth(this.LastTipColumn);
                    if (((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).View.DisplayFormulas)
                    {
                        columnWidth *= 2;
                    }
                    // The corner asks GetCornerCell at the mouse point, and each other region uses
                    // its own span lookup. When the row header and footer flags are both set, the
                    // span stays null.
                    CellSpanInfo span = null;
                    if (isRowHeader && isColumnHeader)
                    {
                        span = this.GetCornerCell(mouse.X, mouse.Y);
                    }
                    else if (!isRowHeader || !isColumnFooter)
                    {
                        if (isRowHeader)
                        {
                            span = this.GetRowSpanSegment(this.hoverRowIndex, this.LastTipRow, this.LastTipColumn);
                        }
                        else if (isColumnHeader)
                        {
                            span = this.GetColumnSpanSegmentForRow(this.hoverColumnIndex, this.LastTipRow, this.LastTipColumn);
                        }
                        else if (isColumnFooter)
                        {
                            span = this.GetColumnSpanSegment(this.hoverColumnIndex, this.LastTipRow, this.LastTipColumn);
                        }
                        else
                        {
                            span = this.GetSpanSegment(this.hoverRowIndex, this.hoverColumnIndex, this.LastTipRow, this.LastTipColumn);
                        }
                    }
                    // A span replaces the width only when its ViewColumnCount is larger; example:
                    // a width of 64 with a count of 80 becomes 80.
                    if (span != null && span.ViewColumnCount > columnWidth)
                    {
                        columnWidth = span.ViewColumnCount;
                    }
                    // The value becomes the width of the one-cell rectangle that GetCellRectangle2
                    // builds from it, given the style border and the region's grid lines.
                    columnWidth = this.GetCellRectangle2(sheet, style.Border, verticalLine, horizontalLine, 0, 0, columnWidth, 1).Width;

                    // tipWidth starts at F9KeyCode and only grows to the measured text width.
                    // textWidth stays 0 when nothing is measured, so unmeasured text never counts
                    // as clipped.
                    int tipWidth = F9KeyCode;
                    int textWidth = 0;
                    int textLength = 0;
                    if (text != null)
                    {
                        textLength = text.Length;
                    }
                    else
                    {
                        // Null text becomes an empty string, so the Equals comparison with the
                        // fetched tip text later has a non-null receiver.
                        text = "";
                    }
                    if (!overReservedArea && textLength > 0)
                    {
                        SizeF preferredSize;
                        // Ordinary cell types measure through IRenderer.GetPreferredSize with an
                        // unbounded size at the effective zoom. Fonts are backed up before and
                        // restored after. Headers and footers always count both buttons, while
                        // body cells ask whether each button is drawn at that cell.
                        if (cellType != null && !(cellType is UniversalCellType))
                        {
                            Appearance measureAppearance = style.GetAppearance(new Appearance());
                            if (measureAppearance.Font == null)
                            {
                                measureAppearance.Font = font;
                            }
                            measureAppearance.ScaleDimensionX = this.spreadControl.EffectiveZoomFactor;
                            measureAppearance.BackupFonts();
                            bool isBodyCell = !isRowHeader && !isColumnHeader && !isColumnFooter;
                            measureAppearance.DrawPrimaryButton = isBodyCell ? this.ShouldDrawPrimaryButtonAt(sheet, this.LastTipRow, this.LastTipColumn) : true;
                            measureAppearance.DrawSecondaryButton = isBodyCell ? this.ShouldDrawSecondaryButtonAt(sheet, this.LastTipRow, this.LastTipColumn) : true;
                            preferredSize = ((IRenderer)cellType).GetPreferredSize(graphics, new Size(int.MaxValue, int.MaxValue), measureAppearance, cellValue, 1f);
                            measureAppearance.RestoreFonts();
                        }
                        else
                        {
                            // For UniversalCellType or no cell type, when legacy style behavior is
                            // off, the cell's render result is fetched. A universal type is then
                            // taken from the cell type or from the format's renderer, with
                            // UniversalCellType.Instance when the format has none. A format
                            // renderer of another kind leaves it null and falls through to GDI+
                            // measuring.
                            bool useStyles = (this.Owner.LegacyBehaviors & LegacyBehaviors.Style) == 0;
                            GrapeCity.Spreadsheet.CfExecutedResult renderResult = GrapeCity.Spreadsheet.CfExecutedResult.Empty;
                            UniversalCellType universalType = null;
                            if (useStyles)
                            {
                                sheet.GetRenderStyleForCell(this.LastTipRow, this.LastTipColumn, out renderResult);
                                universalType = cellType as UniversalCellType;
                                if (universalType == null)
                                {
                                    IRenderer formatRenderer = CellPainter.GetRendererForFormat(ref renderResult.Format);
                                    universalType = formatRenderer == null ? UniversalCellType.Instance : formatRenderer as UniversalCellType;
                                }
                            }
                            if (universalType != null)
                            {
                                float zoom = sheet.ZoomFactor;
                                SpreadCellPainter painter = new SpreadCellPainter(
                                    GrapeCity.Native.WindowsGraphics.GetMeasuringGraphics((GrapeCity.Spreadsheet.Workbook)this.Owner.Workbook),
                                    null, sheet, this.Owner.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);
                                GrapeCity.Spreadsheet.HorizontalAlignment alignment;
                                // The universal measurement runs on measuring graphics and is then
                                // divided by the sheet zoom and rounded up. At zoom 1.5, a width
                                // of 150 gives 100 and 151 gives 101.
                                preferredSize = universalType.GetPreferredSize(painter, new Size(-int.MaxValue, -int.MaxValue), ref renderResult, cellValue, out alignment);
                                if (zoom != 1f)
                                {
                                    preferredSize = new Size((int)Math.Ceiling(preferredSize.Width / zoom), (int)Math.Ceiling(preferredSize.Height / zoom));
                                }
                            }
                            else
                            {
                                // Fallback GDI+ measurement of the whole text as one character
                                // range in a 32000 by 100 box. When ScaleDimensionX differs from
                                // ZoomFactor, a temporary font with its size divided by the
                                // effective zoom is used, then disposed, and the original font is
                                // restored.
                                format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, textLength) });
                                bool rescaleFont = this.ScaleDimensionX != this.ZoomFactor;
                                Font originalFont = null;
                                if (rescaleFont)
                                {
                                    originalFont = font;
                                    font = new Font(font.FontFamily, font.Size / this.spreadControl.EffectiveZoomFactor, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
                                }
                                Region[] regions = graphics.MeasureCharacterRanges(text.Substring(0, textLength), font, new RectangleF(0f, 0f, 32000f, 100f), format);
                                if (rescaleFont)
                                {
                                    font.Dispose();
                                    font = originalFont;
                                }
                                RectangleF measuredBounds = regions[0].GetBounds(graphics);
                                // The width is the range's right edge plus one, truncated: X 2.3
                                // with width 57.4 gives 60.
                                int measuredWidth = (int)(measuredBounds.Width + measuredBounds.X + 1f);
                                // Each Region returned by MeasureCharacterRanges is disposed once
                                // its bounds have been read.
                                foreach (Region region in regions)
                                {
                                    region.Dispose();
                                }
                                preferredSize = new SizeF(measuredWidth, 0f);
                            }
                        }
                        textWidth = (int)preferredSize.Width;
                        if (tipWidth < textWidth)
                        {
                            tipWidth = textWidth;
                        }
                    }

                    Font tipFont = this.tipAppearance.Font;
                    bool textClipped;
                    // Clipping is forced to true in hyperlink mode and to false over a reserved
                    // area. Otherwise it means the measured text is wider than the cell: 120
                    // against 100 counts as clipped, 100 against 100 does not.
                    if (this.hyperlinkMode)
                    {
                        textClipped = true;
                    }
                    else if (overReservedArea)
                    {
                        textClipped = false;
                    }
                    else
                    {
                        textClipped = textWidth > columnWidth;
                    }
                    // RequestTextTip receives these values, and ShowTip, TipText, TipWidth and
                    // WrapText are read back from the same args object afterwards to decide the
                    // tip.
                    TextTipFetchEventArgs fetchArgs = new TextTipFetchEventArgs(this, text, this.LastTipRow, this.LastTipColumn, this.hyperlinkMode, tipWidth,
                        textClipped, isRowHeader, isColumnHeader, isColumnFooter, false);
                    this.spreadControl.RequestTextTip(fetchArgs);

                    // A tip is shown only when ShowTip is set and the returned text is non-empty;
                    // any other outcome hides the tip.
                    if (fetchArgs.ShowTip && fetchArgs.TipText != null && fetchArgs.TipText.Length > 0)
                    {
                        bool widthChanged = fetchArgs.TipWidth != tipWidth;
                        // The tip is re-measured when the tip font object changed while the width
                        // was kept, or when the text was replaced. If the width was not changed,
                        // it is raised to at least F9KeyCode and, for unwrapped text, to the new
                        // text's width measured with a 1000 layout width.
                        if ((!ReferenceEquals(tipFont, this.tipAppearance.Font) && tipWidth == fetchArgs.TipWidth) || !text.Equals(fetchArgs.TipText))
                        {
                            SizeF tipSize = graphics.MeasureString(fetchArgs.TipText, this.tipAppearance.Font, 1000, format);
                            if (!widthChanged)
                            {
                                fetchArgs.TipWidth = Math.Max(fetchArgs.TipWidth, F9KeyCode);
                                if (!fetchArgs.WrapText)
                                {
                                    fetchArgs.TipWidth = Math.Max(fetchArgs.TipWidth, (int)tipSize.Width);
                                }
                            }
                        }
                        Point location;
                        // Hyperlink mode and the floating policies offset the recorded point by 10
                        // horizontally and by a named constant vertically; other policies use the
                        // point as recorded. The client point is then converted to screen
                        // coordinates.
                        if (this.hyperlinkMode)
                        {
                            location = new Point(this.tipX + 10, this.tipY + EnhancedFilterSortDescendingDisabled);
                        }
                        else if (this.TextTipPolicy == FarPoint.Win.Spread.TextTipPolicy.Floating || this.TextTipPolicy == FarPoint.Win.Spread.TextTipPolicy.FloatingFocusOnly)
                        {
                            location = new Point(this.tipX + 10, this.tipY + RowSelectorImageDisabled);
                        }
                        else
                        {
                            location = new Point(this.tipX, this.tipY);
                        }
                        location = this.spreadControl.PointToScreen(location);
                        // A width changed through RequestTextTip is shown as a pinned tip with
                        // exactly that width; otherwise ShowTextTip is used with the computed
                        // width.
                        if (widthChanged)
                        {
                            this.ShowTextTipPinned(location, true, fetchArgs.TipText, false, fetchArgs.TipWidth, fetchArgs.WrapText, true, false);
                        }
                        else
                        {
                            this.ShowTextTip(location, true, fetchArgs.TipText, true, fetchArgs.TipWidth, fetchArgs.WrapText, true);
                        }
                    }
                    else
                    {
                        this.HideTextTip2();
                    }
                    // The measuring Graphics and StringFormat created on this path are disposed
                    // here.
                    graphics.Dispose();
                    if (format != null)
                    {
                        format.Dispose();
                    }
                }
                else
                {
                    this.HideTextTip2();
                }

                // The handler is detached and the timer disposed and cleared, so the next tip
                // needs a newly started timer.
                if (this.tipTimer != null)
                {
                    this.tipTimer.Stop();
                    this.tipTimer.Tick -= new EventHandler(OnTipTimerTick);
                    this.tipTimer.Dispose();
                    this.tipTimer = null;
                }
            }
            catch (Exception)
            {
                this.HideTextTip2();
            }
        }

        /// <summary>
        /// Records a new tip target and restarts the tip process. It does nothing while a visible
        /// tip already has the same hover and tip coordinates, unless forceRefresh is set. a and b
        /// become the hover row and column, c and d the tip row and column. e,f or g,h become the
        /// tip point depending on whether the policy is floating, and i,j are stored in anchorX2
        /// and anchorY2.
        /// </summary>
        internal void SetTipTarget(int a, int b, int c, int d, int e, int f, int g, int h, int i, int j)
        {
            if (!this.toolTip.Visible || this.hoverRowIndex != a || this.hoverColumnIndex != b || this.LastTipRow != c || this.LastTipColumn != d || this.forceRefresh)
            {
                // A visible tip for an old target is hidden before the new coordinates are stored.
                if (this.toolTip.Visible)
                {
                    this.HideTextTip2();
                }
                this.hoverRowIndex = a;
                this.hoverColumnIndex = b;
                this.LastTipRow = c;
                this.LastTipColumn = d;
                // Resetting the footer index makes the next tick take the cell path instead of the
                // tab path.
                this.LastTipFooterIndex = -1;
                if (this.TextTipPolicy == FarPoint.Win.Spread.TextTipPolicy.Floating || this.TextTipPolicy == FarPoint.Win.Spread.TextTipPolicy.FloatingFocusOnly)
                {
                    this.tipX = e;
                    this.tipY = f;
                }
                else
                {
                    this.tipX = g;
                    this.tipY = h;
                }

                this.anchorX2 = i;
                this.anchorY2 = j;
                // With a negative tip coordinate the target is still recorded, but no timer
                // starts.
                if (this.CanStartTip())
                {
                    this.StartTipTimer();
                }
            }
        }

        /// <summary>
        /// True only when no tip is visible and both LastTipRow and LastTipColumn are zero or
        /// greater; SetTipTarget uses it to decide whether to start the timer.
        /// </summary>
        private bool CanStartTip()
        {
            if (this.toolTip.Visible == false && this.LastTipRow >= 0 && this.LastTipColumn >= 0)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region FileOptions

        /// <summary>
        /// Gets or sets the clipboard options.
        /// </summary>
        /// <value>The clipboard options.</value>
        [DefaultValue(ClipboardOptions.AllHeaders)]
        public ClipboardOptions ClipboardOptions
        {
            get { return clipboardOptions; }
            set { clipboardOptions = value; }
        }

        /// <summary>
        /// Gets or sets the auto fit column options.
        /// </summary>
        /// <value>The auto fit column options.</value>
        [DefaultValue(PreferredSizeColumnOptions.ExcludeSpans)]
        public PreferredSizeColumnOptions AutoFitColumnOptions
        {
            get => autoFitColumnOptions;
            // An unchanged value returns early. A new value is stored and then set on each
            // SpreadView found in the arrays of childViews, whose own setters pass it on to their
            // children in turn.
            set
            {
                if (autoFitColumnOptions == value)
                    return;

                autoFitColumnOptions = value;

                foreach (object[] views in childViews)
                    foreach (object view in views)
                        if (view is SpreadView spreadView)
                            spreadView.AutoFitColumnOptions = value;
            }
        }

        /// <summary>
        /// Gets or sets the auto fit row options.
        /// </summary>
        /// <value>The auto fit row options.</value>
        [DefaultValue(PreferredSizeRowOptions.ExcludeSpans)]
        public PreferredSizeRowOptions AutoFitRowOptions
        {
            get => autoFitRowOptions;
            // Same early return and child propagation as AutoFitColumnOptions.
            set
            {
                if (autoFitRowOptions == value)
                    return;

                autoFitRowOptions = value;

                foreach (object[] views in childViews)
                    foreach (object view in views)
                        if (view is SpreadView spreadView)
                            spreadView.AutoFitRowOptions = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [clipboard paste to fill].
        /// </summary>
        /// <value><c>true</c> if [clipboard paste to fill]; otherwise, <c>false</c>.</value>
        [DefaultValue(false)]
        public bool ClipboardPasteToFill
        {
            get { return clipboardPasteToFill; }
            set { clipboardPasteToFill = value; }
        }

        #endregion

        #region Editing

        /// <summary>
        /// Gets or sets a value indicating whether [edit mode permanent].
        /// </summary>
        /// <value><c>true</c> if [edit mode permanent]; otherwise, <c>false</c>.</value>
        [DefaultValue(false)]
        public bool EditModePermanent
        {
            get { return editModePermanent; }
            set
            {
                // An unchanged value returns early, so the negated old value passed to
                // ResetSelectionState always equals the new value; switching to true passes true.
                if (editModePermanent == value)
                    return;

                // Selection state is reset and the hovered header repainted only when this view is
                // the active workbook view; the reset must run before the field changes because it
                // reads the old value.
                bool isActive = this.GetActiveWorkbook() == this;
                if (isActive)
                    this.ResetSelectionState(!this.EditModePermanent);

                editModePermanent = value;
                if (isActive)
                    InvalidateHoveredHeader();

                // Children receive the value through their own setter, and the selection is
                // refreshed last, whether or not this view is active.
                if (childViews != null)
                    foreach (object[] views in childViews)
                        foreach (object view in views)
                            if (view is SpreadView spreadView)
                                spreadView.EditModePermanent = value;

                this.RefreshSelection(false);
            }
        }

        /// <summary>
        /// Unless the close was cancelled, the filter bar is suppressed and both cell editing and
        /// filter-bar editing are stopped while the form closes; OnOwnerClosed lifts the
        /// suppression again.
        /// </summary>
        private void OnOwnerClosing(object m, System.ComponentModel.CancelEventArgs c)
        {
            if (!c.Cancel)
            {
                isFilterBarSuppressed = true;
                this.EditMode = false;
                this.FilterBarEditMode = false;
            }
        }

        private void OnOwnerClosed(object m, EventArgs c)
        {
            isFilterBarSuppressed = false;
        }

        /// <summary>
        /// ownerHooked prevents attaching the handlers twice. With no control or no form found yet,
        /// nothing is hooked and a later call can try again.
        /// </summary>
        internal void HookOwnerClose()
        {
            if (spreadControl != null)
            {
                Form form = spreadControl.FindForm();
                if (form != null && !ownerHooked)
                {
                    form.Closing += new CancelEventHandler(OnOwnerClosing);
                    form.Closed += new EventHandler(OnOwnerClosed);
                    ownerHooked = true;
                }
            }
        }

        /// <summary>
        /// Detaches only when a form is found and the handlers were attached; the handlers are
        /// removed from whatever form FindForm returns at that moment.
        /// </summary>
        internal void UnhookOwnerClose()
        {
            if (spreadControl != null)
            {
                Form form = spreadControl.FindForm();
                if (form != null && ownerHooked)
                {
                    form.Closing -= new CancelEventHandler(OnOwnerClosing);
                    form.Closed -= new EventHandler(OnOwnerClosed);
                    ownerHooked = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [edit mode].
        /// </summary>
        /// <value><c>true</c> if [edit mode]; otherwise, <c>false</c>.</value>
        [DefaultValue(false)]
        public bool EditMode
        {
            get
            {
                // Editing counts as active when an editor control exists and editing has not been
                // stopped.
                return (!editingStopped && editorControl != null);
            }
            set
            {
                // Setting true starts editing, telling StartCellEditing whether formulas can be
                // edited at the active cell. Setting false, or setting true while editingStopped
                // is set, stops editing.
                if (value && !editingStopped)
                {
                    StartCellEditing(null, this.CanEditFormulaAtActiveCell());
                }
                else
                {
                    StopCellEditing();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [edit mode replace].
        /// </summary>
        /// <value><c>true</c> if [edit mode replace]; otherwise, <c>false</c>.</value>
        [DefaultValue(false)]
        public bool EditModeReplace
        {
            // The value is kept in the isSelectAllOnEdit field.
            get { return isSelectAllOnEdit; }
            set { isSelectAllOnEdit = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [move active on focus].
        /// </summary>
        /// <value><c>true</c> if [move active on focus]; otherwise, <c>false</c>.</value>
        [DefaultValue(true)]
        public bool MoveActiveOnFocus
        {
            // The value is read from and written to the allowRowResize field.
            get { return allowRowResize; }
            set { allowRowResize = value; }
        }
        #endregion

        #region OperationMode & OperationModeInternal
        /// <summary>
        /// Gets the operation mode.
        /// </summary>
        /// <value>The internal.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal OperationMode OperationMode
        {
            get
            {
                // Returns the current sheet view's OperationModeInternal, or Normal when there is
                // no sheet view.
                var sheetview = this.GetSheetView();
                if (sheetview != null) return sheetview.OperationModeInternal;
                return OperationMode.Normal;
            }
        }

        /// <summary>
        /// Gets/Sets the operation mode.
        /// </summary>
        /// <value>The internal.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal OperationMode OperationModeInternal
        {
            get
            {
                // Reads the sheet view's OperationMode, with Normal when there is none; setting it
                // without a sheet view is ignored.
                var sheetview = GetSheetView();
                if (sheetview != null)
                    return sheetview.OperationMode;
                else
                    return OperationMode.Normal;
            }
            set
            {
                var sheetview = GetSheetView();
                if (sheetview != null)
                    sheetview.OperationMode = value;
            }
        }
        #endregion

        #region Selecting

        /// <summary>
        /// Gets or sets a value indicating whether [retain selection block].
        /// </summary>
        /// <value><c>true</c> if [retain selection block]; otherwise, <c>false</c>.</value>
        [DefaultValue(true)]
        public bool RetainSelectionBlock
        {
            // The value is kept in the allowColumnResize field; only a changed value invalidates
            // the view.
            get { return allowColumnResize; }

            set
            {
                if (allowColumnResize != value)
                {
                    allowColumnResize = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the selection block options.
        /// </summary>
        /// <value>The selection block options.</value>
        [DefaultValue(SelectionBlockOptions.Cells | SelectionBlockOptions.Rows |
                      SelectionBlockOptions.Columns | SelectionBlockOptions.Sheet)]
        public SelectionBlockOptions SelectionBlockOptions
        {
            get => blockOptions;
            set
            {
                // Any bit outside Cells, Rows, Columns and Sheet throws
                // InvalidEnumArgumentException; zero or any combination of those four is accepted.
                if ((value & ~(SelectionBlockOptions.Cells | SelectionBlockOptions.Rows |
                               SelectionBlockOptions.Columns | SelectionBlockOptions.Sheet)) != 0)
                    throw new InvalidEnumArgumentException(nameof(value), (int)value, typeof(SelectionBlockOptions));
                blockOptions = value;
            }
        }
        #endregion
    }
}
