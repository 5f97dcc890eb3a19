/*
 * Draws a one-row preview image for a given sheet row: an optional row-number box taken from the
 * view's tooltip text, plus either a group bar or a series of cell images for the configured
 * column indices. SetParameters copies the column list, height limit and row-number policy from
 * the sheet's ScrollingContentInfo and must run before Generate, which otherwise sees an empty
 * column list. Generate asks GetBounds for the layout; GetBounds also allocates the shared
 * _bitmap, which Generate then paints into. The renderer owns the returned image and disposes it
 * on the next Generate call, so callers must not keep it across calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using Appearance = FarPoint.Win.Spread.Appearance;

/// <summary>
/// Holds per-render state (_sheetView, _bitmap) between Generate and its helpers, so one instance
/// should not render two rows at once.
/// </summary>
internal class ScrollingContentRenderer
{
    #region Constructors
    /// <summary>
    /// A null view is rejected here because every method reads _spreadView without checking it.
    /// </summary>
    internal ScrollingContentRenderer(SpreadView spreadView)
    {
        if (spreadView == null) throw new ArgumentNullException("spreadView");
        _spreadView = spreadView;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Returns null when there is no sheet or no rectangle to draw; otherwise returns _bitmap with
    /// the number box and cells drawn left to right in GetBounds order.
    /// </summary>
    public Image Generate(int row)
    {
        // Refreshed on every call so helpers such as GetBounds and GetCurrentFont work against the
        // current sheet.
        _sheetView = _spreadView.GetSheetView();
        if (_sheetView == null) return null;

        // The previous image is released here, which is why a returned image stays valid only
        // until the next call.
        if (_bitmap != null)
        {
            _bitmap.Dispose();
            _bitmap = null;
        }

        Rectangle[] rects;

        // Only a data model that implements IGroupSupport can report group rows; any other model
        // treats every row as a normal data row.
        bool group = false;
        if (_sheetView.Models.Data is FarPoint.Win.Spread.Model.IGroupSupport)
        {
            group = ((FarPoint.Win.Spread.Model.IGroupSupport)_sheetView.Models.Data).IsGroup(row);
        }
        // GetBounds sets _bitmap as a side effect, so this call must come before
        // Graphics.FromImage below.
        rects = this.GetBounds(row, group);
        if (rects == null || rects.Length < 1)
        {
            return null;
        }

        Graphics g = Graphics.FromImage(_bitmap);
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        object value;

        Appearance groupApp = null;
        int rectIndex = 0;

        bool flattenStyles = _sheetView.Worksheet.Workbook.Styles.IsFlattenStyles;
        // With the First policy, rectangle 0 is the row-number box and cell painting starts at
        // rectangle 1.
        if (_rowNumberPolicy == ScrollingContentRowNumberPolicy.First)
        {
            this.DrawRowNumberRectangle(g, rects[rectIndex], _spreadView.toolTip.Text);
            rectIndex++;
        }

        // With the Last policy, the final rectangle is kept for the number box, so cells may use
        // indices only up to Length - 2; for example, 4 rectangles leave cells 0 to 2.
        int lastIndex;
        if (_rowNumberPolicy == ScrollingContentRowNumberPolicy.Last)
        {
            lastIndex = rects.Length - 2;
        }
        else
        {
            lastIndex = rects.Length - 1;
        }

        // A group row is drawn as one group-bar cell from column 0's value, and only when at least
        // one column index is configured.
        if (group)
        {
            if (_indices.Length != 0 && rectIndex <= lastIndex)
            {
                FarPoint.Win.Spread.Model.Group group1 = ((FarPoint.Win.Spread.Model.IGroupSupport)_sheetView.Models.Data).GetGroup(row);
                groupApp = new Appearance();
                groupApp.Font = _spreadView.Owner.Font;
                groupApp.RightToLeft = _spreadView.IsRightToLeftLayout();
                value = _sheetView.GetValue(row, 0);

                _spreadView.PaintGroupBarCell(null, g, rects[rectIndex].X, rects[rectIndex].Y, rects[rectIndex].Width, rects[rectIndex].Height, groupApp, group1, value, _spreadView.ScaleDimensionX, _sheetView, true, false);
                // Jumps to the final rectangle so that the Last policy below draws the number in
                // the slot GetBounds reserved for it.
                rectIndex = rects.Length - 1;
            }
        }
        else
        {
            // cfResult stays empty, and fmt is a ref into it, so each assignment to fmt below
            // writes the cell's style into cfResult.Format, which PaintUniversalCell later reads.
            GrapeCity.Spreadsheet.CfExecutedResult cfResult = GrapeCity.Spreadsheet.CfExecutedResult.Empty;
            ref GrapeCity.Spreadsheet.StyleFormat fmt = ref cfResult.Format;
            value = null;
            // Uses the same visibility and range test as GetBounds, so each painted column lines
            // up with the rectangle laid out for it.
            foreach (int intIndex in _indices)
            {
                if (intIndex <= _sheetView.ColumnCount - 1 && _sheetView.GetColumnVisible(intIndex))
                {
                    if (rectIndex > lastIndex)
                    {
                        break;
                    }

                    groupApp = new Appearance();

                    FarPoint.Win.Spread.CellType.IRenderer cellType = null;
                    bool bProtect = false;
                    try
                    {
                        // A column inside a span paints the span's anchor cell format and value; a
                        // column outside the span is skipped with continue and uses no rectangle.
                        FarPoint.Win.Spread.Model.CellRange spanCell = _sheetView.GetSpanCell(row, intIndex);
                        if (spanCell != null)
                        {
                            if (intIndex < spanCell.Column + spanCell.ColumnCount)
                            {
                                fmt = _sheetView.GetStyleFormat(spanCell.Row, spanCell.Column);
                                value = _sheetView.GetValue(spanCell.Row, spanCell.Column);
                            }
                            else
                            {
                                fmt = GrapeCity.Spreadsheet.StyleFormat.Empty;
                                continue;
                            }
                        }
                        else
                        {
                            fmt = _sheetView.GetStyleFormat(row, intIndex);
                            if (row >= 0 && intIndex >= 0)
                            {
                                value = _sheetView.GetValue(row, intIndex);
                            }
                        }

                        // Any failure while reading style, value or renderer is swallowed, leaving
                        // cellType null and bProtect false so the fallback below is used.
                        CellPainter.ApplyAppearance(ref fmt, _sheetView.Worksheet.Workbook,
                            ref groupApp, true);

                        cellType = CellPainter.GetRenderer(ref fmt);

                        bProtect = CellPainter.IsLocked(ref fmt, flattenStyles);
                    }
                    catch
                    {
                    }

                    // When no renderer comes from the style, or reading it failed, the fallback is
                    // UniversalCellType, or GeneralCellType when the legacy Style behavior is on.
                    if (cellType == null)
                    {
                        if (((_spreadView.Owner.LegacyBehaviors & LegacyBehaviors.Style) == 0))
                        {
                            cellType = new FarPoint.Win.Spread.CellType.UniversalCellType();
                        }
                        else
                        {
                            cellType = new FarPoint.Win.Spread.CellType.GeneralCellType();
                        }
                    }

                    // Cells whose style supplies no font fall back to the owner control's font.
                    if (groupApp.Font == null)
                    {
                        groupApp.Font = _spreadView.Owner.Font;
                    }

                    groupApp.DrawPrimaryButton = _spreadView.ShouldDrawPrimaryButton(row, intIndex);
                    groupApp.DrawSecondaryButton = _spreadView.ShouldDrawSecondaryButton(row, intIndex);
                    groupApp.DrawEditButton = _spreadView.ShouldDrawEditButton(row, intIndex);

                    // A sheet-level visual style other than Auto overrides the view's, and the
                    // cell's own style wins over both unless it is Auto.
                    VisualStyles visualStyle = _spreadView.VisualStyles;
                    if (_sheetView != null && _sheetView.VisualStyles != VisualStyles.Auto)
                    {
                        visualStyle = _sheetView.VisualStyles;
                    }
                    groupApp.VisualStyles = (groupApp.VisualStyles == VisualStyles.Auto ? visualStyle : groupApp.VisualStyles);
                    groupApp.SelectionBackColor = _sheetView.SelectionBackColor;
                    groupApp.SelectionForeColor = _sheetView.SelectionForeColor;
                    groupApp.LockBackColor = groupApp.LockBackColor.IsEmpty ? _sheetView.LockBackColor : groupApp.LockBackColor;
                    groupApp.LockForeColor = groupApp.LockForeColor.IsEmpty ? _sheetView.LockForeColor : groupApp.LockForeColor;

                    // In RowMode every cell of the active row counts as selected, even when the
                    // selection model does not list it.
                    bool selected = _sheetView.SelectionModel.IsSelected(row, intIndex) ||
                        ((_sheetView.OperationModeInternal == OperationMode.RowMode)
                            && (row == _sheetView.ActiveRowIndex));

                    groupApp.ContainsSelection = selected;
                    groupApp.NullFont = _sheetView.NullFont;
                    groupApp.NullForeColor = _sheetView.NullForeColor;
                    groupApp.NullBackColor = _sheetView.NullBackColor;
                    if (groupApp.LockFont == null)
                        groupApp.LockFont = _sheetView.LockFont;
                    groupApp.SelectionFont = _sheetView.SelectionFont;
                    groupApp.RightToLeft = _spreadView.Owner.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
                    groupApp.DisplayZero = _sheetView.DisplayZero;
                    // Background, alignment, padding and indent are forced after the style is
                    // applied, so every preview cell uses the tooltip-style Info background and is
                    // centered vertically with no padding.
                    groupApp.BackColor = SystemColors.Info;
                    groupApp.VerticalAlignment = CellVerticalAlignment.Center;
                    groupApp.CellPadding.All = 0;
                    groupApp.TextIndent = 0;

                    // Fonts are backed up after zoom is set and restored after painting, so any
                    // font changes made during painting do not stay on the shared appearance.
                    groupApp.ScaleDimensionX = _spreadView.Owner.EffectiveZoomFactor;
                    groupApp.BackupFonts();

                    // Renderers implementing IUniversalCellType paint through SpreadCellPainter;
                    // any other renderer uses its own PaintCell.
                    var cellTypeEx = cellType as FarPoint.Win.Spread.CellType.IUniversalCellType;
                    if (cellTypeEx != null)
                    {
                        // Wraps the bitmap Graphics for the universal painter and is disposed
                        // right after the paint call.
                        var desktopGraphics = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(g, 0);
                        var renderContext = new SpreadCellPainter(
                            desktopGraphics,
                            g,
                            _sheetView,
                            _sheetView.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport,
                            null,
                            false)
                        {
                            IsLocked = (this._spreadView.Owner != null ? !this._spreadView.Owner.Enabled : false) || (_sheetView.Protect && bProtect),
                            ZoomFactorIncludeDpi = this._spreadView.ScaleDimensionX / this._spreadView.Owner.EffectiveZoomFactor
                        };
                        Rectangle rectangle = rects[rectIndex++];
                        FarPoint.Win.Spread.SpreadView.PaintUniversalCell(renderContext, null, cellTypeEx, rectangle, rectangle, null, ref cfResult, value);
                        desktopGraphics.Dispose();
                    }
                    else
                    {
                        // The cell is drawn as locked when the owner control is disabled, or when
                        // the sheet is protected and the cell style is locked.
                        cellType.PaintCell(g, rects[rectIndex++],
                        groupApp, value,
                            false,
                            ((this._spreadView.Owner != null ? !this._spreadView.Owner.Enabled : false) || (_sheetView.Protect && bProtect)), _spreadView.ScaleDimensionX);
                    }
                    groupApp.RestoreFonts();
                }
            }
        }

        // Drawn last so the number box appears after the cells; in the group path rectIndex
        // already points at the final rectangle.
        if (_rowNumberPolicy == ScrollingContentRowNumberPolicy.Last)
        {
            this.DrawRowNumberRectangle(g, rects[rectIndex], _spreadView.toolTip.Text);
            rectIndex++;
        }

        g.Dispose();

        // The caller receives the renderer-owned bitmap, not a copy.
        return _bitmap;
    }

    /// <summary>
    /// Returns without change when no sheet is active, leaving earlier settings in place.
    /// </summary>
    internal void SetParameters()
    {
        FarPoint.Win.Spread.SheetView sheetView = _spreadView.GetSheetView();
        if (sheetView == null)
        {
            return;
        }

        _indices = sheetView.ScrollingContentInfo.Indices;
        _maxHeight = sheetView.ScrollingContentInfo.MaxHeight;

        // Padding is dropped for heights below the default of 20 px; for MaxHeight 20 or more, a 3
        // px margin surrounds every rectangle.
        if (_maxHeight < ScrollingContentInfo.DefaultMaxHeight)
        {
            _offsetY = 0;
        }
        else
        {
            _offsetY = DefaultOffsetY;
        }

        _rowNumberPolicy = sheetView.ScrollingContentInfo.RowNumberPolicy;
    }

    /// <summary>
    /// Returns the group's font, or the owner's font if the group defines none, for group rows; for
    /// non-group rows it returns null.
    /// </summary>
    private Font GetCurrentFont(int row)
    {
        bool group = false;
        FarPoint.Win.Spread.Model.Group groupRecord = null;
        if (_sheetView.Models.Data is FarPoint.Win.Spread.Model.IGroupSupport)
        {
            group = ((FarPoint.Win.Spread.Model.IGroupSupport)_sheetView.Models.Data).IsGroup(row);
        }
        if (group)
        {
            groupRecord = ((FarPoint.Win.Spread.Model.IGroupSupport)_sheetView.Models.Data).GetGroup(row);
        }
        if (groupRecord != null)
        {
            Font retFont = _spreadView.Owner.Font;
            GroupInfo groupInfo = _spreadView.GetGroupInfoForGroup(groupRecord, _sheetView);

            if (groupInfo.Font != null)
            {
                retFont = groupInfo.Font;
            }
            return retFont;
        }
        return null;
    }

    /// <summary>
    /// Returns null at zoom 1, so callers call it only when zoom differs from 1 and then dispose
    /// the new font; for example, a 9 pt font at zoom 1.5 becomes 13.5 pt.
    /// </summary>
    private Font ChangeFontSize(Font font, float zoomFactor)
    {
        if (zoomFactor == 1f)
        {
            return null;
        }
        var fontHeight = font.Size * zoomFactor;
        Font retFont = new Font(font.FontFamily,
                             fontHeight,
                             font.Style);
        return retFont;
    }

    /// <summary>
    /// Empty or null text measures as 0 by 0, which gives the number box zero width.
    /// </summary>
    private SizeF GetTextExtent(string text, Font fnt, int width)
    {
        if (string.IsNullOrEmpty(text))
        {
            return new Size(0, 0);
        }

        // Measures against a screen Graphics rather than the bitmap, so the result does not depend
        // on whether _bitmap exists yet.
        Graphics g = Graphics.FromHwnd(IntPtr.Zero);
        StringFormat format = new StringFormat();
        format.Alignment = StringAlignment.Center;
        format.LineAlignment = StringAlignment.Center;
        format.FormatFlags |= StringFormatFlags.NoClip;
        format.FormatFlags = StringFormatFlags.NoWrap;
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        format.FormatFlags |= StringFormatFlags.FitBlackBox;
        SizeF stringSize = g.MeasureString(text, fnt, width, format);
        format.Dispose();
        g.Dispose();
        return stringSize;
    }

    /// <summary>
    /// Centers text in rect using the tooltip's font, scaled by ZoomFactor, and the tooltip's
    /// foreground color.
    /// </summary>
    private void DrawRowNumberRectangle(Graphics g, Rectangle rect, string text)
    {
        var font = _spreadView.toolTip.Font;
        float scaleDimensionY = _spreadView.ZoomFactor;

        if (scaleDimensionY != 1)
        {
            font = ChangeFontSize(font, scaleDimensionY);
        }

        Brush bkgrdBrush = new SolidBrush(_spreadView.toolTip.ForeColor);
        SizeF strSize = GetTextExtent(text, font, rect.Width);
        int textPosY = 0;
        // Centers the text; for example, a 40 x 20 box with 30 x 14 text gives offsets of 5 and 3.
        textPosY = (int)System.Math.Round((double)((rect.Height - strSize.Height) / 2));
        int textPosX = 0;
        textPosX = (int)System.Math.Round((double)((rect.Width - strSize.Width) / 2));
        g.DrawString(text, font, bkgrdBrush, rect.X + textPosX, rect.Y + textPosY);
        bkgrdBrush.Dispose();

        // Only the scaled copy is disposed; the tooltip's own font is left alone.
        if (scaleDimensionY != 1)
        {
            font.Dispose();
        }
    }

    /// <summary>
    /// Lays out rectangles left to right, separated by _offsetY, cuts the list at the owner's
    /// client width, mirrors it for right-to-left layout, and allocates _bitmap to fit.
    /// </summary>
    private Rectangle[] GetBounds(int row, bool group)
    {
        // One slot per configured column plus one for the number box; the array is trimmed to the
        // slots actually used at the end.
        int rectCount = _indices.Length;
        if (_rowNumberPolicy == ScrollingContentRowNumberPolicy.First || _rowNumberPolicy == ScrollingContentRowNumberPolicy.Last)
        {
            rectCount++;
        }
        if (rectCount < 1)
            return null;

        Rectangle[] rects = new Rectangle[rectCount];

        // Row height is scaled and rounded to the nearest pixel by adding 0.5 and then truncating.
        int maxHeight = (int)(this._sheetView.Rows[row].Height * _spreadView.ScaleDimensionX + 0.5);

        SizeF size = new SizeF();

        float scaleDimensionY = _spreadView.ZoomFactor;
        if (_rowNumberPolicy == ScrollingContentRowNumberPolicy.First || _rowNumberPolicy == ScrollingContentRowNumberPolicy.Last)
        {
            var font = _spreadView.toolTip.Font;

            if (scaleDimensionY != 1)
            {
                font = ChangeFontSize(font, scaleDimensionY);
            }

            size = GetTextExtent(_spreadView.toolTip.Text, font, int.MaxValue);

            if (scaleDimensionY != 1)
            {
                font.Dispose();
            }

            // The row is made at least as tall as the row-number text so the number is not
            // clipped.
            if (size.Height > maxHeight)
            {
                maxHeight = (int)System.Math.Round((double)size.Height);
            }
        }

        // The height plus top and bottom margins is capped at the scaled MaxHeight; for example, a
        // 20 px row with MaxHeight 20, scale 1 and offset 3 becomes 20 - 6 = 14 px.
        if (maxHeight + _offsetY * 2 > _maxHeight * _spreadView.ScaleDimensionX)
        {
            maxHeight = (int)(_maxHeight * _spreadView.ScaleDimensionX) - (_offsetY * 2);
        }

        int width = (int)System.Math.Round((double)size.Width);
        int numberWidth = width;
        // The left margin reuses the vertical offset, so horizontal and vertical padding match.
        int totalWidth = 0 + _offsetY;
        int rectIndex = 0;

        // numberWidth keeps the measured number width for the Last policy, since width is reused
        // for the cells below.
        if (_rowNumberPolicy == ScrollingContentRowNumberPolicy.First)
        {
            rects[rectIndex++] = new Rectangle(totalWidth, _offsetY, width, maxHeight);
            totalWidth = totalWidth + width + (_offsetY);
        }


        if (group)
        {
            // A group bar is laid out only if at least one configured column is visible.
            if (Group())
            {
                object groupTextValue = _sheetView.GetValue(row, 0);
                Font fnt = GetCurrentFont(row);
                if (scaleDimensionY != 1)
                {
                    fnt = ChangeFontSize(fnt, scaleDimensionY);
                }
                Image BtnImg = _spreadView.GetImage(FarPoint.Win.Spread.SpreadView.ExpandImage);
                // Falls back to 21 px when no expand image is available; the image is fetched only
                // to read its width and is disposed right away.
                int BtnWidth = (BtnImg != null) ? BtnImg.Width : 21;
                if (BtnImg != null)
                {
                    BtnImg.Dispose();
                }
                width = (int)System.Math.Round((double)(GetTextExtent(groupTextValue.ToString(), fnt, int.MaxValue).Width)) + BtnWidth + 5/*GroupIndent*/;
                if (scaleDimensionY != 1)
                {
                    fnt.Dispose();
                }
                // Adds the vertical scrollbar width and a 10 px allowance to test whether the box
                // still fits the owner's client width.
                int temptotalwidth = totalWidth + width + System.Windows.Forms.SystemInformation.VerticalScrollBarWidth + 10/*border*/;
                if (_rowNumberPolicy == ScrollingContentRowNumberPolicy.Last)
                {
                    temptotalwidth = temptotalwidth + numberWidth;
                }

                // A group bar that does not fit is still placed when nothing is in front of it and
                // no number box is reserved after it.
                if ((temptotalwidth) <= _spreadView.Owner.ClientRectangle.Width || (rectIndex <= 0 && _rowNumberPolicy != ScrollingContentRowNumberPolicy.Last))
                {
                    rects[rectIndex++] = new Rectangle(totalWidth, _offsetY, width, maxHeight);
                    totalWidth = totalWidth + width + (_offsetY);
                }
            }
        }
        else
        {
            // Columns past ColumnCount or hidden are skipped and take no slot.
            foreach (int intIndex in _indices)
            {
                if (intIndex <= _sheetView.ColumnCount - 1 && _sheetView.GetColumnVisible(intIndex))
                {
                    width = (int)(this._sheetView.Columns[intIndex].Width * _spreadView.ScaleDimensionX + 0.5);
                    int temptotalwidth = totalWidth + width + System.Windows.Forms.SystemInformation.VerticalScrollBarWidth + 10/*border*/;
                    if (_rowNumberPolicy == ScrollingContentRowNumberPolicy.Last)
                    {
                        temptotalwidth = temptotalwidth + numberWidth;
                    }
                    // Stops at the first column that would overflow, except when it would be the
                    // first rectangle and no number box is reserved after it; with the First
                    // policy the number box already counts as one.
                    if (temptotalwidth > _spreadView.Owner.ClientRectangle.Width && (rectIndex > 0 || _rowNumberPolicy == ScrollingContentRowNumberPolicy.Last))
                    {
                        break;
                    }
                    rects[rectIndex++] = new Rectangle(totalWidth, _offsetY, width, maxHeight);
                    totalWidth = totalWidth + width + (_offsetY);
                }
            }
        }
        // The number box is appended after whatever cells fit, so it is not cut off by the width
        // check.
        if (_rowNumberPolicy == ScrollingContentRowNumberPolicy.Last)
        {
            rects[rectIndex++] = new Rectangle(totalWidth, _offsetY, numberWidth, maxHeight);
            totalWidth = totalWidth + numberWidth + (_offsetY);
        }
        // Copies only the filled slots, so Generate sees exactly the rectangles that fit.
        Rectangle[] newRects = new Rectangle[rectIndex];

        for (int i = 0; i < rectIndex; i++)
        {
            newRects[i] = rects[i];
        }

        // Mirrors each X inside the total width; for example, totalWidth 100 with a rectangle at X
        // 3 and width 40 moves it to X 57.
        if (_spreadView != null && _spreadView.Owner.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
        {
            for (int i = 0; i < rectIndex; i++)
            {
                newRects[i].X = totalWidth - newRects[i].X - newRects[i].Width;
            }
        }
        // The bitmap is the laid-out width plus a right margin, by the height plus top and bottom
        // margins.
        if (totalWidth > _offsetY)
        {
            _bitmap = new Bitmap(totalWidth + _offsetY, maxHeight + (_offsetY * 2));
        }
        return newRects;
    }

    /// <summary>
    /// True when any configured column index is visible.
    /// </summary>
    private bool Group()
    {
        bool group = false;
        foreach (int i in _indices)
        {
            if (_sheetView.GetColumnVisible(i))
            {
                group = true;
                break;
            }
        }
        return group;
    }
    #endregion


    #region Fields
    /// <summary>
    /// Margin in pixels used both around the image and between rectangles.
    /// </summary>
    private const int DefaultOffsetY = 3;
    private int[] _indices = new int[0];
    /// <summary>
    /// Owned by this renderer: created in GetBounds, painted in Generate and disposed at the start
    /// of the next Generate.
    /// </summary>
    private Image _bitmap = null;
    private FarPoint.Win.Spread.SpreadView _spreadView = null;
    private FarPoint.Win.Spread.SheetView _sheetView = null;
    /// <summary>
    /// Set to 0 or DefaultOffsetY by SetParameters according to MaxHeight.
    /// </summary>
    private int _offsetY = DefaultOffsetY;
    private int _maxHeight;
    private ScrollingContentRowNumberPolicy _rowNumberPolicy;
    #endregion
}
