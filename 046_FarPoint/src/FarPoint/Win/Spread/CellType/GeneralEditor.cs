using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using FarPoint.Win.Spread.Design;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread;
using FarPoint.Win.SuperEdit;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Represents the editor control used for general text cells. See <see cref="GeneralCellType"/> for more information.
    /// </summary>
    public class GeneralEditor : SuperEditBase
    {
        internal bool SubEditorActive = false;

        private EnumeratedType enumType;
        private CharacterSet characterSet = CharacterSet.Ascii;
        private bool cancelChanged;

        [NonSerialized]
        private ISubEditor subEditor;
        private PaintSuppressForm popupForm;

        private EventHandler subEditorClosed;
        private SubEditorCancelEventHandler subEditorOpening;
        private EventHandler afterFocus;

        internal EditorMessageFilter messageFilter;
        private Control subOpenControl;
        private PopupWindowHelper popupHelper;
        private Control rootParent;
        private Control topLevelParent;
        private bool afterFocusRaised;
        private bool showUserError = true;

        /// <summary>
        /// Initializes a new instance of the GeneralEditor class.
        /// </summary>
        public GeneralEditor()
        {
            AllowNull = true;
            TextboxPriv.EditModeCursorPosition = EditModeCursorPosition.End;
            BorderStyle = BorderStyle.None;
            TextboxPriv.AllowClipboardKeys = true;
            ButtonPriv.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnButtonPrivMouseUp);

            TextboxPriv.ImeMode = ImeMode.Inherit;
        }


        /// <summary>
        /// Destruction
        /// </summary>
        ~GeneralEditor()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Gets whether the selection gripper can be shown; it is hidden while the subeditor is open.
        /// </summary>
        public override bool CanShowSelectionGripper
        {
            // The gripper stays hidden while a sub-editor is open. It is hidden when the
            // sub-editor opens and shown again when it closes.
            get { return base.CanShowSelectionGripper && !this.SubEditorActive; }
        }

        /// <summary>
        /// Reset to default value.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            AllowNull = true;
            CharacterSet = CharacterSet.Ascii;

            BorderStyle = BorderStyle.None;
            if (TextboxPriv != null)
            {
                this.CharacterCasing = CharacterCasing.Normal;
                TextboxPriv.EditModeCursorPosition = EditModeCursorPosition.End;
                TextboxPriv.AllowClipboardKeys = true;
                TextboxPriv.AutoCompleteMode = AutoCompleteMode.None;
                TextboxPriv.AutoCompleteSource = AutoCompleteSource.None;
                TextboxPriv.AutoCompleteCustomSource = null;
            }

            integerIncrement = 1f;
            decimalIncrement = 0.1f;
            enumType = EnumeratedType.None;
            currentValue = null;
        }

        internal void ApplyStringTrimming(StringTrimming stringTrimming)
        {
            StringTrimmingPriv = stringTrimming;
        }


        /// <summary>
        /// Called when the GeneralEditor's subeditor is closed and sends a <see cref="EventArgs"/> that contains the event data.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnSubEditorClosed(EventArgs e)
        {
            if (subEditorClosed != null)
            {
                subEditorClosed.Invoke(this, e);
            }

            ShowSelectionGripper();
        }

        /// <summary>
        /// Called when the GeneralEditor's subeditor is about to open and sends a <see cref="GeneralEditor.SubEditorCancelEventArgs"/> that contains the event data.
        /// </summary>
        /// <param name="e">A <see cref="GeneralEditor.SubEditorCancelEventArgs"/> that contains the event data.</param>
        protected virtual void OnSubEditorOpening(SubEditorCancelEventArgs e)
        {
            if (subEditorOpening != null)
            {
                e.Cancel = subEditorOpening.Invoke(this, e);
            }

            if (!e.Cancel)
            {
                HideSelectionGripper();
            }
        }

        /// <summary>
        /// Occurs when the GeneralEditor's subeditor is closed.
        /// </summary>
        public event EventHandler SubEditorClosed
        {
            add { subEditorClosed += value; }
            remove { subEditorClosed -= value; }
        }

        /// <summary>
        /// Occurs when the GeneralEditor's subeditor is about to open and sends a <see cref="FarPoint.Win.Spread.CellType.GeneralEditor.SubEditorCancelEventArgs"/> that contains the event data.
        /// </summary>
        public event SubEditorCancelEventHandler SubEditorOpening
        {
            add { subEditorOpening += value; }
            remove { subEditorOpening -= value; }
        }

        /// <summary>
        /// Called when the GeneralEditor receives focus for the first time and sends a <see cref="EventArgs"/> that contains the event data.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnAfterFocus(EventArgs e)
        {
            if (afterFocus != null)
            {
                afterFocus.Invoke(this, e);
            }
        }

        /// <summary>
        /// Occurs when the GeneralEditor receives focus for the first time.
        /// </summary>
        public event EventHandler AfterFocus
        {
            add { afterFocus += value; }
            remove { afterFocus -= value; }
        }

        void OnButtonPrivMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Disabling the IsMouseDown property of the dropdown to prevent
            // the ButtonStyle.Popup dropdowns from re-opening. This property,
            // intended for setting state only, is mistakenly being reset in
            // CPElement.OnMouseDown if the mouse was pressed on top of the
            // same element as before.
            ButtonPriv.SpecialResetState();
        }

        /// <summary>
        /// Gets or sets whether the cells move to the adjacent cells. The default is false.
        /// </summary>
        public override bool AutoAdvance
        {
            // AutoAdvance is fixed at false, and the setter ignores any value.
            get { return false; }
            set { }
        }

        private float integerIncrement = 1;
        private float decimalIncrement = 0.1f;

        internal object currentValue;
        internal object CurrentValue
    {
        get { return this.currentValue; }
        set { this.currentValue = value; }
    }

        /// <summary>
        /// Gets or sets the step size of spinning when the caret is in the integer portion of the value, or for date values.
        /// </summary>
        /// <remarks>
        /// <para>By default, this properties returns 1.</para>
        /// </remarks>
        public float IntegerIncrement
        {
            get { return this.integerIncrement; }
            set { this.integerIncrement = value; }
        }

        /// <summary>
        /// Gets or sets the step size of spinning when the caret is in the decimal portion of the value.
        /// </summary>
        /// <remarks>
        /// <para>By default, this property returns 0.1f.</para>
        /// </remarks>
        public float DecimalIncrement
        {
            get { return this.decimalIncrement; }
            set { this.decimalIncrement = value; }
        }

        /// <summary>
        /// Gets or sets the sub editor for this cell. This value must be of type <see cref="T:FarPoint.Win.ISubEditor"/>.
        /// </summary>
        public ISubEditor SubEditor
        {
            get { return this.subEditor; }
            set
            {
                // The current sub-editor is closed before it is replaced, so its handlers and
                // popup are released while they can still be reached.
                ShowSubEditor(false);
                this.subEditor = value;
            }
        }

        internal void RefreshMaskFormat(object value)
        {
            if (this.Formatter is MaskFormatter)
            {
                ((MaskFormatter)this.Formatter).ParseFormatString();
                TextboxPriv.Value = value;
                this.Refresh();
            }
        }
        internal InputTextBox EditBox
        {
            get
            {
                return TextboxPriv;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override bool HandleValidKey(int c)
        {
            if (base.HandleValidKey(c) == true)
            {
                // Handle tab keys
                if (c == (int)Keys.Tab)
                    return (false);

                return (true);
            }

            if (c == (int)Keys.PageUp ||
                c == (int)Keys.PageDown)
            {
                // PageUp and PageDown are kept by the editor only in multiline mode.
                if (TextboxPriv.Multiline == true)
                    return (true);
                else
                    return (false);
            }
            return false;
        }

        private bool m_blnAllowEquationChar;

        internal bool AllowFormulas
    {
        get { return this.m_blnAllowEquationChar; }
        set { this.m_blnAllowEquationChar = value; }
    }

        /// <summary>
        /// Whether the given string is valid for the element type to accept text input.
        /// </summary>
        /// <param name="text">The string value.</param>
        /// <returns>True if the string is valid; false otherwise.</returns>
        /// <remarks>
        /// <para>When formulas are allowed, text beginning with '=' is always accepted.</para>
        /// </remarks>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected internal override bool AllowNewText(string text)
        {
            // Text beginning with '=' skips the base check when formulas are allowed.
            if (this.AllowFormulas
             && (!string.IsNullOrEmpty(text) && text[0] == '=') //the last input begin with '='
                )
            {
                return true;
            }

            return base.AllowNewText(text);
        }

        /// <summary>
        /// Whether the given key is valid for the element type to accept character 
        /// input. The given key may be changed even if this method returns true.
        /// </summary>
        /// <param name="c"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override bool HandleValidCharacter(ref int c, out bool handled)
        {
            bool ret = base.HandleValidCharacter(ref c, out handled);

            if (ret == false
                && this.characterSet == CharacterSet.Ascii //the edit character set
                && this.AllowFormulas
                )
            {
                string textValue = this.Text;
                // On empty text only a typed '=' starts formula mode. On non-empty text every
                // rejected character is let through while the text begins with '='. handled is set
                // to false so the base editor still inserts the character.
                if (string.IsNullOrEmpty(textValue) ? c == '=' : textValue[0] == '=')
                {
                    //into Equation mode
                    ret = true;
                    handled = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Checks whether the given character is rejected by the allowed character set or the editor settings.
        /// </summary>
        /// <returns>True if the character is not valid; false otherwise.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override bool HandleValidCharacter(ref int c)
        {
            bool showUnsupportedCharMsg = false;

            // This returns true when the character is rejected, the opposite of the usual meaning
            // of a valid-check. Characters above 256 are rejected for every set except Ascii,
            // whatever their category.
            switch (this.characterSet)
            {
                case CharacterSet.AlphaNumeric:
                    if (char.IsLetterOrDigit((char)c) == false && !char.IsWhiteSpace((char)c)
							&& !char.IsControl((char)c) && c != '.' && c != '-' && c!=',' || c > 256)
                    {
                        showUnsupportedCharMsg = true;
                        break;
                    }
                    break;
                case CharacterSet.Alpha:
                    if ( char.IsLetter((char)c) == false && !char.IsWhiteSpace((char)c)
							&& !char.IsControl((char)c) || c > 256)
                    {
                        showUnsupportedCharMsg = true;
                        break;
                    }
                    break;
                case CharacterSet.Numeric:
                    if ( char.IsDigit((char)c) == false 
							&& !char.IsControl((char)c) 
							&& c != '.' && c != '-' 
							|| c > 256)
                    {
                        showUnsupportedCharMsg = true;
                        break;
                    }
                    break;
                case CharacterSet.Ascii:
                    break;
            }

            // Check for mask input - need something in mask
            if (this.Formatter is MaskFormatter && ((MaskFormatter)Formatter).MaskType == MaskType.PicMask)
            {
                if (((MaskFormatter)Formatter).FormatString == null ||
                    ((MaskFormatter)Formatter).FormatString.Length == 0)
                {
                    showUnsupportedCharMsg = true;
                }
            }

            // Check for enum input
            if (enumType == EnumeratedType.DateTime)
            {
                if (string.IsNullOrEmpty(this.Text))
                {
                    if (c == (int)Keys.Space)
                    {
                        showUnsupportedCharMsg = true;
                    }
                }
            }

            // The error is raised only once for a run of rejected characters. The flag is re-armed
            // by the next accepted character, so a paste of several bad characters reports one
            // error.
            if (this.showUserError && showUnsupportedCharMsg)
            {
                OnUserError(new UserErrorEventArgs(UserErrorCode.InvalidCharacter, 
                    SpreadResources.ResourceStrings2.GetString("EditError.InvalidCellData")));
                this.showUserError = false;
            }
            else
            {
                this.showUserError = true;
            }

            return showUnsupportedCharMsg;
        }

        /// <summary>
        /// Called when a key is pressed in the edit box.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void OnEditKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            base.OnEditKeyDown(sender, e);
        }

        bool isOverRange = false;
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void OnEditTextPasting(object sender, System.ComponentModel.CancelEventArgs e)
        {
            isOverRange = false;
            if (Parent != null && Parent is RalraNo)
            {
                e.Cancel = ((RalraNo) Parent).PasteClipboardWithBehavior(ClipboardBehavior.Unknown, this, null);
            }
            if (!e.Cancel)
            {
                string strClipboard = Clipboard.GetText();

                TextBox control = sender as TextBox;

                // The pasted length is estimated as the current length plus the clipboard text
                // minus the selection it replaces. Example: a length of 8 with a 5-character paste
                // replacing 2 selected characters gives 11, which is over a MaxLength of 10. The
                // error itself is raised after the paste.
                if (strClipboard != null && control != null && (control.Text.Length + strClipboard.Length - control.SelectionLength)
                    > control.MaxLength)
                {
                    isOverRange = true;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void OnEditTextPasted(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //Check pasting string
            string pasteString = this.Text;
            // The pasted text is checked one character at a time, and the first rejected character
            // undoes the whole paste. Text starting with '=' skips the check when formulas are
            // allowed.
            if (!string.IsNullOrEmpty(pasteString)
                && !(this.AllowFormulas && pasteString[0] == '='))
            {
                for (int i = 0, iCount = pasteString.Length; i < iCount; i++)
                {
                    // If invalid key found undo everything.
                    int key = pasteString[i];
                    if (this.HandleValidCharacter(ref key))
                    {//if not valid
                        // cancelChanged is set while undoing so the text change it causes does not
                        // mark the editor dirty. The previous value is then restored.
                        bool oldCancelChanged = this.cancelChanged;
                        cancelChanged = true;

                        if (this.Formatter == null)
                        {
                            this.Text = TextboxPriv.UndoText;
                        }
                        else
                        {
                            Undo();
                        }

                        cancelChanged = oldCancelChanged;
                        break;
                    }
                }
            }

            if (Parent != null && Parent is RalraNo)
            {
                RalraNo spd = (RalraNo)Parent;
                SheetView sheet = spd.ActiveSheet;
                ClipboardPasteOptions options = ClipboardPasteOptions.All;
                // The pasted event always reports the active cell as a range of 1 x 1.
                FarPoint.Win.Spread.Model.CellRange range = new CellRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, 1, 1);

                ((RalraNo)Parent).RaiseClipboardPasted( sheet, options, range, Clipboard.GetDataObject());
            }

            if (isOverRange)
            {
                this.OnUserError(new UserErrorEventArgs(UserErrorCode.ExceedLimit));
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void OnEditMouseUp(object sender, MouseEventArgs e)
        {
            base.OnEditMouseUp(sender, e);

            if (ControlType == ControlType.ButtonEdit && e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                ShowSubEditor(!this.SubEditorActive);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void OnEditMouseDown(object sender, MouseEventArgs e)
        {
            base.OnEditMouseDown(sender, e);

            // A double left click toggles the sub-editor. Any mouse down while the sub-editor is
            // open closes it.
            if (e.Button == System.Windows.Forms.MouseButtons.Left && e.Clicks == 2 || this.SubEditorActive == true)
            {
                ShowSubEditor(!this.SubEditorActive);
            }
        }



        private void OnDropDownPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!IsDisposed)
            {
                //If escape key is pressed, hide subeditor.
                if ((e.KeyCode == Keys.Escape) ||
                    (((e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down)) && (e.Alt == true)))
                {
                    ShowSubEditor(false);
                    this.Invalidate();
                    return;
                }
            }
            // Keys pressed in the sub-editor that do not close it are replayed to this editor as a
            // key-down message (256). When a popup is open, WndProc forwards that message to the
            // parent.
            Message m;
            m = new Message();
            m.Msg = 256;
            m.WParam = (IntPtr) (int) e.KeyCode;
            m.LParam = (IntPtr) 0;  
            WndProc(ref m);
        }

        private void OnDropDownKeyUp(object sender, KeyEventArgs e)
        {
            e.Handled = true;
            if (e.KeyCode == Keys.Tab)
            {
                ShowSubEditor(false);
                // The popup is closed before Tab is re-sent, so the Tab reaches the grid rather
                // than the closed popup.
                SendKeys.SendWait("{TAB}");
            }
        }

        /// <summary>
        /// Characters typed in the sub-editor are replayed as a character message (258), so the
        /// editor receives the typed text, and the original key press is marked handled.
        /// </summary>
        private void OnDropDownKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            Message m;
            m = new Message();
            m.Msg = 258;
            m.WParam = (IntPtr) e.KeyChar;
            m.LParam = (IntPtr) 0;
            WndProc(ref m);
            e.Handled = true;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected
        override void WndProc(ref Message m)
        {
            int iMsg; 
            int keyIn;

            iMsg = m.Msg;

            switch (iMsg)
            {
                case 256: // WM_KEYDOWN
                    keyIn = m.WParam.ToInt32();
                    m.Result = new System.IntPtr(0);
                    if (!IsDisposed)
                    {
						if ((Parent != null) && (popupHelper != null))
						{
							Parent.WindowTarget.OnMessage(ref m);
							return;
						}
                    }
					break;
            }
            base.WndProc(ref m);
        }



        #region ShowSubEditor
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The LostFocus handlers are removed while the base mouse handling runs, so a focus
            // change caused by the click does not close the popup. They are attached again
            // afterwards.
            if (this.SubEditorActive && popupForm != null)
            {
                subOpenControl = this.subEditor.GetSubEditorControl();
                if (subOpenControl != null)
                {
                    subOpenControl.LostFocus -= OnSubEditorLostFocus;
                }
                popupForm.LostFocus -=  OnPopupLostFocus;
                foreach (Control currentControl in popupForm.Controls)
                {
                    currentControl.LostFocus -= OnPopupLostFocus;
                }
            }

            if (Parent == null)
                return;

            base.OnMouseDown(e);

            if (this.SubEditorActive && popupForm != null)
            {
                subOpenControl = this.subEditor.GetSubEditorControl();

                if (subOpenControl != null)
                {
                    subOpenControl.Focus();
                    subOpenControl.LostFocus -=  OnSubEditorLostFocus;
                    subOpenControl.LostFocus +=  OnSubEditorLostFocus;
                }

                popupForm.LostFocus -=  OnPopupLostFocus;
                popupForm.LostFocus +=  OnPopupLostFocus;
                foreach (Control currentControl in popupForm.Controls)
                {
                    currentControl.LostFocus -= OnPopupLostFocus;
                    currentControl.LostFocus +=  OnPopupLostFocus;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void DropDownDefaultAction()
        {
            int state = ButtonIndex;

            // With ButtonWrap, stepping down from ButtonMin wraps to ButtonMax. The decrement
            // below is then skipped, because state still holds the old minimum.
            if (ButtonWrap && (state == ButtonMin))
                ButtonIndex = ButtonMax;

            if (state > ButtonMin)
                ButtonIndex = --state;

			ShowSubEditor(!this.SubEditorActive);
            ButtonPriv.SpecialResetState();
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void PopUpDefaultAction()
        {
            int state = ButtonIndex;

            if (ButtonWrap && (state == ButtonMax))
                ButtonIndex = ButtonMin;

            if (state < ButtonMax)
                ButtonIndex = ++state;

			ShowSubEditor(!this.SubEditorActive);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void SpinUpDefaultAction()
        {
            int state = ButtonIndex;

            if (ButtonWrap && (state == ButtonMax))
                ButtonIndex = ButtonMin;

            if (state < ButtonMax)
                ButtonIndex = ++state;

            if (TextboxPriv != null)
            {
				if (this.DataKind == EnumeratedType.DateTime)
				{
					// For date values the text box is synced with the editor text before stepping,
					// and the date is always stepped by IntegerIncrement.
					TextboxPriv.Text = this.Text;
					TextboxPriv.Increment(integerIncrement, ButtonWrap);
				}
				else
				{
					// check to see if caret is in integer portion
					TextboxPriv.Increment(this.IsCaretInIntegerPortion() ? integerIncrement : decimalIncrement, ButtonWrap);
				}

                Invalidate();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual bool IsCaretInIntegerPortion()
        {
            bool isInteger = true;
            if (TextboxPriv != null)
            {
                if (TextboxPriv.Formatter != null)
                {
                    // Positions before the second input position always count as the integer part.
                    // After that, the caret is in the decimal part only when it lies past the
                    // decimal separator.
                    int pos0 = TextboxPriv.Formatter.ManageInput.GetInitialInputPos(TextboxPriv.Text);
                    int pos1 = TextboxPriv.Formatter.ManageInput.GetNextInputPos(TextboxPriv.Text, pos0, 1);
                    if (SelectionStart >= pos1)
                    {
                        int decimalPos = TextboxPriv.Text.IndexOf(TextboxPriv.Formatter.RegionSettings.DecimalSeparator);
                        if (decimalPos != -1)
                        {
                            if (SelectionStart > decimalPos)
                                isInteger = false;
                        }
                    }
                }
            }
            return isInteger;
        }


        internal EnumeratedType DataKind
    {
        get { return this.enumType; }
        set { this.enumType = value; }
    }

        void OnSubEditorParentMouseDown(object sender, MouseEventArgs e)
        {
            if (!IsDisposed)
            {
                ShowSubEditor(false);
            }
        }

        private void OnSubEditorParentMove(object sender, EventArgs e)
        {
            if (!IsDisposed)
            {
                ShowSubEditor(false);
            }
        }

        private void OnSubEditorParentClosing(object sender, CancelEventArgs e)
        {
            if (!IsDisposed)
            {
                ShowSubEditor(false);
            }
        }
        private void OpenSubEditor(Control control)
        {
            ButtonPriv.dropDown.State = ElementState.Normal;
            if (popupForm != null)
            {
                popupForm.LostFocus -= OnPopupLostFocus;
                foreach (Control currentControl in popupForm.Controls)
                {
                    currentControl.LostFocus -= OnPopupLostFocus;
                }
            }

            popupForm = new PaintSuppressForm();
            popupForm.FormBorderStyle = FormBorderStyle.None;
            popupForm.MaximizeBox = false;
            popupForm.MinimizeBox = false;
            popupForm.ControlBox = false;
            popupForm.AutoScaleMode = AutoScaleMode.None;
            popupForm.StartPosition = FormStartPosition.Manual;
            popupForm.ShowInTaskbar = false;
            popupForm.Font = this.Font;
            control.CreateControl();
            control.KeyDown +=  OnDropDownPreviewKeyDown;
            control.KeyUp +=  OnDropDownKeyUp;
            control.KeyPress +=  OnDropDownKeyPress;

            Control parent = null;
            rootParent = Parent;
            // The loop walks up to the outermost control. Move and MouseDown events on it close
            // the popup, because the popup would otherwise be left where it was while the parent
            // window moved away.
            while (rootParent.Parent != null)
            {
                rootParent = rootParent.Parent;
            }
            if (rootParent is Form)
            {
                popupForm.Owner = (Form)rootParent;
            }
            parent = rootParent;

            rootParent.Move += OnSubEditorParentMove;
            rootParent.MouseDown +=  this.OnSubEditorParentMouseDown;

            topLevelParent = this.TopLevelControl;
            // The top-level control is hooked only when it differs from the root parent, so no
            // handler is attached twice to the same control. Otherwise the field is nulled so that
            // closing does not unhook it.
            if (!Object.ReferenceEquals(rootParent, topLevelParent) && topLevelParent != null)
            {
                topLevelParent.Move +=  this.OnSubEditorParentMove;
                topLevelParent.HandleDestroyed+=OnControlHandleDestroed;
                topLevelParent.MouseDown +=  this.OnSubEditorParentMouseDown;
                if (topLevelParent is Form)
                {
                    popupForm.Owner = (Form)topLevelParent;
                    if (parent == null)
                        parent = topLevelParent;
                }
            }
            else
                topLevelParent = null;

            if (parent != null && parent is Form)
            {
                ((Form) parent).Closing +=  OnSubEditorParentClosing;
            }

            // The popup is shown off-screen at -32000 first so that it is created and sized
            // without flashing on screen. It is moved to its real location only once its final
            // size is known.
            popupForm.SetDesktopLocation(-32000, -32000);
            Calculator child = control as Calculator;

            if (child != null)
                child.ApplyScaledLayout();

            Size controlSize = control.Size; 
            // Only the height is taken from the control before showing. The full size is applied
            // after ShowPopup, because the form may be resized while it is being shown.
            popupForm.Size = new Size(popupForm.Size.Width, controlSize.Height);
            popupForm.Controls.Add(control);

            control.Location = new Point(0, 0);
            control.Visible = true;

            popupForm.TopMost = true;

            // NativeWindow captures the mouse messages of the parent while the popup is open.
            popupHelper = new PopupWindowHelper(this);
            // The helper hooks the window handle of the outermost parent, so parent is assumed
            // non-null here. It is set from rootParent, which is never null once the loop above
            // has run.
            popupHelper.AssignHandle(parent.Handle);
            popupHelper.PopupCancel +=  OnPopupWindowCancel;
            popupHelper.PopupClosed +=  OnPopupWindowClosed;

            popupHelper.ShowPopup(parent, popupForm, new Point(-32000, -32000));

            // Auto sizing of a Calculator child is suspended after the popup is shown, so the size
            // set just below is not undone by the child's own layout.
            if (child != null)
                child.SuspendFormAutoSize();

            popupForm.Size = controlSize;
            if (control != null)
            {
                control.Dock = DockStyle.Fill;
            }
            TextboxPriv.HideSelection = false;
            TextboxPriv.SelectAll();


            popupForm.Location = GetProperPopupLocation(control);
            // A message filter is added for each opened popup and removed only in the close branch
            // of ShowSubEditor. The popup must be closed through that path, or the filter stays
            // registered.
            messageFilter = new EditorMessageFilter(this);
            Application.AddMessageFilter(messageFilter);
            popupForm.BringToFront();
            // Existing LostFocus handlers are removed before they are added again below. Without
            // this, a control that is reused would have the same handler registered more than
            // once.
            if (popupForm != null)
            {
                control = subEditor.GetSubEditorControl();

                if (control != null)
                {
                    control.LostFocus -= OnSubEditorLostFocus;
                }

                popupForm.LostFocus -= this.OnPopupLostFocus;
                foreach (Control currentControl in popupForm.Controls)
                {
                    currentControl.LostFocus -= OnPopupLostFocus;
                }
            }

            // Focus is moved into the sub-editor before the LostFocus handlers are attached, so
            // the change of focus during opening does not immediately close the popup.
            control.Focus();
            control.LostFocus += OnSubEditorLostFocus;
            popupForm.LostFocus += OnPopupLostFocus;
            foreach (Control currentControl in popupForm.Controls)
            {
                currentControl.LostFocus += OnPopupLostFocus;
                // Child controls of a UserControl also get the handler, so moving focus between
                // the parts of a composite sub-editor is seen as well.
                if (currentControl is UserControl)
                {
                    foreach (Control currentControl1 in currentControl.Controls)
                    {
                        currentControl1.LostFocus += OnPopupLostFocus;							
                    }
                }
            }
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);

            if ((SubEditorActive && popupForm != null) && popupForm.Visible)
            {
                if (subEditor != null)
                {
                    Control subOpenControl = subEditor.GetSubEditorControl();
                    if (subOpenControl != null && !(subOpenControl is Form))
                    {
                        popupForm.Location = GetProperPopupLocation(subOpenControl);
                    }
                }
            }
        }

        private Point GetProperPopupLocation(Control subOpenControl)
        {
            Rectangle cellRecangle = RectangleToScreen(ClientRectangle);
            Rectangle screenBound = Screen.GetWorkingArea(this);

            Point position = subEditor.GetLocation(cellRecangle);

            int horionzal = 0;
            int vertical = 0;

            if (cellRecangle.Y + cellRecangle.Height + subOpenControl.Size.Height + 1 > screenBound.Y + screenBound.Height)
            {
                // The popup would overflow the bottom of the working area, so it opens above the
                // cell instead, but only when the working area is taller than the popup; otherwise
                // it stays below and is left to overflow. Example: a cell whose bottom is at 700
                // in a working area ending at 768 cannot fit a 100-pixel popup below it (700 + 100
                // + 1 > 768), so with a tall enough screen the popup moves to cell top minus 100
                // plus 1.
                if (screenBound.Height > subOpenControl.Size.Height + 1)
                    vertical = cellRecangle.Y - subOpenControl.Size.Height + 1;
                else
                    vertical = cellRecangle.Y + cellRecangle.Height;
            }
            else
                vertical = cellRecangle.Y + cellRecangle.Height;

            int leftBound = screenBound.X;

            if (subOpenControl.RightToLeft == RightToLeft.Yes)
            {
                if (cellRecangle.X + cellRecangle.Width - subOpenControl.Size.Width - 1 < leftBound)
                {
                    if (screenBound.Width > subOpenControl.Size.Width + 1)                    
                        horionzal = cellRecangle.X - 1;                    
                    else                    
                        horionzal = cellRecangle.Right - popupForm.Size.Width;					
                }                
                else                
                    horionzal = cellRecangle.Right - popupForm.Size.Width;				
            }
            else
            {
                if (cellRecangle.X + cellRecangle.Width + subOpenControl.Size.Width + 1 > screenBound.X + screenBound.Width)
                {
                    if (screenBound.Width > subOpenControl.Size.Width + 1)                    
                        horionzal = cellRecangle.Right - popupForm.Size.Width;                    
                    else                    
                        horionzal = cellRecangle.X - 1;					
                }
                else
                    horionzal = cellRecangle.X - 1;
            }
			
			// A sub-editor can override either coordinate on its own by returning -1 for the axis
			// it leaves alone. An empty point keeps both computed values.
			if (!position.IsEmpty)
			{
				horionzal = position.X == -1 ? horionzal : position.X;
				vertical = position.Y == -1 ? vertical : position.Y;
			}

            // Clamping runs after the sub-editor override, so even a position supplied by the
            // sub-editor is pulled back inside the working area horizontally. Vertical position is
            // never clamped here.
            if(horionzal + popupForm.Size.Width > screenBound.X + screenBound.Width)
                horionzal = screenBound.X + screenBound.Width - popupForm.Size.Width;
            
            if (horionzal < leftBound)            
                horionzal = leftBound;            

            // This repeats the right-edge clamp for right-to-left controls. If the left-bound
            // clamp just above pushed the popup right, the check can fire again when the popup is
            // wider than the working area.
            if (horionzal + popupForm.Size.Width > screenBound.X + screenBound.Width && subOpenControl.RightToLeft == RightToLeft.Yes)            
                horionzal = screenBound.X + screenBound.Width - popupForm.Size.Width;

            return new Point(horionzal, vertical);
        }
            
        private void OnPopupWindowClosed(object sender, PopupClosedEventArgs e)
        {
            ShowSubEditor(false);            
        }

        private void OnPopupWindowCancel(object sender, PopupCancelEventArgs e)
        {
            if (!IsMouseOverButton())
            {
                ShowSubEditor(false);
                return;
            }

            ITouchStatusProvider intf = Parent as ITouchStatusProvider;
            if (intf != null && intf.IsTouchStatus)
            {
                if (this.ButtonStyle != ButtonStyle.None)
                {
                    if (RectangleToScreen(ButtonPriv.Rectangle).Contains(Control.MousePosition) == false)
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


        private void OnControlHandleDestroed(object sender, EventArgs e)
        {
            if (!IsDisposed)
            {
                ShowSubEditor(false);
            }
        }

        /// <summary>
        /// Displays or closes the subeditor for this cell.
        /// </summary>
        /// <param name="bShow">Shows the subeditor if true; otherwise false.</param>
        /// <remarks>
        /// First raise showing event, then show the subeditor, then sync to suboditor.
        /// When closing, close the subeditor and then raise the closed event.
        /// </remarks>
        public virtual void ShowSubEditor(bool bShow)
        {
            // Normal and Static control types never open a sub-editor, and closing is skipped for
            // them as well.
            if (subEditor == null ||
                ControlType == ControlType.Normal || ControlType == ControlType.Static)
                return;

            Control subeditorControl = subEditor.GetSubEditorControl();
            if (subeditorControl == null)
                return;

            // Opening raises SubEditorOpening first. A cancel from a handler, or an editor that
            // was disposed during the event, stops the opening before SubEditorActive is set.
            if (bShow && !this.SubEditorActive)
            {
                SubEditorCancelEventArgs ev = new SubEditorCancelEventArgs();
                //Raise showing event
                OnSubEditorOpening(ev);

                //Allow user to cancel show event
                if (ev.Cancel || this.IsDisposed || this.Disposing)
                {
                    return;
                }
            }
            else if (!bShow && !this.SubEditorActive)
            {
                return;
            }

            // The flag is set before the dialog or popup opens. Re-entrant calls made while the
            // sub-editor is open, such as focus and mouse handlers, therefore see it as active.
            this.SubEditorActive = bShow;
            if (bShow)
            {
                Rectangle cellRecangle = RectangleToScreen(ClientRectangle);
                Rectangle parentBound = Parent.RectangleToScreen(Parent.ClientRectangle);
                subEditor.ValueChanged += new EventHandler(this.OnSubEditorValueChanged);
                subEditor.CloseUp += OnSubEditorCloseUp;

                if (subEditor is ISubEditorParentInfo)
                {
                    ((ISubEditorParentInfo) subEditor).EditorControl = this;
                }

                if (subeditorControl is AutoSearchSpread)
                {
                    RalraNo searchSpread = (RalraNo) subeditorControl;
                    searchSpread.GetRootWorkbook().InputState = new AutoFilterPopup(searchSpread.GetRootWorkbook());
                }

                subeditorControl.Size = subEditor.GetPreferredSize();
                // A Form sub-editor is shown modally, so this call blocks until that form closes.
                // Closing it raises Closed, which runs OnSubEditorCloseUp, and that runs the close
                // branch.
                if (subeditorControl is Form)
                {
                    ((Form) subeditorControl).Closed += OnSubEditorCloseUp;

                    Point position = subEditor.GetLocation(cellRecangle);
                    if (position.IsEmpty)
                    {
                        ((Form)subeditorControl).SetDesktopLocation(
                            cellRecangle.X,
                            cellRecangle.Y + cellRecangle.Height);
                    }
                    else
                    {
                        ((Form)subeditorControl).SetDesktopLocation(
                            position.X,
                            position.Y);
                    }

                    ((Form)subeditorControl).StartPosition = FormStartPosition.Manual;
                    ((Form)subeditorControl).ShowInTaskbar = false;

                    if (TextboxPriv.Formatter != null && this.TextboxPriv.Text != null && this.TextboxPriv.Text.Length > 0)
                        this.subEditor.SetValue(TextboxPriv.Formatter.FromFormattedString(this.TextboxPriv.Text));
                    else
                        this.subEditor.SetValue(this.TextboxPriv.Text);
                    
                    ((Form)subeditorControl).ShowDialog(this.TopLevelControl);					
                    subeditorControl.BringToFront();
                    return;
                }
                else
                {
                    // The popup is built before the value is pushed, so the sub-editor control
                    // already has its size and parent when SetValue runs.
                    OpenSubEditor(subeditorControl);
                    if (TextboxPriv.Formatter != null && this.TextboxPriv.Text != null && this.TextboxPriv.Text.Length > 0)
                        this.subEditor.SetValue(TextboxPriv.Formatter.FromFormattedString(this.TextboxPriv.Text));
                    else
                        this.subEditor.SetValue(this.TextboxPriv.Text);
                    return;
                }
            }
            else
            {
                if (subEditor != null)
                {
                    subEditor.ValueChanged -= this.OnSubEditorValueChanged;
                    subEditor.CloseUp -= OnSubEditorCloseUp;

                    // The popup teardown below runs only when the control still sits on a form and
                    // popupForm exists. The handlers on the outer parents are removed only there
                    // as well.
                    if (subeditorControl is Form)
                    {
                        ((Form) subeditorControl).Closed -= OnSubEditorCloseUp;
                        ((Form) subeditorControl).Close();
                    }
                    else
                    {
                        // disable the user control
                        subeditorControl.KeyDown -= OnDropDownPreviewKeyDown;
                        subeditorControl.KeyUp -= OnDropDownKeyUp;
                        subeditorControl.KeyPress -= OnDropDownKeyPress;
                        subeditorControl.LostFocus -= OnSubEditorLostFocus;

                        // adjust the control parent
                        if (subeditorControl.Parent is Form && popupForm != null)
                        {
                            if (topLevelParent != null)
                            {
                                topLevelParent.Move -= OnSubEditorParentMove;
                                topLevelParent.HandleDestroyed-= OnControlHandleDestroed;
                                topLevelParent.MouseDown-= OnSubEditorParentMouseDown;
                                if (topLevelParent is Form)
                                    ((Form)topLevelParent).Closing -= OnSubEditorParentClosing;
                                topLevelParent = null;
                            }

                            if (rootParent != null)
                            {
                                rootParent.Move-= OnSubEditorParentMove;
                                rootParent.MouseDown-= OnSubEditorParentMouseDown;
                                if (rootParent is Form)
                                    ((Form)rootParent).Closing -= OnSubEditorParentClosing;
                                rootParent = null;
                            }

                            foreach (Control currentControl in popupForm.Controls)
                            {
                                currentControl.LostFocus -= OnPopupLostFocus;
                                if (currentControl is UserControl)
                                {
                                    foreach (Control currentControl1 in currentControl.Controls)
                                    {
                                        currentControl1.LostFocus -= OnPopupLostFocus;
                                    }
                                }
                            }
                            popupForm.LostFocus -= OnPopupLostFocus;

                            // Painting is suppressed while the control is removed so the emptied
                            // popup does not draw before it closes. The finally block turns it
                            // back on even if the removal throws.
                            try
                            {
								popupForm.SuppressPaint = true;

                                popupForm.Controls.Remove(subeditorControl);
                            }
                            finally
                            {
								popupForm.SuppressPaint = false;
                            }
                            popupForm.Close();

                            Calculator child = subeditorControl as Calculator;
                            if (child != null)
                                child.RestoreUnscaledLayout();

                            // Uninstall our message filter
                            if (popupHelper != null)
                            {
                                popupHelper.PopupCancel -= OnPopupWindowCancel;
                                popupHelper.PopupClosed -= OnPopupWindowClosed;
                                // The helper releases its hook on the parent window before the
                                // popup form is disposed.
                                popupHelper.ReleaseHandle();
                                popupHelper = null;
                            }

                            // Free the popup window
                            popupForm.Dispose();

                            if (messageFilter != null)
                            {
                                Application.RemoveMessageFilter(messageFilter);
								messageFilter.editor = null;
                                messageFilter = null;
                            }
                        }
                    }

                    OnSubEditorClosed(EventArgs.Empty);
                }
            }
        }

        internal void SetDirtyState(bool a)
        {
            DirtyFlag = a;
        }
        internal bool HasUnsavedChanges()
        {
            return TextboxPriv.Modified || DirtyFlag;
        }


        /// <summary>
        /// Handles OnSubEditorCloseUp event of the SubEditor.
        /// </summary>
        private void OnSubEditorCloseUp(object sender, EventArgs e)
        {
            // A month calendar that was closed without being marked dirty still pushes its value
            // into the editor, so the editor shows the calendar's value after close.
            if (subEditor is SpreadDropDownMonthCalendar && !((SpreadDropDownMonthCalendar) subEditor).IsDirty)
            {
                this.OnSubEditorValueChanged(null, EventArgs.Empty);
            }

            ShowSubEditor(false);

            // Closing the sub-editor can dispose this editor, so nothing may touch the text box
            // after that.
            if (IsDisposed)
            {
                // because CloseUp event might cause closing of SpreadDropDown and so DataPresent will be called
                // and Editor will be disposed
                return;
            }
            // LastCaretPos is reset to -1 before focus returns to the editor.
            TextboxPriv.LastCaretPos = -1;
            Focus();
            Invalidate();
        }

        /// <summary>
        /// Handles OnSubEditorValueChanged event of the SubEditor.
        /// </summary>
        internal virtual void OnSubEditorValueChanged(object sender, EventArgs e)
        {
            try
            {
                object value = subEditor.GetValue();
				if (this.enumType == EnumeratedType.DateTime && value is DateTime)
				{
					TextboxPriv.Value = value;
				}
                else if (value != null && this.Formatter != null)
                {
                    string strValue = value.ToString();
                    object obV = this.Formatter.FromUnformattedString(strValue);
                    // A value the formatter cannot parse raises DataNotAllowed and leaves the
                    // editor value unchanged. Other exceptions from the sub-editor or formatter
                    // are swallowed by the empty catch.
                    if (obV == null && strValue != null)
                    {
                        // display error message that the data was not allowed
                        OnUserError(new UserErrorEventArgs(UserErrorCode.DataNotAllowed, SpreadResources.ResourceStrings2.GetString("EditError.DataNotAllowed")));
                    }
                    else
                    {
                        TextboxPriv.Value = this.subEditor.GetValue();
                    }

                }
                else
                {
                    TextboxPriv.Value = value;
                }
            }
            catch
            {}

            if (TextboxPriv != null)
                TextboxPriv.Update();
        }
        #endregion

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void SpinDownDefaultAction()
        {
            int state = ButtonIndex;

            if (ButtonWrap && (state == ButtonMin))
                ButtonIndex = ButtonMax;

            if (state > ButtonMin)
                ButtonIndex = --state;

            if (TextboxPriv != null)
            {
				if (this.DataKind == EnumeratedType.DateTime)
				{
					TextboxPriv.Increment(-integerIncrement, ButtonWrap);
				}
				else
				{
					// Stepping down uses the negated increments that the up step uses, so one up
					// step and one down step cancel out.
					TextboxPriv.Increment(this.IsCaretInIntegerPortion() ? -integerIncrement : -decimalIncrement, ButtonWrap);
				}
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets character set that is allowed to be input.
        /// </summary>
        /// <remarks>
        /// <para>If NumberFormat is assigned and MaskType is Mask, all characters are valid.</para>
        /// </remarks>
        public CharacterSet CharacterSet
        {
            get { return this.characterSet; }
            set { this.characterSet = value; }
        }

        /// <summary>
        /// Gets or sets whether the control should wrap text around to the next line.
        /// </summary>
        /// <remarks>
        /// If Multiline for the TextBox control is false, the value of this property is ignored.
        /// </remarks>
        /// <value>
        /// true if the TextBox control wraps words to the beginning of the next line when necessary; false if the control automatically scrolls words to the right when the user types a line break character.
        /// </value>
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
        /// <returns>true if the text in the text box is read-only; otherwise, false. The default is false.</returns>
        /// <value>
        /// Returns true if the text in the text box is read-only; otherwise, false. The default is false.
        /// </value>
        public new bool ReadOnly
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
        /// Gets or sets the border style for the text box control.
        /// </summary>
        /// <returns>One of the <see cref="T:System.Windows.Forms.BorderStyle"/> enumeration values.</returns>
        /// <value>
        /// The default value is None.
        /// </value>
        public new BorderStyle BorderStyle
        {
            get
            {
                return TextboxPriv.BorderStyle;

            }

            set
            {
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
        /// Gets or sets autocompletion preference for this editor. The default is none.
        /// </summary>
        /// <remarks>
        /// <para>Values are combined with values for AutoCompleteSource. To display a drop down list of source items, set AutoCompleteSource property to CustomSource, AllSystemSources, AllUrl, FileSystem, FileSystemDirectories, HistoryList, RecentlyUsedList</para>
        /// </remarks>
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
        /// Gets or sets the AutoCompleteSource enumeration value for this editor. The AutoCompleteSource enumeration contains values to specify a source for a list of items that may be used for userm control to show a drop down list for the items provided from the specified source.
        /// </summary>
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
        /// Gets or sets the custom source for this editor. The property must be set in order for the <see cref="T:System.Windows.Forms.AutoCompleteSource"/> enumeration value "CustomSource" to work.
        /// </summary>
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
        /// Gets or sets a value indicating whether this is a multiline TextBox control.
        /// </summary>
        /// <returns>true if this is a multiline TextBox control; otherwise, false. The default is false.</returns>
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
        /// Gets or sets a value indicating whether pressing ENTER in a multiline TextBox control creates a new line of text in the control or activates the default button for the form.
        /// </summary>
        /// <returns>true if pressing ENTER in a multiline TextBox control creates a new line of text; false if pressing ENTER activates the default button for the form. The default is false.</returns>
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
        /// Gets or sets whether arrow keys are used for navigation between cells.
        /// </summary>
        /// <remarks>
        /// <para>When this property is set to Word_Character, the following is true:</para>
		/// <list type="">
        ///		<item>Alt-Left moves cursor to previous word</item>
        ///		<item>Alt-Right moves cursor to hextword</item>
        ///		<item>Control-Left moves cursor to previous word</item>
        ///		<item>Control-Right moves cursor to hextword</item>
        ///		<item>Left moves cursor to previous character</item>
        ///		<item>Right moves cursor to next character</item>
		/// </list>
        /// <para>When this property is set to Word_NoCharacter, the following is true:</para>
		/// <list type="">
        ///		<item>Alt-Left moves cursor to previous word</item>
        ///		<item>Alt-Right moves cursor to hextword</item>
        ///		<item>Control-Left moves cursor to previous word</item>
        ///		<item>Control-Right moves cursor to hextword</item>
        ///		<item>Left does nothing</item>
        ///		<item>Right moves does nothing</item>
		/// </list>
        /// <para>When this property is set to None, the following is true:</para>
		/// <list type="">
		///		<item>Alt-Left does nothing</item>
		///		<item>Alt-Right does nothing</item>
		///		<item>Control-Left does nothing</item>
		///		<item>Control-Right does nothing</item>
		///		<item>Left does nothing</item>
		///		<item>Right moves cell to next selection</item>
		///	</list>
        /// </remarks>
        public AcceptsArrowKeys AcceptsArrowKeys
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
        /// Gets or sets the character used to mask characters of a password in a single-line TextBox control.
        /// </summary>
        /// <returns>The character used to mask characters of a password in a single-line TextBox control. A value of 0 (character value property null) indicates that this property is not set.</returns>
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
        /// Gets or sets the maximum number of characters the user can type or paste into the text box control.
        /// </summary>
        /// <returns>The number of characters that can be entered into the control.</returns>
        public int MaximumLength
        {
            get
            {
                return TextboxPriv.MaxLength;
            }
            set
            {
                TextboxPriv.MaxLength = value;
            }
        }

        /// <summary>
        /// Gets or sets which scroll bars should appear in a multiline TextBox control.
        /// </summary>
        /// <returns>One of the <see cref="T:System.Windows.Forms.ScrollBars"/> enumeration values.</returns>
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
        /// Indicates whether and how the text should be automatically capitalized as it is entered by the user.
        /// </summary>
        /// <returns>One of the <see cref="T:System.Windows.Forms.CharacterCasing"/> values. The default is Normal.</returns>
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
        /// Called when the element receives focus.
        /// </summary>
        /// <param name="e">A <see cref="System.EventArgs"/> that contains the event data.</param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void OnGotFocus(EventArgs e)
        {
            if (!this.Visible)
                return;
  
            if (Text == null || Text.Length == 0)
            {
                string unformattedText = null;
                if (Formatter != null && Formatter.ManageInput != null)
                {
                    Formatter.ManageInput.ChangeText(null, out unformattedText);
                }

                // The empty text is replaced by the formatter's unformatted text for null input.
                // cancelChanged and the saved DirtyFlag keep this change from marking the cell as
                // edited.
                this.cancelChanged = true;
                bool prevDirty = DirtyFlag;
                this.Text = unformattedText;
                DirtyFlag = prevDirty;
                this.cancelChanged = false;
            }
             
            if (TextboxPriv == null || (TextboxPriv != null && !TextboxPriv.Focused))
            {
                base.OnGotFocus(e);
            }
            if (EditModeCursorPosition == EditModeCursorPosition.MouseLocation)
            {
                Point cursorPos = Cursor.Position;
                // With a left-aligned button the click point is shifted by the button width before
                // mapping it to a character, unless the text is centered.
                if (this.ButtonStyle != ButtonStyle.None && this.ButtonAlign == ButtonAlign.Left)
                {
                    if (AlignHorz != HorizontalAlignment.Center)
                        cursorPos.Offset(-ButtonWidth, 0);
                }
                int charPos = GetCharIndexAtPoint(PointToClient(cursorPos), true);
        		TextboxPriv.SelectionStart = (charPos >= 0) ? charPos : 0;   		
            }

            // AfterFocus is raised only on the first focus during the life of this editor. The
            // flag is never reset.
            if (!afterFocusRaised)
            {
                OnAfterFocus(EventArgs.Empty);
                afterFocusRaised = true;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void OnEditTextChanged(object sender, EventArgs e)
        {
            if (!this.cancelChanged)
            {
                base.OnEditTextChanged(sender, e);
                DirtyFlag = true;
            }
            else
            {
                // Changes made while cancelChanged is set clear DirtyFlag instead of setting it.
                DirtyFlag = false;
            }
        }

        private void OnSubEditorLostFocus(object sender, EventArgs e)
        {
            Control subEditorControl = subEditor.GetSubEditorControl();
            // This handler removes itself at once, so it runs once for each attach. OnMouseDown
            // and OpenSubEditor attach it again.
            subEditorControl.LostFocus -= this.OnSubEditorLostFocus;
            if (!ContainsFocus
                && subEditorControl != null &&
                !subEditorControl.ContainsFocus)
            {   

                if (subEditorControl is CalendarEditor)
                {
                    if (!((CalendarEditor) subEditorControl).ContainsFocus)
                    {
                        ShowSubEditor(false);
                    }
                }
                else if (subEditorControl is RalraNo)
                {
                    RalraNo sheet = (RalraNo)subEditorControl;
                    // A spread sub-editor stays open while its filter popup is filtering, so
                    // losing focus to that popup does not close it.
                    if (sheet.GetRootWorkbook().InputState.IsFiltering == true)
                        return;

                    ShowSubEditor(false);
                }
                else
                {
                    ShowSubEditor(false);
                }
            }
        }

        private void OnPopupLostFocus(object sender, EventArgs e)
        {
            Control subEditorControl = subEditor.GetSubEditorControl();

            if (!ContainsFocus
                && subEditorControl != null &&
                !subEditorControl.ContainsFocus)
            {

                if (subEditorControl is CalendarEditor)
                {
                    if (!((CalendarEditor)subEditorControl).ContainsFocus)
                    {
                        ShowSubEditor(false);
                    }
                }
                else if (subEditorControl is RalraNo)
                {
                    RalraNo sheet = (RalraNo)subEditorControl;
                    if (sheet.GetRootWorkbook().InputState.IsFiltering == true)
                        return;

                    ShowSubEditor(false);
                }
                else
                {
                    ShowSubEditor(false);
                }
            }
        }

        protected override System.Drawing.StringFormat GetDrawingStringFormat(ref Rectangle drawRect)
        {
            System.Drawing.StringFormat tempStringFormat = base.GetDrawingStringFormat(ref drawRect);

            if (tempStringFormat != null)
            {
                if (RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                {
                    tempStringFormat.FormatFlags = tempStringFormat.FormatFlags | System.Drawing.StringFormatFlags.DirectionRightToLeft;
                }
            }

            return tempStringFormat;
        }

        /// <summary>
        /// Disposes of resources used by <see cref="GeneralEditor"/>.
        /// </summary>
        /// <param name="disposing">Disposes of resources if true; otherwise false.</param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected
        override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (subOpenControl != null)
                {
                    subOpenControl.LostFocus -= OnSubEditorLostFocus;
                }
                if (popupForm != null)
                {
                    popupForm.LostFocus -= this.OnPopupLostFocus;
                    foreach (Control currentControl in popupForm.Controls)
                    {
                        currentControl.LostFocus -= OnPopupLostFocus;
                    }
                }
                ButtonPriv.MouseUp -= new System.Windows.Forms.MouseEventHandler(this.OnButtonPrivMouseUp);
                // Finalization is suppressed only on an explicit dispose. The finalizer calls
                // Dispose(false), which skips all the unhooking above.
                System.GC.SuppressFinalize(this);
            }

            base.Dispose(disposing);
        }

		protected override void Select(bool directed, bool forward)
		{
			// When the inner text box has focus, tab navigation is worked out from the outermost
			// container so that focus leaves the editor and does not cycle back into its own text
			// box. Controls that are not tab stops or are hidden are skipped.
			if (TextboxPriv != null && TextboxPriv.Focused)
			{
				// manage navigation in spread container
				Control c = FindForm();
				Control p = this;
				if (c != null)
					p = c;
				while (p.Parent != null)
				{
					p = p.Parent;
				}
				Control focusControl = null;
				if (forward)
				{
					focusControl = p.GetNextControl(TextboxPriv, forward);
				}
				else
				{
					focusControl = p.GetNextControl(this, forward);
				}

				if (focusControl == null)
				{
					// Past the last control, the search wraps to the last control of the
					// container.
					focusControl = p.GetNextControl(null, false);
				}

				if (focusControl == null || focusControl == this || focusControl == TextboxPriv)
					return;

				while (focusControl.TabStop == false || focusControl.Visible == false)
				{
					focusControl = p.GetNextControl(focusControl, forward);
					if (focusControl == null || focusControl == this || focusControl == TextboxPriv)
						return;
				}
				if (focusControl is FarPoint.Win.Spread.RalraNo)
				{
					((FarPoint.Win.Spread.RalraNo)focusControl).SelectControl(directed, forward);
				}
				else
				{
					focusControl.Select();
				}
			}
			else
			{
				base.Select(directed, forward);
			}
		}

		#region Subeditor Events

        /// <summary>
        /// Contains event state information used by the <see cref="FarPoint.Win.Spread.CellType.GeneralEditor.SubEditorOpening"/> event.
        /// </summary>
        public
        class SubEditorCancelEventArgs
            : EventArgs
        {
            private bool cancel;
            /// <summary>
            /// Initializes a new instance of the SubEditorCancelEventArgs class.
            /// </summary>
            public SubEditorCancelEventArgs()
            {
                this.cancel = false;
            }

            /// <summary>
            /// Gets or sets whether to cancel the <see cref="FarPoint.Win.Spread.CellType.GeneralEditor.SubEditorOpening"/> event.
            /// </summary>
            public
            bool Cancel
            {
                get
                {
                    return (this.cancel);
                }
                set
                {
                    this.cancel = value;
                }
            }
        }

        /// <summary>
        /// Represents the method that will prepare to handle the <see cref="FarPoint.Win.Spread.CellType.GeneralEditor.SubEditorOpening"/> event; that is, before a dropdown or subeditor will appear.
        /// </summary>
        public delegate bool SubEditorCancelEventHandler(object sender, SubEditorCancelEventArgs e);

	   internal class EditorMessageFilter
		   : System.Windows.Forms.IMessageFilter
	   {
		   public GeneralEditor editor;
		   public EditorMessageFilter(GeneralEditor owner)
		   {
			   editor = owner;
		   }
		   public bool PreFilterMessage(ref System.Windows.Forms.Message m)
		   {
			   // 0x105 is WM_SYSKEYUP and 9 is Tab. A system Tab release, such as Alt+Tab, closes
			   // the open popup.
			   if (m.Msg == 0x105)
			   {
				   int key = m.WParam.ToInt32();
				   if (key == 9)
				   {
					   editor.ShowSubEditor(false);
				   }
			   }
			   // Returning false lets every message, including the Tab, continue to its target.
			   return false;
		   }
	   }
		#endregion


    }

}
