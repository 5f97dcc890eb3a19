/*
 * Provides the cell editor used for general cells. It filters typed and pasted characters by a
 * character set, and it can let formula text that starts with '=' skip that filter. Spin and arrow
 * buttons step the value or the button index. It also hosts an optional sub editor, either as a
 * modal form or inside a borderless drop-down. ShowSubEditor controls the sub editor. On opening
 * it raises a cancellable SubEditorOpening, copies the textbox text into the sub editor, and hooks
 * owner, focus, popup and message-filter handlers. On closing it removes those handlers and raises
 * SubEditorClosed. Sub editor values flow back through OnSubEditorValueChanged. The
 * suppressTextChanged flag keeps programmatic text changes from marking the editor dirty.
 */
namespace FarPoint.Win.Spread.CellType
{
    using FarPoint.Win;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Model;
    using FarPoint.Win.SuperEdit;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.Serialization;
    using System.Security;
    using System.Security.Permissions;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Cell editor type for the Spread control.
    /// </summary>
    /// <seealso cref="Spread.CellType.CellType" />
    /// <seealso cref="FarPoint.Win.Spread.CellType.CellType" />
    public class GeneralEditor : SuperEditBase
    {
        /// <summary>
        /// ShowSubEditor sets this before the sub editor is shown or torn down. The gripper check,
        /// the mouse handlers and the button actions read it to decide whether a click opens or
        /// closes the sub editor.
        /// </summary>
        internal bool IsSubEditorShown;
        /// <summary>
        /// DataKind changes several behaviours. DateTime makes the spin buttons always use the
        /// integer increment, rejects a leading space, and stores DateTime values from the sub
        /// editor directly. Reset returns it to Integer.
        /// </summary>
        private EnumeratedType dataKind;
        private CharacterSet characterSet;
        /// <summary>
        /// While this is true, OnEditTextChanged skips base processing and clears DirtyFlag. Code
        /// that assigns text programmatically therefore raises it around the assignment.
        /// </summary>
        private bool suppressTextChanged;
        /// <summary>
        /// Excluded from serialization; it is set only through the SubEditor property.
        /// </summary>
        [NonSerialized] private ISubEditor subEditor;
        /// <summary>
        /// A new form is built by each ShowDropDown call, and it is closed and disposed on the
        /// close path of ShowSubEditor.
        /// </summary>
        private DropDownForm dropDownForm;
        private object editorValue;
        private EventHandler subEditorClosed;
        private SubEditorCancelEventHandler subEditorOpening;
        private EventHandler afterFocus;
        internal EditorMessageFilter messageFilter;
        private bool allowFormulaInput;
        /// <summary>
        /// Set by OnEditTextPasting when the pasted text would exceed MaxLength. It is read
        /// afterwards by OnEditTextPasted to raise a size error.
        /// </summary>
        private bool pasteTruncated;
        /// <summary>
        /// Captured in OnMouseDown so that Dispose can detach the LostFocus handler from the same
        /// control instance.
        /// </summary>
        private Control trackedSubEditorControl;
        /// <summary>
        /// Non-null only while a drop-down is open. WndProc uses it to decide whether a forwarded
        /// key message goes to the parent.
        /// </summary>
        private PopupWindowHelper popupHelper;
        /// <summary>
        /// Both ancestors are kept because ShowDropDown subscribes to their events, and the close
        /// path needs the same instances to unsubscribe.
        /// </summary>
        private Control rootControl;
        private Control topLevelControl;
        /// <summary>
        /// Nothing shown resets this, so AfterFocus is raised on the first focus that reaches the
        /// end of OnGotFocus and never again for this instance.
        /// </summary>
        private bool afterFocusRaised;
        /// <summary>
        /// Throttles the parse-error report in HandleValidCharacter. It is cleared after one report
        /// and re-armed by the next valid character.
        /// </summary>
        private bool canReportInvalidCharacter = true;

        /// <summary>
        /// Gets a value indicating whether the selection gripper can be shown; it cannot while the SubEditor is open.
        /// </summary>
        /// <value><c>true</c> if the selection gripper can be shown; otherwise, <c>false</c>.</value>
        public override bool CanShowSelectionGripper
        {
            get
            {
                // OnSubEditorOpening and OnSubEditorClosed hide and show the gripper, and this
                // check keeps it hidden for the whole time the sub editor is open.
                return base.CanShowSelectionGripper && !IsSubEditorShown;
            }
        }

        /// <summary>
        /// Occurs when the <see cref="GeneralEditor.SubEditor" /> closes.
        /// </summary>
        public event EventHandler SubEditorClosed
        {
            // The add and remove accessors use a lock-free loop. They combine the current list
            // with the handler and publish the result only if the field still holds the list that
            // was read, retrying otherwise. Concurrent subscribers therefore cannot overwrite each
            // other.
            add
            {
                EventHandler original = subEditorClosed;
                EventHandler comparand;
                do
                {
                    comparand = original;
                    EventHandler handler = (EventHandler)Delegate.Combine(comparand, value);
                    original = Interlocked.CompareExchange<EventHandler>(ref subEditorClosed, handler, comparand);
                } while (original != comparand);
            }
            remove
            {
                EventHandler original = subEditorClosed;
                EventHandler comparand;
                do
                {
                    comparand = original;
                    EventHandler handler = (EventHandler)Delegate.Remove(comparand, value);
                    original = Interlocked.CompareExchange<EventHandler>(ref subEditorClosed, handler, comparand);
                } while (original != comparand);
            }
        }

        /// <summary>
        /// Occurs when the <see cref="GeneralEditor.SubEditor" /> is opening.
        /// </summary>
        public event SubEditorCancelEventHandler SubEditorOpening
        {
            // Same compare-exchange loop as SubEditorClosed. The delegate type here returns bool,
            // and OnSubEditorOpening uses that result as the cancel decision.
            add
            {
                SubEditorCancelEventHandler original = subEditorOpening;
                SubEditorCancelEventHandler comparand;
                do
                {
                    comparand = original;
                    SubEditorCancelEventHandler handler = (SubEditorCancelEventHandler)Delegate.Combine(comparand, value);
                    original = Interlocked.CompareExchange<SubEditorCancelEventHandler>(ref subEditorOpening, handler, comparand);
                } while (original != comparand);
            }
            remove
            {
                SubEditorCancelEventHandler original = subEditorOpening;
                SubEditorCancelEventHandler comparand;
                do
                {
                    comparand = original;
                    SubEditorCancelEventHandler handler = (SubEditorCancelEventHandler)Delegate.Remove(comparand, value);
                    original = Interlocked.CompareExchange<SubEditorCancelEventHandler>(ref subEditorOpening, handler, comparand);
                } while (original != comparand);
            }
        }

