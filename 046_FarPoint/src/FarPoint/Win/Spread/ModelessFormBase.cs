/*
 * Implements a modeless dialog base whose formula text boxes take cell references picked by
 * clicking or dragging on the RalraNo control the form was opened from. Hooked spread events turn
 * a click or a selection into reference text through GetFormula, then write it into the active box
 * after that box's LastText prefix. Entering a box parses its existing text through
 * ParseReferences and SetSelection so the sheet scrolls to what the text already names. While a
 * pick is in progress the form collapses into compact mode, hiding its controls behind one copy of
 * the active box, and it expands again when the selection ends, when Enter or Escape is pressed,
 * or when a close is requested. The start sheet captured at construction is shared by all these
 * paths: it supplies the AnchorCell for R1C1 offsets, can be locked as the active sheet, and is
 * restored on close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using Expression = FarPoint.CalcEngine.Expression;
using Parser = FarPoint.Win.Spread.Model.Parser;
using Table = GrapeCity.Spreadsheet.Table;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;
using SpreadTable = GrapeCity.Spreadsheet.Win.SpreadTable;
using StructuredItemSpecifiers = GrapeCity.CalcEngine.StructuredItemSpecifiers;
using IReferenceSource = GrapeCity.CalcEngine.IReferenceSource;

namespace FarPoint.Win.Spread
{
    /// <summary>
    ///     Represents the base class of the form that is opened from the command bar of the cell editor.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ModelessFormBase : Form
    {
        #region Fields

        /// <summary>
        /// Full-mode form height recorded by EnterCompactMode; -1 means nothing is recorded yet,
        /// and ExitCompactMode only restores the height when this is positive.
        /// </summary>
        private int _formHeight = -1;
        private bool _compactMode;
        /// <summary>
        /// Box that spread clicks and selections write into; cleared by ActiveTextBox_Disposed when
        /// that box is disposed.
        /// </summary>
        private ModelessTextBox _activeTextBox;
        /// <summary>
        /// Temporary single box shown while in compact mode; it is created by EnterCompactMode and
        /// removed by ExitCompactMode.
        /// </summary>
        private ModelessTextBox _compactTextBox;
        /// <summary>
        /// Full-mode box that the compact box stands in for; it is non-null only between
        /// EnterCompactMode and ExitCompactMode, and BeginTextBoxSelection skips its reparse while
        /// it is set.
        /// </summary>
        private ModelessTextBox _originalTextBox;
        /// <summary>
        /// Boxes whose activation locks the active sheet to the start sheet; see the ActiveTextBox
        /// setter.
        /// </summary>
        internal List<ModelessTextBox> modelessTextBoxes;
        internal VerticalPosition verticalAnchor = VerticalPosition.Nearest;
        internal HorizontalPosition horizontalAnchor = HorizontalPosition.Nearest;
        /// <summary>
        /// Set around programmatic text writes so that the TextChanged forwarding and the
        /// compact-to-original mirroring do not react to them.
        /// </summary>
        protected bool ignoreTextChanged;

        /// <summary>
        /// While true, OnActiveSheetChanging cancels every active sheet change on the spread; it is
        /// set by the ActiveTextBox setter and cleared by box_Leave.
        /// </summary>
        private bool _lockToStartSheet;
        /// <summary>
        /// Last factor passed to ScaleControl, kept for derived forms that size things themselves.
        /// </summary>
        protected SizeF scaleFactor = new SizeF(1.0f, 1.0f);

        /// <summary>
        ///     Gets or sets the spread control started the event.
        /// </summary>
        protected RalraNo spread;

        /// <summary>
        /// Sheet that was active when the form was built; it serves as the default reference sheet,
        /// supplies the anchor cell, and is restored on close.
        /// </summary>
        protected SheetView startSheet;
        private bool _isSettingValue;
        /// <summary>
        /// AcceptButton saved while in compact mode, so that Enter reaches the compact box instead
        /// of triggering the default button.
        /// </summary>
        private IButtonControl _savedAcceptButton;
        /// <summary>
        /// MinimumSize saved by SetMinimumSize before it drops the minimum height to zero;
        /// ExitCompactMode puts it back.
        /// </summary>
        private Size _savedMinimumSize;
        private bool _savedAutoScroll;
        /// <summary>
        /// Controls that ExitCompactMode shows again even when disabled; any other disabled control
        /// stays hidden after leaving compact mode.
        /// </summary>
        protected List<Control> visibleWhenDisableControlList = new List<Control>();
        private EventHandler _textChanged;
        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// When true, formulas are built and parsed in the start sheet's reference style instead of
        /// the active sheet's style.
        /// </summary>
        protected bool useStartSheetReferenceStyle;
        /// <summary>
        /// When false, the text written by a spread click or selection is set with
        /// ignoreTextChanged on, so TextChanged is not forwarded for it.
        /// </summary>
        private bool _syncTextOnSelection;
        /// <summary>
        /// Cell that R1C1 relative offsets are measured from; the constructor sets it to the start
        /// sheet's active cell.
        /// </summary>
        private Cell _anchorCell;
        private IContainer components;

        #endregion Fields

        #region Events
        
        /// <summary>
        /// Raised for text edits in any hooked box, with the active box as the sender and not the
        /// inner editor; the add and remove accessors use a lock-free update.
        /// </summary>
        public event EventHandler TextChanged
        {
            add
            {
                EventHandler handler2;
                // Compare-and-swap loop: the new delegate is built from a snapshot, and the loop
                // retries whenever another thread replaced the field between the read and the
                // swap, so no subscription is lost.
                EventHandler first = this._textChanged;
                do
                {
                    handler2 = first;
                    EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
                    first = Interlocked.CompareExchange(ref this._textChanged, handler3, handler2);
                }
                while (!ReferenceEquals(first, handler2));
            }
            remove
            {
                EventHandler handler2;
                EventHandler first = this._textChanged;
                do
                {
                    handler2 = first;
                    EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
                    first = Interlocked.CompareExchange(ref this._textChanged, handler3, handler2);
                }
                while (!ReferenceEquals(first, handler2));
            }
        }

        /// <summary>
        /// Raised when ActiveTextBox, IsSettingValue or CompactMode changes; it uses the same
        /// compare-and-swap subscription loop as TextChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler2;
                PropertyChangedEventHandler first = this._propertyChanged;
                do
                {
                    handler2 = first;
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Combine(handler2, value);
                    first = Interlocked.CompareExchange(ref this._propertyChanged, handler3, handler2);
                }
                while (!ReferenceEquals(first, handler2));
            }
            remove
            {
                PropertyChangedEventHandler handler2;
                PropertyChangedEventHandler first = this._propertyChanged;
                do
                {
                    handler2 = first;
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Remove(handler2, value);
                    first = Interlocked.CompareExchange(ref this._propertyChanged, handler3, handler2);
                }
                while (!ReferenceEquals(first, handler2));
            }
        }

        #endregion Events

        #region Properties
        
        /// <summary>
        /// Parameterless form used by the designer; without a spread no events are hooked and the
        /// spread-dependent paths do nothing.
        /// </summary>
        public ModelessFormBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Subscribes to the spread's selection, click and sheet-change events, which OnClosed
        /// removes again, and records the active sheet and its active cell as the start sheet and
        /// anchor.
        /// </summary>
        public ModelessFormBase(RalraNo spread)
            : this()
        {
            this.spread = spread;
            if (this.spread != null)
            {
                this.spread.SelectionChanged += Spread_SelectionChanged;
                this.spread.SelectionChanging += Spread_SelectionChanging;
                this.spread.CellClick += Spread_CellClick;
                this.spread.ActiveSheetChanging += OnActiveSheetChanging;

                startSheet = spread.ActiveSheet;

                spread.Invalidate();

                AnchorCell = startSheet?.ActiveCell;
            }
        }

        /// <summary>
        /// Derived forms can return false to leave the user on whatever sheet is active when the
        /// form closes.
        /// </summary>
        private protected virtual bool ShouldRestoreStartSheet
        {
            get { return true; }
        }

        /// <summary>
        /// Vetoes sheet switches while the form is locked to the start sheet, so picking a
        /// reference cannot move the user to another sheet.
        /// </summary>
        private void OnActiveSheetChanging(object sender, ActiveSheetChangingEventArgs e)
        {
            e.Cancel = this._lockToStartSheet;
        }

        #region Override

        /// <summary>
        /// Hook for derived forms; it is called with true when entering compact mode and with false
        /// when leaving it.
        /// </summary>
        protected virtual void SetFormTitle(bool isCompactMode)
        {
        }

        /// <summary>
        ///     Releases the unmanaged resources used by the <see cref="T:FarPoint.Win.Spread.ModelessFormBase" /> and
        ///     optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        ///     <b>true</b> to release both managed and unmanaged resources;
        ///     <b>false</b> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {

            // Releases designer components only on an explicit dispose, never from the finalizer
            // path.
            if (disposing && this.components != null)
                this.components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        ///     Raises the <see cref="M:System.Windows.Forms.Form.Closed" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void OnClosed(EventArgs e)
        {
            // Undoes the constructor: it removes the spread handlers, clears the view's modeless
            // flags so normal selection resumes, and switches back to the start sheet when the
            // user left it, unless ShouldRestoreStartSheet says otherwise.
            if (this.spread != null)
            {
                this.spread.SelectionChanged -= Spread_SelectionChanged;
                this.spread.SelectionChanging -= Spread_SelectionChanging;
                this.spread.CellClick -= Spread_CellClick;
                this.spread.ActiveSheetChanging -= OnActiveSheetChanging;
                var spreadView = this.spread.ActiveView;
                spreadView.IsModelessFormShowing = false;
                spreadView.IsModelessSelecting = false;
                // The start sheet is restored only when it differs from the active sheet, so no
                // needless sheet change event is raised.
                if (startSheet != null && ShouldRestoreStartSheet && startSheet != this.spread.ActiveSheet)
                {
                    this.spread.ActiveSheet = startSheet;
                }
                this.spread.Invalidate();

            }

            base.OnClosed(e);
        }

        /// <summary>
        ///     Raises the <see cref="M:System.Windows.Forms.Form.Closing" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.ComponentModel.CancelEventArgs" /> that contains the event data.</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // A close request while in compact mode first expands the form and cancels the close,
            // so a second request is needed to actually close it.
            if (CompactMode)
            {
                CompactMode = false;
                e.Cancel = true;
            }

            base.OnClosing(e);
        }

        /// <summary>
        ///     Processes a dialog key.
        /// </summary>
        /// <param name="keyData">One of the <see cref="T:System.Windows.Forms.Keys" /> values that represents the key to process.</param>
        /// <returns>
        ///     <b>true</b> if the key was processed by the control; otherwise, <b>false</b>.
        /// </returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Escape with no modifier leaves compact mode instead of closing the dialog; any other
            // key combination goes on to normal dialog handling.
            if (ModifierKeys == Keys.None && keyData == Keys.Escape && CompactMode)
            {
                CompactMode = false;
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            // Recorded after the base scaling so that scaleFactor matches the factor just applied
            // to the controls.
            this.scaleFactor = factor;
        }

        /// <summary>
        ///     Raises the <see cref="E:System.ComponentModel.INotifyPropertyChanged.PropertyChanged" /> event.
        /// </summary>
        /// <param name="e">
        ///     The <see cref="T:System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.
        /// </param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Invoked on the calling thread with this form as the sender; nothing happens when
            // there are no subscribers.
            if (this._propertyChanged != null)
            {
                this._propertyChanged.Invoke(this, e);
            }
        }

        #endregion Override

        #region TextBox

        /// <summary>
        /// Mirrors every user edit in the compact box into the original box, so both boxes hold the
        /// same text when compact mode ends.
        /// </summary>
        private void compactTextBox_TextChanged(object sender, EventArgs e)
        {
            if (ignoreTextChanged)
            {
                return;
            }

            if (this._originalTextBox != null)
            {
                this._originalTextBox.Text = this._compactTextBox.Text;
            }
        }

        /// <summary>
        /// Enter pressed in the compact box leaves compact mode; it is hooked only on the compact
        /// box by EnterCompactMode.
        /// </summary>
        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (ignoreTextChanged) return;
            if (e.KeyCode == Keys.Enter && this._compactMode)
            {
                CompactMode = false;
            }
        }

        /// <summary>
        /// Makes the focused box active, starts a range edit at the front when the form is
        /// parented, and begins reference selection only while the spread view reports the form as
        /// showing.
        /// </summary>
        protected void box_Enter(object sender, EventArgs e)
        {
            ActiveTextBox = sender as ModelessTextBox;
            if (Parent != null)
                ActiveTextBox.TextBox.StartRangeEdit(0, 0);
            var ownerSpread = this.OwnerSpread;
            if (ownerSpread != null && ownerSpread.ActiveView.IsModelessFormShowing)
            {
                BeginTextBoxSelection(ActiveTextBox);
            }
        }

        /// <summary>
        /// Turns on modeless selecting and, outside compact mode, parses the box text so the sheet
        /// scrolls to the references it already holds.
        /// </summary>
        internal void BeginTextBoxSelection(ModelessTextBox box)
        {
            if (spread != null && !CompactMode)
            {
                spread.ActiveView.IsModelessSelecting = true;
                // Skipped while a compact session holds an original box, so swapping between the
                // compact and original boxes does not rescroll the sheet.
                if (this._originalTextBox == null)
                    OnActivatingTextBoxEnter(box.Text.Trim('='));
            }
        }

        /// <summary>
        /// Ends a pick when a box loses focus: the sheet lock is released, the box's highlighted
        /// ranges are dropped, and outside compact mode the spread's default selection is cleared
        /// and modeless selecting is turned off.
        /// </summary>
        protected void box_Leave(object sender, EventArgs e)
        {
            this._lockToStartSheet = false;
            var box = sender as ModelessTextBox;
            box.TextBox.ChoosingRanges = null;
            if (spread != null && !CompactMode)
            {
                spread.ActiveView.IsModelessSelecting = false;
                ClearSelectionInSheets(spread);
            }
            OnBoxLeft();
        }

        /// <summary>
        /// Hook for derived forms, called at the end of every box_Leave.
        /// </summary>
        internal virtual void OnBoxLeft()
        {
        }

        /// <summary>
        /// Forwards inner editor edits as this form's TextChanged with the active box as the
        /// sender; it is suppressed while ignoreTextChanged is set.
        /// </summary>
        private void textBox_TextChanged(object sender, EventArgs e)
        {
            if (ignoreTextChanged) return;
            if (this._textChanged != null && ActiveTextBox != null)
            {
                this._textChanged.Invoke(ActiveTextBox, e);
            }
        }

        /// <summary>
        /// The select button toggles compact mode and returns focus to whatever box is active after
        /// the toggle.
        /// </summary>
        private void button_Click(object sender, EventArgs e)
        {
            CompactMode = !CompactMode;
            ActiveTextBox.Focus();
        }

        internal virtual bool AllowsCompactToggle { get { return false; } }

        /// <summary>
        /// Box that spread clicks write into; assigning it also decides whether the active sheet is
        /// locked to the start sheet and raises PropertyChanged.
        /// </summary>
        public ModelessTextBox ActiveTextBox
        {
            get { return this._activeTextBox; }
            internal set
            {
                // In full mode the lock applies when the new box is registered; in compact mode it
                // depends on the original box, because the compact box itself is not registered.
                if (this.modelessTextBoxes != null &&
                    ((!this._compactMode && this.modelessTextBoxes.Contains(value)) ||
                     (this._compactMode && this.modelessTextBoxes.Contains(this._originalTextBox))))
                {
                    // Before locking, the spread is switched back to the start sheet, but only if
                    // that sheet still belongs to the workbook.
                    if (spread != null && !ReferenceEquals(spread.ActiveSheet, startSheet) && spread.Sheets.Contains(startSheet))
                    {
                        this.spread.ActiveSheet = this.startSheet;
                    }
                    this._lockToStartSheet = true;
                }
                else
                    this._lockToStartSheet = false;

                // The lock above is re-evaluated even when the same box is assigned again; only
                // the subscription swap and the notification are skipped.
                if (ReferenceEquals(this._activeTextBox, value)) return;
                if (this._activeTextBox != null)
                {
                    this._activeTextBox.Disposed -= ActiveTextBox_Disposed;

                }

                this._activeTextBox = value;

                if (this._activeTextBox != null)
                {
                    // The Disposed subscription lets the reference be cleared if the box is
                    // destroyed while it is still active.
                    this._activeTextBox.Disposed += ActiveTextBox_Disposed;
                    SyncTextBoxCaret(this._activeTextBox);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("ActiveTextBox"));
            }
        }

        /// <summary>
        /// Outside compact mode, starts a range edit from the start of the text up to the caret
        /// position.
        /// </summary>
        internal virtual void SyncTextBoxCaret(ModelessTextBox box)
        {
            if (!box.IsCompact)
            {
                box.TextBox.StartRangeEdit(0, box.TextBox.SelectionStart);
            }
        }

        /// <summary>
        /// Default formula text for a table reference, delegated to the table; derived forms can
        /// override it.
        /// </summary>
        internal virtual string CreateFormulaText(Worksheet sheet, SpreadTable table, int row, int column, StructuredItemSpecifiers specs, int columnStart, int columnCount, bool reference)
        {
            return table.CreateFormula(sheet, row, column, specs, columnStart, columnCount, reference);
        }

        /// <summary>
        /// Clears the active box only if the disposed box is still the active one.
        /// </summary>
        private void ActiveTextBox_Disposed(object sender, EventArgs e)
        {
            if (this._activeTextBox == sender)
                this._activeTextBox = null;
        }

        /// <summary>
        /// Gets a value indicating whether the value is currently being set.
        /// </summary>
        /// <value>
        /// A value indicating whether the value is currently being set. <b>true</b> if the value setting target cell is being selected; otherwise, <b>false</b>.
        /// </value>
        public bool IsSettingValue
        {
            // Setting it is ignored in compact mode; otherwise the minimum size is relaxed, the
            // flag is stored, and the layout switch runs, so true collapses the form and false
            // expands it.
            get { return this._isSettingValue; }
            set
            {
                if (CompactMode)
                    return;

                SetMinimumSize(value);
                this._isSettingValue = value;

                OnFormCompositionChanged();
                OnPropertyChanged(new PropertyChangedEventArgs("IsSettingValue"));
            }
        }

        /// <summary>
        /// Only the entering direction is handled here: for example a MinimumSize of 300x200 is
        /// saved and replaced with 300x0 so the form can shrink to one text box; ExitCompactMode
        /// restores the saved size.
        /// </summary>
        private void SetMinimumSize(bool value)
        {
            if (value)
            {
                _savedMinimumSize = MinimumSize;
                MinimumSize = new Size(_savedMinimumSize.Width, 0);
            }
        }

        /// <summary>
        /// Toggled by the select button and cleared by Escape, Enter or a close request; each real
        /// change relaxes the minimum size, switches the layout and raises PropertyChanged.
        /// </summary>
        public bool CompactMode
        {
            get { return this._compactMode; }
            private set
            {
                if (this._compactMode != value)
                {
                    SetMinimumSize(value);
                    this._compactMode = value;
                    OnFormCompositionChanged();
                    OnPropertyChanged(new PropertyChangedEventArgs("CompactMode"));
                }
            }
        }

        /// <summary>
        /// Inner formula editor of the active box, or null when no box is active.
        /// </summary>
        internal IFormulaEditor2 ActiveInnerTextBox { get { return this._activeTextBox?.TextBox; } }

        internal SheetView StartSheet { get { return startSheet; } }


        #endregion TextBox

        #region Private Methods

        /// <summary>
        /// Collapses the form to one text box: it saves the scroll, height, accept button and
        /// original box, builds a compact box with the same formula options, hides every other
        /// control, and shrinks the client area to one box height plus padding unless AutoSize is
        /// on.
        /// </summary>
        internal virtual void EnterCompactMode()
        {
            _savedAutoScroll = AutoScroll;
            this.AutoScroll = false;
            var currentWidth = ClientSize.Width;
            this._formHeight = Height;
            SuspendLayout();

            // The selecting flag is saved here and put back after the box swap, so that whatever
            // the swap triggers leaves it as it was.
            var flag = this.spread.ActiveView.IsModelessSelecting;

            SetFormTitle(true);

            this._compactTextBox = new ModelessTextBox();
            var h = this._compactTextBox.Height;
            this._compactTextBox.Text = ActiveTextBox.Text;
            this._compactTextBox.PreferModifyRangeReference = ActiveTextBox.PreferModifyRangeReference;
            this._compactTextBox.AutoExcludeSheetName = ActiveTextBox.AutoExcludeSheetName;
            this._compactTextBox.AutoIncludeEqualSign = ActiveTextBox.AutoIncludeEqualSign;
            this._compactTextBox.FormulaAsRelative = ActiveTextBox.FormulaAsRelative;
            this._compactTextBox.SeparatorChar = ActiveTextBox.SeparatorChar;
            this._compactTextBox.Location = new Point(Padding.Left, Padding.Top);
            this._compactTextBox.Width = currentWidth - Padding.Left - Padding.Right;
            this._compactTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            // LastText is the prefix that later clicks append to. When the text already ends in a
            // list separator or "(", it is kept as is; otherwise, unless Alt is held, a separator
            // is appended. For example, with ',' as the separator, "=SUM(A1" becomes "=SUM(A1," so
            // that a click on B2 yields "=SUM(A1,B2".
            if (CheckIsCorrectExpression(ActiveTextBox.Text))
                this._compactTextBox.LastText = ActiveTextBox.Text;
            else if (ModifierKeys != (Keys.Alt))
            {
                this._compactTextBox.LastText = ActiveTextBox.Text + CultureInfo.CurrentCulture.TextInfo.ListSeparator[0];
            }
            else
            {
                this._compactTextBox.LastText = ActiveTextBox.LastText;
            }

            this._compactTextBox.TextBox.KeyDown += textBox_KeyDown;
            this._savedAcceptButton = AcceptButton;
            // Clearing AcceptButton lets Enter reach textBox_KeyDown on the compact box instead of
            // pressing the form's default button.
            AcceptButton = null;
            this._compactTextBox.IsCompact = true;

            this._originalTextBox = ActiveTextBox;
            // The compact box takes over the original editor's state, and ExitCompactMode copies
            // it back the other way.
            this._compactTextBox.TextBox.CopyStateFrom(this._originalTextBox.TextBox);
            this._compactTextBox.TextBox.TextChanged += compactTextBox_TextChanged;

            foreach (Control control in Controls)
            {
                control.Visible = false;
            }

            if (!this.AutoSize)
                ClientSize = new Size(currentWidth, h + Padding.Top + Padding.Bottom);
            // Adding the box runs OnControlAdded, which hooks its Enter, Leave and text events
            // like any other modeless box.
            Controls.Add(this._compactTextBox);

            ActiveTextBox = this._compactTextBox;
            this.spread.ActiveView.IsModelessSelecting = flag;

            ResumeLayout(true);
            this._compactTextBox.Focus();
        }

        protected void SetAllowModelessSelecting(bool isAllow)
        {
            if (spread != null)
            {
                spread.ActiveView.IsModelessSelecting = isAllow;
            }
        }

        /// <summary>
        /// Reverses EnterCompactMode: it restores size, scrolling and title, shows the controls
        /// again, copies text and prefix back to the original box, unhooks and removes the compact
        /// box, then refocuses the original box.
        /// </summary>
        internal virtual void ExitCompactMode()
        {
            SuspendLayout();
            MinimumSize = _savedMinimumSize;
            this.AutoScroll = _savedAutoScroll;
            SetFormTitle(false);
            // The height is restored only when EnterCompactMode recorded one; the initial -1 is
            // skipped.
            if (this._formHeight > 0)
                Height = this._formHeight;

            foreach (Control control in Controls)
            {
                // Disabled controls stay hidden unless they are listed in
                // visibleWhenDisableControlList.
                if (control.Enabled || this.visibleWhenDisableControlList.Contains(control))
                    control.Visible = true;
            }

            this._originalTextBox.Text = this._compactTextBox.Text;
            this._originalTextBox.LastText = this._compactTextBox.LastText;
            AcceptButton = this._savedAcceptButton;
            this._compactTextBox.TextBox.TextChanged -= compactTextBox_TextChanged;
            this._compactTextBox.TextBox.KeyDown -= textBox_KeyDown;
            if (Controls.Contains(this._compactTextBox))
                Controls.Remove(this._compactTextBox);

            ResumeLayout();
            // The original box becomes active before it takes back the editor state, so the
            // setter's caret sync runs first and CopyStateFrom has the last word.
            ActiveTextBox = this._originalTextBox;
            this._originalTextBox.TextBox.CopyStateFrom(this._compactTextBox.TextBox);

            this._originalTextBox.Focus();
            // Clearing the original box lets BeginTextBoxSelection reparse text again on the next
            // box entry.
            this._originalTextBox = null;
        }

        /// <summary>
        /// Single switch point for the layout: it expands only when both CompactMode and
        /// IsSettingValue are false, and collapses otherwise; it does nothing while no box is
        /// active.
        /// </summary>
        private void OnFormCompositionChanged()
        {
            if (ActiveTextBox == null) return;

            if (!CompactMode && !IsSettingValue)
            {
                ExitCompactMode();
            }
            else
            {
                EnterCompactMode();
            }
        }       

        #endregion Private Methods

        #region Init

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            HookRecursive(e.Control);
        }

        /// <summary>
        /// Walks the added control tree and hooks each ModelessTextBox it finds; it does not
        /// descend into a box's own children. Unhooking first keeps a box that is added again from
        /// being subscribed twice.
        /// </summary>
        protected internal void HookRecursive(Control control)
        {
            var box = control as ModelessTextBox;
            if (box != null)
            {
                UnhookEvents(box);
                HookEvents(box);
                return;
            }

            foreach (Control child in control.Controls)
            {
                HookRecursive(child);
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            UnhookRecursive(e.Control);
        }

        /// <summary>
        /// Mirror of HookRecursive for removed controls, so removed boxes stop driving the form.
        /// </summary>
        protected void UnhookRecursive(Control control)
        {
            var box = control as ModelessTextBox;
            if (box != null)
            {
                UnhookEvents(box);
                return;
            }
            foreach (Control child in control.Controls)
            {
                UnhookRecursive(child);
            }
        }

        /// <summary>
        /// Refreshes the handlers of a single box: they are always removed, and they are added
        /// again only when the box sits on this form, so a box moved to another form is detached.
        /// </summary>
        internal void AttachTextBox(ModelessTextBox box)
        {
            if (box == null)
                throw new ArgumentNullException("box");

            UnhookEvents(box);
            if (ReferenceEquals(box.FindForm(), this))
                HookEvents(box);
        }

        private void UnhookEvents(ModelessTextBox box)
        {
            box.SelectButtonClick -= button_Click;
            box.Enter -= box_Enter;
            box.Leave -= box_Leave;
            box.RangeSelectionChanged -= TextBox_RangeSelectionChanged;
            box.TextBox.TextChanged -= textBox_TextChanged;
        }

        private void HookEvents(ModelessTextBox box)
        {
            box.SelectButtonClick += button_Click;
            box.Enter += box_Enter;
            box.Leave += box_Leave;
            box.RangeSelectionChanged += TextBox_RangeSelectionChanged;
            box.TextBox.TextChanged += textBox_TextChanged;
            box.TextBox.FormulaChanged += TextBox_FormulaChanged;
        }

        /// <summary>
        /// Repaints the formula's highlighted ranges on the spread each time the editor's formula
        /// changes.
        /// </summary>
        private void TextBox_FormulaChanged(object sender, EventArgs e)
        {
            var t = (FormulaTextBox)sender;
            this.spread?.ActiveView.RefreshRanges(t.FormulaRanges);
        }

        /// <summary>
        /// Whichever box changes its range selection becomes the active box, which also refreshes
        /// the sheet lock.
        /// </summary>
        private void TextBox_RangeSelectionChanged(object sender, EventArgs e)
        {
            ActiveTextBox = sender as ModelessTextBox;
        }

        /// <summary>
        /// Scrolls the spread to the references in a formula and, when changeSheetView is set,
        /// activates their sheet. It acts only when the formula parses and all of its references
        /// resolve to exactly one sheet, so "=A1,Sheet2!B1" (two sheets) changes nothing. Any
        /// exception is swallowed, leaving the view as it was.
        /// </summary>
        protected internal virtual void SetSelection(string formula, SheetView defaultSheetView, RalraNo spread, bool changeSheetView = true)
        {
            if (string.IsNullOrEmpty(formula) || spread == null)
                return;

            try
            {
                // Set the selection cell range
                if (defaultSheetView == null && spread != null)
                {
                    defaultSheetView = spread.ActiveSheet;
                }
                var cellRanges = new List<CellRange>();
                SheetView sheetView = null;
                var sheetNames = new List<string>();
                var parsingError = false;

                if (!string.IsNullOrEmpty(formula))
                {
                    // ParseReferences returns null for a failed parse and also when the text holds
                    // no references, so both cases count as a parsing error here.
                    var referenceExpressions = ParseReferences(formula, cellRanges);
                    if (referenceExpressions == null)
                    {
                        parsingError = true;
                    }
                    else
                    {
                        foreach (var referenceExpression in referenceExpressions)
                        {
                            // A reference with no source belongs to the start sheet; any other
                            // non-worksheet source leaves sheetView at the previous reference's
                            // sheet.
                            var worksheet = referenceExpression.Source as SpreadWorksheet2;
                            if (worksheet != null)
                            {
                                sheetView = worksheet.SheetView;
                            }
                            else if (referenceExpression.Source == null)
                            {
                                sheetView = startSheet ?? spread.ActiveSheet;
                            }

                            if (sheetView != null && !sheetNames.Contains(sheetView.SheetName))
                            {
                                sheetNames.Add(sheetView.SheetName);
                            }
                        }
                    }
                }
                if (sheetNames.Count == 1 && !parsingError)
                {
                    CellRange cellRange = null;
                    // The target is the last range whose sheet is displayed; a null range anywhere
                    // in the list cancels the target, and the default view is used instead.
                    if (cellRanges != null)
                    {
                        foreach (var range in cellRanges)
                        {
                            if (range == null)
                            {
                                cellRange = null;
                                break;
                            }

                            if ((sheetView != null && spread.IsSheetDisplayed(sheetView)) ||
                                (sheetView == null && spread.IsSheetDisplayed(spread.ActiveSheet)))
                            {
                                cellRange = range;
                            }
                        }
                    }

                    // While locked, the start sheet is forced back with the lock briefly lifted so
                    // OnActiveSheetChanging lets the switch through, and references to any other
                    // sheet are ignored.
                    if (this._lockToStartSheet)
                    {
                        if (spread.ActiveSheet != this.startSheet)
                        {
                            this._lockToStartSheet = false;
                            spread.ActiveSheet = this.startSheet;
                            this._lockToStartSheet = true;
                        }
                        if ((sheetView != null && this.startSheet != sheetView) ||
                            (sheetView == null && defaultSheetView != null && defaultSheetView != startSheet))
                            return;
                    }

                    if (cellRange != null)
                    {
                        if (changeSheetView && sheetView != null && spread.Sheets.Contains(sheetView) && spread.ActiveSheet != sheetView)
                        {
                            spread.ActiveSheet = sheetView;
                        }

                        // Scrolls so the top-left cell of the target range is visible, aligned by
                        // the form's vertical and horizontal anchors.
                        spread.ActiveView.ShowCell(0, 0, cellRange.Row, cellRange.Column, this.verticalAnchor, this.horizontalAnchor);
                    }
                    else if (defaultSheetView != null && spread.Sheets.Contains(defaultSheetView))
                    {
                        if (changeSheetView)
                            spread.ActiveSheet = defaultSheetView;

                        // With no usable range, the default sheet is shown at its own active cell.
                        spread.ActiveView.ShowCell(0, 0, defaultSheetView.ActiveRowIndex, defaultSheetView.ActiveColumnIndex, this.verticalAnchor, this.horizontalAnchor);
                    }

                    // Old modeless highlights are repainted away before they are cleared.
                    spread.ActiveView.InvalidateSelections(spread.ActiveView.ModelessFormSelections);
                    spread.ActiveView.ModelessFormSelections.ClearSelection();

                    // A hidden target sheet is never activated.
                    if (sheetView != null && !spread.IsSheetDisplayed(sheetView))
                        return;

                    if (changeSheetView)
                        spread.ActiveSheet = sheetView;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Called on box entry with the box text: it scrolls to the references in the text,
        /// starting from the start sheet, then enables modeless selecting.
        /// </summary>
        protected virtual void OnActivatingTextBoxEnter(string text)
        {
            this.SetSelection(text, startSheet, spread, true);
            if (spread != null)
            {
                spread.ActiveView.IsModelessSelecting = true;
            }
        }

        #endregion Init

        #region Spread Events
        #region Text Changing
        /// <summary>
        /// Prepares a mouse pick without writing any text: with the left button and no modifier,
        /// Alt alone, or Shift (without Alt) in compact mode, it starts setting a value and sets
        /// the LastText prefix the next reference will follow. Grouped data models disable it.
        /// </summary>
        internal void HandleMouseSelection()
        {
            var canSelect = ActiveTextBox != null && this.Visible;

            canSelect = canSelect && !(spread.ActiveSheet.DataModel is IGroupSupport);
            // Shift-click adds a reference only in compact mode, and only when Alt is not held.
            var insertReference = (ModifierKeys & Keys.Shift) != 0 && (ModifierKeys & Keys.Alt) == 0
                && this._compactMode && this._compactTextBox != null;

            if (canSelect && MouseButtons == (MouseButtons.Left))
            {
                if (ModifierKeys == Keys.None || ModifierKeys == (Keys.Alt) || insertReference)
                {
                    if (!IsSettingValue)
                    {
                        IsSettingValue = true;
                    }

                    if (insertReference)
                    {
                        if (CheckIsCorrectExpression(this._compactTextBox.Text))
                        {
                            this._compactTextBox.LastText = this._compactTextBox.Text;
                        }
                        else if (ModifierKeys != (Keys.Alt))
                        {
                            this._compactTextBox.LastText = this._compactTextBox.Text + CultureInfo.CurrentCulture.TextInfo.ListSeparator[0];
                        }
                        else
                        {
                            this._compactTextBox.LastText = this._compactTextBox.LastText;
                        }
                    }
                    else
                    {
                        // A plain click clears the prefix, so the new reference replaces the whole
                        // text instead of being appended to it.
                        if (ModifierKeys != (Keys.Alt))
                        {
                            this.ActiveTextBox.LastText = "";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns a left click on a cell or header into reference text in the active box. It returns
        /// at once whenever the active box has an inner editor, so the rest applies only when it
        /// does not. Header clicks give -1 for the row or column, so clicking the header of column
        /// C yields CellRange(-1, 2, 1, 1).
        /// </summary>
        protected void Spread_CellClick(object sender, CellClickEventArgs e)
        {
            if (ActiveInnerTextBox != null) return;
            var canSelect = e.View.Parent == null && ActiveTextBox != null && this.Visible;
            var selectionModel = spread.ActiveView.ModelessFormSelections;

            canSelect = canSelect && !(spread.ActiveSheet.DataModel is IGroupSupport);
            var insertReference = (ModifierKeys & Keys.Shift) != 0
                && (ModifierKeys & Keys.Alt) == 0
                && this._compactMode && this._compactTextBox != null;

            if (canSelect && MouseButtons == (MouseButtons.Left))
            {
                if (ModifierKeys == Keys.None
                    || ModifierKeys == (Keys.Alt)
                    || insertReference)
                {
                    selectionModel.ClearSelection();
                    // Spread focus and mouse capture are saved before IsSettingValue changes the
                    // form layout, and restored after it, so a drag that has begun is not broken.
                    var spreadFocused = spread.Capture;
                    var focused = spread.Focused;

                    if (!IsSettingValue)
                    {
                        // A click that is both a row header and a column header, the corner, does
                        // not start setting a value.
                        if (!e.RowHeader || !e.ColumnHeader)
                            IsSettingValue = true;
                    }
                    if (focused && !spread.Focused)
                        spread.Focus();
                    if (spreadFocused && !spread.Capture)
                        spread.Capture = true;
                    if (insertReference)
                    {
                        if (CheckIsCorrectExpression(this._compactTextBox.Text))
                        {
                            this._compactTextBox.LastText = this._compactTextBox.Text;
                        }
                        else if (ModifierKeys != (Keys.Alt))
                        {
                            this._compactTextBox.LastText = this._compactTextBox.Text + CultureInfo.CurrentCulture.TextInfo.ListSeparator[0];
                        }
                        else
                        {
                            this._compactTextBox.LastText = this._compactTextBox.LastText;
                        }
                    }
                    else
                    {
                        if (ModifierKeys != (Keys.Alt))
                        {
                            this.ActiveTextBox.LastText = "";
                        }
                    }

                    var row = e.ColumnHeader || e.ColumnFooter ? -1 : e.Row;
                    var column = e.RowHeader ? -1 : e.Column;
                    CellRange[] cellRanges = null;

                    // Alt-click with text that does not end in a separator or "(" uses the sheet's
                    // extended selection around the clicked cell, and stops when there is none.
                    if ((row != -1 || column != -1) && ModifierKeys == Keys.Alt && !CheckIsCorrectExpression(this.ActiveTextBox.Text))
                    {
                        if (((IQuerySelection)e.View.GetSheetView().SelectionModel).GetExtendedSelection(row, column) == null)
                            return;
                        else
                            cellRanges = (new[]{((IQuerySelection)e.View.GetSheetView().SelectionModel).GetExtendedSelection(row, column)});
                    }
                    else
                    {
                        cellRanges = new[] { new CellRange(row, column, 1, 1) };
                    }

                    // The reference is built relative to the anchor when the box asks for that,
                    // and without a sheet name when it lies on the start sheet and
                    // AutoExcludeSheetName is set.
                    var formula = this.GetActiveTextBoxText(this.GetFormula(cellRanges, false,
                        this.ActiveTextBox.FormulaAsRelative,
                        this.ActiveTextBox.AutoExcludeSheetName ? startSheet : null));
                    // Suppresses TextChanged forwarding for this write unless selection sync is
                    // enabled; the flag is reset straight after the write.
                    this.ignoreTextChanged = !this._syncTextOnSelection;
                    this.ActiveTextBox.Text = formula;
                    this.ignoreTextChanged = false;
                }
            }
        }

        /// <summary>
        /// Controls whether text written by spread clicks and selections is forwarded as
        /// TextChanged; see the ignoreTextChanged writes.
        /// </summary>
        internal bool SyncTextOnSelectionEnabled
        {
            get { return this._syncTextOnSelection; }
            set { this._syncTextOnSelection = value; }
        }

        /// <summary>
        /// True when a reference can be appended as is: the text without its '=' signs is empty, or
        /// it ends in the culture's list separator or "(". With ',' as the separator, "=" and
        /// "=SUM(" give true while "=A1" gives false. The argument must not be null.
        /// </summary>
        private bool CheckIsCorrectExpression(string a)
        {
            string _separator = string.IsNullOrEmpty(a.Trim('=')) == true ? CultureInfo.CurrentCulture.TextInfo.ListSeparator[0].ToString() : a.Substring(a.Length - 1);
            if (_separator == CultureInfo.CurrentCulture.TextInfo.ListSeparator[0].ToString() || _separator == "(")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// While the user drags a selection on the spread, the range being selected is rewritten
        /// into the active box on every change, and setting a value starts if it has not already.
        /// </summary>
        protected void Spread_SelectionChanging(object sender, SelectionChangingEventArgs e)
        {
            if (this.ActiveTextBox != null)
            {
                if (!IsSettingValue)
                {
                    IsSettingValue = true;
                }

                var cellRanges = new[]
                {
                    e.Range
                };

                var formula = this.GetActiveTextBoxText(this.GetFormula(cellRanges, false,
                    this.ActiveTextBox.FormulaAsRelative,
                    this.ActiveTextBox.AutoExcludeSheetName ? startSheet : null));
                this.ignoreTextChanged = !this._syncTextOnSelection;
                this.ActiveTextBox.Text = formula;
                this.ignoreTextChanged = false;
            }

            if (spread != null)
            {
                spread.Invalidate();
            }
        }

        /// <summary>
        /// The end of a spread selection ends setting a value, which expands the form unless
        /// CompactMode is on, and focus returns to this form.
        /// </summary>
        protected void Spread_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.ActiveTextBox != null && IsSettingValue)
            {
                IsSettingValue = false;
            }

            if (spread != null)
            {
                spread.Invalidate();
            }

            Focus();
        }

        /// <summary>
        /// Lets callers end a pick without going through a spread selection event.
        /// </summary>
        internal virtual void ResetSettingValue()
        {
            if (this.ActiveTextBox != null && IsSettingValue)
            {
                IsSettingValue = false;
            }
        }
        #endregion Text Changing
        #region Formula
        /// <summary>
        /// Shortest overload: not from the model, absolute references, no excluded sheet, and the
        /// active sheet as the reference sheet.
        /// </summary>
        protected string GetFormula(CellRange[] cellRanges)
        {
            return GetFormula(cellRanges, false);
        }

        protected string GetFormula(CellRange[] cellRanges, bool fromModel)
        {
            return this.GetFormula(cellRanges, fromModel, false, null);
        }

        /// <summary>
        /// Base cell for R1C1 relative references; GetFormula subtracts its indexes and
        /// InitCellRanges adds them back.
        /// </summary>
        internal Cell AnchorCell
        {
            get { return this._anchorCell; }
            set { this._anchorCell = value; }
        }

        /// <summary>
        /// Uses one relative flag for both rows and columns.
        /// </summary>
        protected string GetFormula(CellRange[] cellRanges, bool fromModel, bool formulaAsRelative, SheetView excludeSheetView)
        {
            return GetFormula(cellRanges, fromModel, formulaAsRelative, formulaAsRelative, excludeSheetView);
        }

        protected string GetFormula(CellRange[] cellRanges, bool fromModel, bool rowAsRelative, bool columnAsRelative, SheetView excludeSheetView)
        {
            return GetFormula(cellRanges, fromModel, rowAsRelative, columnAsRelative, excludeSheetView, null);
        }

        /// <summary>
        /// Builds reference text for one or more ranges. Each range is expanded to its spans unless
        /// fromModel is set, and is written with a sheet name unless its sheet is excludeSheetView.
        /// The pieces are joined with the union operator, nesting to the left as ((r0, r1), r2),
        /// and the result is unparsed in the chosen reference style. It returns an empty string
        /// without a spread, without a sheet, or for an empty array.
        /// </summary>
        protected string GetFormula(CellRange[] cellRanges, bool fromModel, bool rowAsRelative, bool columnAsRelative, SheetView excludeSheetView, SheetView referSheet)
        {
            Expression expression = null;
            Expression singleRangeExpression = null;
            if (spread == null)
                return string.Empty;
            var sheetView = referSheet == null ? spread.ActiveSheet : referSheet;
            if (sheetView != null)
            {
                // The reference style comes from the start sheet when useStartSheetReferenceStyle
                // is set, falling back to A1 when there is no start sheet; otherwise it comes from
                // the sheet being referenced.
                var referenceStyle = useStartSheetReferenceStyle
                    ? (startSheet != null ? startSheet.ReferenceStyle : ReferenceStyle.A1)
                    : sheetView.ReferenceStyle;
                for (var i = 0; i < cellRanges.Length; i++)
                {
                    var cellRange = fromModel
                        ? cellRanges[i]
                        : sheetView.ExpandToSpans(cellRanges[i], true);
                    var row = cellRange.Row;
                    var column = cellRange.Column;
                    // In R1C1 with an anchor, relative coordinates become offsets: with an anchor
                    // at row 4 and column 2, a relative cell at row 6 and column 5 is stored as 2
                    // and 3.
                    if (this.AnchorCell != null && referenceStyle == ReferenceStyle.R1C1)
                    {
                        row = rowAsRelative ? row - this.AnchorCell.Row.Index : row;
                        column = columnAsRelative
                            ? column - this.AnchorCell.Column.Index
                            : column;
                    }
                    // Callers pass the start sheet as excludeSheetView when sheet names are to be
                    // omitted, so only references to other sheets are sheet-qualified.
                    if (!ReferenceEquals(sheetView, excludeSheetView))
                    {
                        if (cellRange.RowCount == 1 && cellRange.ColumnCount == 1)
                        {
                            singleRangeExpression = new ExternalCellExpression(sheetView.DataModel, row,
                                   column, rowAsRelative, columnAsRelative);
                        }
                        else
                        {
                            singleRangeExpression = new ExternalRangeExpression(sheetView.DataModel, row,
                                column, cellRange.RowCount, cellRange.ColumnCount, rowAsRelative, columnAsRelative);
                        }
                    }
                    else
                    {
                        if (cellRange.RowCount == 1 && cellRange.ColumnCount == 1)
                        {
                            singleRangeExpression = new CellExpression(row, column, rowAsRelative,
                                columnAsRelative);
                        }
                        else
                        {
                            var rowCount = cellRange.RowCount;
                            var columnCount = cellRange.ColumnCount;
                            // A range of -1 in every field is the whole sheet; it is rewritten as
                            // rows 0 through RowCount-1 with every column.
                            if (row == -1 && column == -1 && cellRange.RowCount == -1 && cellRange.ColumnCount == -1)
                            {
                                row = 0;
                                rowCount = sheetView.RowCount;
                                column = -1;
                                columnCount = -1;
                            }
                            singleRangeExpression = new RangeExpression(row, column, rowCount, columnCount, rowAsRelative, columnAsRelative);
                        }
                    }
                    if (i == 0)
                    {
                        expression = singleRangeExpression;
                    }
                    else
                    {
                        expression = new BinaryOperatorExpression(BinaryOperatorInfo.UnionOperator, expression,
                            singleRangeExpression);
                    }
                }
                if (expression != null)
                {
                    var p = Parser.LocalSupport;
                    var useR1C1 = referenceStyle == ReferenceStyle.R1C1;
                    var row = 0;
                    var column = 0;
                    // The unparse base position is the anchor cell only for a relative R1C1 axis;
                    // otherwise it is 0.
                    if (useR1C1 && this.AnchorCell != null)
                    {
                        row = rowAsRelative ? this.AnchorCell.Row.Index : 0;
                        column = columnAsRelative ? this.AnchorCell.Column.Index : 0;
                    }
                    var formula = p.Unparse(expression, row, column, useR1C1);
                    // The "$?" markers are removed in every case, and a bare "?" only when some
                    // axis is relative.
                    formula = formula.Replace("$?", string.Empty);
                    if (rowAsRelative || columnAsRelative)
                        formula = formula.Replace("?", string.Empty);
                    return formula;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Prefixes a new reference with the box's LastText, or with "=" when there is no prefix
        /// and AutoIncludeEqualSign is on. For example "" + "B2" gives "=B2", and "=SUM(A1," + "B2"
        /// gives "=SUM(A1,B2".
        /// </summary>
        protected string GetActiveTextBoxText(string addText)
        {
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(ActiveTextBox.LastText))
            {
                if (ActiveTextBox.AutoIncludeEqualSign)
                    sb.Append('=');
            }
            else
            {
                sb.Append(ActiveTextBox.LastText);
            }
            sb.Append(addText);
            return sb.ToString();
        }

        /// <summary>
        /// Removes one leading '=' and then, if the rest starts with "(" and ends with ")", one
        /// outer pair of parentheses, before trimming: "=(A1:B2)" becomes "A1:B2". Text without a
        /// leading '=' is only trimmed.
        /// </summary>
        protected string AutoCorrectFormula(string formula)
        {
            if (formula.StartsWith("="))
            {
                formula = formula.Substring(1);
                if (formula.StartsWith("(") && formula.EndsWith(")"))
                {
                    formula = formula.Substring(1, formula.Length - 2);
                }
            }
            formula = formula.Trim();
            return formula;
        }

        /// <summary>
        /// Clears the default selection and, unless the range is null, marks the range in the
        /// modeless form selection layer.
        /// </summary>
        protected void ShowSelectedCellRange(SheetView sheetView, CellRange cellRange)
        {
            ClearSelectionInSheets(sheetView.RalraNo);
            if(cellRange == null)
            {
                return;
            }
            var selectionModel = spread.ActiveView.ModelessFormSelections;
            selectionModel.AddSelection(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
        }

        /// <summary>
        /// Parses a formula with the workbook's formula engine in the context of the start sheet's
        /// active cell, or cell (0,0) when there is none. It adds each resolvable reference to
        /// cellRanges and returns the references found. It returns null for empty text, for a parse
        /// failure, and when no references are found.
        /// </summary>
        internal List<FormulaReference> ParseReferences(string value, List<CellRange> cellRanges)
        {
            List<FormulaReference> referenceExpressions = null;
            if (!string.IsNullOrEmpty(value))
            {
                var fe = ((GrapeCity.Spreadsheet.Workbook)this.spread.AsWorkbook()).FormulaEngine;

                var activeSheet = startSheet ?? spread.ActiveSheet;
                Cell cell = activeSheet.ActiveCell;

                int row;
                int column;
                if (cell != null)
                {
                    row = cell.Row.Index;
                    column = cell.Column.Index;
                }
                else
                    row = column = 0;

                try
                {
                    // The context is entered before highlighting and left right after it, and the
                    // catch leaves it too, so a failing parse does not leave the engine inside
                    // this sheet's context.
                    fe.EnterContext(activeSheet.Worksheet, row, column);

                    var syntaxHighlight = fe.Highlight(value, false);
                    fe.ExitContext();
                    var preview = this.spread.FormulaEditor2;
                    // The spread's shared formula editor is reset and then filled by visiting the
                    // highlight result, which is how the references are collected.
                    preview.Reset();
                    syntaxHighlight?.Accept(preview, row, column);
                    var items = preview.GetReferences();
                    if (items != null && items.Length != 0)
                    {
                        var r1C1 = activeSheet.ReferenceStyle == ReferenceStyle.R1C1;
                        foreach (var referenceExpressionItem in items)
                        {
                            // Each reference is resolved against the context cell, and R1C1 sheets
                            // mark it absolute before it is turned into a range; references that
                            // give no range are skipped.
                            referenceExpressionItem.Row = row;
                            referenceExpressionItem.Column = column;
                            referenceExpressionItem.IsAbsolute = r1C1;
                            var range = referenceExpressionItem.ToCellRange(spread);
                            if (range != null)
                            {
                                cellRanges.Add(range);
                            }
                        }
                        referenceExpressions = new List<FormulaReference>(items);
                    }
                }
                catch
                {
                    fe.ExitContext();
                    return null;
                }
                return referenceExpressions;
            }
            return null;
        }

        /// <summary>
        /// Defaults to no external custom name check.
        /// </summary>
        protected FarPoint.CalcEngine.Expression GetExpression(string formula, out SheetView sheetView, List<CellRange> cellRanges)
        {
            return GetExpression(formula, out sheetView, cellRanges, false);
        }

        protected FarPoint.CalcEngine.Expression GetExpression(string formula, out SheetView sheetView, List<CellRange> cellRanges, bool checkWithExternalCustomName)
        {
            return ParseExpression(formula, out sheetView, cellRanges, checkWithExternalCustomName, false);
        }

        /// <summary>
        /// Parses a formula against the name sources of every sheet whose data model supports
        /// names, resolves a bare or external name to the expression it stands for, then collects
        /// the ranges of the result into cellRanges and their sheet into sheetView. With useSayName
        /// a name expression is returned as is and no ranges are collected.
        /// </summary>
        internal Expression ParseExpression(string formula, out SheetView sheetView, List<CellRange> cellRanges, bool checkWithExternalCustomName, bool useSayName)
        {
            Expression expression = null;
            sheetView = null;

            var sources = new ArrayList();
            if (spread != null)
            {
                foreach (SheetView sheet in spread.Sheets)
                {
                    if (sheet.DataModel is INameSupport)
                    {
                        sources.Add(sheet.DataModel);
                    }
                }
                if (sources.Count > 0)
                {
                    var p = Parser.LocalSupport;
                    // The int casts fall back to style 0 when the start sheet or active sheet is
                    // missing.
                    var referenceStyle = (ReferenceStyle)(useStartSheetReferenceStyle ? (startSheet != null ? (int)startSheet.ReferenceStyle : 0) : (spread.ActiveSheet != null ? (int)spread.ActiveSheet.ReferenceStyle : 0));
                    if (spread != null && spread.ActiveSheet != null)
                        p.Source = spread.ActiveSheet.Models.Data as INameSupport;

                    Hashtable tableDataList = null;
                    if (spread.ActiveSheet.DataModel is ITableModelSupport)
                        tableDataList = ((ITableModelSupport)spread.ActiveSheet.DataModel).GetAllTableData();

                    var useR1C1 = referenceStyle == ReferenceStyle.R1C1;
                    try
                    {
                        // When parsing in the sheet's reference style fails, the other style is
                        // tried, so "R1C1" text can still parse on an A1 sheet; if both fail, the
                        // result is null.
                        expression = p.Parse(formula, 0, 0, useR1C1, null, null, sources, tableDataList);
                    }
                    catch
                    {
                        try
                        {
                            expression = p.Parse(formula, 0, 0, !useR1C1, null, null, sources, tableDataList);
                        }
                        catch
                        {
                        }
                    }
                    finally
                    {
                        // The shared parser's name source is reset whether or not parsing worked.
                        p.Source = null;
                    }
                }
            }

            if (expression != null)
            {
                if (expression is NameExpression)
                {
                    if (useSayName)
                    {
                        return expression;
                    }
                    var name = (NameExpression)expression;
                    // With the external check on, a name that has a sheet-scoped definition uses
                    // that scope; otherwise the workbook-level definition is used.
                    if (checkWithExternalCustomName && FarPoint.Win.Spread.Model.Parser.HasScopeName(spread.ActiveSheet.DataModel, name.Name))
                    {
                        expression = spread.ActiveSheet.GetCustomName(name.Name, true);
                    }
                    else
                    {
                        expression = spread.ActiveSheet.GetCustomName(name.Name, false);
                    }
                }
                else if (checkWithExternalCustomName && expression is ExternalNameExpression)
                {
                    if (useSayName)
                    {
                        return expression;
                    }
                    var externalName = (ExternalNameExpression)expression;
                    var scopeNameSupport = externalName.Source as IEnhancedCustomNameSupport;
                    if (scopeNameSupport != null)
                    {
                        // An external name first looks in its own model's scope and falls back to
                        // the active sheet's custom names.
                        expression = scopeNameSupport.GetModelScopeCustomName(externalName.Name);
                        if (expression == null)
                        {
                            expression = spread.ActiveSheet.GetCustomName(externalName.Name, false);
                        }
                    }
                }
                InitCellRanges(expression, out sheetView, cellRanges);
            }
            return expression;
        }

        /// <summary>
        /// Maps each kind of reference expression to cell ranges, recursing through union and
        /// multi-range expressions. Relative R1C1 coordinates get the anchor added back, the
        /// reverse of GetFormula: with an anchor at row 4, a relative row of 2 becomes 6.
        /// Expression kinds not listed add no range and leave sheetView null.
        /// </summary>
        private void InitCellRanges(Expression expression, out SheetView sheetView, List<CellRange> cellRanges)
        {
            sheetView = null;
            if (spread != null)
            {
                var referenceStyle = (ReferenceStyle)(startSheet != null ? (int)startSheet.ReferenceStyle : 0);
                if (expression is ExternalRangeExpression)
                {
                    var exter = (ExternalRangeExpression)expression;
                    // A sheet-qualified reference maps to the workbook sheet that has its source's
                    // name, and to null when the source has no name support.
                    sheetView = exter.Source is INameSupport
                        ? spread.Sheets[((INameSupport)exter.Source).Name]
                        : null;
                    var row = sheetView == null || (useStartSheetReferenceStyle ? referenceStyle : sheetView.ReferenceStyle) != ReferenceStyle.R1C1 ||
                        !exter.RowRelative || this.AnchorCell == null
                        ? exter.Row
                        : exter.Row + this.AnchorCell.Row.Index;
                    var column = sheetView == null || (useStartSheetReferenceStyle ? referenceStyle : sheetView.ReferenceStyle) != ReferenceStyle.R1C1 ||
                        !exter.ColumnRelative || this.AnchorCell == null
                        ? exter.Column
                        : exter.Column + this.AnchorCell.Column.Index;
                    var range = new CellRange(row, column, exter.RowCount, exter.ColumnCount);
                    cellRanges.Add(range);
                }
                else if (expression is ExternalCellExpression)
                {
                    var exter = (ExternalCellExpression)expression;
                    sheetView = exter.Source is INameSupport
                        ? spread.Sheets[((INameSupport)exter.Source).Name]
                        : null;
                    var row =
                        sheetView == null || (useStartSheetReferenceStyle ? referenceStyle : sheetView.ReferenceStyle) != ReferenceStyle.R1C1 ||
                        !exter.RowRelative || this.AnchorCell == null
                        ? exter.Row
                        : exter.Row + this.AnchorCell.Row.Index;
                    var column = sheetView == null || (useStartSheetReferenceStyle ? referenceStyle : sheetView.ReferenceStyle) != ReferenceStyle.R1C1 ||
                        !exter.ColumnRelative || this.AnchorCell == null
                        ? exter.Column
                        : exter.Column + this.AnchorCell.Column.Index;
                    var range = new CellRange(row, column, exter.RowCount, exter.ColumnCount);
                    cellRanges.Add(range);
                }
                else if (expression is RangeExpression)
                {
                    var r = (RangeExpression)expression;
                    // Unqualified references belong to the start sheet, or to the active sheet
                    // when there is none.
                    sheetView = startSheet != null ? startSheet : spread.ActiveSheet;
                    var row = sheetView == null || (useStartSheetReferenceStyle ? referenceStyle : sheetView.ReferenceStyle) != ReferenceStyle.R1C1 ||
                        !r.RowRelative || this.AnchorCell == null
                        ? r.Row
                        : r.Row + this.AnchorCell.Row.Index;
                    var column = sheetView == null || (useStartSheetReferenceStyle ? referenceStyle : sheetView.ReferenceStyle) != ReferenceStyle.R1C1 ||
                        !r.ColumnRelative || this.AnchorCell == null
                        ? r.Column
                        : r.Column + this.AnchorCell.Column.Index;
                    var range = new CellRange(row, column, r.RowCount, r.ColumnCount);
                    cellRanges.Add(range);
                }
                else if (expression is CellExpression)
                {
                    var c = (CellExpression)expression;
                    sheetView = startSheet != null ? startSheet : spread.ActiveSheet;
                    var row = sheetView == null || (useStartSheetReferenceStyle ? referenceStyle : sheetView.ReferenceStyle) != ReferenceStyle.R1C1 ||
                     !c.RowRelative || this.AnchorCell == null
                        ? c.Row
                        : c.Row + this.AnchorCell.Row.Index;
                    var column = sheetView == null || (useStartSheetReferenceStyle ? referenceStyle : sheetView.ReferenceStyle) != ReferenceStyle.R1C1 ||
                        !c.ColumnRelative || this.AnchorCell == null
                        ? c.Column
                        : c.Column + this.AnchorCell.Column.Index;
                    var range = new CellRange(row, column, c.RowCount, c.ColumnCount);
                    cellRanges.Add(range);
                }
                else if (expression is BinaryOperatorExpression)
                {
                    var binaryOperatorExpression = (BinaryOperatorExpression)expression;
                    var arg0 = binaryOperatorExpression.Arg0;
                    var arg1 = binaryOperatorExpression.Arg1;
                    // Both sides are collected in order; sheetView ends up as the right-hand
                    // side's sheet.
                    InitCellRanges(arg0, out sheetView, cellRanges);
                    InitCellRanges(arg1, out sheetView, cellRanges);
                }
                else if (expression is MultiRangeExpression)
                {
                    var multiRangeExpression = (MultiRangeExpression)expression;
                    var first = multiRangeExpression.FirstReference;
                    var last = multiRangeExpression.LastReference;
                    InitCellRanges(first, out sheetView, cellRanges);
                    InitCellRanges(last, out sheetView, cellRanges);
                }
                else if (expression is TableReferenceExpression)
                {
                    var exp = (TableReferenceExpression)expression;
                    var data = exp.TableData as TableView;
                    if (data != null && data.DataRange != null)
                    {
                        // A table reference selects a copy of the table's data range, on the
                        // table's own sheet.
                        cellRanges.Add(data.DataRange.Clone2());
                        sheetView = data.Owner;
                    }
                }
                else if (expression is SheetExpression)
                {
                    var exp = expression as SheetExpression;
                    sheetView = (exp.Worksheet as SpreadWorksheet2).SheetView;
                    // Only a direct sheet reference is expanded, using the anchor cell as the base
                    // position in R1C1.
                    if (exp.IsDirectReference(true))
                    {
                        var row = sheetView == null || (useStartSheetReferenceStyle ? referenceStyle : sheetView.ReferenceStyle) != ReferenceStyle.R1C1 ||
                        this.AnchorCell == null
                        ? 0
                        : this.AnchorCell.Row.Index;
                        var column = sheetView == null || (useStartSheetReferenceStyle ? referenceStyle : sheetView.ReferenceStyle) != ReferenceStyle.R1C1 ||
                        this.AnchorCell == null
                        ? 0
                        : this.AnchorCell.Column.Index;
                        IReferenceSource s;
                        exp.GetRangeReferences(exp.Worksheet as SpreadWorksheet2, row, column, cellRanges, out s, true);
                    }
                        
                }
            }
        }
        #endregion Formula

        /// <summary>
        /// Takes the default selection model of the given control's active view, repaints it on
        /// this form's control, then clears it, so the ordinary selection does not compete with the
        /// modeless highlights.
        /// </summary>
        protected internal void ClearSelectionInSheets(RalraNo spread)
        {
            if (spread != null)
            {
                var selectModel = spread.ActiveView.DefaultSelectionModel;
                if (selectModel != null)
                {
                    this.spread.ActiveView.InvalidateSelections(selectModel);
                    selectModel.ClearSelection();
                }
            }
        }
        #endregion Spread Events

        #region Override

        /// <summary>
        /// Once visible, the form marks the view as having a modeless form, enables selecting only
        /// if focus is in a ModelessTextBox, starts selection for the active box and puts the caret
        /// at the end.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            var currentSpread = spread;
            if (currentSpread != null)
            {
                var spreadView = currentSpread.ActiveView;
                spreadView.IsModelessFormShowing = true;
                spreadView.IsModelessSelecting = (ActiveControl is ModelessTextBox);
                if (ActiveTextBox != null)
                {
                    BeginTextBoxSelection(ActiveTextBox);
                }
                ScrollActiveCaret();
            }
        }

        internal virtual void ScrollActiveCaret()
        {
            // Starts a range edit that covers the whole text, which leaves the caret at the end.
            this._activeTextBox?.TextBox.StartRangeEdit(0, this._activeTextBox.TextBox.TextLength);
        }

        /// <summary>
        /// The spread this form was opened from, or null for the parameterless form.
        /// </summary>
        internal RalraNo OwnerSpread { get { return this.spread; } }

        #endregion Override

        /// <summary>
        /// Returns true to mark a message handled while the root workbook has a modeless form open,
        /// so mouse input is swallowed instead of reaching the spread; the caller gets the result
        /// to send back to Windows. Other messages, or no open form, return false.
        /// </summary>
        internal static bool FilterWindowMessage(ref Message message, RalraNo spread)
        {
            switch (message.Msg)
            {
                case 0x200: // WM_MOUSEMOVE
                case 0x201: // WM_LBUTTONDOWN
                case 0x202: // WM_LBUTTONUP
                case 0x203: // WM_LBUTTONDBLCLK
                case 0x204: // WM_RBUTTONDOWN
                case 0x205: // WM_RBUTTONUP
                case 0x206: // WM_RBUTTONDBLCLK
                case 0x207: // WM_MBUTTONDOWN
                case 0x208: // WM_MBUTTONUP
                case 0x209: // WM_MBUTTONDBLCLK
                case 0x20A: // WM_MOUSEWHEEL
                case 0x20E: // WM_MOUSEHWHEEL
                case 0x2A3: // WM_MOUSELEAVE
                    if (spread != null && spread.GetRootWorkbook().IsModelessFormShowing)
                    {
                        message.Result = new IntPtr(0);
                        return true;
                    }
                    break;
                case 0x21: // WM_MOUSEACTIVATE
                    if (spread != null && spread.GetRootWorkbook().IsModelessFormShowing)
                    {
                        message.Result = new IntPtr(4);
                        return true;
                    }
                    break;
            }

            return false;
        }
        /// <summary>
        /// Fixed-size dialog with no minimize or maximize box and no taskbar entry, centered on its
        /// parent; the 6-pixel padding also positions and sizes the compact box.
        /// </summary>
        private void InitializeComponent()
        {
            base.SuspendLayout();
            
            base.ClientSize = new System.Drawing.Size(292, 266);
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "ModelessFormBase";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Padding = new Padding(6);
            base.ResumeLayout(false);
        }
    }
}
#endregion Properties
