/*
 * Shows the fields of a rich cell value as a list the user picks from, and inserts the chosen
 * field through InsertFieldCommand. In compact mode each row is a field name at a fixed DPI-scaled
 * height. In expanded mode the constructor measures every field name and value once and stores
 * per-item heights for OnMeasureItem, and OnDrawItem draws the name above the value, with an icon
 * beside single-line values. Hovering selects the item under the cursor, OnSelectedIndexChanged
 * scrolls the host ScrollHostPanel to keep it in view, and a left click, Enter or Tab commits the
 * selection.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;

internal sealed class FieldPickerListBox : ListBox
{
    /// <summary>
    /// Modes passed to UnparseValue as renderType: text only for nested array elements, icon lookup
    /// for drawing, and measuring, which differs from text only in reporting multiLines for rich
    /// values.
    /// </summary>
    private const byte RenderText = 0;
    private const byte RenderIcon = 1;
    private const byte RenderMeasure = 2;
    /// <summary>
    /// IconSize is the drawn icon box in pixels and also the minimum value height for single-line
    /// values when measuring.
    /// </summary>
    private const int IconSize = 16;
    /// <summary>
    /// TextMargin is scaled by DpiScale and used three ways: as the left indent of drawn items, as
    /// extra client width, and, times 3/2, as the amount GetTextAreaWidth subtracts.
    /// </summary>
    private const int TextMargin = 10;

    /// <summary>
    /// Spacing, scaled by DpiScale, pads around each field name in expanded mode; three of it are
    /// added to every item height.
    /// </summary>
    private const int Spacing = 3;
    private const int DefaultItemHeight = 30;

    private RalraNo spread;
    /// <summary>
    /// Starts at int.MinValue so the first mouse move never matches and always runs hover
    /// selection.
    /// </summary>
    private Point lastMouseScreenPoint = new Point(int.MinValue, int.MinValue);

    /// <summary>
    /// The range and active cell are not used here; they are only handed on to InsertFieldCommand
    /// when a field is picked.
    /// </summary>
    private int startRow;
    private int startColumn;
    private int endRow;
    private int endColumn;
    private int activeRow;
    private int activeColumn;

    private GrapeCity.CalcEngine.IRichValue richValue;
    /// <summary>
    /// Index of the last selected item, repainted when the selection changes so its gray highlight
    /// is erased.
    /// </summary>
    private int previousIndex;
    private ToolTip toolTip;
    private bool expanded;
    private int fieldNameHeight;
    /// <summary>
    /// Per-item heights built by the expanded constructor path and read by OnMeasureItem; it stays
    /// null in compact mode, where OnMeasureItem is not raised for OwnerDrawFixed.
    /// </summary>
    private int[] itemHeights;
    private Font fieldNameFont;
    /// <summary>
    /// Indent in pixels computed from fieldNameFont on the first draw of an icon value and reused
    /// afterwards.
    /// </summary>
    private int? textIndent;

    /// <summary>
    /// A width of zero or less keeps the control's current Width and uses that for measuring.
    /// </summary>
    public FieldPickerListBox(RalraNo spread, int activeRow, int activeColumn, int startRow, int startColumn, int endRow, int endColumn, GrapeCity.CalcEngine.IRichValue value, bool expanded = false, int width = 0)
    {
        this.spread = spread;
        this.activeRow = activeRow;
        this.activeColumn = activeColumn;
        this.startRow = startRow;
        this.startColumn = startColumn;
        this.endRow = endRow;
        this.endColumn = endColumn;
        this.richValue = value;
        this.expanded = expanded;

        // Base font read before any change; field values are measured and wrapped with it, while
        // field names use the 90% fieldNameFont.
        Font font = this.Font;
        if (expanded)
        {
            this.DrawMode = DrawMode.OwnerDrawVariable;
            this.fieldNameFont = new Font(font.FontFamily, font.Size * 0.90f);
        }
        else
        {
            // The fixed height scales with DPI: at DpiScale 1.5 each row is 45 pixels.
            this.ItemHeight = (int)(DefaultItemHeight * spread.DpiScale);
            this.DrawMode = DrawMode.OwnerDrawFixed;
        }
        this.BorderStyle = BorderStyle.None;
        if (width > 0)
        {
            this.Width = width;
        }
        else
        {
            width = this.Width;
        }

        int count = value.FieldCount;
        if (expanded)
        {
            GrapeCity.CalcEngine.CellValue a;
            a = default(GrapeCity.CalcEngine.CellValue);
            // Content width starts at the given width and only grows, to the widest field name.
            float num = width;
            int[] array = new int[count];
            int j = 0;
            Font fontHead = this.fieldNameFont;
            // The proposed size is wide enough that single-line names are not clipped while
            // measuring.
            Size size = new Size(10000, fontHead.Height * 2);
            StringFormat stringFormat = new StringFormat(StringFormatFlags.NoWrap);
            Graphics graphics = spread.CreateGraphics();
            for (int i = 0; i < count; i++)
            {
                string fieldName = value.GetFieldName(i);
                this.Items.Add(fieldName);

                // Width of minimum
                SizeF sizeF = TextRenderer.MeasureText(graphics, fieldName, fontHead, size, TextFormatFlags.SingleLine);
                if (num < sizeF.Width)
                {
                    num = sizeF.Width;
                }
                if (j < sizeF.Height)
                {
                    j = (int)Math.Ceiling(sizeF.Height);
                }
            }
            // Tallest field name height, shared by every item so all names get the same band.
            this.fieldNameHeight = j;

            // Height of field name and margin
            int num2 = (int)(Spacing * spread.DpiScale);
            // Starting total height: each item contributes its name height plus three spacings,
            // and value heights are added in the next loop. With a name height of 14, spacing 3
            // and 2 fields this is 46.
            float num3 = (j + num2 * 3) * count;

            // Bounds of value
            Font font2 = font;
            int num4 = (int)Math.Ceiling(num);
            // Values wrap at the final content width with no height limit.
            size = new Size(num4, int.MaxValue);
            for (int i = 0; i < count; i++)
            {
                if (value.TryGetFieldValue(i, ref a))
                {
                    object obj = a.Box();
                    if (obj != null)
                    {
                        Icon icon1;
                        bool flag;
                        bool flag2;
                        // In measure mode, rich values and arrays report multiLines, which here
                        // means they are drawn on one line next to an icon.
                        string text3 = this.UnparseValue(obj, 0, out var image, out icon1, RenderMeasure, out flag, out flag2);
                        SizeF sizeF2;
                        // Single-line values are measured as one line with ellipsis; other values
                        // are measured word-wrapped within the content width.
                        if (flag)
                        {
                            sizeF2 = TextRenderer.MeasureText(graphics, text3, font2, size, TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
                        }
                        else
                        {
                            sizeF2 = TextRenderer.MeasureText(graphics, text3, font2, size, TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
                        }
                        int num5 = (int)Math.Ceiling(sizeF2.Height);
                        // Single-line value rows are at least IconSize tall so the icon fits.
                        // Example: a value 13 pixels high becomes 16, so with name height 14 and
                        // spacing 3 the item is 16 + 14 + 9 = 39 pixels.
                        if (flag && num5 < IconSize)
                        {
                            // Height of image
                            num5 = IconSize;
                        }
                        // The height of field name and margin is added
                        array[i] = num5 + j + num2 * 3;
                        num3 += num5;
                    }
                    else
                    {
                        // A field with a null value still gets a row for its name and spacing.
                        array[i] = j + num2 * 3;
                    }
                }
            }
            graphics.Dispose();
            this.itemHeights = array;
            // Client width is the content width plus one scaled TextMargin, e.g. a widest name of
            // 120 at DpiScale 1 gives 130; the height is the summed item heights.
            this.ClientSize = new System.Drawing.Size(num4 + (int)(TextMargin * this.spread.DpiScale), (int)Math.Ceiling(num3));
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                this.Items.Add(value.GetFieldName(i));
            }
            // Bounds of item
            this.ClientSize = new Size(width, count * (int)(DefaultItemHeight * spread.DpiScale));
            // Preselects the first field so Enter or Tab without hovering inserts it.
            this.SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Converts a field value to display text and, in RenderIcon mode, also picks the icon or image
    /// to draw; width is the requested icon size in pixels. fileIcon true means the icon or image
    /// was created for this call and the caller disposes it after drawing.
    /// </summary>
    private string UnparseValue(object value, int width, out Image image, out Icon icon, byte renderType, out bool multiLines, out bool fileIcon)
    {
        image = null;
        icon = null;
        // The outputs are cleared up front so early returns leave no icon, no image and both flags
        // false.
        fileIcon = multiLines = false;

        GrapeCity.CalcEngine.IRichValue iRichValue = value as GrapeCity.CalcEngine.IRichValue;
        if (iRichValue == null)
        {
            // Array is joined into one line
            Array array = value as Array;
            if (array != null)
            {
                // Arrays are flagged single-line in every mode, so they are measured and drawn on
                // one line.
                multiLines = true;
                if (renderType == RenderIcon)
                {
                    icon = FarPoint.Win.DPISupporting.DPIUtils.GetIcon(typeof(FarPoint.Win.Spread.RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.Array.ico", width);
                    fileIcon = true;
                }
                // Elements are rendered recursively in RenderText mode and joined with ", "; a
                // null element leaves an empty slot, so {1, null, 3} gives "1, , 3".
                switch (array.Rank)
                {
                    case 1:
                        {
                            StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
                            int length = array.Length;
                            // An empty one-dimensional array gives num = -1 and is shown as empty
                            // text.
                            int num = length - 1;
                            if (num < 0)
                            {
                                return StringBuilderCache.GetStringAndRelease(stringBuilder);
                            }
                            for (int i = 0; i < num; i++)
                            {
                                value = array.GetValue(i);
                                if (value != null)
                                {
                                    stringBuilder.Append(this.UnparseValue(value, 0, out var _, out var _, RenderText, out var _, out var _));
                                }
                                stringBuilder.Append(',');
                                stringBuilder.Append(' ');
                            }
                            value = array.GetValue(num);
                            if (value != null)
                            {
                                stringBuilder.Append(this.UnparseValue(value, 0, out var _, out var _, RenderText, out var _, out var _));
                            }

                            return StringBuilderCache.GetStringAndRelease(stringBuilder);
                        }
                    // Two-dimensional arrays show only their first row: [[1,2],[3,4]] gives "1,
                    // 2".
                    case 2:
                        {
                            bool flag2;
                            bool flag3;
                            StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
                            int upperBound = array.GetUpperBound(1);
                            for (int i = 0; i < upperBound; i++)
                            {
                                value = array.GetValue(0, i);
                                if (value != null)
                                {
                                    stringBuilder.Append(this.UnparseValue(value, 0, out var _, out var _, RenderText, out flag2, out flag3));
                                }
                                stringBuilder.Append(',');
                                stringBuilder.Append(' ');
                            }
                            value = array.GetValue(0, upperBound);
                            if (value != null)
                            {
                                stringBuilder.Append(this.UnparseValue(value, 0, out var _, out var _, RenderText, out flag3, out flag2));
                            }

                            return StringBuilderCache.GetStringAndRelease(stringBuilder);
                        }
                }
                // Any other rank falls back to the array's ToString.
                return value.ToString();
            }
            GrapeCity.CalcEngine.FormattedCellValue formattedCellValue = value as GrapeCity.CalcEngine.FormattedCellValue;
            if (formattedCellValue != null)
            {
                // Formatted values use their formatter's text, and when formatting fails the basic
                // value's plain text is returned.
                GrapeCity.Spreadsheet.FormatResult formatResult = formattedCellValue.Formatter.Format(formattedCellValue.BasicValue, GrapeCity.Spreadsheet.FormatOptions.None);
                if (formatResult.Success)
                {
                    return formatResult.Text;
                }
                return formattedCellValue.BasicValue.GetText(null, false);
            }
            return value.ToString();
        }
        switch (renderType)
        {
            case RenderIcon:
                {
                    // In icon mode a rich value is always drawn single-line beside an icon.
                    multiLines = true;
                    GrapeCity.Spreadsheet.IMedia media = value as GrapeCity.Spreadsheet.IMedia;
                    if (media != null && media.Data != null)
                    {
                        // Content types containing "icon" are loaded as an Icon at the requested
                        // size and anything else as a Bitmap; any failure while decoding is
                        // swallowed and falls through to the default icon.
                        try
                        {
                            string contentType = media.ContentType;
                            if (contentType.IndexOf("icon", StringComparison.OrdinalIgnoreCase) != -1)
                            {
                                icon = new Icon(media.Data, width, width);
                            }
                            else
                            {
                                image = new Bitmap(media.Data);
                            }
                            fileIcon = true;
                        }
                        catch { }
                    }
                    if (icon == null && image == null)
                    {
                        // Default icon
                        icon = FormulaTextBox.FormatCellsLabel;
                        if (width > icon.Width)
                        {
                            icon = FarPoint.Win.DPISupporting.DPIUtils.GetIcon(typeof(FarPoint.Win.Spread.RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.DefinedName.ico", width);
                            fileIcon = true;
                        }
                        else
                        {
                            fileIcon = false;
                        }
                    }
                    break;
                }
            case RenderMeasure:
                multiLines = true;
                break;
        }
        // Text by primitive type: errors through FormulaEngine.UnparseError, logicals as "True" or
        // "False", numbers, dates and times by their ToString in the current culture, composites
        // by their underlying value's ToString, and anything else as empty text.
        switch (iRichValue.ValueType)
        {
            case PrimitiveValueType.Error:
                return FormulaEngine.UnparseError(iRichValue.GetError(null));
            case PrimitiveValueType.Logical:
                if (!iRichValue.GetLogical(null, true))
                {
                    return "False";
                }
                return "True";
            case PrimitiveValueType.Text:
                return iRichValue.GetText(null, true);
            case PrimitiveValueType.Number:
                {
                    double number = iRichValue.GetNumber(null, true);
                    return number.ToString();
                }
            case PrimitiveValueType.Date:
                {
                    DateTime date = iRichValue.GetDate(null, true);
                    return date.ToString();
                }
            case PrimitiveValueType.Time:
                {
                    TimeSpan time = iRichValue.GetTime(null, true);
                    return time.ToString();
                }
            case PrimitiveValueType.Composite:
                value = GrapeCity.CalcEngine.Extensions.GetValue(iRichValue, null, false);
                if (value != null)
                {
                    return value.ToString();
                }
                return "";
            default:
                return "";
        }
    }

    /// <summary>
    /// Does nothing without a selection; otherwise passes the selected field name to a new
    /// InsertFieldCommand built from the stored range and value. OwnerControl is set to the parent
    /// so the command can find and close the drop-down hosting this list.
    /// </summary>
    private void InsertSelectedField()
    {
        if (this.SelectedIndex < 0)
        {
            return;
        }
        string fieldName = this.SelectedItem.ToString();
        InsertFieldCommand command = new InsertFieldCommand(this.activeRow, this.activeColumn, this.startRow, this.startColumn, this.endRow, this.endColumn, this.richValue, this.expanded);
        command.OwnerControl = this.Parent;
        command.Execute(fieldName, this.spread);
    }

    /// <summary>
    /// Tab is handled here because dialog key processing would otherwise use it to move focus
    /// before OnKeyDown sees it; returning true consumes the key.
    /// </summary>
    protected override bool ProcessDialogKey(Keys keyData)
    {
        if (keyData == Keys.Tab)
        {
            InsertSelectedField();
            return true;
        }
        return base.ProcessDialogKey(keyData);
    }

    /// <summary>
    /// Enter commits the selection, and e.Handled stops further processing of the key.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Return:
                InsertSelectedField();
                e.Handled = true;
                break;
            default:
                base.OnKeyDown(e);
                break;
        }
    }

    protected override void OnMouseClick(MouseEventArgs e)
    {
        // The base handler runs first; the item under the cursor is normally already selected by
        // hover, so a left click inserts that item.
        base.OnMouseClick(e);
        if (e.Button == MouseButtons.Left)
        {
            InsertSelectedField();
        }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);

        // Select an item when mouse is moved without click.
        if (e.Button == MouseButtons.None)
        {
            Point mousePoint = e.Location;
            Point screenPoint = PointToScreen(mousePoint);
            // Positions are compared in screen coordinates: when the host panel scrolls the list
            // under a still cursor, the client point changes but the screen point does not, so the
            // scroll does not change the selection again.
            if (this.lastMouseScreenPoint.Equals(screenPoint))
            {
                return;
            }
            this.lastMouseScreenPoint = screenPoint;  // Save position to avoid unnecessary loop.
            int index = this.IndexFromPoint(mousePoint);
            if (index >= 0 && this.SelectedIndex != index)
            {
                this.SelectedIndex = index;
                string text = this.SelectedItem.ToString();

                StringFormat stringFormat = new StringFormat(StringFormatFlags.NoWrap);
                Graphics graphics = this.CreateGraphics();
                // Width of text
                float textWidth = graphics.MeasureString(text, this.Font, int.MaxValue, stringFormat).Width;
                stringFormat.Dispose();
                graphics.Dispose();

                // ToolTip is usable in the case item is cut off
                ToolTip toolTip = this.toolTip;
                // A tooltip with the full name is shown only for names wider than the text area;
                // the ToolTip is created on first need and reused, and its text is set only when
                // it changes.
                if (textWidth > this.GetTextAreaWidth(this.Width))
                {
                    if (toolTip == null)
                    {
                        //Tooltip initialize
                        this.toolTip = (toolTip = new ToolTip());
                    }
                    if (toolTip.GetToolTip(this) != text)
                    {
                        // Set cutted text in tooltip
                        toolTip.SetToolTip(this, text);
                        return;
                    }
                }
                else if (toolTip != null && toolTip.GetToolTip(this) != null)
                {
                    // Clear tooltip
                    toolTip.SetToolTip(this, null);
                }
            }
        }
    }

    protected override void OnSelectedIndexChanged(EventArgs e)
    {
        base.OnSelectedIndexChanged(e);
        // Repaints the previously selected row so its highlight is removed, then remembers the new
        // one.
        this.Invalidate(GetItemRectangle(this.previousIndex));
        this.previousIndex = this.SelectedIndex;
        this.MakeItemVisible();
    }

    /// <summary>
    /// Scrolls the parent ScrollHostPanel so the selected item lies inside the panel's client area
    /// below the header label. The label, if any, is taken as the first control of the panel's
    /// parent, and its height is treated as an offset at the top of the display area.
    /// </summary>
    private void MakeItemVisible()
    {
        // Panel which contains list
        ScrollHostPanel aed = (ScrollHostPanel)Parent;     // This must be ScrollHostPanel type
        if (aed == null)
        {
            return;
        }

        // Scroll position of panel
        Point scrollPos = aed.AutoScrollPosition;
        Rectangle displayArea = aed.ClientRectangle;

        // Label
        int dropdownOrigin;
        Label label = aed.Parent.Controls[0] as Label;
        dropdownOrigin = (label != null) ? label.Height : 0;
        displayArea.Y += dropdownOrigin;
        displayArea.Height -= dropdownOrigin;

        // Displayed position in panel. The position means relative position.
        displayArea.Offset(0, -scrollPos.Y);

        // List item
        Rectangle itemArea = this.GetItemRectangle(SelectedIndex);

        // Add list offset, for the case list is scrolled while item partially shown.
        Point listPos = Location;
        // The item rectangle is moved into panel coordinates by the list's Location, which already
        // reflects the current scroll.
        itemArea.Offset(listPos);

        // Scrolling is needed when the item's top is above the label band or its bottom is past
        // the area below it.
        if (itemArea.Y < dropdownOrigin || itemArea.Bottom > displayArea.Height)
        {
            // If item is above, the margin is zero. If item is below, use minimum margin.
            // Get offset from displayed top
            int margin;
            // Above: with a label of 20, a scroll of 100 and the item top at 10, margin is 10 and
            // the new position is -(-100 - 10 + 20) = 90, which moves the item to 20, right under
            // the label. Below: with a label of 20, a client height of 200, no scroll and the item
            // at 190 to 220, margin is 220 - 180 = 40 and the new position is 20, so the item's
            // bottom ends at 200.
            if (itemArea.Y < dropdownOrigin)
            {
                margin = itemArea.Y;
            }
            else
            {
                margin = itemArea.Bottom - (aed.ClientSize.Height - dropdownOrigin);
            }

            // Scroll to item will be displayed at least partially.
            aed.AutoScrollPosition = new Point(scrollPos.X, -(scrollPos.Y - margin + dropdownOrigin));
        }
    }

    // ListBox draws items
    protected override void OnMeasureItem(MeasureItemEventArgs e)
    {
        // Raised only in OwnerDrawVariable, the expanded mode, and reads the heights computed in
        // the constructor.
        e.ItemHeight = this.itemHeights[e.Index];
    }

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        Graphics graphics = e.Graphics;
        // Selected rows get a light gray fill instead of DrawBackground's highlight.
        if ((e.State & DrawItemState.Selected) != 0)
        {
            graphics.FillRectangle(Brushes.LightGray, e.Bounds);
        }
        else
        {
            e.DrawBackground();
        }
        Rectangle bounds = e.Bounds;
        // The text area starts one scaled TextMargin in and is narrowed by GetTextAreaWidth.
        bounds.X += (int)(TextMargin * this.spread.DpiScale);
        bounds.Width = this.GetTextAreaWidth(bounds.Width);
        int num = (int)(Spacing * this.spread.DpiScale);
        if (this.expanded)
        {
            // The field name is drawn gray in the smaller font one spacing below the top, and the
            // value area begins after the name height plus one spacing.
            int num2 = this.fieldNameHeight + num;
            Point location = bounds.Location;
            Rectangle proposedBounds = new Rectangle(location.X, location.Y + num, bounds.Width, this.fieldNameHeight);
            TextRenderer.DrawText(graphics, Items[e.Index].ToString(), this.fieldNameFont, proposedBounds, SystemColors.GrayText, TextFormatFlags.SingleLine);

            bounds.Y += num2;
            int num3 = bounds.Height - num2;
            bounds.Height = num3;
            GrapeCity.CalcEngine.CellValue a;
            a = default(GrapeCity.CalcEngine.CellValue);
            // If the value cannot be fetched or is null, only the name is drawn.
            if (this.richValue.TryGetFieldValue(e.Index, ref a))
            {
                object obj = a.Box();
                if (obj != null)
                {
                    // Icon mode at IconSize; flag2 tells whether the returned icon or image must
                    // be disposed here.
                    string text = this.UnparseValue(obj, IconSize, out var image, out var icon, RenderIcon, out var multiLines, out var flag2);
                    if (multiLines)
                    {
                        int num7;
                        if (this.textIndent.HasValue)
                        {
                            num7 = this.textIndent.Value;
                        }
                        else
                        {
                            // The indent comes from the font: half of the amount by which two
                            // single "a" measurements exceed one "aa" measurement, i.e. half the
                            // padding TextRenderer adds per call. E.g. "a" at 13 and "aa" at 19
                            // give (26 - 19) / 2 = 3.
                            int num5 = TextRenderer.MeasureText(graphics, "aa", this.fieldNameFont).Width;
                            int num6 = TextRenderer.MeasureText(graphics, "a", this.fieldNameFont).Width;
                            num7 = (num6 * 2 - num5) / 2;
                            this.textIndent = num7;
                        }
                        // The icon box is IconSize wide, shrunk to the value area height; an image
                        // draws as a square of its shorter side, capped by the box. Example: with
                        // a value height of 12 and a 32x24 bitmap, the box and the square are both
                        // 12, centered in the value area.
                        int num8 = Math.Min(IconSize, num3);
                        int num9 = (image != null) ? Math.Min(image.Width, image.Height) : IconSize;
                        int num10 = Math.Min(num9, num8);
                        int num11 = bounds.X + (num8 - num10) / 2;
                        num11 += num7;
                        if (image != null)
                        {
                            graphics.DrawImage(image, num11, bounds.Y + (num3 - num10) / 2, num10, num10);
                            if (flag2)
                            {
                                image.Dispose();
                            }
                        }
                        else
                        {
                            graphics.DrawIcon(icon, new Rectangle(num11, bounds.Y + (num3 - num10) / 2, num10, num10));
                            if (flag2)
                            {
                                icon.Dispose();
                            }
                        }
                        // Text starts after the icon box, one spacing and the indent; if no width
                        // remains, only the icon is drawn.
                        num8 += num + num7;
                        bounds.X += num8;
                        bounds.Width -= num8;
                        if (bounds.Width <= 0)
                        {
                            return;
                        }
                        TextRenderer.DrawText(graphics, text, this.fieldNameFont, bounds, SystemColors.ControlText, TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
                        return;
                    }
                    // Values not flagged multiLines are drawn word-wrapped with no icon, matching
                    // how they were measured.
                    TextRenderer.DrawText(graphics, text, this.fieldNameFont, bounds, SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
                    return;
                }
            }
        }
        else
        {
            // Compact mode draws one line, vertically centered and trimmed with an ellipsis.
            StringFormat stringFormat = new StringFormat(StringFormatFlags.NoWrap)
            {
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter
            };
            graphics.DrawString(Items[e.Index].ToString(), e.Font, SystemBrushes.ControlText, bounds, stringFormat);
            stringFormat.Dispose();
        }
    }

    /// <summary>
    /// Example: DpiScale 1 gives 10 * 3 / 2 = 15, so 200 becomes 185; at 1.25 the margin truncates
    /// to 12 first, so 18 is subtracted.
    /// </summary>
    private int GetTextAreaWidth(int width)
    {
        return width - (int)(TextMargin * this.spread.DpiScale) * 3 / 2;
    }

    /// <summary>
    /// These three messages aimed at the list are sent to the parent's window and are not processed
    /// by the list itself; all other messages go to the base.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
        if (m.HWnd == this.Handle)
        {
            if (m.Msg == 522 || m.Msg == 277 || m.Msg == 276)
            {
                NativeMethods.SendMessage(Parent.Handle, m.Msg, m.WParam, m.LParam);
                return;
            }
        }
        base.WndProc(ref m);
    }
}