        /// <summary>
        /// Occurs after the editor has received focus.
        /// </summary>
        public event EventHandler AfterFocus
        {
            add
            {
                EventHandler original = afterFocus;
                EventHandler comparand;
                do
                {
                    comparand = original;
                    EventHandler handler = (EventHandler)Delegate.Combine(comparand, value);
                    original = Interlocked.CompareExchange<EventHandler>(ref afterFocus, handler, comparand);
                } while (original != comparand);
            }
            remove
            {
                EventHandler original = afterFocus;
                EventHandler comparand;
                do
                {
                    comparand = original;
                    EventHandler handler = (EventHandler)Delegate.Remove(comparand, value);
                    original = Interlocked.CompareExchange<EventHandler>(ref afterFocus, handler, comparand);
                } while (original != comparand);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralEditor"/> class.
        /// </summary>
        public GeneralEditor()
        {
            // Null is allowed, the caret goes to the selected text on entry, no border is drawn,
            // clipboard shortcut keys work, and the IME mode follows the parent.
            AllowNull = true;
            TextboxPriv.EditModeCursorPosition = EditModeCursorPosition.SelectedText;
            BorderStyle = BorderStyle.None;
            TextboxPriv.AllowClipboardKeys = true;
            // Paired with the unsubscription in Dispose.
            ButtonPriv.MouseUp += ButtonPriv_MouseUp;
            TextboxPriv.ImeMode = ImeMode.Inherit;
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="GeneralEditor"/> is reclaimed by garbage collection.
        /// </summary>
        ~GeneralEditor()
        {
            Dispose(false);
        }

        /// <summary>
        /// Resets to the default values.
        /// </summary>
        public override void Reset()
        {
            // Restores the constructor defaults plus the character set, casing, auto-complete
            // settings, increments, data kind and stored value. Settings that live on the inner
            // textbox are applied only when that textbox exists.
            base.Reset();
            AllowNull = true;
            CharacterSet = CharacterSet.Ascii;
            BorderStyle = BorderStyle.None;
            if (TextboxPriv != null)
            {
                CharacterCasing = CharacterCasing.Normal;
                TextboxPriv.EditModeCursorPosition = EditModeCursorPosition.SelectedText;
                TextboxPriv.AllowClipboardKeys = true;
                TextboxPriv.AutoCompleteMode = AutoCompleteMode.None;
                TextboxPriv.AutoCompleteSource = AutoCompleteSource.None;
                TextboxPriv.AutoCompleteCustomSource = null;
            }
            // These match the field initializers: 1 for the integer part and 0.1 for the decimal
            // part.
            this.integerIncrement = 1f;
            decimalIncrement = 0.1f;
            dataKind = EnumeratedType.Integer;
            EditorValue = null;
        }

        internal void ApplyStringTrimming(StringTrimming trimming)
        {
            StringTrimmingPriv = trimming;
        }

        /// <summary>
        /// Raises the <see cref="SubEditorClosed" /> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs" /> that contains the event data.</param>
        protected virtual void OnSubEditorClosed(EventArgs e)
        {
            // Subscribers run first; the selection gripper hidden during opening is then shown
            // again.
            if (subEditorClosed != null)
            {
                subEditorClosed(this, e);
            }
            ShowSelectionGripper();
        }

        /// <summary>
        /// Raises the <see cref="SubEditorOpening" /> event.
        /// </summary>
        /// <param name="e">A  <see cref="SubEditorCancelEventArgs"/> that contains the event data.</param>
        protected virtual void OnSubEditorOpening(SubEditorCancelEventArgs e)
        {
            // A multicast delegate returns the result of its last handler. With several
            // subscribers, only the last one decides e.Cancel, and any value set earlier on e is
            // overwritten.
            if (subEditorOpening != null)
            {
                e.Cancel = subEditorOpening(this, e);
            }
            // The gripper is hidden only when opening is allowed to go ahead. A cancelled opening
            // leaves it as it was.
            if (!e.Cancel)
            {
                HideSelectionGripper();
            }
        }

        /// <summary>
        /// Raises the <see cref="AfterFocus" /> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs" /> that contains the event data.</param>
        protected virtual void OnAfterFocus(EventArgs e)
        {
            if (afterFocus != null)
            {
                afterFocus(this, e);
            }
        }

        private void ButtonPriv_MouseUp(object sender, MouseEventArgs e)
        {
            // Resets the button element's state after every mouse release on the button part.
            ButtonPriv.SpecialResetState();
        }

        /// <summary>
        /// If true, moves the cell to the next cell when the user presses enter (Return)
        /// in the cell.
        /// </summary>
        /// <value><c>true</c> if [automatic advance]; otherwise, <c>false</c>.</value>
        public override bool AutoAdvance
        {
            get
            {
                // Always false; the setter discards its value, so this editor never auto-advances
                // on Enter.
                return false;
            }
            set
            {
            }
        }

        internal object EditorValue
        {
            get
            {
                return editorValue;
            }
            set
            {
                editorValue = value;
            }
        }

        private float integerIncrement = 1;
        /// <summary>
        /// Gets or sets the amount that the edit portion of the cell increments or decrements when the mouse is clicked on
        /// the cell button. This is used when the GeneralEditor.ButtonStyle value is Conditional or SpinButton.
        /// </summary>
        /// <value>The integer increment.</value>
        public float IntegerIncrement
        {
            get
            {
                return this.integerIncrement;
            }
            set
            {
                this.integerIncrement = value;
            }
        }

        private float decimalIncrement = 0.1f;
        /// <summary>
        /// Gets or sets the number that the edit portion of the cell increments or decrements when the mouse is clicked on
        /// the cell button. This is used when the GeneralEditor.ButtonStyle value is Conditional or SpinButton.
        /// </summary>
        /// <value>The decimal increment.</value>
        public float DecimalIncrement
        {
            get
            {
                return this.decimalIncrement;
            }
            set
            {
                this.decimalIncrement = value;
            }
        }

        /// <summary>
        /// Gets or sets an <see cref="ISubEditor" /> implementation used by the cell object to create and
        /// display a drop-down or a popup type dialog box window.
        /// </summary>
        /// <value>The sub editor.</value>
        public ISubEditor SubEditor
        {
            get
            {
                return subEditor;
            }
            set
            {
                // Closes any open sub editor first, so the value and close-up handlers are
                // detached from the old instance before the field points to the new one.
                ShowSubEditor(false);
                subEditor = value;
            }
        }

        internal void ApplyMaskValue(object value)
        {
            // Acts only when the formatter is a MaskFormatter. It reparses the mask format,
            // assigns the value through the inner SEditTextBox and repaints. With any other
            // formatter the call does nothing.
            if (Formatter is MaskFormatter)
            {
                ((MaskFormatter)Formatter).ParseFormatString();
                ((SEditTextBox)TextboxPriv).Value = value;
                Refresh();
            }
        }

        internal InputTextBox EditorTextBox
        {
            get
            {
                return TextboxPriv;
            }
        }

        /// <summary>
        /// Returns a value indicating what type of key processing the cell type handles.
        /// </summary>
        /// <param name="c">A character.</param>
        /// <returns><c>true</c> if the key is a valid one for this cell; otherwise, <c>false</c>.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool HandleValidKey(int c)
        {
            // Keys the base accepts are kept, except key code 9, which is returned as unhandled.
            // Codes 33 and 34 are claimed only by a multiline textbox. For example, 34 returns
            // true when Multiline is set and false otherwise.
            if (base.HandleValidKey(c))
            {
                if (c == 9)
                {
                    return false;
                }
                return true;
            }
            if ((c == 34) || (c == 33))
            {
                if (TextboxPriv.Multiline)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Read by AllowNewText, by the two-argument HandleValidCharacter and by OnEditTextPasted.
        /// Each of them lets text whose first character is '=' skip character filtering.
        /// </summary>
        internal bool AllowFormulaInput
        {
            get
            {
                return allowFormulaInput;
            }
            set
            {
                allowFormulaInput = value;
            }
        }

        /// <summary>
        /// Determines whether the specified text is acceptable as an edit result.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override bool AllowNewText(string text)
        {
            // With formula input on, any text starting with '=' is accepted without base
            // validation. For example, "=A1+1" passes even if the base rules would reject letters.
            if (AllowFormulaInput && !string.IsNullOrEmpty(text) && (text[0] == '='))
            {
                return true;
            }
            return base.AllowNewText(text);
        }

        /// <summary>
        /// Returns whether the specified character is a valid character for the cell.
        /// </summary>
        /// <param name="c">The character to check.</param>
        /// <param name="handled">The handled.</param>
        /// <returns><c>true</c> if the key is a valid one for this cell; otherwise, <c>false</c>.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool HandleValidCharacter(ref int c, out bool handled)
        {
            // Second chance after the base rejects a character. It applies only for the Ascii set
            // with formula input on. An '=' typed into empty text is accepted. Once the text
            // starts with '=', every later character is accepted too, so "=SUM(" can be typed.
            // Setting handled to false leaves insertion to normal processing.
            bool result = base.HandleValidCharacter(ref c, out handled);
            if (!result && (characterSet == CharacterSet.Ascii) && AllowFormulaInput)
            {
                string text = Text;
                if (string.IsNullOrEmpty(text) ? (c == '=') : text[0] == '=')
                {
                    result = true;
                    handled = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns whether the specified character is a valid character for the cell.
        /// </summary>
        /// <param name="c">The integer value of a character.</param>
        /// <returns><c>true</c> if the key is a valid one for this cell; otherwise, <c>false</c>.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool HandleValidCharacter(ref int c)
        {
            // The result is true when the character is rejected. OnEditTextPasted relies on this
            // meaning and reverts the paste on the first true.
            bool invalid = false;
            switch (characterSet)
            {
                case CharacterSet.AlphaNumeric:
                    // Letters, digits, whitespace, control characters and '.', '-' and ',' pass
                    // only at code 0x100 or below. For example, 0xE9 passes, while a letter above
                    // 0x100 is rejected.
                    if (!((char.IsLetterOrDigit((char)c) || char.IsWhiteSpace((char)c) || char.IsControl((char)c) || ((char)c == '.') || ((char)c == '-') || ((char)c == ',')) && (c <= 0x100)))
                    {
                        invalid = true;
                    }
                    break;

                case CharacterSet.Alpha:
                    // Letters, whitespace and control characters pass, again only at code 0x100 or
                    // below; digits and punctuation are rejected.
                    if (!((char.IsLetter((char)c) || char.IsWhiteSpace((char)c) || char.IsControl((char)c)) && (c <= 0x100)))
                    {
                        invalid = true;
                    }
                    break;

                case CharacterSet.Numeric:
                    // Only digits, control characters, '.' and '-' pass. Whitespace is not listed,
                    // so typing "1 2" rejects the space.
                    if (!((char.IsDigit((char)c) || char.IsControl((char)c) || ((char)c == '.') || ((char)c == '-')) && (c <= 0x100)))
                    {
                        invalid = true;
                    }
                    break;

                case CharacterSet.Hiragana:
                    // Accepted codes are 8, 0x20, 0x3000, 0x30FC, the range 0x3041 to 0x309E, and
                    // control or whitespace characters below 0x100. Every other code, including
                    // ASCII letters, is rejected.
                    invalid = (c != 8) && (c != 0x20) && (c != 0x3000) && (c != 0x30fc) && ((0x3041 > c) || (c > 0x309e)) && ((c >= 0x100) || !char.IsControl((char)c)) && ((c >= 0x100) || !char.IsWhiteSpace((char)c));
                    break;

                case CharacterSet.KatakanaHalf:
                    // Same shape as Hiragana, but the accepted range is 0xFF66 to 0xFF9F, with
                    // only 8 and 0x20 as extra single codes.
                    invalid = (c != 8) && (c != 0x20) && ((0xff66 > c) || (c > 0xff9f)) && ((c >= 0x100) || !char.IsControl((char)c)) && ((c >= 0x100) || !char.IsWhiteSpace((char)c));
                    break;

                case CharacterSet.Katakana:
                    // Accepts 8, 0x20, 0x3000, 0x309B, 0x309C, the range 0x30A1 to 0x30FE, and
                    // control or whitespace characters below 0x100.
                    invalid = (c != 8) && (c != 0x20) && (c != 0x3000) && (c != 0x309b) && (c != 0x309c) && ((0x30a1 > c) || (c > 0x30fe)) && ((c >= 0x100) || !char.IsControl((char)c)) && ((c >= 0x100) || !char.IsWhiteSpace((char)c));
                    break;

                case CharacterSet.KanjiOnly:
                case CharacterSet.KanjiOnlyIME:
                    // Inverted test: only 0x21 to 0x7E and 0xFF61 to 0xFF9F are rejected.
                    // Everything else passes, including 0x20 and control codes.
                    invalid = ((0x21 <= c) && (c <= 0x7e)) || ((0xff61 <= c) && (c <= 0xff9f));
                    break;

                case CharacterSet.AllIME:
                    // Returns at once as accepted. The mask and date checks below are skipped, and
                    // the error-report flag is left unchanged.
                    return false;

                case CharacterSet.Ascii:
                // No per-character limits for Ascii or unknown sets, but the mask and date checks
                // below still apply.
                default:
                    break;
            }
            // A date-time mask with no format string rejects every character, whatever the
            // character set allowed.
            if (((Formatter is MaskFormatter)
               && (((MaskFormatter)Formatter).MaskType == MaskType.DateTimeMask))
               && ((((MaskFormatter)Formatter).FormatString == null) || (((MaskFormatter)Formatter).FormatString.Length == 0)))
            {
                invalid = true;
            }
            // For DateTime data, a space typed into empty text is rejected. A space after other
            // text is left to the character-set result.
            if ((DataKind == EnumeratedType.DateTime)
                && ((((Text == null) || (Text.Length == 0)) && (c == 0x20))))
            {
                invalid = true;
            }
            // Reports only the first of a run of invalid characters. Typing "xy1z" under Numeric
            // raises an error for x, none for y, re-arms on 1, and raises again for z.
            if (canReportInvalidCharacter && invalid)
            {
                OnUserError(new UserErrorEventArgs(UserErrorCode.ParseError, ResourceHolder.Resources.GetString("EditError.InvalidCellData")));
                canReportInvalidCharacter = false;
            }
            else
            {
                canReportInvalidCharacter = true;
            }
            return invalid;
        }

        /// <summary>
        /// Performs when the key is down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="E:Edit.KeyDown" /> event data.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnEditKeyDown(object sender, KeyEventArgs e)
        {
            base.OnEditKeyDown(sender, e);
        }

        /// <summary>
        /// Performs when the text is pasting.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="E:Edit.TextPasting" /> event data.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnEditTextPasting(object sender, CancelEventArgs e)
        {
            // The flag is cleared for every paste so a previous result cannot leak. When the
            // parent is a RalraNo, its m_gj result decides whether the paste is cancelled.
            pasteTruncated = false;
            if ((Parent != null) && (Parent is RalraNo))
            {
                e.Cancel = ((RalraNo)Parent).m_gj();
            }
            if (!e.Cancel)
            {
                string text = Clipboard.GetText();
                TextBox box = sender as TextBox;
                // Predicts truncation as current length plus pasted length minus the selected
                // length replaced. For example, 8 characters with 2 selected, pasting 5 and
                // MaxLength 10 gives 8 + 5 - 2 = 11, which is over 10, so the paste is flagged.
                if (((text != null) && (box != null)) && ((((box.Text.Length + text.Length) - box.SelectionLength) > box.MaxLength)))
                {
                    pasteTruncated = true;
                }
            }
        }

        /// <summary>
        /// Performs when the text is pasted.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="E:Edit.TextPasted" /> event data.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnEditTextPasted(object sender, CancelEventArgs e)
        {
            // Scans the pasted result one character at a time. The first character
            // HandleValidCharacter rejects reverts the whole text and stops the scan. Text
            // starting with '=' skips the scan when formula input is on.
            string text = Text;
            if (!string.IsNullOrEmpty(text))
            {
                if ((!AllowFormulaInput) || (text[0] != '='))
                {
                    for (int i = 0, length = text.Length; i < length; i++)
                    {
                        int c = text[i];
                        if (HandleValidCharacter(ref c))
                        {
                            // The previous suppression state is saved and restored instead of
                            // forced to false. During the revert OnEditTextChanged clears
                            // DirtyFlag, so the revert does not count as an edit.
                            bool previousSuppress = suppressTextChanged;
                            suppressTextChanged = true;
                            if (Formatter == null)
                            {
                                Text = TextboxPriv.UndoText;
                                suppressTextChanged = previousSuppress;
                            }
                            else
                            {
                                Undo();
                                suppressTextChanged = previousSuppress;
                            }
                            break;
                        }
                    }
                }
            }
            // Runs whether or not the paste was reverted. It hands the clipboard data object to
            // the RalraNo parent through m_gl, for the single active cell of the active sheet with
            // all paste options.
            if ((Parent != null) && (Parent is RalraNo))
            {
                RalraNo spread = (RalraNo)Parent;
                SheetView activeSheet = spread.ActiveSheet;
                ClipboardPasteOptions allOptions = ClipboardPasteOptions.All;
                CellRange range = new CellRange(activeSheet.ActiveRowIndex, activeSheet.ActiveColumnIndex, 1, 1);
                ((RalraNo)Parent).m_gl(activeSheet, allOptions, range, Clipboard.GetDataObject());
            }
            if (pasteTruncated)
            {
                // notify if all characters of the pasted string were not inserted to a cell.
                OnUserError(new UserErrorEventArgs(UserErrorCode.SizeError));
            }
        }

        /// <summary>
        /// Performs when the mouse button is up.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="E:MouseUp" /> event data.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnEditMouseUp(object sender, MouseEventArgs e)
        {
            base.OnEditMouseUp(sender, e);
            // For the Button control type, a left-button release on the edit part toggles the sub
            // editor open or closed.
            if ((ControlType == Spread.CellType.ControlType.Button) && (e.Button == MouseButtons.Left))
            {
                ShowSubEditor(!IsSubEditorShown);
            }
        }

        /// <summary>
        /// Performs when the mouse button is down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="E:MouseDown" /> event data.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnEditMouseDown(object sender, MouseEventArgs e)
        {
            base.OnEditMouseDown(sender, e);
            // A left double-click toggles the sub editor. While it is open, any mouse-down, even a
            // single click, toggles it and so closes it.
            if (((e.Button == MouseButtons.Left) && (e.Clicks == 2)) || IsSubEditorShown)
            {
                ShowSubEditor(!IsSubEditorShown);
            }
        }

        /// <summary>
        /// Processes window messages.
        /// </summary>
        /// <param name="m">The Windows <see cref="Message" /> to process.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true), SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        protected override void WndProc(ref Message m)
        {
            // Message 0x100 is the same number SubEditorControl_KeyDown builds. The result is
            // zeroed first. While a drop-down popup helper exists, the message goes to the
            // parent's window target and not to this control; otherwise it reaches the base
            // handler.
            int message = m.Msg;
            if (message == 0x100)
            {
                int keyCode = m.WParam.ToInt32();
                m.Result = new IntPtr(0);
                if ((!IsDisposed && (Parent != null)) && (popupHelper != null))
                {
                    Parent.WindowTarget.OnMessage(ref m);
                    return;
                }
            }
            base.WndProc(ref m);
        }

        private void SubEditorControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (!IsDisposed)
            {
                // Escape, Alt+Up and Alt+Down close the drop-down and repaint. Every other key is
                // rebuilt as message 0x100, with the key code in WParam and a zero LParam, and
                // passed to WndProc.
                if ((e.KeyCode == Keys.Escape) || ((e.KeyCode == Keys.Up || (e.KeyCode == Keys.Down)) && e.Alt))
                {
                    ShowSubEditor(false);
                    Invalidate();
                    return;
                }
            }
            Message msg = new Message();
            msg.Msg = 0x100;
            msg.WParam = new IntPtr((int)e.KeyCode);
            msg.LParam = new IntPtr(0);
            WndProc(ref msg);
        }

        private void SubEditorControl_KeyUp(object sender, KeyEventArgs e)
        {
            // Every key release in the sub editor is marked handled. Tab also closes the sub
            // editor and re-sends a Tab, so the key acts after the drop-down is gone.
            e.Handled = true;
            if (e.KeyCode == Keys.Tab)
            {
                ShowSubEditor(false);
                SendKeys.SendWait("{TAB}");
            }
        }

        private void SubEditorControl_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Typed characters are rebuilt as message 0x102 and passed to WndProc. They are marked
            // handled so the sub editor control does not also act on them.
            Message msg = new Message();
            msg.Msg = 0x102;
            msg.WParam = new IntPtr((int)e.KeyChar);
            msg.LParam = new IntPtr(0);
            WndProc(ref msg);
            e.Handled = true;
        }

        /// <summary>
        /// Performs when the mouse button is down.
        /// </summary>
        /// <param name="e">A <see cref="MouseEventArgs" /> that contains the event data.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The LostFocus handlers are detached before base processing. Focus moving to this
            // editor during the click must not count as leaving the drop-down and close it.
            if (IsSubEditorShown && (dropDownForm != null))
            {
                trackedSubEditorControl = subEditor.GetSubEditorControl();
                if (trackedSubEditorControl != null)
                {
                    trackedSubEditorControl.LostFocus -= new EventHandler(SubEditorControl_LostFocus);
                }
                dropDownForm.LostFocus -= new EventHandler(DropDownForm_LostFocus);
                foreach (Control control in dropDownForm.Controls)
                {
                    control.LostFocus -= new EventHandler(DropDownForm_LostFocus);
                }
            }
            if (Parent == null)
            {
                return;
            }
            // Once the base has handled the click, focus returns to the sub editor control and the
            // handlers are attached again. Each += is preceded by -=, so repeated clicks never
            // stack duplicate handlers.
            base.OnMouseDown(e);
            if (IsSubEditorShown && (dropDownForm != null))
            {
                trackedSubEditorControl = subEditor.GetSubEditorControl();
                if (trackedSubEditorControl != null)
                {
                    trackedSubEditorControl.Focus();
                    trackedSubEditorControl.LostFocus -= new EventHandler(SubEditorControl_LostFocus);
                    trackedSubEditorControl.LostFocus += new EventHandler(SubEditorControl_LostFocus);
                }
                dropDownForm.LostFocus -= new EventHandler(DropDownForm_LostFocus);
                dropDownForm.LostFocus += new EventHandler(DropDownForm_LostFocus);
                foreach (Control control in dropDownForm.Controls)
                {
                    control.LostFocus -= new EventHandler(DropDownForm_LostFocus);
                    control.LostFocus += new EventHandler(DropDownForm_LostFocus);
                }
            }
        }

        /// <summary>
        /// Performs an action when the down button is clicked.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void DropDownDefaultAction()
        {
            // Steps the button index down. With wrapping on, an index at ButtonMin jumps to
            // ButtonMax, and the second test uses the old local value, so it does not step
            // further. For example, with Min 0 and Max 5, index 0 becomes 5 and index 3 becomes 2.
            // The sub editor is then toggled and the button state reset.
            int buttonIndex = ButtonIndex;
            if (ButtonWrap && (buttonIndex == ButtonMin))
            {
                ButtonIndex = ButtonMax;
            }
            if (buttonIndex > ButtonMin)
            {
                ButtonIndex = --buttonIndex;
            }
            ShowSubEditor(!IsSubEditorShown);
            ButtonPriv.SpecialResetState();
        }

        /// <summary>
        /// Performs an action when the up button is clicked.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void PopUpDefaultAction()
        {
            // Mirror of DropDownDefaultAction. With Min 0 and Max 5 and wrapping on, index 5
            // becomes 0 and index 2 becomes 3. It then toggles the sub editor without resetting
            // the button state.
            int buttonIndex = ButtonIndex;
            if (ButtonWrap && (buttonIndex == ButtonMax))
            {
                ButtonIndex = ButtonMin;
            }
            if (buttonIndex < ButtonMax)
            {
                ButtonIndex = ++buttonIndex;
            }
            ShowSubEditor(!IsSubEditorShown);
        }

        /// <summary>
        /// Performs the default action associated with spinning the button up,
        /// away from the default position.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void SpinUpDefaultAction()
        {
            // The index step matches PopUpDefaultAction. The text value is then stepped by the
            // inner textbox, which receives ButtonWrap so it can apply its own wrapping.
            int buttonIndex = ButtonIndex;
            if (ButtonWrap && (buttonIndex == ButtonMax))
            {
                ButtonIndex = ButtonMin;
            }
            if (buttonIndex < ButtonMax)
            {
                ButtonIndex = ++buttonIndex;
            }
            if (TextboxPriv != null)
            {
                // DateTime values first take the editor text into the inner textbox, then always
                // step by the integer increment.
                if (DataKind == EnumeratedType.DateTime)
                {
                    TextboxPriv.Text = Text;
                    TextboxPriv.Increment(this.integerIncrement, ButtonWrap);
                }
                else
                {
                    // Other values step by the integer or the decimal increment depending on the
                    // caret. For example, in "12.34" with the caret after the point, the step is
                    // DecimalIncrement (0.1 by default).
                    TextboxPriv.Increment(IsCaretInIntegerPortion() ? this.integerIncrement : decimalIncrement, ButtonWrap);
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Determines whether the caret is in integer portion of the cell text.
        /// </summary>
        /// <returns><c>true</c> if the caret is in integer portion of the cell text; otherwise, <c>false</c>.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool IsCaretInIntegerPortion()
        {
            // Defaults to true, and stays true without a formatter. The caret counts as decimal
            // only when two things hold: it is at or past the first input position after the
            // formatter's initial position, and it is strictly after the decimal separator from
            // the formatter's region settings. In "12.34", with the separator at index 2, caret 3
            // gives false and caret 2 gives true. Text without a separator always gives true.
            bool inIntegerPortion = true;
            if ((TextboxPriv != null) && ((SEditTextBox)TextboxPriv).Formatter != null)
            {
                var initialInputPos = ((SEditTextBox)TextboxPriv).Formatter.ManageInput.GetInitialInputPos(TextboxPriv.Text);
                int position = ((SEditTextBox)TextboxPriv).Formatter.ManageInput.GetNextInputPos(TextboxPriv.Text, initialInputPos, 1);
                if (SelectionStart >= position)
                {
                    int index = TextboxPriv.Text.IndexOf(((SEditTextBox)TextboxPriv).Formatter.RegionSettings.DecimalSeparator);
                    if ((index != -1) && (SelectionStart > index))
                    {
                        inIntegerPortion = false;
                    }
                }
            }
            return inIntegerPortion;
        }

        internal EnumeratedType DataKind
        {
            get
            {
                return dataKind;
            }
            set
            {
                dataKind = value;
            }
        }

        /// <summary>
        /// The owner Move, MouseDown, Closing and HandleDestroyed handlers all close the sub
        /// editor, unless this editor is already disposed.
        /// </summary>
        private void Owner_MouseDown(object sender, MouseEventArgs e)
        {
            if (!IsDisposed)
            {
                ShowSubEditor(false);
            }
        }

        private void Owner_Move(object sender, EventArgs e)
        {
            if (!IsDisposed)
            {
                ShowSubEditor(false);
            }
        }

        private void Owner_Closing(object sender, CancelEventArgs e)
        {
            if (!IsDisposed)
            {
                ShowSubEditor(false);
            }
        }

        private void ShowDropDown(Control subEditorControl)
        {
            // The drop-down button element is shown checked and selected while the drop-down is
            // open.
            ButtonPriv.dropDown.State = (ElementState.IsChecked | ElementState.IsSelected);
            // LostFocus handlers from an earlier drop-down form are removed before the field is
            // replaced, so that form no longer reaches this editor.
            if (dropDownForm != null)
            {
                dropDownForm.LostFocus -= new EventHandler(DropDownForm_LostFocus);
                foreach (Control child in dropDownForm.Controls)
                {
                    child.LostFocus -= new EventHandler(DropDownForm_LostFocus);
                }
            }
            // A borderless form with manual placement and no caption buttons, taskbar entry or
            // automatic scaling. Its font matches the editor.
            dropDownForm = new DropDownForm();
            dropDownForm.FormBorderStyle = FormBorderStyle.None;
            dropDownForm.MaximizeBox = false;
            dropDownForm.MinimizeBox = false;
            dropDownForm.ControlBox = false;
            dropDownForm.AutoScaleMode = AutoScaleMode.None;
            dropDownForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            dropDownForm.ShowInTaskbar = false;
            dropDownForm.Font = Font;
            // The handle is created before key handlers are attached. The key handlers are removed
            // again on the close path of ShowSubEditor.
            subEditorControl.CreateControl();
            subEditorControl.KeyDown += new KeyEventHandler(SubEditorControl_KeyDown);
            subEditorControl.KeyUp += new KeyEventHandler(SubEditorControl_KeyUp);
            subEditorControl.KeyPress += new KeyPressEventHandler(SubEditorControl_KeyPress);
            Control owner = null;
            // Walks up to the outermost parent. If that parent is a Form it owns the drop-down,
            // and its Move and MouseDown close the drop-down.
            rootControl = Parent;
            while (rootControl.Parent != null)
            {
                rootControl = rootControl.Parent;
            }
            if (rootControl is Form)
            {
                dropDownForm.Owner = (Form)rootControl;
            }
            owner = rootControl;
            rootControl.Move += new EventHandler(Owner_Move);
            rootControl.MouseDown += new MouseEventHandler(Owner_MouseDown);
            // When the top-level control differs from the outermost parent, it is also watched,
            // including for handle destruction, and a top-level Form becomes the owner. Otherwise
            // the field is cleared so the close path skips it.
            topLevelControl = TopLevelControl;
            if ((rootControl != topLevelControl) && (topLevelControl != null))
            {
                topLevelControl.Move += new EventHandler(Owner_Move);
                topLevelControl.HandleDestroyed += new EventHandler(Owner_HandleDestroyed);
                topLevelControl.MouseDown += new MouseEventHandler(Owner_MouseDown);
                if (topLevelControl is Form)
                {
                    dropDownForm.Owner = (Form)topLevelControl;
                    if (owner == null)
                    {
                        owner = topLevelControl;
                    }
                }
            }
            else
            {
                topLevelControl = null;
            }
            if ((owner != null) && (owner is Form))
            {
                ((Form)owner).Closing += new CancelEventHandler(Owner_Closing);
            }
            // Placed at a far negative position while it is sized and shown. The real location is
            // set only after the final size is known.
            dropDownForm.SetDesktopLocation(-32000, -32000);
            // A calculator control is scaled before its size is read and has auto-size suspended
            // once shown. The close path restores its scale.
            CalculatorControl calculator = subEditorControl as CalculatorControl;
            if (calculator != null)
            {
                calculator.ApplyScale();
            }
            // The size is read before the control is added. The form takes only the control's
            // height before the popup is shown and the full size afterwards.
            Size size = subEditorControl.Size;
            dropDownForm.Size = new Size(dropDownForm.Size.Width, size.Height);
            dropDownForm.Controls.Add(subEditorControl);
            subEditorControl.Location = new Point(0, 0);
            subEditorControl.Visible = true;
            dropDownForm.TopMost = true;
            // The popup helper is attached to the owner's handle. Its cancel and close
            // notifications route to ShowSubEditor(false), and the close path releases it.
            popupHelper = new PopupWindowHelper(this);
            popupHelper.AssignHandle(owner.Handle);
            popupHelper.PopupCancel += new PopupCancelEventHandler(PopupHelper_PopupCancel);
            popupHelper.PopupClosed += new PopupClosedEventHandler(PopupHelper_PopupClosed);
            popupHelper.ShowPopup(owner, dropDownForm, new Point(-32000, -32000));
            if (calculator != null)
            {
                calculator.SuspendAutoSize();
            }
            dropDownForm.Size = size;
            if (subEditorControl != null)
            {
                subEditorControl.Dock = DockStyle.Fill;
            }
            // Keeps the editor text visibly selected while focus sits in the drop-down.
            TextboxPriv.HideSelection = false;
            TextboxPriv.SelectAll();
            dropDownForm.Location = GetDropDownLocation(subEditorControl);
            // The application-wide filter stays installed until the close path removes it.
            messageFilter = new EditorMessageFilter(this);
            Application.AddMessageFilter(messageFilter);
            dropDownForm.BringToFront();
            // Detaches any LostFocus handlers first, so the attach below leaves exactly one
            // handler per control.
            if (dropDownForm != null)
            {
                subEditorControl = subEditor.GetSubEditorControl();
                if (subEditorControl != null)
                {
                    subEditorControl.LostFocus -= new EventHandler(SubEditorControl_LostFocus);
                }
                dropDownForm.LostFocus -= new EventHandler(DropDownForm_LostFocus);
                foreach (Control child in dropDownForm.Controls)
                {
                    child.LostFocus -= new EventHandler(DropDownForm_LostFocus);
                }
            }
            // Focus moves into the sub editor before the LostFocus handlers are attached, so this
            // focus change cannot close it. UserControl children have their own child controls
            // hooked too, but only one level deep.
            subEditorControl.Focus();
            subEditorControl.LostFocus += new EventHandler(SubEditorControl_LostFocus);
            dropDownForm.LostFocus += new EventHandler(DropDownForm_LostFocus);
            foreach (Control child in dropDownForm.Controls)
            {
                child.LostFocus += new EventHandler(DropDownForm_LostFocus);
                if (child is UserControl)
                {
                    foreach (Control grandChild in child.Controls)
                    {
                        grandChild.LostFocus += new EventHandler(DropDownForm_LostFocus);
                    }
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:LocationChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
        protected override void OnLocationChanged(EventArgs e)
        {
            // Keeps an open drop-down attached to the editor when the editor moves. Sub editors
            // that are Forms are not moved.
            base.OnLocationChanged(e);
            if (IsSubEditorShown && (dropDownForm != null) && dropDownForm.Visible)
            {
                Control editorControl = null;
                if (subEditor != null)
                {
                    Control control = subEditor.GetSubEditorControl();
                    editorControl = control;
                    if ((control != null) && !(editorControl is Form))
                    {
                        dropDownForm.Location = GetDropDownLocation(editorControl);
                    }
                }
            }
        }

        private Point GetDropDownLocation(Control subEditorControl)
        {
            // Vertical placement: the drop-down goes below the editor unless it would pass the
            // working area's bottom. In that case it goes above when the working area is taller
            // than the control plus 1. For example, an area at Y 0 with height 1000, an editor at
            // Y 900 with height 20 and a control height of 200 gives 900 + 20 + 200 + 1 = 1121,
            // which is over 1000, so y = 900 - 200 + 1 = 701.
            Rectangle rectangle = RectangleToScreen(ClientRectangle);
            Rectangle workingArea = Screen.GetWorkingArea(this);
            Point location = subEditor.GetLocation(rectangle);
            int x = 0;
            int y = 0;
            if ((((rectangle.Y + rectangle.Height) + subEditorControl.Size.Height) + 1) > (workingArea.Y + workingArea.Height))
            {
                if (workingArea.Height > (subEditorControl.Size.Height + 1))
                {
                    y = (rectangle.Y - subEditorControl.Size.Height) + 1;
                }
                else
                {
                    y = rectangle.Y + rectangle.Height;
                }
            }
            else
            {
                y = rectangle.Y + rectangle.Height;
            }
            // Horizontal placement depends on RightToLeft. For left-to-right, if the editor's
            // right edge plus the control width plus 1 passes the area's right edge, the form's
            // right edge aligns with the editor's right edge. For example, an area of width 1280,
            // an editor at X 1200 with width 60 and a form width of 150 gives x = 1260 - 150 =
            // 1110.
            int left = workingArea.X;
            if (subEditorControl.RightToLeft == RightToLeft.Yes)
            {
                if (((rectangle.X + rectangle.Width) - subEditorControl.Size.Width) - 1 < left)
                {
                    if (workingArea.Width > (subEditorControl.Size.Width + 1))
                    {
                        x = rectangle.X - 1;
                    }
                    else
                    {
                        x = rectangle.Right - dropDownForm.Size.Width;
                    }
                }
                else
                {
                    x = rectangle.Right - dropDownForm.Size.Width;
                }
            }
            else if (((rectangle.X + rectangle.Width) + subEditorControl.Size.Width) + 1 > (workingArea.X + workingArea.Width))
            {
                if (workingArea.Width > (subEditorControl.Size.Width + 1))
                {
                    x = rectangle.Right - dropDownForm.Size.Width;
                }
                else
                {
                    x = (rectangle.X - 1);
                }
            }
            else
            {
                x = (rectangle.X - 1);
            }
            // Point.IsEmpty is true only for (0, 0), so the sub editor's location overrides only
            // for other points. A coordinate of -1 keeps the computed value. For example, (-1, 50)
            // keeps x and sets y to 50.
            if (!location.IsEmpty)
            {
                x = location.X == -1 ? x : location.X;
                y = location.Y == -1 ? y : location.Y;
            }
            // Clamps to the working area: first against the right edge, then against the left
            // edge, which wins when the form is wider than the area. The last check repeats the
            // right clamp for right-to-left controls.
            if ((x + dropDownForm.Size.Width) > (workingArea.X + workingArea.Width))
            {
                x = (workingArea.X + workingArea.Width) - dropDownForm.Size.Width;
            }
            if (x < left)
            {
                x = left;
            }
            if (((x + dropDownForm.Size.Width) > (workingArea.X + workingArea.Width)) && (subEditorControl.RightToLeft == RightToLeft.Yes))
            {
                x = (workingArea.X + workingArea.Width) - dropDownForm.Size.Width;
            }
            return new Point(x, y);
        }

        private void PopupHelper_PopupClosed(object sender, PopupClosedEventArgs e)
        {
            ShowSubEditor(false);
        }

        /// <summary>
        /// A popup cancel outside the button closes the sub editor. Over the button in touch mode,
        /// the sub editor closes only if a button is shown and the cursor lies outside its
        /// rectangle. Over the button without touch, the cancel is refused, so the button's own
        /// click toggles the sub editor.
        /// </summary>
        private void PopupHelper_PopupCancel(object sender, PopupCancelEventArgs e)
        {
            if (!IsMouseOverButton())
            {
                ShowSubEditor(false);
            }
            else
            {
                if ((Parent is ITouchStatusProvider) && (Parent as ITouchStatusProvider).IsTouchStatus)
                {
                    if (ButtonStyle != ButtonStyle.None)
                    {
                        if (!RectangleToScreen(ButtonPriv.Rectangle).Contains(e.CursorLocation))
                        {
                            ShowSubEditor(false);
                            return;
                        }
                    }
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        private void Owner_HandleDestroyed(object sender, EventArgs e)
        {
            if (!IsDisposed)
            {
                ShowSubEditor(false);
            }
        }

        /// <summary>
        /// Shows the or hides the <see cref="SubEditor" />.
        /// </summary>
        /// <param name="bShow">Set to <c>true</c> to display; otherwise, set to <c>false</c> to hide
        /// the calendar.</param>
        public virtual void ShowSubEditor(bool bShow)
        {
            // Does nothing without a sub editor, for the ComboBox and TextBox control types, or
            // when the sub editor has no control.
            if ((subEditor == null) || (ControlType == ControlType.ComboBox) || (ControlType == ControlType.TextBox))
            {
                return;
            }
            Control subEditorControl = subEditor.GetSubEditorControl();
            if (subEditorControl == null)
            {
                return;
            }
            // Opening raises SubEditorOpening first. A cancel, or the editor being disposed by a
            // handler, stops before any state changes. A close request while nothing is shown
            // returns at once.
            if (bShow && !IsSubEditorShown)
            {
                SubEditorCancelEventArgs e = new SubEditorCancelEventArgs();
                OnSubEditorOpening(e);
                if ((e.Cancel || IsDisposed) || Disposing)
                {
                    return;
                }
            }
            else if (!bShow && !IsSubEditorShown)
            {
                return;
            }
            // Set before the sub editor is shown. ShowDialog below is modal, so code running
            // during it already sees the editor as open.
            IsSubEditorShown = bShow;
            if (bShow)
            {
                Rectangle rectangle = RectangleToScreen(ClientRectangle);
                Rectangle parentRectangle = ((Control)this).Parent.RectangleToScreen(((Control)this).Parent.ClientRectangle);
                // Value and close-up notifications are subscribed for the open period and removed
                // on the close path.
                subEditor.ValueChanged += new EventHandler(OnSubEditorValueChanged);
                subEditor.CloseUp += new EventHandler(SubEditor_CloseUp);
                // Sub editors that implement ISubEditorParentInfo get a reference back to this
                // editor.
                ISubEditorParentInfo info = subEditor as ISubEditorParentInfo;
                if (info != null)
                {
                    info.EditorControl = this;
                }
                if (subEditorControl is ListSubEditor)
                {
                    RalraNo spread = (RalraNo)subEditorControl;
                    // Assigns a new CellEditor for the root workbook's gv before the control is
                    // shown.
                    spread.GetRootWorkbook().gv = new CellEditor(spread.GetRootWorkbook());
                }
                subEditorControl.Size = subEditor.GetPreferredSize();
                // Form sub editors open as a modal dialog. They are placed at the sub editor's
                // location, or just below the editor when that location is empty. Their Closed
                // event routes to the same close-up handler. The value is set before ShowDialog,
                // which blocks until the form closes.
                if (subEditorControl is Form)
                {
                    Form form = (Form)subEditorControl;
                    form.Closed += new EventHandler(SubEditor_CloseUp);
                    Point location = subEditor.GetLocation(rectangle);
                    if (location.IsEmpty)
                    {
                        form.SetDesktopLocation(rectangle.X, rectangle.Y + rectangle.Height);
                    }
                    else
                    {
                        form.SetDesktopLocation(location.X, location.Y);
                    }
                    form.StartPosition = FormStartPosition.Manual;
                    form.ShowInTaskbar = false;
                    // Non-empty text with a formatter is parsed back from its formatted form
                    // before being handed over. Otherwise the raw text, possibly empty, is handed
                    // over.
                    if ((TextboxPriv.Formatter != null) && (TextboxPriv.Text != null) && (TextboxPriv.Text.Length != 0))
                    {
                        subEditor.SetValue(TextboxPriv.Formatter.FromFormattedString(TextboxPriv.Text));
                    }
                    else
                    {
                        subEditor.SetValue(TextboxPriv.Text);
                    }
                    form.ShowDialog(TopLevelControl);
                    form.BringToFront();
                }
                else
                {
                    // The drop-down path builds and shows the host form first and only then passes
                    // in the value.
                    ShowDropDown(subEditorControl);
                    if ((TextboxPriv.Formatter != null) && (TextboxPriv.Text != null) && (TextboxPriv.Text.Length != 0))
                    {
                        subEditor.SetValue(TextboxPriv.Formatter.FromFormattedString(TextboxPriv.Text));
                    }
                    else
                    {
                        subEditor.SetValue(TextboxPriv.Text);
                    }
                }
            }
            else if (subEditor != null)
            {
                // The Closed handler is removed before Close, so closing the form here does not
                // re-enter SubEditor_CloseUp.
                subEditor.ValueChanged -= new EventHandler(OnSubEditorValueChanged);
                subEditor.CloseUp -= new EventHandler(SubEditor_CloseUp);
                if (subEditorControl is Form)
                {
                    Form form2 = (Form)subEditorControl;
                    form2.Closed -= new EventHandler(SubEditor_CloseUp);
                    form2.Close();
                }
                else
                {
                    // Key and focus handlers always come off the control. The rest of the teardown
                    // runs only while the control still sits on a Form and a drop-down form
                    // exists.
                    subEditorControl.KeyDown -= new KeyEventHandler(SubEditorControl_KeyDown);
                    subEditorControl.KeyUp -= new KeyEventHandler(SubEditorControl_KeyUp);
                    subEditorControl.KeyPress -= new KeyPressEventHandler(SubEditorControl_KeyPress);
                    subEditorControl.LostFocus -= new EventHandler(SubEditorControl_LostFocus);
                    if ((subEditorControl.Parent is Form) && (dropDownForm != null))
                    {
                        // Removes the subscriptions ShowDropDown made on the top-level and
                        // outermost controls, then clears both fields.
                        if (topLevelControl != null)
                        {
                            topLevelControl.Move -= new EventHandler(Owner_Move);
                            topLevelControl.HandleDestroyed -= new EventHandler(Owner_HandleDestroyed);
                            topLevelControl.MouseDown -= new MouseEventHandler(Owner_MouseDown);
                            if (topLevelControl is Form)
                            {
                                ((Form)topLevelControl).Closing -= new CancelEventHandler(Owner_Closing);
                            }
                            topLevelControl = null;
                        }
                        if (rootControl != null)
                        {
                            rootControl.Move -= new EventHandler(Owner_Move);
                            rootControl.MouseDown -= new MouseEventHandler(Owner_MouseDown);
                            if (rootControl is Form)
                            {
                                ((Form)rootControl).Closing -= new CancelEventHandler(Owner_Closing);
                            }
                            rootControl = null;
                        }
                        foreach (Control child in dropDownForm.Controls)
                        {
                            child.LostFocus -= new EventHandler(DropDownForm_LostFocus);
                            if (child is UserControl)
                            {
                                foreach (Control grandChild in child.Controls)
                                {
                                    grandChild.LostFocus -= new EventHandler(DropDownForm_LostFocus);
                                }
                            }
                        }
                        dropDownForm.LostFocus -= new EventHandler(DropDownForm_LostFocus);
                        // The drop-down form's _a is set only for the duration of the removal and
                        // is cleared in finally even if the removal throws.
                        try
                        {
                            dropDownForm._a = true;
                            dropDownForm.Controls.Remove(subEditorControl);
                        }
                        finally
                        {
                            dropDownForm._a = false;
                        }
                        // Teardown order: close the form, restore calculator scaling, release the
                        // popup helper, dispose the form, and finally remove the message filter
                        // and clear its Owner.
                        dropDownForm.Close();
                        CalculatorControl calculator = subEditorControl as CalculatorControl;
                        if (calculator != null)
                        {
                            calculator.RestoreScale();
                        }
                        if (popupHelper != null)
                        {
                            popupHelper.PopupCancel -= new PopupCancelEventHandler(PopupHelper_PopupCancel);
                            popupHelper.PopupClosed -= new PopupClosedEventHandler(PopupHelper_PopupClosed);
                            popupHelper.ReleaseHandle();
                            popupHelper = null;
                        }
                        dropDownForm.Dispose();
                        if (messageFilter != null)
                        {
                            Application.RemoveMessageFilter(messageFilter);
                            messageFilter.Owner = null;
                            messageFilter = null;
                        }
                    }
                }
                // Raised on both the Form path and the drop-down path once teardown is done.
                OnSubEditorClosed(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sets the dirty flag.
        /// </summary>
        /// <param name="isDirty">If set to <c>true</c> [is dirty].</param>
        internal void SetDirty(bool isDirty)
        {
            DirtyFlag = isDirty;
        }
        /// <summary>
        /// Determines whether the editor control/TextBox have unsaved changes.
        /// </summary>
        /// <returns><c>true</c> if the editor control/TextBox have unsaved changes; otherwise, <c>false</c>.</returns>
        internal bool HasPendingChanges()
        {
            // Pending when the inner textbox reports Modified or the editor's DirtyFlag is set.
            return TextboxPriv.Modified || DirtyFlag;
        }

        private void SubEditor_CloseUp(object sender, EventArgs e)
        {
            // A month calendar that is not dirty still has its value pushed into the textbox
            // before closing. After closing, a disposed editor stops. Otherwise the caret position
            // is reset to -1 and the editor takes focus and repaints.
            if ((subEditor is SpreadDropDownMonthCalendar) && !((SpreadDropDownMonthCalendar)subEditor).IsDirty)
            {
                OnSubEditorValueChanged(null, EventArgs.Empty);
            }
            ShowSubEditor(false);
            if (IsDisposed)
            {
                return;
            }
            TextboxPriv.LastCaretPos = -1;
            Focus();
            Invalidate();
        }

        /// <summary>
        /// Handles the <see cref="E:ValueChanged" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
        internal virtual void OnSubEditorValueChanged(object sender, EventArgs e)
        {
            try
            {
                // A DateTime value for DateTime data goes straight into the textbox. Other
                // non-null values with a formatter are first checked by converting their string
                // form. A null parse raises an InvalidValue error and leaves the text unchanged.
                // Any exception is swallowed, and the textbox is updated in every case.
                object value = subEditor.GetValue();
                if ((dataKind == EnumeratedType.DateTime) && (value is DateTime))
                {
                    TextboxPriv.Value = value;
                }
                else if ((value != null) && (Formatter != null))
                {
                    string text = value.ToString();
                    object parsed = Formatter.FromUnformattedString(text);
                    if ((parsed == null) && (text != null))
                    {
                        OnUserError(new UserErrorEventArgs(UserErrorCode.InvalidValue, ResourceHolder.Resources.GetString("EditError.DataNotAllowed")));
                    }
                    else
                    {
                        TextboxPriv.Value = subEditor.GetValue();
                    }
                }
                else
                {
                    TextboxPriv.Value = value;
                }
            }
            catch
            {
            }
            if (TextboxPriv != null)
            {
                TextboxPriv.Update();
            }
        }

        /// <summary>
        /// Performs the default action associated with spinning the button down,
        /// away from the default position.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void SpinDownDefaultAction()
        {
            // Mirror of SpinUpDefaultAction with negated increments. With Min 0 and Max 5 and
            // wrapping on, index 0 becomes 5. In "12.34" with the caret in the integer part, the
            // value steps by -IntegerIncrement.
            int buttonIndex = ButtonIndex;
            if (ButtonWrap && (buttonIndex == ButtonMin))
            {
                ButtonIndex = ButtonMax;
            }
            if (buttonIndex > ButtonMin)
            {
                ButtonIndex = --buttonIndex;
            }
            if (TextboxPriv != null)
            {
                if (DataKind == EnumeratedType.DateTime)
                {
                    TextboxPriv.Increment(-this.integerIncrement, ButtonWrap);
                }
                else
                {
                    TextboxPriv.Increment(IsCaretInIntegerPortion() ? -this.integerIncrement : -decimalIncrement, ButtonWrap);
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the characters that can be entered in the GeneralEditor object.
        /// This property is used to limit the types of characters to include in the Validating event.
        /// </summary>
        /// <value>The character set.</value>
        public CharacterSet CharacterSet
        {
            get
            {
                return characterSet;
            }
            set
            {
                // Read by both HandleValidCharacter overloads. Ascii also enables the
                // formula-input second chance.
                characterSet = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a multiline <see cref="TextBox" /> control
        /// should automatically wrap the words to the beginning of the next line when
        /// necessary.
        /// </summary>
        /// <value><c>true</c> if [word wrap]; otherwise, <c>false</c>.</value>
        public bool WordWrap
        {
            get
            {
                return TextboxPriv.WordWrap;
            }
            set
            {
                TextboxPriv.WordWrap = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether text in the text box is read-only.
        /// </summary>
        /// <value><c>true</c> if [read only]; otherwise, <c>false</c>.</value>
        public bool ReadOnly
        {
            get
            {
                return TextboxPriv.ReadOnly;
            }
            set
            {
                TextboxPriv.ReadOnly = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the text
        /// border style in a <see cref="TextBox" /> or similar cell type.
        /// </summary>
        /// <value>The border style.</value>
        public BorderStyle BorderStyle
        {
            get
            {
                return TextboxPriv.BorderStyle;
            }
            set
            {
                // The textbox style is applied when the textbox exists, and a matching painted
                // border is chosen: none for None, a black line for FixedSingle and a lowered
                // bevel for Fixed3D. Any other value leaves the painted border unchanged.
                if (TextboxPriv != null)
                {
                    TextboxPriv.BorderStyle = value;
                }
                switch (value)
                {
                    case BorderStyle.None:
                        Border = new EmptyBorder();
                        break;

                    case BorderStyle.FixedSingle:
                        Border = new LineBorder(Color.Black);
                        break;

                    case BorderStyle.Fixed3D:
                        Border = new BevelBorder(BevelBorderType.Lowered);
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the mode used for automatically completing text.
        /// </summary>
        /// <value>The automatic complete mode.</value>
        public AutoCompleteMode AutoCompleteMode
        {
            get
            {
                return TextboxPriv.AutoCompleteMode;
            }
            set
            {
                TextboxPriv.AutoCompleteMode = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the source of complete strings used for automatic completion.
        /// </summary>
        /// <value>The automatic complete source.</value>
        public AutoCompleteSource AutoCompleteSource
        {
            get
            {
                return TextboxPriv.AutoCompleteSource;
            }
            set
            {
                TextboxPriv.AutoCompleteSource = value;
            }
        }

        /// <summary>
        /// Gets or sets an AutoCompleteSource value of Custom.
        /// The source for completion strings is a single AutoCompleteStringCollection.
        /// </summary>
        /// <value>The automatic complete custom source.</value>
        public AutoCompleteStringCollection AutoCompleteCustomSource
        {
            get
            {
                return TextboxPriv.AutoCompleteCustomSource;
            }
            set
            {
                TextboxPriv.AutoCompleteCustomSource = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a multiline can occur in the string.
        /// </summary>
        /// <value><c>true</c> if multiline; otherwise, <c>false</c>.</value>
        public bool Multiline
        {
            get
            {
                return TextboxPriv.Multiline;
            }
            set
            {
                TextboxPriv.Multiline = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a carriage return character is added
        /// to the text in a multiline text box when the user presses the Enter key.
        /// </summary>
        /// <value><c>true</c> if [accepts return]; otherwise, <c>false</c>.</value>
        public bool AcceptsReturn
        {
            get
            {
                return TextboxPriv.AcceptsReturn;
            }
            set
            {
                TextboxPriv.AcceptsReturn = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the AcceptsArrowKeys value passes arrow key presses.
        /// </summary>
        /// <value>The accepts arrow keys.</value>
        public FarPoint.Win.SuperEdit.AcceptsArrowKeys AcceptsArrowKeys
        {
            get
            {
                return TextboxPriv.AcceptsArrowKeys;
            }
            set
            {
                TextboxPriv.AcceptsArrowKeys = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="T:GeneralEditor" />
        /// character used to mask characters of a password in a single-line <see cref="TextBox" />
        /// control.
        /// </summary>
        /// <value>The password character.</value>
        public char PasswordChar
        {
            get
            {
                return TextboxPriv.PasswordChar;
            }
            set
            {
                TextboxPriv.PasswordChar = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of characters the user can type or paste into the
        /// text box control.
        /// </summary>
        /// <value>The maximum string length.</value>
        public int MaximumLength
        {
            get
            {
                // Also the limit OnEditTextPasting checks when predicting a truncated paste.
                return TextboxPriv.MaxLength;
            }
            set
            {
                TextboxPriv.MaxLength = value;
            }
        }

        /// <summary>
        /// Gets or sets which scroll bars should appear in a multiline <see cref="TextBox" /> control.
        /// </summary>
        /// <value>The scroll bar style.</value>
        public ScrollBars ScrollBars
        {
            get
            {
                return TextboxPriv.ScrollBars;
            }
            set
            {
                TextboxPriv.ScrollBars = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the control modifies the case of characters as they are typed.
        /// </summary>
        /// <value>The character casing.</value>
        public CharacterCasing CharacterCasing
        {
            get
            {
                return TextboxPriv.CharacterCasing;
            }
            set
            {
                TextboxPriv.CharacterCasing = value;
            }
        }

        /// <summary>
        /// Raises the <see cref="E:GotFocus" /> event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnGotFocus(EventArgs e)
        {
            // Focus on an invisible editor is ignored. Empty text is replaced by the formatter's
            // initial text when it has input management, or by null otherwise.
            if (!Visible)
            {
                return;
            }
            if ((Text == null) || (Text.Length == 0))
            {
                string initialText;
                if ((Formatter != null) && (Formatter.ManageInput != null))
                {
                    Formatter.ManageInput.ChangeText(null, out initialText);
                }
                else
                {
                    initialText = null;
                }
                // Under suppression OnEditTextChanged clears DirtyFlag, so the flag is saved
                // before the assignment and restored after it.
                suppressTextChanged = true;
                bool dirtyFlag = DirtyFlag;
                Text = initialText;
                DirtyFlag = dirtyFlag;
                suppressTextChanged = false;
            }
            // Base focus handling runs only when the inner textbox does not already have focus, or
            // when there is no textbox.
            if ((TextboxPriv == null) || ((TextboxPriv != null) && !TextboxPriv.Focused))
            {
                base.OnGotFocus(e);
            }
            if (EditModeCursorPosition == EditModeCursorPosition.MousePosition)
            {
                Point mousePosition = MousePosition;
                // With a right-aligned button and non-centred text, the mouse point is shifted
                // left by the button width before the character under it is found. A negative
                // index puts the caret at 0.
                if (((ButtonStyle != ButtonStyle.None) && (ButtonAlign == ButtonAlign.Right)) && (AlignHorz != HorizontalAlignment.Center))
                {
                    mousePosition.Offset(-ButtonWidth, 0);
                }
                int index = GetCharIndexAtPoint(PointToClient(mousePosition), true);
                TextboxPriv.SelectionStart = index >= 0 ? index : 0;
            }
            if (!afterFocusRaised)
            {
                OnAfterFocus(EventArgs.Empty);
                afterFocusRaised = true;
            }
        }

        /// <summary>
        /// Performs when the textbox's text has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="E:Edit.TextChanged" /> event data.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnEditTextChanged(object sender, EventArgs e)
        {
            // A user edit runs base handling and marks the editor dirty. A suppressed,
            // programmatic change clears the dirty flag.
            if (!suppressTextChanged)
            {
                base.OnEditTextChanged(sender, e);
                DirtyFlag = true;
            }
            else
            {
                DirtyFlag = false;
            }
        }

        private void SubEditorControl_LostFocus(object sender, EventArgs e)
        {
            // The handler detaches itself on each call, so it fires once per attach. It closes the
            // sub editor only when neither the editor nor the sub editor control holds focus. For
            // a RalraNo control, a true gv.p_d on its root workbook keeps the drop-down open.
            Control subEditorControl = subEditor.GetSubEditorControl();
            subEditorControl.LostFocus -= new EventHandler(SubEditorControl_LostFocus);
            if (!ContainsFocus && ((subEditorControl != null) && !subEditorControl.ContainsFocus))
            {
                if (subEditorControl is CalendarSubEditor2)
                {
                    if (!((CalendarSubEditor2)subEditorControl).ContainsFocus)
                    {
                        ShowSubEditor(false);
                        return;
                    }
                }
                else if (subEditorControl is RalraNo)
                {
                    RalraNo spread = (RalraNo)subEditorControl;
                    if (spread.GetRootWorkbook().gv.p_d)
                    {
                        return;
                    }
                    ShowSubEditor(false);
                }
                else
                {
                    ShowSubEditor(false);
                }
            }
        }

        private void DropDownForm_LostFocus(object sender, EventArgs e)
        {
            // Same focus test and RalraNo exception as SubEditorControl_LostFocus. This handler
            // stays attached, because it is hooked on the drop-down form and its children.
            Control subEditorControl = subEditor.GetSubEditorControl();
            if (!ContainsFocus && ((subEditorControl != null) && !subEditorControl.ContainsFocus))
            {
                if (subEditorControl is CalendarSubEditor2)
                {
                    if (!((CalendarSubEditor2)subEditorControl).ContainsFocus)
                    {
                        ShowSubEditor(false);
                        return;
                    }
                }
                else if (subEditorControl is RalraNo)
                {
                    RalraNo spread = (RalraNo)subEditorControl;
                    if (spread.GetRootWorkbook().gv.p_d)
                    {
                        return;
                    }
                    ShowSubEditor(false);
                }
                else
                {
                    ShowSubEditor(false);
                }
            }
        }

        /// <summary>
        /// Returns a <see cref="T:System.Drawing.StringFormat" /> object associated with a specified drawing rectangle.
        /// </summary>
        /// <param name="drawRect">A <see cref="T:Rectangle" /> that represents the clipping rectangle for
        /// the <see cref="T:System.Drawing.StringFormat" />.</param>
        /// <returns>A <see cref="T:System.Drawing.StringFormat" />.</returns>
        protected override StringFormat GetDrawingStringFormat(ref Rectangle drawRect)
        {
            // Right-to-left editors add the right-to-left direction flag to the base string
            // format, so painted text matches the typing direction.
            StringFormat drawingStringFormat = base.GetDrawingStringFormat(ref drawRect);
            if ((drawingStringFormat != null) && (RightToLeft == RightToLeft.Yes))
            {
                drawingStringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            }
            return drawingStringFormat;
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:GeneralEditor"/>
        /// and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c>
        /// to release only unmanaged resources.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup removes the focus handlers this editor attached to a tracked sub
            // editor control and to the drop-down form, plus the button mouse-up handler. It then
            // suppresses the finalizer. The finalizer path only reaches the base.
            if (disposing)
            {
                if (trackedSubEditorControl != null)
                {
                    trackedSubEditorControl.LostFocus -= new EventHandler(SubEditorControl_LostFocus);
                }
                if (dropDownForm != null)
                {
                    dropDownForm.LostFocus -= new EventHandler(DropDownForm_LostFocus);
                    foreach (Control control in dropDownForm.Controls)
                    {
                        control.LostFocus -= new EventHandler(DropDownForm_LostFocus);
                    }
                }
                ButtonPriv.MouseUp -= ButtonPriv_MouseUp;
                GC.SuppressFinalize(this);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Activates the specified control.
        /// </summary>
        /// <param name="directed">if set to <c>true</c> directed.</param>
        /// <param name="forward">if set to <c>true</c> forward.</param>
        protected override void Select(bool directed, bool forward)
        {
            // While the inner textbox has focus, tab navigation is resolved from the outermost
            // ancestor of the form. Forward moves start from the textbox and backward moves from
            // this editor. If nothing is found, the search falls back to GetNextControl(null,
            // false). It stops when it returns to this editor or its textbox.
            if ((TextboxPriv != null) && TextboxPriv.Focused)
            {
                var form = this.FindForm();
                Control container = this;
                if (form != null)
                {
                    container = form;
                }
                while (container.Parent != null)
                {
                    container = container.Parent;
                }
                Control next = null;
                if (forward)
                {
                    next = container.GetNextControl(TextboxPriv, forward);
                }
                else
                {
                    next = container.GetNextControl(this, forward);
                }
                if (next == null)
                {
                    next = container.GetNextControl(null, false);
                }
                if ((next == null) || (next == this) || (next == TextboxPriv))
                {
                    return;
                }
                // Skips controls that are not tab stops or not visible. A RalraNo target is
                // entered through m_ca with the same direction; any other target is selected
                // directly.
                while (true)
                {
                    if (next.TabStop && next.Visible)
                    {
                        if (next is RalraNo)
                        {
                            ((RalraNo)next).m_ca(directed, forward);
                        }
                        else
                        {
                            next.Select();
                        }
                        break;
                    }
                    next = container.GetNextControl(next, forward);
                    if ((next == null) || (next == this) || (next == TextboxPriv))
                    {
                        return;
                    }
                }
            }
            else
            {
                base.Select(directed, forward);
            }
        }

        internal class EditorMessageFilter : IMessageFilter
        {
            /// <summary>
            /// Cleared by ShowSubEditor when the filter is removed.
            /// </summary>
            public GeneralEditor Owner;

            public EditorMessageFilter(GeneralEditor editor)
            {
                Owner = editor;
            }

            /// <summary>
            /// Installed application-wide while a drop-down is open. Message 0x105 with wParam 9
            /// closes the sub editor. It always returns false, so every message still reaches its
            /// target.
            /// </summary>
            public bool PreFilterMessage(ref Message message)
            {
                if (message.Msg == 0x105)
                {
                    int wParam = message.WParam.ToInt32();
                    if (wParam == 9)
                    {
                        Owner.ShowSubEditor(false);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Provides data for the SubEditorOpening event.
        /// </summary>
        public class SubEditorCancelEventArgs : EventArgs
        {
            /// <summary>
            /// Starts as false. OnSubEditorOpening overwrites it with the handlers' result when any
            /// are subscribed.
            /// </summary>
            private bool cancel;

            /// <summary>
            /// Initializes a new instance of the <see cref="SubEditorCancelEventArgs"/> class.
            /// </summary>
            public SubEditorCancelEventArgs()
            {
                cancel = false;
            }

            /// <summary>
            /// Gets or sets a value indicating whether the event should be canceled.
            /// </summary>
            /// <value><c>true</c> if cancel; otherwise, <c>false</c>.</value>
            public bool Cancel
            {
                get
                {
                    return cancel;
                }
                set
                {
                    cancel = value;
                }
            }
        }

        /// <summary>
        /// Creates an event handler for the SubEditorOpening event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SubEditorCancelEventArgs"/> instance containing the event data.</param>
        /// <returns>boolean</returns>
        public delegate bool SubEditorCancelEventHandler(object sender, SubEditorCancelEventArgs e);
    }
}
