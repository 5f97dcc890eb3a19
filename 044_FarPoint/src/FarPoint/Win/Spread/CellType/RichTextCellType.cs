/*
 * Implements a spreadsheet cell type whose values are RTF strings. It covers editing, parsing,
 * formatting, measuring, painting to screen, printer and PDF, and binary and XML persistence.
 * Editing goes through one static editor control: GetEditorControl or InitializeEditorControl
 * configure it from the cell's settings and appearance, property setters push later changes into
 * it while it exists, and StopEditing or CancelEditing drop the reference. Measuring and painting
 * share a second static hidden editor: MeasureText loads the value into it, using RtfCache to
 * learn whether a string loads as RTF, and PaintCell then renders that loaded content into the
 * cell rectangle. Formatting reduces RTF to its plain text, and parsing only truncates to
 * MaxLength.
 */
namespace FarPoint.Win.Spread.CellType
{
    using FarPoint.PDF;
    using FarPoint.Win;
    using FarPoint.Win.DPISupporting;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Design;
    using FarPoint.Win.Spread.Model;
    using FarPoint.Win.Text;
    using GrapeCity.CalcEngine;
    using GrapeCity.Spreadsheet;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Drawing.Text;
    using System.Globalization;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters;
    using System.Security.Permissions;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Xml;

