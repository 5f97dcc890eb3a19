using FarPoint.Win.Spread;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Marks the <see cref="ProgressCellType"/> class.
    /// </summary>
    [Serializable, FpDescription("ProgressCellType")]
    public class ProgressCellType : BaseCellType, ISerializeSupport, System.Runtime.Serialization.ISerializable, GrapeCity.Spreadsheet.ICellType, GrapeCity.CalcEngine.ICloneable<GrapeCity.Spreadsheet.ICellType>, GrapeCity.Spreadsheet.ICellRenderer
    {

        private const int VersionNumber = 3;
        private ProgressOrientation orientation;
        private int mmaximum = 100;
        private int mminimum;
        private Color mfillColor = SystemColors.Highlight;
        private Color mfillTextColor = SystemColors.HighlightText;
        private bool mshowText = true;
        private Picture backgroundPict;
        private ProgressStyle mstyle = ProgressStyle.Default;
        private string textStr;
        private ProgressTextStyle textStyle = ProgressTextStyle.Percent;
        private Color mfillColor2 = SystemColors.Highlight;
        private LinearGradientMode mmode;  // default mode is linear-left-to-right
        private FarPoint.Win.Picture picture;

        /// <summary>
        /// Create a Clone of
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // base.Clone can return this instance itself; in that case nothing is copied, so the
            // shared background image is not replaced.
            ProgressCellType cellType;
            cellType = (ProgressCellType)base.Clone();
            if (cellType == this)
            {
                return this;
            }
            // Only the background image is deep-copied; Picture and the other fields are left as
            // base.Clone produced them.
            if (this.BackgroundImage != null)
            {
                cellType.BackgroundImage = (FarPoint.Win.Picture)this.BackgroundImage.Clone();
            }
            return cellType;
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="ProgressCellType"/> class.
        /// </summary>
        public ProgressCellType()
        {
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="ProgressCellType"/> class copying another <see cref="ProgressCellType"/>.
        /// </summary>
        /// <param name="c"></param>
        public ProgressCellType(ProgressCellType c)
        {
            // This copy constructor shares both Picture references with the source instead of
            // cloning them, unlike Clone.
            orientation = c.orientation;
            mmaximum = c.mmaximum;
            mminimum = c.mminimum;
            mfillColor = c.mfillColor;
            mfillTextColor = c.mfillTextColor;
            mshowText = c.mshowText;
            backgroundPict = c.backgroundPict;
            mstyle = c.mstyle;
            textStr = c.textStr;
            textStyle = c.textStyle;
            mfillColor2 = c.mfillColor2;
            mmode = c.mmode;
            picture = c.picture;
        }

        /// <summary>
        /// Initialize a new instance of ProgressCellType class with serialized data.
        /// </summary>
        /// <param name="info">the SerializationInfo object containing the information required to serialize the ProgressCellType.</param>
        /// <param name="context">the StreamingContext structure containing the source and destination of the serialized stream associated with the ProgressCellType.</param>
        protected ProgressCellType(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The saved version gates which fields exist: 0 has only the base fields, 1 adds the
            // style, 2 adds the text fields and 3 adds the second fill colour, gradient mode and
            // picture. Fields missing from an older stream keep their initializer defaults.
            int version = info.GetInt32("ProgressCellType_saveVersion");
            orientation = (ProgressOrientation)info.GetValue("morientation", typeof(ProgressOrientation));
            mmaximum = info.GetInt32("mmaximum");
            mminimum = info.GetInt32("mminimum");
            mfillColor = (Color)info.GetValue("mfillColor", typeof(Color));
            mfillTextColor = (Color)info.GetValue("mfillTextColor", typeof(Color));
            mshowText = info.GetBoolean("mshowText");
            backgroundPict = (Picture)info.GetValue("backgroundPict", typeof(Picture));

            if (version > 0)
            {
                mstyle = (ProgressStyle)info.GetValue("mstyle", typeof(ProgressStyle));
            }

            if (version > 1)
            {
                textStr = info.GetString("textStr");
                textStyle = (ProgressTextStyle)info.GetValue("textStyle", typeof(ProgressTextStyle));
            }

            if (version > 2)
            {
                mfillColor2 = (Color)info.GetValue("mfillColor2", typeof(Color));
                mmode = (LinearGradientMode)info.GetValue("mmode", typeof(LinearGradientMode));
                this.picture = (FarPoint.Win.Picture)info.GetValue("picture", typeof(FarPoint.Win.Picture));
            }
        }

        bool GrapeCity.Spreadsheet.ICellRenderer.Draw(GrapeCity.Spreadsheet.Printing.PrintingContext printContext, ref GrapeCity.Spreadsheet.CfExecutedResult result, object value, GrapeCity.Drawing.Rectangle layoutBounds)
        {
            // The bar is painted with text suppressed so the text can be drawn here through the
            // print context; mshowText is restored straight after, so an exception from
            // PaintCellToBitmap would leave it false.
            bool showText = mshowText;
            mshowText = false;
            // PaintCellToBitmap reads mshowText from the instance, which is why the field itself
            // is toggled rather than a parameter passed.
            PaintCellToBitmap(printContext, ref result, value, layoutBounds, null);
            mshowText = showText;
            if (showText)
            {
                Appearance appearance = new Appearance();
                CellPainter.ApplyAppearance(ref result.Format, (GrapeCity.Spreadsheet.Workbook)printContext.Workbook, ref appearance, true);
                bool isValid = GetValue(value, out int currValue);
                if (isValid)
                {
                    int spacing = 2;
                    string text = null;
                    FpProgress.GetValueString(currValue, mminimum, mmaximum, textStr, textStyle, out int real, out text, out double progressRate);

                    double width;
                    double height;

                    HorizontalAlignment hAlign = ToHorizontalAlignment(appearance.HorizontalAlignment);
                    VerticalAlignment vAlign = ToVerticalAlignment(appearance.VerticalAlignment);
                    GrapeCity.Drawing.Rectangle paintRectangle = layoutBounds;

                    // Justify and Distributed alignments use the whole layout rectangle as the
                    // text box instead of the measured text size.
                    if (hAlign == HorizontalAlignment.Justify
                        || hAlign == HorizontalAlignment.Distributed
                        || vAlign == VerticalAlignment.Justify
                        || vAlign == VerticalAlignment.Distributed)
                    {
                        width = paintRectangle.Width;
                        height = paintRectangle.Height;
                    }
                    else
                    {
                        // Measuring against an unbounded size gives the single-line natural extent
                        // of the text; spacing adds two units of room on the right.
                        GrapeCity.Drawing.Size size = printContext.MeasureText(text, result.Format.Font, new GrapeCity.Drawing.Size(int.MaxValue, int.MaxValue), true);
                        width = size.Width + spacing;
                        height = size.Height;
                    }

                    double x = paintRectangle.X;
                    double y = paintRectangle.Y;
                    switch (hAlign)
                    {
                        case HorizontalAlignment.Left:
                            x = x + 2;
                            break;
                        case HorizontalAlignment.Center:
                            // Centring rounds half away from zero, so a spare width of 5 gives an
                            // offset of 3, not 2.
                            x += (int)(Math.Round((paintRectangle.Width - width) / 2, MidpointRounding.AwayFromZero));
                            break;
                        case HorizontalAlignment.Right:
                            // Right alignment leaves spacing on both sides of the measured text,
                            // which already includes one spacing, so the text ends four units
                            // short of the right edge.
                            x += paintRectangle.Width - (width + spacing);
                            break;
                    }
                    switch (vAlign)
                    {
                        case VerticalAlignment.Center:
                            y += (int)(Math.Round((paintRectangle.Height - height) / 2, MidpointRounding.AwayFromZero));
                            break;
                        case VerticalAlignment.Bottom:
                            y += paintRectangle.Height - height;
                            break;
                        case VerticalAlignment.Top:
                            break;
                    }

                    // This clip is balanced by the final Pop below; the inner fill clip is pushed
                    // and popped only in the non-XP branch, so the pushes and pops must stay
                    // paired.
                    printContext.PushClip(paintRectangle);

                    // The rectangle is built from left, top, right and bottom, not from a width
                    // and height, and both sizes are rounded up so the text is not clipped by a
                    // fraction.
                    GrapeCity.Drawing.Rectangle paintRect = new GrapeCity.Drawing.Rectangle(x, y, x + Math.Ceiling(width), y + Math.Ceiling(height));
                    GrapeCity.Spreadsheet.Alignment spreadAlignment = result.Format.Alignment;
                    // General alignment is drawn centred, the same fallback that
                    // ToHorizontalAlignment uses for unknown values.
                    GrapeCity.Spreadsheet.HorizontalAlignment align = spreadAlignment.HAlignment == GrapeCity.Spreadsheet.HorizontalAlignment.General ? GrapeCity.Spreadsheet.HorizontalAlignment.Center : spreadAlignment.HAlignment;
                    printContext.DrawText(text, result.Format.Font, paintRect, GrapeCity.Drawing.Rectangle.Empty, align, spreadAlignment.VAlignment, true, 0, false);

                    bool printUseXPStyles = FpProgress.IsPrintUseXpStyles(appearance.VisualStyles);
                    // Without XP styles the text is drawn a second time, clipped to the filled
                    // part of the bar and coloured with FillTextColor, so text over the fill
                    // contrasts with it while the rest keeps the cell font colour.
                    if (!printUseXPStyles)
                    {
                        // The layout bounds are truncated to whole units here because the fill
                        // rectangle helper works in System.Drawing integer rectangles.
                        System.Drawing.Rectangle r = new System.Drawing.Rectangle((int)layoutBounds.X, (int)layoutBounds.Y, (int)layoutBounds.Width, (int)layoutBounds.Height);
                        System.Drawing.Rectangle fRect = FpProgress.GetProgressFillRectangle(r, this.Orientation, progressRate);

                        GrapeCity.Drawing.Rectangle fillRectangle = new GrapeCity.Drawing.Rectangle(fRect.Left, fRect.Top, fRect.Right, fRect.Bottom);
                        printContext.PushClip(fillRectangle);

                        GrapeCity.Spreadsheet.Font font = result.Format.Font;
                        // The font struct copied from the format is recoloured; the cell format's
                        // own font colour is not changed by this assignment.
                        font.Color = GrapeCity.Spreadsheet.Color.FromArgb(this.FillTextColor.ToArgb());
                        printContext.DrawText(text, font, paintRect, GrapeCity.Drawing.Rectangle.Empty, align, spreadAlignment.VAlignment, true, 0, false);

                        printContext.Pop();
                    }
                    printContext.Pop();
                }
            }
            // Always true: even an invalid value counts as drawn, since the bar background was
            // already painted.
            return true;
        }

        /// <summary>
        /// Serializes the specified <see cref="SerializationInfo"/> object.
        /// </summary>
        /// <param name="info">the object to be serialized with information.</param>
        /// <param name="context">the destination (<see cref="StreamingContext"/>) for this serialization</param>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter), System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The version written must match the highest field group read back in the
            // deserializing constructor; raise VersionNumber whenever a field is added.
            info.AddValue("ProgressCellType_saveVersion", VersionNumber);
            info.AddValue("morientation", orientation);
            info.AddValue("mmaximum", mmaximum);
            info.AddValue("mminimum", mminimum);
            info.AddValue("mfillColor", mfillColor);
            info.AddValue("mfillTextColor", mfillTextColor);
            info.AddValue("mshowText", mshowText);
            info.AddValue("backgroundPict", backgroundPict);
            info.AddValue("mstyle", mstyle);
            info.AddValue("textStr", textStr);
            info.AddValue("textStyle", textStyle);
            info.AddValue("mfillColor2", mfillColor2);
            info.AddValue("mmode", mmode);
            info.AddValue("picture", this.picture);
        }

        /// <summary>
        /// get spread horizontalAlignment
        /// </summary>
        /// <param name="alignment"></param>
        /// <returns></returns>
        protected virtual HorizontalAlignment ToHorizontalAlignment(CellHorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case CellHorizontalAlignment.Left:
                    return HorizontalAlignment.Left;
                case CellHorizontalAlignment.Center:
                    return HorizontalAlignment.Center;
                case CellHorizontalAlignment.Right:
                    return HorizontalAlignment.Right;
                case CellHorizontalAlignment.Justify:
                    return HorizontalAlignment.Justify;
                case CellHorizontalAlignment.Distributed:
                    return HorizontalAlignment.Distributed;
                default:
                    return HorizontalAlignment.Center;
            }
        }

        /// <summary>
        /// get spread VerticalAlignment
        /// </summary>
        /// <param name="alignment"></param>
        /// <returns></returns>
        protected virtual VerticalAlignment ToVerticalAlignment(CellVerticalAlignment alignment)
        {
            switch (alignment)
            {
                case CellVerticalAlignment.Top:
                    return VerticalAlignment.Top;
                case CellVerticalAlignment.Center:
                    return VerticalAlignment.Center;
                case CellVerticalAlignment.Bottom:
                    return VerticalAlignment.Bottom;
                case CellVerticalAlignment.Justify:
                    return VerticalAlignment.Justify;
                case CellVerticalAlignment.Distributed:
                    return VerticalAlignment.Distributed;
                default:
                    return VerticalAlignment.Center;
            }
        }

        /// <summary>
        /// Formats the specified value as a string according to the formatting criteria of this cell type.
        /// </summary>
        /// <param name="o">the value to format.</param>
        /// <returns>the string representation of the specified object.</returns>
        public override string Format(object o)
        {
            if (ShowText)
            {
                bool validInt = true;
                double ratio = 0;
                int currValue = 0;
                // Any numeric type is truncated to an int; values outside the int range make
                // Convert throw and are shown as 0 rather than being treated as invalid.
                if (o is int
                    || o is double
                    || o is decimal
                    || o is float
                    || o is long
                    || o is byte
                    || o is float
                    || o is short
                    || o is sbyte
                    || o is ushort
                    || o is uint
                    || o is ulong)
                {
                    try
                    {
                        currValue = Convert.ToInt32(o);
                    }
                    catch
                    {
                        currValue = 0;
                    }
                }
                else if (o is string)
                {
                    try
                    {
                        // Parse returns the original string when it cannot convert, so this cast
                        // then throws and the value is marked invalid, which yields an empty
                        // string.
                        currValue = (int)Parse(o.ToString());
                    }
                    catch
                    {
                        currValue = 0;
                        validInt = false;
                    }
                }

                // Values of other types, including null, keep currValue at 0 and validInt true, so
                // they are formatted as if the value were 0.
                string retString = "";
                if (validInt)
                {
                    // Out-of-range values are shown as the raw number instead of a percentage.
                    if (currValue < this.mminimum || currValue > mmaximum)
                    {
                        retString = currValue.ToString();
                    }
                    else
                    {
                        // When minimum equals maximum the ratio stays 0, which avoids dividing by
                        // zero and shows 0%.
                        if (this.mminimum != mmaximum)
                            ratio = ((double)currValue - (double)this.mminimum) / ((double)mmaximum - (double)this.mminimum);
                        // The ratio is rounded to two places before scaling; with min 0, max 200
                        // and value 67 the ratio 0.335 becomes 0.34 (banker's rounding may round
                        // some such ties down), giving "34%".
                        currValue = Convert.ToInt32(Math.Round(ratio, 2) * 100);
                        retString = currValue.ToString() + "%";
                    }
                }

                return retString;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Parses the specified string and returns an object from the string.
        /// </summary>
        /// <param name="s">the string to parse.</param>
        /// <returns>An object that is the result of the parsing.</returns>
        public override object Parse(string s)
        {
            // An empty input means no value, so null is returned rather than a number.
            if ((s == null) || (s.Length == 0))
            {
                return null;
            }
            try
            {
                double d;
                int retInt;
                // A percent sign is stripped, so "45%" parses as 45; the number is taken as-is and
                // is not rescaled between minimum and maximum.
                s = s.Replace("%", "");
                try
                {
                    // The invariant culture is used so a decimal point always parses the same way,
                    // whatever the user's locale.
                    d = Convert.ToDouble(s, System.Globalization.CultureInfo.InvariantCulture);
                    // Convert.ToInt32 on a double rounds to the nearest even integer, so 2.5
                    // becomes 2 and 3.5 becomes 4.
                    retInt = Convert.ToInt32(d, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                    // Every conversion failure is turned into ArgumentException so the outer
                    // handler can return the string unchanged; callers detect failure by the
                    // result not being an int.
                    throw new ArgumentException();
                }
                return retInt;
            }
            catch (ArgumentException)
            {
                return s;
            }
        }

        /// <summary>
        /// Gets the type of editor control used with this cell type.
        /// </summary>
        /// <param name="appearance">the cell appearance object associated with the editor control</param>
        /// <param name="zoomFactor">a factor value by which to scale the cell visuals</param>
        /// <returns>a <see cref="System.Windows.Forms.Control"/> to serve as editor and is compatible with this cell type.</returns>
        public override System.Windows.Forms.Control GetEditorControl(FarPoint.Win.Spread.Appearance appearance, float zoomFactor)
        {
            // No editor control is returned, so the cell cannot be edited; the editing overrides
            // below only raise the events.
            return null;
        }

        /// <summary>
        /// Retrieves the current value being modified by the editor.
        /// </summary>
        /// <returns>the value of the edit control.</returns>
        public override object GetEditorValue()
        {
            return null;
        }

        /// <summary>
        /// Sets the current value of the editor.
        /// </summary>
        /// <param name="value">the value used to set the edit control.</param>
        public override void SetEditorValue(object value)
        {
        }

        /// <summary>
        /// Initiates editing of the cell.
        /// </summary>
        /// <param name="e">a parameter for future use</param>
        /// <param name="selectAll">a value indicating whether to start the editor in the "select all" mode</param>
        /// <param name="autoClipboard">Indicate whether to consider text on the clipboard as the editor's initial value.</param>
        public override void StartEditing(System.EventArgs e, bool selectAll, bool autoClipboard)
        {
        }

        /// <summary>
        /// Cancels editing the cell.
        /// </summary>
        public override void CancelEditing()
        {
            FireEditingCanceled();
        }

        /// <summary>
        /// Stops editing the cell.
        /// </summary>
        /// <returns>true if the cell can stop editing; otherwise, false.</returns>
        public override bool StopEditing()
        {
            FireEditingStopped();
            return true;
        }

        /// <summary>
        /// Determines whether a specifed key is a reserved key for a the cell with focus.
        /// </summary>
        /// <param name="e">the key event</param>
        /// <returns>true to forfeit an key; otherwise, false.</returns>
        public override bool IsReservedKey(System.Windows.Forms.KeyEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Determines whether the specified location is a reserved location for a cell.
        /// </summary>
        /// <param name="g">the device on which to draw</param>
        /// <param name="x">the x-coordinate (horizontal) of a test location</param>
        /// <param name="y">the y-coordinate (vertical) of a test location</param>
        /// <param name="rc">the cell's bounding rectangle</param>
        /// <param name="appearance">the cell appearance</param>
        /// <param name="value">the cell value</param>
        /// <param name="zoomFactor">a factor value by which to scale the cell visuals</param>
        /// <returns>returns null if the specified location within the cell bounding rectangle is reserved for something else rather than indicating the "reserved cursor" in the cell type; otherwise returns some object (not necessarily Cursor) and always tests true.</returns>
        public override object IsReservedLocation(System.Drawing.Graphics g, int x, int y, System.Drawing.Rectangle rc, FarPoint.Win.Spread.Appearance appearance, object value, float zoomFactor)
        {
            return null;
        }

        /// <summary>
        /// Gets the cursor used when it is over a reserved location.
        /// </summary>
        /// <param name="o">a result from a previous <see cref="IsReservedLocation"/> call.</param>
        /// <returns>a <see cref="System.Windows.Forms.Cursor"/> for reserved locations; otherwise null.</returns>
        public override System.Windows.Forms.Cursor GetReservedCursor(object o)
        {
            return null;
        }

        /// <summary>
        /// Returns false only when a value cannot be converted; currValue then stays at the
        /// minimum, so an invalid value is drawn as an empty bar.
        /// </summary>
        private bool GetValue(object value, out int currValue)
        {
            currValue = mminimum;
            // Numeric values outside the int range fail conversion and are reported as invalid.
            if (global::Calculator.IsNumeric(value))
            {
                try
                {
                    currValue = Convert.ToInt32(value);
                }
                catch
                {
                    return false;
                }
            }
            else if (value is string)
            {
                try
                {
                    try
                    {
                        // Unparsable text makes Parse return a string, so the int cast throws;
                        // that is mapped to ArgumentException and reported as invalid.
                        currValue = (int)Parse((string)value);
                    }
                    catch
                    {
                        throw new ArgumentException();
                    }
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }
            // Null and other non-numeric, non-string values count as valid and are drawn at the
            // minimum.
            return true;
        }

        /// <summary>
        /// Paints a representation of the value of a cell.
        /// </summary>
        /// <param name="g">the device on which to draw</param>
        /// <param name="r">the bounding rectangle for a cell</param>
        /// <param name="appearance">the cell appearance </param>
        /// <param name="value">the cell value</param>
        /// <param name="isSelected">true to paint the cell as having the input focus; otherwise, false.</param>
        /// <param name="isLocked">true to paint the cell as locked; otherwise, false.</param>
        /// <param name="zoomFactor">a factor value by which to scale the cell visuals</param>
        public override void PaintCell(System.Drawing.Graphics g, System.Drawing.Rectangle r, FarPoint.Win.Spread.Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // Lock colours are applied first and selection colours after, so a selected locked
            // cell takes the selection colours where they are set.
            Color backColor = appearance.BackColor;
            Color foreColor = appearance.ForeColor;
            bool isValid = true;
            if (isLocked)
            {
                if (!appearance.LockBackColor.IsEmpty)
                {
                    backColor = appearance.LockBackColor;
                }
                if (!appearance.LockForeColor.IsEmpty)
                {
                    foreColor = appearance.LockForeColor;
                }
            }

            if (isSelected)
            {
                if (!appearance.SelectionBackColor.IsEmpty)
                {
                    backColor = appearance.SelectionBackColor;
                }
                if (!appearance.SelectionForeColor.IsEmpty)
                {
                    foreColor = appearance.SelectionForeColor;
                }
            }

            bool isUsedForeColorFromConditionalFormatting = false;
            // Conditional formatting can replace the fore colour through the ref argument; it is
            // applied after the lock and selection colours, so it takes precedence over them.
            isUsedForeColorFromConditionalFormatting = ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(appearance, this.ExtraRendererSettings, value, ref foreColor);

            isValid = GetValue(value, out int currValue);

            // The background is filled over the whole cell before the padding is removed, so the
            // padding area takes the back colour as well.
            using (SolidBrush brush = new System.Drawing.SolidBrush(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(backColor) : backColor))
            {
                g.FillRectangle(brush, RectangleClamp.ClampRectangle(r));
            }
            r = GetInnerRectangle(appearance.CellPadding, r, zoomFactor);
            // When padding leaves no room, nothing more is drawn.
            if (r == System.Drawing.Rectangle.Empty)
            {
                return;
            }
            // The graphics state is saved before clipping so Restore removes the clip for the
            // painting that follows.
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            g.IntersectClip(r);
            System.Drawing.Font f = appearance.Font;
            if (f == null)
                f = System.Windows.Forms.Control.DefaultFont;
            // A scaled font is a new object owned by this method and is disposed at the end; the
            // appearance or default font is never disposed.
            if (zoomFactor != 1)
                f = FontScaler.Scale(f, zoomFactor);

            // start progress
            if (appearance.IsGrayscale)
            {
                // The grayscale call differs only by the trailing true argument.
                FpProgress.DoPaint(
                g, r, backColor, foreColor, f,
                currValue, mminimum, mmaximum, orientation,
                ToHorizontalAlignment(appearance.HorizontalAlignment),
                ToVerticalAlignment(appearance.VerticalAlignment),
                mfillColor, mfillTextColor,
                mshowText, backgroundPict,
                isLocked, mstyle,
               appearance.VisualStyles, textStyle, textStr, mfillColor2, mmode, this.picture, appearance.RightToLeft,
               isValid, true);
            }
            else
            {
                FpProgress.DoPaint(
                g, r, backColor, foreColor, f,
                currValue, mminimum, mmaximum, orientation,
                ToHorizontalAlignment(appearance.HorizontalAlignment),
                ToVerticalAlignment(appearance.VerticalAlignment),
                mfillColor, mfillTextColor,
                mshowText, backgroundPict,
                isLocked, mstyle,
               appearance.VisualStyles, textStyle, textStr, mfillColor2, mmode, this.picture, appearance.RightToLeft,
               isValid);
            }

            g.Restore(state);
            // Dispose only the font created by FontScaler; disposing the shared font would break
            // later painting.
            if (zoomFactor != 1)
            {
                f.Dispose();
                f = null;
            }
        }

        /// <summary>
        /// Gets the preferred size of a cell.
        /// </summary>
        /// <param name="g">the device on which to draw</param>
        /// <param name="size">a flexible size serving first as a minimum threshold.</param>
        /// <param name="appearance">the cell appearance</param>
        /// <param name="value">the cell value</param>
        /// <param name="zoomFactor">a factor value by which to scale the cell visuals</param>
        /// <remarks>Colors and scaling ignored at this moment.</remarks>
        /// <returns></returns>
        public override System.Drawing.Size GetPreferredSize(System.Drawing.Graphics g, System.Drawing.Size size, FarPoint.Win.Spread.Appearance appearance, object value, float zoomFactor)
        {
            // Only numeric values change the size; Convert.ToInt32 is not guarded here, so a
            // numeric value outside the int range throws.
            int currValue = mminimum;
            if (global::Calculator.IsNumeric(value))
            {
                currValue = Convert.ToInt32(value);
            }
            size = FpProgress.GetPreferredSize(g, appearance.Font, currValue, mminimum, mmaximum, orientation, textStyle, textStr);
            size = GetSizeWithPadding(size, appearance.CellPadding, zoomFactor);
            return size;
        }

        /// <summary>
        /// Gets or sets the back image of the progress.
        /// </summary>
        /// <value>the back image</value>
        [FpDescription("ProgressCellType.BackgroundImage")]
        public Picture BackgroundImage
        {
            get
            {
                return backgroundPict;
            }
            set
            {
                backgroundPict = value;
            }
        }

        private bool ShouldSerializeBackgroundImage()
        {
            if (backgroundPict == null)
            {
                return false;
            }
            return ShouldSerializeFarPointPicture(backgroundPict);
        }

        /// <summary>
        /// Gets or sets the direction of the progress bar.
        /// </summary>
        /// <value>a <see cref="ProgressOrientation"/> indicating the display direction and performance regress direction.</value>
        [DefaultValue(ProgressOrientation.LeftToRight), FpDescription("ProgressCellType.Orientation")]
        public ProgressOrientation Orientation
        {
            get
            {
                return orientation;
            }
            set
            {
                orientation = value;
            }
        }

        /// <summary>
        /// get or set the image to be presented for progress
        /// </summary>
        [FpDescription("ProgressCellType.Picture")]
        public Picture Picture
        {
            get
            {
                return this.picture;
            }
            set
            {
                this.picture = value;
            }
        }

        private bool ShouldSerializePicture()
        {
            if (picture == null)
            {
                return false;
            }
            return ShouldSerializeFarPointPicture(picture);
        }

        /// <summary>
        /// get or set the fill color of the progress bar
        /// </summary>
        [DefaultValue(typeof(Color), "Highlight"), FpDescription("ProgressCellType.FillColor2")]
        public Color FillColor2
        {
            get
            {
                return mfillColor2;
            }
            set
            {
                mfillColor2 = value;
            }
        }

        /// <summary>
        /// get or set the gradient mode
        /// </summary>
        [DefaultValue(LinearGradientMode.Horizontal), FpDescription("ProgressCellType.GradientMode")]
        public LinearGradientMode GradientMode
        {
            get
            {
                return mmode;
            }
            set
            {
                mmode = value;
            }
        }

        /// <summary>
        /// get or set the text style
        /// </summary>
        [DefaultValue(ProgressTextStyle.Percent), FpDescription("ProgressCellType.TextStyle")]
        public ProgressTextStyle TextStyle
        {
            get
            {
                return textStyle;
            }
            set
            {
                textStyle = value;
            }
        }

        /// <summary>
        /// get or set the represented string in progress bar
        /// </summary>
        [DefaultValue(null), FpDescription("ProgressCellType.Text")]
        public string Text
        {
            get
            {
                return textStr;
            }
            set
            {
                textStr = value;
            }
        }

        /// <summary>
        /// get or set the drawing style of this progress bar, it contains XP, gradient and system sytle, default is system style
        /// </summary>
        [DefaultValue(ProgressStyle.Default), FpDescription("ProgressCellType.Style")]
        public ProgressStyle Style
        {
            get
            {
                return mstyle;
            }
            set
            {
                mstyle = value;
            }
        }

        /// <summary>
        /// get or set whether text should be shown in progress bar
        /// </summary>
        [DefaultValue(true), FpDescription("ProgressCellType.ShowText")]
        public bool ShowText
        {
            get
            {
                return mshowText;
            }
            set
            {
                mshowText = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum value for the progress bar.
        /// </summary>
        /// <value>a positive integer value indicating the maximum value.</value>
        [DefaultValue(100), FpDescription("ProgressCellType.Maximum")]
        public int Maximum
        {
            get
            {
                return mmaximum;
            }
            set
            {
                // Negative values are ignored without an error, so neither bound can go below
                // zero. Minimum is not checked against Maximum, so a minimum above the maximum can
                // be set.
                if (value >= 0)
                {
                    mmaximum = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum value for the progress bar.
        /// </summary>
        /// <value>a positive integer value indicating the minimum value.</value>
        [DefaultValue(0), FpDescription("ProgressCellType.Minimum")]
        public int Minimum
        {
            get
            {
                return mminimum;
            }
            set
            {
                if (value >= 0)
                {
                    mminimum = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the fill color for the progress bar.
        /// </summary>
        /// <value>a <see cref="Color"/> instance indicating the color that fill this color bar.</value>
        [DefaultValue(typeof(Color), "Highlight"), FpDescription("ProgressCellType.FillColor")]
        public Color FillColor
        {
            get
            {
                return mfillColor;
            }
            set
            {
                mfillColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the text color.
        /// </summary>
        /// <value>a <see cref="Color"/> instance that represents the text color.</value>
        [DefaultValue(typeof(Color), "HighlightText"), FpDescription("ProgressCellType.FillTextColor")]
        public Color FillTextColor
        {
            get
            {
                return mfillTextColor;
            }
            set
            {
                mfillTextColor = value;
            }
        }

        /// <summary>
        /// Serializes the specified System.Xml.XmlTextWriter to serialize.
        /// </summary>
        /// <param name="w">The System.Xml.XmlTextWriter to be serialized.</param>
        /// <returns>Returns true if serialized successfully; otherwise, false.</returns>
        public virtual bool Serialize(System.Xml.XmlTextWriter w)
        {
            // The background image and text are written only when not null, so Deserialize must
            // accept these elements being absent.
            if (backgroundPict != null)
            {
                Serializer.SerializeObject(backgroundPict, "BackgroundImage", w);
            }
            Serializer.SerializeEnum(orientation, "Orientation", w);
            // Numbers are written with the invariant culture to match the XmlConvert reading in
            // Deserialize.
            w.WriteElementString("Maximum", mmaximum.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("Minimum", mminimum.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Serializer.SerializeColor(mfillColor, "FillColor", w);
            Serializer.SerializeColor(mfillTextColor, "FillTextColor", w);
            w.WriteElementString("ShowText", mshowText.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(mstyle, "Style", w);
            Serializer.SerializeEnum(textStyle, "TextStyle", w);
            if (textStr != null)
            {
                Serializer.SerializeString(textStr, "Text", w);
            }
            Serializer.SerializeColor(mfillColor2, "FillColor2", w);
            if (this.picture != null)
            {
                Serializer.SerializeObject(this.picture, "Picture", w);
            }
            // GradientMode must stay the last element written: Deserialize returns as soon as it
            // reaches this end tag.
            Serializer.SerializeEnum(mmode, "GradientMode", w);
            return true;
        }

        /// <summary>
        /// Deserializes to get the specified proterties of the System.Xml.XmlNodeReader.
        /// </summary>
        /// <param name="r">the System.Xml.XmlNodeReader to read from</param>
        /// <returns>Gets the true if deserializes successly; otherwise, false.</returns>
        public virtual bool Deserialize(System.Xml.XmlNodeReader r)
        {
            bool doNext = true;
            bool duringOrientation = false;
            bool duringMaximum = false;
            bool duringMinimum = false;
            bool duringFillColor = false;
            bool duringFillTextColor = false;
            bool duringShowText = false;
            bool duringStyle = false;
            bool duringText = false;
            bool duringTextStyle = false;
            bool duringFillColor2 = false;
            bool duringGradientMode = false;
            // An empty element has no content, so all fields keep their current values.
            if (r.IsEmptyElement)
            {
                return true;
            }
            // When a nested object is deserialized the reader is already on the next node, so
            // doNext skips one Read to avoid skipping that node.
            while (doNext ? r.Read() : true)
            {
                doNext = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("BackgroundImage"))
                        {
                            backgroundPict = (Picture)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Picture));
                            doNext = false;
                        }
                        else if (r.Name.Equals("Orientation"))
                        {
                            duringOrientation = true;
                        }
                        else if (r.Name.Equals("Text"))
                        {
                            duringText = true;
                            // DeserializeString reads the text directly, so duringText only needs
                            // clearing at the end tag.
                            Text = Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("Maximum"))
                        {
                            duringMaximum = true;
                        }
                        else if (r.Name.Equals("Minimum"))
                        {
                            duringMinimum = true;
                        }
                        else if (r.Name.Equals("FillColor"))
                        {
                            duringFillColor = true;
                        }
                        else if (r.Name.Equals("FillTextColor"))
                        {
                            duringFillTextColor = true;
                        }
                        else if (r.Name.Equals("ShowText"))
                        {
                            duringShowText = true;
                        }
                        else if (r.Name.Equals("Style"))
                        {
                            duringStyle = true;
                        }
                        else if (r.Name.Equals("TextStyle"))
                        {
                            duringTextStyle = true;
                        }
                        else if (r.Name.Equals("FillColor2"))
                        {
                            duringFillColor2 = true;
                        }
                        else if (r.Name.Equals("Picture"))
                        {
                            this.picture = (Picture)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Picture));
                            doNext = false;
                        }
                        else if (r.Name.Equals("GradientMode"))
                        {
                            duringGradientMode = true;
                        }
                        break;
                    case XmlNodeType.Text:
                        if (duringOrientation)
                        {
                            Orientation = (ProgressOrientation)Serializer.DeserializeEnumValue(r.Value, typeof(ProgressOrientation));
                        }
                        else if (duringMaximum)
                        {
                            Maximum = XmlConvert.ToInt32(r.Value);
                        }
                        else if (duringMinimum)
                        {
                            Minimum = XmlConvert.ToInt32(r.Value);
                        }
                        else if (duringFillColor)
                        {
                            FillColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (duringFillTextColor)
                        {
                            FillTextColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (duringShowText)
                        {
                            ShowText = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        // These checks are independent ifs rather than an else chain; only one
                        // flag is set at a time, so the result is the same.
                        if (duringStyle)
                        {
                            Style = (ProgressStyle)Serializer.DeserializeEnumValue(r.Value, typeof(ProgressStyle));
                        }
                        if (duringTextStyle)
                        {
                            TextStyle = (ProgressTextStyle)Serializer.DeserializeEnumValue(r.Value, typeof(ProgressTextStyle));
                        }
                        if (duringFillColor2)
                        {
                            FillColor2 = Serializer.DeserializeColorValue(r.Value);
                        }
                        if (duringGradientMode)
                        {
                            GradientMode = (LinearGradientMode)Serializer.DeserializeEnumValue(r.Value, typeof(LinearGradientMode));
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (duringOrientation && r.Name.Equals("Orientation"))
                        {
                            duringOrientation = false;
                        }
                        else if (duringMaximum && r.Name.Equals("Maximum"))
                        {
                            duringMaximum = false;
                        }
                        else if (duringMinimum && r.Name.Equals("Minimum"))
                        {
                            duringMinimum = false;
                        }
                        else if (duringFillColor && r.Name.Equals("FillColor"))
                        {
                            duringFillColor = false;
                        }
                        else if (duringFillTextColor && r.Name.Equals("FillTextColor"))
                        {
                            duringFillTextColor = false;
                        }
                        else if (duringShowText && r.Name.Equals("ShowText"))
                        {
                            duringShowText = false;
                        }
                        else if (duringStyle && r.Name.Equals("Style"))
                        {
                            duringStyle = false;
                        }
                        else if (duringTextStyle && r.Name.Equals("TextStyle"))
                        {
                            duringTextStyle = false;
                        }
                        else if (duringText && r.Name.Equals("Text"))
                        {
                            duringText = false;
                        }
                        else if (duringFillColor2 && r.Name.Equals("FillColor2"))
                        {
                            duringFillColor2 = false;
                        }
                        else if (duringGradientMode && r.Name.Equals("GradientMode"))
                        {
                            // The closing GradientMode tag ends the read early, leaving the reader
                            // there for the caller; older XML without GradientMode reads to the
                            // end of the stream instead.
                            return true;
                        }
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Determines whether a value can be successfully parsed.
        /// </summary>
        /// <param name="value">the object to be parsed.</param>
        /// <returns>true if successful; otherwise, false.</returns>
        public override bool IsValid(object value)
        {
            // An empty cell is always accepted, even if zero is outside the range.
            if ((value == null) || (value == DBNull.Value) || (value is string && ((string)value).Length == 0))
            {
                return true;
            }

            int intValue;
            if (value is string)
            {
                try
                {
                    try
                    {
                        intValue = (int)Parse((string)value);
                    }
                    catch
                    {
                        throw new ArgumentException();
                    }
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }
            else
            {
                try
                {
                    try
                    {
                        // Fractional numbers are rounded to the nearest even integer before the
                        // range check, so 9.5 with a maximum of 9 becomes 10 and is rejected.
                        intValue = Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        throw new ArgumentException();
                    }
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }
            // Both bounds are inclusive; text that parses is checked against the same range.
            if (mminimum <= intValue && intValue <= mmaximum)
            {
                return true;
            }
            return false;
        }
    }
}
