/*
 * Paints one cell of a sheet viewport, either onto a GDI+ Graphics or, when a PdfGraphics is
 * supplied, into PDF output, and holds helpers for group footers, off-screen range images and PDF
 * span handling. PaintViewportCell first resolves the cell's style (conditional-format result or
 * plain cell format), value and padding, and fills the caller's Appearance. It then works out an
 * inner draw rectangle from borders and insets, and paints the content with the first path that
 * applies: a group bar, a function visualizer, or the cell renderer, with sparklines drawn on top.
 * Last come the grid bevel and the border. State shared across calls lives in the ref settings
 * object and the checkPdfSupport table, which keeps images keyed by span so that later cells of
 * the same span reuse them.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.PDF;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        #region Drawing

        /// <summary>
        /// iLeft and iTop are the cell's origin, while iRight and iBottom are its width and height,
        /// not edge coordinates; every rectangle built from them, such as new Rectangle(iLeft,
        /// iTop, iRight, iBottom), depends on that. The Appearance is mutated in place for the rest
        /// of the method. settings is replaced by the conditional-format bridge and may be created
        /// again for enhanced PDF renderers. checkPdfSupport may be created here when a span image
        /// first needs caching.
        /// </summary>
        private void PaintViewportCell(Graphics c, SheetView worksheetView, int rowViewportIndex, int columnViewportIndex, PdfGraphics graphicsPdf, AxisBandList columnLayoutModel, SpanList2 viewportAxis, SheetSegment viewportPhysicalY, AxisBand viewportPhysicalX, CellSpan activeGrayAreaRegion, int iWidthDecrease, int measureWidth, int iHeightDecrease, int viewportLayoutRow, int viewportLayoutColumn, int iLeft, int iTop, int iRight, int iBottom, Appearance appearance, ref System.Collections.Hashtable checkPdfSupport, int groupIndentColumn, AxisBandList rowLayoutModel, int leftInset, int rightInset, int topInset, int bottomInset, System.Drawing.Drawing2D.GraphicsState gw, GridLine hgw, GridLine vgw, bool useRightToLeftTextFlow, System.Drawing.Rectangle bounds, System.Drawing.Rectangle reviewBound, bool zero, float constantZoomFactor, System.Drawing.Rectangle trueBound, ref ExtraRendererSettings settings)
        {
            // Model coordinates are used only to read the value and to build renderer settings;
            // style, buttons, groups and painting keep using the layout (view) row and column.
            int modelRow = worksheetView.GetModelRowFromViewRow(viewportLayoutRow);
            int modelColumn = worksheetView.GetModelColumnFromViewColumn(viewportLayoutColumn);
            CfExecutedResult executedResult;
            // Only a WorksheetStyleModel can evaluate conditional formats; any other style model
            // gets an empty result whose Format is just the cell's plain style, so no function
            // visualizer can come from it.
            if (!(worksheetView.StyleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel))
            {
                executedResult = CfExecutedResult.Empty;
                executedResult.Format = worksheetView.GetCellStyleFormat(viewportLayoutRow, viewportLayoutColumn, false);
            }
            else
            {
                worksheetView.GetCfExecutedResult(viewportLayoutRow, viewportLayoutColumn, out executedResult);
            }
            // The extend data carries the cell renderer, which is consulted below to decide
            // whether overflow padding rules apply.
            CellStyleInfo extendData = GrapeCity.Spreadsheet.Win.StyleUtils.GetExtendData(ref executedResult.Format) as CellStyleInfo;
            // The bridge returns the settings object the rest of the method uses, so the caller's
            // reference is overwritten here before any renderer sees it.
            settings = ConditionalFormatBridge.BuildRendererSettings(executedResult, worksheetView, modelRow, modelColumn, ref settings);

            object cellValue = worksheetView.GetModelValue(modelRow, modelColumn);
            // Calc errors are swapped for their mapped display value, so renderers and visualizers
            // below never receive a raw CalcError.
            if (cellValue != null && cellValue is CalcError)
            {
                var error = (CalcError)cellValue;
                cellValue = CalcValueHelper.MapError(error);
            }

            // The sheet's own VisualStyles wins unless it is Auto, in which case the control
            // default is used; a non-Auto value on the cell appearance still takes precedence over
            // both later on.
            VisualStyles visualStyle = defaultVisualStyles;
            if (worksheetView != null && worksheetView.VisualStyles != VisualStyles.Auto)
                visualStyle = worksheetView.VisualStyles;

            // When the format has no padding, a default CellPadding is created and written back
            // into the format, so the later steps and StyleBridge read the same object.
            CellPadding padding = StyleBridge.GetCellPadding(ref executedResult.Format);
            if (padding == null)
            {
                padding = new CellPadding();
                StyleBridge.SetCellPadding(ref executedResult.Format, padding);
            }

            // In right-to-left flow the padding sides are swapped so Left and Right refer to the
            // visual sides; for example Left 2 and Right 5 become Left 5 and Right 2.
            if (useRightToLeftTextFlow)
            {
                int temp = padding.Left;
                padding.Left = padding.Right;
                padding.Right = temp;
            }

            // For renderers that can overflow, and only when the control allows overflow, the
            // padding on the side(s) the text may spill toward is set to zero, so overflowing text
            // is not cut off by an inset at the cell edge.
            if (extendData != null && extendData.Renderer != null)
            {
                if (extendData.Renderer.CanOverflow())
                {
                    if (Owner.AllowCellOverflow)
                    {
                        CellHorizontalAlignment cellHorizontalAlignment = StyleBridge.GetHorizontalAlignment(ref executedResult.Format);
                        // Left and General alignment spill toward the trailing edge: the right
                        // side in left-to-right, and the swapped left side in right-to-left.
                        if (cellHorizontalAlignment == CellHorizontalAlignment.Left || cellHorizontalAlignment == CellHorizontalAlignment.General)
                        {
                            if (useRightToLeftTextFlow)
                                padding.Left = 0;
                            else
                                padding.Right = 0;
                        }
                        else if (cellHorizontalAlignment == CellHorizontalAlignment.Center)
                        {
                            padding.Left = 0;
                            padding.Right = 0;
                        }
                        else if (cellHorizontalAlignment == CellHorizontalAlignment.Right)
                        {
                            if (useRightToLeftTextFlow)
                                padding.Right = 0;
                            else
                                padding.Left = 0;
                        }
                    }
                }
            }

            // Copies the resolved format into the appearance; a format with no font falls back to
            // the control's font so renderers always get one.
            StyleBridge.ApplyToAppearance(ref executedResult.Format, Owner.Workbook, ref appearance, false);
            if (appearance.Font == null)
                appearance.Font = spreadControl.Font;

            appearance.DrawPrimaryButton = this.ShouldDrawButton(viewportLayoutRow, viewportLayoutColumn);

            // The secondary button is drawn only for screen painting; PDF output never shows it,
            // and the edit button is switched off for both targets.
            if (graphicsPdf == null)
            {
                appearance.DrawSecondaryButton = this.IsSecondaryButtonCell(viewportLayoutRow, viewportLayoutColumn);
            }
            else
            {
                appearance.DrawSecondaryButton = false;
            }

            appearance.DrawEditButton = false;
            appearance.VisualStyles = appearance.VisualStyles == VisualStyles.Auto ? visualStyle : appearance.VisualStyles;
            appearance.RightToLeft = useRightToLeftTextFlow;
            appearance.DisplayZero = worksheetView.DisplayZero;

            // For spans of Kind 2 with centered text, the paint area is widened so it sits
            // symmetrically around the span's anchor column band. The spreads measure from the
            // paint left edge to the band start and from the band end to the paint right edge, and
            // the smaller one is grown to match. Example: iLeft 0, width 300, band start 100, size
            // 50 gives spreads 100 and 150; iLeft becomes -50 and the width 350, centred on 125,
            // the band's middle.
            if (activeGrayAreaRegion != null && activeGrayAreaRegion.Kind == 2)
            {
                if (appearance.HorizontalAlignment == CellHorizontalAlignment.Center)
                {
                    AxisBand rightPane = columnLayoutModel.FindByIndex(activeGrayAreaRegion.Column);
                    // When the column layout has no band for the anchor column, the first column
                    // pane falls back to looking it up in the row layout model.
                    if (rightPane == null && columnViewportIndex == 0 && rowLayoutModel != null)
                    {
                        rightPane = rowLayoutModel.FindByIndex(activeGrayAreaRegion.Column);
                    }
                    if (rightPane != null)
                    {
                        int iLeftSpread = rightPane.Start - iLeft;
                        int iRightSpread = iLeft + iRight - rightPane.Start - rightPane.Size;
                        if (iLeftSpread > iRightSpread)
                        {
                            iRight = 2 * iLeftSpread + rightPane.Size;
                        }
                        else if (iRightSpread > iLeftSpread)
                        {
                            iLeft = rightPane.Start - iRightSpread;
                            iRight = 2 * iRightSpread + rightPane.Size;
                        }
                    }
                }
            }

            // The border comes from the cell format. Group footer rows replace it with the group's
            // footer border, and then with the column footer style's border when that style sets
            // one.
            IBorder borderNew = StyleBridge.GetBorderFromStyle(ref executedResult.Format, Owner.Workbook, false);
            bool footerStyle = false;
            FarPoint.Win.Spread.Model.IGroupSupport group = worksheetView.Models.Data as FarPoint.Win.Spread.Model.IGroupSupport;
            FarPoint.Win.Spread.Model.IGroupFooterSupport footerSupport = worksheetView.Models.Data as FarPoint.Win.Spread.Model.IGroupFooterSupport;
            StyleInfo footerStyleInfo = null;
            if (footerSupport != null)
            {
                if (footerSupport.IsGroupFooter(viewportLayoutRow))
                {
                    footerStyle = true;
                    FarPoint.Win.Spread.Model.GroupFooter footer = footerSupport.GetGroupFooter(viewportLayoutRow);
                    GroupInfo groupInfo = this.GetGroupInfo(footer.Group, worksheetView);
                    borderNew = groupInfo.FooterBorder;
                    footerStyleInfo = footer.StyleManager.GetColumnStyle(viewportLayoutColumn);

                    borderNew = groupInfo.FooterBorder;
                    if (footerStyleInfo != null)
                    {
                        // The footer column style is converted and composited onto the format, so
                        // the renderer, padding and back colour read below already include footer
                        // overrides.
                        StyleFormat additionalStyle = worksheetView.Worksheet.p_f.ConvertToStyleFormatFromStyleInfo(footerStyleInfo);
                        Styles.Composite(ref executedResult.Format, ref additionalStyle);
                        if (footerStyleInfo.IsBorderSet())
                        {
                            borderNew = footerStyleInfo.Border;
                        }
                    }
                }
            }

            // Border insets are read with the control's right-to-left state, so the begin and
            // finish values follow the visual sides.
            int horizontalBeginHeight = GetBorderInsetLeft(borderNew, IsRightToLeft());
            int horizontalFinishHeight = GetBorderInsetRight(borderNew, IsRightToLeft());
            int verticalBeginWidth = GetBorderInsetTop(borderNew);
            int verticalFinishWidth = GetBorderInsetBottom(borderNew);

            // The inner rectangle is inset on each side by the larger of the caller's inset or the
            // border inset less the amount already trimmed. iDrawRight and iDrawBottom are a width
            // and height, clamped at zero. Example: iLeft 10, width 80, leftInset 1, left border
            // inset 3, iWidthDecrease 1, right inset 0, right border inset 2, measureWidth 0 give
            // iDrawLeft 12 and width 80 - 2 - 2 = 76.
            int iDrawLeft = (iLeft + System.Math.Max(leftInset, horizontalBeginHeight - iWidthDecrease));
            int iDrawTop = (iTop + System.Math.Max(topInset, verticalBeginWidth - iHeightDecrease));
            int iDrawRight = System.Math.Max(0, (iRight - System.Math.Max(leftInset, horizontalBeginHeight - iWidthDecrease) - System.Math.Max(rightInset, horizontalFinishHeight - measureWidth)));
            int iDrawBottom = System.Math.Max(0, (iBottom - System.Math.Max(topInset, verticalBeginWidth - iHeightDecrease) - System.Math.Max(bottomInset, verticalFinishWidth)));

            // Selection colours always come from the sheet. Lock colours and lock font come from
            // the sheet only when the style left them empty.
            appearance.SelectionBackColor = worksheetView.SelectionBackColor;
            appearance.SelectionForeColor = worksheetView.SelectionForeColor;
            if (appearance.LockBackColor == Color.Empty)
                appearance.LockBackColor = worksheetView.LockBackColor;
            if (appearance.LockForeColor == Color.Empty)
                appearance.LockForeColor = worksheetView.LockForeColor;

            // Unless zero is set, a non-empty back colour gets the print opacity as its alpha.
            // Transparent is first replaced by the window colour, so the alpha is applied to an
            // opaque base colour and not to an already clear one.
            if (!zero)
            {
                if (!appearance.BackColor.IsEmpty)
                {
                    var backColor = appearance.BackColor == Color.Transparent ? System.Drawing.SystemColors.Window : appearance.BackColor;
                    appearance.BackColor = Color.FromArgb(worksheetView.PrintInfo.Opacity, backColor);
                }
            }
            appearance.NullFont = worksheetView.NullFont;
            appearance.NullForeColor = worksheetView.NullForeColor;
            appearance.NullBackColor = worksheetView.NullBackColor;
            if (appearance.LockFont == null)
                appearance.LockFont = worksheetView.LockFont;
            appearance.SelectionFont = worksheetView.SelectionFont;

            bool isGroup = false;
            if (group != null)
            {
                isGroup = group.IsGroup(viewportLayoutRow);
            }

            appearance.RightToLeft = useRightToLeftTextFlow;
            appearance.DisplayZero = worksheetView.DisplayZero;
            // True when this viewport is the active pane in both directions; an active pane index
            // of -1 is treated as pane 0.
            bool columnAndCellIsCurrent = (rowViewportIndex == this.GetActiveRowPane() || (rowViewportIndex == 0 && this.GetActiveRowPane() == -1))
                && (columnViewportIndex == this.GetActiveColumnPane() || (columnViewportIndex == 0 && this.GetActiveColumnPane() == -1));
            bool hadBgImage = false;
            bool visualized = false;
            Image bgImage = null;
            Sparkline sparkline = null;
            // Grid line thickness, counting a negative width as 1 and never less than the line's
            // inset; PDF bitmaps are shrunk by these amounts so they do not cover the grid lines.
            int w = Math.Max(worksheetView.VerticalGridLine.Width < 0 ? 1 : worksheetView.VerticalGridLine.Width,
                worksheetView.VerticalGridLine.LeadingInset());
            int h = Math.Max(worksheetView.HorizontalGridLine.Width < 0 ? 1 : worksheetView.HorizontalGridLine.Width,
                worksheetView.HorizontalGridLine.BottomInset());

            // A cell with a sparkline sets hadBgImage. In PDF output its normal content is then
            // painted into the bitmap bgImage, and the sparkline is composed over it after the
            // content step.
            if (worksheetView.SparklineContainer != null && !worksheetView.SparklineContainer.IsEmpty)
            {
                sparkline = worksheetView.GetSparkline(viewportLayoutRow, viewportLayoutColumn);
                if (sparkline != null)
                {
                    hadBgImage = true;
                }
            }

            IFunctionVisualizer value = null;
            // Only the content painting is gated by NeedsRepaint; the sparkline, grid bevel and
            // border steps that follow run whether or not content was repainted.
            if (NeedsRepaint(viewportLayoutRow, viewportLayoutColumn, columnAndCellIsCurrent, activeGrayAreaRegion, viewportPhysicalY, viewportPhysicalX, iDrawRight, iDrawBottom))
            {
                // Group header rows are painted as a group bar item. The first column gets one
                // extra pixel of height.
                if (isGroup)
                {
                    if (viewportLayoutColumn == 0)
                    {
                        iDrawBottom++;
                    }
                    FarPoint.Win.Spread.Model.Group spreadGroup = group.GetGroup(viewportLayoutRow);
                    // The shared column header renderer's text alignment is changed only for this
                    // call and restored in finally, so an exception while painting cannot leave
                    // other headers drawn with the wrong alignment.
                    var oldHAlign = columnHeaderRenderer.TextAlign;
                    try
                    {
                        columnHeaderRenderer.TextAlign = ButtonTextAlign.TextRightPictLeft;
                        if (graphicsPdf != null)
                        {
                            this.PaintGroupBarItem(graphicsPdf, c, iDrawLeft, iDrawTop, iDrawRight, iDrawBottom, appearance, spreadGroup, cellValue, constantZoomFactor, worksheetView, false, true);
                        }
                        else
                        {
                            this.PaintGroupBarItem(null, c, iDrawLeft, iDrawTop, iDrawRight, iDrawBottom, appearance, spreadGroup, cellValue, constantZoomFactor, worksheetView, false, true);
                        }
                    }
                    finally
                    {
                        columnHeaderRenderer.TextAlign = oldHAlign;
                    }
                }
                else
                {
                    // The group indent column is skipped for footer rows; other rows in that
                    // column get filled indent strips before their content.
                    if (!footerStyle || viewportLayoutColumn != groupIndentColumn)
                    {
                        if (group != null)
                        {
                            if (viewportLayoutColumn == groupIndentColumn)
                            {
                                int indent = 0;
                                int groupLevel = 0;
                                // Counts up to two consecutive group rows from row 0; the
                                // nested-indent pass runs only when at least two exist.
                                while (group.IsGroup(groupLevel) && groupLevel < 2)
                                {
                                    groupLevel++;
                                }
                                if (groupLevel > 1)
                                {
                                    groupLevel = 0;
                                    // Walks rows from 0 while they are groups. Each group whose
                                    // first child is itself a group paints a strip of its indent
                                    // width in its indent colour (converted to grayscale when
                                    // needed) and narrows the content area by that width. In
                                    // left-to-right the strip sits at the left and the content
                                    // start moves past it; in right-to-left the strip is at the
                                    // right.
                                    for (; group.IsGroup(groupLevel) && groupLevel < worksheetView.RowCount; groupLevel++)
                                    {
                                        FarPoint.Win.Spread.Model.Group _group = group.GetGroup(groupLevel);
                                        if (_group.Rows[0] is FarPoint.Win.Spread.Model.Group)
                                        {
                                            var row = this.GetGroupInfo(_group, worksheetView);
                                            indent = row.Indent;
                                            var brush = new SolidBrush(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(row.IndentColor) : row.IndentColor);
                                            if (this.IsLeftToRight())
                                            {
                                                if (graphicsPdf != null)
                                                    graphicsPdf.FillRectangle(brush, iDrawLeft, iDrawTop, indent, iDrawBottom + 1);
                                                else
                                                    c.FillRectangle(brush, iDrawLeft, iDrawTop, indent, iDrawBottom + 1);
                                                iDrawLeft += indent;
                                            }
                                            else
                                            {
                                                if (graphicsPdf != null)
                                                    graphicsPdf.FillRectangle(brush, iDrawLeft + iDrawRight - indent, iDrawTop, indent, iDrawBottom + 1);
                                                else
                                                    c.FillRectangle(brush, iDrawLeft + iDrawRight - indent, iDrawTop, indent, iDrawBottom + 1);
                                            }
                                            brush.Dispose();
                                            iDrawRight -= indent;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Footer rows take the group's footer appearance, then the column footer
                    // style's explicitly set values. The previous font is restored if both left
                    // the font unset.
                    if (footerStyle)
                    {
                        Font fnt = appearance.Font;
                        FarPoint.Win.Spread.Model.GroupFooter footer = footerSupport.GetGroupFooter(viewportLayoutRow);
                        GroupInfo info = this.GetGroupInfo(footer.Group, worksheetView);
                        info.GetFooterAppearance(appearance);
                        if (footerStyleInfo != null)
                        {
                            this.ApplyFooterStyle(appearance, footerStyleInfo);
                        }
                        if (appearance.Font == null)
                            appearance.Font = fnt;
                    }

                    // A conditional-format function visualizer takes priority; a plain CellImage
                    // value with none gets the Excel-compatible image visualizer.
                    IRenderer cellTypeNew = StyleBridge.GetRenderer(ref executedResult.Format);
                    value = executedResult.FunctionVisualizer;
                    if (value == null && cellValue is GrapeCity.CalcEngine.CellImage)
                    {
                        value = FarPoint.Win.Spread.Visualization.ImageVisualizer.ExcelCompatible;
                    }

                    // When the visualizer is visual and says the cell text should not be shown, it
                    // replaces the renderer entirely. visualized stops the sparkline step from
                    // drawing over its output.
                    if (value != null && value.IsVisual && !value.IsShowCell(cellValue))
                    {
                        cellTypeNew = null;
                        visualized = true;
                        var funcVisualizer = value as FarPoint.Win.Spread.Visualization.FunctionVisualizer;
                        if (funcVisualizer != null)
                        {
                            if (graphicsPdf != null)
                            {
                                // In PDF output the visualizer paints into a white off-screen
                                // bitmap the size of the draw area less the grid thickness, which
                                // is then drawn into the PDF offset by that thickness.
                                var bound = new Rectangle(0, 0, iDrawRight - w, iDrawBottom - h);
                                var bitmap = new Bitmap(bound.Width, bound.Height);
                                using (var gg = System.Drawing.Graphics.FromImage(bitmap))
                                {
                                    gg.Clear(Color.White);
                                    var paintinng = new CellPaintingContext(null, gg, worksheetView, worksheetView.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false)
                                    {
                                        ZoomFactorIncludeDpi = constantZoomFactor,
                                        IsGrayscale = !worksheetView.PrintInfo.ShowColor
                                    };
                                    // Visualizers that do not paint their own background get the
                                    // format's fill painted first. disposableBrush tells whether
                                    // the converted brush belongs to this code and must be
                                    // disposed.
                                    if (!funcVisualizer.IsBackgroundSupported)
                                    {
                                        bool disposableBrush;
                                        Brush brush = paintinng.IsGrayscale
                                            ? GdiExtensions.ToGdiGrayscaleBrush(executedResult.Format.Fill, (IWorkbook)worksheetView.RalraNo.Workbook, ref bound, out disposableBrush)
                                            : GdiExtensions.ToGdiBrush(executedResult.Format.Fill, (IWorkbook)worksheetView.RalraNo.Workbook, ref bound, out disposableBrush);
                                        if (brush != null)
                                        {
                                            UniversalCellType.FillBrushRect(gg, bound, brush);
                                            if (disposableBrush)
                                            {
                                                brush.Dispose();
                                            }
                                        }
                                    }
                                    funcVisualizer.PaintCell(paintinng, bound, cellValue, ref executedResult.Format);
                                }
                                var diffX = hgw.Type != GridLineType.None ? 0f : 0f;
                                var diffY = vgw.Type != GridLineType.None ? 0f : 0f;

                                var newBound = new RectangleF(iDrawLeft + diffY + w, iDrawTop + diffX + h, iDrawRight - diffY * 2 - w, iDrawBottom - diffX * 2 - h);
                                graphicsPdf.DrawImage(bitmap, newBound);
                                bitmap.Dispose();
                            }
                            else
                            {
                                // On screen the visualizer gets the full cell rectangle (origin
                                // plus width and height), not the inset draw area.
                                var bound = new Rectangle(iLeft, iTop, iRight, iBottom);
                                var paintinng = new CellPaintingContext(null, c, worksheetView, worksheetView.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false)
                                {
                                    ZoomFactorIncludeDpi = constantZoomFactor,
                                    IsGrayscale = !worksheetView.PrintInfo.ShowColor
                                };
                                if (!funcVisualizer.IsBackgroundSupported)
                                {
                                    bool disposableBrush;
                                    Brush brush = paintinng.IsGrayscale
                                        ? GdiExtensions.ToGdiGrayscaleBrush(executedResult.Format.Fill, (IWorkbook)worksheetView.RalraNo.Workbook, ref bound, out disposableBrush)
                                        : GdiExtensions.ToGdiBrush(executedResult.Format.Fill, (IWorkbook)worksheetView.RalraNo.Workbook, ref bound, out disposableBrush);
                                    if (brush != null)
                                    {
                                        UniversalCellType.FillBrushRect(c, bound, brush);
                                        if (disposableBrush)
                                        {
                                            brush.Dispose();
                                        }
                                    }
                                }
                                funcVisualizer.PaintCell(paintinng, bound, cellValue, ref executedResult.Format);
                            }
                        }
                    }
                    else
                    {
                        // legacyBehaviors is true when the Style flag is clear in the control's
                        // LegacyBehaviors. It controls both the PDF fallback below and how the
                        // locked state is read.
                        bool legacyBehaviors = (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;
                        if (cellTypeNew == null)
                        {
                            // A format with no renderer falls back to the active skin's renderer,
                            // so painting below normally has a renderer.
                            cellTypeNew = Owner.ActiveSkin.Renderer;
                        }

                        Image tempImage = null;
                        bool isDispose = false;
                        // For PDF output of a UniversalCellType, values that resolve to an image
                        // are painted with the image cell type. Other values use a general cell
                        // type (with any text rotation applied), with the horizontal alignment
                        // resolved from the value and the value pre-formatted with the cell's
                        // format before painting. isDispose reports whether the resolved image
                        // must be disposed here.
                        if (legacyBehaviors && graphicsPdf != null && (cellTypeNew is UniversalCellType))
                        {
                            tempImage = cellValue != null ? this.ResolveImage(ref imageCellType, ref cellValue, out isDispose) : null;
                            if (tempImage != null)
                            {
                                cellTypeNew = imageCellType;
                            }
                            else
                            {
                                if (DefaultCellType == null)
                                    DefaultCellType = new GeneralCellType();
                                cellTypeNew = ApplyTextRotation(DefaultCellType, ref executedResult.Format);
                                if (cellValue != null)
                                {
                                    appearance.HorizontalAlignment = ResolveHorizontalAlignment(appearance, cellValue, ref executedResult.Format);
                                    cellValue = FormatCellValue(cellValue, ref executedResult.Format, worksheetView.Worksheet);
                                }
                            }
                        }

                        if (cellTypeNew != null)
                        {
                            // Cells paint as locked only when the sheet is protected and the
                            // format marks them locked.
                            bool bLocked = StyleBridge.IsLocked(ref executedResult.Format, legacyBehaviors);

                            if (graphicsPdf != null && cellTypeNew is IPdfSupport)
                            {
                                // Sparkline cells in PDF paint their content into bgImage, which
                                // is sized to the draw area less the grid thickness, instead of
                                // straight into the PDF.
                                if (hadBgImage && graphicsPdf != null)
                                {
                                    bgImage = new Bitmap(iDrawRight - w, iDrawBottom - h);
                                }
                                var diffX = hgw.Type != GridLineType.None ? 0f : 0f;
                                var diffY = vgw.Type != GridLineType.None ? 0f : 0f;
                                // An image already cached for this span is handed to the renderer
                                // through the appearance, so later cells of a span reuse the first
                                // cell's image.
                                if (activeGrayAreaRegion != null && checkPdfSupport != null
                                   && checkPdfSupport.Contains(activeGrayAreaRegion))
                                {
                                    appearance.CellImage = (Image)checkPdfSupport[activeGrayAreaRegion];
                                }
                                var tempRenderer = cellTypeNew as IEnhancedPdfRenderer;
                                // Enhanced PDF renderers receive settings describing this viewport
                                // cell; a null settings object is created here, otherwise it is
                                // updated in place and so also stays visible to the caller.
                                if (tempRenderer != null)
                                {
                                    if (settings == null)
                                    {
                                        settings = new ExtraRendererSettings(worksheetView, PaintingLocation.Viewport, viewportLayoutRow, viewportLayoutColumn, null);
                                    }
                                    else
                                    {
                                        settings.SheetView = worksheetView;
                                        settings.Location = PaintingLocation.Viewport;
                                        settings.Row = viewportLayoutRow;
                                        settings.Column = viewportLayoutColumn;
                                    }

                                    // Sparkline cells paint the content into bgImage at the bitmap
                                    // origin; all other cells paint straight into the PDF at the
                                    // inset draw rectangle.
                                    if (hadBgImage && cellTypeNew is IEnhancedRenderer)
                                    {
                                        using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bgImage))
                                            (cellTypeNew as IEnhancedRenderer).PaintCell(graphics, new Rectangle((int)(diffY), (int)(diffX), (int)(iDrawRight - diffY * 2), (int)(iDrawBottom - diffX * 2)), appearance, cellValue, false, worksheetView.Protect && bLocked, constantZoomFactor, settings);
                                    }
                                    else
                                        tempRenderer.PaintCell(graphicsPdf, new RectangleF(iDrawLeft + diffY, iDrawTop + diffX, iDrawRight - diffY * 2, iDrawBottom - diffX * 2), appearance, cellValue, false, worksheetView.Protect && bLocked, constantZoomFactor, settings);
                                }
                                else
                                {
                                    if (hadBgImage)
                                    {
                                        using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bgImage))
                                            StyleBridge.PaintCellWithSettings(cellTypeNew, worksheetView, PaintingLocation.Viewport, viewportLayoutRow, viewportLayoutColumn, graphics, new Rectangle((int)(diffY), (int)(diffX), (int)(iDrawRight - diffY * 2), (int)(iDrawBottom - diffX * 2)), appearance, cellValue, false, worksheetView.Protect && bLocked, constantZoomFactor, null);
                                    }
                                    else
                                    {
                                        (cellTypeNew as IPdfSupport).PaintCell(graphicsPdf, new RectangleF(iDrawLeft + diffY, iDrawTop + diffX, iDrawRight - diffY * 2, iDrawBottom - diffX * 2), appearance, cellValue, false, worksheetView.Protect && bLocked, constantZoomFactor);
                                    }
                                }
                                // An image produced while painting a span is cached under that
                                // span the first time it appears. The appearance is then cleared
                                // so the next cell starts without it, and an image that was not
                                // cached is disposed here.
                                bool loadBitmap = appearance.CellImage != null && activeGrayAreaRegion != null;
                                Image temp = appearance.CellImage;
                                if (loadBitmap)
                                {
                                    if (checkPdfSupport == null)
                                        checkPdfSupport = new Hashtable();
                                    if (!checkPdfSupport.Contains(activeGrayAreaRegion))
                                        checkPdfSupport.Add(activeGrayAreaRegion, appearance.CellImage);
                                }
                                appearance.CellImage = null;
                                if (!loadBitmap && temp != null)
                                {
                                    temp.Dispose();
                                }
                            }
                            else if (cellTypeNew != null)
                            {
                                // Screen painting goes through StyleBridge with the inset draw
                                // rectangle and the current settings.
                                StyleBridge.PaintCellWithSettings(cellTypeNew, worksheetView, PaintingLocation.Viewport, viewportLayoutRow, viewportLayoutColumn, c, new Rectangle(iDrawLeft, iDrawTop, iDrawRight, iDrawBottom), appearance, cellValue, false, worksheetView.Protect && bLocked, constantZoomFactor, settings);
                            }
                            if (isDispose)
                            {
                                tempImage.Dispose();
                            }
                        }
                    }
                }
            }

            // Sparklines are drawn after the content unless a visualizer already took over the
            // cell.
            if (hadBgImage && !visualized)
            {
                if (graphicsPdf != null)
                {
                    // For PDF the bitmap holds the cell content from bgImage (disposed once
                    // copied) or plain white, with the sparkline on top. It is then placed into
                    // the PDF offset by the grid thickness.
                    var importPdf = new Bitmap(iDrawRight - w, iDrawBottom - h);
                    using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(importPdf))
                    {
                        var diffX = hgw.Type != GridLineType.None ? 0f : 0f;
                        var diffY = vgw.Type != GridLineType.None ? 0f : 0f;
                        var bound = new Rectangle(0, 0, iDrawRight - w, iDrawBottom - h);
                        if (bgImage != null)
                        {
                            graphics.DrawImage(bgImage, 0, 0);
                            bgImage.Dispose();
                        }
                        else
                        {
                            graphics.FillRectangle(Brushes.White, bound);
                        }
                        var renderer = sparkline.Renderer;
                        if (renderer != null)
                        {
                            // Excel-style sparkline renderers get the zoom factor; other renderers
                            // paint at the plain bounds.
                            var sp = renderer as ExcelBaseSparkLineRenderer;
                            if (sp != null)
                                sp.PaintSparklineWithZoom(graphics, bound, sparkline, constantZoomFactor);
                            else
                                renderer.PaintSparkline(graphics, bound, sparkline);
                        }
                        var newBound = new RectangleF(iDrawLeft + diffY + w, iDrawTop + diffX + h, iDrawRight - diffY * 2 - w, iDrawBottom - diffX * 2 - h);
                        graphicsPdf.DrawImage(importPdf, newBound);
                    }
                    importPdf.Dispose();
                }
                else
                {
                    // On screen the sparkline is drawn directly over the full cell rectangle, with
                    // no intermediate bitmap.
                    var renderer = sparkline.Renderer;
                    if (renderer != null)
                    {
                        var sp = renderer as ExcelBaseSparkLineRenderer;
                        if (sp != null)
                            sp.PaintSparklineWithZoom(c, new Rectangle(iLeft, iTop, iRight, iBottom), sparkline, constantZoomFactor);
                        else
                            renderer.PaintSparkline(c, new Rectangle(iLeft, iTop, iRight, iBottom), sparkline);
                    }
                }
            }

            // After painting, a centered Kind 2 span resets the origin and width to the span's own
            // X and Width, so the editor clip, grid and border below use the span extent and not
            // the widened text area.
            if (activeGrayAreaRegion != null && activeGrayAreaRegion.Kind == 2)
            {
                if (appearance.HorizontalAlignment == CellHorizontalAlignment.Center)
                {
                    iLeft = activeGrayAreaRegion.X;
                    iRight = activeGrayAreaRegion.Width;
                }
            }

            // When the editor is open in this single-row span, the active column lies inside the
            // span and at or after this pane's first column, and the text is left or centre
            // aligned, the width is cut to end where the active column's band begins, so content
            // is not painted under the editor.
            if (activeGrayAreaRegion != null && activeGrayAreaRegion.Kind == 2 && editorControl != null
                && ActiveRow == activeGrayAreaRegion.Row && viewportPhysicalY.Index == activeGrayAreaRegion.Row
                && activeGrayAreaRegion.RowSpan == 1 && this.ActiveColumn >= activeGrayAreaRegion.Column
                && this.ActiveColumn < activeGrayAreaRegion.StartColumn + activeGrayAreaRegion.ColumnSpan
                && this.ActiveColumn >= viewportPhysicalX.Index)
            {
                if (appearance.HorizontalAlignment == CellHorizontalAlignment.Center || appearance.HorizontalAlignment == CellHorizontalAlignment.Left)
                {
                    AxisBand editorBand = GetColumnSegmentInPane(columnViewportIndex, this.ActiveColumn);
                    // A pane index of -1 falls back to the first column pane when looking up the
                    // active column's band.
                    if (editorBand == null && columnViewportIndex == -1)
                    {
                        editorBand = GetColumnSegmentInPane(0, this.ActiveColumn);
                    }
                    iRight = editorBand.Start - activeGrayAreaRegion.X;
                }
            }

            int newLeft = iLeft;
            int newRight = iRight;
            // For the indent column, or column 0 of a group header row, each ancestor group's
            // indent narrows the grid bevel area. In left-to-right it also shifts its start; for
            // example two ancestors with indent 10 move newLeft by 20 and reduce newRight by 20.
            if (group != null)
            {
                if (viewportLayoutColumn == groupIndentColumn || (isGroup && viewportLayoutColumn == 0))
                {
                    FarPoint.Win.Spread.Model.Group spreadGroup = group.GetGroup(viewportLayoutRow);
                    if (spreadGroup != null)
                    {
                        for (FarPoint.Win.Spread.Model.Group parent = spreadGroup.Parent; parent != null; parent = parent.Parent)
                        {
                            GroupInfo info = this.GetGroupInfo(parent, worksheetView);
                            if (this.IsLeftToRight())
                            {
                                newLeft += info.Indent;
                            }
                            newRight = newRight - info.Indent;
                        }
                    }
                }
            }

            // Grid bevels are drawn only on screen and only when the print info shows the grid.
            if (worksheetView.PrintInfo.ShowGrid)
            {
                if (graphicsPdf == null)
                    DrawGridLineBevel(c, newLeft, iTop, newRight, iBottom, hgw, vgw, appearance.BackColor, useRightToLeftTextFlow, appearance.IsGrayscale);
            }

            if (borderNew != null)
            {
                // Each border side whose inset is positive, and whose opposite extent is positive,
                // gets its strip filled with the format's back colour on screen. The strips span
                // the untrimmed outer rectangle, including the decrease and measure amounts, so
                // the area under a thick border matches the cell background.
                bool leftPaintBackground = horizontalBeginHeight > 0 && iBottom + iHeightDecrease > 0;
                bool topPaintBackground = iRight + iWidthDecrease + measureWidth > 0 && verticalBeginWidth > 0;
                bool rightPaintBackground = horizontalFinishHeight > 0 && iBottom + iHeightDecrease > 0;
                bool bottomPaintBackground = iRight + iWidthDecrease + measureWidth > 0 && verticalFinishWidth > 0;
                Color gridDecorationBackColor = StyleBridge.GetBackColor(ref executedResult.Format, Owner.Workbook, false);
                if (graphicsPdf == null && !gridDecorationBackColor.IsEmpty && (leftPaintBackground || topPaintBackground || rightPaintBackground || bottomPaintBackground))
                {
                    SolidBrush solidBackbrush = new SolidBrush(gridDecorationBackColor);
                    if (leftPaintBackground)
                    {
                        c.FillRectangle(solidBackbrush, iLeft - iWidthDecrease, iTop - iHeightDecrease, horizontalBeginHeight, iBottom + iHeightDecrease);
                    }
                    if (topPaintBackground)
                    {
                        c.FillRectangle(solidBackbrush, iLeft - iWidthDecrease, iTop - iHeightDecrease, iRight + iWidthDecrease + measureWidth, verticalBeginWidth);
                    }
                    if (rightPaintBackground)
                    {
                        c.FillRectangle(solidBackbrush, iLeft + iRight - horizontalFinishHeight, iTop - iHeightDecrease, horizontalFinishHeight, iBottom + iHeightDecrease);
                    }
                    if (bottomPaintBackground)
                    {
                        c.FillRectangle(solidBackbrush, iLeft - iWidthDecrease, iTop + iBottom - verticalFinishWidth, iRight + iWidthDecrease + measureWidth, verticalFinishWidth);
                    }
                    solidBackbrush.Dispose();
                }
                // PDF borders of type IBorder3 are printed with grayscale switched on for the
                // call. GetBorderGrayscale returns the previous state, which is put back
                // afterwards.
                if (graphicsPdf != null && borderNew is IBorder3)
                {
                    bool oldGrayscale = false;
                    if (appearance.IsGrayscale)
                    {
                        oldGrayscale = this.GetBorderGrayscale(borderNew, appearance.IsGrayscale);
                    }
                    // Under enhanced border collapse this branch prints no border; otherwise the
                    // border is printed inside a clip computed from trueBound.
                    if (!spreadControl.UsesEnhancedBorderCollapse())
                    {
                        graphicsPdf.ResetClip();
                        Rectangle clipBounds = trueBound;
                        // For spans the clip starts at the viewport's top and left. The bottom and
                        // right are trimmed only when the span runs past the viewport's body end
                        // or right end. Each clip edge that coincides with a span edge is then
                        // pushed outward by that side's border inset, so a border stroke outside
                        // the cell is not cut off.
                        if (activeGrayAreaRegion != null)
                        {
                            int clipTop = Math.Max(clipBounds.Y, viewportPhysicalY.Origin);
                            int clipChange = clipTop - clipBounds.Y;
                            clipBounds.Y = clipTop;
                            clipBounds.Height = clipBounds.Height - clipChange;

                            if (activeGrayAreaRegion.Y + activeGrayAreaRegion.Height > viewportPhysicalY.BodyEnd && clipBounds.Bottom > viewportPhysicalY.BodyEnd)
                            {
                                clipBounds.Height = clipBounds.Height - (clipBounds.Bottom - viewportPhysicalY.BodyEnd);
                            }
                            int clipLeft = Math.Max(clipBounds.X, viewportPhysicalX.Start);
                            clipChange = clipLeft - clipBounds.X;
                            clipBounds.X = clipLeft;
                            clipBounds.Width = clipBounds.Width - clipChange;

                            if (activeGrayAreaRegion.X + activeGrayAreaRegion.Width >= viewportPhysicalX.End && clipBounds.Right > viewportPhysicalX.End)
                            {
                                clipBounds.Width = clipBounds.Width - (clipBounds.Right - viewportPhysicalX.End);
                            }

                            if (clipBounds.Y == activeGrayAreaRegion.Y)
                            {
                                clipBounds.Y = clipBounds.Y - (verticalBeginWidth + iHeightDecrease);
                                clipBounds.Height = clipBounds.Height + (verticalBeginWidth + iHeightDecrease);
                            }

                            if (clipBounds.X == activeGrayAreaRegion.X)
                            {
                                clipBounds.X = clipBounds.X - (horizontalBeginHeight + iWidthDecrease);
                                clipBounds.Width = clipBounds.Width + (horizontalBeginHeight + iWidthDecrease);
                            }

                            if (clipBounds.Right == activeGrayAreaRegion.Right)
                            {
                                clipBounds.Width = clipBounds.Width + (horizontalFinishHeight + measureWidth);
                            }

                            if (clipBounds.Bottom == activeGrayAreaRegion.Bottom)
                            {
                                clipBounds.Height = clipBounds.Height + verticalFinishWidth;
                            }
                        }
                        else
                        {
                            // Without a span the clip is extended outward only on edges that lie
                            // on the viewport's own edges, by the matching border inset.
                            if (clipBounds.Y == viewportPhysicalY.Origin)
                            {
                                clipBounds.Y = clipBounds.Y - (verticalBeginWidth + iHeightDecrease);
                                clipBounds.Height = clipBounds.Height + (verticalBeginWidth + iHeightDecrease);
                            }

                            if (clipBounds.X == viewportPhysicalX.Start)
                            {
                                clipBounds.X = clipBounds.X - (horizontalBeginHeight + iWidthDecrease);
                                clipBounds.Width = clipBounds.Width + (horizontalBeginHeight + iWidthDecrease);
                            }

                            if (clipBounds.Right == viewportPhysicalX.End)
                            {
                                clipBounds.Width = clipBounds.Width + (horizontalFinishHeight + measureWidth);
                            }

                            if (clipBounds.Bottom == viewportPhysicalY.BodyEnd)
                            {
                                clipBounds.Height = clipBounds.Height + verticalFinishWidth;
                            }
                        }

                        // The graphics state is saved before clipping and restored after printing,
                        // so the border clip does not carry over to later cells.
                        object defaultGs = graphicsPdf.Save();
                        graphicsPdf.SetClip(clipBounds);
                        this.PrintBorder(graphicsPdf, iLeft - iWidthDecrease, iTop - iHeightDecrease, iRight + iWidthDecrease + measureWidth, iBottom + iHeightDecrease, borderNew, IsRightToLeft());
                        graphicsPdf.Restore(defaultGs);
                    }
                    if (appearance.IsGrayscale)
                    {
                        this.GetBorderGrayscale(borderNew, oldGrayscale);
                    }
                }
                else
                {
                    // Screen borders are painted around the untrimmed outer rectangle: the origin
                    // is moved back by the decrease amounts, and the width and height grow by them
                    // and by measureWidth.
                    this.PaintBorder(c, iLeft - iWidthDecrease, iTop - iHeightDecrease, iRight + iWidthDecrease + measureWidth, iBottom + iHeightDecrease, borderNew, IsRightToLeft(), appearance.IsGrayscale, true);
                }
            }
        }

        /// <summary>
        /// Reads the group footer style for one column from the data model. It returns null when
        /// the data model has no group footer support.
        /// </summary>
        private StyleInfo GetGroupFooterColumnStyle(SheetView worksheetView, int modelRow, int modelColumn)
        {
            FarPoint.Win.Spread.Model.IGroupFooterSupport footerSupport = worksheetView.DataModel as FarPoint.Win.Spread.Model.IGroupFooterSupport;
            if (footerSupport != null)
            {
                FarPoint.Win.Spread.Model.IGroupFooterStyleSupport itstyle = footerSupport.GetGroupFooter(modelRow).StyleManager;
                return itstyle.GetColumnStyle(modelColumn);
            }
            return null;
        }

        /// <summary>
        /// Copies onto the appearance only the footer style values that are explicitly set, leaving
        /// every other appearance value as it was.
        /// </summary>
        private void ApplyFooterStyle(Appearance appearance, StyleInfo style)
        {
            if (style.IsBackColorSet())
            {
                appearance.BackColor = style.BackColor;
            }
            if (style.IsFontSet())
            {
                appearance.Font = style.Font;
            }
            if (style.IsForeColorSet())
            {
                appearance.ForeColor = style.ForeColor;
            }
            if (style.IsFontSet())
            {
                appearance.Font = style.Font;
            }
            if (style.IsVerticalAlignmentSet())
            {
                appearance.VerticalAlignment = style.VerticalAlignment;
            }
            if (style.IsHorizontalAlignmentSet())
            {
                appearance.HorizontalAlignment = style.HorizontalAlignment;
            }
        }

        /// <summary>
        /// Renders a cell range into an image through a memory DC compatible with the screen and a
        /// 32-bit RGB DIB section of layoutWidth by the viewport height. The range is painted with
        /// PaintCellRange and copied out with Image.FromHbitmap, which makes its own bitmap so the
        /// DIB can then be deleted. It returns null when the DC or DIB cannot be created.
        /// </summary>
        private Image RenderCellRangeImage(SheetView worksheetView, int offsetX, int layoutWidth, AxisBandList columnLayoutModel, AxisBandList rowLayoutModel, SpanList2 viewportAxis, bool columnAndCellIsCurrent, ref bool hadBgImage, ref int iLeft, ref int iTop, System.Drawing.Rectangle reviewBound, int maxWidth, SheetSegment viewportPhysicalY, SpanKind layoutBoundsType, int iBackBrushX, int iBackBrushY, int layoutLeft, int rowOffset, int columnOffset, int layoutTop, int layoutHeight, SheetView worksheetViewSurrogate, RalraNo ralraNoSurrogate, bool useRightToLeftTextFlowSurrogate, VisualStyles visualStyleSurrogate, int selectionBackColorSurrogates, int selectionFontMarkSurrogates, bool selectionBackColorSkinSurrogates, bool selectionForeColorSkinSurrogates, bool selectionFontSkinSurrogates, List<OrderedEntry<RotatedRun>> renderingAttributeCacheColumn, List<OrderedEntry<ColumnRun>> renderingAttributeCacheRow, float constantZoomFactor, GridLine verticalLine, GridLine horizontalLine, GridLayout selectionStyle, bool clientOnly, SelectionStyles selectionPolicyNew, FarPoint.Win.Spread.Model.ISheetSelectionModel selectModelNew, OperationMode operationModeSurrogate, bool useRightToLeftTextFlowNew, int iStart, int columnViewportIndex, int leadingLayoutItem, int leadingLayoutOtherItem, int layoutLeftOther, int layoutTopOther, int layoutIndentTop, int layoutIndentLeft, int layoutIndentBottom, bool isFocusIndicatorEnabledOverride, bool clipboardMode, bool clipOverflow, System.Collections.Hashtable checkPdfSupport, SegmentList columnCacheGetter, List<CellSpan> dirtyCellRegions)
        {
            Image image = null;
            Graphics graphics = Graphics.FromHwndInternal(IntPtr.Zero);
            IntPtr hdc = graphics.GetHdc();
            IntPtr info = global::NativeMethods.CreateCompatibleDC(hdc);
            // The screen HDC is needed only to create the compatible DC, so it is released at
            // once.
            graphics.ReleaseHdc(hdc);
            if (info != IntPtr.Zero)
            {
                var bitmapinfo = new global::NativeMethods.BitmapInfoHeader(layoutWidth, viewportPhysicalY.Size, 32, global::NativeMethods.BitmapCompression.Rgb);
                IntPtr dByte = IntPtr.Zero;
                IntPtr hBmp = global::NativeMethods.CreateDIBSection(info, bitmapinfo, 0u, out dByte, IntPtr.Zero, 0u);
                if (hBmp != IntPtr.Zero)
                {
                    // The previously selected object is kept so it can be selected back in before
                    // the DIB is deleted; a GDI bitmap must not be deleted while still selected
                    // into a DC.
                    IntPtr hGdiObj = global::NativeMethods.SelectObject(info, hBmp);

                    Graphics tempGraphics = Graphics.FromHdc(info);
                    var tempWindowsGraphics = new SpreadWindowGraphics(tempGraphics, 0);
                    CellPaintingContext tempPainting = new CellPaintingContext(tempWindowsGraphics, tempGraphics, worksheetViewSurrogate, ralraNoSurrogate.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false)
                    {
                        firstRowOffset = rowOffset,
                        firstColumnOffset = columnOffset,
                        RightToLeft = useRightToLeftTextFlowNew,
                        EnableDiagonalLine = worksheetViewSurrogate.EnableDiagonalLine,

                        ZoomFactorIncludeDpi = constantZoomFactor,
                        rowLayout = selectionStyle,
                        rowCache = columnCacheGetter,
                        columnCache = columnLayoutModel,
                        mergeState = viewportAxis
                    };
                    // The clip limits drawing to the bitmap. Clearing to white gives an opaque
                    // background, and the translation shifts the range's layout position (offsetX,
                    // viewport origin) to the bitmap origin.
                    tempGraphics.SetClip(new Rectangle(0, 0, layoutWidth, viewportPhysicalY.Size));
                    tempGraphics.Clear(Color.White);
                    tempGraphics.TranslateTransform(-offsetX, -viewportPhysicalY.Origin);
                    // The range is painted with fixed arguments instead of the caller's, among
                    // them SelectionStyles.None, a null selection model, OperationMode.Normal and
                    // -1 or -2 for several offsets and indices.
                    this.PaintCellRange(tempPainting, iLeft, iTop + 1, columnLayoutModel, rowLayoutModel, viewportAxis, false, ref hadBgImage, ref iLeft, ref iTop, new Rectangle(0, 0, layoutWidth, viewportPhysicalY.Size), viewportPhysicalY.Index, viewportPhysicalY, SpanKind.Unbounded, iBackBrushX, iBackBrushY, layoutLeft, -2, -2, layoutTop, layoutHeight, worksheetView, this.spreadControl, false, visualStyleSurrogate, -1, -1, selectionBackColorSkinSurrogates, selectionForeColorSkinSurrogates, selectionFontSkinSurrogates, renderingAttributeCacheColumn, renderingAttributeCacheRow, constantZoomFactor, verticalLine, horizontalLine, null, false, SelectionStyles.None, null, worksheetView.Protect, OperationMode.Normal, useRightToLeftTextFlowNew, iStart, columnViewportIndex, leadingLayoutItem, leadingLayoutOtherItem, layoutLeftOther, -1, -1, -1, -1, false, false, true, clipOverflow, true, checkPdfSupport, null, columnCacheGetter, dirtyCellRegions);
                    tempGraphics.Dispose();
                    tempWindowsGraphics.Dispose();
                    // The GDI+ image is taken before the original object is selected back and the
                    // DIB deleted.
                    image = Image.FromHbitmap(hBmp);
                    global::NativeMethods.SelectObject(info, hGdiObj);
                }
                global::NativeMethods.DeleteObject(hBmp);
            }

            global::NativeMethods.DeleteDC(info);
            graphics.Dispose();

            return image;
        }

        /// <summary>
        /// When printing, drops a non-zero-kind PDF region whose Row equals the given viewport
        /// index and whose Column is an exact start entry (not the last one) in a rotated run that
        /// covers that column. The binary search needs Starts sorted and is non-negative only on an
        /// exact match. Example: Starts {2, 5, 9} with Count 3: column 5 (index 1) clears the
        /// region, while column 9 (index 2, last) and column 6 (no match) keep it.
        /// </summary>
        private void DropRegionInsideColumnRun(bool isPrinting, ref CellSpan pdfRegion, System.Collections.Generic.List<OrderedEntry<RotatedRun>> renderingAttributeCacheColumn, int columnViewportIndex)
        {
            if (isPrinting && pdfRegion != null && pdfRegion.Kind != 0)
            {
                if (pdfRegion.Row == columnViewportIndex)
                {
                    foreach (OrderedEntry<RotatedRun> item in renderingAttributeCacheColumn)
                    {
                        RotatedRun renderingItem = item.Value;
                        if (item.FirstIndex <= pdfRegion.Column && pdfRegion.Column <= item.Extent)
                        {
                            int columnArrayIndex = Array.BinarySearch<int>(renderingItem.Starts, pdfRegion.Column);
                            if (columnArrayIndex >= 0 && columnArrayIndex < renderingItem.Count - 1)
                            {
                                pdfRegion = null;
                                return;
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
