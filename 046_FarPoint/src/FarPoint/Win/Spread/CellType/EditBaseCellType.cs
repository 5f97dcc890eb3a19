using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win;
using FarPoint.Win.SuperEdit;
using FarPoint.Win.Text;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Base of the cell types that edit their value as text in a <see cref="GeneralEditor"/>
    /// (text, general, number, currency, percent, date-time, mask, regular expression).
    /// </summary>
    /// <remarks>
    /// <para>The cell is painted as the text of <see cref="Format"/>, aligned as the appearance says,
    /// with the settings shared by these types (trimming, orientation, word wrap, shrink to fit, the
    /// text shown for an empty cell, a background picture). Typed text is turned back into a value
    /// by <see cref="Parse"/>; both go through the mask formatter of the type when it has one.</para>
    /// <para>The numeric types keep their spin-button, negative-red, overflow and sub-editor settings
    /// here too, so that the editor is set up the same way for all of them.</para>
    /// </remarks>
    [Serializable]
    public abstract class EditBaseCellType : BaseCellType, ISerializeSupport, ISerializable, IReadOnlySupport, IStaticSupport, IWordWrapSupport, IShrinkToFitSupport, ITextOrientationSupport, IRenderAlignment, IStringTrimmingSupport
    {
        private static Font defaultFont;

        /// <summary>The editor control of the last edit (a new one, or a kept one handed out again).</summary>
        [NonSerialized]
        internal GeneralEditor editor;
        /// <summary>The mask formatter that formats and parses the values of the type; null for types without one.</summary>
        internal MaskFormatter formatter;
        /// <summary>Kind of value the type edits; the editor parses input after it.</summary>
        internal EnumeratedType enumeratedType = EnumeratedType.None;
        /// <summary>Negative numbers are painted red.</summary>
        internal bool negativeRed;
        /// <summary>The editor shows a spin button.</summary>
        internal bool spinButton;
        /// <summary>Spinning past one end goes on from the other end.</summary>
        internal bool spinWrap;
        /// <summary>Step of the spin button while the caret is in the integer part.</summary>
        internal float spinIntegerIncrement = 1f;
        /// <summary>Step of the spin button while the caret is in the decimal part.</summary>
        internal float spinDecimalIncrement = 0.1f;
        /// <summary>The sub editor was made by the type itself (and may be rebuilt by it), not handed in or copied.</summary>
        internal bool ownsSubEditor = true;
        /// <summary>The type edits with its touch editor (number pad, touch calendar) instead of the desktop sub editor.</summary>
        internal bool useTouchEditor;
        /// <summary>Setting of a custom edit controller, carried over to copies of the type.</summary>
        internal object customEditController;
        /// <summary>Character that fills the cell when a number does not fit; '\0' for none.</summary>
        internal char overflowChar;
        /// <summary>The user may type formulas into the editor.</summary>
        internal bool allowUserFormulas;

        private StringTrimming stringTrim = StringTrimming.None;
        private FarPoint.Win.TextOrientation textOrientation = FarPoint.Win.TextOrientation.TextHorizontal;
        private double textRotationAngle;
        private Picture backgroundImage;
        private AcceptsArrowKeys acceptsArrowKeys = AcceptsArrowKeys.None;
        private bool readOnly;
        private bool isStatic;
        private string nullDisplay;
        private bool wordWrap;
        private bool shrinkToFit;
        private AutoCompleteMode autoCompleteMode = AutoCompleteMode.None;
        private AutoCompleteSource autoCompleteSource = AutoCompleteSource.None;
        [NonSerialized]
        private AutoCompleteStringCollection autoCompleteCustomSource;
        private bool autoFillAutoCompleteCustomSource = true;
        private bool enableSubEditor = true;
        private EditorFocusCursorPosition focusPosition = EditorFocusCursorPosition.Inherit;
        private ButtonAlign buttonAlign = ButtonAlign.Right;
        private bool dropDownButton;
        private int displayFlags;

        /// <summary>
        /// Initializes a new instance with the default settings.
        /// </summary>
        protected EditBaseCellType()
        {
        }

        /// <summary>
        /// Restores the settings written by <see cref="GetObjectData"/>.
        /// </summary>
        protected EditBaseCellType(SerializationInfo info, StreamingContext context)
        {
            foreach (SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case "StringTrim": stringTrim = (StringTrimming)entry.Value; break;
                    case "TextOrientation": textOrientation = (FarPoint.Win.TextOrientation)entry.Value; break;
                    case "TextRotationAngle": textRotationAngle = (double)entry.Value; break;
                    case "BackgroundImage": backgroundImage = (Picture)entry.Value; break;
                    case "AcceptsArrowKeys": acceptsArrowKeys = (AcceptsArrowKeys)entry.Value; break;
                    case "ReadOnly": readOnly = (bool)entry.Value; break;
                    case "Static": isStatic = (bool)entry.Value; break;
                    case "NullDisplay": nullDisplay = (string)entry.Value; break;
                    case "WordWrap": wordWrap = (bool)entry.Value; break;
                    case "ShrinkToFit": shrinkToFit = (bool)entry.Value; break;
                    case "AutoCompleteMode": autoCompleteMode = (AutoCompleteMode)entry.Value; break;
                    case "AutoCompleteSource": autoCompleteSource = (AutoCompleteSource)entry.Value; break;
                    case "AutoCompleteCustomSource":
                        string[] items = entry.Value as string[];
                        if (items != null)
                        {
                            autoCompleteCustomSource = new AutoCompleteStringCollection();
                            autoCompleteCustomSource.AddRange(items);
                        }
                        break;
                    case "AutoFillAutoCompleteCustomSource": autoFillAutoCompleteCustomSource = (bool)entry.Value; break;
                    case "EnableSubEditor": enableSubEditor = (bool)entry.Value; break;
                    case "FocusPosition": focusPosition = (EditorFocusCursorPosition)entry.Value; break;
                    case "ButtonAlign": buttonAlign = (ButtonAlign)entry.Value; break;
                    case "DropDownButton": dropDownButton = (bool)entry.Value; break;
                    case "NegativeRed": negativeRed = (bool)entry.Value; break;
                    case "SpinButton": spinButton = (bool)entry.Value; break;
                    case "SpinWrap": spinWrap = (bool)entry.Value; break;
                    case "SpinIntegerIncrement": spinIntegerIncrement = (float)entry.Value; break;
                    case "SpinDecimalIncrement": spinDecimalIncrement = (float)entry.Value; break;
                    case "OverflowCharacter": overflowChar = (char)entry.Value; break;
                    case "AllowUserFormulas": allowUserFormulas = (bool)entry.Value; break;
                    case "EnumeratedType": enumeratedType = (EnumeratedType)entry.Value; break;
                    case "UseTouchEditor": useTouchEditor = (bool)entry.Value; break;
                }
            }
        }

        /// <summary>
        /// Writes the settings shared by the edit cell types.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("StringTrim", stringTrim);
            info.AddValue("TextOrientation", textOrientation);
            info.AddValue("TextRotationAngle", textRotationAngle);
            info.AddValue("BackgroundImage", backgroundImage);
            info.AddValue("AcceptsArrowKeys", acceptsArrowKeys);
            info.AddValue("ReadOnly", readOnly);
            info.AddValue("Static", isStatic);
            info.AddValue("NullDisplay", nullDisplay);
            info.AddValue("WordWrap", wordWrap);
            info.AddValue("ShrinkToFit", shrinkToFit);
            info.AddValue("AutoCompleteMode", autoCompleteMode);
            info.AddValue("AutoCompleteSource", autoCompleteSource);
            if (autoCompleteCustomSource != null)
            {
                string[] items = new string[autoCompleteCustomSource.Count];
                autoCompleteCustomSource.CopyTo(items, 0);
                info.AddValue("AutoCompleteCustomSource", items);
            }
            info.AddValue("AutoFillAutoCompleteCustomSource", autoFillAutoCompleteCustomSource);
            info.AddValue("EnableSubEditor", enableSubEditor);
            info.AddValue("FocusPosition", focusPosition);
            info.AddValue("ButtonAlign", buttonAlign);
            info.AddValue("DropDownButton", dropDownButton);
            info.AddValue("NegativeRed", negativeRed);
            info.AddValue("SpinButton", spinButton);
            info.AddValue("SpinWrap", spinWrap);
            info.AddValue("SpinIntegerIncrement", spinIntegerIncrement);
            info.AddValue("SpinDecimalIncrement", spinDecimalIncrement);
            info.AddValue("OverflowCharacter", overflowChar);
            info.AddValue("AllowUserFormulas", allowUserFormulas);
            info.AddValue("EnumeratedType", enumeratedType);
            info.AddValue("UseTouchEditor", useTouchEditor);
        }

        #region Properties

        /// <summary>
        /// Gets the font used when neither the appearance nor the editor has one.
        /// </summary>
        internal static Font DefaultFont
        {
            get
            {
                if (defaultFont == null)
                    defaultFont = Control.DefaultFont;
                return defaultFont;
            }
        }

        /// <summary>
        /// Gets the editor control of the last edit, or null.
        /// </summary>
        internal GeneralEditor EditorControl
        {
            get { return editor; }
        }

        /// <summary>
        /// Gets or sets the space kept between the text and an adjustment button drawn beside it;
        /// 0 when none is drawn. Text that shrinks to fit is never clipped only when it is 0.
        /// </summary>
        internal int DisplayFlags
        {
            get { return displayFlags; }
            set { displayFlags = value; }
        }

        /// <summary>
        /// Gets or sets how text that does not fit in the cell is trimmed.
        /// </summary>
        [DefaultValue(StringTrimming.None), FpDescription("EditBaseCellType.StringTrim")]
        public StringTrimming StringTrim
        {
            get { return stringTrim; }
            set { stringTrim = value; }
        }

        /// <summary>
        /// Gets or sets the orientation of the text in the cell.
        /// </summary>
        [DefaultValue(FarPoint.Win.TextOrientation.TextHorizontal), FpDescription("EditBaseCellType.TextOrientation")]
        public FarPoint.Win.TextOrientation TextOrientation
        {
            get { return textOrientation; }
            set { textOrientation = value; }
        }

        /// <summary>
        /// Gets or sets the angle of the text when <see cref="TextOrientation"/> is TextRotateCustom.
        /// </summary>
        [DefaultValue(0.0), FpDescription("EditBaseCellType.TextRotationAngle")]
        public double TextRotationAngle
        {
            get { return textRotationAngle; }
            set { textRotationAngle = value; }
        }

        /// <summary>
        /// Gets or sets the picture painted behind the text of the cell.
        /// </summary>
        [DefaultValue(null), FpDescription("EditBaseCellType.BackgroundImage")]
        public Picture BackgroundImage
        {
            get { return backgroundImage; }
            set { backgroundImage = value; }
        }

        /// <summary>
        /// Gets or sets which arrow keys the editor keeps for moving its caret instead of leaving the cell.
        /// </summary>
        [DefaultValue(AcceptsArrowKeys.None), FpDescription("EditBaseCellType.AcceptsArrowKeys")]
        public AcceptsArrowKeys AcceptsArrowKeys
        {
            get { return acceptsArrowKeys; }
            set { acceptsArrowKeys = value; }
        }

        /// <summary>
        /// Gets or sets whether the editor shows the value without letting it be changed.
        /// </summary>
        [DefaultValue(false), FpDescription("EditBaseCellType.ReadOnly")]
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                if (editor != null && !editor.IsDisposed)
                    editor.ReadOnly = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the cell is only painted, never edited.
        /// </summary>
        [DefaultValue(false), FpDescription("EditBaseCellType.Static")]
        public bool Static
        {
            get { return isStatic; }
            set { isStatic = value; }
        }

        /// <summary>
        /// Gets or sets the text shown in an empty cell.
        /// </summary>
        [DefaultValue(null), FpDescription("EditBaseCellType.NullDisplay")]
        public string NullDisplay
        {
            get { return nullDisplay; }
            set { nullDisplay = value; }
        }

        /// <summary>
        /// Gets or sets whether text longer than the cell wraps onto more lines.
        /// </summary>
        [DefaultValue(false), FpDescription("EditBaseCellType.WordWrap")]
        public bool WordWrap
        {
            get { return wordWrap; }
            set
            {
                wordWrap = value;
                if (editor != null && !editor.IsDisposed)
                    editor.WordWrap = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the font is made smaller so the text fits the width of the cell.
        /// </summary>
        [DefaultValue(false), FpDescription("EditBaseCellType.ShrinkToFit")]
        public bool ShrinkToFit
        {
            get { return shrinkToFit; }
            set { shrinkToFit = value; }
        }

        /// <summary>
        /// Gets or sets how the editor completes typed text.
        /// </summary>
        [DefaultValue(AutoCompleteMode.None), FpDescription("EditBaseCellType.AutoCompleteMode")]
        public AutoCompleteMode AutoCompleteMode
        {
            get { return autoCompleteMode; }
            set { autoCompleteMode = value; }
        }

        /// <summary>
        /// Gets or sets where the editor takes its completions from.
        /// </summary>
        [DefaultValue(AutoCompleteSource.None), FpDescription("EditBaseCellType.AutoCompleteSource")]
        public AutoCompleteSource AutoCompleteSource
        {
            get { return autoCompleteSource; }
            set { autoCompleteSource = value; }
        }

        /// <summary>
        /// Gets or sets the completions used when <see cref="AutoCompleteSource"/> is CustomSource.
        /// </summary>
        [DefaultValue(null), FpDescription("EditBaseCellType.AutoCompleteCustomSource")]
        public AutoCompleteStringCollection AutoCompleteCustomSource
        {
            get { return autoCompleteCustomSource; }
            set { autoCompleteCustomSource = value; }
        }

        /// <summary>
        /// Gets or sets whether the custom completions are filled from the values of the column
        /// when the editor opens.
        /// </summary>
        [DefaultValue(true), FpDescription("EditBaseCellType.AutoFillAutoCompleteCustomSource")]
        public bool AutoFillAutoCompleteCustomSource
        {
            get { return autoFillAutoCompleteCustomSource; }
            set { autoFillAutoCompleteCustomSource = value; }
        }

        /// <summary>
        /// Gets or sets whether the sub editor (calculator, calendar, clock) may be opened.
        /// </summary>
        [DefaultValue(true), FpDescription("EditBaseCellType.EnableSubEditor")]
        public bool EnableSubEditor
        {
            get { return enableSubEditor; }
            set { enableSubEditor = value; }
        }

        /// <summary>
        /// Gets or sets where the caret goes when the editor gets the focus.
        /// </summary>
        [DefaultValue(EditorFocusCursorPosition.Inherit), FpDescription("EditBaseCellType.FocusPosition")]
        public EditorFocusCursorPosition FocusPosition
        {
            get { return focusPosition; }
            set { focusPosition = value; }
        }

        /// <summary>
        /// Gets or sets on which side of the editor its buttons are.
        /// </summary>
        [DefaultValue(ButtonAlign.Right), FpDescription("EditBaseCellType.ButtonAlign")]
        public ButtonAlign ButtonAlign
        {
            get { return buttonAlign; }
            set { buttonAlign = value; }
        }

        /// <summary>
        /// Gets or sets whether the editor shows a drop-down button that opens the sub editor.
        /// </summary>
        [DefaultValue(false), FpDescription("EditBaseCellType.DropDownButton")]
        public bool DropDownButton
        {
            get { return dropDownButton; }
            set { dropDownButton = value; }
        }

        #endregion

        #region Renderer

        /// <summary>
        /// Paints the cell: its background (colour, picture, conditional format), then the text of
        /// the value (or <see cref="NullDisplay"/> for an empty cell).
        /// </summary>
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            Color backColor, foreColor;
            ResolveColors(appearance, isSelected, isLocked, value, out backColor, out foreColor);
            if (!backColor.IsEmpty && backColor != Color.Transparent)
            {
                using (SolidBrush brush = new SolidBrush(backColor))
                    g.FillRectangle(brush, r);
            }
            if (backgroundImage != null)
                backgroundImage.Paint(g, r.X, r.Y, r.Width, r.Height, appearance.IsGrayscale);

            Rectangle textRect = r;
            PaintConditionalFormat(g, r, appearance, value, isSelected, isLocked, zoomFactor, ref textRect);
            textRect = GetInnerRectangle(appearance.CellPadding, textRect, zoomFactor);
            if (textRect.Width <= 0 || textRect.Height <= 0)
                return;

            string text = GetDisplayText(value);
            if (string.IsNullOrEmpty(text))
                return;
            if (negativeRed && IsNegative(value))
                foreColor = Color.Red;
            if (foreColor.IsEmpty)
                foreColor = SystemColors.WindowText;

            Font font = appearance.Font ?? DefaultFont;
            bool disposeFont = false;
            if (zoomFactor != 1f && zoomFactor > 0f)
            {
                font = new Font(font.FontFamily, font.SizeInPoints * zoomFactor, font.Style, GraphicsUnit.Point);
                disposeFont = true;
            }
            try
            {
                DrawTextArgs args = CreateTextArgs(g, text, font, foreColor, textRect, appearance, value);
                if (shrinkToFit && !wordWrap && textOrientation == FarPoint.Win.TextOrientation.TextHorizontal)
                {
                    Font fitted = FitFont(args);
                    if (fitted != null)
                    {
                        if (disposeFont)
                            font.Dispose();
                        font = fitted;
                        disposeFont = true;
                        args.Font = font;
                    }
                }
                else if (overflowChar != '\0' && !wordWrap && IsNumeric(value))
                {
                    SizeF size = TextHelper.Measure(args);
                    if (size.Width > textRect.Width)
                        args.Text = FillWith(overflowChar, g, font, textRect.Width);
                }
                GraphicsState state = g.Save();
                g.IntersectClip(textRect);
                TextHelper.Draw(args);
                g.Restore(state);
            }
            finally
            {
                if (disposeFont)
                    font.Dispose();
            }
        }

        /// <summary>
        /// Gets the size the text of the value needs, with the padding of the cell.
        /// </summary>
        public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            string text = GetDisplayText(value);
            if (string.IsNullOrEmpty(text))
                return GetSizeWithPadding(Size.Empty, appearance.CellPadding, zoomFactor);
            Font font = appearance.Font ?? DefaultFont;
            bool disposeFont = false;
            if (zoomFactor != 1f && zoomFactor > 0f)
            {
                font = new Font(font.FontFamily, font.SizeInPoints * zoomFactor, font.Style, GraphicsUnit.Point);
                disposeFont = true;
            }
            try
            {
                RectangleF bounds = new RectangleF(0, 0, wordWrap ? size.Width : int.MaxValue / 2, int.MaxValue / 2);
                DrawTextArgs args = CreateTextArgs(g, text, font, Color.Empty, bounds, appearance, value);
                Size textSize = Size.Ceiling(TextHelper.Measure(args));
                return GetSizeWithPadding(textSize, appearance.CellPadding, zoomFactor);
            }
            finally
            {
                if (disposeFont)
                    font.Dispose();
            }
        }

        /// <summary>
        /// Text of a value as the cell shows it: the text shown for empty cells, the value formatted
        /// by <see cref="Format"/> otherwise.
        /// </summary>
        internal string GetDisplayText(object value)
        {
            if (value == null || value == DBNull.Value)
                return nullDisplay;
            try
            {
                return Format(value);
            }
            catch (FormatException)
            {
                return value.ToString();
            }
        }

        private DrawTextArgs CreateTextArgs(Graphics g, string text, Font font, Color foreColor, RectangleF bounds, Appearance appearance, object value)
        {
            DrawTextArgs args = new DrawTextArgs(g, text, font, foreColor, bounds);
            CellHorizontalAlignment halign = appearance.HorizontalAlignment;
            // General alignment puts numbers on the right and everything else on the left.
            if (halign == CellHorizontalAlignment.General)
                args.HorizontalAlignment = IsNumeric(value) || value is DateTime ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            else
                args.HorizontalAlignment = ToHorizontalAlignment2(halign);
            args.VerticalAlignment = ToVerticalAlignment2(appearance.VerticalAlignment);
            args.TextOrientation = textOrientation;
            args.RotationAngle = textRotationAngle;
            args.WordWrap = wordWrap;
            args.StringTrimming = stringTrim;
            args.TextIndent = appearance.TextIndent;
            args.RightToLeft = appearance.RightToLeft;
            return args;
        }

        /// <summary>
        /// Whether a setting differs from the value a new cell type starts with; cell type
        /// comparers order equal cell types by the settings they give.
        /// </summary>
        internal bool HasAcceptsArrowKeys() { return acceptsArrowKeys != AcceptsArrowKeys.None; }
        internal bool HasAutoCompleteCustomSource() { return autoCompleteCustomSource != null; }
        internal bool HasAutoCompleteMode() { return autoCompleteMode != AutoCompleteMode.None; }
        internal bool HasAutoCompleteSource() { return autoCompleteSource != AutoCompleteSource.None; }
        internal bool HasAutoFillAutoCompleteCustomSource() { return !autoFillAutoCompleteCustomSource; }
        internal bool HasBackgroundImage() { return backgroundImage != null; }
        internal bool HasButtonAlign() { return buttonAlign != ButtonAlign.Right; }
        internal bool HasDropDownButton() { return dropDownButton; }
        internal bool HasEnableSubEditor() { return !enableSubEditor; }
        internal bool HasFocusPosition() { return focusPosition != EditorFocusCursorPosition.Inherit; }
        internal bool HasNullDisplay() { return nullDisplay != null; }
        internal bool HasReadOnly() { return readOnly; }
        internal bool HasShrinkToFit() { return shrinkToFit; }
        internal bool HasStatic() { return isStatic; }
        internal bool HasStringTrim() { return stringTrim != StringTrimming.None; }
        internal bool HasTextOrientation() { return textOrientation != FarPoint.Win.TextOrientation.TextHorizontal; }
        internal bool HasTextRotationAngle() { return textRotationAngle != 0; }
        internal bool HasWordWrap() { return wordWrap; }

        /// <summary>
        /// The alignment a General cell takes from its value: numbers and dates to the right,
        /// everything else to the left (the rule CreateTextArgs paints with).
        /// </summary>
        public virtual CellHorizontalAlignment GetHorizontalAlignment(object value)
        {
            return IsNumeric(value) || value is DateTime ? CellHorizontalAlignment.Right : CellHorizontalAlignment.Left;
        }

        /// <summary>
        /// General vertical alignment paints at the top (ToVerticalAlignment2), whatever the value.
        /// </summary>
        public virtual CellVerticalAlignment GetVerticalAlignment(object value)
        {
            return CellVerticalAlignment.Top;
        }

        /// <summary>
        /// Makes the font smaller, half a point at a time down to 1 point, until the text fits the
        /// width; returns null when it already fits.
        /// </summary>
        private static Font FitFont(DrawTextArgs args)
        {
            float width = args.Rectangle.Width;
            if (TextHelper.Measure(args).Width <= width)
                return null;
            Font original = args.Font;
            Font font = null;
            for (float points = original.SizeInPoints - 0.5f; points >= 1f; points -= 0.5f)
            {
                if (font != null)
                    font.Dispose();
                font = new Font(original.FontFamily, points, original.Style, GraphicsUnit.Point);
                args.Font = font;
                if (TextHelper.Measure(args).Width <= width)
                    break;
            }
            args.Font = original;
            return font;
        }

        private static string FillWith(char c, Graphics g, Font font, int width)
        {
            float charWidth = g.MeasureString(c.ToString(), font, PointF.Empty, StringFormat.GenericTypographic).Width;
            if (charWidth <= 0)
                return c.ToString();
            return new string(c, Math.Max(1, (int)(width / charWidth)));
        }

        internal static bool IsNumeric(object value)
        {
            return value is int || value is double || value is decimal || value is float || value is long
                || value is short || value is byte || value is uint || value is ulong || value is ushort || value is sbyte;
        }

        private static bool IsNegative(object value)
        {
            if (!IsNumeric(value))
                return false;
            try
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture) < 0;
            }
            catch (OverflowException)
            {
                return false;
            }
        }

        #endregion

        #region Formatter

        /// <summary>
        /// Formats the value with the mask formatter of the type, or as its text when the type has none.
        /// </summary>
        public override string Format(object obj)
        {
            if (obj == null || obj == DBNull.Value)
                return string.Empty;
            if (formatter != null)
            {
                try
                {
                    return formatter.ToFormattedString(obj);
                }
                catch (FormatException)
                {
                }
                catch (InvalidCastException)
                {
                }
            }
            IFormattable formattable = obj as IFormattable;
            if (formattable != null)
                return formattable.ToString(null, CultureInfo.CurrentCulture);
            return obj.ToString();
        }

        /// <summary>
        /// Parses typed text with the mask formatter of the type; text it cannot read comes back as text.
        /// </summary>
        public override object Parse(string s)
        {
            if (s == null || s.Length == 0)
                return null;
            if (formatter != null)
            {
                try
                {
                    return formatter.FromFormattedString(s);
                }
                catch (FormatException)
                {
                }
                catch (InvalidCastException)
                {
                }
                catch (OverflowException)
                {
                }
            }
            return s;
        }

        /// <summary>
        /// Gives a value the type accepts in place of the given one: returns true with the value
        /// itself when it is valid, false otherwise (with a corrected value in result when the type
        /// can make one, null when it cannot).
        /// </summary>
        internal virtual bool TryTruncateValue(object value, out object result)
        {
            if (IsValid(value))
            {
                result = value;
                return true;
            }
            result = null;
            return false;
        }

        /// <summary>
        /// Applies the culture to the formatter of the type.
        /// </summary>
        public virtual void SetCurrentCulture(CultureInfo culture)
        {
            if (formatter != null && culture != null)
                formatter.RegionSettings = new RegionalSettings(culture);
        }

        #endregion

        #region Editor

        /// <summary>
        /// Creates a new editor control and sets it up for the type.
        /// </summary>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            GeneralEditor newEditor = new GeneralEditor();
            InitializeEditorControl(newEditor, appearance, zoomFactor);
            return newEditor;
        }

        /// <summary>
        /// Sets an editor control (new, or kept from an earlier edit) up for the type and the cell:
        /// font and colours of the appearance, formatter, buttons, sub editor and input settings.
        /// </summary>
        public virtual void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            GeneralEditor c = control as GeneralEditor;
            if (c == null)
                return;
            editor = c;
            Font font = appearance.Font ?? DefaultFont;
            if (zoomFactor != 1f && zoomFactor > 0f)
                font = new Font(font.FontFamily, font.SizeInPoints * zoomFactor, font.Style, GraphicsUnit.Point);
            c.Font = font;
            if (!appearance.ForeColor.IsEmpty)
                c.ForeColor = appearance.ForeColor;
            if (!appearance.BackColor.IsEmpty && appearance.BackColor != Color.Transparent)
                c.BackColor = appearance.BackColor;
            if (appearance.HorizontalAlignment != CellHorizontalAlignment.General)
                c.AlignHorz = ToHorizontalAlignment2(appearance.HorizontalAlignment);
            c.AlignVert = ToVerticalAlignment2(appearance.VerticalAlignment);
            c.RightToLeft = appearance.RightToLeft ? RightToLeft.Yes : RightToLeft.No;
            if (formatter != null)
                c.Formatter = formatter;
            c.DataKind = enumeratedType;
            // a drop-down editor is a button edit, the one type both its button and its sub editor open for (its text opens it as a drop-down list does)
            c.ControlType = dropDownButton && enableSubEditor && SubEditor != null ? ControlType.ButtonEdit : ControlType.Normal;
            c.ReadOnly = readOnly;
            c.WordWrap = wordWrap;
            c.AcceptsArrowKeys = acceptsArrowKeys;
            c.EditModeCursorPosition = focusPosition == EditorFocusCursorPosition.Inherit ? EditModeCursorPosition.End : (EditModeCursorPosition)(focusPosition - 1);
            c.ApplyStringTrimming(stringTrim);
            c.AutoCompleteMode = autoCompleteMode;
            c.AutoCompleteSource = autoCompleteSource;
            if (autoCompleteCustomSource != null)
                c.AutoCompleteCustomSource = autoCompleteCustomSource;
            c.AllowFormulas = allowUserFormulas;
            c.IntegerIncrement = spinIntegerIncrement;
            c.DecimalIncrement = spinDecimalIncrement;
            c.ButtonWrap = spinWrap;
            c.ButtonAlign = buttonAlign;
            c.SubEditor = enableSubEditor ? SubEditor : null;
            if (spinButton && !useTouchEditor)
                c.ButtonStyle = ButtonStyle.Spin;
            else if (dropDownButton && enableSubEditor && SubEditor != null)
                c.ButtonStyle = ButtonStyle.DropDown;
            else
                c.ButtonStyle = ButtonStyle.None;
        }

        /// <summary>
        /// Gets the value in the editor: the value it was given when nothing was typed, otherwise
        /// the typed text read back through the formatter (null for empty text).
        /// </summary>
        public override object GetEditorValue()
        {
            if (editor == null || editor.IsDisposed)
                return null;
            if (!editor.HasUnsavedChanges())
                return editor.CurrentValue;
            string text = editor.Text;
            if (text == null || text.Length == 0)
                return null;
            if (editor.Formatter != null)
            {
                try
                {
                    return editor.Formatter.FromFormattedString(text);
                }
                catch (FormatException)
                {
                }
                catch (InvalidCastException)
                {
                }
                catch (OverflowException)
                {
                }
            }
            return Parse(text);
        }

        /// <summary>
        /// Puts a value into the editor. A value the type does not accept is first replaced by the
        /// corrected value of <see cref="TryTruncateValue"/>. Loading a value is not a user edit.
        /// </summary>
        public override void SetEditorValue(object value)
        {
            if (editor == null || editor.IsDisposed)
                return;
            if (value != null && !IsValid(value))
            {
                object fixedValue;
                if (!TryTruncateValue(value, out fixedValue))
                    value = fixedValue;
            }
            editor.CurrentValue = value;
            editor.Text = (value == null || value == DBNull.Value) ? string.Empty : (value as string ?? Format(value));
            editor.SetDirtyState(false);
        }

        /// <summary>
        /// Opens (or closes) the sub editor of the editor in the cell, as its drop-down button does.
        /// </summary>
        public override void ShowSubEditor()
        {
            if (editor != null && !editor.IsDisposed)
                editor.ShowSubEditor(!editor.SubEditorActive);
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Writes the shared settings that differ from their defaults.
        /// </summary>
        public virtual bool Serialize(XmlTextWriter w)
        {
            if (stringTrim != StringTrimming.None)
                FarPoint.Win.Serializer.SerializeEnum(stringTrim, "StringTrim", w);
            if (textOrientation != FarPoint.Win.TextOrientation.TextHorizontal)
                FarPoint.Win.Serializer.SerializeEnum(textOrientation, "TextOrientation", w);
            if (textRotationAngle != 0)
                w.WriteElementString("TextRotationAngle", textRotationAngle.ToString(CultureInfo.InvariantCulture));
            if (backgroundImage != null)
                FarPoint.Win.Serializer.SerializeObject(backgroundImage, "BackgroundImage", w);
            if (acceptsArrowKeys != AcceptsArrowKeys.None)
                FarPoint.Win.Serializer.SerializeEnum(acceptsArrowKeys, "AcceptsArrowKeys", w);
            if (readOnly)
                w.WriteElementString("ReadOnly", "True");
            if (isStatic)
                w.WriteElementString("Static", "True");
            if (nullDisplay != null)
                FarPoint.Win.Serializer.SerializeString(nullDisplay, "NullDisplay", w);
            if (wordWrap)
                w.WriteElementString("WordWrap", "True");
            if (shrinkToFit)
                w.WriteElementString("ShrinkToFit", "True");
            if (autoCompleteMode != AutoCompleteMode.None)
                FarPoint.Win.Serializer.SerializeEnum(autoCompleteMode, "AutoCompleteMode", w);
            if (autoCompleteSource != AutoCompleteSource.None)
                FarPoint.Win.Serializer.SerializeEnum(autoCompleteSource, "AutoCompleteSource", w);
            if (autoCompleteCustomSource != null && autoCompleteCustomSource.Count > 0)
            {
                string[] items = new string[autoCompleteCustomSource.Count];
                autoCompleteCustomSource.CopyTo(items, 0);
                FarPoint.Win.Serializer.SerializeStringArray(items, "AutoCompleteCustomSource", w);
            }
            if (!autoFillAutoCompleteCustomSource)
                w.WriteElementString("AutoFillAutoCompleteCustomSource", "False");
            if (!enableSubEditor)
                w.WriteElementString("EnableSubEditor", "False");
            if (focusPosition != EditorFocusCursorPosition.Inherit)
                FarPoint.Win.Serializer.SerializeEnum(focusPosition, "FocusPosition", w);
            if (buttonAlign != ButtonAlign.Right)
                FarPoint.Win.Serializer.SerializeEnum(buttonAlign, "ButtonAlign", w);
            if (dropDownButton)
                w.WriteElementString("DropDownButton", "True");
            return true;
        }

        /// <summary>
        /// Reads the shared settings. It reads a copy of the reader, so the caller can go on reading
        /// its own settings from the same element.
        /// </summary>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            if (r.IsEmptyElement)
                return true;
            XmlNodeReader reader = FarPoint.Win.Serializer.CloneNodeReader(r);
            int depth = -1;
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                if (depth < 0)
                    depth = reader.Depth;
                if (reader.Depth != depth)
                    continue;
                string name = reader.Name;
                switch (name)
                {
                    case "BackgroundImage":
                        backgroundImage = (Picture)FarPoint.Win.Serializer.CreateObjectInstanceAndDeserialize(FarPoint.Win.Serializer.ExtractNode(reader), typeof(Picture));
                        continue;
                    case "NullDisplay":
                        nullDisplay = FarPoint.Win.Serializer.DeserializeString(reader);
                        continue;
                    case "AutoCompleteCustomSource":
                        string[] items = FarPoint.Win.Serializer.DeserializeStringArray(reader);
                        autoCompleteCustomSource = new AutoCompleteStringCollection();
                        if (items != null)
                            autoCompleteCustomSource.AddRange(items);
                        continue;
                }
                string text = reader.IsEmptyElement ? string.Empty : reader.ReadElementContentAsString();
                switch (name)
                {
                    case "StringTrim": stringTrim = (StringTrimming)FarPoint.Win.Serializer.DeserializeEnumValue(text, typeof(StringTrimming)); break;
                    case "TextOrientation": textOrientation = (FarPoint.Win.TextOrientation)FarPoint.Win.Serializer.DeserializeEnumValue(text, typeof(FarPoint.Win.TextOrientation)); break;
                    case "TextRotationAngle": textRotationAngle = double.Parse(text, CultureInfo.InvariantCulture); break;
                    case "AcceptsArrowKeys": acceptsArrowKeys = (AcceptsArrowKeys)FarPoint.Win.Serializer.DeserializeEnumValue(text, typeof(AcceptsArrowKeys)); break;
                    case "ReadOnly": readOnly = XmlConvert.ToBoolean(text.ToLowerInvariant()); break;
                    case "Static": isStatic = XmlConvert.ToBoolean(text.ToLowerInvariant()); break;
                    case "WordWrap": wordWrap = XmlConvert.ToBoolean(text.ToLowerInvariant()); break;
                    case "ShrinkToFit": shrinkToFit = XmlConvert.ToBoolean(text.ToLowerInvariant()); break;
                    case "AutoCompleteMode": autoCompleteMode = (AutoCompleteMode)FarPoint.Win.Serializer.DeserializeEnumValue(text, typeof(AutoCompleteMode)); break;
                    case "AutoCompleteSource": autoCompleteSource = (AutoCompleteSource)FarPoint.Win.Serializer.DeserializeEnumValue(text, typeof(AutoCompleteSource)); break;
                    case "AutoFillAutoCompleteCustomSource": autoFillAutoCompleteCustomSource = XmlConvert.ToBoolean(text.ToLowerInvariant()); break;
                    case "EnableSubEditor": enableSubEditor = XmlConvert.ToBoolean(text.ToLowerInvariant()); break;
                    case "FocusPosition": focusPosition = (EditorFocusCursorPosition)FarPoint.Win.Serializer.DeserializeEnumValue(text, typeof(EditorFocusCursorPosition)); break;
                    case "ButtonAlign": buttonAlign = (ButtonAlign)FarPoint.Win.Serializer.DeserializeEnumValue(text, typeof(ButtonAlign)); break;
                    case "DropDownButton": dropDownButton = XmlConvert.ToBoolean(text.ToLowerInvariant()); break;
                }
            }
            return true;
        }

        #endregion

        #region ICloneable

        /// <summary>
        /// Copies the type; the copy has no editor control of its own and shares no auto-complete list.
        /// </summary>
        public override object Clone()
        {
            EditBaseCellType copy = (EditBaseCellType)base.Clone();
            if (copy == this)
                return this;
            copy.editor = null;
            if (autoCompleteCustomSource != null)
            {
                copy.autoCompleteCustomSource = new AutoCompleteStringCollection();
                foreach (string s in autoCompleteCustomSource)
                    copy.autoCompleteCustomSource.Add(s);
            }
            return copy;
        }

        #endregion
    }
}