    /// <summary>
    /// Rich text cell type that keeps its editing settings in fields and exposes them as
    /// designer-visible properties. It implements the spreadsheet formatter contract by always
    /// reporting plain text formatting. All instances share two static editors, one for interactive
    /// editing and one for measuring and rendering.
    /// </summary>
    [Serializable, FpDescription("RichTextCellType")]
    public class RichTextCellType : BaseCellType, ISerializeSupport, ISerializable, IFormulaEditor, IEditFormula, IReadOnlySupport, IStaticSupport,
        IMultilineSupport, IWordWrapSupport, IFormatValueFlag, IFormulaEditingSupport, IReuseEditorControl2, IReuseEditorControl,
        GrapeCity.Spreadsheet.ICellType, GrapeCity.CalcEngine.ICloneable<GrapeCity.Spreadsheet.ICellType>, GrapeCity.Spreadsheet.IFormatter
    {
        const int v2_5 = 3;
        const int v1_5 = 1;
        const int v0 = 0;
        /// <summary>
        /// Set to WordWrapEnumeratedType only by the deserialization constructor; the public
        /// constructor leaves it at its default value.
        /// </summary>
        internal EnumeratedType editorKind;
        /// <summary>
        /// Optional background picture painted beneath the text by PaintCell. It is persisted under
        /// "backgroundPict" in binary form and as a "BackgroundImage" element in XML.
        /// </summary>
        private Picture picture;
        /// <summary>
        /// When true, GetEditorControl returns null so the cell cannot be edited; painting does not
        /// consult it.
        /// </summary>
        private bool @static;
        /// <summary>
        /// Set only for the duration of the nested call in the PDF PaintCell. It makes the screen
        /// PaintCell divide its zoom by dpiScale instead of by a device-derived scale.
        /// </summary>
        private bool dpiAware;

        /// <summary>
        /// Creates the hidden measuring editor once for the type, so MeasureText and PaintCell can
        /// use it without first checking whether it exists.
        /// </summary>
        static RichTextCellType()
        {
            MeasureEditor = new RichTextEditor(false);
        }

        public RichTextCellType()
        {
        }

        /// <summary>
        /// The formatter contract is satisfied by this same object; the culture argument is
        /// ignored.
        /// </summary>
        GrapeCity.Spreadsheet.IFormatter GrapeCity.Spreadsheet.ICellType.GetFormatter(CultureInfo culture) => this;
        /// <summary>
        /// Each typed Format overload delegates to this class's Format and wraps the text with the
        /// default style and color. RTF input is therefore reduced to its plain text the same way
        /// for every kind of value.
        /// </summary>
        FormatResult GrapeCity.Spreadsheet.IFormatter.Format(bool value, FormatOptions options) => FormatResult.Create(Format(value), DisplayValueStyle.Default, default(FormatColorEnum));
        FormatResult GrapeCity.Spreadsheet.IFormatter.Format(DateTime value, FormatOptions options) => FormatResult.Create(Format(value), DisplayValueStyle.Default, default(FormatColorEnum));
        FormatResult GrapeCity.Spreadsheet.IFormatter.Format(TimeSpan value, FormatOptions options) => FormatResult.Create(Format(value), DisplayValueStyle.Default, default(FormatColorEnum));
        FormatResult GrapeCity.Spreadsheet.IFormatter.Format(double value, FormatOptions options) => FormatResult.Create(Format(value), DisplayValueStyle.Default, default(FormatColorEnum));
        FormatResult GrapeCity.Spreadsheet.IFormatter.Format(object value, FormatOptions options) => FormatResult.Create(Format(value), DisplayValueStyle.Default, default(FormatColorEnum));
        FormatResult GrapeCity.Spreadsheet.IFormatter.Format(string value, FormatOptions options) => FormatResult.Create(Format(value), DisplayValueStyle.Default, default(FormatColorEnum));
        /// <summary>
        /// Parsing for the spreadsheet layer reuses Parse, which only truncates to MaxLength and
        /// does not interpret RTF.
        /// </summary>
        object GrapeCity.Spreadsheet.IFormatter.ParseText(string s) => Parse(s);
        /// <summary>
        /// With no culture and no format code, and with the string-mode Parse reporting failure,
        /// this formatter carries no number format of its own.
        /// </summary>
        CultureInfo GrapeCity.Spreadsheet.IFormatter.Culture => null;
        string GrapeCity.Spreadsheet.IFormatter.FormatCode => string.Empty;
        bool GrapeCity.Spreadsheet.IFormatter.Parse(string s, NumberFormatConvertMode mode) => false;

        /// <summary>
        /// Every format-feature query answers false and the counts are zero. Only the two
        /// IsFormattedAsText overloads answer true, which marks every value, numbers included, as
        /// text.
        /// </summary>
        bool GrapeCity.Spreadsheet.IFormatter.ContainsCurrencyFormat(int section) => false;
        bool GrapeCity.Spreadsheet.IFormatter.ContainsDateFormat() => false;
        bool GrapeCity.Spreadsheet.IFormatter.ContainsDateTimeFormat() => false;
        bool GrapeCity.Spreadsheet.IFormatter.ContainsFraction() => false;
        bool GrapeCity.Spreadsheet.IFormatter.ContainsGroupSeparator(int section) => false;
        bool GrapeCity.Spreadsheet.IFormatter.ContainsNumberFormat(int section) => false;
        bool GrapeCity.Spreadsheet.IFormatter.ContainsPercentage(int section) => false;
        bool GrapeCity.Spreadsheet.IFormatter.ContainsScientificFormat(int section) => false;
        bool GrapeCity.Spreadsheet.IFormatter.ContainsTimeFormat() => false;
        int GrapeCity.Spreadsheet.IFormatter.GetDecimalPartLength(int section) => 0;
        bool GrapeCity.Spreadsheet.IFormatter.IsDateGeneral() => false;
        bool GrapeCity.Spreadsheet.IFormatter.IsExportCustomizable() => false;
        bool GrapeCity.Spreadsheet.IFormatter.IsFormattedAsNumeric(double value) => false;
        bool GrapeCity.Spreadsheet.IFormatter.IsFormattedAsText(double value) => true;
        bool GrapeCity.Spreadsheet.IFormatter.IsFormattedAsText(object value) => true;
        bool GrapeCity.Spreadsheet.IFormatter.IsFormattedColorForNegativeValues() => false;
        bool GrapeCity.Spreadsheet.IFormatter.IsFormattedWithDBNum() => false;
        bool GrapeCity.Spreadsheet.IFormatter.IsFormattedWithParenthesesForPositiveValues() => false;
        bool GrapeCity.Spreadsheet.IFormatter.IsGeneral() => false;
        int GrapeCity.Spreadsheet.IFormatter.SectionCount => 0;

        /// <summary>
        /// Exported as the General number format, consistent with the false answers above.
        /// </summary>
        GrapeCity.Spreadsheet.NumberFormat GrapeCity.Spreadsheet.ICellType.ToNumberFormat() => GrapeCity.Spreadsheet.NumberFormat.General;




        /// <summary>
        /// The result is whatever the base clone returns, cast to this type.
        /// </summary>
        public override object Clone()
        {
            RichTextCellType type = (RichTextCellType)base.Clone();
            return (type == this) ? ((RichTextCellType)this) : type;
        }

        /// <summary>
        /// Deserialization constructor that reads the keys written by GetObjectData, gated by the
        /// saved version. Multiline, wrap, scroll bars, maximum length and background picture are
        /// always read. Read-only and static are read only when the version exceeds 1, and the
        /// arrow-key flags only when it exceeds 2. Current writes use version 3, so every key is
        /// read; older data keeps the field initializer values for the keys it lacks.
        /// </summary>
        protected RichTextCellType(
            SerializationInfo info,
            StreamingContext context) {
            int version;
            version = info.GetInt32("RichTextCellType_saveVersion");
            this.isMultiLine = info.GetBoolean("bMultiline");
            this.isWrap = info.GetBoolean("bWordWrap");
            this._scrollBars = (RichTextBoxScrollBars)info.GetValue("sbars", typeof(RichTextBoxScrollBars));
            this._maxLength = info.GetInt32("maxLen");
            if (version > 1) {
                this.readOnly = info.GetBoolean("bReadOnly");
                this.@static = info.GetBoolean("bStatic");
            }
            if (version > 2) {
                this.AllowArrowKeysMoveActiveCell = (FlagArrowKeys)info.GetValue("AllowArrowKeysMoveActiveCell", typeof(FlagArrowKeys));
            }
            this.picture = (Picture)info.GetValue("backgroundPict", typeof(Picture));
            this.editorKind = EnumeratedType.WordWrapEnumeratedType;
        }

        /// <summary>
        /// Writes every persisted setting under fixed keys with save version 3. The key strings
        /// must stay in step with the deserialization constructor, which reads them back by the
        /// same names.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true), SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("RichTextCellType_saveVersion", 3);
            info.AddValue("bMultiline", isMultiLine);
            info.AddValue("bWordWrap", isWrap);
            info.AddValue("sbars", _scrollBars);
            info.AddValue("maxLen", _maxLength);
            info.AddValue("bReadOnly", readOnly);
            info.AddValue("backgroundPict", picture);
            info.AddValue("bStatic", @static);
            info.AddValue("AllowArrowKeysMoveActiveCell", AllowArrowKeysMoveActiveCell);
        }
        /// <summary>
        /// This Menthod indicate whether caret is placed in the end of a line or not.
        /// </summary>
        /// <returns>True if caret is in the end of a line, otherwise false.</returns>
        protected override bool IsCaretInTheEnd()
        {
            // Without an active editor the answer is false, and null text counts as the end. For
            // left-to-right text the end is a SelectionStart equal to the text length; with
            // RightToLeft.Yes the logical end is position 0. Unlike IsCaretInTheBeginning, a
            // non-empty selection does not change the result.
            if (controlRichTextEditor != null)
            {
                if ((controlRichTextEditor.Text == null) || (controlRichTextEditor.RightToLeft != RightToLeft.Yes && (controlRichTextEditor.SelectionStart == controlRichTextEditor.Text.Length))
                            || (controlRichTextEditor.RightToLeft == RightToLeft.Yes && (controlRichTextEditor.SelectionStart == 0)))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// This Menthod indicate whether caret is placed in the beginning of a line or not.
        /// </summary>
        /// <returns>True if caret is in the beginning of a line, otherwise false.</returns>
        protected override bool IsCaretInTheBeginning()
        {

            // Mirror of IsCaretInTheEnd: the left-to-right beginning is position 0 and the
            // right-to-left beginning is the text length. Here the result is true only when
            // nothing is selected, so a selection that starts at position 0 still reports false.
            if (controlRichTextEditor != null)
            {
                if ((controlRichTextEditor.Text == null) || (controlRichTextEditor.RightToLeft != RightToLeft.Yes && controlRichTextEditor.SelectionStart == 0)
                        || (controlRichTextEditor.RightToLeft == RightToLeft.Yes && controlRichTextEditor.SelectionStart == controlRichTextEditor.Text.Length))
                {
                    if (controlRichTextEditor.SelectionLength == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// This Method indicate whether caret is placed in the last line or not.
        /// </summary>
        /// <returns>True if caret is in the last line, otherwise false.</returns>
        protected override bool IsCaretInTheLastLine()
        {
            // An editor with no lines counts as being on its last line. Otherwise the zero-based
            // caret line plus one is compared with the line count; for example, a caret on line
            // index 2 of 3 lines gives 3 == 3, which is true.
            if (controlRichTextEditor != null)
            {
                if ((controlRichTextEditor.Lines.Length == 0) || ((GetCaretLineIndex() + 1) == controlRichTextEditor.GetLineCount()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This Method indicate whether caret is placed in the first line or not.
        /// </summary>
        /// <returns>True if caret is in the first line, otherwise false.</returns>
        protected override bool IsCaretInTheFirstLine()
        {
            // True only while an editor exists and the caret is on line index 0. GetCaretLineIndex
            // also returns 0 for null text, so null text counts as the first line.
            if (controlRichTextEditor != null && GetCaretLineIndex() == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Zero-based line index of the caret in the active editor, or 0 when the text is null. The
        /// caller must ensure controlRichTextEditor is not null, as both callers here do before
        /// calling.
        /// </summary>
        int GetCaretLineIndex()
        {
            if (controlRichTextEditor.Text != null)
            {
                return controlRichTextEditor.GetCurrentLineIndex();
            }
            return 0;
        }

        /// <summary>
        /// Assigning a picture does not touch an active editor; the picture takes effect at the
        /// next paint.
        /// </summary>
        [FpDescription("EditBaseCellType.BackgroundImage")]
        public virtual Picture BackgroundImage
        {
            get
            {
                return picture;
            }
            set
            {
                picture = value;
            }
        }

        /// <summary>
        /// Designer serialization hook: a null picture is never serialized, and otherwise the base
        /// class decides.
        /// </summary>
        private bool ShouldSerializeBackgroundImage()
        {
            if (picture == null)
            {
                return false;
            }
            return base.ShouldSerializeFarPointPicture(picture);
        }

        /// <summary>
        /// Stored and pushed immediately to an active editor, and passed to MeasureText for
        /// measuring. PaintCell forces the measuring editor to no scroll bars, so painted cells
        /// never show them.
        /// </summary>
        [
        DefaultValue(RichTextBoxScrollBars.None),
        FpDescription("RichTextCellType.ScrollBars")
        ]
        public RichTextBoxScrollBars ScrollBars
        {
            get
            {
                return this._scrollBars;
            }
            set
            {
                this._scrollBars = value;
                if (controlRichTextEditor != null)
                {
                    controlRichTextEditor.ScrollBars = this._scrollBars;
                }
            }
        }

        /// <summary>
        /// Gets or set the maximum length for text in the editor
        /// </summary>
        [
        DefaultValue(255),
        FpDescription("RichTextCellType.MaxLength")
        ]
        public int MaxLength
        {
            get
            {
                return this._maxLength;
            }
            // Negative values are ignored without error, leaving the previous limit in place. Zero
            // is accepted; Parse then skips truncation, while IsValid compares formatted length
            // with zero, so every value with non-empty text fails validation.
            set
            {
                if (value >= 0)
                {
                    this._maxLength = value;
                    if (controlRichTextEditor != null)
                    {
                        controlRichTextEditor.MaxLength = this._maxLength;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or set the arrow key flags. flags determine the behavior of the arrow keys when editing text
        /// </summary>
        [
        DefaultValue(FlagArrowKeys.None),
        FpDescription("EditBaseCellType.AllowArrowKeysMoveActiveCell"),
        Editor(typeof(FlagArrowKeysEditor),typeof(UITypeEditor))
        ]
        public FlagArrowKeys AllowArrowKeysMoveActiveCell
        {
            // The value is stored behind the IAllowArrowKeysMoveActiveCell interface view of this
            // object, and this property only forwards to it. It is persisted both in binary form
            // and in XML.
            get
            {
                return ((IAllowArrowKeysMoveActiveCell)this).AllowArrowKeysMoveActiveCell;
            }
            set
            {
                ((IAllowArrowKeysMoveActiveCell)this).AllowArrowKeysMoveActiveCell = value;
            }
        }

        /// <summary>
        /// Gets or set a value indicating whether multi-line text is allowed.
        /// Normally, the editing area of a RichTextCellType lets a user enter two lines of text.
        /// This property lets you choose to allow a user to enter text across multiple lines

        /// </summary>
        [
        DefaultValue(false),
        FpDescription("RichTextCellType.Multiline")
        ]
        public bool Multiline
        {
            get
            {
                return this.isMultiLine;
            }
            set
            {
                // Kept in isMultiLine and pushed to an active editor. SetRenderAttributes
                // recreates an editor's handle whenever this value differs from the editor's
                // current setting.
                this.isMultiLine = value;
                if (controlRichTextEditor != null)
                {
                    controlRichTextEditor.Multiline = value;
                }
            }
        }

        /// <summary>
        /// Gets or set a value indicating whether to autowrap the text.        
        /// </summary>
        [
        DefaultValue(false),
        FpDescription("EditBaseCellType.WordWrap")
        ]
        public bool WordWrap
        {
            get
            {
                return this.isWrap;
            }
            set
            {
                // Also decides overflow: CanOverflow returns false while wrapping is on.
                // MeasureText forces the measuring editor to multiline when wrapping, so text
                // wraps at the measured width.
                this.isWrap = value;
                if (controlRichTextEditor != null)
                {
                    controlRichTextEditor.WordWrap = this.isWrap;
                }
            }
        }
        
        /// <summary>
        /// The getter reads the subEditor field; the setter goes through the base property and then
        /// pushes the same value into an active editor. InitializeEditorControl also copies the
        /// field into each editor it prepares.
        /// </summary>
        [
        DefaultValue(null),
        FpDescription("RichTextCellType.SubEditor"),
        Browsable(false),
        ]
        public override ISubEditor SubEditor
        {
            get
            {
                return subEditor;
            }
            set
            {
                base.SubEditor = value;
                if (controlRichTextEditor != null)
                {
                    controlRichTextEditor.SubEditor = value;
                }
            }
        }


        /// <summary>
        /// If True, also instructs an edit cell type to render itself to look like it is read-only. 
        /// The default is false. If the value of this property is true, then the user cannot edit 
        /// the value of the cell.
        /// </summary>
        [
        DefaultValue(false),
        FpDescription("EditBaseCellType.ReadOnly")
        ]
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                // Besides setting the flag, an active editor gets its context menu disabled while
                // read-only and re-enabled otherwise. IReadOnlySupport.ReadOnly repeats the same
                // steps, so the two setters must be changed together.
                this.readOnly = value;
                if (controlRichTextEditor != null)
                {
                    controlRichTextEditor.ReadOnly = this.readOnly;
                    if (this.readOnly)
                    {
                        controlRichTextEditor.DisableContextMenu(true);
                    }
                    else
                    {
                        controlRichTextEditor.DisableContextMenu(false);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or set a value indicating whether the values of cell is static.        
        /// </summary>
        [
        DefaultValue(false),
        FpDescription("EditBaseCellType.Static")
        ]
        public bool Static
        {
            get
            {
                return @static;
            }
            set
            {
                // Stored only; it takes effect the next time GetEditorControl is called.
                @static = value;
            }
        }

        /// <summary>
        /// Interface view of Static; it reads and writes the same field.
        /// </summary>
        bool IStaticSupport.Static
        {
            get
            {
                return @static;
            }
            set
            {
                @static = value;
            }
        }

        /// <summary>
        /// Interface view of ReadOnly with the same editor side effects as the public setter.
        /// </summary>
        bool IReadOnlySupport.ReadOnly
        {
            get
            {
                return readOnly;
            }
            set
            {
                this.readOnly = value;
                if (controlRichTextEditor != null)
                {
                    controlRichTextEditor.ReadOnly = this.readOnly;
                    if (this.readOnly)
                    {
                        controlRichTextEditor.DisableContextMenu(true);
                    }
                    else
                    {
                        controlRichTextEditor.DisableContextMenu(false);
                    }
                }
            }
        }

        /// <summary>
        /// Determines the string that displays as the value of this cell. 
        /// This method is called by the Value property. It can also be 
        /// called directly by an application. 
        /// </summary>
        /// <param name="s">The string to be parsed.</param>
        /// <returns>The parsed string.</returns>
        public override object Parse(string s)
        {
            // Null or empty input parses to null. Strings longer than a positive MaxLength are
            // cut, so MaxLength 3 turns "abcdef" into "abc", and MaxLength 0 disables truncation.
            // RTF markup is not interpreted here, so the cut counts raw characters, markup
            // included.
            if (s == null || s.Length == 0)
            {
                return null;
            }

            if (MaxLength > 0 && s.Length > MaxLength)
            {
                s = s.Substring(0, MaxLength);
            }
            return s;
        }

        /// <summary>
        /// Changes the object value to a string.
        /// </summary>
        /// <param name="o">The object to change to a string.</param>
        /// <returns>The string value.</returns>
        public override string Format(object o)
        {
            
            string text = String.Empty;
            // A new editor, separate from both static editors, is configured with this cell's
            // settings for each call and disposed before returning.
            RichTextEditor richTextEditor = new RichTextEditor(false);
            SetRenderAttributes(richTextEditor, this.readOnly, this._scrollBars, this._maxLength, this.isMultiLine, this.isWrap, false);
            // Strings are loaded as RTF and their plain text is returned. If the assignment
            // throws, the input is treated as plain text and returned unchanged after the editor
            // is disposed.
            if (o is string)
            {
                try
                {
                    richTextEditor.Rtf = (string)o;
                }
                catch (Exception)
                {
                    if (richTextEditor != null)
                    {
                        richTextEditor.Dispose();
                    }
                    return (string)o;
                }
                text = richTextEditor.Text;
            }
            else if (o is CalcError)
            {
                // Calculation errors are formatted as the formula engine's error text.
                CalcError type = (CalcError)o;
                text = GrapeCity.CalcEngine.FormulaEngine.UnparseError(type);
            }
            else
            {
                // Other values use ToString, and null formats to null, so callers must accept a
                // null result.
                text = (o == null) ? null : o.ToString();
            }
            // The temporary editor is disposed on this normal path as well as on the RTF failure
            // path above.
            if (richTextEditor != null)
            {
                richTextEditor.Dispose();
            }
            return text;
        }

        /// <summary>
        /// Validates the specified object. It is used to verify the object as string value is a valid value
        /// based on the MaxLength property of RichTextCellType. 
        /// </summary>
        public override bool IsValid(object o)
        {
            // Null is always valid. Otherwise the formatted text, which is the plain text for RTF
            // input, is compared with the maximum length. With MaxLength 5, an RTF string whose
            // visible text is "abcdef" fails because only its six visible characters are counted.
            if (o != null && Format(o).Length > this._maxLength)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This Method is used to start editing by RichTextCellType. 
        /// </summary>        
        /// <param name="e">Input event arguments.</param>
        /// <param name="selectAll">whether selecting all characters or not.</param>
        /// <param name="autoClipboard">whether allowing the default clipboard functionality.</param>
        public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {
            // Without an active editor nothing happens. The clipboard flag is applied and Modified
            // is cleared, so only changes made from here on count as edits.
            if (controlRichTextEditor != null)
            {
                controlRichTextEditor.AllowClipboard = autoClipboard;
                controlRichTextEditor.Modified = false;
                // Text already longer than MaxLength is trimmed on entry. Example: MaxLength 5,
                // text "abcdefgh", selection start 7 and length 1. The saved start becomes 5 and
                // the length min(1, 0) = 0, characters 5 through 7 are deleted, the clamped
                // selection is restored, and Modified is set because the content changed.
                if (controlRichTextEditor.Text.Length > controlRichTextEditor.MaxLength)
                {
                    int selectionStart = Math.Min(controlRichTextEditor.SelectionStart, controlRichTextEditor.MaxLength);
                    int selectionLength = Math.Min(controlRichTextEditor.SelectionLength, controlRichTextEditor.MaxLength - selectionStart);
                    controlRichTextEditor.SelectionStart = controlRichTextEditor.MaxLength;
                    controlRichTextEditor.SelectionLength = controlRichTextEditor.Text.Length - controlRichTextEditor.MaxLength;
                    controlRichTextEditor.SelectedText = "";
                    controlRichTextEditor.SelectionStart = selectionStart;
                    controlRichTextEditor.SelectionLength = selectionLength;
                    controlRichTextEditor.Modified = true;
                }
                // The caret then moves to the end with no selection, replacing the selection the
                // trimming restored, and multi-line content scrolls so the caret is visible. When
                // selectAll is true, a full selection replaces this.
                controlRichTextEditor.SelectionLength = 0;
                controlRichTextEditor.SelectionStart = controlRichTextEditor.TextLength;
                if (controlRichTextEditor.Lines.Length > 1)
                {
                    controlRichTextEditor.ScrollToCaret();
                }
                if (selectAll)
                {
                    controlRichTextEditor.SelectAll();
                }                
            }
        }
        /// <summary>
        /// This Method is used to cancel editing by RichTextCellType. 
        /// </summary>  
        public override void CancelEditing()
        {
            if (controlRichTextEditor != null)
            {
                // Cancelling is refused in two cases: an InEditor sub-editor is showing with no
                // SubEditor object assigned, or a sub-editor of another type is showing. The
                // method then returns and the editor stays active. For an InEditor type with an
                // assigned SubEditor, the sub-editor is hidden first and cancelling proceeds.
                if (controlRichTextEditor.SubEditorType == SubEditorType.InEditor)
                {
                    if (controlRichTextEditor.SubEditor == null)
                    {
                        if (controlRichTextEditor.IsSubEditorShowing())
                        {
                            return;
                        }
                    }
                    else
                    {
                        controlRichTextEditor.ShowSubEditor(false);
                    }
                }
                else if (controlRichTextEditor.IsSubEditorShowing())
                {
                    return;
                }
            }            
            // After the event fires, the editor's font is cleared and the shared reference is
            // dropped, so later property setters no longer touch this control.
            FireEditingCanceled();
            if (controlRichTextEditor != null)
            {
                controlRichTextEditor.Font = null;
                controlRichTextEditor = null;
            }
        }
        /// <summary>
        /// This Method is used to stop editing by RichTextCellType. 
        /// </summary> 
        public override bool StopEditing()
        {
            if (controlRichTextEditor != null)
            {
                // Uses the same sub-editor gating as CancelEditing, but reports it through the
                // return value: false means editing continues.
                if (controlRichTextEditor.SubEditorType == SubEditorType.InEditor)
                {
                    if (controlRichTextEditor.SubEditor == null)
                    {
                        if (controlRichTextEditor.IsSubEditorShowing())
                        {
                            return false;
                        }
                    }
                    else
                    {
                        controlRichTextEditor.ShowSubEditor(false);
                    }
                }
                else if (controlRichTextEditor.IsSubEditorShowing())
                {
                    return false;
                }
            }
            // The stop event is raised before the shared reference is cleared, so a handler can
            // still read the value through GetEditorValue.
            FireEditingStopped();
            if (controlRichTextEditor != null)
            {
                controlRichTextEditor.Font = null;
                controlRichTextEditor = null;
            }
            this.doInitializeEditor = true;
            return true;
        }
		/// <summary>
		/// This property indicate whether cell value is formula value.
		/// Ex:- If cell value is started  with "=" then it is treated
		/// as a formula otherwise not.
		/// </summary>
        [Browsable(false)]
		public virtual bool IsFormulaValue
		{
			get
			{
				// True only when an active editor's text starts with '='. GetEditorValue relies on
				// this to return the typed text instead of the editor's Value for formulas.
				if (controlRichTextEditor != null)
				{
					if ((controlRichTextEditor.Text != null) && (controlRichTextEditor.Text.Length > 0) && (controlRichTextEditor.Text.ToCharArray()[0] == '='))
					{
						return true;
					}
					return false;
				}
				return false;
			}
		}

		/// <summary>
		/// Enter handler attached by InitializeEditorControl. When the editor's zoom differs from
		/// the zoom stored for this cell, the zoom is applied. A single-line editor is then moved
		/// right one pixel and narrowed by one, while a multi-line editor keeps its bounds.
		/// Example: a 100-pixel single-line editor at Left 10 ends at Left 11 with width 99, and
		/// its render dimensions follow.
		/// </summary>
		internal void ApplyZoom(object sender, EventArgs e)
        {
            if (sender is RichTextEditor && this.zoomFactor != ((RichTextEditor)sender).ZoomFactor)
            {
                ((RichTextEditor)sender).ZoomFactor = this.zoomFactor;
                int width = 1;
                if (((RichTextEditor)sender).Multiline)
                {
                    width = 0;
                }
                ((RichTextEditor)sender).Left  += width;
                ((RichTextEditor)sender).ClientSize = new Size(((RichTextEditor)sender).Width - width, ((RichTextEditor)sender).Height);
                ((RichTextEditor)sender).SetRenderDimensions(((RichTextEditor)sender).Width - width, ((RichTextEditor)sender).Height);
            }
        }

        /// <summary>
        /// Showing a single-line editor shifts it right and narrows it by one pixel, and hiding it
        /// reverses both changes, so show and hide cycles balance out. Multi-line editors use a
        /// shift of 0 and are left untouched.
        /// </summary>
        internal void OnEditorVisibleChanged(object sender, EventArgs e)
        {
            if (sender is RichTextEditor)
            {
                int width = 1;
                if (((RichTextEditor)sender).Multiline)
                {
                    width = 0;
                }
                
                if (((RichTextEditor)sender).Visible)
                {
                    ((RichTextEditor)sender).Left += width;
                    ((RichTextEditor)sender).ClientSize = new Size(((RichTextEditor)sender).Width - width, ((RichTextEditor)sender).Height);
                    ((RichTextEditor)sender).SetRenderDimensions(((RichTextEditor)sender).Width - width, ((RichTextEditor)sender).Height);
                }
                else
                {
                    ((RichTextEditor)sender).Left -= width;
                    ((RichTextEditor)sender).ClientSize = new Size(((RichTextEditor)sender).Width + width, ((RichTextEditor)sender).Height);
                    ((RichTextEditor)sender).SetRenderDimensions(((RichTextEditor)sender).Width + width, ((RichTextEditor)sender).Height);
                }
            }
        }
        /// <summary>
        /// Returns an editor suitable for this cell type.
        /// </summary>
        /// <param name="appearance">Cell's visual object that contains render elements for the instance of the cell type.</param>
        /// <param name="zoomFactor">Cell's zoom factor.</param>
        /// <returns>An editor.</returns>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            // A static cell gets no editor. Otherwise a new editor is created, stored in the
            // shared static field and configured by InitializeEditorControl. That method then
            // replaces the zoom stored here with the zoom divided by the appearance scale.
            if (this.@static)
            {
                return null;
            }
            this.zoomFactor = zoomFactor;
            controlRichTextEditor = new RichTextEditor(true);            
            this.InitializeEditorControl(controlRichTextEditor, appearance, zoomFactor);
            return controlRichTextEditor;
        }

        private void OnTextChanged(object sender, EventArgs e)
        {                        
            // Forwards every text change in the active editor as an editor-value-changed
            // notification; InitializeEditorControl subscribes this handler.
            FireEditorValueChanged(e);
        }

        /// <summary>
        /// Applies one cell's settings to any editor, shared or temporary, and clears its value; a
        /// null editor is ignored.
        /// </summary>
        private static void SetRenderAttributes(RichTextEditor editor, bool readOnly, RichTextBoxScrollBars scrollbars, int maxLength, bool isMultiLine, bool isWrap, bool isNeedResetMultiline)
        {
            if (editor != null)
            {
                editor.DisableContextMenu(readOnly);
                editor.BorderStyle = System.Windows.Forms.BorderStyle.None;
                editor.ScrollBars = scrollbars;
                editor.MaxLength = maxLength;

                // A change in multiline mode, or a caller's request, makes the window handle get
                // recreated after all settings are applied. PaintCell requests this when the
                // renderer flag differs from its value at the start of that call.
                if (editor.Multiline != isMultiLine)
                {
                    isNeedResetMultiline = true;
                }
                editor.Multiline = isMultiLine;
                editor.WordWrap = isWrap;
                editor.ReadOnly = readOnly;

                // Because the value is cleared here, callers must load content after this call, as
                // MeasureText and Format do.
                editor.Value = null;
                editor.ImeMode = ImeMode.NoControl;
                if (isNeedResetMultiline)
                {
                    editor.RecreateHandleInternal();
                }
            }
        }

        #region Filp Convert

        /// <summary>
        /// Get the converted value from the text box.
        /// </summary>
        public override object GetEditorValue()
        {
            // Returns null when there is no editor or it has been disposed. Text starting with '='
            // comes back as plain text, and anything else as the editor's Value.
            if (controlRichTextEditor != null && !controlRichTextEditor.IsDisposed)
            {
                if (IsFormulaValue)
                {
                    return controlRichTextEditor.Text;
                }
                return controlRichTextEditor.Value;
            }
            return null;
        }

        #endregion

		public override void ShowSubEditor()
		{
			// Opens the sub-editor of the active editor and does nothing when editing has not
			// started.
			if (controlRichTextEditor != null)
				controlRichTextEditor.ShowSubEditor(true);
		}

        /// <summary>
        /// Renders one cell by loading its value into the shared measuring editor and drawing that
        /// editor's content into the cell rectangle. Colors, fonts, padding, indent and alignment
        /// are first resolved from the appearance, lock and selection state. When the device check
        /// reports true, drawing goes to a cell-sized bitmap, and the finally block copies that
        /// bitmap to the original graphics at the cell's original location.
        /// </summary>
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // The device-capability result selects the bitmap path below. The handle is released
            // at once so the Graphics object can be drawn on again.
            IntPtr hdc = g.GetHdc();
            bool isPrinter = VisualStyle.GetDeviceCaps(hdc, 2) == 1;
            g.ReleaseHdc(hdc);
            Bitmap bufferBitmap = null;
            Graphics targetGraphics = null;
            Point cellLocation = r.Location;
            IPrePaintTextConditionalFormattingRule prePaintTextDecorator;
            bool wasRenderer;
            if (isPrinter)
            {
                // On the bitmap path r moves to the origin, and cellLocation keeps the original
                // corner for the final copy.
                bufferBitmap = new Bitmap(r.Width, r.Height);
                targetGraphics = g;
                g = Graphics.FromImage(bufferBitmap);
                Region clip = g.Clip;
                clip.Translate(-r.Width, -r.Height);
                g.SetClip(clip, CombineMode.Intersect);
                r.Location = new Point(0, 0);
            }
            prePaintTextDecorator = this.ExtraRendererSettings != null ? this.ExtraRendererSettings.PrePaintTextDecorator : null;
            wasRenderer = false;
            // wasRenderer records the measuring editor's renderer flag before this call; if the
            // flag changes below, SetRenderAttributes is told to recreate the handle.
            if (MeasureEditor != null)
            {
                wasRenderer = MeasureEditor.IsRenderer;
            }
            try
            {
                if (appearance != null)
                {
                    IntPtr paintHdc = g.GetHdc();
                    bool isPrinterGraphics = VisualStyle.GetDeviceCaps(paintHdc, 2) == 1;
                    g.ReleaseHdc(paintHdc);
                    // Render zoom is the cell zoom divided by a device scale. Example on a 144-DPI
                    // screen without the PDF override: 1 / (144 / 96) gives about 0.667. The PDF
                    // path sets dpiAware so its bitmap resolution scale is used, and printer
                    // graphics use the appearance's horizontal scale.
                    float renderZoom = zoomFactor / (this.dpiAware ? this.dpiScale : (isPrinterGraphics ? appearance.ScaleDimensionX : DPIUtils.CurrentDPI.Width / 96f));
                    Color backColor = appearance.BackColor;
                    Color foreColor = appearance.ForeColor;
                    // Lock colors override the normal ones and selection colors override both, but
                    // only where the appearance defines a non-empty color. Conditional formatting
                    // may then replace the fore color.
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
                    ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(appearance, this.ExtraRendererSettings, value, ref foreColor);
                    if (backColor != Color.Empty)
                    {
                        SolidBrush backBrush = new SolidBrush(backColor);
                        g.FillRectangle(backBrush, RectangleClamp.ClampRectangle(r));
                        backBrush.Dispose();
                    }
                    // On the bitmap path with no cell back color, the sheet's background image is
                    // drawn aligned to the sheet range and offset by the cell's original location.
                    // Sheets with child relations, or with no image, get a white fill instead.
                    if (isPrinter && backColor.IsEmpty)
                    {
                        ExtraRendererSettings settings = this.ExtraRendererSettings;
                        if (settings != null)
                        {
                            SheetView sheetView = settings.SheetView;
                            if (sheetView != null)
                            {
                                Point imageOffset = Point.Empty;
                                Rectangle rangeRect = Rectangle.Empty;
                                Rectangle rangeBounds = Rectangle.Empty;
                                CellPaintingContext context = settings.PaintingContext;
                                // Only the image offset from this call is used; it places the
                                // sheet image relative to the cell.
                                rangeBounds = SpreadView.ComputeRangeBounds(sheetView, context.rowCache, context.columnCache, zoomFactor, zoomFactor, context.RightToLeft, out rangeRect, out imageOffset, context.firstRowOffset, context.firstColumnOffset);
                                imageOffset.Offset(-cellLocation.X, -cellLocation.Y);
                                if (sheetView.BackgroundImage != null && sheetView.ChildRelationCount == 0)
                                {
                                    SpreadView.DrawImageLayout(g, sheetView.BackgroundImage, sheetView.BackgroundImageLayout, Color.Empty, r, r, imageOffset, context.RightToLeft, true);
                                }
                                else
                                {
                                    g.FillRectangle(Brushes.White, RectangleClamp.ClampRectangle(r));
                                }
                            }
                        }
                    }
                    // Padding shrinks the rectangle, and an empty result means no content fits, so
                    // painting stops after the background.
                    r = BaseCellType.ApplyCellPadding(appearance.CellPadding, r, zoomFactor);
                    if (r == Rectangle.Empty)
                    {
                        return;
                    }
                    if (BackgroundImage != null)
                    {
                        BackgroundImage.Paint(g, r);
                    }
                    // Null or empty values paint only the background fill and the background
                    // picture.
                    if (value == null || (value is string && ((string)value).Length == 0))
                    {
                        if (backColor == Color.Transparent)
                        {
                            backColor = Color.White;
                        }
                        if (BackgroundImage != null)
                        {
                            BackgroundImage.Paint(g, r.X, r.Y, r.Width, r.Height, appearance.IsGrayscale);
                        }
                        return;
                    }
                    // Text indent is ignored for centered text. Left-side alignments, or right
                    // alignment in right-to-left mode, move the left edge in by 1 plus the indent,
                    // and the other alignments only narrow the rectangle. Example: left aligned,
                    // indent 4 and width 100 give X + 5 and width 95.
                    int textIndent = appearance.HorizontalAlignment != CellHorizontalAlignment.Center ? appearance.TextIndent : 0;
                    if ((!appearance.RightToLeft && appearance.HorizontalAlignment != CellHorizontalAlignment.Right)
                        || (appearance.RightToLeft && appearance.HorizontalAlignment == CellHorizontalAlignment.Right))
                    {
                        r.X += 1 + textIndent;
                        r.Width -= 1 + textIndent;
                    }
                    else
                    {
                        r.Width -= 1 + textIndent;
                    }
                    // Nothing more is drawn when the indent consumes the whole width.
                    if (r.Width <= 0)
                    {
                        return;
                    }
                    RectangleF paintRect = r;
                    // Enhanced conditional formats may draw into the cell and hand back a smaller
                    // text area through paintRect.
                    this.PaintEnhancedConditionalFormat(g, r, appearance, value, isSelected, isLocked, zoomFactor, ref paintRect);
                    r = Rectangle.Round(paintRect);
                    MeasureEditor.Font = null;
                    // Renderer mode is switched on for the bitmap path, for pre-paint text
                    // decorators and for background pictures.
                    if (isPrinter || prePaintTextDecorator != null || BackgroundImage != null)
                    {
                        MeasureEditor.IsRenderer = true;
                    }
                    SetRenderAttributes(MeasureEditor, this.readOnly, this._scrollBars, this._maxLength, this.isMultiLine, this.isWrap, !(wasRenderer == MeasureEditor.IsRenderer));
                    if (appearance.RightToLeft)
                    {
                        MeasureEditor.RightToLeft = RightToLeft.Yes;
                    }
                    // Scroll bars are off for painting, whatever the ScrollBars property holds.
                    MeasureEditor.ScrollBars = RichTextBoxScrollBars.None;
                    // Font choice starts from the appearance font, and each later matching check
                    // replaces it: null font, lock font for locked cells, then selection font.
                    // Scaled or default fonts are created here and flagged so they can be
                    // disposed.
                    Font font = appearance.Font;
                    if (value == null && appearance.NullFont != null)
                    {
                        font = appearance.NullFont;
                    }
                    if (isLocked && appearance.LockFont != null)
                    {
                        font = appearance.LockFont;
                    }
                    if (appearance.ContainsSelection && appearance.SelectionFont != null)
                    {
                        font = appearance.SelectionFont;
                    }
                    bool isFontCreated = false;
                    if (appearance.ScaleDimensionX != 1f && font != null)
                    {
                        font = FontScaler.Scale(font, appearance.ScaleDimensionX);
                        isFontCreated = true;
                    }
                    if (font == null)
                    {
                        font = new Font("MS UI Gothic", 9f);
                        isFontCreated = true;
                    }
                    MeasureEditor.Font = font;
                    MeasureEditor.BackColor = backColor;
                    MeasureEditor.ForeColor = foreColor;
                    // renderWidth is the cell width in unzoomed editor units; for example 100
                    // pixels at render zoom 0.667 gives 150. The render height is the screen
                    // working-area height, also unzoomed, plus the appearance's default units.
                    int width = Math.Max(0, r.Width);
                    int renderWidth = (int)(width / renderZoom);
                    int screenHeight;
                    // RalraNoWorkbook appearances use the working area of the screen holding the
                    // spreadsheet control; others use the screen containing the cell rectangle.
                    RalraNoWorkbook workbook = appearance.workbook as RalraNoWorkbook;
                    if (workbook != null)
                    {
                        screenHeight = Screen.GetWorkingArea((Control)workbook.SpreadControl).Height;
                    }
                    else
                    {
                        screenHeight = Screen.FromRectangle(r).WorkingArea.Height;
                    }
                    screenHeight = (int)(screenHeight / renderZoom);
                    screenHeight += appearance.defaultUnits;
                    // MeasureText loads the value into MeasureEditor and, because drawing-size
                    // caching is requested, leaves the content and font in place. Everything below
                    // renders that loaded content, and the measured height drives vertical
                    // alignment.
                    Size measuredSize = MeasureText(g, new Size(width, r.Height), value, MeasureEditor.Font, zoomFactor, appearance.ScaleDimensionX, this.readOnly, this._scrollBars, this._maxLength, this.isMultiLine, this.isWrap, appearance.RightToLeft ? RightToLeft.Yes : RightToLeft.No, true, true);
                    // Wrapped text is laid out at the cell width. Unwrapped text uses its measured
                    // width, raised to the cell width unless the current paragraph alignment is
                    // right.
                    if (MeasureEditor.WordWrap)
                    {
                        MeasureEditor.SetRenderDimensions(renderWidth, screenHeight);
                    }
                    else
                    {
                        if (MeasureEditor.SelectionAlignment != HorizontalAlignment.Right)
                        {
                            measuredSize.Width = Math.Max(measuredSize.Width, renderWidth);
                        }
                        MeasureEditor.SetRenderDimensions(measuredSize.Width, screenHeight);
                    }
                    // The whole text is selected so the alignment set below applies to every
                    // paragraph. The previous selection is then restored, and negative saved
                    // values are skipped.
                    int selectionStart = MeasureEditor.SelectionStart;
                    int selectionLength = MeasureEditor.SelectionLength;
                    MeasureEditor.SelectionStart = 0;
                    MeasureEditor.SelectionLength = MeasureEditor.Text.Length;
                    int textHeight = measuredSize.Height;
                    int topOffset = 0;
                    // A vertical offset is computed only when the text is shorter than the cell.
                    // Example: cell height 40 and text height 20 give (40 - 20) / 2 - 1 = 9 when
                    // centered and 40 - 20 - 1 = 19 at the bottom; top alignment stays at 0.
                    if (textHeight < r.Height)
                    {
                        if (appearance.VerticalAlignment == CellVerticalAlignment.Center)
                        {
                            topOffset = (r.Height - textHeight) / 2 - 1;
                        }
                        else if (appearance.VerticalAlignment == CellVerticalAlignment.Bottom)
                        {
                            topOffset = r.Height - textHeight - 1;
                        }
                    }
                    // Right-to-left mirrors the mapping: left-style alignments, including NotSet,
                    // Distributed and Justify, become right paragraph alignment, right becomes
                    // left, and center stays center.
                    if (appearance.RightToLeft)
                    {
                        if (appearance.HorizontalAlignment == CellHorizontalAlignment.Left
                            || appearance.HorizontalAlignment == CellHorizontalAlignment.Distributed
                            || appearance.HorizontalAlignment == CellHorizontalAlignment.Justify
                            || appearance.HorizontalAlignment == CellHorizontalAlignment.NotSet)
                        {
                            MeasureEditor.SelectionAlignment = HorizontalAlignment.Right;
                        }
                        else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Center)
                        {
                            MeasureEditor.SelectionAlignment = HorizontalAlignment.Center;
                        }
                        else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Right)
                        {
                            MeasureEditor.SelectionAlignment = HorizontalAlignment.Left;
                        }
                    }
                    else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Left
                        || appearance.HorizontalAlignment == CellHorizontalAlignment.Distributed
                        || appearance.HorizontalAlignment == CellHorizontalAlignment.Justify
                        || appearance.HorizontalAlignment == CellHorizontalAlignment.NotSet)
                    {
                        MeasureEditor.SelectionAlignment = HorizontalAlignment.Left;
                    }
                    else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Center)
                    {
                        MeasureEditor.SelectionAlignment = HorizontalAlignment.Center;
                    }
                    else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Right)
                    {
                        MeasureEditor.SelectionAlignment = HorizontalAlignment.Right;
                    }
                    if (selectionStart >= 0)
                    {
                        MeasureEditor.SelectionStart = selectionStart;
                    }
                    if (selectionLength >= 0)
                    {
                        MeasureEditor.SelectionLength = selectionLength;
                    }
                    // Content that loaded as empty text paints only the background picture.
                    if (MeasureEditor.TextLength == 0)
                    {
                        if (backColor == Color.Transparent)
                        {
                            backColor = Color.White;
                        }
                        if (BackgroundImage != null)
                        {
                            BackgroundImage.Paint(g, r.X, r.Y, r.Width, r.Height, appearance.IsGrayscale);
                        }
                        return;
                    }
                    // Locked cells with a lock fore color, and all selected cells, recolor every
                    // character with the resolved fore color, overriding the colors stored in the
                    // RTF.
                    if (isLocked)
                    {
                        if (!appearance.LockForeColor.IsEmpty)
                        {
                            MeasureEditor.SelectAll();
                            MeasureEditor.SelectionColor = foreColor;
                        }
                    }
                    if (isSelected)
                    {
                        MeasureEditor.SelectAll();
                        MeasureEditor.SelectionColor = foreColor;
                    }
                    // The editor zoom is set to the render zoom, and the scaled content bounds
                    // decide the source and destination rectangles. Empty bounds draw nothing.
                    MeasureEditor.ZoomFactor = renderZoom;
                    Rectangle scaledBounds = Rectangle.Empty;
                    scaledBounds = MeasureEditor.GetScaledBounds(renderZoom);
                    if (!scaledBounds.IsEmpty)
                    {
                        ImageAttributes imageAttributes = new ImageAttributes();
                        GraphicsState state;
                        Rectangle destRect;
                        Rectangle srcRect;
                        // The back color becomes a color key, so pixels of that color stay
                        // transparent when the content is drawn and the background or picture
                        // painted earlier shows through.
                        if (backColor != Color.Empty)
                        {
                            imageAttributes.SetColorKey(backColor, backColor, ColorAdjustType.Default);
                        }
                        // Clipping to the cell and restoring the saved state afterwards keep the
                        // text inside this cell.
                        state = g.Save();
                        g.IntersectClip(r);
                        if (BackgroundImage != null)
                        {
                            BackgroundImage.Paint(g, r.X, r.Y, r.Width, r.Height, appearance.IsGrayscale);
                        }
                        destRect = Rectangle.Empty;
                        srcRect = Rectangle.Empty;
                        // Centered content is offset by half the spare width: cell width 100 with
                        // content 60 gives X + 20 and width 100, while content 140 gives X - 20
                        // and width 140. Right alignment places the content's own size flush with
                        // the right edge, and other cases copy a cell-sized area from the origin.
                        // Right-to-left moves the left-style alignments to the right edge.
                        if (appearance.RightToLeft)
                        {
                            if (appearance.HorizontalAlignment == CellHorizontalAlignment.Center)
                            {
                                int centerWidth = r.Width - scaledBounds.Width >= 0 ? r.Width : scaledBounds.Width;
                                destRect = new Rectangle(r.Location.X + (r.Width - scaledBounds.Width) / 2, r.Location.Y + topOffset, centerWidth, r.Height);
                                srcRect = new Rectangle(0, 0, centerWidth, r.Height);
                            }
                            else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Left
                                || appearance.HorizontalAlignment == CellHorizontalAlignment.NotSet
                                || appearance.HorizontalAlignment == CellHorizontalAlignment.Distributed
                                || appearance.HorizontalAlignment == CellHorizontalAlignment.Justify)
                            {
                                destRect = new Rectangle(r.Location.X + (r.Width - scaledBounds.Width), r.Location.Y + topOffset, scaledBounds.Width, scaledBounds.Height);
                                srcRect = new Rectangle(0, 0, scaledBounds.Width, scaledBounds.Height);
                            }
                            else
                            {
                                destRect = new Rectangle(r.Location.X, r.Location.Y + topOffset, r.Width, r.Height);
                                srcRect = new Rectangle(0, 0, r.Width, r.Height);
                            }
                        }
                        else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Center)
                        {
                            int centerWidth = r.Width - scaledBounds.Width >= 0 ? r.Width : scaledBounds.Width;
                            destRect = new Rectangle(r.Location.X + (r.Width - scaledBounds.Width) / 2, r.Location.Y + topOffset, centerWidth, r.Height);
                            srcRect = new Rectangle(0, 0, centerWidth, r.Height);
                        }
                        else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Right)
                        {
                            destRect = new Rectangle(r.Location.X + (r.Width - scaledBounds.Width), r.Location.Y + topOffset, scaledBounds.Width, scaledBounds.Height);
                            srcRect = new Rectangle(0, 0, scaledBounds.Width, scaledBounds.Height);
                        }
                        else
                        {
                            destRect = new Rectangle(r.Location.X, r.Location.Y + topOffset, r.Width, r.Height);
                            srcRect = new Rectangle(0, 0, r.Width, r.Height);
                        }
                        if (destRect != Rectangle.Empty && srcRect != Rectangle.Empty)
                        {
                            MeasureEditor.RenderToGraphics(g, destRect, srcRect, renderZoom, imageAttributes, isPrinter, bufferBitmap, appearance.IsGrayscale);
                        }
                        // A font created above is disposed once the content has been drawn.
                        if (isFontCreated)
                        {
                            font.Dispose();
                        }
                        g.Restore(state);
                        imageAttributes.Dispose();
                    }
                }
            }
            finally
            {
                // On the bitmap path the temporary Graphics is disposed before the bitmap is
                // copied to the original target at the cell's original location.
                if (isPrinter)
                {
                    g.Dispose();
                    targetGraphics.DrawImage(bufferBitmap, new Rectangle(cellLocation, bufferBitmap.Size), new Rectangle(0, 0, bufferBitmap.Width, bufferBitmap.Height), GraphicsUnit.Pixel);
                    bufferBitmap.Dispose();
                }
                // The shared editor's content is cleared after every paint, including early
                // returns, so the next measure or paint starts from empty.
                MeasureEditor.Rtf = null;
            }
        }

        /// <summary>
        /// PDF output renders the cell once into a white bitmap through the screen PaintCell, draws
        /// that bitmap and keeps it in appearance.CellImage. Later calls with the same appearance
        /// draw the stored image directly. The bitmap passes to the appearance and is not disposed
        /// here.
        /// </summary>
        public override void PaintCell(PdfGraphics g, System.Drawing.RectangleF r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            Rectangle rectangle = new Rectangle((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);
            if (appearance.CellImage != null)
            {
                g.DrawImage(appearance.CellImage, rectangle);
                return;
            }
            Bitmap bitmap = new Bitmap((int)r.Width, (int)r.Height);
            // Scale of the bitmap's starting resolution relative to 96 DPI, for example 1.5 when
            // it starts at 144. The bitmap is then set to 96 DPI.
            float hResScale = bitmap.HorizontalResolution / 96f;
            bitmap.SetResolution(96f, 96f);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.FillRectangle(Brushes.White, 0, 0, (int)r.Width, (int)r.Height);
                // The smoothing type defaults to 1 when the system query throws. Type 2 turns on
                // anti-aliasing and the ClearTypeGridFit hint, and GDI text rendering then
                // replaces the hint with AntiAliasGridFit.
                int fontSmoothingType = 1;
                try
                {
                    fontSmoothingType = SystemInformation.FontSmoothingType;
                }
                catch
                { }
                if (fontSmoothingType == 2)
                {
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                }
                if (FarPoint.Win.Text.TextHelper.UseGDITextRendering)
                    graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

                // dpiAware and dpiScale are set only around the nested call, so its render zoom
                // divides by the bitmap scale, and both are reset right after it.
                this.dpiAware = true;  //to forbid the second transform
                this.dpiScale = hResScale;
                PaintCell(graphics, new Rectangle(0, 0, (int)r.Width, (int)r.Height), appearance, value, isSelected, isLocked, zoomFactor);
                this.dpiAware = false;  
                this.dpiScale = 1f;
                g.DrawImage(bitmap, rectangle);
                appearance.CellImage = bitmap;
            }
        }

        /// <summary>
        /// Sets the text being edited to the specified value. 
        /// </summary>
        /// <param name="value">The string to set the text being edited to.</param>
        public override void SetEditorValue(object value)
        {
            if (controlRichTextEditor != null)
            {
                // The value is replaced only when it is a different object, by reference
                // comparison. The alignment at position 0 is read before the change and applied to
                // all of the new text, then the previous selection is restored. Loading a value
                // therefore keeps the paragraph alignment that InitializeEditorControl set.
                if (controlRichTextEditor.Value != value)
                {
                    int selectionStart = controlRichTextEditor.SelectionStart;
                    int selectionLength = controlRichTextEditor.SelectionLength;
                    controlRichTextEditor.SelectionStart = 0;
                    controlRichTextEditor.SelectionLength = 0;
                    HorizontalAlignment localAlign = controlRichTextEditor.SelectionAlignment;
                    controlRichTextEditor.Value = value;
                    controlRichTextEditor.SelectionLength = controlRichTextEditor.Text.Length;
                    controlRichTextEditor.SelectionAlignment = localAlign;
                    if (selectionStart >= 0)
                    {
                        controlRichTextEditor.SelectionStart = selectionStart;
                    }

                    if (selectionLength >= 0)
                    {
                        controlRichTextEditor.SelectionLength = selectionLength;
                    }
                }

                // A null value marks the editor modified. The editor zoom is then synced with the
                // zoom stored by GetEditorControl or InitializeEditorControl.
                if (value == null)
                    controlRichTextEditor.Modified = true;

                if (controlRichTextEditor.ZoomFactor != zoomFactor)
                    controlRichTextEditor.ZoomFactor = zoomFactor;
            }
        }

        /// <summary>
        /// Overridable measuring hook that uses zoom and scale 1, the default font, since none is
        /// passed, and the measuring editor's current right-to-left setting.
        /// </summary>
        protected virtual Size MeasureString(Graphics g, Size defaultSize, object value)
        {
            return MeasureText(g, defaultSize, value, null, 1.0f, 1.0f, readOnly, this._scrollBars, this._maxLength, this.isMultiLine, this.isWrap, MeasureEditor.RightToLeft, false, false);
        }

        /// <summary>
        /// Measures a value with the shared measuring editor in unzoomed units and converts the
        /// result back to the caller's zoom. The size in editor units is the larger of the editor's
        /// preferred size and the last contents-resized rectangle, both taken while the value is
        /// loaded. Unless isAbsDrawingSizeCaching is set, content and font are cleared afterwards;
        /// PaintCell sets it to keep the content for rendering.
        /// </summary>
        internal static Size MeasureText(Graphics g, Size defaultSize, object value, Font font, float zoomFactor, float scaleFactor, bool readOnly, RichTextBoxScrollBars scrollBars, int maxLength, bool isMultiLine, bool isWrap, RightToLeft rightToLeft, bool isAbsDrawingSizeCaching = false, bool isKeepRtfFormat = false)
        {
            // Null measures as zero size; an empty string or empty RTF text also returns zero
            // further down.
            if (value == null)
            {
                return new Size(0, 0);
            }            

            IntPtr hdc = g.GetHdc();
            bool isPrinting = VisualStyle.GetDeviceCaps(hdc, 2) == 1;
            g.ReleaseHdc(hdc);

            // The effective zoom folds in device and screen scale. Example: screen output at 144
            // DPI with zoom 1 and scale 1 gives 96 / 144, about 0.667, so a requested width of 200
            // becomes 300 editor units.
            float dpiScale = isPrinting ? g.DpiX : 96f;
            zoomFactor = zoomFactor * dpiScale / (DPIUtils.CurrentDPI.Width * scaleFactor);

            // The requested size is divided by the zoom and clamped to int.MaxValue when the
            // quotient would not fit. The first test catches large values under a zoom below 1
            // before dividing. The original size is kept to return exact values later.
            Size defaultSizeForReserve = defaultSize;
            if (zoomFactor < 1f && defaultSize.Width > int.MaxValue * zoomFactor)
            {
                defaultSize.Width = int.MaxValue;
            }
            else
            {
                double scaledWidth = defaultSize.Width / zoomFactor;
                if (scaledWidth > 2147483646d)
                {
                    defaultSize.Width = int.MaxValue;
                }
                else
                {
                    defaultSize.Width = (int)Math.Round(scaledWidth, MidpointRounding.AwayFromZero);
                }
            }

            if (zoomFactor < 1f && defaultSize.Height > int.MaxValue * zoomFactor)
            {
                defaultSize.Height = int.MaxValue;
            }
            else
            {
                double scaledHeight = defaultSize.Height / zoomFactor;
                if (scaledHeight > 2147483646d)
                {
                    defaultSize.Height = int.MaxValue;
                }
                else
                {
                    defaultSize.Height = (int)Math.Round(scaledHeight, MidpointRounding.AwayFromZero);
                }
            }

            RichTextEditor editor = RichTextCellType.MeasureEditor;
            
            // Settings are applied to the shared editor, which also clears its content. A null
            // font is replaced by a new default 9-point font, and a positive requested size
            // becomes the client size.
            RichTextCellType.SetRenderAttributes(editor, readOnly, scrollBars, maxLength, isMultiLine, isWrap, false);

            editor.RightToLeft = rightToLeft;
            if (font == null)
            {
                font = new Font("MS UI Gothic", 9f);
            }
            editor.Font = font;
            if (defaultSize.Width > 0 && defaultSize.Height > 0)
            {
                editor.ClientSize = defaultSize;
            }
            // Wrapping forces multiline so text wraps at the client width set above.
            if (isWrap)
            {
                editor.Multiline = true;
            }
            // The contents-resized handler records the content rectangle into the editor's
            // lastSize, and it is detached on both return paths.
            editor.ContentsResized += ContentsResized;
            
            // Non-string values are measured as plain text. Strings are tried as RTF unless the
            // cache already marks them as not RTF, while isKeepRtfFormat always tries RTF and
            // bypasses the cache. After a cache miss the string is tried, and the outcome is
            // stored as its plain text and whether loading succeeded.
            string strRtf = value as string;
            bool isValueRich = false;
            bool tryRtf = true;
            bool isNeedCache = false;
            if (strRtf == null)
            {
                strRtf = value is CalcError ? FormulaEngine.UnparseError((CalcError)value) : value.ToString();
                tryRtf = false;
            }
            else if (isKeepRtfFormat)
            {
                tryRtf = true;
            }
            else
            {
                KeyValuePair<string, bool>? cache = RtfCache.GetOrParse(strRtf, false);
                if (!cache.HasValue)
                {                    
                    tryRtf = true;
                    isNeedCache = true;
                }
                else
                {
                    tryRtf = cache.Value.Value;
                }
            }

            // ReadOnly is lifted while content is assigned and restored afterwards.
            bool orginalReadOnly = editor.ReadOnly;
            if (tryRtf)
            {
                try
                {
                    if (orginalReadOnly)
                    {
                        editor.ReadOnly = false;
                    }
                    editor.Rtf = strRtf;
                    editor.ReadOnly = orginalReadOnly;
                    isValueRich = true;
                    if (isNeedCache)
                    {
                        RtfCache.AddToCache(strRtf, editor.Text, true);
                    }
                }
                catch (Exception)
                {
                    // A string that fails to load as RTF is cached as non-rich with itself as its
                    // text, then measured as plain text below.
                    editor.Rtf = null;
                    if (isNeedCache)
                    {
                        RtfCache.AddToCache(strRtf, strRtf, false);
                    }
                }
            }
            else
            {
                editor.Rtf = null;
            }

            if (!isValueRich)
            {
                if (orginalReadOnly)
                {
                    editor.ReadOnly = false;
                }
                editor.Text = strRtf;
                editor.ReadOnly = orginalReadOnly;
            }

            // Empty content measures as zero size.
            if (isValueRich && editor.TextLength == 0
			|| !isValueRich && string.IsNullOrEmpty(strRtf))
            {
                editor.ContentsResized -= ContentsResized;
                return new Size(0, 0);
            }
            else if (!isValueRich)
            {
                editor.Text = strRtf;
            }

            // The preferred size is taken for the scaled request while the contents-resized
            // rectangle is still recorded.
            Size sizePreferred = editor.GetPreferredSize(defaultSize);
            Size defaultReturn = editor.lastSize;
            editor.ContentsResized -= ContentsResized;
            // Without drawing-size caching the shared editor is emptied and its font released.
            if (!isAbsDrawingSizeCaching)
            {
                editor.Rtf = null;
                editor.Font = null;
            }
            // Each dimension keeps the larger of the preferred size and the last contents
            // rectangle.
            if (sizePreferred.Width > defaultReturn.Width)
            {
                defaultReturn.Width = sizePreferred.Width;
            }
            if (sizePreferred.Height > defaultReturn.Height)
            {
                defaultReturn.Height = sizePreferred.Height;
            }

            // A dimension equal to the scaled request returns the caller's original value exactly,
            // and others are multiplied by the zoom. Example: zoom 0.667 and request width 200,
            // scaled to 300; a result of 300 returns 200, and a result of 150 returns 100.
            if (zoomFactor != 1f)
            {
                defaultReturn = new Size(defaultReturn.Width == defaultSize.Width ? defaultSizeForReserve.Width : (int)Math.Round((double)(defaultReturn.Width * zoomFactor), MidpointRounding.AwayFromZero),
                                         defaultReturn.Height == defaultSize.Height ? defaultSizeForReserve.Height : (int)Math.Round((double)(defaultReturn.Height * zoomFactor), MidpointRounding.AwayFromZero));
            }

            return defaultReturn;
        }

        /// <summary>
        /// Attached and detached inside MeasureText, so it records sizes only while a value is
        /// being measured.
        /// </summary>
        private static void ContentsResized(object sender, ContentsResizedEventArgs e)
        {
            RichTextEditor editor = (RichTextEditor)sender;
            editor.lastSize = e.NewRectangle.Size;
        }

        public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            // Measures the cell's value without a live editor, using the appearance font.
            return MeasurePreferredSize(g, size, appearance, value, zoomFactor, null);
        }

        /// <summary>
        /// Removes padding, indent and a one-pixel margin from the available size, measures with
        /// MeasureText, then adds them back; SizeDirection Both leaves the height unbounded. The
        /// font comes from the given editor, else the appearance, scaled when its scale is not 1,
        /// else a new default that is disposed after measuring. Example: width 100, indent 4, left
        /// aligned gives a measured width of 95, and a 60-wide result becomes 65 before padding.
        /// </summary>
        internal Size MeasurePreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor, RichTextEditor editor)
        {
            int indent = 0;
            if (appearance != null)
            {
                size = BaseCellType.ApplyCellPaddingCore(appearance.CellPadding, new Rectangle(Point.Empty, size), zoomFactor, false).Size;
                if (appearance.SizeDirection == Win.Text.PreferredSizeDirection.Both)
                {
                    size.Height = int.MaxValue;
                }

                indent = appearance.TextIndent > 0 ? appearance.TextIndent : 0;
                if (appearance.HorizontalAlignment == CellHorizontalAlignment.Center)
                { //for rich text, center align will not consume text indent
                    indent = 0;
                }
            }
            // The extra 1 matches the one-pixel left inset PaintCell applies before drawing text.
            size.Width = Math.Max(0, size.Width - indent - 1);
            if (value != null)
            {
                Font font = null;
                bool isFontDisposable = false;
                if (editor != null)
                {
                    font = editor.Font;
                }
                else if (appearance != null)
                {
                    font = appearance.Font;
                    if (((appearance.ScaleDimensionX != 1f)
                                && (font != null)))
                    {
                        font = FontScaler.Scale(font,appearance.ScaleDimensionX);
                        isFontDisposable = true;
                    }
                }
                if (font == null)
                {
                    font = new Font("MS UI Gothic", 9f);
                    isFontDisposable = true;
                }
                Size eleSize = RichTextCellType.MeasureText(g, size, value, font, zoomFactor, appearance == null ? 1f : appearance.ScaleDimensionX, readOnly, this._scrollBars, this._maxLength, this.isMultiLine, this.isWrap, appearance != null && appearance.RightToLeft ? RightToLeft.Yes : RightToLeft.No, false, false);
                if (isFontDisposable)
                {
                    font.Dispose();
                }
                size = new Size(eleSize.Width, eleSize.Height);
            }
            else
            {
                size = new Size(0, 0);
            }

            // Indent and margin are added back only when something was measured, so empty values
            // stay zero wide before padding.
            if (size.Width > 0)
            {
                size.Width += indent + 1;
            }
            if (appearance != null)
            {
                size = BaseCellType.AddCellPaddingToSize(size, appearance.CellPadding, zoomFactor);
            }
            return size;
        }

        public override Size GetPreferredSize(Control editor)
        {
            // A multi-line editor keeps its current size. A single-line editor measures its own
            // RTF at zoom 1 with its own font and no appearance, so no padding or indent is
            // applied.
            if (editor != null && ((RichTextEditor)(editor)).Multiline)
            {
                return editor.Size;
            }

            Graphics g = ((RichTextEditor)(editor)).CreateGraphics();
            Size size = MeasurePreferredSize(g, editor.Size, null, ((RichTextEditor)(editor)).Rtf, 1, editor as RichTextEditor);
            g.Dispose();
            return size;
        }

        public override Cursor GetReservedCursor(object o)
        {
            return base.GetReservedCursor(o);
        }

        public override bool CanOverflow()
        {
            // Text may spill into neighboring cells only when word wrap is off.
            return !isWrap;
        }

        /// <summary>
        /// Writes the settings as child elements using invariant culture. The background image
        /// element is written only when a picture is set, and element names must match those
        /// Deserialize recognizes.
        /// </summary>
        public virtual bool Serialize(XmlTextWriter w)
        {
            w.WriteElementString("MaxLength", _maxLength.ToString(CultureInfo.InvariantCulture));

            Serializer.SerializeEnum(this.AllowArrowKeysMoveActiveCell, "AllowArrowKeysMoveActiveCell", w);

            w.WriteElementString("Multiline", isMultiLine.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("WordWrap", isWrap.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("ReadOnly", readOnly.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("Static", @static.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(_scrollBars, "ScrollBars", w);
            if (this.picture != null)
            {
                Serializer.SerializeObject(this.picture, "BackgroundImage", w);
            }
            return true;
        }

        /// <summary>
        /// Reads child elements with one flag per setting. An element start sets its flag, text
        /// content is applied through the public property setters, and the matching end element
        /// clears the flag. Because setters are used, a negative MaxLength is ignored and an active
        /// editor is updated. An empty element returns at once, and unknown elements are skipped.
        /// </summary>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            bool readNext = true;
            bool maxLength = false, isMultiLine = false, isWrap = false, isReadOnly = false, isStatic = false, scrollBars = false, flags = false;
            if (r.IsEmptyElement)
            {
                return true;
            }

            // When readNext is false, the background-image deserializer has already positioned the
            // reader, so the current node is handled without reading again. The loop ends when
            // Read returns false.
            while (!readNext || r.Read())
            {
                readNext = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("BackgroundImage"))
                        {
                            this.picture = (Picture)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Picture));
                            readNext = false;
                        }
                        else if (r.Name.Equals("MaxLength"))
                        {
                            maxLength = true;
                        }
                        else if (r.Name.Equals("Multiline"))
                        {
                            isMultiLine = true;
                        }
                        else if (r.Name.Equals("WordWrap"))
                        {
                            isWrap = true;
                        }
                        else if (r.Name.Equals("ReadOnly"))
                        {
                            isReadOnly = true;
                        }
                        else if (r.Name.Equals("Static"))
                        {
                            isStatic = true;
                        }
                        else if (r.Name.Equals("ScrollBars"))
                        {
                            scrollBars = true;
                        }
                        else if (r.Name.Equals("AllowArrowKeysMoveActiveCell"))
                        {
                            flags = true;
                        }
                        break;
                    case XmlNodeType.Text:
                        // Only the first set flag in this chain is applied. The arrow-key flag is
                        // tested separately, so its value is applied even if another flag is also
                        // set.
                        if (maxLength)
                        {
                            this.MaxLength = XmlConvert.ToInt32(r.Value);
                        }
                        else if (isMultiLine)
                        {
                            this.Multiline = XmlConvert.ToBoolean((r.Value.ToLower(CultureInfo.InvariantCulture)));
                        }
                        else if (isWrap)
                        {
                            this.WordWrap = XmlConvert.ToBoolean((r.Value.ToLower(CultureInfo.InvariantCulture)));
                        }
                        else if (isReadOnly)
                        {
                            this.ReadOnly = XmlConvert.ToBoolean((r.Value.ToLower(CultureInfo.InvariantCulture)));
                        }
                        else if (isStatic)
                        {
                            this.Static = XmlConvert.ToBoolean((r.Value.ToLower(CultureInfo.InvariantCulture)));
                        }
                        else if (scrollBars)
                        {
                            this.ScrollBars = (RichTextBoxScrollBars)Serializer.DeserializeEnumValue(r.Value, typeof(RichTextBoxScrollBars));
                        }
                        if (flags)
                        {
                            this.AllowArrowKeysMoveActiveCell = (FlagArrowKeys)Serializer.DeserializeEnumValue(r.Value, typeof(FlagArrowKeys));
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (maxLength && r.Name.Equals("MaxLength"))
                        {
                            maxLength = false;
                        }
                        else if (isMultiLine && r.Name.Equals("Multiline"))
                        {
                            isMultiLine = false;
                        }
                        else if (isWrap && r.Name.Equals("WordWrap"))
                        {
                            isWrap = false;
                        }
                        else if (isReadOnly && r.Name.Equals("ReadOnly"))
                        {
                            isReadOnly = false;
                        }
                        else if (isStatic && r.Name.Equals("Static"))
                        {
                            isStatic = false;
                        }
                        else if (scrollBars && r.Name.Equals("ScrollBars"))
                        {
                            scrollBars = false;
                        }
                        else if (flags && r.Name.Equals("AllowArrowKeysMoveActiveCell"))
                        {
                            if (r.Name.Equals("AllowArrowKeysMoveActiveCell"))
                            {
                                flags = false;
                            }
                        }
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// This method initializes the specified control.
        /// RichTextCellType uses the specified control as a RichTextCellType editor.
        /// </summary>
        /// <param name="control">Control to be initialized as RichTextCellType editor.</param>
        /// <param name="appearance">Cell's visual object that contains render elements for the instance of the cell type.</param>
        /// <param name="zoomFactor">Cell's zoom factor.</param>
        public virtual void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            // Prepares a new or reused editor for one cell and makes it the shared active editor,
            // ignoring controls that are not RichTextEditor. appearance must not be null, and it
            // is modified: a transparent back color becomes white and a missing font becomes a new
            // default.
            RichTextEditor editor = control as RichTextEditor;
            if (editor == null)
            {
                return;
            }            
            // The editor zoom excludes the appearance scale; for example, zoom 2 with scale 2
            // gives 1.
            this.zoomFactor = zoomFactor / appearance.ScaleDimensionX;

            // The Enter handler is removed before the handlers are cleared and then added back.
            // TextChanged is removed before it is added, so a reused editor never carries this
            // instance's TextChanged handler twice.
            editor.Enter -= new EventHandler(this.ApplyZoom);
            editor.ClearEventHandlers();
            // Scroll bars are first forced off, then SetRenderAttributes applies the ScrollBars
            // property and also clears the editor's value.
            editor.ScrollBars = RichTextBoxScrollBars.None;
            editor.Enter += new EventHandler(this.ApplyZoom);
            editor.VisibleChanged += new EventHandler(this.OnEditorVisibleChanged);
            if (appearance.BackColor == Color.Transparent)
            {
                appearance.BackColor = Color.White;
            }
            appearance.ResetFonts();
            RichTextCellType.SetRenderAttributes(editor, this.readOnly, this._scrollBars, this._maxLength, this.isMultiLine, this.isWrap, false);
            editor.AutoSize = false;
            editor.ZoomFactor = this.zoomFactor;
            editor.BackColor = appearance.BackColor;
            editor.Rtf = null;
            editor.SetRenderDimensions(-1, -1);
            editor.ForeColor = appearance.ForeColor;
            editor.SubEditor = subEditor;

            if (appearance.Font == null)
            {
                appearance.Font = new Font("MS UI Gothic", 9f);
            }
            editor.Font = null;
            editor.Font = appearance.Font;


            // Alignment applies to the selection, so the selection is collapsed at 0 while
            // alignment is set and restored afterwards. Right-to-left appearances set only the
            // reading direction and leave paragraph alignment unchanged.
            int start = editor.SelectionStart;
            int len = editor.SelectionLength;
            editor.SelectionStart = 0;
            editor.SelectionLength = 0;
            if (appearance.RightToLeft)
            {
                editor.RightToLeft = RightToLeft.Yes;
            }
            else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Left || appearance.HorizontalAlignment == CellHorizontalAlignment.NotSet)
            {
                editor.SelectionAlignment = HorizontalAlignment.Left;
            }
            else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Center)
            {
                editor.SelectionAlignment = HorizontalAlignment.Center;
            }
            else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Right)
            {
                editor.SelectionAlignment = HorizontalAlignment.Right;
            }
            if (start >= 0)
            {
                editor.SelectionStart = start;
            }
            if (len >= 0)
            {
                editor.SelectionLength = len;
            }
            // From here on, property setters, caret queries and GetEditorValue act on this editor.
            controlRichTextEditor = editor;
            editor.TextChanged -= new EventHandler(this.OnTextChanged);
            editor.TextChanged += new EventHandler(this.OnTextChanged);

        }

        /// <summary>
        /// Determines whether the given control can be reused by the current class instance.
        /// </summary>
        /// <param name="control">The control being queried for.</param>
        /// <returns>Value indicating whether the control can be reused or not.</returns>
        public bool IsReusable(Control control)
        {
            // Any RichTextEditor can be reused, because InitializeEditorControl reconfigures
            // whichever one it receives.
            return control is RichTextEditor;
        }

        /// <summary>
        /// Gets an editor control.
        /// </summary>
        /// <param name="parent">The parent for the desired control.</param>
        /// <param name="appearance">Cell's visual object that contains render elements for the instance of the cell type.</param>
        /// <param name="zoomFactor">Cell's zoom factor.</param>
        /// <returns>Editor control.</returns>
        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            // Delegates to the base class's reuse helper, passing this cell type.
            return BaseCellType.GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }

        /// <summary>
        /// Active editor shared by all instances of this type. It is set when an editor is created
        /// or initialized and cleared when editing stops or is cancelled.
        /// </summary>
        private static RichTextEditor controlRichTextEditor;
        /// <summary>
        /// Hidden editor shared by all instances for measuring and rendering. The static
        /// constructor creates it, and RtfCache creates it again if it is null.
        /// </summary>
        internal static RichTextEditor MeasureEditor;
        bool isMultiLine = false;
        bool isWrap = false;
        private bool readOnly;
        private RichTextBoxScrollBars _scrollBars = RichTextBoxScrollBars.None;
        /// <summary>
        /// Default limit of 255 characters, matching the DefaultValue attribute on MaxLength.
        /// </summary>
        private int _maxLength = 255;
        private bool doInitializeEditor = true;

        private Size drawingSize = new Size(0, 0);
        /// <summary>
        /// Zoom stored by GetEditorControl and InitializeEditorControl; ApplyZoom and
        /// SetEditorValue use it to sync the active editor.
        /// </summary>
        private float zoomFactor = 1F;

        /// <summary>
        /// Divisor for the render zoom while dpiAware is set, and 1 otherwise.
        /// </summary>
        private float dpiScale = 1F;

        /// <summary>
        /// Static cache that records, per string, whether it loads as RTF and what plain text it
        /// yields, so MeasureText can skip loading strings already known not to be RTF. A
        /// dictionary holds the entries. A list of up to RTF_KEEP_COUNT recent keys, filled first
        /// and then overwritten as a ring, decides which entries survive when the dictionary is
        /// pruned.
        /// </summary>
        internal static class RtfCache
        {
            /// <summary>
            /// The dictionary is pruned when it holds more than 65536 entries at the time of an
            /// add; the keys in the 16384-slot recent list survive.
            /// </summary>
            const int RTF_CACHE_LIMIT = 65536;
            const int RTF_KEEP_COUNT = 16384;

            static Dictionary<string, KeyValuePair<string, bool>> _RTF_CACHE = new Dictionary<string, KeyValuePair<string, bool>>();
            static List<string> _RTF_LRU = new List<string>();
            /// <summary>
            /// Next ring slot to overwrite once the recent-keys list is full; it wraps from 16383
            /// back to 0.
            /// </summary>
            static int _RTF_LRU_INDEX = 0;

            internal static KeyValuePair<string, bool>? GetOrParse(string key, bool tryParse)
            {
                // Null or empty keys return a non-rich pair holding the key. A hit refreshes the
                // key's recency and returns the stored pair of plain text and rich flag. A miss
                // returns null unless tryParse is set; with tryParse, the key is loaded into the
                // measuring editor and the outcome is cached.
                KeyValuePair<string, bool> value = new KeyValuePair<string, bool>(key, false);
                if (string.IsNullOrEmpty(key))
                {
                    return value;
                }

                if (!_RTF_CACHE.TryGetValue(key, out value))
                {
                    if (tryParse)
                    {
                        if (RichTextCellType.MeasureEditor == null)
                        {
                            RichTextCellType.MeasureEditor = new RichTextEditor(false);
                        }
                        try
                        {
                            RichTextCellType.MeasureEditor.Rtf = key;
                            AddToCache(key, RichTextCellType.MeasureEditor.Text, true);
                        }
                        catch
                        {
                            AddToCache(key, key, false);
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    Remember(key);
                }

                return value;
            }

            internal static void AddToCache(string key, string value, bool isRich)
            {
                // Empty keys are ignored. The key must not already be cached, because
                // Dictionary.Add throws on a duplicate; callers here add only after a lookup has
                // missed.
                if (string.IsNullOrEmpty(key))
                {
                    return;
                }

                // Pruning copies the entries for the keys in the recent list into a new
                // dictionary. The list is full by then, since every add remembers a key. Duplicate
                // keys in the list overwrite the same entry, so fewer than 16384 may survive.
                // Every listed key was added or found before being remembered, so the lookups find
                // their entries.
                if (_RTF_CACHE.Count > RTF_CACHE_LIMIT)
                {
                    Dictionary<string, KeyValuePair<string, bool>> newMap = new Dictionary<string, KeyValuePair<string, bool>>(RTF_KEEP_COUNT * 2);

                    for (int i = 0; i < RTF_KEEP_COUNT; i++)
                    {
                        string k = _RTF_LRU[i];
                        newMap[k] = _RTF_CACHE[k];
                    }
                    _RTF_CACHE.Clear();
                    _RTF_CACHE = newMap;
                }

                _RTF_CACHE.Add(key, new KeyValuePair<string, bool>(value, isRich));
                Remember(key);
            }

            private static void Remember(string key)
            {
                // Appends until the list holds RTF_KEEP_COUNT keys, then overwrites in ring order.
                // A key looked up repeatedly can occupy several slots.
                if (_RTF_LRU.Count < RTF_KEEP_COUNT)
                {
                    _RTF_LRU.Add(key);
                }
                else
                {
                    _RTF_LRU[_RTF_LRU_INDEX] = key;
                    _RTF_LRU_INDEX = (_RTF_LRU_INDEX + 1) % RTF_KEEP_COUNT;
                }
            }
        }      
    }
}
