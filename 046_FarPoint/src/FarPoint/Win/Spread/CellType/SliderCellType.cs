/*
 * Shows an integer cell value as a slider. PaintCell draws it from stored settings through
 * FpSlider.DoPaint, and during editing the same settings are copied onto an FpSlider editor
 * control. Cell values are turned into whole numbers for display, editing and validation. The
 * settings live in private fields; the public properties range-check them and, while an editor is
 * recorded in editorControl, forward each change to it at once. Editing starts with
 * GetEditorControl or the reusable-editor path, both of which lead to InitializeEditorControl,
 * then uses SetEditorValue and GetEditorValue, and ends with StopEditing or CancelEditing, which
 * release the editor. Settings persist through Clone, through binary ISerializable with a save
 * version, and through an XML Serialize/Deserialize pair whose reader depends on the writer's
 * element order.
 */
namespace FarPoint.Win.Spread.CellType
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Xml;
    using System.Security.Permissions;
    using FarPoint.CalcEngine;
    using FarPoint.Win.Spread;
    using FarPoint.Win;
    using Appearance = FarPoint.Win.Spread.Appearance;
    using Serializer = FarPoint.Win.Spread.Serializer;

    /// <summary>
    /// Represents the cell type that provides a visual slider bar in a cell.
    /// </summary>
    [Serializable]
    [FpDescriptionAttribute("SliderCellType")]
    public class SliderCellType : BaseCellType, ISerializeSupport, ISerializable, IReuseEditorControl2, IReuseEditorControl, GrapeCity.Spreadsheet.ICellRenderer
    {
        /// <summary>
        /// Slider that is editing a cell, or null outside editing. GetEditorControl and
        /// InitializeEditorControl set it, and StopEditing and CancelEditing clear it. Every
        /// property setter forwards its new value to it while it is set, so a change made during
        /// editing appears in the open editor at once.
        /// </summary>
        internal FpSlider editorControl;
        /// <summary>
        /// Range the slider covers, 0 to 10 by default. The Minimum and Maximum setters accept any
        /// int and do not compare the two with each other. IsValid treats both bounds as inclusive.
        /// </summary>
        private int m_minimum;
        private int m_maximum = 10;
        /// <summary>
        /// When true, IsReservedLocation claims every point of the padded cell area. When false, it
        /// claims only points on the knob, as FpSlider.IsPointInKnob decides.
        /// </summary>
        private bool m_changeOnFocus;
        /// <summary>
        /// Interval between tick marks. The TickSpacing setter keeps it in 1 to 255, so it is never
        /// zero or negative.
        /// </summary>
        private int m_tickSpacing = 1;
        private SliderOrientation m_orientation;
        private Color m_knobColor = SystemColors.Control;
        /// <summary>
        /// Optional image painted behind the slider in the padded area. Null means no background
        /// picture.
        /// </summary>
        private Picture backgroundPict;
        /// <summary>
        /// Knob width in unzoomed pixels. Both painting and the editor multiply it by the zoom
        /// factor and truncate the result, so 7 at zoom 1.5 becomes 10.
        /// </summary>
        private int m_knobWidth = 7;
        /// <summary>
        /// Track thickness. Unlike the knob width, it is used unscaled at every zoom.
        /// </summary>
        private int m_trackWidth = 4;
        /// <summary>
        /// Knob and track pictures start as empty Picture objects rather than null. The setters
        /// still accept null, which is why the ShouldSerialize and Serialize methods check for it.
        /// </summary>
        private Picture m_knobPicture = new Picture();
        private Picture m_trackPicture = new Picture();
        private Color m_trackColor = SystemColors.Window;
        private int m_tickLength = 2;
        private Color m_tickColor = Color.Black;
        
        /// <summary>
        /// Written under SliderCellType_saveVersion by GetObjectData. The deserializing constructor
        /// reads mtickColor only when the stored version exceeds 0, and mtickLength only when it
        /// exceeds 1.
        /// </summary>
        private const int SAVE_VERSION = 2;

        #region ICloneable

        /// <summary>
        /// Returns a copy of this Cell Type.
        /// </summary>
        /// <returns>
        /// A copy of the original Cell Type.
        /// </returns>
        public override object Clone()
        {
            SliderCellType clone = (SliderCellType)base.Clone();
            // If the base returns this same instance there is no separate copy to fill in, so it
            // is returned unchanged.
            if (clone == this)
                return this;
            
            // Each non-null Picture is cloned so the copy and the original can change their images
            // independently. Null pictures are skipped.
            if (BackgroundImage != null)
                clone.BackgroundImage = (Picture)BackgroundImage.Clone();
            if (m_knobPicture != null)
                clone.m_knobPicture = (Picture)m_knobPicture.Clone();
            if (m_trackPicture != null)
                clone.m_trackPicture = (Picture)m_trackPicture.Clone();

            return clone;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SliderCellType"/> class.
        /// </summary>
        public SliderCellType() { }
        #endregion

        #region copy constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SliderCellType"/> class.
        /// </summary>
        /// <param name="t">The SliderCellType to copy.</param>
        public SliderCellType(SliderCellType t)
        {
            // Copies the settings field by field. The three Picture fields are assigned by
            // reference, so this instance and t share those objects, whereas Clone gives the copy
            // its own pictures. editorControl is not copied, so the new instance starts with no
            // editor.
            m_minimum = t.m_minimum;
            m_maximum = t.m_maximum;
            m_changeOnFocus = t.m_changeOnFocus;
            m_tickSpacing = t.m_tickSpacing;
            m_orientation = t.m_orientation;
            m_knobColor = t.m_knobColor;
            backgroundPict = t.backgroundPict;
            m_knobWidth = t.m_knobWidth;
            m_trackWidth = t.m_trackWidth;
            m_knobPicture = t.m_knobPicture;
            m_trackPicture = t.m_trackPicture;
            m_trackColor = t.m_trackColor;
            m_tickColor = t.m_tickColor;
            m_tickLength = t.m_tickLength;
        }


        #endregion

        #region serialization
        /// <summary>
        /// Initializes a new instance of the <see cref="SliderCellType"/> class.
        /// </summary>
        /// <param name="info">SerializationInfo.</param>
        /// <param name="context">StreamingContext.</param>
        protected SliderCellType(SerializationInfo info, StreamingContext context)
        {
            int ver;
            // Reads back the keys GetObjectData writes. Every key up to mtrackColor must be
            // present, or the SerializationInfo getters throw.
            ver = info.GetInt32("SliderCellType_saveVersion");
            m_minimum = info.GetInt32("mminimum");
            m_maximum = info.GetInt32("mmaximum");
            m_changeOnFocus = info.GetBoolean("mchangeOnFocus");
            m_tickSpacing = info.GetInt32("mtickSpacing");
            m_orientation = (SliderOrientation)info.GetValue("morientation",
                    typeof(SliderOrientation));
            m_knobColor = (Color)info.GetValue("mknobColor", typeof(Color));
            backgroundPict = (Picture)info.GetValue("backgroundPict", typeof(Picture));
            m_knobWidth = info.GetInt32("mknobWidth");
            m_trackWidth = info.GetInt32("mtrackWidth");
            m_knobPicture = (Picture)info.GetValue("mknobPicture", typeof(Picture));
            m_trackPicture = (Picture)info.GetValue("mtrackPicture", typeof(Picture));
            m_trackColor = (Color)info.GetValue("mtrackColor", typeof(Color));

            // Data saved at version 0 has no tick color. The field then keeps its initializer
            // value Color.Black, because field initializers run before this constructor body.
            if (ver > 0)
            {
                m_tickColor = (Color)info.GetValue("mtickColor", typeof(Color));
            }

            // Only version 2 data stores the tick length. Older data keeps the initializer value
            // of 2.
            if (ver > 1)
            {
                m_tickLength = info.GetInt32("mtickLength");
            }
        }

        bool GrapeCity.Spreadsheet.ICellRenderer.Draw(GrapeCity.Spreadsheet.Printing.PrintingContext context, ref GrapeCity.Spreadsheet.CfExecutedResult cfResult, object value, GrapeCity.Drawing.Rectangle layoutBounds)
        {
            // Printing path: it renders the value through the base PaintCellToBitmap within the
            // given layout bounds and always reports success.
            PaintCellToBitmap(context, ref cfResult, value, layoutBounds, null);
            return true;
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand,
            Flags = SecurityPermissionFlag.SerializationFormatter)]
        [SecurityPermissionAttribute(SecurityAction.Demand,
            SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes every setting plus SAVE_VERSION, whatever their values, including null
            // pictures. The keys must match the ones read by the protected constructor, or the old
            // data would fail to load.
            info.AddValue("SliderCellType_saveVersion", SAVE_VERSION);
            info.AddValue("mminimum", m_minimum);
            info.AddValue("mmaximum", m_maximum);
            info.AddValue("mchangeOnFocus", m_changeOnFocus);
            info.AddValue("mtickSpacing", m_tickSpacing);
            info.AddValue("morientation", m_orientation);
            info.AddValue("mknobColor", m_knobColor);
            info.AddValue("backgroundPict", backgroundPict);
            info.AddValue("mknobWidth", m_knobWidth);
            info.AddValue("mtrackWidth", m_trackWidth);
            info.AddValue("mknobPicture", m_knobPicture);
            info.AddValue("mtrackPicture", m_trackPicture);
            info.AddValue("mtrackColor", m_trackColor);
            info.AddValue("mtickColor", m_tickColor);
            info.AddValue("mtickLength", m_tickLength);
        }
        #endregion

        #region public methods

        /// <summary>
        /// Formats the specified object as a string.
        /// </summary>
        /// <param name="o">The object to be formatted</param>
        /// <returns>A string representing the object.</returns>
        public override string Format(object o)
        {
            // An empty cell formats as empty text.
            if (o == null)
            {
                return "";
            }
            // A formula error is shown as the calc engine's text for that error rather than the
            // error object's ToString.
            if (o is GrapeCity.CalcEngine.CalcError)
            {
                GrapeCity.CalcEngine.CalcError ce = (GrapeCity.CalcEngine.CalcError)o;
                return GrapeCity.CalcEngine.FormulaEngine.UnparseError(ce);
            }
            // Anything else uses its own ToString, so a value such as 3.5 is shown as is even
            // though the slider itself works in whole numbers.
            return o.ToString();
        }

        /// <summary>
        /// Parses the specified string into an object.
        /// </summary>
        /// <param name="s">The string to be parsed.</param>
        /// <returns>An object.</returns>
        public override object Parse(string s)
        {
            // Null or empty text means no value.
            if (s == null || s.Length == 0)
            {
                return null;
            }
            try
            {
                // The text is read as an invariant-culture double and then converted to int.
                // Convert.ToInt32 rounds halves to the even neighbour, so "12.7" gives 13 and
                // "2.5" gives 2. Text that is not a number, or that is out of int range such as
                // "1e20", throws and falls through to the catch.
                int num = Convert.ToInt32((double)Convert.ToDouble(s, CultureInfo.InvariantCulture));
                // If the conversion succeeded, return the result
                return num;
            }
            catch
            {
            }
            // On failure the original string is returned, not a number. SetEditorValue, PaintCell
            // and IsValid cast Parse's result to int, so for them such text ends in an
            // InvalidCastException, which each of them catches.
            return s;

        }

        #endregion

        #region internal methods

        /// <summary>
        /// Gets the editor control.
        /// </summary>
        /// <param name="appearance">The appearance.</param>
        /// <returns>Control.</returns>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            // A new slider is created on every call and stored in editorControl.
            // InitializeEditorControl then applies all settings, stores it again and hooks
            // ValueChanged.
            editorControl = new FpSlider();
            InitializeEditorControl(editorControl, appearance, zoomFactor);

            return editorControl;
        }

        #region event handler
        private void SliderControlValueChanged(object sender, EventArgs e)
        {
            // Passes each change of the slider's value on as the base class's editor-value-changed
            // notification.
            this.FireEditorValueChanged(e);
        }
        #endregion

        /// <summary>
        /// Determines whether the specified control can be reused as the editor.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <returns>True if reused this editor control; otherwise, false.</returns>
        public bool IsReusable(Control control)
        {
            // Any FpSlider qualifies, whatever its earlier configuration, because
            // InitializeEditorControl sets every slider setting again.
            if (control is FpSlider)
                return true;

            return false;
        }

        /// <summary>
        /// Initializes the editor control.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="appearance">The appearance.</param>
        public virtual void InitializeEditorControl(Control control, 
            Appearance appearance,
            float zoomFactor)
        {
            FpSlider slider = control as FpSlider;
            // A control of any other type is ignored; nothing is configured or recorded.
            if (slider == null)
            {
                return;
            }
            slider.Minimum = m_minimum;
            slider.Maximum = m_maximum;
            slider.TickSpacing = m_tickSpacing;
            slider.ChangeOnFocus = m_changeOnFocus;
            slider.BackColor = appearance.BackColor;
            // A transparent fore color from the appearance is not applied. The slider's fore color
            // is reset to its default instead.
            if (appearance.ForeColor != Color.Transparent)
            {
                slider.ForeColor = appearance.ForeColor;
            }
            else
            {
                slider.ResetForeColor();
            }
            slider.Orientation = m_orientation;
            Font font = appearance.Font;
            // A scaled font is built only for a zoom other than 1. At zoom 1 the appearance font
            // is used directly.
            if (zoomFactor != 1f)
            {
                font = FontScaler.Scale(appearance.Font, zoomFactor);
            }
            slider.Font = font;
            slider.KnobColor = m_knobColor;
            slider.BackgroundImage = backgroundPict;
            // Knob width is the only size that follows zoom, truncated toward zero: 7 at zoom 1.5
            // is 10.5, which becomes 10.
            slider.KnobWidth = (int)(m_knobWidth * zoomFactor);
            slider.TrackWidth = m_trackWidth;
            slider.KnobPicture = m_knobPicture;
            slider.TrackPicture = m_trackPicture;
            slider.TrackColor = m_trackColor;
            slider.VisualStyles = appearance.VisualStyles;
            slider.TickColor = m_tickColor;
            slider.TickLength = m_tickLength;

            // record slider
            editorControl = slider;

            // Removing before adding leaves exactly one handler when a reused slider is
            // initialized again. Without the removal, each reuse would add another subscription,
            // and a single value change would be reported several times.
            slider.ValueChanged -= new EventHandler(SliderControlValueChanged);
            slider.ValueChanged += new EventHandler(SliderControlValueChanged);
        }

        /// <summary>
        /// Gets the value of the editor.
        /// </summary>
        /// <returns>Object.</returns>
        public override object GetEditorValue()
        {
            // Once editing has ended or the slider has been disposed there is nothing to read, and
            // null is returned.
            if ((editorControl != null) && (editorControl.IsDisposed == false))
            {
                return editorControl.Value;
            }

            return null;
        }

        /// <summary>
        /// Sets the value of the editor.
        /// </summary>
        /// <param name="value">The value.</param>
        public override void SetEditorValue(Object value)
        {
            // Without an editor there is nothing to set.
            if (editorControl == null)
            {
                return;
            }
            // Every path below ends with a whole number. Input that cannot become one shows as 0,
            // even when 0 lies outside Minimum and Maximum.
            int i = 0;
            if (Calculator.IsNumeric(value))
            {
                try
                {
                    // Numeric values go through Convert.ToInt32, which rounds halves to even, so
                    // 4.5 becomes 4 and 5.5 becomes 6. Values outside int range throw and become
                    // 0.
                    i = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                }
                catch
                {
                    i = 0;
                }
            }
            else if (value is string)
            {
                try
                {
                    // Strings go through Parse: "7" yields 7, while "abc" makes Parse return the
                    // string itself, so the cast to int throws and 0 is used.
                    i = (int)Parse((string)value);
                }
                catch
                {
                    i = 0;
                }
            }
            else
            {
                try
                {
                    // Any other value tries Convert.ToInt32. Null and false give 0, true gives 1,
                    // and types with no conversion, such as DBNull, throw and give 0.
                    i = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                }
                catch
                {
                    i = 0;
                }
            }
            editorControl.Value = i;
        }

        /// <summary>
        /// Sets the focus on the editor.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> to be used for editing.</param>
        /// <param name="selectAll">Value specifying whether to select all data.</param>
        /// <param name="autoClipboard">Value specifying whether to use auto-clipboard.</param>
        public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {
        }

        /// <summary>
        /// Cancels editing.
        /// </summary>
        public override void CancelEditing()
        {
            // The event fires while editorControl still refers to the slider, and only afterwards
            // is the slider released.
            this.FireEditingCanceled();
            if (editorControl != null)
            {
                // Clearing the background image detaches the shared Picture from the slider before
                // the reference is dropped. Once editorControl is null, later property setters no
                // longer reach this slider.
                editorControl.BackgroundImage = null;

                editorControl = null;
            }
        }

        /// <summary>
        /// Stops editing.
        /// </summary>
        /// <returns>True if editing was stopped, false if it was cancelled.</returns>
        public override bool StopEditing()
        {
            // Same release sequence as CancelEditing, but the stopped notification is raised
            // instead of the canceled one.
            this.FireEditingStopped();
            if (editorControl != null)
            {
                editorControl.BackgroundImage = null;

                editorControl = null;
            }
            // Editing is always reported as stopped, whether or not an editor existed.
            return true;
        }

        /// <summary>
        /// Handles a reserved key.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs"/> to be used for handling the reserved key.</param>
        public override bool IsReservedKey(KeyEventArgs e)
        {
            // This cell type claims no keys.
            return false;
        }

        /// <summary>
        /// Handles a reserved location.
        /// </summary>
        /// <param name="g">The graphics context</param>
        /// <param name="x">The x mouse cursor position</param>
        /// <param name="y">The y mouse cursor position</param>
        /// <param name="rc">The cell rectangle</param>
        /// <param name="appearance">The cell appearance</param>
        /// <param name="value">The value contained by the cell</param>
        /// <param name="zoomFactor">The zoom factor</param>
        public override object IsReservedLocation(Graphics g, int x, int y,
            Rectangle rc,
            Appearance appearance,
            object value,
            float zoomFactor)
        {
            // Hit testing uses the area inside the cell padding, the same area PaintCell draws the
            // slider in. If the padding leaves no area, no point is reserved.
            rc = BaseCellType.GetInnerRectangle(appearance.CellPadding, rc, zoomFactor);
            if (rc == Rectangle.Empty)
            {
                return null;
            }

            // Only a numeric value positions the knob for the test. Any other value, or one that
            // fails to convert, tests against position 0.
            int pos = 0;
            if (Calculator.IsNumeric(value))
            {
                try
                {
                    pos = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                }
                catch
                {
                    pos = 0;
                }
            }
            SliderOrientation orientation = this.Orientation;
            // Optimize rightToLeft
            if (appearance.RightToLeft)
            {
                if (orientation == SliderOrientation.Horizontal)
                {
                    orientation = SliderOrientation.HorizontalRightToLeft;
                }
                else if (orientation == SliderOrientation.HorizontalRightToLeft)
                {
                    orientation = SliderOrientation.Horizontal;
                }
            }
            // With ChangeOnFocus off, only a point on the knob is claimed. With it on, every point
            // of the inner rectangle is claimed.
            if (!m_changeOnFocus)
            {
                if (!FpSlider.IsPointInKnob(x, y, rc, pos, 
                orientation, m_minimum,
                m_maximum, m_knobWidth, m_trackWidth,
                m_tickLength))
                {
                    return null;
                }
            }
            // The non-null result is this cell type itself; the null returns above are the no-hit
            // cases.
            return this;
        }

        /// <summary>
        /// Gets the reserved cursor.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns>Cursor.</returns>
        public override System.Windows.Forms.Cursor GetReservedCursor(object o)
        {
            // The arrow cursor is returned whatever object is passed.
            return Cursors.Arrow;
        }
        /// <summary>
        /// Paints cell style info.
        /// </summary>
        /// <param name="g">The graphics context</param>
        /// <param name="r">The cell's rectangle</param>
        /// <param name="appearance">The appearance to apply to the cell</param>
        /// <param name="value">The value stored in the cell</param>
        /// <param name="isSelected">True if the cell is selected</param>
        /// <param name="isLocked">Locks</param>
        /// <param name="zoomFactor">The zoom factor</param>
        public override void PaintCell(Graphics g,
            Rectangle r,
            Appearance appearance,
            object value,
            bool isSelected,
            bool isLocked,
            float zoomFactor)
        {
            int num2;
            // Colors start from the appearance and are overridden in order: locked colors first,
            // then selection colors. A selected locked cell therefore uses the selection colors
            // wherever they are set, and an empty override color keeps the earlier choice.
            Color color = appearance.BackColor;
            Color color2 = appearance.ForeColor;
            if (isLocked)
            {
                if (!appearance.LockBackColor.IsEmpty)
                {
                    color = appearance.LockBackColor;
                }
                if (!appearance.LockForeColor.IsEmpty)
                {
                    color2 = appearance.LockForeColor;
                }
            }
            if (isSelected)
            {
                if (!appearance.SelectionBackColor.IsEmpty)
                {
                    color = appearance.SelectionBackColor;
                }
                if (!appearance.SelectionForeColor.IsEmpty)
                {
                    color2 = appearance.SelectionForeColor;
                }
            }
            bool flagDiffFromInitColor = false;
            // Conditional formatting may replace the fore color through the ref argument. This
            // happens after the lock and selection overrides, so it takes precedence over them.
            flagDiffFromInitColor = ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(appearance, this.ExtraRendererSettings, value, ref color2);
            // Grayscale converts both colors after every override, so it is the final choice that
            // gets converted.
            if (appearance.IsGrayscale)
            {
                color = ElementWindowless.ToGrayscale(color);
                color2 = ElementWindowless.ToGrayscale(color2);
            }
            // The whole cell, padding included, is filled with the background color before the
            // padding is taken off.
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.FillRectangle(brush, r);
            }            
            // Everything after this draws only within the padded inner rectangle. If the padding
            // leaves nothing, the cell ends up with just the fill.
            r = BaseCellType.GetInnerRectangle(appearance.CellPadding, r, zoomFactor);
            if (r == Rectangle.Empty)
            {
                return;
            }
            if (this.backgroundPict != null)
            {
                // The background picture is painted over the inner rectangle and passed the
                // grayscale flag, so it matches the rest of the cell.
                this.backgroundPict.Paint(g, r.X, r.Y, r.Width, r.Height, appearance.IsGrayscale);
            }

            RectangleF gridLinesRect = r;
            // Enhanced conditional formatting paints over the background before the slider is
            // drawn. gridLinesRect is passed by ref, so that call may change it.
            PaintEnhancedConditionalFormat(g, r, appearance, value, isSelected, isLocked, zoomFactor, ref gridLinesRect);

            int num = 0;
            // The value is reduced to an int by the same three routes as SetEditorValue, except
            // that numeric values go through their text. For example, 7 becomes "7" and then 7.
            // When int.TryParse rejects the text it sets num2 to 0, and the knob is drawn at 0.
            if (Calculator.IsNumeric(value))
            {
                string strNum = value.ToString();
                int.TryParse(strNum, 
                    System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture,
                    out num2);
                num = num2;
            }
            else if (value is string)
            {
                try
                {
                    num = (int)Parse((string)value);
                }
                catch
                {
                    num = 0;
                }
            }
            else
            {
                try
                {
                    num = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                }
                catch
                {
                    num = 0;
                }
            }
            // The clip is narrowed to the inner rectangle so nothing the slider draws spills past
            // the padding. The saved state is restored at the end, leaving the caller's clip and
            // transforms as they were.
            GraphicsState gstate = g.Save();
            g.IntersectClip(r);
            if (appearance.IsGrayscale)
            {
                // In grayscale, the slider is drawn into an offscreen bitmap of the inner size at
                // origin 0,0. That bitmap is converted, and the result is drawn back into the
                // inner rectangle; both bitmaps are disposed afterwards.
                Bitmap bmpSrc = new Bitmap(r.Width, r.Height);
                Bitmap bmpDst;
                using (Graphics gsrc = Graphics.FromImage(bmpSrc))
                {
                    // The cell background is already painted, so Color.Empty is passed in place of
                    // a back color. The knob width is scaled by zoom and truncated, the same way
                    // as in the editor.
                    FpSlider.DoPaint(gsrc, new Rectangle(0, 0, r.Width, r.Height),
                                         Color.Empty,
                                         color2,
                                         num,
                                         false,
                                         this.m_knobColor,
                                         this.m_orientation,
                                         this.m_minimum, this.m_maximum,
                                         this.m_tickSpacing, null,
                                         (int)(this.m_knobWidth * zoomFactor),
                                         this.m_trackWidth,
                                         this.m_knobPicture,
                                         this.m_trackColor,
                                         this.m_trackPicture,
                                         isLocked, false, false,
                                         appearance.VisualStyles, this.m_tickColor, appearance.RightToLeft,
                                         this.m_tickLength);
                }
                bmpDst = ElementWindowless.ToGrayscale(bmpSrc);
                g.DrawImage(bmpDst, r);
                bmpSrc.Dispose();
                bmpDst.Dispose();
            }
            else
            {
                // Without grayscale, the slider is drawn directly onto the cell graphics with the
                // same arguments as the offscreen path.
                FpSlider.DoPaint(g, r,
                                Color.Empty,
                                color2,
                                num,
                                false,
                                this.m_knobColor,
                                this.m_orientation,
                                this.m_minimum, this.m_maximum,
                                this.m_tickSpacing, null,
                                (int)(this.m_knobWidth * zoomFactor),
                                this.m_trackWidth,
                                this.m_knobPicture,
                                this.m_trackColor,
                                this.m_trackPicture,
                                isLocked, false, false,
                                appearance.VisualStyles, this.m_tickColor, appearance.RightToLeft,
                                this.m_tickLength);
            }
            g.Restore(gstate);
        }

        /// <summary>
        /// Gets the size of the preferred.
        /// </summary>
        /// <param name="g">Graphics.</param>
        /// <param name="size">Size.</param>
        /// <param name="appearance">Appearance.</param>
        /// <param name="value">Value.</param>
        /// <returns>Size.</returns>
        public override System.Drawing.Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            // The incoming size and value are ignored. The size comes only from orientation, range
            // and tick spacing, and padding is added only when an appearance is supplied.
            size = FpSlider.GetPreferredSize(this.m_orientation,
                                             this.m_minimum, this.m_maximum,
                                             this.m_tickSpacing);
            if (appearance != null)
            {
                size = BaseCellType.GetSizeWithPadding(size, appearance.CellPadding, zoomFactor);
            }
            return size;
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the background image.
        /// </summary>
        /// <value>The background image.</value>
        [FpDescriptionAttribute("SliderCellType.BackgroundImage")]
        public Picture BackgroundImage
        {
            get
            {
                return this.backgroundPict;
            }
            set
            {
				// The picture is stored by reference and handed to the open editor, if there is
				// one.
				backgroundPict = value;
                if (editorControl != null)
                {
                    editorControl.BackgroundImage = backgroundPict;
                }
            }
        }

        private bool ShouldSerializeBackgroundImage()
        {
            // A null picture is never serialized. Otherwise the decision is left to
            // ShouldSerializeFarPointPicture.
            if (this.backgroundPict == null)
            {
				return false;
            }
			return ShouldSerializeFarPointPicture(this.backgroundPict);
        }

        /// <summary>
        /// Gets or sets the color of the knob.
        /// </summary>
        /// <value>The color of the knob.</value>
        [DefaultValue(typeof(Color), "Control")]
        [FpDescriptionAttribute("SliderCellType.KnobColor")]
        public Color KnobColor
        {
            get
            {
                return this.m_knobColor;
            }
            set
            {
                // Every property setter follows this pattern: store the value, then forward it to
                // editorControl while an editor is open. The range-checked setters throw before
                // storing anything.
                this.m_knobColor = value;
                if (editorControl != null)
                {
                    editorControl.KnobColor = m_knobColor;
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the ticks.
        /// </summary>
        /// <value>The color of the ticks.</value>
        [DefaultValue(typeof(Color), "Control")]
        [FpDescriptionAttribute("SliderCellType.TickColor")]
        public Color TickColor
        {
            get
            {
                return m_tickColor;
            }
            set
            {
                m_tickColor = value;
                if (editorControl != null)
                {
                    editorControl.TickColor = m_tickColor;
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the track.
        /// </summary>
        /// <value>The color of the track.</value>
        [FpDescriptionAttribute("SliderCellType.TrackColor")]
        [DefaultValue(typeof(Color), "Window")]
        public Color TrackColor
        {
            get
            {
                return m_trackColor;
            }
            set
            {
                m_trackColor = value;
                if (editorControl != null)
                {
                    editorControl.TrackColor = m_trackColor;
                }
            }
        }

        /// <summary>
        /// Gets or sets the track picture.
        /// </summary>
        /// <value>The track picture.</value>
        [FpDescriptionAttribute("SliderCellType.TrackPicture")]
        public Picture TrackPicture
        {
            get
            {
                return this.m_trackPicture;
            }
            set
            {
				// Stored by reference; a null picture is accepted and is skipped by Serialize and
				// ShouldSerializeTrackPicture.
				m_trackPicture = value;            

                if (editorControl != null)
                {
                    editorControl.TrackPicture = m_trackPicture;
                }
            }
        }

        private bool ShouldSerializeTrackPicture()
        {
            if (this.m_trackPicture == null)
            {
				return false;
            }
			return ShouldSerializeFarPointPicture(this.m_trackPicture);
        }

        /// <summary>
        /// Gets or sets the width of the knob.
        /// </summary>
        /// <value>The width of the knob.</value>
        /// <remarks>For a horizontal orientation, the knob width is the horizontal
        /// width of the knob. For a vertical orientation, the knob width is the vertical width of the knob.  </remarks>
        /// <exception cref="T:System.ArgumentException">KnobWidth property value is invalid.</exception>
        [FpDescriptionAttribute("SliderCellType.KnobWidth")]
        [DefaultValue(7)]
        public int KnobWidth
        {
            get
            {
                return this.m_knobWidth;
            }
            set
            {
                // Values outside 0 to 255 throw before anything changes, so the field and the
                // editor keep their old width. XML Deserialize also goes through this check.
                if ((value < 0) || (value > 255))
                {
                    throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.SliderCell.KnobWidth.ValueOutOfRange"), "value");
                }
                this.m_knobWidth = value;
                if (editorControl != null)
                {
                    editorControl.KnobWidth = m_knobWidth;
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of the track.
        /// </summary>
        /// <value>The width of the track.</value>
        /// <remarks>
        /// <para>For a horizontal orientation, the track width is the vertical width of the track. For a vertical orientation, the track width is the horizontal width of the track. </para>
        /// </remarks>
        /// <exception cref="T:System.ArgumentException">TrackWidth property value is invalid.</exception>
        [FpDescriptionAttribute("SliderCellType.TrackWidth")]
        [DefaultValue(4)]
        public int TrackWidth
        {
            get
            {
                return this.m_trackWidth;
            }
            set
            {
                // The same 0 to 255 rule as KnobWidth. A rejected value leaves the track width
                // unchanged.
                if ((value < 0) || (value > 255))
                {
                    throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.SliderCell.TrackWidth.ValueOutOfRange"), "value");
                }
                this.m_trackWidth = value;
                if (editorControl != null)
                {
                    editorControl.TrackWidth = m_trackWidth;
                }
            }
        }

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value><see cref="System.Int32"/></value>
        /// <remarks>
        /// <para>For a horizontal orientation, the TickLength is the vertical length of the ticks. For a vertical orientation, the TickLength is the horizontal length of the ticks. </para>
        /// </remarks>
        /// <exception cref="T:System.ArgumentException">TickLength property value is invalid.</exception>
        [FpDescriptionAttribute("SliderCellType.TickLength")]
        [DefaultValue(2)]
        public int TickLength
        {
            get
            {
                return this.m_tickLength;
            }
            set
            {
                // The same 0 to 255 rule; a zero tick length is allowed here.
                if ((value < 0) || (value > 255))
                {
                    throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.SliderCell.TickLength.ValueOutOfRange"), "value");
                }
                this.m_tickLength = value;
                if (editorControl != null)
                {
                    editorControl.TickLength = m_tickLength;
                }
            }
        }

        /// <summary>
        /// Gets or sets the knob picture.
        /// </summary>
        /// <value>The knob picture.</value>
        [FpDescriptionAttribute("SliderCellType.KnobPicture")]
        public Picture KnobPicture
        {
            get
            {
                return this.m_knobPicture;
            }
            set
            {
                // Stored by reference; the open editor receives the same Picture object.
                this.m_knobPicture = value;
                if (editorControl != null)
                {
                    editorControl.KnobPicture = m_knobPicture;
                }
            }
        }

        private bool ShouldSerializeKnobPicture()
        {
            if (this.m_knobPicture == null)
            {
				return false;
            }
			return ShouldSerializeFarPointPicture(this.m_knobPicture);
        }

        /// <summary>
        /// Gets or sets the minimum.
        /// </summary>
        /// <value>The minimum.</value>
        [DefaultValue(0)]
        [FpDescriptionAttribute("SliderCellType.Minimum")]
        public int Minimum
        {
            get
            {
                return this.m_minimum;
            }
            set
            {
                // No comparison with Maximum is made, so Minimum can be set above it. IsValid then
                // accepts no number at all.
                this.m_minimum = value;
                if (editorControl != null)
                {
                    editorControl.Minimum = m_minimum;
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum.
        /// </summary>
        /// <value>The maximum.</value>
        [DefaultValue(10)]
        [FpDescriptionAttribute("SliderCellType.Maximum")]
        public int Maximum
        {
            get
            {
                return this.m_maximum;
            }
            set
            {
                // No comparison with Minimum is made. Deserialize sets Maximum before Minimum, and
                // neither order is rejected.
                this.m_maximum = value;
                if (editorControl != null)
                {
                    editorControl.Maximum = m_maximum;
                }
            }
        }

        /// <summary>
        /// Gets or sets the tick spacing.
        /// </summary>
        /// <value>The interval between tic marks.</value>
        /// <remarks>TickSpacing should not be 0.</remarks>
        [DefaultValue(1)]
        [FpDescriptionAttribute("SliderCellType.TickSpacing")]
        public int TickSpacing
        {
            get
            {
                return this.m_tickSpacing;
            }
            set
            {
                // Zero is rejected as well as negatives, so the accepted range is 1 to 255.
                // Deserialized XML goes through this setter and gets the same check.
                if ((value <= 0) || (value > 255))
                {
                    throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.SliderCell.TickSpacing.ValueOutOfRange"), "value");
                }
                this.m_tickSpacing = value;
                if (editorControl != null)
                {
                    editorControl.TickSpacing = m_tickSpacing;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value specifying whether to enable on focus.
        /// </summary>
        /// <value>True if affected on focus, False otherwise</value>
        [FpDescriptionAttribute("SliderCellType.ChangeOnFocus")]
        [DefaultValue(false)]
        public bool ChangeOnFocus
        {
            get
            {
                return this.m_changeOnFocus;
            }
            set
            {
                // The new value also changes how IsReservedLocation hit-tests cells that are not
                // being edited.
                this.m_changeOnFocus = value;
                if (editorControl != null)
                {
                    editorControl.ChangeOnFocus = m_changeOnFocus;
                }
            }
        }

        /// <summary>
        /// Gets or sets the orientation.
        /// </summary>
        /// <value>The orientation.</value>
        [DefaultValue(SliderOrientation.Horizontal)]
        [FpDescriptionAttribute("SliderCellType.Orientation")]
        public SliderOrientation Orientation
        {
            get
            {
                return this.m_orientation;
            }
            set
            {
                // Painting uses this stored orientation directly. Only IsReservedLocation swaps
                // the horizontal orientations for right-to-left.
                this.m_orientation = value;
                if (editorControl != null)
                {
                    editorControl.Orientation = m_orientation;
                }
                
            }
        }

        #endregion

        #region ISerializable

        /// <summary>
        /// Serializes cell type
        /// </summary>
        /// <param name="writer">XmlTextWriter</param>
        /// <returns>true if data writing, false otherwise</returns>
        public virtual bool Serialize(XmlTextWriter writer)
        {
            // Elements are written in a fixed order ending with TrackWidth. Deserialize returns at
            // the TrackWidth end tag, so any element written after it would not be read.
            if (this.backgroundPict != null)
            {
                // The background picture is written whenever it is not null. The knob and track
                // pictures below also need a loaded Image before they are written.
                Serializer.SerializeObject(this.backgroundPict, "BackgroundImage", writer);
            }
            // Numbers and booleans are written in invariant culture so the XML reads back the same
            // on any machine. The boolean text comes out as "True" or "False", which Deserialize
            // lowercases.
            writer.WriteElementString("ChangeOnFocus",
                    this.m_changeOnFocus.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeColor(this.m_knobColor, "KnobColor", writer);
            if ((this.m_knobPicture != null) && (this.m_knobPicture.Image != null))
            {
                Serializer.SerializeObject(this.m_knobPicture, "KnobPicture", writer);
            }
            writer.WriteElementString("KnobWidth",
                    this.m_knobWidth.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("Maximum",
                    this.m_maximum.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("Minimum",
                    this.m_minimum.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this.m_orientation, "Orientation", writer);
            writer.WriteElementString("TickSpacing",
                this.m_tickSpacing.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeColor(this.m_trackColor, "TrackColor", writer);
            if ((this.m_trackPicture != null) && (this.m_trackPicture.Image != null))
            {
                Serializer.SerializeObject(this.m_trackPicture, "TrackPicture", writer);
            }
            Serializer.SerializeColor(m_tickColor, "TickColor", writer);
            writer.WriteElementString("TickLength",
            this.m_tickLength.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("TrackWidth",
                    this.m_trackWidth.ToString(CultureInfo.InvariantCulture));
            // Always reports that data was written.
            return true;
        }

        /// <summary>
        /// Deserializes cell type
        /// </summary>
        /// <param name="reader">XmlNodeReader</param>
        /// <returns>true if data  reading, false otherwise</returns>
        public virtual bool Deserialize(XmlNodeReader reader)
        {
            // Reading works as a small state machine. An Element node raises the flag for its
            // name, the following Text node is converted through the matching property setter, and
            // the EndElement node lowers the flag.
            bool readNext = true;
            bool changeOnFocusHit = false;
            bool knobColorHit = false;
            bool tickColorHit = false;
            bool knobwidthHit = false;
            bool maximumHit = false;
            bool minimumHit = false;
            bool orientationHit = false;
            bool tickspacingHit = false;
            bool trackColorHit = false;
            bool trackwidthHit = false;
            bool tickLengthHit = false;

            // An empty element carries no settings, so every field keeps its current value.
            if (reader.IsEmptyElement)
            {
                return true;
            }

            // When readNext is false, the current node is handled again without calling Read. The
            // picture branches set it, so the node where CreateObjectInstanceAndDeserialize left
            // the reader is examined before moving on.
            while (readNext ? reader.Read() : true)
            {
                readNext = true;
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name.Equals("BackgroundImage"))
                        {
                            // Pictures are built from their own element through the serializer
                            // rather than from a Text node, so they raise no flag.
                            this.backgroundPict = (Picture)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(Picture));
                            readNext = false;
                        }
                        else if (reader.Name.Equals("ChangeOnFocus"))
                        {
                            changeOnFocusHit = true;
                        }
                        else if (reader.Name.Equals("KnobColor"))
                        {
                            knobColorHit = true;
                        }
                        else if (reader.Name.Equals("TickColor"))
                        {
                            tickColorHit = true;
                        }
                        else if (reader.Name.Equals("TickLength"))
                        {
                            tickLengthHit = true;
                        }
                        else if (reader.Name.Equals("KnobPicture"))
                        {
                            m_knobPicture = (Picture)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(Picture));
                            readNext = false;
                        }
                        else if (reader.Name.Equals("KnobWidth"))
                        {
                            knobwidthHit = true;
                        }
                        else if (reader.Name.Equals("Maximum"))
                        {
                            maximumHit = true;
                        }
                        else if (reader.Name.Equals("Minimum"))
                        {
                            minimumHit = true;
                        }
                        else if (reader.Name.Equals("Orientation"))
                        {
                            orientationHit = true;
                        }
                        else if (reader.Name.Equals("TickSpacing"))
                        {
                            tickspacingHit = true;
                        }
                        else if (reader.Name.Equals("TrackColor"))
                        {
                            trackColorHit = true;
                        }
                        else if (reader.Name.Equals("TrackPicture"))
                        {
                            m_trackPicture = (Picture)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(Picture));
                            readNext = false;
                        }
                        else if (reader.Name.Equals("TrackWidth"))
                        {
                            trackwidthHit = true;
                        }
                        // continue restarts the loop, which reads the next node unless readNext
                        // was cleared.
                        continue;
                    case XmlNodeType.Text:
                        // Only the first raised flag in this order takes the text. Values go
                        // through the property setters, so the range checks apply: an out-of-range
                        // KnobWidth, TickSpacing, TickLength or TrackWidth throws
                        // ArgumentException out of Deserialize. XmlConvert also throws on
                        // malformed numbers.
                        if (changeOnFocusHit)
                        {
                            // Lowercasing lets "True" from Serialize parse, because
                            // XmlConvert.ToBoolean accepts only lowercase true and false, or 1 and
                            // 0.
                            ChangeOnFocus = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (tickColorHit)
                        {
                            TickColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (tickLengthHit)
                        {
                            TickLength = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (knobColorHit)
                        {
                            KnobColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (knobwidthHit)
                        {
                            KnobWidth = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (maximumHit)
                        {
                            Maximum = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (minimumHit)
                        {
                            Minimum = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (orientationHit)
                        {
                            Orientation = (SliderOrientation)Serializer.DeserializeEnumValue(reader.Value, typeof(SliderOrientation));
                        }
                        else if (tickspacingHit)
                        {
                            TickSpacing = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (trackColorHit)
                        {
                            TrackColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (trackwidthHit)
                        {
                            TrackWidth = XmlConvert.ToInt32(reader.Value);
                        }
                        continue;
                    case XmlNodeType.EndElement:
                        // An end tag lowers only the flag that is raised for the same name. The
                        // TrackWidth end tag ends the method, since TrackWidth is the last element
                        // Serialize writes.
                        if (changeOnFocusHit && reader.Name.Equals("ChangeOnFocus"))
                        {
                            changeOnFocusHit = false;
                        }
                        else if (knobColorHit && reader.Name.Equals("KnobColor"))
                        {
                            knobColorHit = false;
                        }
                        else if (knobwidthHit && reader.Name.Equals("KnobWidth"))
                        {
                            knobwidthHit = false;
                        }
                        else if (maximumHit && reader.Name.Equals("Maximum"))
                        {
                            maximumHit = false;
                        }
                        else if (minimumHit && reader.Name.Equals("Minimum"))
                        {
                            minimumHit = false;
                        }
                        else if (orientationHit && reader.Name.Equals("Orientation"))
                        {
                            orientationHit = false;
                        }
                        else if (tickspacingHit && reader.Name.Equals("TickSpacing"))
                        {
                            tickspacingHit = false;
                        }
                        else if (trackColorHit && reader.Name.Equals("TrackColor"))
                        {
                            trackColorHit = false;
                        }
                        else if (tickColorHit && reader.Name.Equals("TickColor"))
                        {
                            tickColorHit = false;
                        }
                        else if (tickLengthHit && reader.Name.Equals("TickLength"))
                        {
                            tickLengthHit = false;
                        }
                        else if (trackwidthHit && reader.Name.Equals("TrackWidth"))
                        {
                            return true;
                        }
                        // break leaves the switch only; the loop then reads the next node.
                        break;
                    // Whitespace, comments, declarations and other node kinds are skipped.
                    default:
                        continue;
                }
            }
            // Reached when the reader runs out of nodes before a TrackWidth end tag.
            return true;
        }

        #endregion

        #region IValidatableCellType

        /// <summary>
        /// Determine whether the specific value is valid or not
        /// </summary>
        /// <param name="value">value to validate</param>
        /// <returns>true if is valid, false otherwise</returns>
        public override bool IsValid(object value)
        {
            // Null, DBNull and empty text count as valid whatever the range.
            if (value == null || value == DBNull.Value || value is string && ((string)value).Length == 0)
                return true;
            int num;
            // Strings must parse to a number: "abc" makes Parse return the string, the cast
            // throws, and the result is false. "2.5" becomes 2 through the rounding in Parse.
            if (value is string)
            {
                try
                {
                    num = (int)Parse((string)value);
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                try
                {
                    // Other values must convert: 4.5 rounds to 4, and types with no conversion, or
                    // values out of int range, make the result false.
                    num = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                }
                catch
                {
                    return false;
                }
            }
            // Both bounds are inclusive. With the defaults 0 and 10, "10" is valid while "11" and
            // "-1" are not.
            if (m_minimum <= num && num <= m_maximum)
                return true;
            return false;
        }
        #endregion

        #region IReuseEditorControl
        /// <summary>
        /// Get reusable editor control
        /// </summary>
        /// <param name="parent">Cell Editor's parent control.</param>
        /// <param name="appearance">Target cell's appearance</param>
        /// <returns>Null if not reusable, otherwise reusable editor control.</returns>
        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            // Delegates to the base GetReusableEditorControl, passing this cell type, the parent,
            // the appearance and the zoom.
            return GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }
        #endregion
    }
}
