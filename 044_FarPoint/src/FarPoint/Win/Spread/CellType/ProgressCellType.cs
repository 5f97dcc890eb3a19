/*
 * Shows a cell's integer value as a progress bar between Minimum and Maximum, with optional text,
 * and offers no editor. On screen, PaintCell picks the colors, turns the value into an int through
 * TryGetIntValue, fills the background, and hands the padded, clipped area to FpProgress.DoPaint.
 * For printing, ICellRenderer.Draw asks RenderCellToBitmap for the bar with ShowText turned off
 * for that call, then draws the text itself through the printing context. Format, Parse and
 * IsValid share the same int conversion rules. Settings are saved either through binary
 * serialization with a version number or through XML elements read back by a small state machine.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Drawing.Drawing2D;
using System.Security.Permissions;


namespace FarPoint.Win.Spread.CellType {

    /// <summary>
    /// Editing members are empty or only raise events, so a value comes from code or data binding,
    /// never from typing. The Minimum and Maximum setters ignore negative values, but nothing keeps
    /// Minimum at or below Maximum.
    /// </summary>
    [Serializable]
    [FpDescription("ProgressCellType")]
    public class ProgressCellType : BaseCellType, ISerializeSupport, System.Runtime.Serialization.ISerializable, GrapeCity.Spreadsheet.ICellType, GrapeCity.CalcEngine.ICloneable<GrapeCity.Spreadsheet.ICellType>, GrapeCity.Spreadsheet.ICellRenderer
    {
        /// <summary>
        /// Makes a deep copy of the cell type.
        /// </summary>
        /// <returns>A deep copy of the cell type.</returns>
        public override object Clone()
        {
            // If base.Clone hands back this very instance, that instance is returned as it is, so
            // its background picture is never swapped for a clone.
            ProgressCellType obj = (ProgressCellType)base.Clone();

            if (obj == this) return this;

            // The copy gets the result of Picture.Clone as its background image instead of the
            // original's reference.
            if (BackgroundImage != null)
                obj.BackgroundImage = (Picture)BackgroundImage.Clone();

            return obj;
        }
        // Fields
        private ProgressOrientation orientation;
        /// <summary>
        /// With minimum at 0, the default range is 0 to 100, so a plain value reads directly as a
        /// percentage.
        /// </summary>
        private int maximum = 100;
        private int minimum;
        private Color mfillColor = SystemColors.Highlight;
        private Color mfillTextColor = SystemColors.HighlightText;
        private bool mshowText = true;
        private Picture backgroundPict;
        private ProgressStyle style;
        private String textStr;
        /// <summary>
        /// Passed to FpProgress along with textStr to choose the text shown on the bar.
        /// </summary>
        private ProgressTextStyle textStyle = ProgressTextStyle.RATIO_TEXT;
        /// <summary>
        /// Second fill color and gradient mode go to FpProgress.DoPaint next to the first fill
        /// color and the style.
        /// </summary>
        private Color mfillColor2 = SystemColors.Highlight;
        private LinearGradientMode mmode = LinearGradientMode.Horizontal;
        private Picture picture;
        /// <summary>
        /// Written under the save-version key by GetObjectData. The serialization constructor reads
        /// the style only for versions above 0, the text fields above 1, and the gradient and
        /// picture fields above 2.
        /// </summary>
        private const int SERIALIZATION_VERSION = 3;

        public ProgressCellType()
        {
        }

        /// <summary>
        /// Copies every field by assignment, so both instances hold the same Picture objects for
        /// the background image and the picture. Clone, by contrast, gives the copy its own
        /// background image.
        /// </summary>
        public ProgressCellType(ProgressCellType cellType)
        {
            orientation = cellType.orientation;
            maximum = cellType.maximum;
            minimum = cellType.minimum;
            mfillColor = cellType.mfillColor;
            mfillTextColor = cellType.mfillTextColor;
            mshowText = cellType.mshowText;
            backgroundPict = cellType.backgroundPict;
            style = cellType.style;
            textStr = cellType.textStr;
            textStyle = cellType.textStyle;
            mfillColor2 = cellType.mfillColor2;
            mmode = cellType.mmode;
            picture = cellType.picture;
        }

        /// <summary>
        /// Field initializers run before this body, so a stream from an older version keeps the
        /// defaults for fields it lacks. For example, a version 1 stream sets the style but leaves
        /// textStyle at RATIO_TEXT and the second fill color at Highlight. The keys must match
        /// those written by GetObjectData.
        /// </summary>
        protected ProgressCellType(SerializationInfo info, StreamingContext context)
        {
            int saveVersion = info.GetInt32(String.Intern("ProgressCellType_saveVersion"));

            orientation = (ProgressOrientation)info.GetValue(String.Intern("morientation"), typeof(ProgressOrientation));
            maximum = info.GetInt32(String.Intern("mmaximum"));
            minimum = info.GetInt32(String.Intern("mminimum"));
            mfillColor = (Color)info.GetValue(String.Intern("mfillColor"), typeof(Color));
            mfillTextColor = (Color)info.GetValue(String.Intern("mfillTextColor"), typeof(Color));
            mshowText = info.GetBoolean(String.Intern("mshowText"));
            backgroundPict = (Picture)info.GetValue(String.Intern("backgroundPict"), typeof(Picture));

            if (saveVersion > 0)
            {
                style = (ProgressStyle)info.GetValue(String.Intern("mstyle"), typeof(ProgressStyle));
            }

            if (saveVersion > 1)
            {
                textStr = info.GetString(String.Intern("textStr"));
                textStyle = (ProgressTextStyle)info.GetValue(String.Intern("textStyle"), typeof(ProgressTextStyle));
            }

            if (saveVersion > 2)
            {
                mfillColor2 = (Color)info.GetValue(String.Intern("mfillColor2"), typeof(Color));
                mmode = (LinearGradientMode)info.GetValue(String.Intern("mmode"), typeof(LinearGradientMode));
                picture = (Picture)info.GetValue(String.Intern("picture"), typeof(Picture));
            }
        }

        /// <summary>
        /// Printing path. The bar goes through RenderCellToBitmap with text turned off, and the
        /// text is then measured and drawn as text by the printing context. The ShowText setting is
        /// put back right after the bitmap call. The method returns true in every case.
        /// </summary>
        bool GrapeCity.Spreadsheet.ICellRenderer.Draw(GrapeCity.Spreadsheet.Printing.PrintingContext context, ref GrapeCity.Spreadsheet.CfExecutedResult result
            , object value, GrapeCity.Drawing.Rectangle bounds)
        {
            bool temp = ShowText;
            ShowText = false;
            RenderCellToBitmap(context, ref result, value, bounds, null);
            ShowText = temp;
            if (temp)
            {
                // Turns the printed cell format into an Appearance, so the same alignment and
                // visual-style settings used on screen decide where the text goes.
                Appearance a = new Appearance();
                StyleBridge.ApplyToAppearance(ref result.Format, (GrapeCity.Spreadsheet.Workbook)context.Workbook, ref a, true);

                bool flag;
                int val;
                // When the value can't be turned into an int, only the bar is printed and no text
                // is drawn.
                flag = TryGetIntValue(value, out val);

                if (flag)
                {
                    int num = 2;
                    string text = null;
                    int barLength;
                    double d;
                    // Gives both the text to print and the filled fraction d, which is used again
                    // below to find the fill rectangle.
                    FpProgress.GetValueString(val, minimum, maximum, textStr, textStyle, out barLength, out text, out d);
                    GrapeCity.Drawing.Size size = context.MeasureText(text, result.Format.Font, new GrapeCity.Drawing.Size(double.MaxValue, double.MaxValue), false);
                    // Two units of padding are added to the measured width. They are also used as
                    // the left inset and the right margin below.
                    double num2 = size.Width + num;
                    double num3 = size.Height;

                    HorizontalAlignment horizontalAlignment = ToHorizontalAlignment(a.HorizontalAlignment);
                    VerticalAlignment verticalAlignment = ToVerticalAlignment(a.VerticalAlignment);
                    GrapeCity.Drawing.Rectangle rectangle = bounds;
                    // Justify or Distributed alignment in either direction makes the text box fill
                    // the whole cell, so the offsets below become zero for center, or fall back to
                    // the edge insets.
                    if (horizontalAlignment == HorizontalAlignment.Justify || horizontalAlignment == HorizontalAlignment.Distributed || verticalAlignment == VerticalAlignment.Justify || verticalAlignment == VerticalAlignment.Distributed)
                    {
                        num2 = rectangle.Width;
                        num3 = rectangle.Height;
                    }
                    double x = rectangle.X;
                    double y = rectangle.Y;
                    // Example with a cell 100 wide and text 30 wide, so num2 is 32. Left gives x +
                    // 2. Center gives x + round(68 / 2) = x + 34. Right gives x + 100 - 34 = x +
                    // 66. Values not listed leave x at the cell's left edge.
                    switch (horizontalAlignment)
                    {
                        case HorizontalAlignment.Left:
                            x += 2;
                            break;
                        case HorizontalAlignment.Center:
                            x += (int)Math.Round((rectangle.Width - num2) / 2.0, MidpointRounding.AwayFromZero);
                            break;
                        case HorizontalAlignment.Right:
                            x += rectangle.Width - (num2 + num);
                            break;
                    }
                    // Top and any other value leave y at the top edge. For Center, a cell 20 high
                    // with text 12 high gives y + 4.
                    switch (verticalAlignment)
                    {
                        case VerticalAlignment.Center:
                            y += (int)Math.Round((rectangle.Height - num3) / 2.0, MidpointRounding.AwayFromZero);
                            break;
                        case VerticalAlignment.Bottom:
                            y += rectangle.Height - num3;
                            break;
                        case VerticalAlignment.Top:
                        default:
                            break;
                    }
                    // Clips all text to the cell. This clip is popped at the very end, after any
                    // inner clip.
                    context.PushClip(rectangle);
                    // The constructor receives left, top, right and bottom edges, the same order
                    // used when the fill rectangle is converted below. The size is rounded up so
                    // the text box is never smaller than the measured text.
                    GrapeCity.Drawing.Rectangle layoutRectangle2 = new GrapeCity.Drawing.Rectangle(x, y, x + Math.Ceiling(num2), y + Math.Ceiling(num3));
                    context.DrawText(text, result.Format.Font, layoutRectangle2, GrapeCity.Drawing.Rectangle.Empty, result.Format.Alignment.HAlignment, result.Format.Alignment.VAlignment, true, 0, false);

                    // Without XP styles, the same text is drawn a second time in FillTextColor,
                    // clipped to the filled part of the bar. Characters over the fill then show in
                    // the fill text color and the rest keep the font color.
                    bool flag2 = FpProgress.IsPrintUseXpStyles(a.VisualStyles);
                    if (!flag2)
                    {
                        // FpProgress works with System.Drawing rectangles, so the bounds are cut
                        // to ints before the fill area is computed from the orientation and the
                        // fraction d.
                        System.Drawing.Rectangle bounds2 = new System.Drawing.Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
                        System.Drawing.Rectangle progressFillRectangle = FpProgress.GetProgressFillRectangle(bounds2, Orientation, d);
                        GrapeCity.Drawing.Rectangle rectangle2 = new GrapeCity.Drawing.Rectangle(progressFillRectangle.Left, progressFillRectangle.Top, progressFillRectangle.Right, progressFillRectangle.Bottom);
                        context.PushClip(rectangle2);
                        GrapeCity.Spreadsheet.Font font = result.Format.Font;
                        font.Color = GrapeCity.Spreadsheet.Color.FromArgb(FillTextColor.ToArgb());
                        context.DrawText(text, font, layoutRectangle2, GrapeCity.Drawing.Rectangle.Empty, result.Format.Alignment.HAlignment, result.Format.Alignment.VAlignment, true, 0, false);
                        // Pops only the fill clip, leaving the cell clip active until the outer
                        // Pop.
                        context.Pop();
                    }
                    context.Pop();
                }
            }
            return true;
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The version number is always written first as 3, and every field is written each
            // time, so the constructor never reads a key that was left out.
            info.AddValue(String.Intern("ProgressCellType_saveVersion"), SERIALIZATION_VERSION);
            info.AddValue(String.Intern("morientation"), orientation);
            info.AddValue(String.Intern("mmaximum"), maximum);
            info.AddValue(String.Intern("mminimum"), minimum);
            info.AddValue(String.Intern("mfillColor"), mfillColor);
            info.AddValue(String.Intern("mfillTextColor"), mfillTextColor);
            info.AddValue(String.Intern("mshowText"), mshowText);
            info.AddValue(String.Intern("backgroundPict"), backgroundPict);
            info.AddValue(String.Intern("mstyle"), style);
            info.AddValue(String.Intern("textStr"), textStr);
            info.AddValue(String.Intern("textStyle"), textStyle);

            info.AddValue(String.Intern("mfillColor2"), mfillColor2);
            info.AddValue(String.Intern("mmode"), mmode);
            info.AddValue(String.Intern("picture"), picture);
        }

        /// <summary>
        /// Translate the CellHorizontalAlignment to HorizontalAlignment
        /// </summary>
        /// <param name="alignment">The alignment to convert.</param>
        /// <returns>An equivalent HorizontalAlignment.</returns>
        protected virtual HorizontalAlignment ToHorizontalAlignment(CellHorizontalAlignment alignment)
        {
            // Any alignment not listed here, for example a general alignment, is treated as
            // Center.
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
            }
            return HorizontalAlignment.Center;
        }

        /// <summary>
        /// Translate the CellVerticalAlignment to VerticalAlignment
        /// </summary>
        /// <param name="alignment">The alignment to convert.</param>
        /// <returns>An equivalent VerticalAlignment.</returns>
        protected virtual VerticalAlignment ToVerticalAlignment(CellVerticalAlignment alignment)
        {
            // Any vertical alignment not listed here is treated as Center.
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
            }
            return VerticalAlignment.Center;
        }

        /// <summary>
        /// When ShowText is off, the result is always an empty string. Otherwise the value is
        /// turned into an int. A value inside the range becomes a percentage, and a value outside
        /// it is shown as the bare number.
        /// </summary>
        public override string Format(object o)
        {
            if (ShowText)
            {
                bool flag = true;
                double num = 0.0;
                int iValue = 0;
                // Numeric types go through Convert.ToInt32, which rounds. A value too large for an
                // int is caught and treated as 0 but still formatted. Values that are neither
                // numbers nor strings, such as null, also leave iValue at 0.
                if (o is int || o is double || o is decimal || o is float || o is long || o is byte || o is float || o is short || o is sbyte || o is ushort || o is uint || o is ulong)
                {
                    try
                    {
                        iValue = Convert.ToInt32(o);
                    }
                    catch
                    {
                        iValue = 0;
                    }
                }
                else if (o is string)
                {
                    try
                    {
                        // Parse returns a string or null for text that is not a number. The cast
                        // then throws, and the catch turns that into an empty result.
                        iValue = (int)Parse(o.ToString());
                    }
                    catch
                    {
                        iValue = 0;
                        flag = false;
                    }
                }
                string text = "";
                if (flag)
                {
                    // Example with range 0 to 200. A value of 50 gives 50 / 200 = 0.25, rounded to
                    // two places and multiplied by 100, which gives "25%". A value of 250 is
                    // outside the range and gives "250".
                    if (iValue < minimum || iValue > maximum)
                    {
                        text = iValue.ToString();
                    }
                    else
                    {
                        // When Minimum equals Maximum, num stays 0, so any value equal to them
                        // formats as "0%" and no division by zero takes place.
                        if (minimum != maximum)
                        {
                            num = (iValue - minimum) / (double)(maximum - minimum);
                        }
                        iValue = Convert.ToInt32(Math.Round(num, 2) * 100.0);
                        text = iValue.ToString() + "%";
                    }
                }
                return text;
            }
            return "";
        }

        /// <summary>
        /// Returns null for empty input, an int for numeric text, or otherwise the input with its
        /// '%' signs removed. It does not throw. Every '%' is removed and the rest is read with the
        /// invariant culture, so "12.5%" becomes 12.5. Convert.ToInt32 then rounds that to 12,
        /// since halves go to the even number. Callers cast the result to int, so a returned string
        /// shows up as a failed cast on their side.
        /// </summary>
        public override object Parse(string s)
        {
            if (s == null || s.Length == 0)
                return null;
            int retVal;
            try
            {
                try
                {
                    s = s.Replace("%", "");
                    double num = Convert.ToDouble(s, CultureInfo.InvariantCulture);
                    retVal = Convert.ToInt32(num, CultureInfo.InvariantCulture);
                    return retVal;
                }
                catch
                {
                    // Any format or overflow error becomes an ArgumentException, which the outer
                    // catch turns into the string return.
                    throw new ArgumentException();
                }
            }
            catch (ArgumentException)
            {
                return s;
            }
        }

        /// <summary>
        /// No editor control exists, so SetEditorValue and StartEditing do nothing and
        /// GetEditorValue returns null.
        /// </summary>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            return null; 
        }

        public override object GetEditorValue()
        {
            return null; 
        }

        public override void SetEditorValue(object value)
        {
        }

        public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {
        }

        public override void CancelEditing()
        {
            // Nothing is being edited, so cancel and stop only raise the events. StopEditing
            // always reports success.
            FireEditingCanceled();
        }

        public override bool StopEditing()
        {
            FireEditingStopped();
            return true;
        }

        public override bool IsReservedKey(KeyEventArgs e)
        {
            return false;
        }

        public override object IsReservedLocation(Graphics g, int x, int y, Rectangle rc, Appearance appearance, object value, float zoomFactor)
        {
            return null;
        }

        public override Cursor GetReservedCursor(object o)
        {
            return null;
        }

        // Methods
        private bool TryGetIntValue(object value, out int result)
        {
            // Starts from minimum, so a value that is neither numeric nor a string, such as null,
            // counts as valid and draws as an empty bar. Numeric overflow and text that is not a
            // number return false, and result then stays at minimum.
            result = minimum;
            if (CalculatorControl.IsNumericValue(value))
            {
                try
                {
                    result = Convert.ToInt32(value);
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
                        // Non-numeric text makes Parse return a string, and the cast to int
                        // throws. Every such error is turned into the false result.
                        result = (int)Parse((string)value);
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
            return true;
        }

        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            Color bkgnd = appearance.BackColor;
            Color fgnd = appearance.ForeColor;
            bool validData = true;

            // Locked colors are applied first and selection colors second, so a cell that is both
            // locked and selected uses the selection colors. An empty color leaves the color
            // before it in place.
            if (isLocked)
            {
                if (!appearance.LockBackColor.IsEmpty)
                    bkgnd = appearance.LockBackColor;
                if (!appearance.LockForeColor.IsEmpty)
                    fgnd = appearance.LockForeColor;
            }

            if (isSelected)
            {
                if (!appearance.SelectionBackColor.IsEmpty)
                    bkgnd = appearance.SelectionBackColor;
                if (!appearance.SelectionForeColor.IsEmpty)
                    fgnd = appearance.SelectionForeColor;
            }

            bool IsUsedForeColorFromConditionalFormatting = false;
            // Conditional formatting may replace the foreground color through the ref argument,
            // after the lock and selection overrides.
            IsUsedForeColorFromConditionalFormatting = ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(appearance, ExtraRendererSettings, value, ref fgnd);


            int iValue;
            validData = TryGetIntValue(value, out iValue);
            // Repeats the conversions done by TryGetIntValue, which give the same iValue and
            // validity for numeric and string values.
            if (CalculatorControl.IsNumericValue(value))
            {
                try
                {
                    iValue = Convert.ToInt32(value);
                }
                catch
                {
                    validData = false;
                }
            }
            else if (value is string)
            {
                try
                {
                    try
                    {
                        iValue = (int)Parse((string)value);
                    }
                    catch
                    {
                        throw new ArgumentException();
                    }
                }
                catch (ArgumentException)
                {
                    validData = false;
                }
            }          

            // The background is filled across the whole cell before padding is taken off, so the
            // padding area gets the background color too. Grayscale appearances convert that color
            // first.
            using (SolidBrush brush = new SolidBrush(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(bkgnd) : bkgnd))
                g.FillRectangle(brush, RectangleClamp.ClampRectangle(r));
            // When padding leaves no room, only the background is painted.
            r = ApplyCellPadding(appearance.CellPadding, r, zoomFactor);
            if (r != Rectangle.Empty)
            {
                // Saving the graphics state before intersecting the clip lets Restore undo the
                // clip, so later cells are not cut to this one.
                GraphicsState state = g.Save();
                g.IntersectClip(r);
                System.Drawing.Font font = appearance.Font;
                if (font == null)
                    font = Control.DefaultFont;
                // FontScaler creates a new font for zoomed painting, and that font is disposed
                // after use. The appearance font or Control.DefaultFont is used unscaled and is
                // not disposed, since it belongs to someone else.
                if (zoomFactor != 1.0f)
                {
                    font = FontScaler.Scale(font, zoomFactor);
                }
                // Both calls pass the same arguments, except that grayscale adds a final true.
                if (appearance.IsGrayscale)
                    FpProgress.DoPaint(g, r, bkgnd, fgnd, font, iValue, minimum, maximum, orientation, ToHorizontalAlignment(appearance.HorizontalAlignment), ToVerticalAlignment(appearance.VerticalAlignment), mfillColor, mfillTextColor, mshowText, backgroundPict, isLocked, style, appearance.VisualStyles, textStyle, textStr, mfillColor2, mmode, picture, appearance.RightToLeft, validData, true);
                else
                    FpProgress.DoPaint(g, r, bkgnd, fgnd, font, iValue, minimum, maximum, orientation, ToHorizontalAlignment(appearance.HorizontalAlignment), ToVerticalAlignment(appearance.VerticalAlignment), mfillColor, mfillTextColor, mshowText, backgroundPict, isLocked, style, appearance.VisualStyles, textStyle, textStr, mfillColor2, mmode, picture, appearance.RightToLeft, validData);
                g.Restore(state);
                if (zoomFactor != 1.0f)
                {
                    font.Dispose();
                    font = null;
                }
            }
        }

        public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            // Only numeric values are measured. Strings, even numeric ones, and other objects are
            // sized as if they held Minimum.
            int SpreadCtrlival = minimum;
            if (CalculatorControl.IsNumericValue(value))
                SpreadCtrlival = Convert.ToInt32(value);
            size = FpProgress.GetPreferredSize(g, appearance.Font, SpreadCtrlival, minimum, maximum, orientation, textStyle, textStr);
            // Cell padding is added after FpProgress sizes the bar and text, so the preferred size
            // covers the whole padded cell.
            size = AddCellPaddingToSize(size, appearance.CellPadding, zoomFactor);
            return size;
        }

        [FpDescription("ProgressCellType.BackgroundImage")]
        public Picture BackgroundImage
        {
            get { return backgroundPict; }
            set { backgroundPict = value; }
        }

        /// <summary>
        /// Follows the ShouldSerialize naming that the component model looks up by reflection. A
        /// null image is never saved, and otherwise ShouldSerializeFarPointPicture decides.
        /// </summary>
        private bool ShouldSerializeBackgroundImage()
        {
            if (backgroundPict == null)
                return false;
            return (ShouldSerializeFarPointPicture(backgroundPict));
        }

        [FpDescription("ProgressCellType.Orientation"), DefaultValue(ProgressOrientation.HORIZONTAL)]
        public ProgressOrientation Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }

        [FpDescription("ProgressCellType.Picture")]
        public Picture Picture
        {
            get { return picture; }
            set { picture = value; }
        }

        /// <summary>
        /// Same rule as for the background image, applied to Picture.
        /// </summary>
        private bool ShouldSerializePicture()
        {
            if (picture == null)
                return false;
            return (ShouldSerializeFarPointPicture(picture));
        }

        [FpDescription("ProgressCellType.FillColor2"), DefaultValue(typeof(Color), "Highlight")]
        public Color FillColor2
        {
            get { return mfillColor2; }
            set { mfillColor2 = value; }
        }

        [FpDescription("ProgressCellType.GradientMode"), DefaultValue(LinearGradientMode.Horizontal)]
        public LinearGradientMode GradientMode
        {
            get { return mmode; }
            set { mmode = value; }
        }

        [FpDescription("ProgressCellType.TextStyle"), DefaultValue(ProgressTextStyle.RATIO_TEXT)]
        public ProgressTextStyle TextStyle
        {
            get { return textStyle; }
            set { textStyle = value; }
        }

        [FpDescription("ProgressCellType.Text"), DefaultValue(null)]
        public string Text
        {
            get { return textStr; }
            set { textStr = value; }
        }

        [FpDescription("ProgressCellType.Style"), DefaultValue(ProgressStyle.BULLET_AMT_STYLE)]
        public ProgressStyle Style
        {
            get { return style; }
            set { style = value; }
        }

        [FpDescription("ProgressCellType.ShowText"), DefaultValue(true)]
        public bool ShowText
        {
            get { return mshowText; }
            set { mshowText = value; }
        }

        /// <summary>
        /// Gets or sets the maximum value to display using the progress bar. The progress bar displays the value on a continuum from Minimum to Maximum.
        /// </summary>
        [FpDescription("ProgressCellType.Maximum"), DefaultValue(100)]
        public int Maximum
        {
            get { return maximum; }
            set
            {
                // Negative values are ignored without an error. This also applies during XML
                // loading, which sets values through these properties.
                if (value >= 0)
                {
                    maximum = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum value to display using the progress bar. The progress bar displays the value on a continuum from Minimum to Maximum.
        /// </summary>
        [FpDescription("ProgressCellType.Minimum"), DefaultValue(0)]
        public int Minimum
        {
            get { return minimum; }
            set
            {
                // As with Maximum, negative values are dropped. A Minimum above Maximum is
                // accepted, and then Format shows every value as a bare number and IsValid rejects
                // every non-empty value.
                if (value >= 0)
                {
                    minimum = value;
                }
            }
        }

        [FpDescription("ProgressCellType.FillColor"), DefaultValue(typeof(Color), "Highlight")]
        public Color FillColor
        {
            get { return mfillColor; }
            set { mfillColor = value; }
        }

        [FpDescription("ProgressCellType.FillTextColor"), DefaultValue(typeof(Color), "HighlightText")]
        public Color FillTextColor
        {
            get { return mfillTextColor; }
            set { mfillTextColor = value; }
        }

        /// <summary>
        /// Images and Text are written only when they are set, while the other settings are always
        /// written. GradientMode is written last because Deserialize stops at the end of that
        /// element.
        /// </summary>
        public virtual bool Serialize(XmlTextWriter w)
        {
            if (backgroundPict != null)
            {
                Serializer.SerializeObject(backgroundPict, "BackgroundImage", w);
            }
            Serializer.SerializeEnum(orientation, "Orientation", w);
            w.WriteElementString("Maximum", maximum.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("Minimum", minimum.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeColor(mfillColor, "FillColor", w);
            Serializer.SerializeColor(mfillTextColor, "FillTextColor", w);
            w.WriteElementString("ShowText", mshowText.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(style, "Style", w);
            Serializer.SerializeEnum(textStyle, "TextStyle", w);
            if (textStr != null)
            {
                Serializer.SerializeString(textStr, "Text", w);
            }
            Serializer.SerializeColor(mfillColor2, "FillColor2", w);
            if (picture != null)
            {
                Serializer.SerializeObject(picture, "Picture", w);
            }
            Serializer.SerializeEnum(mmode, "GradientMode", w);
            return true;
        }

        /// <summary>
        /// Element tags set a flag for the setting whose text node follows. The text node assigns
        /// the property through its setter, and the matching end tag clears the flag. Reading stops
        /// at the end of GradientMode or when the reader runs out of nodes. Elements with no known
        /// name are skipped.
        /// </summary>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            bool skipRead = true;

            bool flag = false;
            bool flag2 = false;
            bool flag3 = false;
            bool flag4 = false;
            bool flag5 = false;
            bool flag6 = false;
            bool flag7 = false;
            bool flag9 = false;
            bool flag10 = false;
            bool flag11 = false;
            bool flag12 = false;
            // An empty root element has no children to read, so all settings keep their current
            // values.
            if (r.IsEmptyElement)
            {
                return true;
            }
            do
            {
                // skipRead is false only after a picture has been read. The picture reader leaves
                // the reader on the next node, so that node is handled without another Read.
                if (skipRead)
                {
                    if (!r.Read())
                    {
                        break;
                    }

                }
                else
                {
                    skipRead = true;
                }

                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            if (r.Name.Equals("BackgroundImage"))
                            {
                                // The nested picture markup is read by the serializer helper,
                                // which leaves the reader past the element. For that reason no
                                // flag is set here.
                                backgroundPict = (Picture)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Picture));
                                skipRead = false;
                                continue;
                            }
                            if (r.Name.Equals("Orientation"))
                            {
                                flag = true;
                                continue;
                            }
                            if (r.Name.Equals("Maximum"))
                            {
                                flag2 = true;
                                continue;
                            }
                            if (r.Name.Equals("Minimum"))
                            {
                                flag3 = true;
                                continue;
                            }
                            if (r.Name.Equals("FillColor"))
                            {
                                flag4 = true;
                                continue;
                            }
                            if (r.Name.Equals("FillTextColor"))
                            {
                                flag5 = true;
                                continue;
                            }
                            if (r.Name.Equals("ShowText"))
                            {
                                flag6 = true;
                                continue;
                            }
                            if (r.Name.Equals("Style"))
                            {
                                flag7 = true;
                                continue;
                            }
                            if (r.Name.Equals("TextStyle"))
                            {
                                flag10 = true;
                                continue;
                            }
                            if (r.Name.Equals("Text"))
                            {
                                flag9 = true;
                                // Text is read at once by the serializer helper, and flag9 only
                                // waits for the closing tag.
                                Text = Serializer.DeserializeString(r);
                                continue;
                            }
                            if (r.Name.Equals("FillColor2"))
                            {
                                flag11 = true;
                                continue;
                            }
                            if (r.Name.Equals("GradientMode"))
                            {
                                flag12 = true;
                                continue;
                            }
                            if (r.Name.Equals("Picture"))
                            {
                                picture = (Picture)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Picture));
                                skipRead = false;
                                continue;
                            }
                            continue;
                        }
                    case XmlNodeType.Text:
                        {

                            // The first six settings are checked as one else-if chain, while the
                            // later ones are checked each on their own. Only one flag is set
                            // inside a single element.
                            if (flag)
                            {
                                Orientation = (ProgressOrientation)Serializer.DeserializeEnumValue(r.Value, typeof(ProgressOrientation));
                            }
                            else if (flag2)
                            {
                                Maximum = XmlConvert.ToInt32(r.Value);
                            }
                            else if (flag3)
                            {
                                Minimum = XmlConvert.ToInt32(r.Value);
                            }
                            else if (flag4)
                            {
                                FillColor = Serializer.DeserializeColorValue(r.Value);
                            }
                            else if (flag5)
                            {
                                FillTextColor = Serializer.DeserializeColorValue(r.Value);
                            }
                            else if (flag6)
                            {
                                ShowText = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            }
                            if (flag7)
                            {
                                Style = (ProgressStyle)Serializer.DeserializeEnumValue(r.Value, typeof(ProgressStyle));
                            }
                            if (flag10)
                            {
                                TextStyle = (ProgressTextStyle)Serializer.DeserializeEnumValue(r.Value, typeof(ProgressTextStyle));
                            }

                            if (flag11)
                            {
                                FillColor2 = Serializer.DeserializeColorValue(r.Value);
                            }
                            if (flag12)
                            {
                                GradientMode = (LinearGradientMode)Serializer.DeserializeEnumValue(r.Value, typeof(LinearGradientMode));
                                continue;
                            }
                            continue;
                        }
                    case XmlNodeType.EndElement:
                        {

                            if (flag && r.Name.Equals("Orientation"))
                            {
                                flag = false;
                            }
                            else if (flag2 && r.Name.Equals("Maximum"))
                            {
                                flag2 = false;
                            }
                            else if (flag3 && r.Name.Equals("Minimum"))
                            {
                                flag3 = false;
                            }
                            else if (flag4 && r.Name.Equals("FillColor"))
                            {
                                flag4 = false;
                            }
                            else if (flag5 && r.Name.Equals("FillTextColor"))
                            {
                                flag5 = false;
                            }
                            else if (flag6 && r.Name.Equals("ShowText"))
                            {
                                flag6 = false;
                            }
                            if (flag7 && r.Name.Equals("Style"))
                            {
                                flag7 = false;
                            }
                            if (flag10 && r.Name.Equals("TextStyle"))
                            {
                                flag10 = false;
                            }

                            else if (flag9 && r.Name.Equals("Text"))
                            {
                                flag9 = false;
                            }
                            if (flag11 && r.Name.Equals("FillColor2"))
                            {
                                flag11 = false;
                            }
                            // The end of GradientMode, written last by Serialize, ends the read.
                            // Any markup after it is left for the caller.
                            if (flag12 && r.Name.Equals("GradientMode"))
                            {
                                return true;
                            }
                            continue;
                        }
                }
            }
            while (true);

            return true;
        }

        /// <summary>
        /// Gets a value indicating whether the specified value is considered a valid value by the control type.
        /// </summary>
        /// <param name="value">The value to test</param>
        /// <returns>true if the value is proper for the control type; otherwise, false.</returns>
        public override bool IsValid(object value)
        {
            // Null, DBNull and an empty string count as valid. Any other value must convert to an
            // int within Minimum and Maximum, both ends included. Example with the range 0 to 100:
            // "50%" is valid, "150" is not, and 99.6 rounds to 100 and is valid.
            if (value == null || value == DBNull.Value || value is string && ((string)value).Length == 0)
                return true;

            int ret;
            if (value is string)
            {
                try
                {
                    try
                    {
                        // Text that is not a number comes back from Parse as a string, and the
                        // failed cast makes the value invalid.
                        ret = (int)Parse((string)value);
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
                {
                    try
                    {
                        try
                        {
                            // Objects that can't be converted, and numbers too large for an int,
                            // make the value invalid instead of throwing.
                            ret = Convert.ToInt32(value, CultureInfo.InvariantCulture);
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

            }

            if (minimum <= ret && ret <= maximum) return true;

            return false;
        }
    }
}
