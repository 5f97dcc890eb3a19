/*
 * A modeless range-picking window that sits over a spread control. While it is shown, selections
 * the user makes on the sheets are mirrored into a reference text box, and text typed into that
 * box is parsed back into highlighted ranges in the spread's modeless selection model. Show saves
 * every sheet's OperationMode and forces Normal; OnClosed puts the saved modes back and ends the
 * data-range selection of a chart shape that is the spread's windowless element. The spread's
 * SelectionChanging, AfterSelectionChanging and SelectionChanged events drive the flow, and with
 * auto compact on, a selection change shrinks the form to its compact panel and the end of the
 * selection restores it. The IgnoreUpdateSelection and SuppendSelecting flags break the feedback
 * loop between text edits and selection changes, and the form hides and reshows itself as its
 * owner deactivates and activates.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.CellType;
using FarPoint.CalcEngine;
using FarPoint.Win.DPISupporting;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// It is an External Range Selection Form for Chart Data Range.
    /// </summary>
    public class ModelessForm : Form
    {
        private IContainer components;

        /// <summary>
        /// CompactPanel.
        /// </summary>
        protected Panel CompactPanel;

        /// <summary>
        /// Designer generated.
        /// </summary>
        protected TableLayoutPanel tblMainLayoutBase;

        /// <summary>
        /// Inner grid of the compact panel: the text box sits in the middle row of the stretching
        /// first column, and button1Base spans all three rows of the auto-sized second column.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Also serves as the compact panel's restore button: its Click runs OnButtonClick, and
        /// RestoreCompactButton exposes it to derived forms.
        /// </summary>
        private Button button1Base; // just for designer and tab order

        /// <summary>
        /// Designer generated.
        /// </summary>
        protected Button SelectButtonBase;

        /// <summary>
        /// Vertical offset of CompactPanel, read in the default constructor before the spread
        /// constructor moves the panel to -32000; TransformToCompactMode adds it to the compact
        /// height.
        /// </summary>
        private int MinSize;

        /// <summary>
        /// Spread control whose sheets and selection events the form works on; the parameterless
        /// constructor leaves it null, which the null checks in OnTextChanged, RemoveEvent and
        /// ClearModelessSelection allow for.
        /// </summary>
        private RalraNo ralraNo;
        /// <summary>
        /// Subclassing window built for the owner in the spread constructor; the Owner setter
        /// destroys its handle whenever the owner changes.
        /// </summary>
        private NativeWindow window;
        /// <summary>
        /// Set by OnSelectionChanging while the view adds another range to the selection; once set,
        /// OnActivatingTextBoxEnter no longer repaints the parsed ranges.
        /// </summary>
        private bool multiSelecting;

        /// <summary>
        /// Reference box inside the compact panel; TransformToCompactMode makes it the editor box,
        /// and emptying its text clears the sheet highlight.
        /// </summary>
        internal ValidatingTextBox cellRangeTextBox;
        /// <summary>
        /// True while the form is hidden because its owner lost activation; OnOwnerActivated
        /// reshows it, and WndProc skips forwarding deactivation while it is set.
        /// </summary>
        internal bool hiddenOnDeactivate;
        /// <summary>
        /// When true, owner activation does not reshow a form that was hidden on deactivation.
        /// </summary>
        internal bool suppressActivation;

        /// <summary>
        /// Gets or sets a value indicating whether to ignore updating the selection.
        /// </summary>
        protected bool IgnoreUpdateSelection { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to suppend selecting.
        /// </summary>
        /// <value>
        /// <c>true</c> if suppend selecting; otherwise, <c>false</c>.
        /// </value>
        protected bool SuppendSelecting { get; set; }

        /// <summary>
        /// Each sheet's OperationMode keyed by sheet name, saved by Show before it forces Normal
        /// and written back by OnClosed for sheets whose names still exist.
        /// </summary>
        private Dictionary<string, OperationMode> dicSheetNameToIsModelessFormShowings;

        /// <summary>
        /// True while the form is shrunk to its compact panel; IsInCompactMode exposes it, and
        /// Enter, Escape, mnemonics and closing all behave differently while it is set.
        /// </summary>
        private bool needRestoreToCompact = false;
        /// <summary>
        /// When true, the selection handlers neither compact nor restore the form on their own;
        /// OnButtonClick clears it.
        /// </summary>
        private bool alwaysInCompact = false;
        /// <summary>
        /// Form height saved by TransformToCompactMode and put back by RestoreFromCompactMode.
        /// </summary>
        private int normalHeight;
        /// <summary>
        /// Current editor box that keyboard navigation and range parsing work on; assign it only
        /// through EditorTextBox so its four event handlers move with it.
        /// </summary>
        private TextBox SelectCellRangeTextBox = null;
        /// <summary>
        /// Anchor cell recorded when Shift is pressed in the editor; Shift+arrow keys grow or
        /// shrink the range relative to it. Both start at 0 until the first Shift press.
        /// </summary>
        private int anchorColumn;
        private int anchorRow;
        /// <summary>
        /// Sheet data models that support names, built lazily by ParseCellRanges for the formula
        /// parser and dropped by Sheets_Changed so that adding or removing a sheet rebuilds it.
        /// </summary>
        private ArrayList cacheSheets;

        /// <summary>
        /// Comma that separates references inside the editor text; GetText and ParseCellRange split
        /// on it.
        /// </summary>
        char[] separator = { ',' };

        /// <summary>
        /// ModelessForm default constructor.
        /// </summary>
        public ModelessForm()
            : base()
        {
            // Initialize creates every control, so it must run before the lines below touch
            // CompactPanel, the buttons or cellRangeTextBox.
            Initialize();
            // Read here, before the spread constructor moves the panel off-screen, so MinSize
            // keeps the laid-out offset.
            MinSize = CompactPanel.Location.Y;
            SetButtonBackgroundImage();
            // Wires the compact box so that clearing it clears the modeless highlight.
            cellRangeTextBox.TextChanged += new EventHandler(OnTextChanged);
        }

        /// <summary>
        /// The base form allows sheet operations; derived forms can override this.
        /// </summary>
        internal virtual bool AllowSheetOperations
        {
            get { return true; }
        }
        #region Overrides

        private void OnTextChanged(object sender, EventArgs e)
        {
            // Text changes made while IgnoreUpdateSelection is set come from the form's own
            // selection handling, not from the user, so they must not clear the selection.
            if (IgnoreUpdateSelection)
            {
                return;
            }

            // Only an emptied box acts, and only on a worksheet. The old ranges are invalidated
            // before the model is cleared, because once it is cleared the model no longer holds
            // which cells carried the highlight.
            if (cellRangeTextBox.Text.Length == 0 && this.ralraNo != null)
            {
                SheetView sheetView = this.ralraNo.ActiveSheet;
                if (sheetView != null && sheetView.IsWorksheet)
                {
                    // clear selection
                    ISheetSelectionModel modelessFormSelections = this.ralraNo.ActiveView.ModelessFormSelections;
                    this.ralraNo.ActiveView.InvalidateSelections(modelessFormSelections);
                    modelessFormSelections.ClearSelection();
                }
            }
        }

        /// <summary>
        /// Replaces each button's background image with a bitmap scaled by the current DPI factor,
        /// disposing the previous image first so its resources are released; a null button is
        /// skipped.
        /// </summary>
        private void SetButtonBackgroundImage()
        {
            var assembly = typeof(ModelessForm).Assembly;
            if (SelectButtonBase != null)
            {
                if (SelectButtonBase.BackgroundImage != null)
                {
                    SelectButtonBase.BackgroundImage.Dispose();
                }

                SelectButtonBase.BackgroundImage =
                    DPIUtils.GetBitmap(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.ModelessForm.SelectButtonBase.BackgroundImage.png",
                                       DPIUtils.ScaleFactor);
            }

            if (button1Base != null)
            {
                if (button1Base.BackgroundImage != null)
                {
                    button1Base.BackgroundImage.Dispose();
                }

                button1Base.BackgroundImage =
                    DPIUtils.GetBitmap(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.ModelessForm.ChartDataIndicatorButton.BackgroundImage.png",
                                       DPIUtils.ScaleFactor);
            }

        }

        /// <summary>
        /// Closes the form.
        /// </summary>
        internal virtual void CloseForm()
        {
            // Form.Close still goes through OnClosing, so in compact mode this only leaves compact
            // mode and the form stays open.
            base.Close();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Hides the compact panel.
        /// </summary>
        protected void HideCompactPanel()
        {
            CompactPanel.Visible = false;
        }

        /// <summary>
        /// Shows the compact panel.
        /// </summary>
        protected void ShowCompactPanel()
        {
            CompactPanel.Visible = true;
        }

        #endregion

        #region WndProc

        /// <summary>
        /// Win32 values: the WM_ACTIVATE and WM_CLOSE messages, WA_INACTIVE as the low word of an
        /// activation message's WParam meaning deactivation, and SW_SHOWNA to show a window without
        /// activating it.
        /// </summary>
        private const int WM_ACTIVATE = 0x0006;
        private const int WM_CLOSE = 0x0010;
        private const int WA_INACTIVE = 0;
        private const int SW_SHOWNA = 8;

        /// <summary>
        /// Set for the duration of WM_CLOSE handling so that activation messages and owner
        /// Activated or Deactivate events arriving during the close do not hide, reshow or forward
        /// anything.
        /// </summary>
        private bool bIgnoreActivated = false;

        /// <summary>
        /// This member overrides Form.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Intercepts closing and deactivation: WM_CLOSE mutes activation handling, and
            // deactivation keeps the owner's frame window in step.
            switch (m.Msg)
            {
                case WM_CLOSE:
                    // Muted before Form processes the close, since closing can move activation to
                    // the owner and fire its events.
                    bIgnoreActivated = true;
                    base.WndProc(ref m);
                    // A cancelled close leaves the form open, so activation handling resumes.
                    if (!IsDisposed)
                        bIgnoreActivated = false;
                    return;

                case WM_ACTIVATE:
                    if (bIgnoreActivated)
                        return;
                    // For a deactivation, LParam holds the window that is becoming active.
                    var hwnd = m.LParam;
                    int state = NativeMethods2.ImageResources.LowWord(m.WParam);
                    if (state == WA_INACTIVE && !hiddenOnDeactivate && Owner != null)
                    {
                        // The frame to notify is the MDI parent when the owner is an MDI child,
                        // otherwise the owner itself.
                        var ptrMdiFrameWnd = IntPtr.Zero;
                        if (Owner.MdiParent != null)
                        {
                            ptrMdiFrameWnd = Owner.MdiParent.Handle;
                        }
                        else
                        {
                            // For SPR-1334: The Owner is not an MDI Form.
                            ptrMdiFrameWnd = Owner.Handle;
                        }
                        // Activation went elsewhere: the frame is sent its own WA_INACTIVE
                        // WM_ACTIVATE naming the new window, so the frame also processes the loss
                        // of activation.
                        if (Owner != null && hwnd != ptrMdiFrameWnd)
                        {
                            NativeMethods2.SendMessage(
                                ptrMdiFrameWnd,
                                NativeMethods2.WindowMessage.WM_ACTIVATE,
                                new IntPtr(0),
                                hwnd);
                        }
                        else if (hwnd == ptrMdiFrameWnd)
                        {
                            // Activation went to the frame itself: the message is swallowed and
                            // Form never processes this deactivation.
                            return;
                        }
                    }
                    break;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Gets reference to the underlying Win32 NativeWindow object.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected NativeWindow NativeWindow
        {
            get
            {
                return window;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// ModelessForm constructor.
        /// </summary>
        public ModelessForm(RalraNo spread)
            : this()
        {
            // Parks the compact panel far above the client area; OnActivateButton treats a Top
            // below -16000 as this parked state.
            CompactPanel.Location = new Point(CompactPanel.Left, -32000);
            ralraNo = spread;
            // These four subscriptions are undone by RemoveEvent, which Dispose calls.
            ralraNo.SelectionChanging += new SelectionChangingEventHandler(OnSpreadSelectionChanging);
            this.ralraNo.AfterSelectionChanging += new SelectionChangingEventHandler(ralraNo_AfterSelectionChanging);
            this.ralraNo.SelectionChanged += new SelectionChangedEventHandler(OnSpreadSelectionChanged);
            spread.Sheets.Changed += new CollectionChangeEventHandler(Sheets_Changed);

            // Assigning Owner hooks the owner's Activated and Deactivate events; window is still
            // null at this point, so the setter destroys no handle.
            Owner = spread.FindForm();
            // Created after Owner is set; a later change of owner destroys its handle.
            window = new ModelessFormSubClassNativeWindow(Owner, this);
        }

        /// <summary>
        /// Handles the AfterSelectionChanging event.
        /// </summary>
        protected virtual void OnAfterSelectionChanging(CellRange cellRange)
        {
            // Repaints the border of the range reported by AfterSelectionChanging; derived forms
            // can override to add their own handling.
            ShowSpreadSelectionChangingCellRange(cellRange);
        }

        #endregion

        #region Events
        private void ralraNo_AfterSelectionChanging(object sender, SelectionChangingEventArgs e)
        {
            OnAfterSelectionChanging(e.Range);
        }

        private void Sheets_Changed(object sender, CollectionChangeEventArgs e)
        {
            // Dropping the cache makes the next ParseCellRanges call rebuild it from the current
            // sheets.
            cacheSheets = null;
        }

        private void OnSpreadSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SuppendSelecting)
            {
                return;
            }

            // When a selection change compacted the form automatically, the end of that selection
            // restores its full height.
            if (!alwaysInCompact && enableAutoCompact && needRestoreToCompact) RestoreFromCompactMode();

            // Snapshot of the modeless selection model, handed to OnSelectionChanged as a separate
            // array.
            List<CellRange> listSelectedRange = new List<CellRange>();
            ISheetSelectionModel selectionModel = this.ralraNo.ActiveView.ModelessFormSelections;
            foreach (CellRange cellRange in selectionModel)
            {
                listSelectedRange.Add(cellRange);
            }

            // Guards the editor's TextChanged handlers while an override may rewrite the editor
            // text.
            IgnoreUpdateSelection = true;
            OnSelectionChanged(e.Range, listSelectedRange.ToArray());
            IgnoreUpdateSelection = false;
        }

        private void OnSpreadSelectionChanging(object sender, SelectionChangingEventArgs e)
        {
            if (SuppendSelecting)
            {
                return;
            }

            List<CellRange> listSelectedRange = new List<CellRange>();
            ISheetSelectionModel selectionModel = this.ralraNo.ActiveView.ModelessFormSelections;
            foreach (CellRange cellRange in selectionModel)
            {
                listSelectedRange.Add(cellRange);
            }

            // Saved and restored, so a SelectionChanging raised while the flag is already set
            // leaves it set.
            bool oldIgnoreEvents = IgnoreUpdateSelection;
            IgnoreUpdateSelection = true;
            OnSelectionChanging(e.Range, listSelectedRange.ToArray());

            // The first selection change of an auto-compacting form shrinks it.
            if (!alwaysInCompact && enableAutoCompact && !needRestoreToCompact)
            {
                // The anchor is saved around compacting because switching the editor box runs
                // OnActivatingTextBoxEnter, which can clear and refill the selection model;
                // SetAnchor puts the anchor back afterwards.
                int tmp1 = selectionModel.AnchorRow;
                int tmp2 = selectionModel.AnchorColumn;
                TransformToCompactMode();
                selectionModel.SetAnchor(tmp1, tmp2);
            }

            IgnoreUpdateSelection = oldIgnoreEvents;
        }

        /// <summary>
        /// Handles the SelectionChanged event.
        /// </summary>
        protected virtual void OnSelectionChanged(CellRange cellRange, CellRange[] allSelectedCellRanges)
        {
            // Set the focus appropriately
            Focus();
        }

        /// <summary>
        /// Handles the SelectionChanging event.
        /// </summary>
        protected virtual void OnSelectionChanging(CellRange cellRange, CellRange[] allSelectedCellRanges)
        {
            SheetView oldActiveSheetView = this.ralraNo.ActiveSheet;

            ISheetSelectionModel selectionModel = this.ralraNo.ActiveView.ModelessFormSelections;
            // Repaints the border of the most recent modeless range before the list is updated; an
            // empty model skips this.
            if (selectionModel.Count > 0)
            {
                CellRange lastCellRange = selectionModel[selectionModel.Count - 1];
                ShowSpreadSelectionChangingCellRange(lastCellRange);
            }

            SheetView newActiveSheetView = this.ralraNo.ActiveSheet;
            // While the view is adding another range, the changing range is appended to the
            // snapshot; otherwise it replaces the last entry. For example, with snapshot [A1:B2,
            // C3:D4] and a change to C3:E5, the non-adding case yields [A1:B2, C3:E5].
            if (this.ralraNo.ActiveView.isProcessingSelection)
            {
                List<CellRange> listSelectedRange = new List<CellRange>();
                listSelectedRange.AddRange(allSelectedCellRanges);

                listSelectedRange.Add(cellRange);
                allSelectedCellRanges = listSelectedRange.ToArray();

                multiSelecting = true;
            }
            else if (allSelectedCellRanges.Length > 0)
            {
                // With an empty snapshot and no add in progress, the array stays empty and the
                // changing range is not passed on.
                allSelectedCellRanges[allSelectedCellRanges.Length - 1] = cellRange;
            }

            // Hands the ranges to the overridable hook; the base implementation does nothing.
            UpdateSelectionCellRange(newActiveSheetView, allSelectedCellRanges);
        }
        /// <summary>
        /// Updates the selection cell range.
        /// </summary>
        /// <param name="sheetView">The sheetView.</param>
        /// <param name="allSelectedCellRanges">All selected cell ranges.</param>
        protected virtual void UpdateSelectionCellRange(SheetView sheetView, CellRange[] allSelectedCellRanges)
        {
        }

        /// <summary>
        /// Repaints only the border of cellRange: its top row, its bottom row, and the left and
        /// right columns between them. For Row 2, Column 1, RowCount 4, ColumnCount 3 that is row 2
        /// and row 5 across columns 1-3, then rows 3-4 in column 1 and in column 3. A one-row range
        /// needs only the top row.
        /// </summary>
        private void ShowSpreadSelectionChangingCellRange(CellRange cellRange)
        {
            if (cellRange == null)
            {
                return;
            }

            SpreadView spreadView = this.ralraNo.ActiveView;
            spreadView.InvalidateCellRange(cellRange.Row, cellRange.Column, 1, cellRange.ColumnCount, true, true);

            if (cellRange.RowCount > 1)
            {
                spreadView.InvalidateCellRange(cellRange.Row + cellRange.RowCount - 1, cellRange.Column, 1, cellRange.ColumnCount, true, true);
            }
            if (cellRange.RowCount > 2)
            {
                spreadView.InvalidateCellRange(cellRange.Row + 1, cellRange.Column, cellRange.RowCount - 2, 1, true, true);

                if (cellRange.ColumnCount > 1)
                {
                    spreadView.InvalidateCellRange(cellRange.Row + 1, cellRange.Column + cellRange.ColumnCount - 1, cellRange.RowCount - 2, 1, true, true);
                }
            }

            // On hierarchical sheets, child sheets shown under rows of the range have their own
            // spread view, which is repainted as a whole.
            SheetView sheetView = spreadView.GetSheetView();
            int nChildRelationCount = sheetView.ChildRelationCount;
            if (nChildRelationCount > 0)
            {
                ArrayList sheets = sheetView.GetChildSheets();
                if (sheets != null && sheets.Count > 0)
                {
                    // For each row of the range only the first relation with a child view is
                    // handled; the loop breaks after it whether or not a spread view exists for
                    // it.
                    for (int r = cellRange.Row; r < cellRange.Row + cellRange.RowCount; r++)
                    {
                        for (int i = 0; i < nChildRelationCount; i++)
                        {
                            SheetView childView = sheetView.FindChildView(r, i);
                            if (childView != null)
                            {
                                SpreadView childSpreadView = spreadView.GetSpreadView(childView, 0, 0);
                                if (childSpreadView == null)
                                {
                                    break;
                                }
                                childSpreadView.Invalidate();
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Detaches from the spread and from the editor box. Removing a freshly created delegate
        /// works because delegates with the same target and method compare equal.
        /// </summary>
        private void RemoveEvent()
        {
            if (this.ralraNo != null)
            {
                this.ralraNo.SelectionChanging -= new SelectionChangingEventHandler(OnSpreadSelectionChanging);
                this.ralraNo.AfterSelectionChanging -= new SelectionChangingEventHandler(ralraNo_AfterSelectionChanging);
                this.ralraNo.SelectionChanged -= new SelectionChangedEventHandler(OnSpreadSelectionChanged);
                this.ralraNo.Sheets.Changed -= new CollectionChangeEventHandler(Sheets_Changed);
            }
            RemoveSelectCellRangeTextBoxEvent();
        }

        private void RemoveSelectCellRangeTextBoxEvent()
        {
            if (this.SelectCellRangeTextBox != null)
            {
                this.SelectCellRangeTextBox.KeyDown -= new KeyEventHandler(OnKeyDown);
                this.SelectCellRangeTextBox.TextChanged -= new EventHandler(OnUpdateSelectCellRangeTextBox);
                this.SelectCellRangeTextBox.Enter -= new EventHandler(OnActivatingTextBoxEnter);
                this.SelectCellRangeTextBox.Leave -= new EventHandler(OnActivatingTextBoxLeave);
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        /// <value>
        /// The owner.
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new Form Owner
        {
            get { return base.Owner; }
            // Moves the Activated and Deactivate subscriptions from the old owner to the new one,
            // then destroys the subclass window's handle; assigning the same owner again does
            // nothing.
            set
            {
                if (base.Owner != value)
                {
                    if (base.Owner != null)
                    {
                        base.Owner.Deactivate -= OnOwnerDeactivate;
                        base.Owner.Activated -= OnOwnerActivated;
                    }

                    base.Owner = value;

                    if (base.Owner != null)
                    {
                        base.Owner.Deactivate += OnOwnerDeactivate;
                        base.Owner.Activated += OnOwnerActivated;
                    }

                    if (window != null)
                        window.DestroyHandle();
                }
            }
        }

        /// <summary>
        /// Reshows a form that was hidden only because the owner lost activation; nothing happens
        /// while closing, while suppressActivation is set, or after disposal.
        /// </summary>
        void OnOwnerActivated(object sender, EventArgs e)
        {
            if (bIgnoreActivated || suppressActivation)
                return;

            if (hiddenOnDeactivate)
            {
                if (IsDisposed)
                    return;
                // SW_SHOWNA shows the window without activating it, so focus stays on the owner's
                // control.
                NativeMethods2.ShowWindow(this.Handle, SW_SHOWNA);  // 使 Focus 保留在原先 control 內
                hiddenOnDeactivate = false;
            }
        }

        /// <summary>
        /// Hides the form while its owner is inactive and records that, so OnOwnerActivated can
        /// bring it back.
        /// </summary>
        void OnOwnerDeactivate(object sender, EventArgs e)
        {
            if (bIgnoreActivated)
                return;
            if (Visible)
            {
                hiddenOnDeactivate = true;
                Hide();
            }
        }

        /// <summary>
        /// Called only when it is showed.
        /// </summary>
        public new void Show()
        {
            // Prepares the spread before showing: child controls in the sheet's container are
            // deactivated, every sheet's OperationMode is saved and forced to Normal, the modeless
            // selection is cleared, and the view is flagged as showing the form.
            SheetView sheetView = this.ralraNo.ActiveView.GetSheetView();
            if (sheetView != null && sheetView.ControlContainer != null)
            {
                sheetView.ControlContainer.DeactivateChildren();
            }

            // A new dictionary is built on each Show; Dictionary.Add throws if two sheets share a
            // name.
            dicSheetNameToIsModelessFormShowings = new Dictionary<string, OperationMode>();
            foreach (SheetView sheet in this.ralraNo.Sheets)
            {
                dicSheetNameToIsModelessFormShowings.Add(sheet.SheetName, sheet.OperationMode);
                sheet.OperationMode = OperationMode.Normal;
            }
            this.ralraNo.ActiveView.ModelessFormSelections.ClearSelection();
            this.ralraNo.ActiveView.IsModelessFormShowing = true;

            base.Show();
        }

        /// <summary>
        /// Gets or sets a value indicating whether always in compact mode.
        /// </summary>
        /// <value>
        /// <c>true</c> if always in compact; otherwise, <c>false</c>.
        /// </value>
        protected bool AlwaysInCompact
        {
            get { return alwaysInCompact; }
            set { alwaysInCompact = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether automatic compact.
        /// </summary>
        /// <value>
        /// <c>true</c> if automatic compact; otherwise, <c>false</c>.
        /// </value>
        protected bool AutoCompact
        {
            get { return enableAutoCompact; }
            set { enableAutoCompact = value; }
        }

        /// <summary>
        /// Auto compact is on by default, so selection changes shrink and restore the form unless
        /// alwaysInCompact is set.
        /// </summary>
        private bool enableAutoCompact = true;

        /// <summary>
        /// Gets a value indicating whether this instance is in compact mode.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is in compact mode; otherwise, <c>false</c>.
        /// </value>
        protected internal bool IsInCompactMode
        {
            get { return needRestoreToCompact; }
        }

        /// <summary>
        /// Transforms to compact mode.
        /// </summary>
        protected virtual void TransformToCompactMode()
        {
            // Compact height is the non-client height (Height minus client height) plus the
            // panel's left offset on both sides, its preferred height and MinSize. For example,
            // Height 200 with client height 170, X 3, preferred height 20 and MinSize 3 gives 30 +
            // 6 + 20 + 3 = 59.
            normalHeight = this.Height;
            this.Height = this.Height - this.ClientRectangle.Height + 2 * CompactPanel.Location.X + CompactPanel.PreferredSize.Height + MinSize;

            // The compact box takes focus only when auto compact is off or alwaysInCompact is set;
            // an auto compact during a selection drag leaves focus where it is.
            if (!AutoCompact || alwaysInCompact)
            {
                cellRangeTextBox.Focus();
            }

            int selecTionStart = -1;
            int selectionLength = -1;
            string strUndone = null;
            string strRedone = null;
            // With an editor box already set, its caret and selection are saved. TextBox undo is
            // single-level, so the first Undo reverts the last edit (strUndone then holds the text
            // before it) and the second Undo restores it.
            if (this.SelectCellRangeTextBox != null)
            {
                // Save Selection .
                selecTionStart = SelectCellRangeTextBox.SelectionStart;
                selectionLength = SelectCellRangeTextBox.SelectionLength;

                SelectCellRangeTextBox.Undo();
                strUndone = SelectCellRangeTextBox.Text;

                SelectCellRangeTextBox.Undo();
                strRedone = SelectCellRangeTextBox.Text;
            }

            // Switching editors moves the key, text and focus handlers to cellRangeTextBox and
            // runs OnActivatingTextBoxEnter for it.
            EditorTextBox = cellRangeTextBox;

            // selectionLength stays -1 only when there was no previous editor. Otherwise the saved
            // pre-edit text is pasted over everything and undone, so a later Undo in the new
            // editor brings that text back, and the saved caret and selection are then applied.
            if (selectionLength != -1)
            {
                SelectCellRangeTextBox.SelectAll();
                this.SelectCellRangeTextBox.Paste(strUndone);
                SelectCellRangeTextBox.Undo();
                SelectCellRangeTextBox.DeselectAll();
                SelectCellRangeTextBox.SelectionStart = selecTionStart;
                SelectCellRangeTextBox.SelectionLength = selectionLength;
            }

            needRestoreToCompact = true;

            // Outside a selection event, the ranges written in the editor are highlighted again.
            if (!IgnoreUpdateSelection)
            {
                ShowFormulaRanges(EditorTextBox.Text);
            }
        }

        /// <summary>
        /// Unparseable parts become null entries, and only ranges on the active sheet get
        /// highlighted.
        /// </summary>
        internal void ShowFormulaRanges(string text)
        {
            var listCellRange = ParseCellRanges(text, true);
            ShowSelectedCellRange(listCellRange);
        }

        /// <summary>
        /// Restores from compact mode.
        /// </summary>
        /// <returns></returns>
        protected virtual bool RestoreFromCompactMode()
        {
            // Restores the saved height and hides the compact panel. The base version always
            // returns true; OnClosing validates the editor only when it does.
            this.Height = normalHeight;
            CompactPanel.Visible = false;
            needRestoreToCompact = false;
            return true;
        }

        /// <summary>
        /// Invalidates the current highlight before clearing so it is repainted away; nothing
        /// happens without a spread or a model.
        /// </summary>
        internal void ClearModelessSelection()
        {
            if (this.ralraNo != null)
            {
                DefaultSheetSelectionModel model = this.ralraNo.ActiveView.DefaultSelectionModel;
                if (model != null)
                {
                    this.ralraNo.ActiveView.InvalidateSelections(model);
                    model.ClearSelection();
                }
            }
        }

        /// <summary>
        /// Shows the selected cell range.
        /// </summary>
        /// <param name="cellRange">The cell range.</param>
        protected void ShowSelectedCellRange(SeriesDataField cellRange)
        {
            // This clears DefaultSelectionModel, the same as ModelessFormSelections. The ranges below
            // are added to each segment's own spread.
            ClearModelessSelection();

            // A null field only clears the highlight.
            if (cellRange == null)
            {
                return;
            }

            // Each segment that is a sheet range on a displayed sheet and valid for that sheet is
            // added to the modeless selection of the spread owning that sheet; other segment types
            // are skipped.
            if (cellRange.Segments.Count > 0)
            {
                foreach (var iCellRange in cellRange.Segments)
                {
                    if (iCellRange is FarPoint.Win.Spread.Chart.SheetCellRange)
                    {
                        var segment = (FarPoint.Win.Spread.Chart.SheetCellRange)iCellRange;
                        if (segment != null && segment.SheetView != null)
                        {
                            if (segment.SheetView.RalraNo.IsSheetDisplayed(segment.SheetView))
                            {
                                if (segment.IsValidRange(segment.SheetView))
                                {
                                    segment.SheetView.RalraNo.ActiveView.ModelessFormSelections.AddSelection(segment.Row, segment.Column, segment.RowCount, segment.ColumnCount);
                                }

                            }
                        }

                    }

                }
            }
        }

        /// <summary>
        /// Called when the range text box gets activated.
        /// </summary>
        protected virtual void OnActivatingTextBoxEnter()
        {
            // Entering the editor activates the sheet its text points to, highlights the parsed
            // ranges unless several ranges are being selected, mirrors the text into the compact
            // box, and flags the view as selecting for the form.
            ActiveSheetView(EditorTextBox.Text, null);
            List<SheetCellRange> cellRanges = ParseCellRanges(EditorTextBox.Text, true);
            if (!multiSelecting)
            {
                ShowSelectedCellRange(cellRanges);
            }
            // When cellRangeTextBox is itself the editor, this assigns its own text back to it.
            cellRangeTextBox.Text = EditorTextBox.Text;
            if (this.ralraNo != null)
            {
                this.ralraNo.ActiveView.IsModelessSelecting = true;
            }
        }

        /// <summary>
        /// Called when the range text box loses activation.
        /// </summary>
        protected virtual void OnActivatingTextBoxLeave()
        {
            // Leaving the editor ends modeless selecting on the view.
            if (this.ralraNo != null)
            {
                this.ralraNo.ActiveView.IsModelessSelecting = false;
            }
        }

        /// <summary>
        /// Shows the selected cell ranges.
        /// </summary>
        /// <param name="cellRanges">The cell ranges.</param>
        protected void ShowSelectedCellRange(IEnumerable<SheetCellRange> cellRanges)
        {
            // Only ranges on the active view's sheet are shown; ranges on other sheets, null
            // entries and invalid ranges are skipped. SuppendSelecting is set during the adds so
            // the form's own selection handlers ignore any events they raise.
            if (cellRanges != null)
            {
                bool oldSuppendSelecting = SuppendSelecting;
                SuppendSelecting = true;
                SheetView sheetView = this.ralraNo.ActiveView.GetSheetView();
                if (sheetView == null)
                {
                    return;
                }

                ISheetSelectionModel selectionModel = this.ralraNo.ActiveView.ModelessFormSelections;
                ClearModelessSelection();
                foreach (SheetCellRange cellRange in cellRanges)
                {
                    if (!(cellRange == null) && cellRange.SheetView == sheetView && cellRange.IsValidRange(sheetView))
                    {
                        selectionModel.AddSelection(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                    }
                }
                // One invalidation after all the adds repaints the new highlight.
                this.ralraNo.ActiveView.InvalidateSelections(selectionModel);
                SuppendSelecting = oldSuppendSelecting;
            }
        }

        /// <summary>
        /// This member overrides Form.OnClosed.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            // Restores the saved operation modes for sheets that still exist under the same name;
            // a sheet renamed since Show keeps Normal.
            this.ralraNo.ActiveView.IsModelessFormShowing = false;
            foreach (KeyValuePair<string, OperationMode> pair in dicSheetNameToIsModelessFormShowings)
            {
                if (this.ralraNo.Sheets.HasSheetName(pair.Key))
                {
                    this.ralraNo.Sheets[pair.Key].OperationMode = pair.Value;
                }
            }
            base.OnClosed(e);
            // After the close, a chart shape that is the spread's windowless element is told its
            // data-range selection has ended.
            if (this.ralraNo.windowlessElement is ChartShape)
            {
                ((ChartShape)this.ralraNo.windowlessElement).EndDataRangeSelection();
            }
        }

        /// <summary>
        /// This member overrides Form.ProcessDialogKey.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter in compact mode requests a close, which OnClosing turns into leaving compact
            // mode; outside compact mode Enter goes to the default handling. Escape leaves compact
            // mode, or closes the form when it is not compact, and is always consumed.
            switch (keyData)
            {
                case Keys.Enter:
                    if (needRestoreToCompact)
                    {
                        base.Close();
                        return true;
                    }
                    break;
                case Keys.Escape:
                    if (needRestoreToCompact)
                    {
                        RestoreFromCompactMode();
                    }
                    else
                    {
                        base.Close();
                    }
                    return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// This member overrides Form.ProcessMnemonic.
        /// </summary>
        protected override bool ProcessMnemonic(char charCode)
        {
            // In compact mode every mnemonic is reported as handled, so none reaches the form's
            // controls.
            if (IsInCompactMode)
            {
                return true;
            }
            return base.ProcessMnemonic(charCode);
        }

        /// <summary>
        /// This member overrides Form.OnClosing.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // A close that nobody cancelled is turned back while compact: the form restores its
            // full size, raises Validating on a ValidatingTextBox editor with the same event args,
            // and cancels the close, so a compact form needs a second close request to close.
            base.OnClosing(e);
            if (!e.Cancel && IsInCompactMode)
            {
                if (RestoreFromCompactMode() && this.SelectCellRangeTextBox is ValidatingTextBox)
                {
                    ValidatingTextBox validatingTextBox = (ValidatingTextBox)this.SelectCellRangeTextBox;
                    validatingTextBox.RaiseValidating(e);
                }
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Shows the form.
        /// </summary>
        /// <param name="owner">The owner.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new void Show(IWin32Window owner)
        {
            // The owner argument is ignored; the owner is the spread's form, set in the
            // constructor.
            Show();
        }

        /// <summary>
        /// Leaves compact mode and clears alwaysInCompact, so later selection changes compact the
        /// form automatically again if AutoCompact is on.
        /// </summary>
        private void OnButtonClick(object sender, EventArgs e)
        {
            RestoreFromCompactMode();
            AlwaysInCompact = false;
        }

        private void OnCellRangeTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the compact box acts as a click on the restore button.
            if (e.KeyCode == Keys.Enter)
            {
                OnButtonClick(button1Base, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets the button that restores the form from compact mode.
        /// </summary>
        protected Button RestoreCompactButton
        {
            get { return button1Base; }
        }

        internal TextBox EditorTextBox
        {
            get { return SelectCellRangeTextBox; }
            // Swapping the editor detaches the handlers from the old box, attaches them to the new
            // one and runs the enter logic at once, as if the new box had received focus.
            // Assigning the same box again does nothing.
            set
            {
                if (SelectCellRangeTextBox != value)
                {
                    RemoveSelectCellRangeTextBoxEvent();

                    SelectCellRangeTextBox = value;

                    if (SelectCellRangeTextBox != null)
                    {
                        SelectCellRangeTextBox.KeyDown += new KeyEventHandler(OnKeyDown);
                        SelectCellRangeTextBox.TextChanged += new EventHandler(OnUpdateSelectCellRangeTextBox);
                        SelectCellRangeTextBox.Enter += new EventHandler(OnActivatingTextBoxEnter);
                        SelectCellRangeTextBox.Leave += new EventHandler(OnActivatingTextBoxLeave);
                        OnActivatingTextBoxEnter();
                    }
                }
            }
        }

        private void OnActivatingTextBoxLeave(object sender, EventArgs e)
        {
            OnActivatingTextBoxLeave();
        }

        private void OnActivatingTextBoxEnter(object sender, EventArgs e)
        {
            OnActivatingTextBoxEnter();
        }

        /// <summary>
        /// A user edit of the editor box clears the active view's modeless selection; edits made by
        /// the form under IgnoreUpdateSelection, or with no active sheet, leave it.
        /// </summary>
        private void OnUpdateSelectCellRangeTextBox(object sender, EventArgs e)
        {
            if (IgnoreUpdateSelection)
            {
                return;
            }

            SheetView sheetView = this.ralraNo.ActiveSheet;
            if (sheetView == null)
            {
                return;
            }

            // clear selection
            this.ralraNo.ActiveView.ModelessFormSelections.ClearSelection();
        }

        /// <summary>
        /// Turns a whole-row or whole-column reference, stored as -1 in Column or Row, into
        /// explicit bounds. For example, Row 3, Column -1 on a sheet with 26 columns becomes Column
        /// 0, ColumnCount 26.
        /// </summary>
        private void ChangeA1K1(SheetCellRange cellRange)
        {
            if (cellRange.Column == -1)
            {
                cellRange.Column = 0;
                cellRange.ColumnCount = cellRange.SheetView.ColumnCount;
            }
            if (cellRange.Row == -1)
            {
                cellRange.Row = 0;
                cellRange.RowCount = cellRange.SheetView.RowCount;
            }
        }

        /// <summary>
        /// Keyboard navigation in the editor: the reference segment under the caret is parsed,
        /// moved or resized, written back in place, and the view scrolls to the moved edge.
        /// Alt+arrow keys and sheets that are not worksheets are left alone.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Alt)
            {
                if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
                {
                    return;
                }
            }

            if (this.ralraNo.ActiveSheet == null || !this.ralraNo.ActiveSheet.IsWorksheet)
            {
                return;
            }

            SheetCellRange SeriesDataField = null;

            bool bCtrlKey = e.Control;
            bool bShiftKey = e.Shift;

            // newRow and newColumn stay -1 unless a Shift resize moves the far edge; then the
            // scroll target is that edge instead of the range's top-left cell.
            int newRow = -1;
            int newColumn = -1;

            switch (e.KeyCode)
            {
                // Pressing Shift records the top-left cell of the current segment as the anchor
                // for later Shift+arrow resizing.
                case Keys.ShiftKey:
                    SeriesDataField = GetCellRange();
                    // for "AnchorCell".
                    anchorColumn = SeriesDataField.Column;
                    anchorRow = SeriesDataField.Row;
                    break;

                case Keys.Right:
                    SeriesDataField = GetCellRange();
                    // Shift+Right: a range whose left edge lies left of the anchor shrinks from
                    // the left; otherwise it grows to the right and the new right edge becomes the
                    // scroll target. For example, anchor column 2 and a range at column 2 with
                    // ColumnCount 2 becomes ColumnCount 3, with newColumn 2 + 3 - 1 = 4.
                    if (bShiftKey)
                    {
                        ChangeA1K1(SeriesDataField);
                        if (SeriesDataField.Column < anchorColumn) // move anchor cell,取消上個範圍
                        {
                            SeriesDataField.Column++;
                            SeriesDataField.ColumnCount--;
                        }
                        else
                        {
                            SeriesDataField.ColumnCount++;
                            newColumn = SeriesDataField.Column + SeriesDataField.ColumnCount - 1;
                        }
                        // Clips the result to the sheet, so growing past the last column has no
                        // effect.
                        var tmpRange = SeriesDataField.IntersectWith(new CellRange(0, 0, ralraNo.ActiveSheet.RowCount, ralraNo.ActiveSheet.ColumnCount));
                        SeriesDataField.CopyRangeFrom(tmpRange);
                    }
                    else if (bCtrlKey)
                    {
                        // Ctrl+Right jumps to the edge of the data block in the segment's row and
                        // collapses to one cell; a whole-column reference is placed in row 0.
                        SeriesDataField.Column = GetLastRightColumn(ralraNo.ActiveSheet, SeriesDataField.Row, SeriesDataField.Column);
                        if (SeriesDataField.Row == -1)
                        {
                            SeriesDataField.Row = 0;
                        }
                        SeriesDataField.ColumnCount = 1;
                        SeriesDataField.RowCount = 1;
                    }
                    else
                    {
                        // Plain Right moves to the single cell on the right, stopping at the last
                        // column.
                        SeriesDataField = new SheetCellRange(
                            ralraNo.ActiveSheet,
                            SeriesDataField.Row,
                            Math.Min(SeriesDataField.Column + 1, ralraNo.ActiveSheet.ColumnCount - 1),
                            1,
                            1);
                    }
                    // The reference is written back before scrolling; newRow and newColumn fall
                    // back to the range's top-left cell.
                    SelectTextBoxText(SeriesDataField);
                    if (newColumn == -1) { newColumn = SeriesDataField.Column; }
                    if (newRow == -1) { newRow = SeriesDataField.Row; }

                    ralraNo.ActiveView.ShowCell(0, 0, newRow, newColumn, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                    break;

                case Keys.Left:
                    SeriesDataField = GetCellRange();
                    // Shift+Left: left of the anchor the range grows leftward, and a one-column
                    // range also grows leftward (Column 5, count 1 becomes Column 4, count 2);
                    // otherwise the right edge pulls in and becomes the scroll target.
                    if (bShiftKey)
                    {
                        ChangeA1K1(SeriesDataField);
                        if (SeriesDataField.Column < anchorColumn) // move anchor cell,取消上個範圍
                        {
                            SeriesDataField.Column--;
                            SeriesDataField.ColumnCount++;
                        }
                        else if (SeriesDataField.ColumnCount == 1)  // in the left end.
                        {
                            SeriesDataField.Column--;
                            SeriesDataField.ColumnCount++;
                        }
                        else
                        {
                            SeriesDataField.ColumnCount--;
                            newColumn = SeriesDataField.Column + SeriesDataField.ColumnCount - 1;
                        }
                        var tmpRange = SeriesDataField.IntersectWith(new CellRange(0, 0, ralraNo.ActiveSheet.RowCount, ralraNo.ActiveSheet.ColumnCount));
                        SeriesDataField.CopyRangeFrom(tmpRange);
                    }
                    else if (bCtrlKey)
                    {
                        // Ctrl+Left finds the data edge to the left; GetLastLeftColumn scans the
                        // last row for a row of -1, but the resulting range is placed in row 0.
                        SeriesDataField.Column = GetLastLeftColumn(this.ralraNo.ActiveSheet, SeriesDataField.Row, SeriesDataField.Column);
                        if (SeriesDataField.Row == -1)
                        {
                            SeriesDataField.Row = 0;
                        }
                        SeriesDataField.ColumnCount = 1;
                        SeriesDataField.RowCount = 1;
                    }
                    else
                    {
                        // Plain Left stops at column 0.
                        SeriesDataField = new SheetCellRange(
                            this.ralraNo.ActiveSheet,
                            SeriesDataField.Row,
                            Math.Max(SeriesDataField.Column - 1, 0),
                            1,
                            1);
                    }
                    SelectTextBoxText(SeriesDataField);

                    if (newColumn == -1) { newColumn = SeriesDataField.Column; }
                    if (newRow == -1) { newRow = SeriesDataField.Row; }

                    this.ralraNo.ActiveView.ShowCell(0, 0, newRow, newColumn, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                    break;

                case Keys.Up:
                    SeriesDataField = GetCellRange();
                    // Up and Down first widen a whole-row reference to span all columns.
                    if (SeriesDataField.Column == -1)
                    {
                        SeriesDataField.Column = 0;
                        SeriesDataField.ColumnCount = SeriesDataField.SheetView.ColumnCount;
                    }
                    // Shift+Up mirrors Shift+Left on rows: above the anchor, or one row tall, the
                    // range grows upward; otherwise its bottom edge moves up and becomes the
                    // scroll target.
                    if (bShiftKey)
                    {
                        ChangeA1K1(SeriesDataField);
                        if (SeriesDataField.Row < anchorRow)  // move anchor cell,
                        {
                            // move SheetCellRange for Anchor Cell .
                            SeriesDataField.Row--;
                            SeriesDataField.RowCount++;
                        }
                        else if (SeriesDataField.RowCount == 1) // only one cell ,then move SheetCellRange for Anchor Cell
                        {
                            SeriesDataField.Row--;
                            SeriesDataField.RowCount++;
                        }
                        else
                        {
                            SeriesDataField.RowCount--;
                            newRow = SeriesDataField.Row + SeriesDataField.RowCount - 1;
                        }
                        var tmpRange = SeriesDataField.IntersectWith(new CellRange(0, 0, ralraNo.ActiveSheet.RowCount, ralraNo.ActiveSheet.ColumnCount));
                        SeriesDataField.CopyRangeFrom(tmpRange);
                    }
                    else if (bCtrlKey)
                    {
                        // Ctrl+Up finds the data edge above, in the segment's column.
                        SeriesDataField.Row = GetLastUpRow(this.ralraNo.ActiveSheet, SeriesDataField.Row, SeriesDataField.Column);
                        if (SeriesDataField.Column == -1)
                        {
                            SeriesDataField.Column = 0;
                        }
                        SeriesDataField.ColumnCount = 1;
                        SeriesDataField.RowCount = 1;
                    }
                    else
                    {
                        // Plain Up stops at row 0 and keeps the column, widened above if needed.
                        SeriesDataField = new SheetCellRange(
                            this.ralraNo.ActiveSheet,
                            Math.Max(SeriesDataField.Row - 1, 0),
                            SeriesDataField.Column,
                            1,
                            1);
                    }

                    SelectTextBoxText(SeriesDataField);

                    if (newColumn == -1) { newColumn = SeriesDataField.Column; }
                    if (newRow == -1) { newRow = SeriesDataField.Row; }

                    this.ralraNo.ActiveView.ShowCell(0, 0, newRow, newColumn, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                    break;

                case Keys.Down:
                    SeriesDataField = GetCellRange();

                    if (SeriesDataField.Column == -1)
                    {
                        SeriesDataField.Column = 0;
                        SeriesDataField.ColumnCount = SeriesDataField.SheetView.ColumnCount;
                    }
                    // Shift+Down: above the anchor the top edge moves down and the range shrinks;
                    // otherwise the range grows downward and the bottom edge becomes the scroll
                    // target.
                    if (bShiftKey)
                    {
                        ChangeA1K1(SeriesDataField);
                        if (SeriesDataField.Row < anchorRow) // move anchor cell,
                        {
                            // move SheetCellRange for Anchor Cell .
                            SeriesDataField.Row++;
                            SeriesDataField.RowCount--;
                        }
                        else
                        {
                            SeriesDataField.RowCount++;
                            newRow = SeriesDataField.Row + SeriesDataField.RowCount - 1;
                        }
                        var tmpRange = SeriesDataField.IntersectWith(new CellRange(0, 0, ralraNo.ActiveSheet.RowCount, ralraNo.ActiveSheet.ColumnCount));
                        SeriesDataField.CopyRangeFrom(tmpRange);
                    }
                    else if (bCtrlKey)
                    {
                        // Ctrl+Down finds the data edge below.
                        SeriesDataField.Row = GetLastDownRow(this.ralraNo.ActiveSheet, SeriesDataField.Row, SeriesDataField.Column);

                        if (SeriesDataField.Column == -1)
                        {
                            SeriesDataField.Column = 0;
                        }

                        SeriesDataField.ColumnCount = 1;
                        SeriesDataField.RowCount = 1;
                    }
                    else
                    {
                        // Plain Down stops at the last row.
                        SeriesDataField = new SheetCellRange(
                            this.ralraNo.ActiveSheet,
                            Math.Min(SeriesDataField.Row + 1, ralraNo.ActiveSheet.RowCount - 1),
                            SeriesDataField.Column,
                            1,
                            1);
                    }
                    SelectTextBoxText(SeriesDataField);

                    if (newColumn == -1) { newColumn = SeriesDataField.Column; }
                    if (newRow == -1) { newRow = SeriesDataField.Row; }

                    this.ralraNo.ActiveView.ShowCell(0, 0, newRow, newColumn, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                    break;
            }
        }

        /// <summary>
        /// Gets whether the cell value is empty.
        /// </summary>
        /// <param name="sheetView"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        private bool GetCellEmpty(SheetView sheetView, int row, int column)
        {
            // A cell counts as empty when its value is null or an empty string; zero, whitespace
            // and any other value count as filled.
            var value = sheetView.GetValue(row, column);
            return value == null || (value is string && ((string)value).Length == 0);
        }

        /// <summary>
        /// Ctrl+Down target. From a filled cell followed by filled ones, the scan stops at the last
        /// filled cell before an empty one; from an empty cell, or a filled one followed by an
        /// empty one, it stops at the next filled cell. With rows 0-2 filled, a start at row 0
        /// returns 2; with rows 3-5 empty and row 6 filled, a start at 3 returns 6. The loop never
        /// inspects the last row, which caps the result; -1 coordinates start at 0.
        /// </summary>
        private int GetLastDownRow(SheetView sheetView, int row, int column)
        {
            if (row == -1)
            {
                row = 0;
            }

            if (column == -1)
            {
                column = 0;
            }

            bool isEmpty = GetCellEmpty(sheetView, row, column);
            int rTmp = sheetView.RowCount - 1;
            row++;
            for (; row < rTmp; row++)
            {
                bool isNextEmpty;
                var isCurrEmpty = GetCellEmpty(sheetView, row, column);
                if (!isCurrEmpty && isEmpty)
                    break;
                isNextEmpty = GetCellEmpty(sheetView, row + 1, column);
                if (!isCurrEmpty && isNextEmpty)
                    break;
                isEmpty = isCurrEmpty;
            }

            if (row >= rTmp)
            {
                row = rTmp;
            }

            return row;
        }

        /// <summary>
        /// Ctrl+Up counterpart of GetLastDownRow, scanning toward row 0, which the loop never
        /// inspects and which is the floor of the result. Here -1 stands for the last row or last
        /// column rather than 0.
        /// </summary>
        private int GetLastUpRow(SheetView sheetView, int row, int column)
        {
            if (row == -1)
            {
                row = sheetView.RowCount - 1;
            }

            if (column == -1)
            {
                column = sheetView.ColumnCount - 1;
            }

            var isEmpty = GetCellEmpty(sheetView, row, column);
            for (row--; row > 0; row--)
            {
                bool isPreviousEmpty;
                var isCurrentEmpty = GetCellEmpty(sheetView, row, column);
                if (!isCurrentEmpty && isEmpty)
                    break;
                isPreviousEmpty = GetCellEmpty(sheetView, row - 1, column);
                if (!isCurrentEmpty && isPreviousEmpty)
                    break;
                isEmpty = isCurrentEmpty;
            }

            if (row <= 0)
            {
                row = 0;
            }

            return row;
        }

        /// <summary>
        /// Ctrl+Right counterpart of GetLastDownRow along the row, capped at the last column; -1
        /// coordinates start at 0.
        /// </summary>
        private int GetLastRightColumn(SheetView sheetView, int row, int column)
        {
            if (row == -1)
            {
                row = 0;
            }
            if (column == -1)
            {
                column = 0;
            }

            bool isEmpty = GetCellEmpty(sheetView, row, column);
            int rTmp = sheetView.ColumnCount - 1;
            column++;
            for (; column < rTmp; column++)
            {
                bool isNextEmpty;
                var isCurrEmpty = GetCellEmpty(sheetView, row, column);
                if (!isCurrEmpty && isEmpty)
                    break;
                isNextEmpty = GetCellEmpty(sheetView, row, column + 1);
                if (!isCurrEmpty && isNextEmpty)
                    break;
                isEmpty = isCurrEmpty;
            }

            if (column >= rTmp)
            {
                column = rTmp;
            }

            return column;
        }

        /// <summary>
        /// Ctrl+Left counterpart of GetLastUpRow along the row, floored at column 0; -1 coordinates
        /// map to the last row and the last column.
        /// </summary>
        private int GetLastLeftColumn(SheetView sheetView, int row, int column)
        {
            if (row == -1)
            {
                row = sheetView.RowCount - 1;
            }
            if (column == -1)
            {
                column = sheetView.ColumnCount - 1;
            }

            bool isEmpty = GetCellEmpty(sheetView, row, column);
            for (column--; column > 0; column--)
            {
                bool isPreviousEmpty;
                var isCurrentEmpty = GetCellEmpty(sheetView, row, column);
                if (!isCurrentEmpty && isEmpty)
                    break;
                isPreviousEmpty = GetCellEmpty(sheetView, row, column - 1);
                if (!isCurrentEmpty && isPreviousEmpty)
                    break;
                isEmpty = isCurrentEmpty;
            }

            if (column <= 0)
            {
                column = 0;
            }

            return column;
        }

        /// <summary>
        /// Gets the cell range.
        /// </summary>
        /// <returns></returns>
        private SheetCellRange GetCellRange()
        {
            // Parses the comma-separated segment under the caret. A segment that does not parse to
            // exactly one range, or that points to a sheet other than the active one, is replaced
            // by the active cell as a 1x1 range, so callers always get a range.
            string text;
            int nEndCursor, nBeginCursor;
            GetText(out text, out nEndCursor, out nBeginCursor);

            string cellreferenceString = text.Substring(nBeginCursor, nEndCursor - nBeginCursor);
            SheetCellRange SeriesDataField = ParseCellRange(cellreferenceString);

            SheetView sheetView = this.ralraNo.ActiveSheet;

            if (SeriesDataField == null || SeriesDataField.SheetView != sheetView)
            {
                SeriesDataField = new SheetCellRange(sheetView, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1);
            }

            return SeriesDataField;
        }

        /// <summary>
        /// Finds the segment bounds around the caret: nEndCursor is the next comma at or after the
        /// caret, or the text end; nBeginCursor is one past the last comma before the caret, or 1
        /// when there is none and the text starts with '='. For "=A1,B2:C3" with the caret at 6 the
        /// segment runs from 4 to 9, giving B2:C3; with the caret at 2 it runs from 1 to 3, giving
        /// A1.
        /// </summary>
        private void GetText(out string text, out int nEndCursor, out int nBeginCursor)
        {
            int selectionStart = this.SelectCellRangeTextBox.SelectionStart;
            text = this.SelectCellRangeTextBox.Text;
            nEndCursor = text.IndexOfAny(separator, selectionStart);
            nBeginCursor = text.Substring(0, selectionStart).LastIndexOfAny(separator);
            if (nEndCursor == -1)
            {
                nEndCursor = text.Length;
            }
            if (nBeginCursor == -1)
            {
                nBeginCursor = text.StartsWith("=") ? 1 : 0;
            }
            else
            {
                nBeginCursor += 1;
            }
        }

        /// <summary>
        /// Writes the range into the text box at the cursor position.
        /// </summary>
        /// <param name="range"></param>
        private void SelectTextBoxText(FarPoint.Win.Spread.Chart.SheetCellRange range)
        {
            // Replaces the segment under the caret with the range's reference, and an empty box
            // becomes "=" plus the reference. The whole text is then highlighted again under
            // IgnoreUpdateSelection so the TextChanged handlers do not clear the highlight.
            string text;
            int nEndCursor, nBeginCursor;
            GetText(out text, out nEndCursor, out nBeginCursor);

            string cellReference = GetFormula(range.SheetView, range).Substring(1); // no "="

            if (string.IsNullOrEmpty(text))
            {
                text = "=";
                nBeginCursor = 1;
            }
            else
            {
                text = text.Remove(nBeginCursor, nEndCursor - nBeginCursor);
            }
            text = text.Insert(nBeginCursor, cellReference);

            IgnoreUpdateSelection = true;
            this.SelectCellRangeTextBox.Text = text;
            // "{FieldName}" is passed as the field's name; AutoCorrectFormula strips the '=' and
            // the outer parentheses before the text is parsed.
            ShowSelectedCellRange(new SeriesDataField(this.ralraNo, "{FieldName}", AutoCorrectFormula(text)));

            SelectCellRangeTextBox.SelectionLength = 0;
            // The caret lands one character before the end of the inserted reference, inside its
            // segment, so the next arrow key edits the same reference. For "=A1,B2" with C2
            // written over B2, nBeginCursor 4 and length 2 put the caret at 5.
            SelectCellRangeTextBox.SelectionStart = (nBeginCursor + cellReference.Length) - 1;
            IgnoreUpdateSelection = false;
        }

        /// <summary>
        /// Autocorrect formula string.
        /// </summary>
        /// <param name="formula"></param>
        /// <returns></returns>
        protected string AutoCorrectFormula(string formula)
        {
            // Parentheses are stripped only after a leading '=': "=(A1,B2)" becomes "A1,B2", while
            // "(A1)" is returned unchanged. The result is trimmed either way.
            if (formula.StartsWith("="))
            {
                formula = formula.Substring(1);
                if (formula.StartsWith("(") && formula.EndsWith(")"))
                {
                    formula = formula.Substring(1, formula.Length - 2);
                }
            }

            return formula.Trim();
        }

        // just for tab order
        private void OnActivateButton(object sender, EventArgs e)
        {
            // Acts only while CompactPanel is parked above -16000: focus entering a control of the
            // compact panel is moved to the first other Panel-derived control directly on the
            // form.
            if (CompactPanel.Top > -16000)
                return;
            Control c = ((Control)sender).Parent;
            if (c == CompactPanel)
            {
                foreach (Control cc in this.Controls)
                {
                    if (cc is Panel && cc != CompactPanel)
                    {
                        cc.Focus();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the formula.
        /// </summary>
        /// <param name="sheetView"></param>
        /// <param name="cellRange"></param>
        /// <returns></returns>
        protected string GetFormula(SheetView sheetView, CellRange cellRange)
        {
            // Builds a reference relative to the origin for one range in the sheet's reference
            // style, removes every "$?" sequence from the parser's output, and prefixes '='.
            ExternalRangeExpression range =
                new ExternalRangeExpression(sheetView.DataModel,
                cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);

            Model.Parser parser = Model.Parser.LocalSupport;
            return "=" + parser.Unparse(
                range,
                0,
                0,
                sheetView.ReferenceStyle == ReferenceStyle.R1C1).Replace("$?", string.Empty); // Fix for SPR-1522
        }

        /// <summary>
        /// Gets the formula.
        /// </summary>
        /// <param name="cellRanges">The cell ranges.</param>
        /// <param name="useOpeningQuote">if set to <c>true</c> [use opening quote].</param>
        /// <returns></returns>
        protected string GetFormula(SheetCellRange[] cellRanges, bool useOpeningQuote)
        {
            // Joins the ranges' references with commas after '=', wrapping them in parentheses
            // when useOpeningQuote is set and there are two or more; a single range is never
            // wrapped. A range with both Row and Column -1 is rewritten in place to start at row 0
            // and span all rows, so the caller's object changes.
            ExternalRangeExpression range = null;
            SheetCellRange cellRange = null;

            StringBuilder formulaBuilder = new StringBuilder();
            formulaBuilder.Append('=');
            if (useOpeningQuote && cellRanges.Length > 1)
            {
                formulaBuilder.Append('(');
            }

            Model.Parser parser = Model.Parser.LocalSupport;

            for (int i = 0; i < cellRanges.Length; i++)
            {
                cellRange = cellRanges[i];
                if (cellRange.Row == -1 && cellRange.Column == -1)
                {
                    cellRange.Row = 0;
                    cellRange.RowCount = cellRange.SheetView.RowCount;
                }

                range = new ExternalRangeExpression(cellRange.SheetView.DataModel,
                    cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);

                string sourceString = parser.Unparse(range, 0, 0, cellRanges[i].SheetView.ReferenceStyle == ReferenceStyle.R1C1);

                if (sourceString.Contains("$?")) // Fix SPR-1472 and SPR-1480
                {
                    sourceString = sourceString.Replace("$?", string.Empty);
                }

                formulaBuilder.Append(sourceString);
                if (i < cellRanges.Length - 1)
                {
                    formulaBuilder.Append(',');
                }
            }

            if (useOpeningQuote && cellRanges.Length > 1)
            {
                formulaBuilder.Append(')');
            }

            return formulaBuilder.ToString();
        }

        /// <summary>
        /// Converts cell range array to SheetCellRange array.
        /// </summary>
        /// <param name="sheetView">The sheetView containing the selection.</param>
        /// <param name="allSelectedCellRanges">Cell range array.</param>
        /// <returns>The converted SheetCellRange array.</returns>
        protected SheetCellRange[] GetSheetCellRangeArray(SheetView sheetView, CellRange[] allSelectedCellRanges)
        {
            // Wraps each plain range in a SheetCellRange tied to sheetView, keeping the order; an
            // empty array gives an empty result.
            int count = allSelectedCellRanges.Length;
            SheetCellRange[] cellRanges = new SheetCellRange[count];
            for (int i = 0; i < count; i++)
            {
                cellRanges[i] = new SheetCellRange(sheetView,
                               allSelectedCellRanges[i].Row,
                               allSelectedCellRanges[i].Column,
                               allSelectedCellRanges[i].RowCount,
                               allSelectedCellRanges[i].ColumnCount);
            }
            return cellRanges;
        }

        /// <summary>
        /// Parses the cell ranges.
        /// </summary>
        /// <param name="formula">The formula.</param>
        /// <param name="errorAsNull">if set to <c>true</c> [error as null].</param>
        /// <returns></returns>
        protected List<SheetCellRange> ParseCellRanges(string formula, bool errorAsNull)
        {
            // Strips one leading '=' and one pair of outer parentheses, trimming after each, so "
            // =( A1,B2 ) " is parsed as "A1,B2".
            formula = formula.Trim();
            if (formula.StartsWith("="))
            {
                formula = formula.Substring(1).Trim();
            }

            if (formula.StartsWith("(") && formula.EndsWith(")"))
            {
                formula = formula.Substring(1, formula.Length - 2).Trim();
            }

            // The name-supporting sheet models are collected once and reused until Sheets_Changed
            // drops them; a grouped model contributes its target model instead.
            if (cacheSheets == null)
            {
                cacheSheets = new ArrayList();
                foreach (SheetView sheet in this.ralraNo.Sheets)
                {
                    if (sheet.DataModel is INameSupport)
                        cacheSheets.Add(sheet.DataModel);
                    else if (sheet.DataModel is IGroupSupport && ((IGroupSupport)sheet.DataModel).TargetModel is INameSupport)
                        cacheSheets.Add(((IGroupSupport)sheet.DataModel).TargetModel);
                }
            }

            // Unqualified references resolve against the active sheet, or the first sheet when
            // none is active; with no sheets at all nothing parses.
            SheetView defaultSheetView = ralraNo.ActiveSheet;
            if (defaultSheetView == null && ralraNo.Sheets.Count > 0)
            {
                defaultSheetView = ralraNo.Sheets[0];
            }

            if (defaultSheetView == null)
            {
                return null;
            }

            var model = defaultSheetView.DataModel as DefaultSheetDataModel;

            bool alwaysError = false;
            List<SheetCellRange> result = null;
            // An alwaysError result from the chart formula parser discards the whole parse.
            List<Expression> expressions = SpreadChartExtension.Instance.ParseChartFormula(formula, defaultSheetView.ReferenceStyle == ReferenceStyle.R1C1, model, cacheSheets, out alwaysError);
            if (alwaysError == false && expressions != null && expressions.Count > 0)
            {
                result = new List<SheetCellRange>();

                Expression exp = null;
                for (int i = 0, j = expressions.Count; i < j; i++)
                {
                    exp = expressions[i];
                    // Range and single-cell references become SheetCellRange objects on the sheet
                    // named by their source; a source that does not support names gives a null
                    // sheet.
                    if (exp is ExternalRangeExpression)
                    {
                        var extRng = (ExternalRangeExpression)exp;
                        var sheet = extRng.Source is INameSupport ? this.ralraNo.Sheets[((INameSupport)extRng.Source).Name] : null;
                        result.Add(new SheetCellRange(sheet, extRng.Row, extRng.Column, extRng.RowCount, extRng.ColumnCount));
                    }
                    else if (exp is ExternalCellExpression)
                    {
                        var extCell = (ExternalCellExpression)exp;
                        var sheet = extCell.Source is INameSupport ? this.ralraNo.Sheets[((INameSupport)extCell.Source).Name] : null;
                        result.Add(new SheetCellRange(sheet, extCell.Row, extCell.Column, 1, 1));
                    }
                    else
                    {
                        // Any other expression becomes a null entry when errorAsNull is set;
                        // otherwise the whole parse fails.
                        if (errorAsNull)
                            result.Add(null);
                        else
                        {
                            result.Clear();
                            break;
                        }
                    }
                }
            }

            // An empty list is reported as null, so callers test only for null.
            if (result != null && result.Count != 0)
                return result;
            else
                return null;
        }

        /// <summary>
        /// Actives the sheet view.
        /// </summary>
        /// <param name="formula">The formula.</param>
        /// <param name="defaultSheetView">The default sheet view.</param>
        protected virtual void ActiveSheetView(string formula, SheetView defaultSheetView)
        {
            // Activates the sheet the formula points to and scrolls to the range. The target is
            // the last range on a shown sheet; a null entry, or shown ranges on two different
            // sheets, cancel it. Without a target, the default sheet (the active one when null is
            // passed) is activated and scrolled to its active cell, provided the spread still
            // contains it.
            if (string.IsNullOrEmpty(formula))
            {
                return;
            }

            if (defaultSheetView == null && this.ralraNo != null)
            {
                defaultSheetView = this.ralraNo.ActiveSheet;
            }

            SpreadView spreadView = this.ralraNo.ActiveView;
            List<SheetCellRange> cellRanges = ParseCellRanges(formula, true);
            SheetCellRange validCellRange = null;

            if (cellRanges != null)
            {
                foreach (SheetCellRange cellRange in cellRanges)
                {
                    if (cellRange == null)
                    {
                        validCellRange = null;
                        break;
                    }

                    // Ranges on hidden sheets neither become the target nor conflict with it.
                    if (validCellRange != null && validCellRange.SheetView != cellRange.SheetView)
                    {
                        if (spreadView.IsSheetShown(cellRange.SheetView))  // fix SPR-1516
                        {
                            validCellRange = null;
                            break;
                        }
                    }
                    if (spreadView.IsSheetShown(cellRange.SheetView)) // fix SPR-1516
                        validCellRange = cellRange;
                }
            }

            if (validCellRange != null)
            {
                if (this.ralraNo.ActiveSheet != validCellRange.SheetView)
                {
                    this.ralraNo.ActiveSheet = validCellRange.SheetView;
                }

                this.ralraNo.ActiveView.ShowCell(0, 0,
                    validCellRange.Row, validCellRange.Column, VerticalPosition.Nearest, HorizontalPosition.Nearest);
            }
            else if (defaultSheetView != null && this.ralraNo.Sheets.Contains(defaultSheetView))
            {
                this.ralraNo.ActiveSheet = defaultSheetView;
                this.ralraNo.ActiveView.ShowCell(0, 0,
                    defaultSheetView.ActiveRowIndex, defaultSheetView.ActiveColumnIndex, VerticalPosition.Nearest, HorizontalPosition.Nearest);
            }
        }

        /// <summary>
        /// Parses a single cell range.
        /// </summary>
        /// <param name="formula">The formula.</param>
        /// <returns></returns>
        protected SheetCellRange ParseCellRange(string formula)
        {
            // Accepts exactly one reference: text containing a comma, a parse failure, or more
            // than one range all give null. With errorAsNull false, any unparseable part fails the
            // whole parse.
            if (formula.IndexOfAny(separator) >= 0)
            {
                return null;
            }

            var result = ParseCellRanges(formula, false);
            if (result == null)
                return null;

            if (result.Count > 1) // only one "exact" range
                return null;

            return result[0];
        }

        #endregion

        #region Override

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"><c>true</c> if managed resources should be disposed; otherwise, <c>false</c>.</param>
        protected override void Dispose(bool disposing)
        {
            // Events are detached on both the disposing and the finalizer paths, before the
            // components are released.
            RemoveEvent();
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void Initialize()
        {
            // Builds the layout: the form holds a one-column grid whose first row is CompactPanel,
            // which in turn holds the grid with the text box and button1Base.
            var resources = new ComponentResourceManager(typeof(ModelessForm));

            this.CompactPanel = new System.Windows.Forms.Panel();
            this.tblMainLayoutBase = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();

            this.SelectButtonBase = new System.Windows.Forms.Button();
            this.cellRangeTextBox = new ValidatingTextBox();
            this.button1Base = new System.Windows.Forms.Button();

            // Layout is suspended on every container while properties are set, and resumed from
            // the inside out at the end.
            this.tableLayoutPanel1.SuspendLayout();
            this.CompactPanel.SuspendLayout();
            this.tblMainLayoutBase.SuspendLayout();

            this.SuspendLayout();

            // SelectButtonBase.
            //
            this.SelectButtonBase.Name = "SelectButtonBase";
            this.SelectButtonBase.Size = new System.Drawing.Size(17, 17);
            this.SelectButtonBase.TabStop = false;
            this.SelectButtonBase.Visible = false; // for designer , it doesn't call OnPaint()
            // SelectCellRangeTextBox
            //
            this.cellRangeTextBox.Dock = DockStyle.Fill;
            this.cellRangeTextBox.BackColor = SystemColors.Window;
            this.cellRangeTextBox.BorderStyle = BorderStyle.None;
            this.cellRangeTextBox.Margin = new System.Windows.Forms.Padding(0);
            this.cellRangeTextBox.Name = "SelectCellRangeTextBoxBase";
            this.cellRangeTextBox.Size = new System.Drawing.Size(264, 17);
            this.cellRangeTextBox.TabIndex = 0;
            // Focus entering the compact box runs OnActivateButton, and key presses in it go to
            // OnCellRangeTextBoxKeyDown.
            this.cellRangeTextBox.Enter += new System.EventHandler(this.OnActivateButton);
            this.cellRangeTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnCellRangeTextBoxKeyDown);
            this.cellRangeTextBox.AutoSize = true;
            //
            // button1Base
            //
            this.button1Base.BackgroundImageLayout = ImageLayout.Center;
            this.button1Base.Anchor = AnchorStyles.Right;
            this.button1Base.Margin = new System.Windows.Forms.Padding(0);
            this.button1Base.Name = "ChartDataIndicatorButton";
            this.button1Base.Size = new System.Drawing.Size(17, 17);
            this.button1Base.UseVisualStyleBackColor = true;
            this.button1Base.Click += new System.EventHandler(this.OnButtonClick);
            this.button1Base.TabStop = false;

            //
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.ColumnCount = 2;
            // The text box column stretches, while the button column sizes to the button.
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.cellRangeTextBox, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.button1Base, 1, 0);
            this.tableLayoutPanel1.SetRowSpan(this.button1Base, 3);
            this.tableLayoutPanel1.RowCount = 3;
            // Equal 50% rows above and below the auto-sized middle row centre the text box
            // vertically.
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            //
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.TabStop = false;
            //
            // CompactPanel
            //
            this.CompactPanel.AutoSize = true;
            this.CompactPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CompactPanel.Dock = DockStyle.Fill;
            this.CompactPanel.BorderStyle = BorderStyle.FixedSingle;
            this.CompactPanel.BackColor = System.Drawing.SystemColors.Window;
            this.CompactPanel.Controls.Add(this.tableLayoutPanel1);
            this.CompactPanel.Name = "CompactPanel";
            this.CompactPanel.TabStop = false;
            //
            // tblMainLayoutBase
            //
            this.tblMainLayoutBase.AutoSize = true;
            this.tblMainLayoutBase.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tblMainLayoutBase.Dock = DockStyle.Fill;
            this.tblMainLayoutBase.ColumnCount = 1;
            this.tblMainLayoutBase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // Only the first of the two rows is filled here; tblMainLayoutBase is protected, so
            // derived forms can place content in the second.
            this.tblMainLayoutBase.Controls.Add(this.CompactPanel, 0, 0);
            this.tblMainLayoutBase.RowCount = 2;
            this.tblMainLayoutBase.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblMainLayoutBase.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblMainLayoutBase.TabStop = false;
            //
            // ModelessForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(305, 36);
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tblMainLayoutBase);
            // A fixed-size window with no icon, taskbar entry, maximize box or minimize box.
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ModelessForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.CompactPanel.ResumeLayout(false);
            this.CompactPanel.PerformLayout();
            this.tblMainLayoutBase.ResumeLayout(false);
            this.tblMainLayoutBase.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
