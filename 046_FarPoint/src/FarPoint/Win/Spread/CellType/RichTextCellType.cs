/*
 * Implements a spreadsheet cell type whose values are rich text strings. It formats, parses,
 * validates, paints, measures and edits those values through RichTextEditor controls. Painting,
 * measuring and the cache share one static SharedEditor, which is loaded with a cell's content,
 * sized, used and then cleared. Editing uses the static editorControl: GetEditorControl creates
 * it, or InitializeEditorControl takes it over, and StopEditing or CancelEditing drops it. Most
 * property setters store their setting in an instance field and also push it to the live editor
 * when there is one. RtfCache records whether each string parsed as RTF, so measuring can skip
 * conversion for strings it has already seen, and settings round-trip through binary serialization
 * (version 3) and an XML element form.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Drawing.Imaging;
using FarPoint.Win.Spread.Design;
using System.Globalization;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread.CellType;
using GrapeCity.CalcEngine;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Represents the RichTextCellType.
    /// </summary>
    [Serializable]
    [FpDescription("RichTextCellType")]
    public class RichTextCellType : BaseCellType, ISerializeSupport, ISerializable, IFormulaEditor, IEditFormula, IReadOnlySupport, IStaticSupport, IMultilineSupport, IWordWrapSupport, IFormatValueFlag, IFormulaEditingSupport, IReuseEditorControl2, IReuseEditorControl, GrapeCity.Spreadsheet.ICellType, GrapeCity.Spreadsheet.IFormatter
    {
        #region ctors
        /// <summary>
        /// Constructor
        /// </summary>
        public RichTextCellType()
        {
        }
        #endregion

        #region implementations
        /// <summary>
        /// Ignores the culture and returns the cell type itself. The explicit formatter members at
        /// the end of the class then route formatting to Format and text parsing to Parse.
        /// </summary>
        GrapeCity.Spreadsheet.IFormatter GrapeCity.Spreadsheet.ICellType.GetFormatter(System.Globalization.CultureInfo culture)
        {
            return this;
        }

        /// <summary>
        /// Reports the General number format, because rich text values carry no numeric format code
        /// of their own.
        /// </summary>
        NumberFormat GrapeCity.Spreadsheet.ICellType.ToNumberFormat()
        {
            return NumberFormat.General;
        }

        /// <summary>
        /// Creates a new copy of this cell type.
        /// </summary>
        /// <returns>A clone of the current object.</returns>
        public override object Clone()
        {
            // The copy itself is made by the base class; the result is cast back so that callers
            // receive a RichTextCellType.
            RichTextCellType t = (RichTextCellType)base.Clone();
            if (t == this)
                return this;
            return t;
        }
        #endregion

        #region serialization
        /// <summary>
        /// Initializes a new instance of the RichTextCellType class from serialization information.
        /// </summary>
        /// <param name="info">A SerializationInfo object.</param>
        /// <param name="context">A StreamingContext object.</param>
        protected RichTextCellType(SerializationInfo info, StreamingContext context)
        {
            // The saved version decides which fields the stream holds. Version 1 has no ReadOnly
            // or Static, and versions below 3 have no arrow-key flags. Missing settings keep their
            // field initializer defaults, so a version-2 stream restores bReadOnly and bStatic but
            // leaves AllowArrowKeysMoveActiveCell at its default.
            int rtVer = info.GetInt32("RichTextCellType_saveVersion");
            bMultiline = info.GetBoolean("bMultiline");
            bWordWrap = info.GetBoolean("bWordWrap");
            // The scroll bar setting is stored as the enum itself, so it is read back with
            // GetValue and cast.
            sb = (RichTextBoxScrollBars)info.GetValue("sbars", typeof(RichTextBoxScrollBars));
            maxLen = info.GetInt32("maxLen");
            if (rtVer > 1)
            {
                bReadOnly = info.GetBoolean("bReadOnly");
                bStatic = info.GetBoolean("bStatic");
            }
            if (rtVer > 2)
            {
                this.AllowArrowKeysMoveActiveCell = (FlagArrowKeys)info.GetValue("AllowArrowKeysMoveActiveCell", typeof(FlagArrowKeys));
            }
            // backgroundPict is read for every version, so every stream must contain the entry
            // even when the picture is null; GetObjectData always writes it.
            backgroundPict = (Picture)info.GetValue("backgroundPict", typeof(Picture));
            // Marks the restored instance as the rich text kind; the public constructor leaves
            // typeKind at its default value.
            typeKind = EnumeratedType.RichText;
        }

        /// <summary>
        /// Reads data from the specified instance.
        /// </summary>
        /// <param name="info">A SerializationInfo object.</param>
        /// <param name="context">A StreamingContext object.</param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The version written here must match what the deserializing constructor checks:
            // ReadOnly and Static are read when the version is above 1, and the arrow-key flags
            // when it is above 2. Raising this number requires a matching branch there, and
            // serialVer holds the same value.
            info.AddValue("RichTextCellType_saveVersion", 3); 

            info.AddValue("bMultiline", bMultiline);
            info.AddValue("bWordWrap", bWordWrap);
            info.AddValue("sbars", this.sb);
            info.AddValue("maxLen", this.maxLen);
            info.AddValue("bReadOnly", this.bReadOnly);
            info.AddValue("backgroundPict", this.backgroundPict);
            info.AddValue("bStatic", this.bStatic);
            // The value goes through the public property, which reads the explicit interface
            // property, so the saved value is whatever the base class stores.
            info.AddValue("AllowArrowKeysMoveActiveCell", this.AllowArrowKeysMoveActiveCell);
        }
        #endregion

        /// <summary>
        /// Returns whether the input caret is in the beginning of the text.
        /// </summary>
        /// <returns></returns>
        protected override bool IsCaretInTheBeginning()
        {
            // Without an active editor the caret is never reported as being at the beginning.
            if (editorControl != null)
            {
                // In right-to-left mode the logical start is at the end of the character
                // positions, so the test flips: a SelectionStart equal to Text.Length counts as
                // the beginning. Null text always counts as the beginning.
                if ((editorControl.Text == null) ||
                    (editorControl.RightToLeft != RightToLeft.Yes && editorControl.SelectionStart == 0) ||
                    (editorControl.RightToLeft == RightToLeft.Yes && editorControl.SelectionStart == editorControl.Text.Length))
                {
                    // A non-empty selection is not a bare caret, so this returns false. For
                    // example, SelectionStart 0 with 3 characters selected is not at the
                    // beginning.
                    if (editorControl.SelectionLength == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns whether the input caret is in the end of the text.
        /// </summary>
        /// <returns>A Boolean object.</returns>
        protected override bool IsCaretInTheEnd()
        {
            if (editorControl != null)
            {
                // This mirrors IsCaretInTheBeginning, but it does not check SelectionLength. For
                // left-to-right text "abc", SelectionStart 3 returns true even when characters
                // before the caret are selected.
                if ((editorControl.Text == null) ||
                    ((editorControl.RightToLeft != RightToLeft.Yes && editorControl.SelectionStart == editorControl.Text.Length) ||
                    (editorControl.RightToLeft == RightToLeft.Yes && editorControl.SelectionStart == 0)))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns whether the input caret is in the first line of the text.
        /// </summary>
        /// <returns></returns>
        protected override bool IsCaretInTheFirstLine()
        {
            // GetCurrentLineNumber returns 0 when Text is null, so an editor without text always
            // counts as being on the first line.
            if (editorControl != null && GetCurrentLineNumber() == 0)
            {
                    return true;   
            }
            return false;
        }
        /// <summary>
        /// Returns whether the input caret is in the last line of the text.
        /// </summary>
        /// <returns></returns>
        protected override bool IsCaretInTheLastLine()
        {
            if (editorControl != null)
            {
                // An empty Lines array counts as the last line. Otherwise the zero-based current
                // line plus one is compared with the editor's line count; for example, a caret on
                // line index 2 of 3 lines gives 3 == 3, which is true.
                if ((editorControl.Lines.Length == 0) || (GetCurrentLineNumber() + 1) == editorControl.GetLineCount())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Gets the current line number.
        /// </summary>
        /// <returns></returns>
        private int GetCurrentLineNumber()
        {
            // This dereferences editorControl without a null check, so callers must check for an
            // editor first, as the caret tests above do.
            if (editorControl.Text != null)
            {
                return editorControl.GetCurrentLineNumber();
            }
            return 0;
        }
        /// <summary>
        /// Retrieve or set the picture that is displayed as the background within a cell. 
        /// </summary>
        /// <value>The default value is null.</value>
        [FpDescription("EditBaseCellType.BackgroundImage")]
        public virtual Picture BackgroundImage
        {
            get { return backgroundPict; }
            set { backgroundPict = value; }
        }

        /// <summary>
        /// Designer hook, found by the ShouldSerialize naming convention. A null picture is never
        /// written, and for any other picture the inherited helper decides.
        /// </summary>
        private bool ShouldSerializeBackgroundImage()
        {
            if (backgroundPict == null)
                return false;
            else
            {
                return ShouldSerializeFarPointPicture(backgroundPict);
            }
        }

        /// <summary>
        /// Indicates whether a RichTextBox displays scroll bars when needed.
        /// </summary>
        /// <value>The default value is None.</value>
        [DefaultValue(typeof(RichTextBoxScrollBars), "0")]
        [FpDescription("RichTextCellType.ScrollBars")]
        public RichTextBoxScrollBars ScrollBars
        {
            get { return this.sb; }
            set
            {
                // Any enum value is accepted without checking. Painting later forces the shared
                // editor's scroll bars to None, so this setting only affects the live editor.
                this.sb = value;
                if (editorControl != null)
                {
                    editorControl.ScrollBars = this.sb;
                }
            }
        }
        /// <summary>
        /// Retrieve or set the maximum number of characters allowed in the input. 
        /// </summary>
        /// <value>The default value is 255.</value>
        [DefaultValue(255)]
        [FpDescription("RichTextCellType.MaxLength")]
        public int MaxLength
        {
            get { return (this.maxLen); }
            set
            {
                // Negative values are ignored, so the previous limit stays. A value of 0 is
                // accepted, and Parse and IsValid then treat it as no limit; for example, setting
                // -5 after 100 leaves 100.
                if (value >= 0)
                {
                    this.maxLen = value;
                    if (editorControl != null)
                    {
                        editorControl.MaxLength = this.maxLen;
                    }
                }
            }
        }

        /// <summary>
        /// The keys allowed to move the active cell when the text editor is activated.
        /// </summary>
        [DefaultValue(FlagArrowKeys.None)]
        [FpDescription("EditBaseCellType.AllowArrowKeysMoveActiveCell")]
        [Editor(typeof(FlagArrowKeysEditor), typeof(UITypeEditor))]
        public FlagArrowKeys AllowArrowKeysMoveActiveCell
        {
            // Both accessors forward to the explicit interface property, so the public and
            // interface views share one stored value.
            get { return ((IAllowArrowKeysMoveActiveCell)this).AllowArrowKeysMoveActiveCell; }
            set { ((IAllowArrowKeysMoveActiveCell)this).AllowArrowKeysMoveActiveCell = value; }
        }

        /// <summary>
        /// Indicates whether input as much text as can fit in the RichTextBox control is allowed.
        /// </summary>
        /// <value>The default value is false.</value>
        [DefaultValue(false)]
        [FpDescription("RichTextCellType.Multiline")]
        public bool Multiline
        {
            get { return bMultiline; }
            set
            {
                // The field is updated first so that later editors and painting pick up the change
                // even when no editor is live.
                bMultiline = value;
                if (editorControl != null)
                {
                    editorControl.Multiline = value;
                }
            }
        }
        /// <summary>
        /// Retrieve or set whether the text wraps to the next line in the cell.
        /// </summary>
        /// <value>The default value is false.</value>
        [DefaultValue(false)]
        [FpDescription("EditBaseCellType.WordWrap")]
        public bool WordWrap
        {
            get { return bWordWrap; }
            set
            {
                // CanOverflow reads bWordWrap, so turning wrapping on also stops the cell's text
                // from spilling into neighbouring cells.
                bWordWrap = value;
                if (editorControl != null)
                {
                    editorControl.WordWrap = bWordWrap;
                }
            }
        }

        /// <summary>
        /// Retrieves or sets the custom editing control. 
        /// </summary>
        /// <value>The default value is null.</value>
        [DefaultValue(null)]
        [FpDescription("RichTextCellType.SubEditor")]
        [Browsable(false)]
        public override ISubEditor SubEditor
        {
            // The getter reads the inherited subEditor field directly, while the setter goes
            // through the base property and then pushes the value to a live editor.
            // InitializeEditorControl also copies subEditor onto each editor it sets up.
            get { return subEditor; }
            set
            {
                base.SubEditor = value;
                if (editorControl != null)
                {
                    editorControl.SubEditor = value;
                }
            }
        }

        /// <summary>
        /// Retrieve or set if this cell is set to ReadOnly state or not. 
        /// </summary>
        /// <value>The default value is false.</value>
        [DefaultValue(false)]
        [FpDescription("EditBaseCellType.ReadOnly")]
        public bool ReadOnly
        {
            get { return bReadOnly; }
            set
            {
                // The context menu of a live editor is disabled exactly when the cell is
                // read-only, so the editor cannot offer edit commands that do nothing.
                bReadOnly = value;
                if (editorControl != null)
                {
                    editorControl.ReadOnly = bReadOnly;
                    if (bReadOnly)
                    {
                        editorControl.DisableContextMenu(true);
                    }
                    else
                        editorControl.DisableContextMenu(false);
                }
            }
        }
        /// <summary>
        /// Retrieve or set if this cell can be edited and formatted.
        /// </summary>
        /// <value>The default value is false.</value>
        [DefaultValue(false)]
        [FpDescription("EditBaseCellType.Static")]
        public bool Static
        {
            get
            {
                // Unlike the other settings, Static is not pushed to a live editor. It takes
                // effect at the next GetEditorControl call, which returns no editor while it is
                // set.
                return bStatic;
            }
            set
            {
                bStatic = value;
            }
        }
        #region IStaticSupport Members

        /// <summary>
        /// Reads and writes the same bStatic field as the public Static property, so both views
        /// always agree.
        /// </summary>
        bool IStaticSupport.Static
        {
            get
            {
                return bStatic;
            }
            set
            {
                bStatic = value;
            }
        }

        #endregion

        #region IReadOnlySupport Members

        bool IReadOnlySupport.ReadOnly
        {
            get
            {
                return bReadOnly;
            }
            set
            {
                // This duplicates the public ReadOnly setter, including the context-menu toggle,
                // so a change to one setter must be repeated in the other to keep them consistent.
                bReadOnly = value;
                if (editorControl != null)
                {
                    editorControl.ReadOnly = bReadOnly;
                    if (bReadOnly)
                    {
                        editorControl.DisableContextMenu(true);
                    }
                    else
                        editorControl.DisableContextMenu(false);
                }
            }
        }

        #endregion

        /// <summary>
        /// Parses the input and returns the string.
        /// </summary>
        /// <param name="s">Format text.</param>
        /// <returns>An object.</returns>
        public override object Parse(string s)
        {
            // Null or empty input becomes null, meaning an empty cell, rather than an empty
            // string.
            if (s == null || s.Length == 0)
                return null;

            // Truncation cuts the raw string, which may be RTF markup rather than display text.
            // For example, with MaxLength 5, "Hello world" becomes "Hello", and a limit of 0
            // leaves the string whole.
            if (MaxLength > 0 && s.Length > MaxLength)
            {
                s = s.Substring(0, MaxLength);
            }

            return s;
        }

        /// <summary>
        /// Returns the string representation of an object.
        /// </summary>
        /// <param name="o">An object.</param>
        /// <returns>Formatted text.</returns>
        public override string Format(object o)
        {
            // Uses a new editor for each call instead of SharedEditor, so formatting cannot
            // disturb content loaded for painting or measuring.
            string s = string.Empty;
            RichTextEditor r = new RichTextEditor(false);
            // The options are applied with adjustHeight false, so the editor's handle is rebuilt
            // only if its Multiline setting has to change.
            SetEditorOptions(r, bReadOnly, sb, maxLen, bMultiline, bWordWrap, false);

            // A string value is tried as RTF. If it loads, the result is the editor's plain text,
            // so the formatting markup is dropped.
            if (o is string)
            {
                try
                {
                    // The editor throws when the string is not valid RTF, and the catch below
                    // handles that case.
                    r.Rtf = (string)o;
                }
                catch (Exception)
                {
                    // A string that is not RTF is returned unchanged after the editor is disposed;
                    // for example, "abc" formats as "abc".
                    if (r != null) r.Dispose();
                    return (string)o;
                }
                s = r.Text;
            }
            else if (o is CalcError)
            {
                CalcError err = (CalcError)o;
                // Calculation errors are shown as the formula engine's text for the error, not
                // through ToString.
                s = GrapeCity.CalcEngine.FormulaEngine.UnparseError(err);
            }
            else
            {
                // Any other value uses ToString, and null stays null. IsValid checks for null
                // before it measures Format's result.
                s = o != null ? o.ToString() : null;
            }
            // The editor is disposed on every path except the early return above, which disposes
            // it itself.
            if (r != null) r.Dispose();
            return s;
        }
       
        /// <summary>
        /// Returns true of the object is valid.
        /// </summary>
        /// <param name="o">An object.</param>
        public override bool IsValid(object o)
        {
            // Null is always valid.
            if (o != null)
            {
                // Validity compares the length of the displayed plain text, not the length of the
                // rich text markup, with maxLen. A maxLen of 0 sets no limit, as in Parse.
                if (maxLen > 0 && Format(o).Length > maxLen)
                    return false;
            }


            return true;
        }

        #region editing
        /// <summary>
        /// Indicate to the cell editor that the user is beginning to edit the cell content.
        /// </summary>
        /// <param name="e">Used for parsing key value.</param>
        /// <param name="selectAll">Set if cell editor will select all the content after editing started.</param>
        /// <param name="autoClipboard">Set if editor copies the selected content to the clipboard after the selection has change.</param>
        public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {
            // Nothing happens when no editor is active.
            if (editorControl != null)
            {
                editorControl.AllowClipboard = autoClipboard;
                // Modified is cleared so that only changes made after editing starts, or the
                // trimming below, count as edits.
                editorControl.Modified = false;
                // Text longer than the editor's MaxLength is trimmed before the user edits it.
                if (editorControl.Text.Length > editorControl.MaxLength)
                {
                    // The old selection is clamped into the text that will remain. For example,
                    // with MaxLength 5, text length 8, start 6 and length 2, the new start is 5
                    // and the new length is 0.
                    int selectionStart = Math.Min(editorControl.SelectionStart, editorControl.MaxLength);
                    int selectionLength = Math.Min(editorControl.SelectionLength, editorControl.MaxLength - selectionStart);
                    // The overflow is removed by selecting everything after MaxLength and
                    // replacing it with an empty string.
                    editorControl.SelectionStart = editorControl.MaxLength;
                    editorControl.SelectionLength = editorControl.Text.Length - editorControl.MaxLength;
                    editorControl.SelectedText = "";
                    editorControl.SelectionStart = selectionStart;
                    editorControl.SelectionLength = selectionLength;
                    // Trimming is recorded as a modification, so the shortened value is treated as
                    // a change when editing stops.
                    editorControl.Modified = true;
                }
                // Whatever selection was restored above, the caret ends up collapsed at the end of
                // the text.
                editorControl.SelectionLength = 0;
                editorControl.SelectionStart = editorControl.TextLength;

                // Only multi-line content needs scrolling so that the caret at the end is visible.
                if (editorControl.Lines.Length > 1)
                {
                    editorControl.ScrollToCaret();
                }

                // Select-all runs last, so it overrides the caret placement above.
                if (selectAll)
                    editorControl.SelectAll();
            }
        }
        /// <summary>
        /// Indicate to the cell editor that it should cancel editing the cell and close the editor without storing the cell content.
        /// </summary>
        public override void CancelEditing()
        {
            if (editorControl != null)
            {
                // For an auto-complete sub-editor, the outcome depends on whether a SubEditor
                // object is set. Without one, an open popup blocks the cancel; with one, the popup
                // is hidden and the cancel goes on.
                if (editorControl.SubEditorType == RichTextEditor.SubEditorKind.AutoComplete)
                {
                    if (editorControl.SubEditor == null)
                    {
                        if (editorControl.IsSubEditorOpen())
                            return;
                    }
                    else
                    {
                        editorControl.ShowSubEditor(false);
                    }
                }
                else if (editorControl.IsSubEditorOpen())
                    return;
            }
            // The canceled event fires while editorControl still refers to the editor, and the
            // reference is dropped only afterwards.
            FireEditingCanceled();
            if (editorControl != null)
            {
                // The font is cleared and the static reference released, so a new edit needs
                // GetEditorControl or InitializeEditorControl again.
                editorControl.Font = null;
                editorControl = null;
            }
        }

        /// <summary>
        /// Indicate to the editor that it should stop editing and close the editor, possibly storing the cell content.
        /// </summary>
        /// <returns>A Boolean object.</returns>
        public override bool StopEditing()
        {
            if (editorControl != null)
            {
                // Uses the same sub-editor gating as CancelEditing. Returning false tells the
                // caller that editing has not stopped and the editor stays active.
                if (editorControl.SubEditorType == RichTextEditor.SubEditorKind.AutoComplete)
                {
                    if (editorControl.SubEditor == null)
                    {
                        if (editorControl.IsSubEditorOpen())
                            return false;
                    }
                    else
                    {
                        editorControl.ShowSubEditor(false);
                    }
                }
                else if (editorControl.IsSubEditorOpen())
                    return false;
            }
            // The stopped event fires before the editor reference is dropped, so handlers can
            // still read the value through GetEditorValue.
            FireEditingStopped();
            if (editorControl != null)
            {
                editorControl.Font = null; 
                editorControl = null;
            }
            adjustQueryFontHeight = true;
            return true;
        }

        #endregion

        #region IFormulaEditor Members

        /// <summary>
        /// Indicates whether a cell type can be formatted as a Microsoft Excel 'formula value'.
        /// </summary>
        /// <value>The default value is false.</value>
        [Browsable(false)] 
        public virtual bool IsFormulaValue
        {
            get
            {
                // A value is a formula when the editor's plain text starts with '='. For example,
                // "=A1+1" gives true, while " =A1" and empty text give false; with no active
                // editor the answer is always false.
                if (editorControl != null)
                {
                    if (editorControl.Text != null && editorControl.Text.Length > 0)
                    {
                        if (editorControl.Text.ToCharArray()[0] == '=')
                            return true;
                    }
                    return false;
                }
                return false;
            }
        }

        #endregion

        #region Reusable Controls

        internal void OnEditorEnter(object sender, EventArgs e)
        {
            // The adjustment runs only when the editor's zoom differs from the cell type's
            // zoomFactor, so later Enter events with unchanged zoom leave the control where it is.
            if (sender is RichTextEditor && this.zoomFactor != ((RichTextEditor)sender).ZoomFactor)
            {
                ((RichTextEditor)sender).ZoomFactor = this.zoomFactor;
                // A single-line editor is moved right by one pixel and narrowed by one, while a
                // multi-line editor is not moved. For example, a single-line editor 100 wide gets
                // Left + 1 and a width of 99.
                int addedWidth = 1;
                if (((RichTextEditor)sender).Multiline)
                    addedWidth = 0;
                ((RichTextEditor)sender).Left += addedWidth;
                ((RichTextEditor)sender).ClientSize = new Size(((RichTextEditor)sender).Width - addedWidth, ((RichTextEditor)sender).Height);
                ((RichTextEditor)sender).SetRenderDimensions(((RichTextEditor)sender).Width - addedWidth, ((RichTextEditor)sender).Height);
            }
        }

        /// <summary>
        /// Showing the editor applies the one-pixel shift and hiding it reverses the shift, so a
        /// show/hide pair returns the control to its original bounds.
        /// </summary>
        internal void OnEditorVisibleChanged(object sender, EventArgs e)
        {
            if (sender is RichTextEditor)
            {
                int addedWidth = 1;
                if (((RichTextEditor)sender).Multiline)
                    addedWidth = 0;
                // The shift amount is worked out before the branch, so the same one-pixel value (0
                // for multi-line) is added on show and subtracted on hide.
                if (((RichTextEditor)sender).Visible)
                {
                    ((RichTextEditor)sender).Left += addedWidth;
                    ((RichTextEditor)sender).ClientSize = new Size(((RichTextEditor)sender).Width - addedWidth, ((RichTextEditor)sender).Height);
                    ((RichTextEditor)sender).SetRenderDimensions(((RichTextEditor)sender).Width - addedWidth, ((RichTextEditor)sender).Height);
                }
                else
                {
                    ((RichTextEditor)sender).Left -= addedWidth;
                    ((RichTextEditor)sender).ClientSize = new Size(((RichTextEditor)sender).Width + addedWidth, ((RichTextEditor)sender).Height);
                    ((RichTextEditor)sender).SetRenderDimensions(((RichTextEditor)sender).Width + addedWidth, ((RichTextEditor)sender).Height);
                }
            }
        }

        /// <summary>
        /// Gets the editor control that is used to type the cell.
        /// </summary>
        /// <param name="appearance">An appearance object.</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        /// <returns>A control.</returns>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            // Static cells never get an editor, and a null return tells the caller that the cell
            // cannot be edited.
            if (this.bStatic)
                return null;

            // InitializeEditorControl overwrites this value with zoomFactor divided by the
            // appearance scale, so the value stored here lasts only until that call.
            this.zoomFactor = zoomFactor;
            // first time called so create editor instance
            editorControl = new RichTextEditor(true); 

            // Each call creates a new editor and stores it in the static editorControl, replacing
            // any earlier reference.
            InitializeEditorControl(editorControl, appearance, zoomFactor);
            return editorControl;
        }

        /// <summary>
        /// Every text change in the editor is reported as an editor value change.
        /// </summary>
        private void TextChangedEventHandler(object sender, EventArgs e)
        {
            FireEditorValueChanged(e);
        }

        /// <summary>
        /// Creates the shared measuring and painting editor once, before any member of the class is
        /// used; RtfCache creates it again if it is ever null.
        /// </summary>
        static RichTextCellType()
        {
            SharedEditor = new RichTextEditor(false);
        }

        /// <summary>
        /// These are the common settings for Format, measuring, painting and editor setup. A null
        /// editor is ignored, and adjustHeight asks for the editor's handle to be rebuilt.
        /// </summary>
        private static void SetEditorOptions(RichTextEditor editor, bool bReadOnly, RichTextBoxScrollBars sb, int maxLen, bool bMultiline, bool bWordWrap, bool adjustHeight)
        {
            if (editor != null)
            {
                editor.DisableContextMenu(bReadOnly);
                editor.BorderStyle = BorderStyle.None;
                editor.ScrollBars = sb;
                editor.MaxLength = maxLen;

                // A change in Multiline always forces a handle rebuild, whatever the caller passed
                // for adjustHeight.
                if (editor.Multiline != bMultiline)
                    adjustHeight = true;
                editor.Multiline = bMultiline;
                editor.WordWrap = bWordWrap;
                editor.ReadOnly = bReadOnly;
                // The value is cleared each time, so content from the previous cell cannot carry
                // into the next measure or paint.
                editor.Value = null;
                if (adjustHeight)
                    editor.RecreateEditorHandle();
            }
        }

        /// <summary>
        /// Retrieves the current value from the editor control.
        /// </summary>
        /// <returns>The current value of the editor control.</returns>
        public override object GetEditorValue()
        {
            // A disposed editor yields null, the same as having no editor.
            if (editorControl != null && !editorControl.IsDisposed)
            {
                // Formula entries return plain text so that the text starting with '=' reaches the
                // caller as typed. Other entries return the editor's Value.
                if (IsFormulaValue)
                {
                    return editorControl.Text;
                }
                else
                    return editorControl.Value;
            }
            return null;
        }

        /// <summary>
        /// Shows the text editor that is defined in the SubEditor property.
        /// </summary>
        public override void ShowSubEditor()
        {
            if (editorControl != null)
                editorControl.ShowSubEditor(true);
        }
        #endregion

        #region Painting

        /// <summary>
        /// Draws and paints the cell contents on a graphics object.
        /// </summary>
        /// <param name="g">The graphics object for painting.</param>
        /// <param name="r">The area of the cell that is within the clip rectangle.</param>
        /// <param name="appearance">An appearance object.</param>
        /// <param name="value">The value to paint.</param>
        /// <param name="isSelected">Indicates if the cell is selected.</param>
        /// <param name="isLocked">Indicates if the cell is locked.</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            //DD 767887 - print copy issue with stray 's'
            //capture original values since we may need to restore them if we're skipping painting
            IntPtr hdc = g.GetHdc();
            // A device-capability query on the target decides whether painting is redirected to an
            // off-screen bitmap, which is then copied to the target in the finally block.
            bool isDpiSupported = VisualStyle.GetDeviceCaps(hdc, 2) == 1;
            g.ReleaseHdc(hdc);

            // On the bitmap path, dest keeps the real target, g draws into a bitmap the size of
            // the cell, and r moves to the origin. cachedPoint keeps the real cell position for
            // the final copy.
            Bitmap cache = null;
            Graphics dest = null;
            Point cachedPoint = r.Location;
            Point originalPoint = r.Location;
            if (isDpiSupported)
            {
                cache = new Bitmap(r.Width, r.Height);
                dest = g;
                g = Graphics.FromImage(cache);
                Region clip = g.Clip;
                clip.Translate(-r.Width, -r.Height);
                g.SetClip(clip, CombineMode.Replace);
                r.Location = new Point(0, 0);
            }
            // A pre-paint text rule from conditional formatting forces the shared editor into
            // renderer mode further down.
            IPrePaintTextConditionalFormattingRule prePaintConditionalFormattingRule = this.ExtraRendererSettings == null ? null : this.ExtraRendererSettings.PrePaintTextDecorator;
            // Remembers the shared editor's renderer mode before this paint, so SetEditorOptions
            // can rebuild the handle when the mode changes.
            bool wasRenderer = false; 
            if (SharedEditor != null)
                wasRenderer = SharedEditor.IsRenderer;
            // The finally block always copies the bitmap back and clears the shared editor's RTF,
            // including after the early returns inside.
            try
            {
                // Without an appearance nothing is drawn, but the finally block still runs.
                if (appearance != null)
                {
                    IntPtr tmpHdc = g.GetHdc();
                    bool tmpIsDpiSupported = VisualStyle.GetDeviceCaps(tmpHdc, 2) == 1;
                    g.ReleaseHdc(tmpHdc);

                    // z divides the zoom by a scale. PDF output uses printDpiFactor, a target that
                    // passes the device-capability query uses the appearance's ScaleDimensionX,
                    // and any other target uses the current screen DPI over 96. For example, zoom
                    // 1 at 144 DPI on the last branch gives z = 1 / 1.5, about 0.67.
                    float z = zoomFactor / (this.dpiPDF ? this.printDpiFactor : (tmpIsDpiSupported ? appearance.ScaleDimensionX : FarPoint.Win.DPISupporting.DPIUtils.CurrentDPI.Width / 96f));
                    Color colorBack = appearance.BackColor;
                    Color colorFore = appearance.ForeColor;

                    // Colors are chosen in layers: locked colors replace the base colors, and
                    // selection colors replace both. Empty colors never replace anything.
                    if (isLocked)
                    {
                        if (!appearance.LockBackColor.IsEmpty)
                            colorBack = appearance.LockBackColor;
                        if (!appearance.LockForeColor.IsEmpty)
                            colorFore = appearance.LockForeColor;
                    }
                    if (isSelected)
                    {
                        if (!appearance.SelectionBackColor.IsEmpty)
                            colorBack = appearance.SelectionBackColor;
                        if (!appearance.SelectionForeColor.IsEmpty)
                            colorFore = appearance.SelectionForeColor;
                    }

                    bool usedForeColors = false;
                    // Conditional formatting may replace the foreground color through the ref
                    // argument.
                    usedForeColors = ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(appearance, this.ExtraRendererSettings, value, ref colorFore);

                    // The cell area is filled only when a background color is set; an empty color
                    // leaves whatever is already there.
                    if (colorBack != Color.Empty)
                    {
                        SolidBrush brush = new SolidBrush(colorBack);
                        g.FillRectangle(brush, RectangleClamp.ClampRectangle(r));
                        brush.Dispose();
                    }
                    // On the bitmap path with no background color, the bitmap would otherwise stay
                    // blank, so the sheet's background image or plain white is drawn behind the
                    // cell.
                    if (isDpiSupported && colorBack.IsEmpty && ExtraRendererSettings != null)
                    {
                        SheetView sheetView = ExtraRendererSettings.SheetView;
                        if (sheetView != null)
                        {
                            Point unused = Point.Empty;
                            Rectangle rect1 = Rectangle.Empty;
                            Rectangle rect2 = Rectangle.Empty;

                            SpreadCellPainter staticValue = ExtraRendererSettings.ExtraState;

                            // The out parameter unused receives the background image offset for
                            // this cell's layout.
                            rect2 = SpreadView.GetImageRectangle(sheetView, staticValue.RowLayout, staticValue.ColumnLayout, zoomFactor, zoomFactor, staticValue.RightToLeft, out rect1, out unused, staticValue.BaseRow, staticValue.BaseColumn);

                            // The offset is made relative to the cell, because r was moved to the
                            // bitmap origin.
                            unused.Offset(-originalPoint.X, -originalPoint.Y);

                            // The sheet image is drawn only when the sheet has a background image
                            // and no child relations; otherwise the cell is filled with white.
                            if (sheetView.BackgroundImage != null && sheetView.ChildRelationCount == 0)
                            {
                                SpreadView.PaintImageLayout(g,
                                    sheetView.BackgroundImage,
                                    sheetView.BackgroundImageLayout,
                                    Color.Empty,
                                    r,
                                    r,
                                    unused,
                                    staticValue.RightToLeft,
                                    true);
                            }
                            else
                            {
                                g.FillRectangle(Brushes.White, RectangleClamp.ClampRectangle(r));
                            }
                        }
                    }

                    // Cell padding is removed first. An empty result means there is no room, and
                    // the method returns with nothing further drawn.
                    r = BaseCellType.GetInnerRectangle(appearance.CellPadding, r, zoomFactor);

                    if (r == Rectangle.Empty)
                    {
                        return;
                    }

                    if (BackgroundImage != null)
                    {
                        BackgroundImage.Paint(g, r);
                    }

                    // Null or empty-string values paint only the background image, drawn again
                    // with the grayscale flag, and then return.
                    if (value == null || (value is string && ((string)value).Length == 0))
                    {
                        if (colorBack == Color.Transparent)
                        {
                            colorBack = Color.White;
                        }
                        if (BackgroundImage != null)
                        {
                            BackgroundImage.Paint(g, r.X, r.Y, r.Width, r.Height, appearance.IsGrayscale);
                        }
                        return;
                    }

                    // The text indent applies to every alignment except Center.
                    int indent = appearance.HorizontalAlignment != CellHorizontalAlignment.Center ? appearance.TextIndent : 0;

                    // When text starts at the left edge (left-aligned left-to-right, or
                    // right-aligned right-to-left), the area moves by 1 + indent. For example, X
                    // 10, width 100 and indent 4 give X 15 and width 95; otherwise only the width
                    // shrinks.
                    if ((!appearance.RightToLeft && appearance.HorizontalAlignment != CellHorizontalAlignment.Right)
                        || (appearance.RightToLeft && appearance.HorizontalAlignment == CellHorizontalAlignment.Right))
                    {
                        r.X += 1 + indent;
                        r.Width -= 1 + indent;
                    }
                    else
                    {
                        r.Width -= 1 + indent; ;
                    }

                    // If the indent uses up the whole width, nothing is drawn.
                    if (r.Width <= 0)
                    {
                        return;
                    }
                    RectangleF rect = new RectangleF(r.X, r.Y, r.Width, r.Height);
                    // Enhanced conditional formats may shrink the text area through the ref
                    // rectangle, which is then rounded back into r.
                    PaintEnhancedConditionalFormat(g, r, appearance, value, isSelected, isLocked, zoomFactor, ref rect);
                    r = Rectangle.Round(rect);

                    // The shared editor's font is cleared before this cell's font is chosen, so
                    // the previous cell's font does not carry over.
                    SharedEditor.Font = null;                   
                    // Renderer mode is used for the bitmap path, for a pre-paint rule or for a
                    // background image.
                    if (isDpiSupported || prePaintConditionalFormattingRule != null || BackgroundImage != null)
                    {
                        SharedEditor.IsRenderer = true;
                    }

                    // The XOR is true only when this call switched renderer mode, and then the
                    // editor handle is rebuilt.
                    SetEditorOptions(SharedEditor, bReadOnly, sb, maxLen, bMultiline, bWordWrap, wasRenderer ^ SharedEditor.IsRenderer);
                    
                    // MeasureTextSize below sets RightToLeft again from the appearance, so a
                    // left-to-right cell does not keep a previous right-to-left setting.
                    if (appearance.RightToLeft)
                        SharedEditor.RightToLeft = RightToLeft.Yes;
                    // Scroll bars are never drawn into a cell image, whatever the ScrollBars
                    // property says.
                    SharedEditor.ScrollBars = RichTextBoxScrollBars.None;

                    // Fonts are chosen in layers: the null font, then the locked font, then the
                    // selection font, with each later match winning.
                    Font f = appearance.Font;

                    if (value == null && appearance.NullFont != null)
                    {
                        f = appearance.NullFont;
                    }
                    if (isLocked && appearance.LockFont != null)
                    {
                        f = appearance.LockFont;
                    }
                    if (appearance.ContainsSelection && appearance.SelectionFont != null)
                    {
                        f = appearance.SelectionFont;
                    }

                    bool releaseFont = false;
                    // A scaled font is a new object, so it is flagged for disposal, and the
                    // fallback System 10 font is flagged the same way.
                    if (appearance.ScaleDimensionX != 1 && f != null)
                    {
                        f = FontScaler.Scale(f, appearance.ScaleDimensionX);
                        releaseFont = true;
                    }
   
                    if (f == null)
                    {
                        f = new Font("System", 10);
                        releaseFont = true;
                    }
                    SharedEditor.Font = f;

                    SharedEditor.BackColor = colorBack;
                    SharedEditor.ForeColor = colorFore;

                    // A negative width is clamped to zero.
                    int cellEditorWidth = Math.Max(0, r.Width); 

                    // The editor works in unzoomed units; for example, a width of 150 at z 1.5
                    // becomes 100.
                    int cellEditorWidthZoom = (int)(cellEditorWidth / z);

                    // make sure that the editor's size isn't bigger than the screen's size
                    int maxHeight = 0;
                    SpreadWorkbookImpl ecp = appearance.SpreadWorkbook as SpreadWorkbookImpl;
                    if (ecp != null)
                    {
                        maxHeight = Screen.GetWorkingArea(ecp.spreadControl).Height;
                    }
                    else
                    {
                        maxHeight = Screen.FromRectangle(r).WorkingArea.Height;
                    }

                    maxHeight = (int)(maxHeight / z);

                    maxHeight += appearance.HitPart;

                    // calculate the preferred text size in the renderer or editor
                    Size calculatedSize = MeasureTextSize(g, new Size(cellEditorWidth, r.Height), value, SharedEditor.Font, zoomFactor, appearance.ScaleDimensionX, bReadOnly,
                                                                                                 sb, maxLen, bMultiline, bWordWrap,
                                                                                                 appearance.RightToLeft ? RightToLeft.Yes : RightToLeft.No, false, true);

                    // With wrapping, the render width is the cell width, so lines break at the
                    // cell edge.
                    if (SharedEditor.WordWrap)
                    {
                        SharedEditor.SetRenderDimensions(cellEditorWidthZoom, maxHeight);
                    }
                    else
                    {
                        // Without wrapping, the render width is the measured width, widened to the
                        // cell width unless the loaded text is right-aligned.
                        if (SharedEditor.SelectionAlignment != System.Windows.Forms.HorizontalAlignment.Right)
                            calculatedSize.Width = Math.Max(calculatedSize.Width, cellEditorWidthZoom);
                        SharedEditor.SetRenderDimensions(calculatedSize.Width, maxHeight);
                    }

                    //copy the selection stats
                    int oldSelectionStart = SharedEditor.SelectionStart;
                    int oldSelectionLength = SharedEditor.SelectionLength;

                    //set selection to get correct alignment
                    SharedEditor.SelectionStart = 0;
                    SharedEditor.SelectionLength = SharedEditor.Text.Length;

                    //calculate vertical position (MeasureString doesnt do that even when centering)
                    int singleLineheight = calculatedSize.Height;
                    int yLocation = 0;

                    // When the text is shorter than the cell, centered and bottom alignment move
                    // it down, and top alignment stays at 0. For example, a 40-pixel cell with
                    // 16-pixel text gives 11 when centered and 23 at the bottom.
                    if (singleLineheight < r.Height)
                    {
                        if (appearance.VerticalAlignment == CellVerticalAlignment.Center)
                        {
                            yLocation = (r.Height - singleLineheight) / 2 - 1;
                        }
                        else if (appearance.VerticalAlignment == CellVerticalAlignment.Bottom)
                        {
                            yLocation = r.Height - singleLineheight - 1;
                        }
                    }

                    // set the alignment of the text
                    if (appearance.RightToLeft)
                    {
                        if (appearance.HorizontalAlignment == CellHorizontalAlignment.Left || appearance.HorizontalAlignment == CellHorizontalAlignment.Distributed ||
                            appearance.HorizontalAlignment == CellHorizontalAlignment.Justify || appearance.HorizontalAlignment == CellHorizontalAlignment.General)
                        {
                            SharedEditor.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Right;
                        }
                        else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Center)
                        {
                            SharedEditor.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Center;
                        }
                        else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Right)
                        {
                            SharedEditor.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Left;
                        }

                    }
                    else
                    {
                        // In left-to-right mode the alignments map directly, and distributed and
                        // justify fall back to Left.
                        if (appearance.HorizontalAlignment == CellHorizontalAlignment.Left || appearance.HorizontalAlignment == CellHorizontalAlignment.Distributed ||
                            appearance.HorizontalAlignment == CellHorizontalAlignment.Justify || appearance.HorizontalAlignment == CellHorizontalAlignment.General)
                        {
                            SharedEditor.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Left;
                        }
                        else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Center)
                        {
                            SharedEditor.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Center;
                        }
                        else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Right)
                        {
                            SharedEditor.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Right;
                        }
                    }

                    //reset the selection stats
                    if (oldSelectionStart >= 0)
                        SharedEditor.SelectionStart = oldSelectionStart;
                    if (oldSelectionLength >= 0)
                        SharedEditor.SelectionLength = oldSelectionLength;

                    // If loading left the editor without text, only the background image is
                    // painted.
                    if (SharedEditor.TextLength == 0)
                    {
                        if (colorBack == Color.Transparent)
                        {
                            colorBack = Color.White;
                        }
                        if (BackgroundImage != null)
                        {
                            BackgroundImage.Paint(g, r.X, r.Y, r.Width, r.Height, appearance.IsGrayscale);
                        }
                        return;
                    }
                    // A locked foreground color recolors all text and overrides colors in the RTF
                    // itself. A selected cell always recolors with the chosen foreground.
                    if (isLocked)
                    {
                        if (!appearance.LockForeColor.IsEmpty)
                        {
                            SharedEditor.SelectAll();
                            SharedEditor.SelectionColor = colorFore;
                        }
                    }
                    if (isSelected)
                    {
                        SharedEditor.SelectAll();
                        SharedEditor.SelectionColor = colorFore;
                    }
                    // The scaled bounds of the loaded content decide the copy sizes; empty bounds
                    // skip drawing.
                    SharedEditor.ZoomFactor = z;
                    Rectangle engineRect = Rectangle.Empty;
                    engineRect = SharedEditor.GetScaledBounds(z);

                    if (!engineRect.IsEmpty)
                    {
                        // The color key makes pixels of exactly the background color transparent
                        // when the image is copied, so the fill drawn earlier stays as it is.
                        var imageAttrib = new ImageAttributes();

                        if (colorBack != Color.Empty)
                        {
                            var imageColor = colorBack;
                            imageAttrib.SetColorKey(imageColor, imageColor);
                        }

                        // clip to display rect so that text does not draw past borders and sheet extents
                        var gState = g.Save();
                        g.IntersectClip(r);

                        if (BackgroundImage != null)
                        {
                            // draw the background image opaquely since we dont want RTB text to not show
                            BackgroundImage.Paint(g, r.X, r.Y, r.Width, r.Height, appearance.IsGrayscale);
                        }

                        // rectToCopy is placed in cell coordinates, and destRect is the same size
                        // at the origin. Each alignment branch below positions rectToCopy
                        // horizontally and adds yLocation vertically.
                        Rectangle rectToCopy = Rectangle.Empty;
                        Rectangle destRect = Rectangle.Empty;
                        if (appearance.RightToLeft)
                        {
                            if (appearance.HorizontalAlignment == CellHorizontalAlignment.Center)
                            {
                                // Centered text is offset by half the spare width, and the width
                                // grows to the content width when the content is wider. For
                                // example, a cell 100 wide with content 60 gives X + 20 and width
                                // 100, while content 140 gives X - 20 and width 140.
                                int width = r.Width - engineRect.Width >= 0 ? r.Width : engineRect.Width;
                                rectToCopy = new Rectangle(r.Location.X + (r.Width - engineRect.Width)/2, r.Location.Y + yLocation, width,r.Height );                                
                                destRect = new Rectangle(0, 0, width, r.Height);
                            }
                            else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Left || appearance.HorizontalAlignment == CellHorizontalAlignment.General ||
                                appearance.HorizontalAlignment == CellHorizontalAlignment.Distributed || appearance.HorizontalAlignment == CellHorizontalAlignment.Justify)
                            {
                                // Right-to-left left-type alignments are drawn against the right
                                // edge at content size; for example, a cell 100 wide with content
                                // 60 gives X + 40.
                                rectToCopy = new Rectangle(r.Location.X + (r.Width - engineRect.Width), r.Location.Y + yLocation, engineRect.Width, engineRect.Height);
                                destRect = new Rectangle(0, 0, engineRect.Width, engineRect.Height);                            }
                            else
                            {
                                rectToCopy = new Rectangle(r.Location.X, r.Location.Y + yLocation, r.Width, r.Height);
                                destRect = new Rectangle(0, 0, r.Width, r.Height);                            
                            }
                        }
                        else
                        {
                            if (appearance.HorizontalAlignment == CellHorizontalAlignment.Center)
                            {
                                int width = r.Width - engineRect.Width >= 0 ? r.Width : engineRect.Width;
                                rectToCopy = new Rectangle(r.Location.X + (r.Width - engineRect.Width)/2, r.Location.Y + yLocation, width, r.Height);
                                destRect = new Rectangle(0, 0, width, r.Height);                            
                            }
                            else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Right)
                            {
                                // Right-aligned left-to-right text also sits against the right
                                // edge at content size, which matches the mirrored case above.
                                rectToCopy = new Rectangle(r.Location.X + (r.Width - engineRect.Width), r.Location.Y + yLocation, engineRect.Width, engineRect.Height);
                                destRect = new Rectangle(0, 0, engineRect.Width, engineRect.Height);                            }
                            else
                            {
                                rectToCopy = new Rectangle(r.Location.X, r.Location.Y + yLocation, r.Width, r.Height);
                                destRect = new Rectangle(0, 0, r.Width, r.Height);                            
                            }
                        }

                        // Nothing is painted when either rectangle is empty.
                        if (rectToCopy != Rectangle.Empty && destRect != Rectangle.Empty)
                        {
                            SharedEditor.PaintScaled(g, rectToCopy, destRect, z, imageAttrib, isDpiSupported, cache, appearance.IsGrayscale);
                        }

                        if (releaseFont)
                            f.Dispose();
                        g.Restore(gState);

                        imageAttrib.Dispose();
                    }
                }
            }
            finally
            {
                // On the bitmap path, the bitmap's Graphics is released first. The bitmap is then
                // drawn at the original cell position on the real target and disposed.
                if (isDpiSupported)
                {
                    g.Dispose();
                    dest.DrawImage(cache, new Rectangle(cachedPoint, cache.Size), new Rectangle(0, 0, cache.Width, cache.Height), GraphicsUnit.Pixel);
                    cache.Dispose();
                }
                // Dereference some resources 
                SharedEditor.Rtf = null;
            }
        }

        /// <summary>
        /// Draws and paints the cell contents on a graphics object.
        /// </summary>
        /// <param name="g">The graphics object for painting.</param>
        /// <param name="r">The area of the cell that is within the clip rectangle.</param>
        /// <param name="appearance">An appearance object.</param>
        /// <param name="value">The value to paint.</param>
        /// <param name="isSelected">Indicates if the cell is selected.</param>
        /// <param name="isLocked">Indicates if the cell is locked.</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        public override void PaintCell(FarPoint.PDF.PdfGraphics g, System.Drawing.RectangleF r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // Float bounds are truncated to whole pixels.
            Rectangle rect = new Rectangle((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);
            if (appearance.BackgroundImage != null)
            {
                g.DrawImage(appearance.BackgroundImage, rect);
                return;
            }
            // The bitmap's default horizontal resolution over 96 becomes the print DPI factor, and
            // the bitmap is then forced to 96 DPI. For example, a default of 96 gives 1.
            Bitmap img = new Bitmap((int)r.Width, (int)r.Height);
            float dpi = img.HorizontalResolution / 96.0f;
            img.SetResolution(96.0f, 96.0f);
            using (Graphics cg = Graphics.FromImage(img))
            {
                cg.FillRectangle(Brushes.White, 0, 0, (int)r.Width, (int)r.Height);
                // If the smoothing query throws, ft stays 1 and the default text rendering is
                // kept. A value of 2 switches to anti-aliasing with ClearType grid-fit text.
                int ft = 1;
                try
                {
                    ft = SystemInformation.FontSmoothingType;
                }
                catch { }
                if (ft == 2)
                {
                    cg.SmoothingMode = SmoothingMode.AntiAlias;
                    cg.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                }
                // GDI text rendering overrides the hint above with AntiAliasGridFit.
                if (FarPoint.Win.Text.TextHelper.UseGDITextRendering)
                    cg.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

                // dpiPDF and printDpiFactor make the raster PaintCell compute z from the print DPI
                // factor, and they are reset right after the call.
                this.dpiPDF = true;
                this.printDpiFactor = dpi;
                PaintCell(cg, new System.Drawing.Rectangle(0, 0, (int)r.Width, (int)r.Height), appearance, value, isSelected, isLocked, zoomFactor);
                this.dpiPDF = false;
                this.printDpiFactor = 1;

                g.DrawImage(img, rect);
                appearance.BackgroundImage = img;
            }
        }

        /// <summary>
        /// Sets the value that is displayed in the editor control.
        /// </summary>
        /// <param name="value">The value to set the editor.</param>
        public override void SetEditorValue(object value)
        {
            if (editorControl != null)
            {
                // This is a reference comparison, so an equal string held in a different instance
                // still counts as a new value.
                if (editorControl.Value != value)
                {
                    // The selection is collapsed before loading. All text is then selected so the
                    // previous paragraph alignment is applied again, and the old selection comes
                    // back afterwards.
                    int oldSelectionStart = editorControl.SelectionStart;
                    int oldSelectionLength = editorControl.SelectionLength;
                    editorControl.SelectionStart = 0;
                    editorControl.SelectionLength = 0;
                    System.Windows.Forms.HorizontalAlignment oldSelectionAlignment = editorControl.SelectionAlignment;
                    editorControl.Value = value;
                    editorControl.SelectionLength = editorControl.Text.Length;
                    editorControl.SelectionAlignment = oldSelectionAlignment;
                    if (oldSelectionStart >= 0)
                        editorControl.SelectionStart = oldSelectionStart;
                    if (oldSelectionLength >= 0)
                        editorControl.SelectionLength = oldSelectionLength;
                }
                // Setting null marks the editor as modified, so clearing the cell counts as a
                // change.
                if (value == null)
                {
                    editorControl.Modified = true;
                }
                // Keeps the editor's zoom in step with the cell type's zoomFactor.
                if (editorControl.ZoomFactor != this.zoomFactor)
                {
                    editorControl.ZoomFactor = this.zoomFactor;
                }
            }
        }

        #endregion

        #region Size Information

        /// <summary>
        /// Gets the width of the text.
        /// </summary>
        /// <param name="g">The graphics object used to paint.</param>
        /// <param name="defaultSize">The default size of the cell.</param>
        /// <param name="value">The value of the cell.</param>
        /// <returns>The size.</returns>
        protected virtual Size MeasureString(Graphics g, Size defaultSize, object value)
        {
            // Measures at zoom and scale 1 with no font, so MeasureTextSize uses System 10, and it
            // keeps the shared editor's current right-to-left setting.
            return MeasureTextSize(g, defaultSize, value, null, 1, 1, bReadOnly, sb, maxLen, bMultiline, bWordWrap, SharedEditor.RightToLeft);
        }

        /// <summary>
        /// Shared measuring routine. It loads value into SharedEditor, measures it in unzoomed
        /// units and converts the result back. The editor's content and font stay loaded only when
        /// forceGetRtf is true.
        /// </summary>
        static internal Size MeasureTextSize(Graphics g, Size originalSize, object value, Font font, float zoomFactor, float scaleFactor, bool bReadOnly, RichTextBoxScrollBars sb, int maxLen,
                                           bool bMultiline, bool bWordWrap, RightToLeft rtl, bool isCallByDrawText = false, bool forceGetRtf = false)
        {
            // A null value measures as 0 by 0 before any editor state is touched.
            if (value == null)
                return new Size(0, 0);

            IntPtr hdc = g.GetHdc();
            bool isDpiSupported = VisualStyle.GetDeviceCaps(hdc, 2) == 1;
            g.ReleaseHdc(hdc);

            // The zoom becomes a ratio that includes the target DPI, the current screen DPI and
            // the scale. For example, zoom 1 on a 192 DPI target with a 96 DPI screen and scale 1
            // gives 2.
            float dpiMulti = isDpiSupported ? g.DpiX : 96.0f;
            zoomFactor = zoomFactor * dpiMulti / (FarPoint.Win.DPISupporting.DPIUtils.CurrentDPI.Width * scaleFactor); //dpiFactor

            // The caller's size is kept so that dimensions equal to the constraint can be returned
            // unchanged at the end.
            Size paintOrPrintCellSize = originalSize;
            // When the factor is below 1, dividing could exceed int.MaxValue, so the width is
            // clamped; otherwise it is divided and rounded. For example, width 100 at factor 2
            // becomes 50.
            if (zoomFactor < 1 && (originalSize.Width > int.MaxValue * zoomFactor))
            {
                originalSize.Width = int.MaxValue;
            }
            else
            {
                double widthCalc = originalSize.Width / zoomFactor;
                if (widthCalc > int.MaxValue)
                {
                    originalSize.Width = int.MaxValue;
                }
                else
                {
                    originalSize.Width = (int)Math.Round(widthCalc, MidpointRounding.AwayFromZero);
                }
            }

            // The height gets the same overflow guard and rounding as the width.
            if (zoomFactor < 1 && (originalSize.Height > int.MaxValue * zoomFactor))
            {
                originalSize.Height = int.MaxValue;
            }
            else
            {
                double heightCalc = originalSize.Height / zoomFactor;
                if (heightCalc > int.MaxValue)
                {
                    originalSize.Height = int.MaxValue;
                }
                else
                {
                    originalSize.Height = (int)Math.Round(heightCalc, MidpointRounding.AwayFromZero);
                }
            }

            //re-use the editor
            RichTextEditor c = SharedEditor;
            // SetEditorOptions clears the shared editor's previous value before this measurement.
            SetEditorOptions(c, bReadOnly, sb, maxLen, bMultiline, bWordWrap, false);

            c.RightToLeft = rtl;

            // A null font falls back to a new System 10 font.
            c.Font = font ?? new Font("System", 10);

            // The client size is set only for positive dimensions, so a zero constraint leaves the
            // editor's current size.
            if (originalSize.Width > 0 && originalSize.Height > 0)
            {
                c.ClientSize = originalSize;
            }

            // Wrapping needs multiple lines, so word wrap forces Multiline on the measuring
            // editor.
            if (bWordWrap)
                c.Multiline = true;

            //get the size by resize event handler
            c.ContentsResized += new ContentsResizedEventHandler(resizedEH);

            string rtfText = value as string;
            bool isRtf_ok = false;
            bool needAddDictionary = false;
            bool needConversion = true;
            if (rtfText == null)
            {
                // Values that are not strings are measured as plain text (error text or ToString),
                // and the cache is not used for them.
                if (value is GrapeCity.CalcEngine.CalcError _calcError)
                    rtfText = GrapeCity.CalcEngine.FormulaEngine.UnparseError(_calcError);
                else
                    rtfText = value.ToString();
                needConversion = false;
            }
            else if(isCallByDrawText)
            {
                needConversion = true;
            }
            else
            {
                // The cache is looked up without forcing conversion. A miss converts the string
                // and adds it; a hit reuses the stored flag, so a string already known to be plain
                // text skips the RTF attempt.
                KeyValuePair<string, bool>? kp = RtfCache.GetCachedEntry(rtfText, false);
                if (!kp.HasValue)
                {
                    needConversion = true;
                    needAddDictionary = true;
                }
                else
                {
                    needConversion = kp.Value.Value;
                }
            }

            //read only always = false
            bool wasReadOnly = c.ReadOnly;
            // ReadOnly is turned off while content is loaded and then set back.
            if (needConversion)
            {
                try
                {
                    if (wasReadOnly)
                        c.ReadOnly = false;
                    c.Rtf = rtfText;
                    c.ReadOnly = wasReadOnly;
                    isRtf_ok = true;
                    // After a first successful conversion, the plain text is cached with the RTF
                    // flag set.
                    if (needAddDictionary)
                        RtfCache.AddToCache(rtfText, c.Text, true);
                }
                catch (Exception)
                {
                    // After a first failed conversion, the original string is cached as not RTF,
                    // so later lookups of it go straight to the plain-text path.
                    c.Rtf = null;
                    if (needAddDictionary)
                        RtfCache.AddToCache(rtfText, rtfText, false);
                }
            }
            else
            {
                c.Rtf = null;
            }
            
            // Content that is not RTF is loaded as literal text.
            if (!isRtf_ok)
            {
                if (wasReadOnly)
                    c.ReadOnly = false;
                c.Text = rtfText;
                c.ReadOnly = wasReadOnly;
            }

            // Empty content measures as 0 by 0, and the resize handler is removed before
            // returning.
            if ((isRtf_ok && c.TextLength == 0) || (!isRtf_ok && string.IsNullOrEmpty(rtfText)))
            {
                c.ContentsResized -= new ContentsResizedEventHandler(resizedEH);
                return new Size(0, 0);
            }

            if (!isRtf_ok)
            {
                if (string.IsNullOrEmpty(rtfText))
                {
                    c.ContentsResized -= new ContentsResizedEventHandler(resizedEH);
                    return new Size();
                }
                else
                    c.Text = rtfText;
            }
            else
            {
                if (c.TextLength == 0)
                {
                    c.ContentsResized -= new ContentsResizedEventHandler(resizedEH);
                    return new Size();
                }
            }

            // The preferred size for the constraint and the size reported by the resize event are
            // combined, keeping the larger value in each dimension.
            Size preferedSize = c.GetPreferredSize(originalSize), contentsResized = c.cachedSize;
            c.ContentsResized -= new ContentsResizedEventHandler(resizedEH);

            // Content and font are cleared unless the caller is about to paint what was loaded.
            if (!forceGetRtf)
            {
                c.Rtf = null;
                c.Font = null;
            }
            if (preferedSize.Width > contentsResized.Width)
                contentsResized.Width = preferedSize.Width;
            if (preferedSize.Height > contentsResized.Height)
                contentsResized.Height = preferedSize.Height;


            // The size is converted back to caller units. A dimension equal to the unzoomed
            // constraint returns the caller's original dimension instead. For example, at factor 2
            // with a constraint of 200 (100 unzoomed), content 80 gives 160, and content 100 gives
            // 200.
            if (zoomFactor != 1)
            {
                contentsResized = new Size(contentsResized.Width == originalSize.Width ? paintOrPrintCellSize.Width : (int)Math.Round(contentsResized.Width * zoomFactor, MidpointRounding.AwayFromZero),
                   contentsResized.Height == originalSize.Height ? paintOrPrintCellSize.Height : (int)Math.Round(contentsResized.Height * zoomFactor, MidpointRounding.AwayFromZero)); //For painting and Printing, paintOrPrintCellSize == originalSize
            }

            return contentsResized;

        }

        /// <summary>
        /// Static handler that records the editor's new content size in its own cachedSize for
        /// MeasureTextSize to read.
        /// </summary>
        static void resizedEH(object sender, ContentsResizedEventArgs e)
        {
            RichTextEditor c = (RichTextEditor)sender;
            c.cachedSize = e.NewRectangle.Size;
        }

        /// <summary>
        /// Gets the width of the text painted in a cell.
        /// </summary>
        /// <param name="g">The graphics object used to paint.</param>
        /// <param name="size">The size of the cell.</param>
        /// <param name="appearance">An appearance object.</param>
        /// <param name="value">The string to measure.</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            // Measures with the appearance's own font; MeasurePreferredSize is given no editor
            // here.
            return MeasurePreferredSize(g, size, appearance, value, zoomFactor, null);
        }

        internal Size MeasurePreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor, RichTextEditor sender)
        {

            int indent = 0;

            if (appearance != null)
            {
                // Padding is removed from the available size first and added back to the result at
                // the end.
                size = BaseCellType.GetPaddedRectangle(appearance.CellPadding, new Rectangle(Point.Empty, size), zoomFactor, false).Size;
                // Auto-sizing by column sets no height limit, so all of the text is measured.
                if (appearance.AutoSizeDirection == FarPoint.Win.Text.PreferredSizeDirection.Column)
                    size.Height = int.MaxValue;

                // Negative indents count as 0, and centered text ignores the indent, as in
                // painting.
                indent = appearance.TextIndent > 0 ? appearance.TextIndent : 0;
                if (appearance.HorizontalAlignment == CellHorizontalAlignment.Center)
                    indent = 0;
            }

            //indent we need to use up half from each side so the text isnt centered in text box
            size.Width = Math.Max(0, size.Width - indent - 1);

            // size of the text

            if (value != null)
            {
                Font myfont = null;
                bool releaseFont = false;
                // When an editor is measured, its own font is used; otherwise the appearance font,
                // scaled if needed, or System 10.
                if (sender != null)
                {
                    myfont = sender.Font;
                }
                else if (appearance != null)
                {
                    myfont = appearance.Font;

                    if (appearance.ScaleDimensionX != 1 && myfont != null)
                    {
                        myfont = FontScaler.Scale(myfont, appearance.ScaleDimensionX);
                        releaseFont = true;
                    }

                }
                if (myfont == null)
                {
                    myfont = new Font("System", 10);
                    releaseFont = true;
                }
                // A missing appearance means a scale of 1 and left-to-right text.
                Size s = MeasureTextSize(g, size, value, myfont, zoomFactor, appearance == null ? 1 : appearance.ScaleDimensionX, bReadOnly, sb, maxLen, bMultiline, bWordWrap,
                                       (appearance != null && appearance.RightToLeft ? RightToLeft.Yes : RightToLeft.No));
                if (releaseFont)
                    myfont.Dispose();
                size = new Size(s.Width, s.Height);
            }
            else
            {
                size = new Size(0, 0);
            }

            // add indent to the text
            if (size.Width > 0)
                size.Width += indent + 1;

            if (appearance != null)
            {
                size = BaseCellType.GetSizeWithPadding(size, appearance.CellPadding, zoomFactor);
            }

            return size;
        }

        /// <summary>
        /// Gets the prefered size of the editor control.
        /// </summary>
        /// <param name="editor">The editor control.</param>
        /// <returns>The preferred size of the editor.</returns>
        public override Size GetPreferredSize(Control editor)
        {
            // Multi-line editors keep their current size and are not measured.
            if (editor != null && ((RichTextEditor)editor).Multiline)
                return editor.Size;

            Graphics g = ((RichTextEditor)editor).CreateGraphics();
            //DD 860012 - need font because we unset the font after measuring the last time
            Size result = MeasurePreferredSize(g, editor.Size, null, ((RichTextEditor)editor).Rtf, 1, editor as RichTextEditor);
            g.Dispose();

            return result;
        }

        #endregion

        #region others

        /// <summary>
        /// Gets the cursor associated with the cell type.
        /// </summary>
        /// <param name="o">An object.</param>
        /// <returns>A cursor.</returns>
        public override Cursor GetReservedCursor(object o)
        {
            return base.GetReservedCursor(o);
        }        

        /// <summary>
        /// Returns whether the cell content can overflow into adjacent cells.
        /// </summary>
        /// <returns>A Boolean object.</returns>
        public override bool CanOverflow()
        {
            // Wrapped text stays inside its cell, and only non-wrapped text may overflow into
            // adjacent cells.
            return (this.bWordWrap == false);
        }
        #endregion

        #region ISerializeSupport
        /// <summary>
        /// Serializes the RichTextCellType configuration to XML. Used in designer.
        /// </summary>
        /// <param name="w">XmlWriter to write the XML.</param>
        /// <returns>Returns true on success.</returns>
        public virtual bool Serialize(XmlTextWriter w)
        {
            // Values are written with the invariant culture so they read back the same in any
            // locale. Deserialize lower-cases the boolean text to the form XmlConvert accepts.
            w.WriteElementString("MaxLength", this.maxLen.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this.AllowArrowKeysMoveActiveCell, "AllowArrowKeysMoveActiveCell", w);
            w.WriteElementString("Multiline", this.bMultiline.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("WordWrap", this.bWordWrap.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("ReadOnly", this.bReadOnly.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("Static", this.bStatic.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this.sb, "ScrollBars", w);
            // BackgroundImage is written only when set; when it is absent, Deserialize leaves the
            // field unchanged.
            if (this.backgroundPict != null)
                Serializer.SerializeObject(this.backgroundPict, "BackgroundImage", w);
            return true;
        }

        /// <summary>
        /// Deserializes the RichTextCellType configuration from an XML stream. Used in designer.
        /// </summary>
        /// <param name="r">XmlNodeReader to read from.</param>
        /// <returns>Returns true on success.</returns>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            // Each flag marks which element's text node is being read, and the matching end tag
            // clears it.
            bool doRead = true;
            bool isMaxLength = false;
            bool isMultiline = false;
            bool isWordWrap = false;
            bool isReadOnly = false;
            bool isStatic = false;
            bool isScrollBars = false;
            bool isAllowArrow = false;
            // An empty element leaves all settings unchanged.
            if (r.IsEmptyElement)
                return true;
            // doRead false means the nested picture deserializer has already moved the reader, so
            // that node is handled without reading again. The loop ends when Read returns false.
            while (doRead ? r.Read() : true)
            {
                doRead = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Text:
                        {
                            if (isMaxLength)
                            {
                                // Values go through the public setters, so a negative MaxLength is
                                // ignored and a live editor is updated.
                                this.MaxLength = XmlConvert.ToInt32(r.Value);
                            }
                            else if (isMultiline)
                            {
                                this.Multiline = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else if (isWordWrap)
                            {
                                this.WordWrap = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else if (isReadOnly)
                            {
                                this.ReadOnly = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else if (isStatic)
                            {
                                this.Static = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else if (isScrollBars)
                            {
                                this.ScrollBars = (RichTextBoxScrollBars)Serializer.DeserializeEnumValue(r.Value, typeof(RichTextBoxScrollBars));
                            }
                            if (isAllowArrow)
                            {
                                this.AllowArrowKeysMoveActiveCell = (FlagArrowKeys)Serializer.DeserializeEnumValue(r.Value, typeof(FlagArrowKeys));
                            }
                            break;
                        }
                    case XmlNodeType.Element:
                        {
                            if (r.Name.Equals("BackgroundImage"))
                            {
                                // The picture deserializer consumes the BackgroundImage subtree
                                // itself.
                                this.backgroundPict = (Picture)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Picture));

                                //DD 899213 - should set doRead back to false is there is already descendant elements
                                doRead = false;
                            } 
                            else if (r.Name.Equals("MaxLength"))
                            {
                                isMaxLength = true;
                            } 
                            else if (r.Name.Equals("Multiline"))
                            {
                                isMultiline = true;
                            }
                            else if (r.Name.Equals("WordWrap"))
                            {
                                isWordWrap = true;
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
                                isScrollBars = true;
                            }
                            else if (r.Name.Equals("AllowArrowKeysMoveActiveCell"))
                            {
                                isAllowArrow = true;
                            }
                            break;
                        }
                    case XmlNodeType.EndElement:
                        {
                            // Only the end tag of the element currently being read clears its
                            // flag.
                            if (isMaxLength && r.Name.Equals("MaxLength")) isMaxLength = false;
                            else if (isMultiline && r.Name.Equals("Multiline")) isMultiline = false;
                            else if (isWordWrap && r.Name.Equals("WordWrap")) isWordWrap = false;
                            else if (isReadOnly && r.Name.Equals("ReadOnly")) isReadOnly = false;
                            else if (isStatic && r.Name.Equals("Static")) isStatic = false;
                            else if (isScrollBars && r.Name.Equals("ScrollBars")) isScrollBars = false;
                            else if (isAllowArrow)
                            {
                                if (r.Name.Equals("AllowArrowKeysMoveActiveCell")) isAllowArrow = false;
                            }
                            break;
                        }
                }
            }
            return true;
        }

        #endregion

        #region IReuseEditorControl2 Members

        /// <summary>
        /// Initialize the reusable editor control.
        /// </summary>
        /// <param name="control">The editor control.</param>
        /// <param name="appearance">An appearance object.</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        public virtual void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            // Controls of any other type are ignored.
            RichTextEditor c = control as RichTextEditor;
            if (c == null)
                return;

            // The zoom is stored without the appearance scale; for example, zoom 2 with scale 1.25
            // gives 1.6.
            this.zoomFactor = zoomFactor / appearance.ScaleDimensionX;

            // The Enter handler is removed before ClearHandlers and added again, so a reused
            // control carries exactly one subscription.
            c.Enter -= OnEditorEnter;
            c.ClearHandlers();

            c.ScrollBars = RichTextBoxScrollBars.None;
            c.Enter += OnEditorEnter;
            c.VisibleChanged += OnEditorVisibleChanged;

            // A transparent background is replaced with white in the caller's appearance object
            // itself.
            if (appearance.BackColor == Color.Transparent)
            {
                appearance.BackColor = Color.White;
            }
            appearance.RestoreFonts();

            // Applies the cell type's settings and clears any previous value from a reused
            // control.
            SetEditorOptions(c, bReadOnly, this.sb, this.maxLen, bMultiline, bWordWrap, false);

            c.AutoSize = false;

            // set size
            c.ZoomFactor = this.zoomFactor;
            c.BackColor = appearance.BackColor;
            c.Rtf = null;
            c.SetRenderDimensions(-1, -1);
            c.ForeColor = appearance.ForeColor;
            c.SubEditor = subEditor;

            // A missing font is filled in on the appearance itself with System 10 before it is
            // applied to the editor.
            if (appearance.Font == null)
            {
                appearance.Font = new Font("System", 10);
            }
            c.Font = null;
            c.Font = appearance.Font;

            // set the alignment of the text
            int oldSelectionStart = c.SelectionStart;
            int oldSelectionLength = c.SelectionLength;
            c.SelectionStart = 0;
            c.SelectionLength = 0;
            if (appearance.RightToLeft)
            {
                c.RightToLeft = RightToLeft.Yes;
            }
            else
                if (appearance.HorizontalAlignment == CellHorizontalAlignment.Left || appearance.HorizontalAlignment == CellHorizontalAlignment.General)
                {
                    c.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Left;
                }
                else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Center)
                {
                    c.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Center;
                }
                else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Right)
                {
                    c.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Right;
                }

            if (oldSelectionStart >= 0)
                c.SelectionStart = oldSelectionStart;
            if (oldSelectionLength >= 0)
                c.SelectionLength = oldSelectionLength;
            // editorControl is static, so this editor becomes the single active editor seen by
            // every RichTextCellType instance.
            editorControl = c;
            
            //DD 817064 - sporadic side effect of not setting to null at the start
            c.TextChanged -= TextChangedEventHandler;
            c.TextChanged += TextChangedEventHandler;
           
        }

        /// <summary>
        /// Returns whether the specified control can be reused as the editor.
        /// </summary>
        /// <param name="control">The control to check.</param>
        /// <returns>A Boolean object.</returns>
        public bool IsReusable(Control control)
        {
            // Any RichTextEditor can be reused, whatever its previous settings, because
            // InitializeEditorControl resets them.
            return control is RichTextEditor;
        }
        
        /// <summary>
        /// Gets the reusable editor control used to type the cell.
        /// </summary>
        /// <param name="parent">The parent control.</param>
        /// <param name="appearance">An appearance object.</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        /// <returns>A control.</returns>
        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            // Delegates to the base class helper that supplies a reusable editor under the given
            // parent.
            return BaseCellType.GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }

        #endregion
        /// <summary>
        /// The explicit formatter members describe a text-only format: no culture, an empty format
        /// code, zero sections, and false for every content test.
        /// </summary>
        System.Globalization.CultureInfo GrapeCity.Spreadsheet.IFormatter.Culture { get => null; }

        string GrapeCity.Spreadsheet.IFormatter.FormatCode { get => ""; }

        int GrapeCity.Spreadsheet.IFormatter.SectionCount { get => 0; }

        bool GrapeCity.Spreadsheet.IFormatter.ContainsCurrencyFormat(int section)
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.ContainsDateFormat()
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.ContainsDateTimeFormat()
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.ContainsFraction()
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.ContainsGroupSeparator(int section)
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.ContainsNumberFormat(int section)
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.ContainsPercentage(int section)
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.ContainsScientificFormat(int section)
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.ContainsTimeFormat()
        {
            return false;
        }

        GrapeCity.Spreadsheet.FormatResult GrapeCity.Spreadsheet.IFormatter.Format(DateTime dateTimeValue, GrapeCity.Spreadsheet.FormatOptions options)
        {
            // The date is boxed and sent through Format(object), so it takes the ToString path.
            return GrapeCity.Spreadsheet.FormatResult.Create(Format(dateTimeValue), DisplayValueStyle.Default, FormatColorEnum.None);
        }

        GrapeCity.Spreadsheet.FormatResult GrapeCity.Spreadsheet.IFormatter.Format(TimeSpan tsValue, GrapeCity.Spreadsheet.FormatOptions options)
        {
            return GrapeCity.Spreadsheet.FormatResult.Create(Format(tsValue), DisplayValueStyle.Default, FormatColorEnum.None);
        }

        GrapeCity.Spreadsheet.FormatResult GrapeCity.Spreadsheet.IFormatter.Format(double value, GrapeCity.Spreadsheet.FormatOptions options)
        {
            return GrapeCity.Spreadsheet.FormatResult.Create(Format(value), DisplayValueStyle.Default, FormatColorEnum.None);
        }

        GrapeCity.Spreadsheet.FormatResult GrapeCity.Spreadsheet.IFormatter.Format(string strValue, GrapeCity.Spreadsheet.FormatOptions options)
        {
            // String values go through Format, so RTF markup comes back as plain text.
            return GrapeCity.Spreadsheet.FormatResult.Create(Format(strValue), DisplayValueStyle.Default, FormatColorEnum.None);
        }

        GrapeCity.Spreadsheet.FormatResult GrapeCity.Spreadsheet.IFormatter.Format(bool boolValue, GrapeCity.Spreadsheet.FormatOptions options)
        {
            return GrapeCity.Spreadsheet.FormatResult.Create(Format(boolValue), DisplayValueStyle.Default, FormatColorEnum.None);
        }

        GrapeCity.Spreadsheet.FormatResult GrapeCity.Spreadsheet.IFormatter.Format(object value, GrapeCity.Spreadsheet.FormatOptions options)
        {
            return GrapeCity.Spreadsheet.FormatResult.Create(Format(value), DisplayValueStyle.Default, FormatColorEnum.None);
        }

        int GrapeCity.Spreadsheet.IFormatter.GetDecimalPartLength(int section)
        {
            return 0; 
        }

        bool GrapeCity.Spreadsheet.IFormatter.IsDateGeneral()
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.IsExportCustomizable()
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.IsFormattedAsNumeric(double doubleValue)
        {
            return false;
        }

        /// <summary>
        /// Every value is reported as formatted text.
        /// </summary>
        bool GrapeCity.Spreadsheet.IFormatter.IsFormattedAsText(double doubleValue)
        {
            return true;
        }

        bool GrapeCity.Spreadsheet.IFormatter.IsFormattedAsText(object value)
        {
            return true;
        }

        bool GrapeCity.Spreadsheet.IFormatter.IsFormattedColorForNegativeValues()
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.IsFormattedWithDBNum()
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.IsFormattedWithParenthesesForPositiveValues()
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.IsGeneral()
        {
            return false;
        }

        /// <summary>
        /// Parsing into a number format is not supported and always reports failure.
        /// </summary>
        bool GrapeCity.Spreadsheet.IFormatter.Parse(string input, NumberFormatConvertMode mode)
        {
            return false;
        }

        object GrapeCity.Spreadsheet.IFormatter.ParseText(string input)
        {
            // Text parsing uses Parse, so the result is the input cut to MaxLength, or null for
            // empty input.
            return Parse(input);
        }

        #region member variables

        /// <summary>
        /// Static: one active editor shared by all instances. InitializeEditorControl sets it, and
        /// StopEditing and CancelEditing clear it.
        /// </summary>
        private static RichTextEditor editorControl;
        /// <summary>
        /// Used by painting, measuring and RtfCache. Each use reloads its settings and content.
        /// </summary>
        static internal RichTextEditor SharedEditor;
        private bool bMultiline = false;
        bool bWordWrap = false;
        private RichTextBoxScrollBars sb = System.Windows.Forms.RichTextBoxScrollBars.None;
        internal EnumeratedType typeKind;
        private Picture backgroundPict;
        bool bStatic = false;
        private bool bReadOnly = false;
        /// <summary>
        /// The default limit is 255 characters. Parse and IsValid treat 0 as no limit.
        /// </summary>
        private int maxLen = 255;
        private bool adjustQueryFontHeight = true;
        /// <summary>
        /// Set by GetEditorControl and InitializeEditorControl, and read by OnEditorEnter and
        /// SetEditorValue to keep the editor zoom in step.
        /// </summary>
        private float zoomFactor = 1f;
        /// <summary>
        /// dpiPDF is set only while the PDF PaintCell renders into its bitmap.
        /// </summary>
        bool dpiPDF = false;
        float printDpiFactor = 1;

        /// <summary>
        /// Holds the same version number that GetObjectData writes.
        /// </summary>
        private const int serialVer = 3;
        #endregion;

        /// <summary>
        /// Caches the plain text converted from rich text so repeated measuring skips the conversion.
        /// </summary>
        internal static class RtfCache
        {
            /// <summary>
            /// When the entry count exceeds MaxEntries, the cache is rebuilt from the
            /// RecentKeyCount most recently recorded keys.
            /// </summary>
            private const int MaxEntries = 65536;
            private const int RecentKeyCount = 16384;

            /// <summary>
            /// Maps the original string to a pair: the converted plain text, or the string itself
            /// when conversion failed, and whether it parsed as RTF.
            /// </summary>
            private static Dictionary<string, KeyValuePair<string, bool>> entries = new Dictionary<string, KeyValuePair<string, bool>>();
            /// <summary>
            /// Ring of recently used keys. It fills up to RecentKeyCount, and after that nextSlot
            /// marks the next slot to overwrite.
            /// </summary>
            private static List<string> recentKeys = new List<string>();
            private static int nextSlot = 0;

            internal static KeyValuePair<string, bool>? GetCachedEntry(string rtf, bool forceConvert)
            {
                KeyValuePair<string, bool> entry = new KeyValuePair<string, bool>(rtf, false);
                // Null or empty strings are never cached and are reported as not RTF.
                if (string.IsNullOrEmpty(rtf))
                    return entry;

                if (!entries.TryGetValue(rtf, out entry))
                {
                    // With forceConvert, a miss is converted through SharedEditor and the outcome
                    // stored; without it, a miss returns null so the caller can convert.
                    if (forceConvert)
                    {
                        if (SharedEditor == null)
                            SharedEditor = new RichTextEditor(false);
                        try
                        {
                            SharedEditor.Rtf = rtf;
                            AddToCache(rtf, SharedEditor.Text, true);
                        }
                        catch
                        {
                            AddToCache(rtf, rtf, false);
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    // A hit is recorded as recent, so it survives the next trim.
                    MarkRecent(rtf);
                }
                return entry;
            }

            internal static void AddToCache(string rtf, string text, bool isRtf)
            {
                if (string.IsNullOrEmpty(rtf))
                    return;

                // Trimming keeps only the recorded recent keys, with room for 32768 entries, and
                // then the new entry is added.
                if (entries.Count > MaxEntries)
                {
                    Dictionary<string, KeyValuePair<string, bool>> trimmed = new Dictionary<string, KeyValuePair<string, bool>>(32768);
                    for (int i = 0; i < RecentKeyCount; i++)
                    {
                        string key = recentKeys[i];
                        trimmed[key] = entries[key];
                    }
                    entries.Clear();
                    entries = trimmed;
                }
                // Dictionary.Add throws on a duplicate key, so entries are added only after a
                // lookup has missed.
                entries.Add(rtf, new KeyValuePair<string, bool>(text, isRtf));
                MarkRecent(rtf);
            }

            private static void MarkRecent(string rtf)
            {
                // Once 16384 keys are recorded, the next key overwrites slot 0, then slot 1, and
                // so on, wrapping back to 0 after slot 16383.
                if (recentKeys.Count < RecentKeyCount)
                {
                    recentKeys.Add(rtf);
                    return;
                }
                recentKeys[nextSlot] = rtf;
                nextSlot = (nextSlot + 1) % RecentKeyCount;
            }
        }
    }
}
