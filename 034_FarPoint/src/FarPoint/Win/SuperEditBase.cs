/*
 * Hosts an InputTextBox child and an SEditButton inside an ElementControl and keeps them in step:
 * most properties store a field here and forward the value to the text box, while AdjustClientArea
 * fixes the height (from the font when AutoHeight is on) and SetElementBounds splits the client
 * rectangle between text box and button. CreateTextBox wires the text box's keyboard, mouse and
 * focus events to OnEdit handlers that re-raise them on this control. The Text and Value setters
 * go through SetNull or Validate, and one colour rule (null, invalid, enabled) drives both
 * PaintBackColor and SetTextBoxBackColor. The button calls the Notify methods, each of which
 * raises a cancelable event and otherwise steps ButtonIndex within ButtonMin..ButtonMax.
 * GetCharIndexAtPoint maps a mouse point to a caret index by measuring the drawn text in at most
 * eight character ranges at a time and recursing into the range that was hit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Resources;
using System.Data;
using System.Drawing.Text;
using System.Security.Permissions;
using FarPoint.Win.SuperEdit;
using CITDN = System.ComponentModel.DesignerSerializationVisibility;

namespace FarPoint.Win
{
    /// <summary>
    /// Base class for the edit controls that host an input text box and an optional button.
    /// </summary>
    [ToolboxItem(false)]
    public abstract class SuperEditBase : ElementControl, ISpinUpNotify, ISpinDownNotify, IPopUpNotify, IDropDownNotify, ISlideLeftNotify, ISlideRightNotify, IEditorImeSenteceModeSupport, ISelectionLengthProvider, ITouchEditor, IInputScopeSupport, IVerticalAlignmentSupport
    {
        /// <summary>
        /// Integer codes 0 to 5 for kinds of value, hidden from editor browsing and offered to
        /// derived classes.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected const int EmptyUndefinedStringConstant = 0;
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected const int NumericValueStringConstant = 1;
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected const int TextValueStringConstant = 2;
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected const int DateValueStringConstant = 3;
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected const int FormulaValueStringConstant = 4;
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected const int CurrencyValueStringConstant = 5;
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected const int DefaultHeightConstant = 20;
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected const string DecimalConstant = ".";
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected const string ThousandSeparatorConstant = ",";
        /// <summary>
        /// A single backslash, placed in front of every character by CreateStringWithLiterals.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected const string LiteralConstant = "\\";
        /// <summary>
        /// The hosted editor. CreateTextBox builds it and Dispose sets it back to null, so members
        /// that may run around disposal test it for null; several property accessors (Cursor,
        /// Modified, AutoAdvance, EditModeCursorPosition) use it directly and rely on the
        /// constructor having created it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected InputTextBox textbox = null;
        /// <summary>
        /// Button part painted and laid out by this control. SetElementBounds creates it on the
        /// first layout pass if it is still null, hidden, and the ButtonStyle setter makes it
        /// visible for any style other than None.
        /// </summary>
        private SEditButton editButton = null;
        private ButtonAlign buttonAlign = ButtonAlign.Right;
        private ButtonStyle buttonStyle = ButtonStyle.None;
        /// <summary>
        /// buttonMin, buttonMax and buttonIndex form the range stepped by the default button
        /// actions; the public setters keep buttonMin &lt;= buttonIndex &lt;= buttonMax, while the
        /// Priv setters store values without checks.
        /// </summary>
        private int buttonMax = 100;
        private int buttonMin = 0;
        private int buttonIndex = 0;
        /// <summary>
        /// Zero means the system vertical scroll bar width is used for the button in layout and
        /// painting.
        /// </summary>
        private int buttonWidthValue = 0;
        /// <summary>
        /// Gap in pixels between the text box and the button; PaintSpecialBackground fills it with
        /// buttonMarginColor.
        /// </summary>
        private int buttonMargin = 0;
        /// <summary>
        /// Read by the default actions: true lets the index jump from one end of the range to the
        /// other, false makes it stop at the ends.
        /// </summary>
        private bool buttonWrap = true;
        private Color buttonColor = SystemColors.Control;
        private Color buttonMarginColor = SystemColors.Control;
        /// <summary>
        /// Decides read-only state, focusability and selectability of the text box and this
        /// control; see the ControlType setter.
        /// </summary>
        private ControlType controlType = ControlType.Normal;
        /// <summary>
        /// Background used for invalid text while the text box is unfocused.
        /// </summary>
        private Color invalidColor = SystemColors.InactiveCaption;
        /// <summary>
        /// Background used for empty text while the text box is unfocused and AllowNull is on.
        /// </summary>
        private Color nullColor = SystemColors.InactiveBorder;
        /// <summary>
        /// Only HideData changes anything here: PaintTextAndPicture then skips painting invalid
        /// text.
        /// </summary>
        private InvalidOption invalidOption = InvalidOption.ShowData;
        private bool allowNull = false;
        private UserEntry userEntry = UserEntry.FreeFormat;
        /// <summary>
        /// True while AdjustClientArea is changing Height, so OnSizeChanged does not store that
        /// computed height in trueHeight.
        /// </summary>
        private bool adjustingHeight = false;
        /// <summary>
        /// When true the height follows the font; when false the height last set from outside
        /// (trueHeight) is kept.
        /// </summary>
        private bool autoHeight = true;
        private bool autoMenu = false;
        private bool hideSelection = true;
        /// <summary>
        /// Text shown and serialized in the designer; in design mode the Text property reads and
        /// writes this field in place of TextPriv.
        /// </summary>
        private string designText = null;
        /// <summary>
        /// Height last set from outside while adjustingHeight was false; AdjustClientArea restores
        /// it when AutoHeight is off.
        /// </summary>
        protected int trueHeight = 0;
        private HotkeyPrefix hotkeyPrefix = HotkeyPrefix.Show;
        /// <summary>
        /// Read by IsValid and by the colour rule. Only the IsInvalidPriv setter writes it, and
        /// Validate reports failure whenever it is set after the text was assigned.
        /// </summary>
        private bool isInvalid = false;
        /// <summary>
        /// True only when the Cursor property was given a non-default cursor; it then stops
        /// OnMouseMove from switching between IBeam and Default.
        /// </summary>
        private bool customCursor = false;
        /// <summary>
        /// Set on every text change of the text box; this class never clears it.
        /// </summary>
        private bool dirtyFlag = false;
        /// <summary>
        /// Cleared when the pointer enters the text box so a MouseEnter for this control is not
        /// raised again; OnMouseLeave sets it back once the pointer has really left.
        /// </summary>
        private bool raiseMouseEnter = true;
        /// <summary>
        /// Stored for the CanValidate property only; nothing in this class reads it otherwise.
        /// </summary>
        private bool canValidate = true;
        private StringTrimming stringTrimming = StringTrimming.None;
        private bool showGrippers = true;
        /// <summary>
        /// Reports the type of the last input device; attached in the constructor, its
        /// DeviceTypeChanged event is hooked only while the text box is entered, and Dispose
        /// detaches it.
        /// </summary>
        private FarPoint.Win.Touch.MouseTapStylusStatusTracker statusTracker;
        private VisualStyles visualStyles;
        /// <summary>
        /// Holds a clone of RegionalSettings.DefaultSettings rather than the shared instance, so
        /// settings changed on this control are kept apart from the defaults.
        /// </summary>
        private IRegionalSettings regionalSettings = null;
        /// <summary>
        /// Backing fields for the explicit event accessors below; each Notify method tests its
        /// field for null and then reads Cancel from the arguments after invoking it.
        /// </summary>
        private SpinUpEventHandler spinUpHandler;
        private SpinDownEventHandler spinDownHandler;
        private PopUpEventHandler popUpHandler;
        private DropDownEventHandler dropDownHandler;
        private SlideLeftEventHandler slideLeftHandler;
        private SlideRightEventHandler slideRightHandler;
        private UserErrorEventHandler userErrorHandler;
        private InvalidDataEventHandler invalidDataHandler;
        private AdvanceEventHandler advanceHandler = null;
        /// <summary>
        /// Set first in Dispose(true) so SetElementBounds returns at once instead of calling
        /// CreateTextBox and rebuilding a text box that is being disposed.
        /// </summary>
        private bool isDisposing = false;
        /// <summary>
        /// Last scope passed to IInputScopeSupport.InputScope; OnTextBoxHandleCreated applies it
        /// again when the text box gets a handle.
        /// </summary>
        internal InputScopeNameValue? inputScope;

        /// <summary>
        /// Set by SetElementBounds when the text box was resized and placed by AlignVert;
        /// OnEditTextChanged then recomputes the bounds after each text change, since the line
        /// count may change.
        /// </summary>
        private bool verticallyAligned = false;
        /// <summary>
        /// Lets SetElementBounds place the text box by AlignVert; off by default, so the text box
        /// fills the whole edit area.
        /// </summary>
        private bool allowEditorVerticalAlignment = false;

        /// <summary>
        /// Acts only when the value changes, showing or hiding the caret through the gripper hooks
        /// at once.
        /// </summary>
        [DefaultValue(true)]
        bool ITouchEditor.ShowGrippers
        {
            get
            {
                return showGrippers;
            }
            set
            {
                if (value == showGrippers)
                {
                    return;
                }

                showGrippers = value;

                if (showGrippers)
                {
                    ShowSelectionGripper();
                }
                else
                {
                    HideSelectionGripper();
                }
            }
        }
        /// <summary>
        /// Gives the selection length of the hosted text box.
        /// </summary>
        int ISelectionLengthProvider.gmn
        {
            get
            {
                return this.TextboxPriv.SelectionLength;
            }
        }

        /// <summary>
        /// Device type last reported by the status tracker; CanShowSelectionGripper and
        /// OnDeviceTypeChanged compare it with Touch.
        /// </summary>
        internal FarPoint.Win.Touch.MessageDeviceType TouchDeviceType { get { return this.statusTracker.DeviceType; } }

        /// <summary>
        /// Does nothing until this control has a window handle; after that it asks the text box to
        /// refresh its caret. Called after window position changes, resizes and text box moves.
        /// </summary>
        protected virtual void ShowSelectionGripper()
        {
            if (!this.IsHandleCreated)
            {
                return;
            }
            
            this.textbox?.RefreshCaret();
        }
      
        /// <summary>
        /// Counterpart of ShowSelectionGripper: needs a window handle, then hides the text box
        /// caret.
        /// </summary>
        protected virtual void HideSelectionGripper()
        {
            if (!this.IsHandleCreated)
            {
                return;
            }

            this.textbox?.HideCaret();
        }

        /// <summary>
        /// Closes an open autocomplete list by switching AutoCompleteMode to None and straight back
        /// to the saved mode. This happens only while the text box has focus and both source and
        /// mode are set; the mode ends up as it was.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public void CloseAutocompletePopup()
        {
            if (this.textbox!=null && this.textbox.Focused) 
            {
                if (this.textbox.AutoCompleteSource != AutoCompleteSource.None && this.textbox.AutoCompleteMode != AutoCompleteMode.None)
                {
                    AutoCompleteMode st = this.textbox.AutoCompleteMode;

                    this.textbox.AutoCompleteMode = AutoCompleteMode.None;

                    this.textbox.AutoCompleteMode = st;
                }
            }
        }

        /// <summary>
        /// The getter reports the text box IME mode unless that is NoControl, in which case the
        /// base value applies; the setter writes both so they stay equal.
        /// </summary>
        protected override ImeMode ImeModeBase
        {
            get
            {
                if (TextboxPriv != null)
                {
                    if (TextboxPriv.ImeMode == ImeMode.NoControl)
                    {
                        return base.ImeModeBase;
                    }
                    else
                    {
                        return TextboxPriv.ImeMode;
                    }
                }
                else
                {
                    return base.ImeModeBase;
                }
            }
            set
            {
                if (TextboxPriv != null)
                {
                    TextboxPriv.ImeMode = value;
                }

                base.ImeModeBase = value;
            }
        }

        /// <summary>
        /// Line queries are answered by the hosted text box.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int GetCurrentLine()
        {
            return TextboxPriv.GetCurrentLine();

        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int GetLineCount()
        {
            return TextboxPriv.GetLineCount();
        }

        /// <summary>
        /// After base handling, passes the new mode down to every nested child control.
        /// </summary>
        protected override void OnImeModeChanged(EventArgs e)
        {
            base.OnImeModeChanged(e);

            SetInternalControlImeMode(this, this.ImeMode);
        }

        /// <summary>
        /// Walks the child tree depth first and gives each descendant this control's current
        /// ImeMode.
        /// </summary>
        private void SetInternalControlImeMode(Control ctl, ImeMode ime)
        {
            foreach(Control ct in ctl.Controls)
            {
                ct.ImeMode = this.ImeMode;
                if (ct.Controls.Count > 0)
                {
                    SetInternalControlImeMode(ct, ime);
                }
            }
        }

        /// <summary>
        /// SpinUp notification to superedit.  This can be used to raise an event as if the button were pressed on the spin button
        /// for example.
        /// </summary>
        [Category("Misc")]
        [PropertyKey("SuperEditBase.SpinUp")]
        public event SpinUpEventHandler SpinUp
        {
            // Subscribers are combined into a private field by Delegate.Combine and taken out by
            // Delegate.Remove, so SpinUpNotify can tell whether anyone listens and read Cancel
            // afterwards.
            add { spinUpHandler = (SpinUpEventHandler)System.Delegate.Combine(spinUpHandler, value); }
            remove { spinUpHandler = (SpinUpEventHandler)System.Delegate.Remove(spinUpHandler, value); }
        }

        /// <summary>
        /// SpinDown notification to superedit.  This can be used to raise an event as if the button were pressed on the spin button
        /// for example.
        /// </summary>
        [Category("Misc")]
        [PropertyKey("SuperEditBase.SpinDown")]
        public event SpinDownEventHandler SpinDown
        {
            add { spinDownHandler = (SpinDownEventHandler)System.Delegate.Combine(spinDownHandler, value); }
            remove { spinDownHandler = (SpinDownEventHandler)System.Delegate.Remove(spinDownHandler, value); }
        }

        /// <summary>
        /// PopUp notification to superedit. This can be used to raise an event as if the button were pressed on the popup button for example.
        /// </summary>
        [Category("Misc")]
        [PropertyKey("SuperEditBase.PopUp")]
        public event PopUpEventHandler PopUp
        {
            add { popUpHandler = (PopUpEventHandler)System.Delegate.Combine(popUpHandler, value); }
            remove { popUpHandler = (PopUpEventHandler)System.Delegate.Remove(popUpHandler, value); }
        }

        /// <summary>
        /// DropDown notification to superedit.  This can be used to raise an event as if the button were pressed on the drop down button
        /// for example.
        /// </summary>
        [Category("Misc")]
        [PropertyKey("SuperEditBase.DropDown")]
        public event DropDownEventHandler DropDown
        {
            add { dropDownHandler = (DropDownEventHandler)System.Delegate.Combine(dropDownHandler, value); }
            remove { dropDownHandler = (DropDownEventHandler)System.Delegate.Remove(dropDownHandler, value); }
        }

        /// <summary>
        /// Invokes the DropDown subscribers directly with the given sender, without the default
        /// action or the ControlType checks of DropDownNotify.
        /// </summary>
        protected virtual void OnDropDown(object sender, DropDownEventArgs e)
        {
            if (dropDownHandler != null)
                dropDownHandler(sender, e);
        }

        /// <summary>
        /// SlideLeft notification to superedit.  This can be used to raise an event as if the button were pressed on the slide left button
        /// for example.
        /// </summary>
        [Category("Misc")]
        [PropertyKey("SuperEditBase.SlideLeft")]
        public event SlideLeftEventHandler SlideLeft
        {
            add { slideLeftHandler = (SlideLeftEventHandler)System.Delegate.Combine(slideLeftHandler, value); }
            remove { slideLeftHandler = (SlideLeftEventHandler)System.Delegate.Remove(slideLeftHandler, value); }
        }

        /// <summary>
        /// SlideRight notification to superedit.  This can be used to raise an event as if the button were pressed on the slide right button
        /// for example.
        /// </summary>
        [Category("Misc")]
        [PropertyKey("SuperEditBase.SlideRight")]
        public event SlideRightEventHandler SlideRight
        {
            add { slideRightHandler = (SlideRightEventHandler)System.Delegate.Combine(slideRightHandler, value); }
            remove { slideRightHandler = (SlideRightEventHandler)System.Delegate.Remove(slideRightHandler, value); }
        }

        /// <summary>
        /// This event allows anything that is invalid to be routed through the user cancel process.  If it is
        /// determined that the user should have a chance to cancel change then this event will invoke the
        /// user cancel process.
        /// </summary>
        [Category("Misc")]
        [PropertyKey("SuperEditBase.UserError")]
        public event UserErrorEventHandler UserError
        {
            add { userErrorHandler = (UserErrorEventHandler)System.Delegate.Combine(userErrorHandler, value); }
            remove { userErrorHandler = (UserErrorEventHandler)System.Delegate.Remove(userErrorHandler, value); }
        }

        /// <summary>
        /// The InvalidData event gets fired when a data change is invalid and rejected for any reason.
        /// </summary>
        [Category("Misc")]
        [PropertyKey("SuperEditBase.InvalidData")]
        public event InvalidDataEventHandler InvalidData
        {
            add { invalidDataHandler = (InvalidDataEventHandler)System.Delegate.Combine(invalidDataHandler, value); }
            remove { invalidDataHandler = (InvalidDataEventHandler)System.Delegate.Remove(invalidDataHandler, value); }
        }

        /// <summary>
        /// This event gets fired when a desired advance is rejected.
        /// </summary>
        [Category("Misc")]
        [PropertyKey("SuperEditBase.Advance")]
        public event AdvanceEventHandler Advance
        {
            add { advanceHandler = (AdvanceEventHandler)System.Delegate.Combine(advanceHandler, value); }
            remove { advanceHandler = (AdvanceEventHandler)System.Delegate.Remove(advanceHandler, value); }
        }

        /// <summary>
        /// Handles three window messages before default processing: a window position change
        /// refreshes the gripper, left button down is reflected to the text box handle, and mouse
        /// activation either moves focus into the text box or refuses activation.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]       
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]  
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x47://WM_WINDOWPOSCHANGED
                    ShowSelectionGripper();
                    break;
                case 0x201://WM_LBUTTONDOWN
                    if (this.textbox != null)
                        Control.ReflectMessage(textbox.Handle, ref m);
                    break;

                // At run time, for Normal and ReadOnly controls, an unfocused text box gets the
                // control colours, is shown, has its caret preset to the character under the mouse
                // when EditModeCursorPosition is MouseLocation, and takes focus; the message then
                // goes on to base processing.
                case 0x21://WM_MOUSEACTIVATE
                    if (!this.DesignMode)
                    {
                        if (this.controlType == ControlType.Normal || this.controlType == ControlType.ReadOnly)
                        {
                            if (this.textbox != null)
                            {
                                if (!this.textbox.Focused)
                                {
                                    this.textbox.BackColor = this.BackColorPriv;
                                    this.textbox.ForeColor = this.ForeColorPriv;
                                    this.textbox.Visible = true;
                                    if (this.textbox.EditModeCursorPosition == EditModeCursorPosition.MouseLocation)
                                    {
                                        Point pt = PointToClient(Control.MousePosition);
                                        // splitChar true means a click on the right half of a
                                        // character puts the caret after it.
                                        int newPos = GetCharIndexAtPoint(pt, true);
                                        if (newPos >= 0)
                                            textbox.LastCaretPos = newPos;
                                    }
                                    this.textbox.Focus();
                                    
                                }
                                else
                                {
                                    // The text box already has focus, so the answer is
                                    // MA_NOACTIVATE and base processing is skipped.
                                    m.Result = new IntPtr(3);//MA_NOACTIVATE
                                    return;
                                }
                            }
                        }
                        else if (this.controlType == ControlType.Static)
                        {
                            // Static controls answer MA_NOACTIVATEANDEAT, so they are not
                            // activated and the click is discarded.
                            m.Result = new IntPtr(4);//MA_NOACTIVATEANDEAT
                            return;
                        }
                    }
                    break;
            }

            // An ObjectDisposedException thrown by default processing is caught and ignored.
            try
            {
                base.WndProc(ref m);
            }
            catch (ObjectDisposedException)
            { }
        }

        /// <summary>
        /// Constructor for SuperEditBase
        /// </summary>

        public SuperEditBase()
        {
            // The text box has to exist first because AdjustClientArea returns at once without it;
            // that layout pass then creates the button and sizes both parts.
            CreateTextBox();
            AdjustClientArea(true);
            PerformLayout();

            // Starts device type tracking, which decides whether selection grippers may be shown.
            statusTracker = new FarPoint.Win.Touch.MouseTapStylusStatusTracker();
            statusTracker.Attach();
        }
        /// <summary>
        /// ~SuperEditBase is the descructor
        /// </summary>
        ~SuperEditBase()
        {
            // Finalizer path: only the unmanaged part runs; Dispose(true) calls
            // GC.SuppressFinalize so this does not run after explicit disposal.
            Dispose(false);
        }

        /// <summary>
        /// Determine whether the Cursor property has changed from its 
        /// factory default and therefore should be persisted in the
        /// ResX file.  This is used by the designer.
        /// </summary>
        public virtual bool ShouldSerializeCursor()
        {
            // Serializes only a cursor set through the Cursor property; cursors that OnMouseMove
            // sets on the base leave customCursor false and are not saved.
            if (this.customCursor && this.Cursor != Cursors.Default)
                return true;
            return false;
        }
        /// <summary>
        /// This can be used to change the cursor that is seen when the mouse is over the superedit control.
        /// </summary>
        [Category("Appearance"), PropertyKey("SuperEditBase.Cursor")]
        public override Cursor Cursor
        {
            get
            {
                return base.Cursor;
            }
            set
            {
                // null or Cursors.Default clears customCursor and the text box cursor, so
                // OnMouseMove again chooses IBeam or Default; any other cursor is copied to the
                // text box and kept over the whole control.
                if (value == null || value == Cursors.Default)
                {
                    this.customCursor = false;
                    this.textbox.Cursor = null;
                }
                else
                {
                    this.customCursor = true;
                    this.textbox.Cursor = value;
                }
                base.Cursor = value;
            }
        }
        /// <summary>
        /// The value for the VisualStyle property determines the drawing method used on button controls.
        /// </summary>
        [Category("Appearance"), DefaultValue(VisualStyles.Auto), PropertyKey("SuperEditBase.VisualStyles")]
        public virtual VisualStyles VisualStyles
        {
            get
            {
                return visualStyles;
            }
            set
            {
                // The style is stored even before the button exists; a button that already exists
                // gets it at once and is repainted.
                visualStyles = value;
                if (this.editButton != null)
                {
                    this.editButton.VisualStyles = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the text of the edit control has been modified.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(CITDN.Hidden)
        ]
        public virtual bool Modified
        {
            get
            {
                // Reads and writes the modified flag of the hosted text box.
                return this.textbox.Modified;
            }
            set
            {
                this.textbox.Modified = value;
            }
        }

        /// <summary>
        /// Restores every appearance and behaviour field to its declared default, then reapplies to
        /// the existing text box and button the settings that GetInputTextBox and SetElementBounds
        /// give at creation, and ends with a layout pass.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            TabStop = true;
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
                        
            // The same lowered bevel pair that IsDefaultBorder recognises, so a reset border is
            // not serialized.
            BevelBorder outside = new BevelBorder(BevelBorderType.Lowered, SystemColors.ControlLightLight, SystemColors.ControlDark, 1);
            BevelBorder inside = new BevelBorder(BevelBorderType.Lowered, SystemColors.ControlLight, SystemColors.ControlDarkDark, 1);
            CompoundBorder compoundBorder = new CompoundBorder(outside, inside);
            BorderPriv = compoundBorder;

            BackColorPriv = SystemColors.Window;
            ForeColorPriv = SystemColors.WindowText;

            TextPriv = null;
            PictureMarginPriv = 0;

            this.invalidColor = SystemColors.InactiveCaption;
            this.nullColor = SystemColors.InactiveBorder;

            this.buttonColor = SystemColors.Control;
            this.buttonMarginColor = SystemColors.Control;

            this.buttonStyle = ButtonStyle.None;
            buttonAlign = ButtonAlign.Right;
            this.buttonWidthValue = 0;
            buttonMargin = 0;
            this.buttonWrap = true;
            buttonMax = 100;
            this.buttonMin = 0;
            buttonIndex = 0;

            this.controlType = ControlType.Normal;
            CanFocusPriv = true;
            this.invalidOption = InvalidOption.ShowData;
            this.allowNull = false;

            userEntry = UserEntry.FreeFormat;

            FontPriv = null;

            autoHeight = true;
            autoMenu = false;

            MarginTopPriv = 0;
            MarginBottomPriv = 0;
            MarginLeftPriv = 0;
            MarginRightPriv = 0;
            AlignHorz = HorizontalAlignment.Left;
            AlignVert = VerticalAlignment.Center;
            customCursor = false;

            canValidate = true;
            raiseMouseEnter = true;
            stringTrimming = StringTrimming.None;

            // A fresh clone each time, which drops any changed regional settings.
            regionalSettings = (IRegionalSettings)RegionalSettings.DefaultSettings.Clone();

            hideSelection = true;
            hotkeyPrefix = HotkeyPrefix.Show;

            // Assigned through the property so the button gets the style as well.
            VisualStyles = VisualStyles.Auto;
            // Outside the designer this sets Text to the control's Name, which goes through
            // Validate.
            ResetToInitText();
            if (this.textbox != null)
            {
                this.textbox.BackColor = this.BackColor;
                this.textbox.ForeColor = this.ForeColor;

                this.textbox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
                this.textbox.AcceptsReturn = false;
                this.textbox.AcceptsTab = false;
                this.textbox.Multiline = false;
                // 32767 is also what MaxLength reports when there is no text box.
                this.textbox.MaxLength = 32767;
                this.textbox.Parent = this;

                // The text box is hidden in the designer so that PaintTextAndPicture draws
                // designText in its place.
                if (!DesignMode)
                    this.textbox.Visible = true;
                else
                    this.textbox.Visible = false;

                this.textbox.TabStop = false;
                this.textbox.ReadOnly = false;
                this.textbox.AutoSize = false;
                this.textbox.EditModeCursorPosition = EditModeCursorPosition.MouseLocation;
            }
            if (this.editButton != null)
            {
                // Same settings SetElementBounds gives a newly created button; it stays hidden
                // whatever ButtonStyle was before the reset.
                this.editButton.Border = new EmptyBorder();
                this.editButton.Parent = this;
                this.editButton.BackColor = ButtonColor;
                this.editButton.Visible = false;
            }

            // Recomputes the height and part bounds for the restored font, border and button
            // settings.
            AdjustClientArea(true);
            Invalidate();
        }

        /// <summary>
        /// Virtual access to the textbox field for derived classes.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual InputTextBox TextboxPriv
        {
            get
            {
                return this.textbox;
            }
            set
            {
                this.textbox = value;
            }
        }

        /// <summary>
        /// Virtual access to the editButton field for derived classes.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual SEditButton ButtonPriv
        {
            get
            {
                return this.editButton;
            }
            set
            {
                this.editButton = value;
            }
        }

        /// <summary>
        /// Alignment of the button for the SuperEdit control.
        /// </summary>
        [Category("Button"), DefaultValue(ButtonAlign.Right), PropertyKey("SuperEditBase.ButtonAlign")]
        public virtual ButtonAlign ButtonAlign
        {
            // A changed side relays out the control so the text box and button swap places.
            get
            {
                return buttonAlign;
            }
            set
            {
                if (buttonAlign != value)
                {
                    buttonAlign = value;
                    AdjustClientArea(true);
                }
            }
        }

        /// <summary>
        /// The Priv members below store their field without layout, refresh or range checks.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual ButtonAlign ButtonAlignPriv
        {
            get
            {
                return buttonAlign;
            }
            set
            {
                buttonAlign = value;
            }
        }

        /// <summary>
        /// Gets/Sets the Button width for the SuperEdit control. If the ButtonWidth is zero
        /// the system default button width will be used.
        /// </summary>
        [Category("Button"), DefaultValue(0), PropertyKey("SuperEditBase.ButtonWidth")]
        public virtual int ButtonWidth
        {
            get
            {
                return this.buttonWidthValue;
            }

            // Zero falls back to the system scroll bar width; any change relays out the control.
            set
            {
                if (this.buttonWidthValue != value)
                {
                    this.buttonWidthValue = value;
                    AdjustClientArea(true);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual int ButtonWidthPriv
        {
            get
            {
                return this.buttonWidthValue;
            }

            set
            {
                this.buttonWidthValue = value;
            }
        }

        /// <summary>        
        /// Sets/Gets space between the edit control and the button.
        /// </summary> 
        [Category("Button"), DefaultValue(0), PropertyKey("SuperEditBase.ButtonMargin")]
        public virtual int ButtonMargin
        {
            get
            {
                return buttonMargin;
            }
            // A changed gap relays out the control, shrinking the text box by the new margin.
            set
            {
                if (this.buttonMargin != value)
                {
                    buttonMargin = value;
                    AdjustClientArea(true);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual int ButtonMarginPriv
        {
            get
            {
                return buttonMargin;
            }
            set
            {
                buttonMargin = value;
            }
        }

        /// <summary>
        /// Sets/Gets whether to wrap from Max to Min and vice versa for button index.
        /// </summary>
        [Category("Button"), DefaultValue(true), PropertyKey("SuperEditBase.ButtonWrap")]
        public virtual bool ButtonWrap
        {
            get
            {
                return buttonWrap;
            }
            // Only stored; the default actions read it on the next step.
            set
            {
                if (this.buttonWrap != value)
                {
                    this.buttonWrap = value;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ButtonWrapPriv
        {
            get
            {
                return buttonWrap;
            }
            set
            {
                buttonWrap = value;
            }
        }

        /// <summary>
        /// For example, the spin button is present for all numeric formats, and the
        /// programmer can turn it off or on, and additionally the increment amount is determined
        /// by this button.  The other option is a dropdown list and in this list, the programmer
        /// can set what these numbers are.  The User can then change the value back and forth by
        /// hitting the spin button and getting the next number in the list, whichever number is currently displayed.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(CITDN.Hidden)
        ]
        public virtual int ButtonIndex
        {
            // Values outside ButtonMin..ButtonMax are ignored rather than clamped: with the range
            // 0..100, setting 150 leaves the index unchanged.
            get
            {
                return buttonIndex;
            }
            set
            {
                if (buttonIndex != value && value <= buttonMax && value >= buttonMin)
                {
                    buttonIndex = value;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual int ButtonIndexPriv
        {
            get
            {
                return buttonIndex;
            }
            set
            {
                buttonIndex = value;
            }
        }

        /// <summary>
        /// Gets/Sets the minimum value of the range of number that the spin button will go to, after which it wraps back or up
        /// depending on the direction the you are moving.
        /// </summary>
        [Category("Button"), DefaultValue(0), PropertyKey("SuperEditBase.ButtonMin")]
        public virtual int ButtonMin
        {
            get
            {
                return this.buttonMin;
            }
            // A minimum above ButtonMax is ignored. If the index now lies below the minimum it
            // jumps to ButtonMax when wrapping, otherwise to the new minimum; with range 0..100
            // and index 5, a minimum of 10 gives index 100 with wrap and 10 without.
            set
            {
                if (this.buttonMin != value && value <= this.buttonMax)
                {
                    this.buttonMin = value;
                    if (this.buttonIndex < this.buttonMin)
                        this.buttonIndex = this.buttonWrap ? this.buttonMax : this.buttonMin;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual int ButtonMinPriv
        {
            get
            {
                return this.buttonMin;
            }
            set
            {
                this.buttonMin = value;
            }
        }

        /// <summary>
        /// Gets/sets the max value of the range of number that the spin button will go to, after which it wraps back or down
        /// depending on the direction the you are moving
        /// </summary>
        [Category("Button"), DefaultValue(100), PropertyKey("SuperEditBase.ButtonMax")]
        public virtual int ButtonMax
        {
            get
            {
                return this.buttonMax;
            }
            // A maximum below ButtonMin is ignored. If the index now lies above the maximum it
            // jumps to ButtonMin when wrapping, otherwise to the new maximum; with range 0..100
            // and index 90, a maximum of 50 gives index 0 with wrap and 50 without.
            set
            {
                if (this.buttonMax != value && value >= this.buttonMin)
                {
                    this.buttonMax = value;
                    if (this.buttonIndex > this.buttonMax)
                        this.buttonIndex = this.buttonWrap ? this.buttonMin : this.buttonMax;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual int ButtonMaxPriv
        {
            get
            {
                return this.buttonMax;
            }
            set
            {
                this.buttonMax = value;
            }
        }

        /// <summary>
        /// This is which type of button will appear (spin, drop down, etc)with this control.    
        /// </summary>
        [Category("Button"), DefaultValue(ButtonStyle.None), PropertyKey("SuperEditBase.ButtonStyle")]
        public virtual ButtonStyle ButtonStyle
        {
            get
            {
                return this.buttonStyle;
            }

            // Choosing a style makes only that part visible and leaves the other part flags as
            // they were; only None clears all four. The button is shown for any style other than
            // None, then layout runs again to resize the text box.
            set
            {
                if (this.buttonStyle != value)
                {
                    this.buttonStyle = value;
                    switch (this.buttonStyle)
                    {
                        case ButtonStyle.None:
                            this.editButton.SpinVisible = false;
                            this.editButton.PopupVisible = false;
                            this.editButton.DropdownVisible = false;
                            this.editButton.SlideVisible = false;
                            break;

                        case ButtonStyle.Spin:
                            this.editButton.SpinVisible = true;
                            break;

                        case ButtonStyle.DropDown:
                            this.editButton.DropdownVisible = true;
                            break;

                        case ButtonStyle.Slide:
                            this.editButton.SlideVisible = true;
                            break;

                        case ButtonStyle.PopUp:
                            this.editButton.PopupVisible = true;
                            break;
                    }
                    if (value == ButtonStyle.None)
                    {
                        this.editButton.Visible = false;
                    }
                    else
                    {
                        this.editButton.Visible = true;
                    }

                    AdjustClientArea(true);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual ButtonStyle ButtonStylePriv
        {
            get
            {
                return this.buttonStyle;
            }
            set
            {
                this.buttonStyle = value;
            }
        }

        /// <summary>
        /// This property is hidden and set to default.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(CITDN.Hidden)]
        public override DrawFocusRectangle DrawFocusRectangle
        {
            // Always reports Default and ignores assignments; PaintFocusRectangle draws nothing
            // either.
            get { return DrawFocusRectangle.Default; }

            set
            {
            }
        }

        /// <summary>
        /// Controls the initial position of the text cursor when the edit control receives the focus.
        /// </summary>
        [Category("Behavior"), DefaultValue(EditModeCursorPosition.MouseLocation), PropertyKey("SuperEditBase.EditModeCursorPosition")]
        public virtual EditModeCursorPosition EditModeCursorPosition
        {
            // Stored on the text box; WndProc and OnMouseDown read it to decide whether a click
            // presets the caret from the mouse position.
            get
            {
                return this.textbox.EditModeCursorPosition;
            }
            set
            {
                if (this.textbox.EditModeCursorPosition != value)
                {
                    this.textbox.EditModeCursorPosition = value;
                }
            }
        }

        /// <summary>
        /// Determines whether clipboard keys are allowed to work.
        /// </summary>
        public virtual bool AllowClipboardKeys
        {
            // The getter needs a text box; the setter ignores the value when none exists.
            get
            {
                return this.textbox.AllowClipboardKeys;
            }
            set
            {
                if (this.textbox != null)
                    this.textbox.AllowClipboardKeys = value;
            }
        }

        /// <summary>
        /// This returns whether the control has the focus.
        /// </summary>
        public override bool Focused
        {
            // True when either this control or its text box has focus, since focus normally rests
            // in the text box.
            get
            {
                if (TextboxPriv != null && TextboxPriv.Focused)
                {
                    return true;
                }

                return base.Focused;
            }
        }

        /// <summary>
        /// Sets/Gets whether the control is enabled or not.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            // Recomputes the text box colour, which becomes SystemColors.Control while disabled
            // unless the null or invalid colour applies.
            set
            {
                base.Enabled = value;
                if (this.textbox != null)
                    SetTextBoxBackColor();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Determines if the control will automatically take the user to the next control
        /// when the user has reached the maximum length of characters tha the control can hold.
        /// </summary>
        [Category("Behavior"), DefaultValue(false), PropertyKey("SuperEditBase.AutoAdvance")]
        public virtual bool AutoAdvance
        {
            // Stored on the text box; the Advance event is raised when an advance is refused.
            get
            {
                return this.textbox.AutoAdvance;
            }
            set
            {
                if (this.textbox.AutoAdvance != value)
                {
                    this.textbox.AutoAdvance = value;
                }
            }
        }

        /// <summary>
        /// This can be used to find out if the text of the control is null.
        /// </summary>

        public virtual bool IsNull()
        {
            // Null means Text is null or empty; in design mode Text returns designText, so that is
            // what is checked there.
            if (this.Text != null && this.Text.Length != 0)
                return false;
            return true;
        }

        /// <summary>
        /// This will return true or false depending if there is anything invalid in the control.
        /// This is determined be checking if the control contains any invalid data. This will tell you whether
        /// the control is in a valid state right now.  You don't have to call any sort of update method to set this,
        /// it is updated automatically as the control contents get changed.
        /// </summary>
        public virtual bool IsValid()
        {
            // Reflects isInvalid, which changes only through IsInvalidPriv.
            return !isInvalid;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override bool IsInputKey(Keys keyData)
        {
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Validate raises InvalidData and returns false whenever this is true after the text has
        /// been assigned.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool IsInvalidPriv
        {
            get
            {
                return isInvalid;
            }
            set
            {
                isInvalid = value;
            }
        }

        /// <summary>
        /// Sets/Gets how the control shows data that is invalid.
        /// </summary>
        [Category("Behavior"), DefaultValue(InvalidOption.ShowData), PropertyKey("SuperEditBase.InvalidOption")]
        public virtual InvalidOption InvalidOption
        {
            get
            {
                return this.invalidOption;
            }
            // A change validates the current text again and repaints, so HideData or ShowData
            // takes effect at once.
            set
            {
                if (this.invalidOption != value)
                {
                    this.invalidOption = value;
                    Validate();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Resets the font to the default value.
        /// </summary>
        public override void ResetFont()
        {
            // Clearing the text box font lets it inherit this control's font again before the
            // height is recomputed.
            base.ResetFont();
            this.textbox.Font = null;
            AdjustClientArea(true);
        }

        /// <summary>
        /// Sets/Gets the font for the control.
        /// </summary>
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            // The text box font is cleared and then set to the new font; the height follows the
            // font only under AutoHeight, otherwise the control just repaints.
            set
            {
                base.Font = value;
                if (this.textbox != null)
                {
                    this.textbox.Font = null;
                    this.textbox.Font = value;
                }

                if (autoHeight)
                    AdjustClientArea(true);
                else
                    this.Invalidate();
            }

        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override Font FontPriv
        {
            get
            {
                return base.FontPriv;
            }
            // Same forwarding as the Font setter, without the relayout.
            set
            {
                base.FontPriv = value;
                if (this.textbox != null)
                {
                    this.textbox.Font = null;
                    this.textbox.Font = value;
                }
            }
        }

        /// <summary>
        /// This method is used to determine whether to serialize the button back color property
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool ShouldSerializeBackColor()
        {
            // Serialized only when it differs from SystemColors.Window, the default Reset gives.
            if (BackColor != SystemColors.Window)
                return true;
            return false;
        }
        /// <summary>
        /// This method resets the BackColor property to default value.
        /// </summary>
        public override void ResetBackColor()
        {
            // The chained assignment sets the text box, BackColorPriv and base colour to Window in
            // one step, without the null or invalid colour logic of SetTextBoxBackColor.
            base.BackColor = this.BackColorPriv = this.textbox.BackColor = SystemColors.Window;
        }

        /// <summary>
        /// Sets/Gets the background color of the control.
        /// </summary>
        public override Color BackColor
        {
            // The getter returns BackColorPriv rather than base.BackColor.
            get
            {
                return this.BackColorPriv;
            }

            set
            {
                // The base colour and BackColorPriv are kept equal; the text box colour goes
                // through SetTextBoxBackColor, so an empty or invalid state keeps its own colour.
                if (this.BackColorPriv != value)
                {
                    base.BackColor = BackColorPriv = value;
                    SetTextBoxBackColor();
                    this.Invalidate(true);
                }
            }
        }
        /// <summary>
        /// Gets/Sets the background image of the control.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(CITDN.Hidden)
        ]

        public override Picture BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            // The image is copied into the text box only when a picture with an image is present;
            // the control and its children repaint.
            set
            {
                base.BackgroundImage = value;
                SetTextBoxBackgroundImage();
                this.Invalidate(true);
            }
        }

        /// <summary>
        /// This method is used to determine whether to serialize the superedit fore color property
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool ShouldSerializeForeColor()
        {
            // Serialized only when it differs from SystemColors.WindowText.
            if (this.ForeColor != SystemColors.WindowText)
                return true;
            return false;
        }
        /// <summary>
        /// This method resets the ForeColor property to default value.
        /// </summary>
        public override void ResetForeColor()
        {
            // Resets text box, private and base foreground to WindowText in one chained
            // assignment.
            base.ForeColor = this.ForeColorPriv = this.textbox.ForeColor = SystemColors.WindowText;
        }

        /// <summary>
        /// Sets/Gets the forecolor of the superedit element.
        /// </summary>
        public override Color ForeColor
        {
            get
            {
                return this.ForeColorPriv;
            }

            set
            {
                if (this.ForeColorPriv != value)
                {
                    // The value flows right to left, to the private field, then base, then text
                    // box.
                    this.textbox.ForeColor = base.ForeColor = this.ForeColorPriv = value;
                    this.Invalidate(true);
                }
            }
        }

        /// <summary>
        /// This method is used to determine whether to serialize the superedit invalid color property
        /// </summary>        
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool ShouldSerializeInvalidColor()
        {
            // Serialized only when it differs from the InactiveCaption default.
            if (this.invalidColor != SystemColors.InactiveCaption)
                return true;
            return false;
        }
        /// <summary>
        /// This method resets the InvalidColor property to default value.
        /// </summary>  
        public virtual void ResetInvalidColor()
        {
            // Repaints only while the control is invalid, the only time this colour shows.
            this.invalidColor = SystemColors.InactiveCaption;
            if (!IsValid())
            {
                SetTextBoxBackColor();
                Refresh();
            }
        }

        /// <summary>
        /// This color is used as the background color of the edit control when the control contains invalid data.
        /// The color is specified when the mask object is created and will remain unchanged until or unless the user programmatically changes it.
        /// Note that this color is only used when the edit control does not have the focus.
        /// </summary>
        [Category("Appearance"), DefaultValue(typeof(Color), "InactiveCaption"), PropertyKey("SuperEditBase.InvalidColor")]
        public virtual Color InvalidColor
        {
            get
            {
                return this.invalidColor;
            }

            set
            {
                // At run time the colour is applied to the text box at once only when the content
                // is invalid and the text box is unfocused; a focused text box keeps its normal
                // colour until focus leaves.
                if (this.invalidColor != value)
                {
                    this.invalidColor = value;
                    if (!DesignMode && !IsValid())
                        if (!this.textbox.Focused)
                            this.textbox.BackColor = invalidColor;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Determines whether to serialize the null color property
        /// </summary>
        /// <returns>True or False</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool ShouldSerializeNullColor()
        {
            // Serialized only when it differs from the InactiveBorder default.
            if (this.nullColor != SystemColors.InactiveBorder)
                return true;
            return false;
        }

        /// <summary>
        /// Resets the value to default null color property
        /// </summary>
        public virtual void ResetNullColor()
        {
            // Repaints only while the text is empty, the only time this colour can show.
            this.nullColor = SystemColors.InactiveBorder;
            if (IsNull())
            {
                SetTextBoxBackColor();
                Refresh();
            }
        }

        /// <summary>
        /// This color is used as the background color of the edit control when the control contains no data.
        /// The color is specified when the mask object is created and will remain unchanged until or unless the user programmatically changes it.
        /// Note that this color is only used when the edit control does not have the focus.
        /// </summary>
        [Category("Appearance"), DefaultValue(typeof(Color), "InactiveBorder"), PropertyKey("SuperEditBase.NullColor")]
        public virtual Color NullColor
        {
            get
            {
                return this.nullColor;
            }
            set
            {
                // At run time the colour is applied at once only when the text is empty and the
                // text box is unfocused. The check does not test AllowNull, while PaintBackColor
                // shows the null colour only with AllowNull.
                if (this.nullColor != value)
                {
                    this.nullColor = value;
                    if (!DesignMode && IsNull())
                        if (!this.textbox.Focused)
                            this.textbox.BackColor = nullColor;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Controls the behavior of the user when entering data into the control.  If this property is set to FollowMask the behavior is controlled by the mask.
        /// </summary>
        [Category("Behavior"), DefaultValue(UserEntry.FreeFormat), PropertyKey("SuperEditBase.UserEntry")]
        public virtual UserEntry UserEntry
        {
            get
            {
                return this.userEntry;
            }

            set
            {
                // FreeFormat turns off masking when the formatter is a MaskFormatter; any other
                // mode passes the current value to SetNewFormat, a virtual hook that is empty
                // here.
                if (userEntry != value)
                {
                    userEntry = value;
                    if (this.userEntry == UserEntry.FreeFormat)
                    {
                        if (textbox != null && this.textbox.Formatter != null && this.textbox.Formatter is MaskFormatter)
                            ((MaskFormatter)this.textbox.Formatter).MaskType = MaskType.None;
                    }
                    else
                    {
                        object o = TextboxPriv.Value;
                        SetNewFormat(o);
                    }
                    this.Invalidate();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual UserEntry UserEntryPriv
        {
            get
            {
                return this.userEntry;
            }
            set
            {
                this.userEntry = value;
            }
        }

        /// <summary>
        /// Controls whether or not the data in the control is validated before firing the validation events.  This property can also be inherited from the parent.
        /// </summary>
        [Category("Focus"), DefaultValue(true), PropertyKey("SuperEditBase.CausesValidation")]
        public virtual bool CausesValidation
        {
            get
            {
                return base.CausesValidation;
            }
            // base is assigned first, which raises OnCausesValidationChanged and sets the text box
            // flag false; the outer assignment then gives the text box the requested value.
            set
            {
                this.textbox.CausesValidation = base.CausesValidation = value;
            }
        }

        /// <summary>
        /// Determines whether validation can be done.
        /// </summary>
        [Category("Focus"), DefaultValue(true), PropertyKey("SuperEditBase.CanValidate")]
        public virtual bool CanValidate
        {
            get
            {
                return this.canValidate;
            }
            // Only stored.
            set
            {
                if (this.canValidate != value)
                    this.canValidate = value;
            }
        }

        /// <summary>
        /// Sets/Gets whether the control can be selected or not.
        /// </summary>
        public override bool Selectable
        {
            get
            {
                return base.SelectablePriv;
            }
            // Maps Selectable and the current CanFocusPriv onto ControlType: true with focus gives
            // Normal, true without focus gives ButtonEdit, false without focus gives Static; false
            // while focusable changes nothing.
            set
            {
                if (value)
                {
                    //Selectable = true ;CanFocus = true
                    if (this.CanFocusPriv)
                    {
                        this.ControlType = ControlType.Normal;
                    }
                    //Selectable = true ;CanFocus = false
                    else
                    {
                        this.ControlType = ControlType.ButtonEdit;
                    }
                }
                else
                {
                    //Selectable = false ;CanFocus = false
                    if (!CanFocusPriv)
                    {
                        this.ControlType = ControlType.Static;
                    }
                }
            }
        }

        /// <summary>
        /// Sets/Gets whether the control can get focus or not.
        /// </summary>
        public override bool CanFocus
        {
            get
            {
                return base.CanFocusPriv;
            }
            // Maps CanFocus and the current SelectablePriv onto ControlType: true and selectable
            // gives Normal, false and selectable gives ButtonEdit, false and not selectable gives
            // Static; true and not selectable changes nothing.
            set
            {
                if (value)
                {
                    if (this.SelectablePriv)//CanFocus = true ;Selectable = true
                    {
                        this.ControlType = ControlType.Normal;
                    }
                }
                else
                {
                    if (this.SelectablePriv)//CanFocus = false ;Selectable = true
                    {
                        this.ControlType = ControlType.ButtonEdit;
                    }
                    else//CanFocus = false ;Selectable = false
                    {
                        this.ControlType = ControlType.Static;
                    }
                }
            }
        }

        /// <summary>
        /// Resets the text initially.
        /// </summary>
        public override void ResetText()
        {
            // At run time the text goes back to the control's Name; in the designer the stored
            // design text is reassigned.
            if (!DesignMode)
                ResetToInitText();
            else
                this.Text = designText;
        }

        /// <summary>
        /// If the text property needs to be serialized.
        /// </summary>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool ShouldSerializeText()
        {
            // Text is always serialized, whatever its value.
            return true;
        }

        /// <summary>
        /// This is the text of the control as it appears before any of the controls formatting (such as dates) is applied.
        /// </summary>
        [Browsable(true),
        DesignerSerializationVisibility(CITDN.Visible)
        ]

        public override string Text
        {
            // Outside the designer TextPriv is returned, which OnEditTextChanged keeps equal to
            // the text box text.
            get
            {
                if (!DesignMode)
                    return TextPriv;
                else
                    return designText;
            }
            set
            {
                // Null or empty text goes to SetNull, which changes nothing unless AllowNull is on
                // and the text box is writable, so "" can leave the old text in place; other text
                // goes through Validate. In the designer the value is only stored and shown.
                if (!DesignMode)
                {
                    if (value == null || value.Length == 0)
                    {
                        SetNull();
                    }
                    else
                    {
                        Validate(value);
                    }
                }
                else
                {
                    designText = value;
                    this.textbox.Text = value;
                }
                Refresh();
            }
        }

        /// <summary>
        /// This method is used to determine whether to serialize the button color property.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool ShouldSerializeButtonColor()
        {
            // Serialized only when it differs from SystemColors.Control.
            if (this.buttonColor != SystemColors.Control)
                return true;
            return false;
        }

        /// <summary>
        /// This method resets button color propery to default value.
        /// </summary>
        public virtual void ResetButtonColor()
        {
            // The button gets the reset colour directly, then everything repaints.
            this.buttonColor = this.editButton.BackColor = SystemColors.Control;
            Refresh();
        }

        /// <summary>
        /// This is the background color of the button.
        /// </summary>
        [Category("Button"), PropertyKey("SuperEditBase.ButtonColor")]
        public virtual Color ButtonColor
        {
            get
            {
                return this.buttonColor;
            }
            set
            {
                if (this.buttonColor != value)
                {

                    // Both the field and the button background get the new colour.
                    this.buttonColor = this.editButton.BackColor = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// This method is used to determine whether to serialize the button margin back color property.        
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool ShouldSerializeButtonMarginColor()
        {
            // Compares against SystemColors.Window, the value ResetButtonMarginColor restores.
            if (this.buttonMarginColor != SystemColors.Window)
                return true;
            return false;
        }

        /// <summary>
        /// This method resets the button margin color property.
        /// </summary>
        public virtual void ResetButtonMarginColor()
        {
            this.buttonMarginColor = SystemColors.Window;
            Refresh();
        }

        /// <summary>
        /// Determines the color of the area that separates the edit control and the button.       
        /// </summary>
        [Category("Button"), PropertyKey("SuperEditBase.ButtonMarginColor")]
        public virtual Color ButtonMarginColor
        {
            get
            {
                return this.buttonMarginColor;
            }

            set
            {
                if (this.buttonMarginColor != value)
                {
                    // Takes effect on the next paint of the margin strip by
                    // PaintSpecialBackground.
                    this.buttonMarginColor = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Allows the control to contain no value when the edit control is out of focus.        
        /// </summary>
        [Category("Behavior"), DefaultValue(false), PropertyKey("SuperEditBase.AllowNull")]
        public virtual bool AllowNull
        {
            get
            {
                return this.allowNull;
            }
            set
            {
                // Only repaints; the null colour and the null handling of SetNull, Cut, Clear and
                // Value read this flag when used.
                if (this.allowNull != value)
                {
                    this.allowNull = value;
                    Refresh();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool AllowNullPriv
        {
            get
            {
                return this.allowNull;
            }
            set
            {
                this.allowNull = value;
            }
        }

        /// <summary>
        /// Trimming used by GetDrawingStringFormat and GetCharIndexAtPoint when drawing or
        /// measuring text.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual StringTrimming StringTrimmingPriv
        {
            get
            {
                return stringTrimming;
            }
            set
            {
                stringTrimming = value;
            }
        }

        /// <summary>
        /// This determines how a portion of the control is highlighted when the edit control loses the focus.
        /// This does not affect the highlighting when the control has the focus.
        /// </summary>
        [Category("Behavior"), DefaultValue(true), PropertyKey("SuperEditBase.HideSelection")]
        public virtual bool HideSelection
        {
            get
            {
                return hideSelection;
            }
            set
            {
                // Forwarded to the text box; repainting is needed only with a selection, because
                // PaintString draws a highlight for it when HideSelection is false.
                if (hideSelection != value)
                {
                    hideSelection = value;
                    if (textbox != null)
                        this.textbox.HideSelection = value;
                    if (SelectionLength > 0)
                        Refresh();
                }
            }
        }

        /// <summary>
        /// Sets/Gets whether the control height should adjust as the font changes.
        /// </summary>

        [Category("Appearance"), DefaultValue(true), PropertyKey("SuperEditBase.AutoHeight")]
        public virtual bool AutoHeight
        {
            get
            {
                return this.autoHeight;
            }
            set
            {
                // On makes AdjustClientArea compute the height from the font; off restores
                // trueHeight.
                if (this.autoHeight != value)
                {
                    autoHeight = value;
                    AdjustClientArea(true);
                }
            }
        }

        /// <summary>
        /// This will cause the main (Spread) contextmenu to be displayed when the user right mouse clicks over the
        /// control
        /// </summary>
        [Category("Behavior"), DefaultValue(false), PropertyKey("SuperEditBase.AutoMenu")]
        public virtual bool AutoMenu
        {
            get
            {
                return this.autoMenu;
            }
            // Only stored; nothing in this class reads it.
            set
            {
                this.autoMenu = value;
            }
        }

        /// <summary>
        /// Normal = normal edit control
        /// ReadOnly = Also normal edit control, but ReadOnly property of the SuperEdit is always true
        /// Static = StaticText Control, Allows user to scroll through contents
        /// ButtonEdit = Just as static text control, but displays button available for user to click on
        /// </summary>
        [Category("Behavior"), DefaultValue(ControlType.Normal), PropertyKey("SuperEditBase.ControlType")]
        public virtual ControlType ControlType
        {
            get
            {
                return this.controlType;
            }

            set
            {
                // Each type sets the text box's read-only flag, whether text box and this control
                // are selectable, and focusability. Normal: writable and focusable; ReadOnly:
                // read-only and focusable; Static: read-only, not selectable, not focusable;
                // ButtonEdit: like Static but this control stays selectable.
                if (this.controlType != value)
                {
                    this.controlType = value;

                    switch (this.controlType)
                    {
                        case ControlType.Normal:
                            textbox.ReadOnly = false;
                            this.textbox.Cursor = Cursor;
                            
                            textbox.SetControlStyle(ControlStyles.Selectable, true);
                            CanFocusPriv = true;
                            SetStyle(ControlStyles.Selectable, true);
                            break;

                        case ControlType.ReadOnly:
                            textbox.ReadOnly = true;
                            this.textbox.Cursor = Cursor;
                            
                            textbox.SetControlStyle(ControlStyles.Selectable, true);
                            CanFocusPriv = true;
                            SetStyle(ControlStyles.Selectable, true);
                            break;

                        case ControlType.Static:
                            textbox.ReadOnly = true;
                            textbox.SetControlStyle(ControlStyles.Selectable, false);
                            // A default cursor becomes Arrow over a Static text box in place of
                            // the text box's IBeam; a custom cursor is copied as it is.
                            if (this.Cursor == Cursors.Default)
                            {
                                this.textbox.Cursor = Cursors.Arrow;
                            }
                            else
                            {
                                this.textbox.Cursor = Cursor;
                            }

                            CanFocusPriv = false;
                            SetStyle(ControlStyles.Selectable, false);
                            break;

                        case ControlType.ButtonEdit:
                            textbox.ReadOnly = true;
                            textbox.SetControlStyle(ControlStyles.Selectable, false);
                            if (this.Cursor == Cursors.Default)
                            {
                                this.textbox.Cursor = Cursors.Arrow;
                            }
                            else
                            {
                                this.textbox.Cursor = Cursor;
                            }
                            CanFocusPriv = false;
                            SetStyle(ControlStyles.Selectable, true);
                            break;
                    }

                    Invalidate();
                }
            }
        }

        // Mimic Picture properties for text area.
        [Browsable(false),
        DesignerSerializationVisibility(CITDN.Hidden)]
        public override PictureOrientation PictureOrientation
        {
            // The picture overrides return fixed values and discard assignments; the editor draws
            // text only.
            get
            {
                return (PictureOrientation.PictureRotateNone);
            }
            set
            {
            }
        }

        [Browsable(false),
        DesignerSerializationVisibility(CITDN.Hidden)]
        public override Color PictureTransparencyColor
        {
            get
            {
                return Color.Empty;
            }
            set
            {
            }
        }

        [Browsable(false),
        DesignerSerializationVisibility(CITDN.Hidden)]
        public override TextOrientation TextOrientation
        {
            get
            {
                return TextOrientation.TextHorizontal;
            }
            set
            {
            }
        }

        [Browsable(false),
         DesignerSerializationVisibility(CITDN.Hidden)]
        public override bool TextWrap
        {
            // Maps onto the text box WordWrap, which GetDrawingStringFormat reads to allow
            // wrapping when multiline.
            get
            {
                return TextboxPriv.WordWrap;
            }
            set
            {
                if (TextboxPriv != null && TextboxPriv.WordWrap != value)
                    TextboxPriv.WordWrap = value;
            }
        }

        [Browsable(false),
        DesignerSerializationVisibility(CITDN.Hidden)]
        public override TextAlign AlignText
        {
            get
            {
                // This doesn't matter, since the picture is always null.
                return TextAlign.TextBottomPictTop;
            }
            set
            {
            }
        }

        [Browsable(false),
        DesignerSerializationVisibility(CITDN.Hidden)]
        public override System.Drawing.Image Picture
        {
            get
            {
                // The picture is always null for the SuperEdit control.
                return null;
            }
            set
            {
            }
        }

        [Browsable(false),
        DesignerSerializationVisibility(CITDN.Hidden)]
        public override int PictureMargin
        {
            get
            {
                // No picture margin, since the picture is always null.
                return 0;
            }
            set
            {
            }
        }

        [Browsable(false),
        DesignerSerializationVisibility(CITDN.Hidden)]
        public virtual string FormatText
        {
            // The text as the text box shows it, in both run and design mode.
            get
            {
                return this.textbox.Text;
            }
        }

        /// <summary>
        /// Sets/Gets the value of the edit control.
        /// If the value is set to null then the edit control is
        /// set to null.  When
        /// getting the value, then null will be returned if the edit
        /// control is null and AllowNull is set to true.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(CITDN.Hidden)
        ]
        public virtual object Value
        {
            get
            {
                // Empty text yields null only with AllowNull; without it the text box's Value is
                // returned even for empty text.
                if (this.textbox.Text == null || this.textbox.Text.Length == 0)
                    if (AllowNull)
                        return null;
                return textbox.Value;
            }
            set
            {
                // null, DBNull or "" go to SetNull; anything else is turned into a string with
                // ToString and validated, so the number 12.5 becomes "12.5" in a culture that uses
                // a point.
                if (value == null || System.Convert.IsDBNull(value) || (value is string && ((string)value).Length == 0))
                    SetNull();
                else
                    Validate(value.ToString());
                Refresh();
            }
        }

        /// <summary>
        /// Sets/Gets the border style of the control.
        /// Border	Outside	Inside
        /// BevelBorder.Outset	SystemColors.ControlDark SystemColors.ControlLightLight
        /// BevelBorder.Inset	SystemColors.ControlLightLight 	SystemColors.ControlDark
        /// BevelBorder.Raised	SystemColors.ControlLightLight SystemColors.ControlDark
        /// BevelBorder.Lowered	SystemColors.ControlDark SystemColors.ControlLightLight
        /// BevelBorder.Etched	SystemColors.ControlDarkDark SystemColors.ControlLight
        /// </summary>
        [TypeConverter(typeof(BorderConverter))]

        public override IBorder Border
        {
            get
            {
                return BorderPriv;
            }
            set
            {
                if (BorderPriv != value)
                {
                    // null is replaced by EmptyBorder, so the border is never null after an
                    // assignment here; the height and bounds are then recomputed for the new
                    // insets.
                    BorderPriv = value;
                    if (BorderPriv == null)
                        BorderPriv = new EmptyBorder();
                    AdjustClientArea(true);
                }
            }
        }

        /// <summary>
        /// Recognises the border built by Reset and ResetBorder: a CompoundBorder with zero face
        /// width and Control face colour around two lowered 1-pixel bevels with those exact
        /// colours. Anything else, null included, counts as customised.
        /// </summary>
        protected virtual bool IsDefaultBorder(IBorder border)
        {
            if (border != null)
            {
                if (border is CompoundBorder)
                {
                    CompoundBorder compBorder = (CompoundBorder)border;
                    if ((compBorder.FaceWidth == 0) && (compBorder.FaceColor == SystemColors.Control))
                    {
                        if ((compBorder.Outside is BevelBorder) && (compBorder.Inside is BevelBorder))
                        {
                            BevelBorder outside = (BevelBorder)compBorder.Outside;
                            BevelBorder inside = (BevelBorder)compBorder.Inside;
                            if ((outside.Type == BevelBorderType.Lowered) &&
                                (outside.Highlight == SystemColors.ControlLightLight) &&
                                (outside.Shadow == SystemColors.ControlDark) &&
                                (outside.Thickness == 1) &&
                                (inside.Type == BevelBorderType.Lowered) &&
                                (inside.Highlight == SystemColors.ControlLight) &&
                                (inside.Shadow == SystemColors.ControlDarkDark) &&
                                (inside.Thickness == 1))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool ShouldSerializeBorder()
        {
            // A missing or default border is not serialized.
            if (this.BorderPriv == null)
                return false;
            if (IsDefaultBorder(BorderPriv))
                return false;
            return true;
        }

        /// <summary>
        /// Resets the border to the default values when the user selects reset from the designer.
        /// </summary>
        public override void ResetBorder()
        {
            // Builds the same border as Reset; unlike the Border setter it repaints without
            // recomputing the height or bounds.
            BevelBorder outside = new BevelBorder(BevelBorderType.Lowered, SystemColors.ControlLightLight, SystemColors.ControlDark, 1);
            BevelBorder inside = new BevelBorder(BevelBorderType.Lowered, SystemColors.ControlLight, SystemColors.ControlDarkDark, 1);
            CompoundBorder compoundBorder = new CompoundBorder(outside, inside);
            BorderPriv = compoundBorder;
            Refresh();
        }

        /// <summary>
        /// Sets/Gets the horizontal alignment location for text in the edit control.
        /// </summary>
        [Category("Appearance"), DefaultValue(HorizontalAlignment.Left), PropertyKey("SuperEditBase.AlignHorz")]
        public override HorizontalAlignment AlignHorz
        {
            get
            {
                return AlignHorzPriv;
            }
            set
            {
                // Left, Center and Right map to the matching text box alignment and any other
                // value falls back to Left; the base stores the value given, which
                // GetDrawingStringFormat and the hit test read.
                if (AlignHorzPriv != value)
                {
                    if (this.textbox != null)
                    {
                        switch (value)
                        {
                            case HorizontalAlignment.Left:
                                this.textbox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
                                break;

                            case HorizontalAlignment.Center:
                                this.textbox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                                break;

                            case HorizontalAlignment.Right:
                                this.textbox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                                break;

                            default:
                                this.textbox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
                                break;

                        }
                    }
                    base.AlignHorz = value;
                }
            }
        }

        /// <summary>
        /// Sets/Gets the vertical location for text in the edit control.        
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(CITDN.Hidden)
        ]
        public override VerticalAlignment AlignVert
        {
            get
            {
                return AlignVertPriv;
            }
            set
            {
                // Only the base value changes; SetElementBounds reads it to place the text box
                // when editor vertical alignment is allowed.
                if (AlignVertPriv != value)
                {
                    base.AlignVert = value;

                }
            }
        }

        /// <summary>
        /// Sets/Gets the starting index of the selected text.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(CITDN.Hidden)]
        public virtual int SelectionStart
        {
            // Selection members fall back to 0 or null and ignore assignments when there is no
            // text box.
            get
            {
                if (this.textbox == null)
                    return 0;
                return this.textbox.SelectionStart;
            }
            set
            {
                if (this.textbox != null)
                {
                    if (this.textbox.SelectionStart != value)
                        this.textbox.SelectionStart = value;
                }
            }
        }

        /// <summary>
        /// Sets/Gets the length of the selected text.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(CITDN.Hidden)
        ]
        public virtual int SelectionLength
        {
            get
            {
                if (this.textbox == null)
                    return 0;
                return this.textbox.SelectionLength;
            }
            set
            {
                if (this.textbox != null)
                {
                    if (this.textbox.SelectionLength != value)
                        this.textbox.SelectionLength = value;
                }
            }
        }

        /// <summary>
        /// Sets/Gets the value of the selected text in the edit control.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(CITDN.Hidden)
        ]
        public virtual string SelectedText
        {
            get
            {
                if (this.textbox == null)
                    return null;
                return this.textbox.SelectedText;
            }

            set
            {
                // With Formatted entry the changed text is validated: on failure the whole
                // previous text is put back, on success the previous text becomes the undo text.
                // Other entry modes keep the replacement without validation.
                if (this.textbox != null)
                {
                    if (this.textbox.SelectedText != value)
                    {
                        string undo = this.textbox.Text;
                        this.textbox.SelectedText = value;
                        if (UserEntry == UserEntry.Formatted)
                        {
                            if (!Validate(this.textbox.Text))
                            {
                                this.textbox.Text = undo;
                            }
                            else
                                this.textbox.UndoText = undo;
                        }
                        Refresh();
                    }
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual IRegionalSettings GetRegionalSettingsPriv()
        {
            return regionalSettings;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void SetRegionalSettingsPriv(IRegionalSettings rgnSettings)
        {
            // null resets to a fresh clone of the default settings.
            if (rgnSettings == null)
            {
                regionalSettings = (IRegionalSettings)RegionalSettings.DefaultSettings.Clone();
                return;
            }

            regionalSettings = rgnSettings;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(CITDN.Hidden)]
        public virtual ISEditFormatter Formatter
        {
            get
            {
                if (this.textbox == null)
                    return null;
                return this.textbox.Formatter;
            }
            // Formatter assignment is ignored without a text box; otherwise it is stored on the
            // text box and the control repaints.
            set
            {
                if (this.textbox != null)
                {
                    this.textbox.Formatter = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Sets/Gets the number of characters that are allowed to be entered in the edit control.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(CITDN.Hidden)
        ]
        public virtual int MaxLength
        {
            get
            {
                // 32767 is reported when there is no text box, matching the default Reset gives.
                if (this.textbox == null)
                    return 32767;
                return this.textbox.MaxLength;
            }
            set
            {
                if (this.textbox != null)
                {
                    if (this.textbox.MaxLength != value)
                        this.textbox.MaxLength = value;
                }
            }
        }

        /// <summary>
        /// Sets/Gets the context menu that appears when the user right clicks over the edit control.
        /// </summary>
        [Category("Behavior"), DefaultValue(null), PropertyKey("SuperEditBase.ContextMenuStrip")]
        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return base.ContextMenuStrip;
            }
            // The text box gets the same menu, since it covers most of the control.
            set
            {
                base.ContextMenuStrip = value;
                if (TextboxPriv != null)
                {
                    TextboxPriv.ContextMenuStrip = value;
                }
            }
        }


        /// <summary>
        /// Set by OnEditTextChanged on every edit; the setter lets derived classes clear it.
        /// </summary>
        protected virtual bool DirtyFlag
        {
            get
            {
                return this.dirtyFlag;
            }
            set
            {
                this.dirtyFlag = value;
            }
        }

        /// <summary>
        /// Gets the new format from edit control.
        /// </summary>
        /// <returns>Returns the new format</returns>
        protected virtual string GetNewFormat()
        {
            // Hook for derived editors; this class has no format and returns null.
            return null;
        }

        /// <summary>
        /// Set the new format to edit control.
        /// </summary>
        /// <param name="val">new value</param>
        protected virtual void SetNewFormat(object val)
        {

        }

        /// <summary>
        /// Sets new format for edit control.
        /// </summary>
        protected virtual void SetNewFormat()
        {
            // Passes the text box's current value, or null without a text box, to the one-argument
            // overload.
            if (this.TextboxPriv != null)
            {
                SetNewFormat(this.TextboxPriv.Value);
            }
            else
                SetNewFormat(null);
        }

        /// <summary>
        /// Gets the paint string
        /// </summary>
        protected virtual string GetPaintString()
        {
            // In the designer the design text is what gets painted; null at run time tells
            // GetDrawingText to keep the caller's string.
            if (DesignMode)
                return designText;
            else
                return null;
        }

        /// <summary>
        /// Gets the drawing font
        /// </summary>
        /// <param name="fontCreated">if set to <c>true</c> [font created flag].</param>
        protected virtual Font GetDrawingFont(out bool fontCreated)
        {
            // This version never creates a font, so fontCreated is false and callers don't dispose
            // it; an override that builds a font should set it true so the caller disposes it.
            Font f = GetFont();
            fontCreated = false;
            if (f != null)
                return f;
            return DefaultFont;
        }

        /// <summary>
        /// Gets the drawing text.
        /// </summary>
        /// <param name="paintString">The paint string.</param>
        protected virtual string GetDrawingText(string paintString)
        {
            // A non-null paint string from GetPaintString replaces the string passed in.
            string s = GetPaintString();
            if (s == null)
                return paintString;
            return s;
        }

        /// <summary>
        /// Gets the drawing string format
        /// </summary>
        /// <param name="drawRect">The draw rect.</param>
        protected virtual StringFormat GetDrawingStringFormat(ref Rectangle drawRect)
        {
            // The caller owns and must dispose the returned format. AlignHorz maps to near, centre
            // or far; lines sit at the top; wrapping is turned off unless the text box is
            // multiline with word wrap.
            StringFormat strFormat = new StringFormat();
            switch (this.AlignHorz)
            {
                case HorizontalAlignment.Left:
                    strFormat.Alignment = StringAlignment.Near;
                    break;
                case HorizontalAlignment.Center:
                    strFormat.Alignment = StringAlignment.Center;
                    break;
                case HorizontalAlignment.Right:
                    strFormat.Alignment = StringAlignment.Far;
                    break;
                default:
                    strFormat.Alignment = StringAlignment.Near;
                    break;
            }
            // Uses the same trimming field that StringTrimmingPriv exposes.
            strFormat.Trimming = this.stringTrimming;
            strFormat.LineAlignment = StringAlignment.Near;
            TextBox txtbx = this.TextboxPriv;

            if ((txtbx == null) || !(txtbx.WordWrap && txtbx.Multiline))
            {
                strFormat.FormatFlags |= StringFormatFlags.NoWrap;
            }
            return strFormat;
        }

        /// <summary>
        /// Paints the string.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="faceRect">The face rect.</param>
        /// <param name="paintStr">The paint STR.</param>
        protected virtual void PaintString(Graphics g, Rectangle faceRect, string paintStr)
        {
            // Drawing uses the text box bounds moved 2 pixels left, widened by 4 and raised 1
            // pixel, so bounds (10, 3, 80, 14) become (8, 2, 84, 14); the rectangle
            // GetTextAndPictureRectangles returns in its picture slot is the one drawn into.
            Rectangle rect = this.textbox.Bounds;
            paintStr = GetDrawingText(paintStr);
            if (paintStr != null && paintStr.Length != 0)
            {
                Rectangle textRect = new Rectangle(0, 0, 0, 0);
                Rectangle pictRect = new Rectangle(0, 0, 0, 0);
                rect.X -= 2;
                rect.Width += 4;
                rect.Y -= 1;
                GetTextAndPictureRectangles(g, rect, ref textRect, ref pictRect, paintStr);
                rect = pictRect;
                bool fontCreated;
                Font textFont = GetDrawingFont(out fontCreated);
                StringFormat stringFormat = GetDrawingStringFormat(ref rect);
                if (rect.Height > 0 && rect.Width > 0)
                {
                    // Disabled controls draw in GrayText.
                    Brush textBrush = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText);
                    // Only a Static control honours the hotkey prefix, which underlines the
                    // mnemonic.
                    if (ControlType == ControlType.Static)
                    {
                        stringFormat.HotkeyPrefix = HotkeyPrefix;
                    }
                    g.DrawString(paintStr, textFont, textBrush, rect, stringFormat);
                    // Selection highlight: the selected range is measured, filled with the
                    // highlight colour, and the text is drawn again clipped to that region in
                    // highlight text colour; the earlier clip is restored afterwards.
                    if (!HideSelection && SelectionLength > 0)
                    {
                        Brush textBrushSelected = new SolidBrush(Enabled ? SystemColors.HighlightText : SystemColors.GrayText);
                        Brush brush = new SolidBrush(SystemColors.Highlight);
                        RectangleF layoutRectangle = (RectangleF)rect;
                        CharacterRange[] characterRanges = new CharacterRange[] { new CharacterRange(SelectionStart, SelectionLength) };
                        Region[] regions = new Region[] { new Region() };
                        stringFormat.SetMeasurableCharacterRanges(characterRanges);
                        regions = g.MeasureCharacterRanges(paintStr, textFont, layoutRectangle, stringFormat);
                        g.FillRegion(brush, regions[0]);
                        Region savedClip = g.Clip;
                        g.Clip = regions[0];
                        g.DrawString(paintStr, textFont, textBrushSelected, layoutRectangle, stringFormat);
                        regions[0].Dispose();
                        brush.Dispose();
                        textBrushSelected.Dispose();
                        g.Clip = savedClip;
                    }
                    textBrush.Dispose();
                }
                stringFormat.Dispose();
                // Disposes the font only if GetDrawingFont reported creating it.
                if (fontCreated)
                    textFont.Dispose();
            }
        }

        /// <summary>
        /// If the control is a static, this will determine whether the label will be underlined when an accelerator character (&) is encountered.
        /// </summary>
        [Category("Appearance"), DefaultValue(HotkeyPrefix.Show), PropertyKey("SuperEditBase.HotkeyPrefix")]
        public virtual HotkeyPrefix HotkeyPrefix
        {
            get
            {
                return this.hotkeyPrefix;
            }
            set
            {
                // Repaints only for Static, the only type that draws the prefix.
                if (this.hotkeyPrefix != value)
                {
                    this.hotkeyPrefix = value;
                    if (this.ControlType == ControlType.Static)
                    {
                        Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the text initially to the name of the control.
        /// </summary>
        protected virtual void ResetToInitText()
        {
            // At run time the control's Name becomes the text, passing through the Text setter and
            // therefore Validate.
            if (!DesignMode)
                this.Text = Name;
            else
                this.Text = designText;
            Refresh();
        }

        /// <summary>
        /// Paints the text and picture.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="r">The r.</param>
        protected override void PaintTextAndPicture(Graphics g, Rectangle r)
        {
            // Text is painted here only while the text box is hidden, since a visible text box
            // draws itself; invalid text is skipped when InvalidOption is HideData. The area is
            // narrowed by the button width on the button's side.
            ButtonAlign ba = ButtonAlign;
            // Under right-to-left layout the button side is swapped by mapping the alignment value
            // v to 1 - v.
            if (RightToLeft == RightToLeft.Yes)
                ba = (ButtonAlign)(1 - (int)ba);
            if (!DesignMode)
            {
                if (textbox != null && !textbox.Visible && (this.IsValid() || (!this.IsValid() && this.invalidOption != InvalidOption.HideData)))
                {
                    if (this.buttonStyle != ButtonStyle.None)
                    {
                        if (ba == ButtonAlign.Left)
                            r.X = r.X + this.editButton.Rectangle.Width;
                        r.Width = r.Width - this.editButton.Rectangle.Width;
                    }
                    PaintString(g, r, this.textbox.Text);
                }
            }
            else
            {
                // In the designer the design text is always painted, the area again narrowed by
                // the button.
                if (this.buttonStyle != ButtonStyle.None)
                {
                    if (ba == ButtonAlign.Left)
                        r.X = r.X + this.editButton.Rectangle.Width;
                    r.Width = r.Width - this.editButton.Rectangle.Width;
                }
                PaintString(g, r, this.designText);
            }
        }

        /// <summary>
        /// Paints the focus rectangle.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="r">The r.</param>
        protected override void PaintFocusRectangle(Graphics g, Rectangle r)
        {
        }

        /// <summary>
        /// Paints on the form
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The button background and face are drawn on top of the base painting.
            base.OnPaint(e);
            editButton.OnPaintBackground(e.Graphics, editButton.Rectangle);
            editButton.OnPaint(e.Graphics, editButton.Rectangle);
        }

        /// <summary>        
        /// Background isn't painted
        /// </summary>        
        protected override void PaintBackgroundImage(Graphics g, Rectangle r)
        {
            // All painting is done in PaintBackColor
            return;
        }

        /// <summary>
        /// Paints the background color
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="r">The r.</param>
        protected override void PaintBackColor(Graphics g, Rectangle r)
        {
            // Colour rule shared with SetTextBoxBackColor: the null colour when AllowNull,
            // unfocused and empty; else the invalid colour when invalid and unfocused; else
            // BackColor when enabled or Control when disabled. In the designer BackColor is always
            // used.
            Color c;
            if (!DesignMode)
                c = (AllowNull && (!this.textbox.Focused) && (this.Text == null || this.Text.Length == 0)) ? nullColor : (isInvalid && !TextboxPriv.Focused ? invalidColor : (Enabled ? BackColor : SystemColors.Control));
            else
                c = BackColor;

            SolidBrush b = new SolidBrush(c);
            g.FillRectangle(b, r);
            b.Dispose();
        }

        /// <summary>
        /// Paints the control background
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="r">The r.</param>
        protected override void PaintSpecialBackground(Graphics g, Rectangle r)
        {
            // Fills the margin strip between text box and button. With client width 120,
            // ButtonWidth 0, a system scroll bar width of 17 and margin 3, the text part is 100
            // wide and a right-hand button gets the strip at x + 100, 3 pixels wide; a left-hand
            // button puts it at x + 17.
            Rectangle rect = GetClientRectangle();
            int buttonWidth = ButtonWidth > 0 ? ButtonWidth : SystemInformation.VerticalScrollBarWidth;
            int editRectWidth = rect.Width - ((editButton != null && editButton.Visible) ? buttonWidth + buttonMargin : 0);
            ButtonAlign ba = ButtonAlign;
            if (RightToLeft == RightToLeft.Yes)
                ba = (ButtonAlign)(1 - (int)ba);
            base.PaintSpecialBackground(g, r);
            Rectangle recMiddle;
            // Paint the button margin area
            if (editButton != null && editButton.Visible && ba == ButtonAlign.Left)
            {
                recMiddle = new Rectangle(rect.X + buttonWidth, rect.Y, buttonMargin, rect.Height);
            }
            else
            {
                recMiddle = new Rectangle(rect.X + editRectWidth, rect.Y, buttonMargin, rect.Height);
            }
            SolidBrush b = new SolidBrush(this.buttonMarginColor);
            g.FillRectangle(b, recMiddle);
            b.Dispose();
        }

        /// <summary>        
        /// Determines whether the height of the control may be set freely.
        /// </summary>
        protected virtual bool IsSizeAllowed()
        {
            // A free height means AutoHeight is off.
            return !AutoHeight;
        }

        /// <summary>
        /// This method gets called when we resize the control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            // Base resize handling runs only when the height may be set freely; the gripper
            // position is always refreshed.
            if (IsSizeAllowed())
                base.OnResize(e);
            ShowSelectionGripper();
        }
       
        /// <summary>
        /// OnSize for SuperEdit
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Heights set from outside are recorded in trueHeight; heights set by AdjustClientArea
            // are not, because adjustingHeight is then true.
            base.OnSizeChanged(e);
            if (!adjustingHeight)
                trueHeight = this.Height;
            AdjustClientArea(true);
        }

        protected override void OnParentFontChanged(EventArgs e)
        {
            // The text box gets the newly resolved font and the height is recomputed.
            base.OnParentFontChanged(e);
            if (TextboxPriv != null)
                TextboxPriv.Font = GetFont();
            AdjustClientArea(true);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (TextboxPriv != null)
                TextboxPriv.Font = GetFont();
            AdjustClientArea(true);
        }

        /// <summary>
        /// Control.MousePosition is in screen coordinates, so the button rectangle is converted to
        /// screen before the test.
        /// </summary>
        public virtual bool IsMouseOverButton()
        {
            return IsPointOverButton(Control.MousePosition);
        }

        internal bool IsOverTextbox(Point pt)
        {
            return this.RectangleToScreen(this.textbox.Bounds).Contains(pt);
        }

        internal bool IsPointOverButton(Point pt)
        {
            // Without a button style the point never counts as over the button.
            bool handled = false;
            if (this.ButtonStyle != ButtonStyle.None)
            {
                if (this.RectangleToScreen(this.editButton.Rectangle).Contains(pt))
                {
                    handled = true;
                }
            }
            return handled;
        }

        /// <summary>
        /// This method attaches the tooltip control and text string to the control.
        /// </summary>
        public virtual void SetToolTip(ToolTip toolTipControl, string toolTipText)
        {
            // The tip is set on the text box too, since the text box covers most of the control
            // and would otherwise show no tip.
            if (toolTipControl != null)
            {
                toolTipControl.SetToolTip(this, toolTipText);
                toolTipControl.SetToolTip(this.textbox, toolTipText);
            }
        }

        /// <summary>
        /// Sets the text box background color.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void SetTextBoxBackColor()
        {
            // Returns when the control is already disposed, since the text box has then been
            // released.
            if (this.IsDisposed) return;
            // Same colour rule as PaintBackColor, so the text box and the area around it match.
            Color c;
            if (!DesignMode)
                c = (AllowNull && (!this.textbox.Focused) && (this.Text == null || this.Text.Length == 0)) ? nullColor : (isInvalid && !TextboxPriv.Focused ? invalidColor : (Enabled ? BackColor : SystemColors.Control));
            else
                c = BackColor;
            this.textbox.BackColor = c;
        }

        /// <summary>
        /// Sets the text box background image.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void SetTextBoxBackgroundImage()
        {
            // Only a picture with an image is copied; otherwise the text box keeps what it had.
            if (BackgroundImage != null && BackgroundImage.Image != null)
            {
                this.textbox.BackgroundImage = BackgroundImage.Image;
            }
        }


        /// <summary>
        /// This method is not used in this control
        /// </summary>
        public override void ToggleState()
        {
        }


        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void AdjustClientArea()
        {
            AdjustClientArea(true);
        }

        /// <summary>
        /// With AutoHeight the height is the font line height, rounded up to an even number, plus
        /// 2, plus the border's top and bottom insets, plus top and bottom margins: a 13-pixel line
        /// with 2 + 2 insets and no margins gives 14 + 2 + 4 = 20. Without AutoHeight the stored
        /// trueHeight is restored. The client rectangle is then divided between text box and
        /// button.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void AdjustClientArea(bool bInvalidate)
        {
            if (this.textbox == null)
                return;

            if (!IsSizeAllowed())
            {
                Graphics g = this.CreateGraphics();
                bool fontCreated;
                Font textFont = GetDrawingFont(out fontCreated);
                double drawHeight = Math.Ceiling(textFont.GetHeight(g.DpiY));
                int height = (int)drawHeight;
                // Keeps OnSizeChanged from recording the computed height as trueHeight.
                adjustingHeight = true;

                int newHeight = (height % 2 == 1) ? height + 1 : height;
                newHeight = newHeight + 2;
                newHeight = newHeight + (Border != null ? Border.Inset.Top + Border.Inset.Bottom : 0);
                this.Height = newHeight + MarginBottom + MarginTop;

                adjustingHeight = false;
                g.Dispose();
                // Disposes the font only if GetDrawingFont reported creating it.
                if (fontCreated)
                    textFont.Dispose();
            }
            else
            {
                this.Height = this.trueHeight;
            }

            Rectangle clientRect = GetClientRectangle();
            SetElementBounds(clientRect);

            if (bInvalidate)
                this.Invalidate(true);
        }

        /// <summary>
        /// Factory for the hosted editor, overridable by derived classes; the control's colours and
        /// font are copied and the box is kept out of tab order, since this control takes the tab
        /// stop.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual InputTextBox GetInputTextBox()
        {
            InputTextBox tb = new InputTextBox();
            tb.BackColor = this.BackColor;
            tb.ForeColor = this.ForeColor;

            tb.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            tb.Font = this.Font;
            tb.AcceptsReturn = false;
            tb.AcceptsTab = false;
            tb.Multiline = false;
            // Placeholder name, replaced by the control's Name in OnEditGotFocus.
            tb.Name = "InputTextBox_Internal";
            tb.Parent = this;

            if (!DesignMode)
                tb.Visible = true;
            else
                tb.Visible = false;

            tb.TabStop = false;
            tb.ReadOnly = false;
            tb.AutoSize = false;
            tb.EditModeCursorPosition = EditModeCursorPosition.MouseLocation;

            return tb;
        }

        /// <summary>
        /// Extra height added under a multiline, vertically aligned text box; zero in this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        protected virtual int GetBottomMarging(int gdiHeight)
        {
            return 0;
        }

        /// <summary>
        /// Divides r between text box and button and, when editor vertical alignment is allowed,
        /// shrinks and moves the text box by AlignVert. It also creates the text box or button if
        /// either is missing.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void SetElementBounds(Rectangle r)
        {
            if (isDisposing)
                return;
            // The text part loses the button width plus margin only while the button is visible:
            // with width 120, button 20 and margin 3 it is 97 wide.
            int buttonWidth = ButtonWidth > 0 ? ButtonWidth : SystemInformation.VerticalScrollBarWidth;
            int editRectWidth = r.Width - ((editButton != null && editButton.Visible) ? buttonWidth + buttonMargin : 0);
            Rectangle myRect = r;
            // Makes sure a text box exists, since it is laid out next.
            CreateTextBox();
            ButtonAlign ba = ButtonAlign;
            if (RightToLeft == RightToLeft.Yes)
                ba = (ButtonAlign)(1 - (int)ba);

            Rectangle rectEdit;
            if (editButton != null && editButton.Visible && ba == ButtonAlign.Left)
            {
                // A left-hand button pushes the text box right by the button width plus margin.
                rectEdit = new Rectangle(myRect.X + buttonWidth + buttonMargin, myRect.Y, editRectWidth, myRect.Height);
            }
            else
            {
                rectEdit = new Rectangle(myRect.X, myRect.Y, editRectWidth, myRect.Height);
            }

            bool isMultiline = textbox.Multiline;
            int proposedHeight = rectEdit.Height;
            verticallyAligned = false;
            int bottom = 0;
            // Vertical placement applies only when allowed and the text box shows no scroll bars;
            // Top keeps the full height.
            if (((IVerticalAlignmentSupport)this).AllowEditorVerticalAlignment && this.textbox.ScrollBars == ScrollBars.None)
            {
                verticallyAligned = (this.AlignVert == VerticalAlignment.Center || this.AlignVert == VerticalAlignment.Bottom || this.AlignVert == VerticalAlignment.Distributed || this.AlignVert == VerticalAlignment.Justify);
                if (verticallyAligned)
                {
                    if (!isMultiline)
                    {
                        // A single line takes the text box's preferred height.
                        proposedHeight = this.textbox.PreferredSize.Height;
                    }
                    else
                    {
                        // For multiline text the first line is measured; empty text is measured as
                        // "1" so one line's height is still found.
                        string strText = this.Text;
                        if (String.IsNullOrEmpty(strText))
                            strText = "1";
                        Graphics g = this.CreateGraphics();
                        bool fontCreated;
                        Font font2 = GetDrawingFont(out fontCreated);
                        double drawHeight = Math.Ceiling(font2.GetHeight(g.DpiY));
                        int gdiHeight = (int)drawHeight;
                        TextFormatFlags flags = TextFormatFlags.WordBreak;
                        Size proposedSize = new Size(Int32.MaxValue, r.Height);
                        int fontHeight;

                        int indexOf = strText.IndexOf(Environment.NewLine);

                        if (indexOf == -1)
                        {
                            fontHeight = TextRenderer.MeasureText(strText, font2, proposedSize, flags).Height;
                        }
                        else
                        {
                            string t = strText.Substring(0, indexOf);
                            fontHeight = TextRenderer.MeasureText(t, font2, proposedSize, flags).Height;
                        }

                        // The height is at least the first line's measured height and at most one
                        // line (the larger of the measured and GDI+ font heights) times the line
                        // count: with 15 and 16 pixels, 2 lines and a 60-pixel area, max(15, 60) =
                        // 60, then min(32, 60) = 32.
                        proposedHeight = Math.Max(fontHeight, proposedHeight);
                        proposedHeight = Math.Min(Math.Max(fontHeight, gdiHeight) * this.textbox.GetLineCount(), proposedHeight);
                        bottom = GetBottomMarging(gdiHeight);
                        g.Dispose();
                        if (fontCreated)
                            font2.Dispose();
                    }
                    rectEdit.Height = proposedHeight;
                    int editorHeight = rectEdit.Height;
                    // Centre and Distributed put the top at (r.Height - height) / 2, so 60 and 32
                    // give 14; Bottom and Justify put it at r.Height - height, giving 28. Any
                    // extra bottom margin is then added to the height.
                    if (this.AlignVert == VerticalAlignment.Center || this.AlignVert == VerticalAlignment.Distributed)
                    {
                        rectEdit.Y = ((r.Height - editorHeight) / 2);
                        rectEdit.Height += bottom;
                    }
                    else if (this.AlignVert == VerticalAlignment.Bottom || this.AlignVert == VerticalAlignment.Justify)
                    {
                        rectEdit.Y = (r.Height - editorHeight);
                        rectEdit.Height += bottom;
                    }
                }
            }

            // Bounds are assigned only when they differ, with BoundsEnabled switched on just for
            // that assignment.
            if (!this.textbox.Bounds.Equals(rectEdit))
            {
                textbox.BoundsEnabled = true;
                this.textbox.Bounds = rectEdit;
                textbox.BoundsEnabled = false;
            }

            // First layout pass: the button is created hidden with an empty border; the
            // ButtonStyle setter shows it later.
            if (this.editButton == null)
            {
                this.editButton = new SEditButton();
                this.editButton.Border = new EmptyBorder();
                this.editButton.Parent = this;
                this.editButton.BackColor = ButtonColor;
                this.editButton.Visible = false;
            }

            // The button always spans the full height at the chosen edge, even while hidden, so it
            // keeps a rectangle for painting and hit tests.
            Rectangle rectButton = new Rectangle((ba == ButtonAlign.Right) ? (myRect.Right - buttonWidth) : myRect.Left, myRect.Y, buttonWidth, myRect.Height);

            if (!this.editButton.Rectangle.Equals(rectButton))
            {
                this.editButton.SetBounds(rectButton);
            }
            // The button lays out its parts on every pass, even when its rectangle did not change.
            this.editButton.LayoutParts();
        }

        /// <summary>
        /// Runs once: every handler attached here has a matching removal in Dispose, and adding the
        /// box to Controls makes it a child window of this control.
        /// </summary>
        private void CreateTextBox()
        {
            if (this.textbox == null)
            {
                this.textbox = this.GetInputTextBox();

                this.textbox.GotFocus += new EventHandler(this.OnEditGotFocus);
                this.textbox.LostFocus += new EventHandler(this.OnEditLostFocus);

                this.textbox.KeyDown += new KeyEventHandler(this.OnEditKeyDown);
                this.textbox.KeyUp += new KeyEventHandler(this.OnEditKeyUp);
                this.textbox.PreviewKeyDown += new PreviewKeyDownEventHandler(this.OnEditPreviewKeyDown);
                this.textbox.KeyPress += new KeyPressEventHandler(this.OnEditKeyPress);

                this.textbox.TextChanged += new EventHandler(this.OnEditTextChanged);
                this.textbox.MouseDown += new MouseEventHandler(this.OnEditMouseDown);
                this.textbox.MouseUp += new MouseEventHandler(this.OnEditMouseUp);
                this.textbox.MouseMove += new MouseEventHandler(this.OnEditMouseMove);
                this.textbox.Click += new EventHandler(this.OnEditClick);
                this.textbox.DoubleClick += new EventHandler(this.OnEditDoubleClick);
                this.textbox.HelpRequested += new HelpEventHandler(this.OnEditHelpRequested);
                this.textbox.MouseEnter += new EventHandler(this.OnEditMouseEnter);
                this.textbox.Enter += new EventHandler(this.OnEditEnter);
                this.textbox.Leave += new EventHandler(this.OnEditLeave);
                this.textbox.VisibleChanged += new EventHandler(this.OnEditorVisibleChanged);
                this.textbox.LocationChanged += new EventHandler(this.OnLocationChanged);
                this.textbox.HandleCreated += new EventHandler(this.OnTextBoxHandleCreated);
                this.textbox.MouseLeave += new EventHandler(this.OnEditMouseLeave);
                this.textbox.MouseWheel += new MouseEventHandler(this.OnEditMouseWheel);
                this.textbox.BorderStyle = BorderStyle.None;
                this.textbox.Validating += new CancelEventHandler(this.OnEditValidating);
                this.textbox.Validated += new EventHandler(this.OnEditValidated);
                this.textbox.TextPasted += new TextPastedEventHandler(this.OnEditTextPasted);
                this.textbox.TextPasting += new TextPastingEventHandler(this.OnEditTextPasting);
                this.textbox.TextCut += new EventHandler(this.OnEditTextCut);

                Controls.Add(this.textbox);
            }
        }

        /// <summary>
        /// Applies a stored input scope that InputScope could not apply before the text box handle
        /// existed, and again whenever the handle is recreated.
        /// </summary>
        private void OnTextBoxHandleCreated(object sender, EventArgs e)
        {
            if (inputScope.HasValue && inputScope.HasValue)
            {
                ((IInputScopeSupport)this).InputScope(inputScope.Value);
            }
        }

        /// <summary>
        /// Passes selection straight to the text box.
        /// </summary>
        public virtual void Select(int selStart, int selLength)
        {
            this.textbox.Select(selStart, selLength);
        }

        public virtual void SelectAll()
        {
            // Does nothing when there is no text box.
            if (this.textbox != null && this.textbox.Text != null)
            {
                this.textbox.SelectionStart = 0;
                this.textbox.SelectAll();
            }
        }


        /// <summary>
        /// OnClick for SuperEdit  
        /// </summary>

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
        }

        protected override void OnCausesValidationChanged(EventArgs e)
        {
            base.OnCausesValidationChanged(e);
            // Every change of the base flag turns the text box flag off; the CausesValidation
            // setter then assigns the requested value to the text box afterwards.
            this.textbox.CausesValidation = false;
        }     

        protected override void OnMouseEnter(EventArgs e)
        {
            // Suppressed while the pointer is inside the text box, so moving between the text box
            // and the border raises MouseEnter once.
            if (raiseMouseEnter)
                base.OnMouseEnter(e);
        }

        /// <summary>
        /// Unless a custom cursor was set, shows IBeam over the text area of Normal and ReadOnly
        /// controls and Default over the button or for Static and ButtonEdit; base.Cursor is set
        /// directly so customCursor stays false.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // See if mouse is over the button or not.
            if (!customCursor)
            {
                if (ControlType == ControlType.Normal || ControlType == ControlType.ReadOnly)
                {
                    if (!IsMouseOverButton())
                    {
                        base.Cursor = System.Windows.Forms.Cursors.IBeam;
                        return;
                    }
                }

                base.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Raised only when the pointer left the whole control, not when it moved onto the text
            // box; raiseMouseEnter is then set again so the next entry raises MouseEnter.
            Rectangle rect = RectangleToScreen(ClientRectangle);
            if (!rect.Contains(Control.MousePosition))
            {
                base.OnMouseLeave(e);
                raiseMouseEnter = true;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void InitLayout()
        {
            base.InitLayout();
            // A sited control in design mode keeps its text box hidden so the designer paints the
            // design text.
            if ((this.Site != null) && DesignMode)
                this.textbox.Visible = false;
        }

        /// <summary>
        /// Finds the character index at the specified location.
        /// </summary>      
        public int GetCharIndexAtPoint(Point pt, bool splitChar)
        {
            // Maps a client point to a caret index in the drawn text, -1 for empty text. Above the
            // text area gives 0, below gives the text length; a point left or right of it is moved
            // to the edge and then measured.
            string drawStr = GetDrawingText(this.Text);
            int drawStrLength = drawStr != null ? drawStr.Length : 0;
            int index = -1;

            if (drawStrLength == 0)
                return -1;

            Graphics g = CreateGraphics();
            Rectangle clientRect = ClientRectangle;

            Rectangle tmpfaceRect = GetClientRectangle(clientRect);
            // Get the rectagle for text
            Rectangle textRect = new Rectangle(0, 0, 0, 0);
            Rectangle pictureRect = new Rectangle(0, 0, 0, 0);
            GetTextAndPictureRectangles(g, tmpfaceRect, ref textRect, ref pictureRect);
            // With AutoHeight off the picture rectangle is measured, the same rectangle
            // PaintString draws into.
            if (!AutoHeight)
                tmpfaceRect = pictureRect;

            bool fontCreated;
            Font font = GetDrawingFont(out fontCreated);

            // Assign this to string Format so that formatting actually comes into affect
            StringFormat strFormat = GetDrawingStringFormat(ref tmpfaceRect);
            // Trailing spaces are measured so a click after them lands after the last space.
            strFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

            TextBox txtbx = this.TextboxPriv;

            // Word wrap turns wrapping back on for measurement, whatever the format said.
            if ((txtbx != null) && txtbx.WordWrap)
                strFormat.FormatFlags &= ~StringFormatFlags.NoWrap;
            strFormat.Trimming = StringTrimmingPriv;

            bool isMultiline = txtbx != null ? txtbx.Multiline : false;
            // A single-line control with an explicit button width, button not on the left, shifts
            // the measuring rectangle as GetDrawingRectangleOffsetX computes.
            if (!isMultiline && this.ButtonWidth != 0 && this.ButtonAlign != ButtonAlign.Left)
            {
                bool isRTLText = (strFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0;
                tmpfaceRect.X += GetDrawingRectangleOffsetX(isRTLText, tmpfaceRect.Width);
            }

            if (!tmpfaceRect.Contains(pt))
            {
                if (pt.Y < tmpfaceRect.Top)
                {
                    index = 0;
                }
                else if (pt.Y > tmpfaceRect.Bottom)
                {
                    index = drawStr.Length;
                }

                if (pt.X < tmpfaceRect.Left)
                {
                    pt.X = tmpfaceRect.Left;
                }
                else if (pt.X > tmpfaceRect.Right)
                {
                    pt.X = tmpfaceRect.Right;
                }
            }
            // Only points inside the rectangle, or beside it horizontally, are measured character
            // by character.
            if (index == -1)
            {
                index = GetEditTextIndexAtPoint(pt, splitChar, drawStr, 0, drawStrLength, g, font, strFormat, tmpfaceRect, isMultiline);
            }

            strFormat.Dispose();
            if (fontCreated)
                font.Dispose();
            g.Dispose();
            return index;
        }

        /// <summary>
        /// Horizontal shift for the measuring rectangle. Centre or right alignment with
        /// left-to-right text and a button shifts left by the button width; right alignment with
        /// right-to-left text shifts left by the width padWidth leaves uncovered, less ButtonWidth
        /// with a button; left alignment with right-to-left text shifts right by that width. With
        /// width 120, padWidth 100 and button 17 these give -17, -20 + 17 = -3 and +20.
        /// </summary>
        private int GetDrawingRectangleOffsetX(bool isRTL, int padWidth)
        {
            int offsetX = 0;
            if (this.AlignHorz != HorizontalAlignment.Left && !isRTL && this.buttonStyle != ButtonStyle.None)
            {
                offsetX = -editButton.Rectangle.Width;
            }
            else if (this.AlignHorz == HorizontalAlignment.Right && isRTL)
            {
                offsetX = -(this.Width - padWidth);
                if (this.buttonStyle != ButtonStyle.None)
                    offsetX += ButtonWidth;
            }
            if (this.AlignHorz == HorizontalAlignment.Left && isRTL)
            {
                offsetX = this.Width - padWidth;
            }
            return offsetX;
        }

        /// <summary>
        /// Narrows the search: the range [start, start + length) is cut into at most eight
        /// contiguous ranges, measured in one call; the range under the point is searched again the
        /// same way until a one-character range gives the index. Returns -1 for an empty range or
        /// one past the text end.
        /// </summary>
        private int GetEditTextIndexAtPoint(Point pt, bool splitChar, string drawStr, int start, int length, Graphics g, Font font, StringFormat strFormat, Rectangle drawingRect, bool isMultilineEdit)
        {
            int drawStrLength = drawStr != null ? drawStr.Length : 0;
            if (length <= 0 || (start + length) > drawStrLength)
                return -1;

            int index = -1;
            // Fewer than 8 characters give one range per character. Otherwise each range gets
            // length / 8 characters and the first length % 8 ranges one more: 21 characters give
            // 3, 3, 3, 3, 3, 2, 2, 2.
            int numCharRanges = length >= 8 ? 8 : length;
            CharacterRange[] characterRanges = new CharacterRange[numCharRanges];
            int len = (length == numCharRanges) ? 1 : length / numCharRanges;
            int additionalLen = length % numCharRanges;
            int i, curLen;
            int first = start;
            for (i = 0; i < numCharRanges; i++)
            {
                curLen = (len + ((i + 1 <= additionalLen) ? 1 : 0));
                characterRanges[i].First = first;
                characterRanges[i].Length = curLen;
                first += curLen;
            }
            strFormat.SetMeasurableCharacterRanges(characterRanges);
            Region[] regions = null;
            // A failed measurement is swallowed and leaves regions null; both helpers then treat
            // the list as empty.
            try
            {
                regions = g.MeasureCharacterRanges(drawStr, font, drawingRect, strFormat);
            }
            catch (Exception) { }

            bool isRTLText = (strFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0;
            int currentRange = -1;
            // Multiline text goes to the helper that also finds points between lines; single-line
            // text to the simpler one.
            if (isMultilineEdit)
            {
                currentRange = GetSplitCharEditTextIndexAtPoint(regions, characterRanges, g, pt, drawingRect, isRTLText, drawStrLength, splitChar, out index, font, drawStr);
            }
            else
            {
                currentRange = GetEditTextIndexAtOnePoint(regions, characterRanges, g, pt, drawingRect, isRTLText, drawStrLength, splitChar, out index);
            }
            foreach (Region r in regions)
            {
                r.Dispose();
            }
            // A range was hit but held more than one character, so that range alone is searched
            // next.
            if (currentRange != -1 && index == -1)
            {
                index = GetEditTextIndexAtPoint(pt, splitChar, drawStr, characterRanges[currentRange].First, characterRanges[currentRange].Length, g, font, strFormat, drawingRect, isMultilineEdit);
            }

            return index;
        }

        /// <summary>
        /// Single-line hit test. A point outside the drawing rectangle gives the text length and
        /// the last range. Otherwise the first region containing the point wins and its index is
        /// returned; -1 means no region was hit.
        /// </summary>
        private int GetEditTextIndexAtOnePoint(Region[] regions, CharacterRange[] characterRanges, Graphics g, Point pt, Rectangle drawingRect, bool isRTLText, int drawStrLength, bool splitChar, out int index)
        {
            int regionsCount = regions != null ? regions.Length : 0;
            index = -1;
            if (regionsCount == 0)
                return -1;
            if (!drawingRect.Contains(pt))
            {
                index = drawStrLength;
                return regionsCount - 1;
            }
            for (int i = 0; i < regionsCount; i++)
            {
                if (regions[i].IsVisible(pt))
                {
                    // Only a one-character range fixes the index; a longer range is returned so
                    // the caller searches inside it.
                    if (characterRanges[i].Length == 1)
                    {
                        index = characterRanges[i].First;
                        // splitChar shrinks the glyph box to its left half, (width + 1) / 2; a
                        // 9-pixel glyph at x = 40 keeps 40 to 45, so a click at x = 46 puts the
                        // caret after the character.
                        if (splitChar)
                        {
                            RectangleF rect = regions[i].GetBounds(g);
                            rect.Width = (rect.Width + 1f) / 2f;
                            if (!rect.Contains(pt))
                            {
                                index = index + 1;
                            }
                        }
                    }
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Multiline hit test. A direct hit works as in the single-line helper. Otherwise the
        /// ranges are scanned for the line holding the point's Y, with font.Height as the line
        /// height, and the index becomes the start of a range, a position at a line break in it, or
        /// its end, depending on alignment and where the point lies.
        /// </summary>
        private int GetSplitCharEditTextIndexAtPoint(Region[] regions, CharacterRange[] characterRanges, Graphics g, Point pt, Rectangle drawingRect, bool isRTLText, int drawStrLength, bool splitChar, out int index, Font font, string drawStr)
        {
            int regionVerInterval = font.Height;
            // Right-to-left text is measured in a rectangle offset from the control, so the point
            // is moved by the width the drawing rectangle leaves uncovered.
            if (isRTLText)
            {
                if (AlignHorz == HorizontalAlignment.Left)
                {
                    pt.X -= this.Width - drawingRect.Width;
                }
                else if (AlignHorz == HorizontalAlignment.Right)
                {
                    pt.X += this.Width - drawingRect.Width;
                }
            }

            int i = 0;
            int regionsCount = regions == null ? 0 : regions.Length;
            index = -1;
            for (; i < regionsCount; i++)
            {
                if (regions[i].IsVisible(pt))
                {
                    if (characterRanges[i].Length == 1)
                    {
                        index = characterRanges[i].First;
                        // A hit on the last character places the caret at the end of the text.
                        if (index == drawStrLength - 1)
                            index += 1;
                        if (splitChar)
                        {
                            RectangleF rect = regions[i].GetBounds(g);
                            rect.Width = (rect.Width + 1f) / 2f;
                            if (!rect.Contains(pt))
                            {
                                index = index + 1;
                            }
                        }
                    }
                    return i;
                }
            }
            i = 0;
            for (; i < regionsCount; i++)
            {
                RectangleF rect = regions[i].GetBounds(g);
                HorizontalAlignment align = AlignHorz;
                // For right-to-left text the left and right alignments are swapped before the line
                // tests.
                if (align == HorizontalAlignment.Left && isRTLText)
                {
                    align = HorizontalAlignment.Right;
                }
                else if (align == HorizontalAlignment.Right && isRTLText)
                {
                    align = HorizontalAlignment.Left;
                }

                bool checkLocation = false;
                bool satisfyUp = false;
                // Only ranges whose vertical span contains the point's Y are checked.
                if ((rect.Y + rect.Height >= pt.Y) && (rect.Y <= pt.Y))
                {
                    // Point left of this range: the range is taken for non-left alignment anywhere
                    // in its span, for left alignment only within its first line.
                    if (pt.X < rect.X)
                    {
                        checkLocation = true;
                        if (pt.Y <= (rect.Y + rect.Height) && align != HorizontalAlignment.Left)
                        {
                            satisfyUp = true;
                        }
                        else if (pt.Y <= (rect.Y + regionVerInterval))
                        {
                            satisfyUp = true;
                        }
                    }
                    else if (rect.Contains(new PointF(pt.X, pt.Y)))
                    {
                        checkLocation = true;
                        // With centre alignment a point past the middle of the drawing rectangle
                        // no longer counts as a start position.
                        if (align == HorizontalAlignment.Center && pt.X > (drawingRect.X + drawingRect.Width) / 2)
                        {
                            checkLocation = false;
                        }
                        if (pt.Y <= (rect.Y + rect.Height) && align != HorizontalAlignment.Left)
                        {
                            satisfyUp = true;
                        }
                        else if (pt.Y <= (rect.Y + regionVerInterval))
                        {
                            satisfyUp = true;
                        }
                    }
                    else if (pt.X > (rect.X + rect.Width))
                    {
                        // Point right of this range: for non-right alignment the scan moves on to
                        // the last range on the point's row; for right alignment this range is
                        // taken.
                        if (align != HorizontalAlignment.Right)
                        {
                            // Walks forward from i until a range starts below the point or the
                            // list ends and keeps the range just before that one, so j ends as the
                            // last range on the point's row.
                            int j = -1;
                            for (int m = i; (m < regionsCount && satisfyUp == false); m++)
                            {
                                RectangleF tmpRect = regions[m].GetBounds(g);
                                if (pt.Y < tmpRect.Y || m == regionsCount - 1)
                                {
                                    satisfyUp = true;
                                    if (m == regionsCount - 1 && !(pt.Y < tmpRect.Y))
                                    {
                                        j = m;
                                    }
                                    rect = regions[j].GetBounds(g);
                                    i = j;
                                }
                                if (!satisfyUp)
                                {
                                    j = m;
                                }
                            }
                        }
                        else
                        {
                            satisfyUp = true;
                        }
                    }
                }
                // Picking the index: in a range holding a line break, a start position with
                // non-left alignment goes just after the break, a point in the first line goes at
                // the break, anything else to the range end. Without a break, a start position
                // with non-left alignment goes to the range start, otherwise to its end.
                if (satisfyUp)
                {
                    string text = drawStr.Substring(characterRanges[i].First, characterRanges[i].Length);
                    int indexOf = text.IndexOf("\n");
                    if (indexOf != -1)
                    {
                        if (align != HorizontalAlignment.Left && checkLocation)
                        {
                            index = characterRanges[i].First + indexOf + 1;
                        }
                        else if ((rect.Y + regionVerInterval) > pt.Y)
                        {
                            index = characterRanges[i].First + indexOf;
                        }
                        else
                        {
                            index = characterRanges[i].First + characterRanges[i].Length;
                        }
                    }
                    else if (align != HorizontalAlignment.Left && checkLocation)
                    {
                        index = characterRanges[i].First;
                    }
                    else
                    {
                        index = characterRanges[i].First + characterRanges[i].Length;
                    }
                    return i;
                }
            }
            return -1;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void ProcessMouseDown(MouseEventArgs e)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void ProcessMouseUp(MouseEventArgs e)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override bool ProcessMnemonic(char charCode)
        {
            // A Static control acts as a label: when the character is a mnemonic of Text and the
            // prefix is shown, focus goes to the next focusable control in tab order, and when
            // that control's parent is a focusable SuperEditBase, to that parent. Returns true
            // whenever a form was found, even if nothing got focus.
            if (this.ControlType == ControlType.Static && this.HotkeyPrefix == HotkeyPrefix.Show && Control.IsMnemonic(charCode, this.Text))
            {
                Form form = this.FindForm();
                if (form != null)
                {
                    Control nxtCtrl = form.GetNextControl(this, true);
                    while (nxtCtrl != null && !nxtCtrl.CanFocus)
                    {
                        nxtCtrl = form.GetNextControl(nxtCtrl, true);
                    }
                    if (nxtCtrl != null)
                    {
                        if (nxtCtrl.Parent != null && nxtCtrl.Parent is SuperEditBase && nxtCtrl.Parent.CanFocus)
                        {
                            nxtCtrl.Parent.Focus();
                        }
                        else if (nxtCtrl.CanFocus)
                        {
                            nxtCtrl.Focus();
                        }

                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Puts the control into edit mode and selects the text when the control is double-clicked.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            // Static and ButtonEdit only raise DoubleClick. Otherwise, at run time, an unfocused
            // text box is shown with the control colours, focused and fully selected before the
            // event, and CanFocusPriv is saved and restored around base handling so the base
            // leaves it unchanged.
            if (!Redraw)
                Redraw = true;
            if (this.controlType == ControlType.Static || this.controlType == ControlType.ButtonEdit)
            {
                base.OnDoubleClick(e);
                return;
            }
            // With no text box a focusable control takes focus itself before raising the event.
            if (this.textbox == null && !Focused && CanFocus)
            {
                Focus();
                base.OnDoubleClick(e);
                return;
            }
            if (!DesignMode)
            {
                if (textbox != null && !this.textbox.Focused)
                {
                    this.textbox.BackColor = this.BackColorPriv;
                    this.textbox.ForeColor = this.ForeColorPriv;
                    this.textbox.Visible = true;
                    this.textbox.Focus();
                    this.textbox.SelectAll();
                    bool canFocus = CanFocusPriv;
                    base.OnDoubleClick(e);
                    CanFocusPriv = canFocus;
                    return;
                }
            }
            base.OnDoubleClick(e);
        }

        /// <summary>
        /// When the control gets focus, the edit control is shown and receives the focus.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            // Does nothing, not even raising GotFocus, while CanFocus is false.
            if (CanFocus)
            {
                if (!Redraw)
                    Redraw = true;
                base.OnGotFocus(e);

                // if the control type is Static and ButtonEdit doesn't get the focus.
                if (this.controlType == ControlType.Static || this.controlType == ControlType.ButtonEdit)
                {
                    if (!DesignMode)
                    {
                        this.textbox.Visible = true;
                    }
                }
                else
                {
                    if (!DesignMode)
                    {
                        SetTextBoxBackColor();
                        this.textbox.ForeColor = this.ForeColorPriv;
                        this.textbox.Visible = true;
                        if (!this.textbox.Focused)
                            this.textbox.Select();
                    }
                }
            }
        }

        /// <summary>
        /// Empty hooks for derived classes; the pasting and pasted handlers receive cancelable
        /// arguments.
        /// </summary>
        protected virtual void OnEditTextCut(object sender, EventArgs e)
        {
        }

        protected virtual void OnEditTextPasted(object sender, CancelEventArgs e)
        {
        }

        protected virtual void OnEditTextPasting(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Key events of the text box are raised again as this control's own, so subscribers of
        /// this control see typing.
        /// </summary>
        protected virtual void OnEditPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            OnPreviewKeyDown(e);
        }

        protected virtual void OnEditKeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        protected virtual void OnEditKeyPress(object sender, KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        protected virtual void OnEditKeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        /// <summary>
        /// Empty validation hooks; the text box's CausesValidation is normally kept off by
        /// OnCausesValidationChanged.
        /// </summary>
        protected virtual void OnEditValidating(object sender, CancelEventArgs e)
        {
        }

        protected virtual void OnEditValidated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Keeps TextPriv equal to the text box text so the Text getter reflects typing, raises
        /// TextChanged, and re-fits a vertically aligned text box, since its line count may have
        /// changed.
        /// </summary>
        protected virtual void OnEditTextChanged(object sender, EventArgs e)
        {
            dirtyFlag = true;
            TextPriv = this.textbox.Text;
            OnTextChanged(e);
            if (verticallyAligned)
                ((IVerticalAlignmentSupport)this).UpdateEditorBounds();
        }

        /// <summary>
        /// Clicks and double clicks on the text box are raised as this control's own; a double
        /// click therefore also runs the focus and select-all logic of OnDoubleClick.
        /// </summary>
        protected virtual void OnEditClick(object sender, EventArgs e)
        {
            OnClick(e);
        }

        protected virtual void OnEditDoubleClick(object sender, EventArgs e)
        {
            OnDoubleClick(e);
        }

        /// <summary>
        /// Help is raised on this control and the text box's request is then marked handled.
        /// </summary>
        protected virtual void OnEditHelpRequested(object sender, HelpEventArgs e)
        {
            OnHelpRequested(e);
            e.Handled = true;
        }

        protected virtual void OnEditMouseEnter(object sender, EventArgs e)
        {
            // Remembers that the pointer is over the text box so this control's MouseEnter is
            // suppressed until OnMouseLeave.
            raiseMouseEnter = false;
        }

        protected virtual void OnEditorVisibleChanged(object sender, EventArgs e)
        {
            // Tests this control's visibility, not the text box's, before hiding the gripper.
            if (!this.Visible)
                this.HideSelectionGripper();
        }

        /// <summary>
        /// A text box move refreshes the gripper and raises this control's LocationChanged.
        /// </summary>
        protected virtual void OnLocationChanged(object sender, EventArgs e)
        {
            this.ShowSelectionGripper();
            base.OnLocationChanged(e);
        }

        /// <summary>
        /// The device type subscription lasts only while the text box is entered; Dispose removes
        /// it as well.
        /// </summary>
        protected virtual void OnEditLeave(object sender, EventArgs e)
        {
            if (this.statusTracker != null)
            {
                this.statusTracker.DeviceTypeChanged -= new EventHandler(OnDeviceTypeChanged);
            }
        }

        protected virtual void OnEditEnter(object sender, EventArgs e)
        {
            if (this.statusTracker != null)
            {
                this.statusTracker.DeviceTypeChanged += new EventHandler(OnDeviceTypeChanged);
            }
        }

        protected virtual void OnEditMouseLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Mouse events of the text box are raised on this control with the text box coordinates
        /// unchanged, except MouseDown, which OnEditMouseDown may shift.
        /// </summary>
        protected virtual void OnEditMouseWheel(object sender, MouseEventArgs e)
        {
            OnMouseWheel(e);
        }

        protected virtual void OnEditMouseUp(object sender, MouseEventArgs e)
        {
            // A right button release also raises Click.
            if (e.Button == MouseButtons.Right)
            {
                OnEditClick(sender, new EventArgs());
            }
            OnMouseUp(e);
        }

        protected virtual void OnEditMouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMove(e);
        }

        /// <summary>
        /// With the button on the left, text box coordinates are shifted by button width plus
        /// margin before MouseDown is raised: a 17-pixel button and margin 3 turn X = 5 into 25. A
        /// MaskFormatter3 input manager then has IsCarryPending cleared.
        /// </summary>
        protected virtual void OnEditMouseDown(object sender, MouseEventArgs e)
        {
            ButtonAlign ba = ButtonAlign;
            if (RightToLeft == RightToLeft.Yes)
                ba = (ButtonAlign)(1 - (int)ba);
            if (editButton != null && editButton.Visible && ba == ButtonAlign.Left)
            {
                int offsetX = editButton.Rectangle.Width + buttonMargin;
                MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, e.X + offsetX, e.Y, e.Delta);
                OnMouseDown(me);
            }
            else
                OnMouseDown(e);

            if (this.Formatter != null && this.Formatter.ManageInput != null && this.Formatter.ManageInput is MaskFormatter3)
            {
                ((MaskFormatter3)this.Formatter.ManageInput).IsCarryPending = false;
            }
        }

        /// <summary>
        /// Runs this control's focus logic first, then gives the text box the control's Name in
        /// place of its factory name and recolours it.
        /// </summary>
        protected virtual void OnEditGotFocus(object sender, EventArgs e)
        {
            OnGotFocus(e);
            this.textbox.Name = Name;
            SetTextBoxBackColor();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool Validate(string inputText)
        {
            if (this.textbox != null)
                this.textbox.Text = inputText;
            if (base.Text != inputText)
                base.Text = inputText;

            if (IsInvalidPriv)
                OnInvalidData(new EventArgs());

            SetTextBoxBackColor();

            return !IsInvalidPriv;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool Validate()
        {
            return Validate(this.textbox.Text);
        }

        /// <summary>
        /// Gets the value of the control when the format is free form.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual object GetValueFromFreeFormat()
        {
            if (IsInvalidPriv)
                return null;
            if (UserEntry == UserEntry.FreeFormat)
                return this.Text;
            return null;
        }

        /// <summary>
        /// Validates the current text and repaints at once.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void ForceValidation()
        {
            Validate();
            Refresh();
        }

        /// <summary>
        /// Gets the text produced by the provided formatter for a value.
        /// </summary>
        /// <param name="formatter">The formatter.</param>        
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual string ForceText(ISEditFormatter formatter, object val)
        {
            string text = null;
            if (formatter != null)
            {
                if (formatter.ManageInput != null)
                    formatter.ManageInput.ChangeText(val.ToString(), out text);
            }
            return text;
        }

        protected virtual void OnEditLostFocus(object sender, EventArgs e)
        {
            // Only when focus left the whole control is the text box kept visible and the text
            // validated.
            if (!this.Focused)
            {
                if (!this.DesignMode)
                {
                    this.TextboxPriv.Visible = true;
                }
                if (!this.DesignMode)
                {
                    Validate();
                }
            }

            HideSelectionGripper();

            // Text the user modified is pushed to data bindings on Text or Value by assigning that
            // property again. Since && binds tighter than ||, a null text always gives a null
            // Value, while an empty text does only with AllowNull.
            if (textbox.Modified)
            {

                foreach (Binding binding in this.DataBindings)
                {
                    if (binding.PropertyName == "Text" && binding.IsBinding)
                    {
                        Text = textbox.Text;
                    }
                    else if (binding.PropertyName == "Value" && binding.IsBinding)
                    {
                        if (textbox.Text == null || textbox.Text.Length == 0 && AllowNull)
                            this.Value = null;
                        else
                            this.Value = textbox.Value;
                    }
                }
            }
            // LostFocus is raised on this control and the colour recomputed so the null or invalid
            // colour shows again.
            OnLostFocus(e);
            SetTextBoxBackColor();
            this.Invalidate();

        }

        #region events

        /// <summary>
        /// Called if the data is determined to be unacceptable by the edit control
        /// </summary>
        public virtual void OnUserError(UserErrorEventArgs e)
        {
            // Public raisers for the three events; each skips invocation when nobody subscribed
            // and passes this control as sender.
            if (userErrorHandler != null)
                userErrorHandler(this, e);

        }

        /// <summary>
        /// Called when the control determines that the information available to it is unacceptable
        /// </summary>
        public virtual void OnInvalidData(EventArgs e)
        {
            if (invalidDataHandler != null)
                invalidDataHandler(this, e);
        }

        /// <summary>
        /// Called when the control determines advance could not happen 
        /// </summary>
        public virtual void OnAdvance(EventArgs e)
        {
            if (advanceHandler != null)
                advanceHandler(this, e);
        }
        #endregion

        protected override void OnLayout(LayoutEventArgs e)
        {
            // Layout requests caused by the text box itself are ignored, so its own bound changes
            // don't start another layout of this control.
            if (e.AffectedControl != this.TextboxPriv)
            {
                base.OnLayout(e);
            }
        }

        /// <summary>
        /// Copies the current selection in the text box to the Clipboard.
        /// </summary>
        public virtual void Copy()
        {
            // Copies the text box selection and repaints.
            this.textbox.Copy();
            this.Refresh();
        }

        /// <summary>
        /// Moves the current selection in the edit control to the Clipboard.
        /// The whole text is only cut when null is allowed.
        /// </summary>
        public virtual void Cut()
        {
            // Cutting the whole text needs AllowNull; a full selection without it does nothing. A
            // partial selection is cut directly.
            if (this.SelectionLength == this.textbox.Text.Length)
            {

                if (this.allowNull)
                    this.textbox.Cut();
            }
            else
            {
                this.textbox.Cut();
            }
            this.Refresh();
        }

        /// <summary>
        /// Replaces the current selection in the edit control with the contents of the Clipboard.
        /// </summary>
        public virtual void Paste()
        {
            // Formatted entry uses the text box's PasteFromClipboard; other modes paste as plain
            // text and then validate and repaint.
            if (this.UserEntryPriv == UserEntry.Formatted)
                this.textbox.PasteFromClipboard();
            else
            {
                this.textbox.Paste();
                this.ForceValidation();
            }
            this.Refresh();
        }

        /// <summary>
        /// Does nothing without a selection, or when everything is selected while nulls are not
        /// allowed. Free-format text just loses the selected characters: "12345" with start 1 and
        /// length 2 becomes "145".
        /// </summary>
        public virtual void Clear()
        {
            if (this.SelectionLength == 0 || (this.SelectionLength == this.textbox.Text.Length && !this.AllowNull))
                return;

            if (this.UserEntryPriv == UserEntry.FreeFormat)
            {
                this.textbox.Text = this.textbox.Text.Remove(this.SelectionStart, this.SelectionLength);
            }
            else if (TextboxPriv.Formatter != null && TextboxPriv.Formatter.ManageInput != null)
            {
                string text;
                int start;
                TextboxPriv.Formatter.ManageInput.ChangeText(this.TextboxPriv.Text, this.SelectionStart, this.SelectionLength, "", out text, out start, true);
                TextboxPriv.Text = text;
                this.Select(start, 0);
            }
            Refresh();
        }

        /// <summary>
        /// Undoes the last edit in the edit control. Currently, this method has been set
        /// up to undo all the edits in the edit control.
        /// </summary>
        public virtual void Undo()
        {
            // Formatted entry undoes through the text box's UndoChanges. Other modes perform one
            // Undo and then clear the undo buffer, so a second Undo does nothing until the next
            // edit, and the result is validated.
            if (this.UserEntryPriv == UserEntry.Formatted)
                this.textbox.UndoChanges();
            else
                if (this.textbox.CanUndo)
                {
                    this.textbox.Undo();
                    this.textbox.ClearUndo();
                    Validate();
                }
            this.Refresh();
        }

        /// <summary>
        /// Sets the edit control to null, if the AllowNull property is set to true.
        /// </summary>
        public virtual void SetNull()
        {
            // Works only with AllowNull and a writable text box; otherwise the text is kept. The
            // null colour is applied at once only while the text box is unfocused.
            if (this.AllowNull && this.textbox != null && !this.textbox.ReadOnly)
            {
                this.textbox.Text = null;
                if (!this.DesignMode)
                    if (!this.textbox.Focused)
                        this.textbox.BackColor = this.nullColor;
                this.Refresh();
            }
        }

        /// <summary>
        /// Clears all the text of the control, if the AllowNull property is set to true.
        /// </summary>
        public virtual void ClearAll()
        {
            // Selects the whole text and clears it, which Clear allows because AllowNull is on
            // here; without AllowNull nothing happens.
            if (this.AllowNull)
            {
                Select(0, this.textbox.Text.Length);
                Clear();
                if (!this.DesignMode)
                    if (!this.textbox.Focused)
                        this.textbox.BackColor = this.nullColor;

            }
        }

        /// <summary>
        /// The default action is called if the user has no event handler for ButtonIndexChange.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void SpinUpDefaultAction()
        {
            // Steps the index up by one within ButtonMin..ButtonMax. At the maximum it wraps to
            // ButtonMin when ButtonWrap is on and stays otherwise; the local index still holds the
            // old maximum after wrapping, so the second test fails and no further step follows.
            // With 0..3: 2 gives 3, 3 gives 0 with wrap and 3 without.
            int index = ButtonIndex;

            if (ButtonWrap && index == ButtonMax)
                ButtonIndex = ButtonMin;
            if (index < ButtonMax)
                ButtonIndex = index = index + 1;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void SpinDownDefaultAction()
        {
            // Mirror of the upward step: one down, wrapping from ButtonMin to ButtonMax when
            // ButtonWrap is on. With 0..3: 1 gives 0, 0 gives 3 with wrap and 0 without.
            int index = ButtonIndex;

            if (ButtonWrap && index == ButtonMin)
                ButtonIndex = ButtonMax;
            if (index > ButtonMin)
                ButtonIndex = index = index - 1;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void PopUpDefaultAction()
        {
            // Same upward stepping as SpinUpDefaultAction.
            int index = ButtonIndex;

            if (ButtonWrap && index == ButtonMax)
                ButtonIndex = ButtonMin;
            if (index < ButtonMax)
                ButtonIndex = index = index + 1;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void DropDownDefaultAction()
        {
            // Same downward stepping as SpinDownDefaultAction.
            int index = ButtonIndex;

            if (ButtonWrap && index == ButtonMin)
                ButtonIndex = ButtonMax;
            if (index > ButtonMin)
                ButtonIndex = index = index - 1;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void SlideLeftDefaultAction()
        {
            // Same downward stepping as SpinDownDefaultAction.
            int index = ButtonIndex;

            if (ButtonWrap && index == ButtonMin)
                ButtonIndex = ButtonMax;
            if (index > ButtonMin)
                ButtonIndex = index = index - 1;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void SlideRightDefaultAction()
        {
            // Same upward stepping as SpinUpDefaultAction.
            int index = ButtonIndex;

            if (ButtonWrap && index == ButtonMax)
                ButtonIndex = ButtonMin;
            if (index < ButtonMax)
                ButtonIndex = index = index + 1;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // MouseUp is raised at run time for every type except Static; mouse capture, which the
            // Notify methods take, is released in all cases.
            if ((this.controlType == ControlType.Normal) || (this.controlType == ControlType.ReadOnly) || (this.controlType == ControlType.ButtonEdit))
            {
                if (!DesignMode)
                    base.OnMouseUp(e);
            }
            if (base.Capture)
            {
                base.Capture = false;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // For Normal and ReadOnly a press outside the focused text box activates it the same
            // way WM_MOUSEACTIVATE does: colours reset, caret preset to the character under the
            // pointer, focus moved. Static and ButtonEdit set CancelMouse.
            if (!Redraw)
                Redraw = true;
            base.OnMouseDown(e);
            if (this.controlType == ControlType.Normal || this.controlType == ControlType.ReadOnly)
            {
                if (!DesignMode && this.textbox != null)
                {
                    if (!this.textbox.Focused)
                    {
                        this.textbox.BackColor = this.BackColorPriv;
                        this.textbox.ForeColor = this.ForeColorPriv;
                        this.textbox.Visible = true;
                        if (this.textbox.EditModeCursorPosition == EditModeCursorPosition.MouseLocation)
                        {
                            Point pt = PointToClient(MousePosition);
                            int newPos = GetCharIndexAtPoint(pt, true);
                            if (newPos >= 0)
                                this.textbox.LastCaretPos = newPos;
                        }
                        this.textbox.Focus();                        
                    }
                }
            }
            else
            {
                CancelMouse = true;
            }
        }

        /// <summary>
        /// Called by the button. Ignored after disposal and for ReadOnly and Static. Captures the
        /// mouse, raises SpinUp and runs the default step unless a handler set Cancel; with no
        /// subscriber the step runs directly. If capture was lost meanwhile, the button's
        /// SpecialResetState is called.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void SpinUpNotify(object o)
        {
            if (this.IsDisposed)
                return;
            if (this.ControlType == ControlType.ReadOnly || this.ControlType == ControlType.Static)
                return;
            if (!Capture)
                Capture = true;
            if (this.spinUpHandler != null)
            {
                SpinUpEventArgs e = new SpinUpEventArgs();
                this.spinUpHandler(this, e);
                if (!e.Cancel)
                    SpinUpDefaultAction();
            }
            else
                SpinUpDefaultAction();

            if (!Capture)
                this.editButton.SpecialResetState();
        }

        /// <summary>
        /// Same sequence as SpinUpNotify with the SpinDown event and the downward step.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void SpinDownNotify(object o)
        {
            if (this.IsDisposed)
                return;
            if (this.ControlType == ControlType.ReadOnly || this.ControlType == ControlType.Static)
                return;
            if (!Capture)
                Capture = true;
            if (this.spinDownHandler != null)
            {
                SpinDownEventArgs e = new SpinDownEventArgs();
                this.spinDownHandler(this, e);
                if (!e.Cancel)
                    SpinDownDefaultAction();
            }
            else
                SpinDownDefaultAction();

            if (!Capture)
                this.editButton.SpecialResetState();
        }

        /// <summary>
        /// Raises PopUp and reports whether to go on: true with no subscriber, otherwise the
        /// opposite of the Cancel value left after all subscribers ran.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool FirePopup()
        {
            bool popup = true;
            if (this.popUpHandler != null)
            {
                PopUpEventArgs e = new PopUpEventArgs();
                this.popUpHandler(this, e);
                popup = !e.Cancel;
            }
            return popup;
        }

        /// <summary>
        /// Same sequence as SpinUpNotify with the PopUp event, but without the check for a disposed
        /// control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void PopUpNotify(object o)
        {
            if (this.ControlType == ControlType.ReadOnly || this.ControlType == ControlType.Static)
                return;
            if (!Capture)
                Capture = true;
            if (this.popUpHandler != null)
            {
                PopUpEventArgs e = new PopUpEventArgs();
                this.popUpHandler(this, e);
                if (!e.Cancel)
                    PopUpDefaultAction();
            }
            else
                PopUpDefaultAction();

            if (!Capture)
                this.editButton.SpecialResetState();
        }

        /// <summary>
        /// Same sequence with the DropDown event and the downward step; as with PopUpNotify there
        /// is no disposed check.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void DropDownNotify(object o)
        {
            if (this.ControlType == ControlType.ReadOnly || this.ControlType == ControlType.Static)
                return;
            if (!Capture)
                Capture = true;
            if (this.dropDownHandler != null)
            {
                DropDownEventArgs e = new DropDownEventArgs();
                this.dropDownHandler(this, e);
                if (!e.Cancel)
                    DropDownDefaultAction();
            }
            else
                DropDownDefaultAction();

            if (!Capture)
                this.editButton.SpecialResetState();
        }

        /// <summary>
        /// Same sequence with the SlideLeft event and the downward step.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void SlideLeftNotify(object o)
        {
            if (this.ControlType == ControlType.ReadOnly || this.ControlType == ControlType.Static)
                return;
            if (!Capture)
                Capture = true;
            if (this.slideLeftHandler != null)
            {
                SlideLeftEventArgs e = new SlideLeftEventArgs();
                this.slideLeftHandler(this, e);
                if (!e.Cancel)
                    SlideLeftDefaultAction();
            }
            else
                SlideLeftDefaultAction();
            if (!Capture)
                this.editButton.SpecialResetState();
        }

        /// <summary>
        /// Same sequence with the SlideRight event and the upward step.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void SlideRightNotify(object o)
        {
            if (this.ControlType == ControlType.ReadOnly || this.ControlType == ControlType.Static)
                return;
            if (!Capture)
                Capture = true;
            if (this.slideRightHandler != null)
            {
                SlideRightEventArgs e = new SlideRightEventArgs();
                this.slideRightHandler(this, e);
                if (!e.Cancel)
                    SlideRightDefaultAction();
            }
            else
                SlideRightDefaultAction();
            if (!Capture)
                this.editButton.SpecialResetState();
        }

        /// <summary>
        /// Convert the string to a string it has literalChar.
        /// </summary>
        /// <param name="originalString">The original string which will be converted to literal string.</param>
        /// <returns>The string which has literals.</returns>
        public virtual string CreateStringWithLiterals(string originalString)
        {
            // Puts a backslash in front of every character: "ab-1" becomes "\a\b\-\1". Null or
            // empty input returns null.
            string result = null;
            if (!(originalString == null || originalString.Length == 0))
            {
                result = LiteralConstant;
                for (int i = 0; i < originalString.Length - 1; i++)
                {
                    result += originalString[i] + LiteralConstant;
                }
                result += originalString[originalString.Length - 1];
            }
            return result;
        }

        /// <summary>
        /// Handles a character that the user typed.
        /// </summary>
        /// <param name="c">valid character.</param>
        /// <returns>Returns true if modified else returns false.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool HandleValidCharacter(ref int c)
        {
            // The base editor does nothing with a typed character and reports no change.
            return false;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool HandleValidCharacter(ref int c, out bool handled)
        {
            // Always reports the character as handled and passes it to the one-argument overload.
            handled = true;
            return HandleValidCharacter(ref c);
        }
    
        /// <summary>
        /// Handles the valid key.
        /// </summary>
        /// <param name="c">valid key</param>        
        /// <returns>Returns true if modified else returns false.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool HandleValidKey(int c)
        {
            // Handles Tab and Shift+Tab by searching the form's tab order, forward from the text
            // box or backward from this control, starting over from the ends when nothing is found
            // and skipping an unfocusable parent and controls without TabStop. Returns true when
            // the search finds nothing or comes back to the text box or this control, false when
            // another stop exists or for any other key.
            Form form = FindForm();
            if (form != null)
            {
                if (c == (int)Keys.Tab || c == (int)(Keys.Tab | Keys.Shift))
                {
                    bool goForward = c != (int)(Keys.Tab | Keys.Shift);
                    Control childControl = form.GetNextControl(goForward ? TextboxPriv : this, goForward);
                    if (childControl == null)
                        childControl = form.GetNextControl(null, goForward);

                    if (childControl == Parent && !childControl.CanFocus)
                        childControl = form.GetNextControl(childControl, goForward);

                    if (childControl == null || childControl == TextboxPriv || (goForward && childControl == this))
                        return true;

                    while (!childControl.TabStop)
                    {
                        childControl = form.GetNextControl(childControl, goForward);
                        if (childControl == null || childControl == TextboxPriv || (goForward && childControl == this))
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the leftmost characters.
        /// </summary>
        /// <param name="count">The left count.</param>        
        /// <returns>Returns the leftmost characters.</returns>
        public virtual string GetLeftmostCharacters(int count)
        {
            // Sends EM_CHARFROMPOS at the text box origin to find the first visible character and
            // returns up to count characters from there, fewer near the end of the text.
            Point leftMostCharIndex = GetCharFromPos(new Point(0, 0));
            int copyCount = System.Math.Min((this.textbox.Text.Length - leftMostCharIndex.X), count);
            return new string(this.textbox.Text.ToCharArray(), leftMostCharIndex.X, copyCount);
        }

        /// <summary>
        /// Gets the rightmost characters.
        /// </summary>
        /// <param name="count">The right count</param>
        /// <returns>Returns the rightmost characters.</returns>
        public virtual string GetRightmostCharacters(int count)
        {
            // Takes the character at the text box's right edge and returns up to count characters
            // ending there, clamping an index past the end to the text length: with 20 characters,
            // edge index 15 and count 4 it returns characters 11 to 14.
            Point rightMostCharIndex = GetCharFromPos(new Point(this.textbox.Width - 1, 0));
            int copyCount = System.Math.Min(rightMostCharIndex.X, count);
            return new string(this.textbox.Text.ToCharArray(), (rightMostCharIndex.X > this.textbox.Text.Length ? this.textbox.Text.Length : rightMostCharIndex.X) - copyCount, copyCount);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual Point GetCharFromPos(Point pt)
        {
            // EM_CHARFROMPOS takes client coordinates packed into lParam, each cut to 16 bits; the
            // low word of the result is the character index and the high word the line index,
            // returned as X and Y.
            Message msg = Message.Create(this.textbox.Handle, 0xD7/*EM_CHARFROMPOS*/, IntPtr.Zero, new IntPtr(PointMessageHelper.Pack((ushort)(pt.X), (ushort)(pt.Y))));
            this.textbox.ProcessSendMessage(ref msg);
            return new Point(PointMessageHelper.LowWord((uint)(long)msg.Result), PointMessageHelper.HighWord((uint)(long)msg.Result));
        }

        /// <summary>
        /// While the text box has focus, tab moves are computed from the top-level parent's tab
        /// order, forward from the text box and backward from this control, so focus moves past the
        /// control rather than from it to its own text box. Controls without TabStop are skipped
        /// and nothing happens if the search comes back to this control or its text box.
        /// </summary>
        protected override void Select(bool directed, bool forward)
        {
            if (this.textbox != null && this.textbox.Focused)
            {
                Control parent = this.FindForm();
                if (parent == null)
                    parent = this;

                while (parent.Parent != null)
                    parent = parent.Parent;

                Control nextCtrl = null;
                if (forward)
                    nextCtrl = parent.GetNextControl(TextboxPriv, forward);
                else
                    nextCtrl = parent.GetNextControl(this, forward);
                if (nextCtrl == null)
                    nextCtrl = parent.GetNextControl(null, forward);

                if (nextCtrl == null || nextCtrl == this || nextCtrl == TextboxPriv)
                    return;

                while (!nextCtrl.TabStop)
                {
                    nextCtrl = parent.GetNextControl(nextCtrl, forward);
                    if (nextCtrl == null || nextCtrl == this || nextCtrl == TextboxPriv)
                        return;
                }
                nextCtrl.Select();
            }
            else
                base.Select(directed, forward);
        }
        /// <summary>
        /// Dispose method to free the controls present in the control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup: isDisposing stops later layout from rebuilding the text box, every
            // handler from CreateTextBox is removed before the text box is disposed and cleared,
            // and the status tracker is unhooked and detached in the same branch.
            if (disposing)
            {
                isDisposing = true;
                if (this.textbox != null)
                {
                    this.textbox.GotFocus -= new EventHandler(this.OnEditGotFocus);
                    this.textbox.LostFocus -= new EventHandler(this.OnEditLostFocus);

                    this.textbox.KeyDown -= new KeyEventHandler(this.OnEditKeyDown);
                    this.textbox.KeyUp -= new KeyEventHandler(this.OnEditKeyUp);
                    this.textbox.PreviewKeyDown -= new PreviewKeyDownEventHandler(this.OnEditPreviewKeyDown);
                    this.textbox.KeyPress -= new KeyPressEventHandler(this.OnEditKeyPress);

                    this.textbox.TextChanged -= new EventHandler(this.OnEditTextChanged);
                    this.textbox.MouseDown -= new MouseEventHandler(this.OnEditMouseDown);
                    this.textbox.MouseUp -= new MouseEventHandler(this.OnEditMouseUp);
                    this.textbox.MouseMove -= new MouseEventHandler(this.OnEditMouseMove);
                    this.textbox.Click -= new EventHandler(this.OnEditClick);
                    this.textbox.DoubleClick -= new EventHandler(this.OnEditDoubleClick);
                    this.textbox.HelpRequested -= new HelpEventHandler(this.OnEditHelpRequested);
                    this.textbox.MouseEnter -= new EventHandler(this.OnEditMouseEnter);
                    this.textbox.Enter -= new EventHandler(this.OnEditEnter);
                    this.textbox.Leave -= new EventHandler(this.OnEditLeave);
                    this.textbox.VisibleChanged -= new EventHandler(this.OnEditorVisibleChanged);
                    this.textbox.LocationChanged -= new EventHandler(this.OnLocationChanged);
                    this.textbox.HandleCreated -= new EventHandler(this.OnTextBoxHandleCreated);
                    this.textbox.MouseLeave -= new EventHandler(this.OnEditMouseLeave);
                    this.textbox.MouseWheel -= new MouseEventHandler(this.OnEditMouseWheel);
                    this.textbox.Validating -= new CancelEventHandler(this.OnEditValidating);
                    this.textbox.Validated -= new EventHandler(this.OnEditValidated);
                    this.textbox.TextPasted -= new TextPastedEventHandler(this.OnEditTextPasted);
                    this.textbox.TextPasting -= new TextPastingEventHandler(this.OnEditTextPasting);
                    this.textbox.TextCut -= new EventHandler(this.OnEditTextCut);

                    this.textbox.Dispose();
                    this.textbox = null;

                    if (statusTracker != null)
                    {
                        statusTracker.DeviceTypeChanged -= new EventHandler(OnDeviceTypeChanged);
                        statusTracker.Detach();
                        statusTracker = null;
                    }
                }
                if (this.editButton != null)
                    this.editButton.Dispose();
                // The finalizer is no longer needed once managed cleanup ran.
                GC.SuppressFinalize(this);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Input from anything but touch hides the selection gripper.
        /// </summary>
        private void OnDeviceTypeChanged(object sender, EventArgs e)
        {
            if (TouchDeviceType != FarPoint.Win.Touch.MessageDeviceType.Touch)
            {
                HideSelectionGripper();
            }
        }

        #region IEditorImeSenteceModeSupport Members

        /// <summary>
        /// The getter reads from the text box handle when a text box exists, otherwise from this
        /// control's; the setter applies the mode to both. Reading Handle creates the window if it
        /// does not exist yet.
        /// </summary>
        ImeSentenceMode IEditorImeSenteceModeSupport.ImeSentenceMode
        {
            get
            {
                if (TextboxPriv != null)
                {
                    return spreadImeHelper.GetImeSentenceMode(TextboxPriv.Handle);
                }

                return spreadImeHelper.GetImeSentenceMode(this.Handle);
            }
            set
            {
                if (TextboxPriv != null)
                {
                    spreadImeHelper.SetImeSentenceMode(TextboxPriv.Handle, value);
                }

                spreadImeHelper.SetImeSentenceMode(this.Handle, value);
            }
        }

        #endregion

        /// <summary>
        /// True only for a focused, visible, live control of non-zero size with a handle, grippers
        /// enabled and touch as the last input device.
        /// </summary>
        public virtual bool CanShowSelectionGripper
        {
            get
            {
                if (!showGrippers || !IsHandleCreated || this.IsDisposed || !Focused || !Visible || this.TouchDeviceType != FarPoint.Win.Touch.MessageDeviceType.Touch || this.Width == 0 || this.Height == 0 || !Visible)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Remembers the scope, then applies it to the text box handle if that exists, otherwise to
        /// this control's handle if that exists; with neither, OnTextBoxHandleCreated applies it
        /// later.
        /// </summary>
        void IInputScopeSupport.InputScope(InputScopeNameValue scope)
        {
            inputScope = new InputScopeNameValue?(scope);

            if (this.textbox != null && this.textbox.IsHandleCreated)
            {
                InputScopeHelper.ApplyInputScope(this.textbox.Handle, scope);
                return;
            }

            if (IsHandleCreated)
            {
                InputScopeHelper.ApplyInputScope(this.Handle, scope);
            }
        }

        /// <summary>
        /// Read by SetElementBounds; changing it alone does not relay out the control.
        /// </summary>
        bool IVerticalAlignmentSupport.AllowEditorVerticalAlignment
        {
            get
            {
                return allowEditorVerticalAlignment;
            }
            set
            {
                allowEditorVerticalAlignment = value;
            }
        }

        /// <summary>
        /// Splits the client area again without the height pass of AdjustClientArea;
        /// OnEditTextChanged calls it after edits while the text box is vertically aligned.
        /// </summary>
        void IVerticalAlignmentSupport.UpdateEditorBounds()
        {
            Rectangle clientRect = GetClientRectangle();
            SetElementBounds(clientRect);
            this.Invalidate(true);
        }

        /// <summary>
        /// Hook for derived editors; the base refuses new text.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual bool AllowNewText(string text)
        {
            return false;
        }
    }
}
