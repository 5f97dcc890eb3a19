/*
 * Hosts Windows Forms controls on a spreadsheet sheet. Each control is registered by name with an
 * anchor that holds its pixel rectangle and its start and end cells. Inactive children stay
 * hidden, and PaintChildren draws them through IEmbeddedControlSupport.ControlPaint at scrolled,
 * zoomed and, for right-to-left, mirrored positions. In run mode a click activates a child by
 * moving it into a panel clipped to the pane. In design mode the mouse handlers select, move and
 * resize a child with grab handles and undo. DoMouseDown must run before DoMouseMove and
 * DoMouseUp, because all three share the drag fields, and paneStates saves scroll state per pane.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// Custom serialization writes only the two cell-area offsets and the zoom. The locator
    /// collection and the viewport fields are marked NonSerialized. A deserialized container
    /// therefore has an empty locator collection and zeroed viewport state until children are added
    /// again.
    /// </summary>
    [Serializable]
    public class SpreadChildControlContainer : System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback
    {

        #region Class Initializations

        /// <summary>
        /// Preview rectangle that DoResize builds during a handle drag, in unscrolled sheet pixels.
        /// Paint draws it as a dashed outline. DoMouseUp applies it to the control and records it
        /// for undo. While it is empty, Paint draws no resize outline.
        /// </summary>
        private System.Drawing.Rectangle resizeBounds = System.Drawing.Rectangle.Empty;
        /// <summary>
        /// Running target location during a design-mode move. DoMove offsets it by each pointer
        /// delta and DoMouseUp assigns it to the control. While it is empty, Paint and Print draw
        /// no dashed move outline.
        /// </summary>
        private System.Drawing.Point moveLocation = System.Drawing.Point.Empty;

        /// <summary>
        /// Child selected in design mode. Grab handles, handle hit tests, moves and resizes all act
        /// on this control. DoMouseDown and SetFocusChildInternal assign it only while designMode
        /// is true, and DeactivateChild and ResetDesignState clear it.
        /// </summary>
        private Control selectedChild;
        private Point dragStartLocation;
        private Size dragStartSize;
        /// <summary>
        /// Panel that hosts the run-mode active child so the child is clipped to this pane's
        /// viewport. It is created on first activation and then reused. Its Tag carries a
        /// ChildState with the child's location, size and visibility from before embedding.
        /// </summary>
        private Panel activePanel;

        /// <summary>
        /// True while EmbedChildInPanel reparents and repositions a child. OnChildBoundsChanged
        /// checks it and ignores those bound changes, so embedding does not rebuild the child's
        /// anchor or raise childControlChanged.
        /// </summary>
        private bool isEmbedding;
        /// <summary>
        /// Set around DeactivateChild by the row and column change handlers. The owner is then only
        /// invalidated, not synchronously updated, before the children are shifted.
        /// </summary>
        private bool suppressUpdate;
        /// <summary>
        /// Pixel origin of the cell area inside the owner, stored already divided by zoom. Hit
        /// testing, grab handles and painting add these offsets to anchor rectangles. They and the
        /// zoom are the only values serialized.
        /// </summary>
        private int horizontalOffset;
        private int verticalOffset;
        private string name;
        private bool designMode;
        private bool isDragging;
        private bool isResizing;
        /// <summary>
        /// Reserved name of activePanel. RemoveChild and EmbedChildInPanel recognise the hosting
        /// panel among the owner's controls by this exact string, so renaming it breaks both
        /// lookups.
        /// </summary>
        private string activePanelName = "FarPoint_Active_Child_Panel_Do_Not_Modify";
        /// <summary>
        /// Scale copied from the sheet's ScaleDimensionX. At 1, anchor rectangles are used as they
        /// are. Otherwise painting and hit testing multiply them by it, and the offset setters
        /// divide by it.
        /// </summary>
        private float zoom = 1f;
        /// <summary>
        /// Row and column viewport index this container serves, -1 until assigned. DoMouseDown
        /// compares them with the active viewport. Together they form the paneStates key.
        /// </summary>
        private int rowPane = -1;

        private int columnPane = -1;
        /// <summary>
        /// Maps Point(RowPane, ColumnPane) to an int[8] snapshot of this pane's viewport rows and
        /// columns, scroll totals and top and left offsets. Each pane keeps its own scroll position
        /// this way. AddChild clears the whole table.
        /// </summary>
        private System.Collections.Hashtable paneStates = new System.Collections.Hashtable();
        /// <summary>
        /// True once DoMove has run during the current drag; DoMouseUp commits the move and clears
        /// it.
        /// </summary>
        private bool isMoving;

        private RalraNo owner;
        /// <summary>
        /// Set by a single touch tap on a child. DoMouseUp shows the touch strip only when the
        /// release point equals mouseDownLocation, then always clears the flag.
        /// </summary>
        private bool touchPending;
        private System.Drawing.Point mouseDownLocation;
        private FarPoint.Win.Spread.SheetView sheet;
        /// <summary>
        /// Last pointer position of a drag, in the coordinates returned by AdjustPointForViewport.
        /// DoMove measures deltas from it and advances it each call; DoResize measures from it
        /// without advancing. DoMouseUp resets it to Empty, and DoMouseMove does not move while it
        /// is Empty.
        /// </summary>
        protected System.Drawing.Point clickPt = System.Drawing.Point.Empty;
        /// <summary>
        /// Grab handle being dragged, or -1 for none. The indices follow GetGrabHandleRectangles: 0
        /// top-left, 1 top-middle, 2 top-right, 3 middle-left, 4 middle-right, 5 bottom-left, 6
        /// bottom-middle, 7 bottom-right.
        /// </summary>
        protected int resizeHandle = -1;
        #endregion

        #region Properties

        /// <summary>
        /// Switching owners moves the ActiveSheetChanging subscription from the old control to the
        /// new one, so only the current owner's sheet switches reach DoSheetActivating. Assigning
        /// the same instance does nothing, which also keeps the handler from being attached twice.
        /// </summary>
        internal FarPoint.Win.Spread.RalraNo Owner
        {
            get
            {
                return owner;
            }

            set
            {
                if (!(ReferenceEquals(owner, value)))
                {
                    if (owner != null)
                    {
                        owner.ActiveSheetChanging -= new FarPoint.Win.Spread.ActiveSheetChangingEventHandler(DoSheetActivating);
                    }
                    owner = value;
                    if (value != null)
                    {
                        // Design mode follows the new owner's AllowChildControlDesign flag. Going
                        // through the DesignMode property runs its side effects, so leaving design
                        // mode clears the selection.
                        DesignMode = value.AllowChildControlDesign;
                    }
                    if (owner != null)
                    {
                        owner.ActiveSheetChanging += new FarPoint.Win.Spread.ActiveSheetChangingEventHandler(DoSheetActivating);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the children when this container's sheet is the owner's active sheet and hides
        /// them otherwise; the two sheets are compared by SheetName. Does nothing until both sheet
        /// and owner are set.
        /// </summary>
        internal void UpdateChildVisibility()
        {
            if (this.sheet != null && owner != null)
            {
                if (this.sheet.SheetName == owner.ActiveSheet.SheetName)
                    SetChildrenVisible(true);
                else
                    SetChildrenVisible(false);
            }
        }

        /// <summary>
        /// Only controls whose Name has an anchor are toggled, so scroll bars and other owner
        /// controls keep their visibility. A child embedded in activePanel is not a direct owner
        /// control and is therefore skipped.
        /// </summary>
        internal void SetChildrenVisible(bool visible)
        {
            if (owner != null)
            {
                foreach (Control ctl in owner.Controls)
                {
                    if (locators.GetByKey(ctl.Name) != null)
                        ctl.Visible = visible;
                }
            }
        }

        public void Invalidate()
        {
            if (owner != null)
            {
                owner.Invalidate();
            }
        }

        /// <summary>
        /// Handler for the owner's ActiveSheetChanging. When the switch is not cancelled and the
        /// target sheet's name differs from this container's sheet, the owner's active child is
        /// deactivated, which takes it out of its panel before the other sheet shows.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]

        protected virtual void DoSheetActivating(object sender, FarPoint.Win.Spread.ActiveSheetChangingEventArgs e)
        {
            if (!e.Cancel && this.sheet != null && owner != null && this.sheet.SheetName != owner.Sheets[e.ActivatedSheetIndex].SheetName)
            {
                if (owner != null && owner.ActiveChildControl != null)
                {
                    SetChildActive(owner.ActiveChildControl, false);
                }
            }
        }

        /// <summary>
        /// Assigning a sheet renames the container to the sheet name plus "_ChildControlContainer"
        /// and takes the owner from the sheet's first view when that view has one. The owner field
        /// is written directly, not through the Owner property, so no ActiveSheetChanging handler
        /// is attached and DesignMode is not synced here.
        /// </summary>
        internal FarPoint.Win.Spread.SheetView SheetView
        {
            get
            {
                return this.sheet;
            }

            set
            {
                this.sheet = value;
                if (this.sheet != null)
                {
                    name = this.sheet.SheetName + "_ChildControlContainer";
                    if (this.sheet.SpreadViews.Count > 0 && ((FarPoint.Win.Spread.SpreadView)this.sheet.SpreadViews[0]).Owner != null)
                    {
                        owner = ((FarPoint.Win.Spread.SpreadView)this.sheet.SpreadViews[0]).Owner;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the zoom without touching the stored offsets or anchors. XOffset and YOffset
        /// divide by whatever zoom is in force when they are set, so a later zoom change does not
        /// rescale offsets that are already stored.
        /// </summary>
        internal float ZoomFactor
        {
            get
            {
                return zoom;
            }

            set
            {
                zoom = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Only a real change has side effects. Leaving design mode clears the selection, the drag
        /// state and the cursor through ResetDesignState. Entering it deactivates any run-mode
        /// active child, so the child leaves its panel before handles can be shown.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DesignMode
        {
            get
            {
                return designMode;
            }

            set
            {
                if (designMode != value)
                {
                    designMode = value;
                    if (!designMode)
                    {
                        ResetDesignState();
                    }
                    else
                    {
                        if (owner != null && owner != null && owner.ActiveChildControl != null)
                        {
                            SetChildActive(owner.ActiveChildControl, false);
                        }
                    }
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RowPane
        {
            get
            {
                return rowPane;
            }

            set
            {
                rowPane = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ColumnPane
        {
            get
            {
                return columnPane;
            }

            set
            {
                columnPane = value;
            }
        }

        /// <summary>
        /// Resets all eight viewport and scroll fields to zero, then restores them from the current
        /// pane's snapshot when one exists. Array layout: 0 top row, 1 bottom row, 2 scrollY, 3
        /// left column, 4 right column, 5 scrollX, 6 topOffset, 7 leftOffset. SavePaneState must
        /// keep the same order.
        /// </summary>
        private void LoadPaneState()
        {
            viewTopRow = 0;
            viewBottomRow = 0;
            scrollY = 0;
            viewLeftColumn = 0;
            viewRightColumn = 0;
            scrollX = 0;
            topOffset = 0;
            leftOffset = 0;
            int[] v = null;
            // Point is a value type with value equality, so a freshly built Point with the same
            // pane indices finds the entry stored earlier in the Hashtable.
            object state = paneStates[new Point(RowPane, ColumnPane)];
            if (state != null)
            {
                v = (int[])state;
                viewTopRow = v[0];
                viewBottomRow = v[1];
                scrollY = v[2];
                viewLeftColumn = v[3];
                viewRightColumn = v[4];
                scrollX = v[5];
                topOffset = v[6];
                leftOffset = v[7];
            }
        }

        /// <summary>
        /// Writes into the stored array in place when the pane already has one. Otherwise it
        /// creates a new eight-element array and stores it under the key.
        /// </summary>
        private void SavePaneState()
        {
            int[] v = null;
            object state = paneStates[new Point(RowPane, ColumnPane)];
            if (state == null)
            {
                v = new int[8];
                paneStates[new Point(RowPane, ColumnPane)] = v;
            }
            else
            {
                v = (int[])state;
            }
            v[0] = viewTopRow;
            v[1] = viewBottomRow;
            v[2] = scrollY;
            v[3] = viewLeftColumn;
            v[4] = viewRightColumn;
            v[5] = scrollX;
            v[6] = topOffset;
            v[7] = leftOffset;
        }

        internal void ClearPaneStates()
        {
            paneStates.Clear();
        }

        /// <summary>
        /// The getter returns whatever pane state was loaded last. The setter loads this pane's
        /// snapshot first, so the old row and scrollY belong to this pane. It then moves scrollY
        /// incrementally through UpdateScrollOffsets (-1 leaves the columns alone) and saves the
        /// snapshot back.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TopRow
        {
            get
            {
                return viewTopRow;
            }
            set
            {
                LoadPaneState();
                int oldTopRow = viewTopRow;
                viewTopRow = value;
                UpdateScrollOffsets(oldTopRow, -1);
                SavePaneState();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TopOffset
        {
            get
            {
                return topOffset;
            }
            // Loads, updates and saves, so the offset is stored for the current pane only.
            // AdjustPointForViewport adds it to every mouse point.
            set
            {
                LoadPaneState();
                topOffset = value;
                SavePaneState();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int LeftOffset
        {
            get
            {
                return leftOffset;
            }
            // Same load, update and save cycle as TopOffset, for the horizontal offset that
            // AdjustPointForViewport adds to mouse X.
            set
            {
                LoadPaneState();
                leftOffset = value;
                SavePaneState();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int LeftColumn
        {
            get
            {
                return viewLeftColumn;
            }
            // Mirrors TopRow for columns. The old left column lets UpdateScrollOffsets move
            // scrollX by only the columns passed, and -1 leaves the rows alone.
            set
            {
                LoadPaneState();
                int oldLeftColumn = viewLeftColumn;
                viewLeftColumn = value;
                UpdateScrollOffsets(-1, oldLeftColumn);
                SavePaneState();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BottomRow
        {
            get
            {
                return viewBottomRow;
            }

            // Unlike TopRow, this writes only the field, without loading or saving pane state.
            // SetViewport is the path that stores the bottom row per pane.
            set
            {
                viewBottomRow = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RightColumn
        {
            get
            {
                return viewRightColumn;
            }

            set
            {
                viewRightColumn = value;
            }
        }

        /// <summary>
        /// Loads the pane, sets all four bounds, moves both scroll totals from the old top row and
        /// left column, and saves. Example: old top row 2 with scrollY 40, new top row 5, rows 2 to
        /// 4 each 20 high: scrollY becomes 100.
        /// </summary>
        internal void SetViewport(int leftColumn, int topRow, int rightColumn, int bottomRow)
        {
            LoadPaneState();
            int oldTopRow = viewTopRow;
            int oldLeftCol = viewLeftColumn;
            viewLeftColumn = leftColumn;
            viewTopRow = topRow;
            viewRightColumn = rightColumn;
            viewBottomRow = bottomRow;
            UpdateScrollOffsets(oldTopRow, oldLeftCol);
            SavePaneState();
        }

        /// <summary>
        /// Recomputes the scroll totals from scratch by summing row heights above topRow and column
        /// widths left of leftColumn, without reading or writing paneStates. Example: topRow 3 with
        /// rows of 20, 25 and 20 pixels gives scrollY 65. It needs sheet to be set.
        /// </summary>
        internal void InitializeViewport(int leftColumn, int topRow, int rightColumn, int bottomRow)
        {
            viewLeftColumn = leftColumn;
            viewTopRow = topRow;
            viewRightColumn = rightColumn;
            viewBottomRow = bottomRow;
            scrollY = 0;
            for (int i = 0; i <= topRow - 1; i++)
            {
                scrollY += sheet.GetRowHeight(i);
            }
            scrollX = 0;
            for (int i = 0; i <= leftColumn - 1; i++)
            {
                scrollX += sheet.GetColumnWidth(i);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Count
        {
            get
            {
                return locators.Count;
            }
        }

        #endregion

        #region Mouse Handling Methods for Child Control Movement and Resizing

        /// <summary>
        /// Deactivates whatever child the owner reports as active and clears the design selection.
        /// </summary>
        public void DeactivateChildren()
        {
            DeactivateChild(null);
        }

        /// <summary>
        /// With a null argument the owner's active child is the one deactivated. Even when no child
        /// was active, the selection is cleared, the owner is invalidated and the calculation
        /// engine is notified. The synchronous Update is skipped while suppressUpdate is set.
        /// </summary>
        internal void DeactivateChild(Control c)
        {
            Control child = c;
            if (child == null && this.owner != null && this.owner != null
                && this.owner.ActiveChildControl != null)
            {
                child = this.owner.ActiveChildControl;
            }
            if (child != null)
            {
                SetChildActive(child, false);
            }
            if (this.owner != null)
            {
                this.owner.p_p = null;
            }
            selectedChild = null;
            if (this.owner != null)
            {
                this.owner.Invalidate();
                // The notified range runs from 0 to int.MaxValue in both directions, so every cell
                // the child covered is treated as visually changed on the active sheet.
                this.owner.Workbook.WorkbookSet.CalculationEngine.NotifyVisualChanged(this.owner.Workbook.ActiveSheet, 0, 0, int.MaxValue, int.MaxValue);
                if (!suppressUpdate)
                    this.owner.Update();
            }
        }

        /// <summary>
        /// Entry point of a press. It converts the point to anchor space and makes this pane the
        /// active viewport if needed. In design mode it either starts a drag on the selected child
        /// or a grab handle, or changes the selection. In run mode a Click activation policy
        /// activates the hit child through DoDoubleClick. SkipMouseProcessing is set whenever a
        /// child consumed the press.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void DoMouseDown(object sender, MouseEventArgs e)
        {
            // Only left presses are handled, unless the owner reports a touch device.
            if (System.Windows.Forms.Control.MouseButtons != MouseButtons.Left && !Owner.IsTouchDevice)
            {
                return;
            }
            mouseDownLocation = e.Location;
            // Absolute coordinates leave the cell-area offsets in the point, because HitTestChild
            // and GrabHandleFromPoint add those offsets to the anchor rectangles themselves.
            System.Drawing.Point mP = AdjustPointForViewport(new System.Drawing.Point(e.X, e.Y), true);
            Control mC = HitTestChild(mP, designMode);
            FarPoint.Win.Spread.RalraNo sSheet = owner;
            FarPoint.Win.Spread.SpreadView view = sSheet.ActiveView;
            bool isTouch = false;
            // A touch tap is either a single left click on the already active child or a single
            // right click, in both cases only while the view is in touch status.
            if (view != null)
            {
                if (e.Button == MouseButtons.Left)
                    isTouch = sSheet.ActiveChildControl == mC && view.IsTouchStatus && e.Button == MouseButtons.Left && e.Clicks == 1;
                else if (e.Button == MouseButtons.Right)
                    isTouch = view.IsTouchStatus && e.Clicks == 1;
            }
            if (!isTouch)
            {
                owner.isFocusLocked = false;
            }

            // While a modeless form of the view is open, a press on a child is consumed without
            // selecting or activating anything.
            if (mC != null && owner.ActiveView.IsModelessFormShowing)
            {
                owner.SkipMouseProcessing = true;
                return;
            }
            FarPoint.Win.Spread.SpreadView spreadView = owner.GetRootWorkbook();
            if (!owner.ContainsFocus)
            {
                owner.Focus();
            }
            if (spreadView == null)
            {
                return;
            }
            // A press in another pane first deactivates a selected child that was not hit, then
            // makes this container's pane the active viewport.
            if (rowPane != spreadView.GetActiveRowViewportIndex() || columnPane != spreadView.GetActiveColumnViewportIndex())
            {
                if (selectedChild != null && (!ReferenceEquals(selectedChild, mC)))
                {
                    DeactivateChild(selectedChild);
                }
                spreadView.SetActiveViewport(rowPane, columnPane);
            }
            if (owner != null && selectedChild != null)
            {
                if (mC == null || (ReferenceEquals(mC, selectedChild)))
                {
                    if (designMode == true)
                    {
                        clickPt = mP;
                        // A drag starts when the selected child itself is hit. It also starts when
                        // this pane is active and the point lies on a grab handle or on any child.
                        // resizeHandle is assigned inside the condition, and only when the first
                        // test fails, so keep the order of the operands.
                        if ((ReferenceEquals(mC, selectedChild)) || (columnPane == spreadView.GetActiveColumnViewportIndex() && rowPane == spreadView.GetActiveRowViewportIndex() && ((resizeHandle = GrabHandleFromPoint(mP)) != -1 || mC != null)))
                        {
                            owner.Capture = true;
                            dragStartLocation = selectedChild.Location;
                            dragStartSize = selectedChild.Size;
                            owner.SkipMouseProcessing = true;

                            // For a left press the touch flag survives only if the view had a
                            // touch-strip suppression pending to consume.
                            if (e.Button == MouseButtons.Left && !view.ConsumeTouchStripSuppression())
                                isTouch = false;
                            if (isTouch)
                            {
                                touchPending = true;
                                owner.isFocusLocked = true;
                            }
                            else
                            {
                                owner.isFocusLocked = false;
                            }
                            isDragging = true;
                            if (mC != null)
                                moveLocation = mC.Location;
                            // The move handler runs once at the press point, so the cursor and
                            // handle state are in place before the first real move event.
                            DoMouseMove(sender, e);
                            return;
                        }
                    }
                }
            }
            // In run mode a child whose policy is Click is activated on the press itself instead
            // of waiting for a double-click.
            if (!designMode && mC is IEmbeddedControlSupport && ((IEmbeddedControlSupport)mC).ActivationPolicy == ChildActivationPolicy.Click)
            {
                DoDoubleClick(sender, EventArgs.Empty);
            }
            Control curactivechild = null;
            if (!designMode && owner != null && owner != null && owner.ActiveChildControl != null)
            {
                curactivechild = owner.ActiveChildControl;
            }
            // A press on empty space deactivates the run-mode active child and drops the design
            // selection, invalidating the owner so the selection frame disappears.
            if (mC == null)
            {
                if (curactivechild != null)
                {
                    SetChildActive(curactivechild, false);
                }
                if (selectedChild != null && owner != null)
                {
                    owner.Invalidate();
                }
                selectedChild = null;
                return;
            }
            // Pressing a different child deactivates the current one before anything else changes.
            if (curactivechild != null && (!ReferenceEquals(mC, curactivechild)))
            {
                SetChildActive(curactivechild, false);
            }
            // In design mode the hit child becomes the selection, and moveLocation starts at the
            // child's current location so a following drag offsets from there.
            if (designMode)
            {
                selectedChild = mC;
                moveLocation = selectedChild.Location;
                if (owner != null)
                {
                    owner.Invalidate();
                }
            }
            if (owner != null)
            {
                owner.SkipMouseProcessing = true;
            }
            if (e.Button == MouseButtons.Right & isTouch)
            {
                touchPending = isTouch;
            }
        }

        /// <summary>
        /// Run-mode activation. It hit-tests the current cursor position, deactivates the previous
        /// active child, embeds the hit one in the panel and focuses it when it can take focus. A
        /// policy of None blocks activation, and a double-click on empty space only deactivates.
        /// Nothing happens in design mode or unless the left button is down when it runs.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void DoDoubleClick(object sender, System.EventArgs e)
        {
            if (System.Windows.Forms.Control.MouseButtons != MouseButtons.Left)
            {
                return;
            }
            if (designMode == false)
            {
                if (owner != null)
                {
                    // The cursor position is read from Control.MousePosition because plain
                    // EventArgs carry no location; DoMouseDown passes EventArgs.Empty.
                    System.Drawing.Point mP = AdjustPointForViewport(owner.PointToClient(Control.MousePosition), true);
                    Control mC = HitTestChild(mP, designMode);
                    if (mC is IEmbeddedControlSupport && ((IEmbeddedControlSupport)mC).ActivationPolicy == ChildActivationPolicy.None)
                        return;
                    Control curactivechild = null;
                    if (owner != null && owner != null && owner.ActiveChildControl != null)
                    {
                        curactivechild = owner.ActiveChildControl;
                    }
                    if (mC != null)
                    {
                        if (curactivechild != null)
                            SetChildActive(curactivechild, false);
                        SetChildActive(mC, true);

                        if (mC.CanFocus)
                            mC.Focus();
                        owner.ActiveChildControl = mC;
                        return;
                    }
                    if (curactivechild != null)
                        SetChildActive(curactivechild, false);
                    selectedChild = null;
                }
            }
        }

        /// <summary>
        /// Works in design mode only. Without a pressed button it finds the handle under the
        /// pointer and sets the matching resize cursor. With the left button held during a drag it
        /// forwards to DoResize when a handle is grabbed and to DoMove otherwise. After a move or
        /// resize starts, the target stays selectedChild even if the pointer leaves it.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void DoMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            RalraNo spread = Owner;
            bool isRTL = spread != null ? spread.RightToLeft == RightToLeft.Yes : false;
            if (designMode == false)
            {
                return;
            }
            Control mC = null;
            System.Drawing.Point mP = AdjustPointForViewport(new System.Drawing.Point(e.X, e.Y), true);
            // The handle is re-evaluated only while idle, so a running drag keeps the handle it
            // started with.
            if (isResizing == false && isMoving == false)
            {
                resizeHandle = GrabHandleFromPoint(mP);
            }
            if (isMoving == false)
            {
                if (selectedChild != null && selectedChild is IEmbeddedControlSupport && ((IEmbeddedControlSupport)selectedChild).CanSize != Sizing.None)
                {
                    switch (resizeHandle)
                    {
                        // Diagonal cursors swap under right-to-left layout because the mirrored
                        // corner points the other way. Handles 0 and 7 share one diagonal, 2 and 5
                        // the other.
                        case 0:
                            {
                                if (isRTL)
                                    System.Windows.Forms.Cursor.Current = Cursors.SizeNESW;
                                else
                                    System.Windows.Forms.Cursor.Current = Cursors.SizeNWSE;
                                break;
                            }

                        case 7:
                            {

                                if (isRTL)
                                    System.Windows.Forms.Cursor.Current = Cursors.SizeNESW;
                                else
                                    System.Windows.Forms.Cursor.Current = Cursors.SizeNWSE;
                                break;
                            }

                        // The top and bottom middle handles resize vertically only.
                        case 1:
                        case 6:
                            {
                                System.Windows.Forms.Cursor.Current = Cursors.SizeNS;
                                break;
                            }

                        case 2:
                            {

                                if (isRTL)
                                    System.Windows.Forms.Cursor.Current = Cursors.SizeNWSE;
                                else
                                    System.Windows.Forms.Cursor.Current = Cursors.SizeNESW;
                                break;
                            }

                        case 5:
                            {

                                if (isRTL)
                                    System.Windows.Forms.Cursor.Current = Cursors.SizeNWSE;
                                else
                                    System.Windows.Forms.Cursor.Current = Cursors.SizeNESW;
                                break;
                            }

                        // The left and right middle handles resize horizontally only.
                        case 3:
                        case 4:
                            {
                                System.Windows.Forms.Cursor.Current = Cursors.SizeWE;
                                break;
                            }
                    }
                }
            }
            // Hovering over a handle with no button pressed still sets SkipMouseProcessing on the
            // owner.
            if (System.Windows.Forms.Control.MouseButtons != MouseButtons.Left)
            {
                if (resizeHandle != -1 && owner != null)
                {
                    owner.SkipMouseProcessing = true;
                }
            }
            else
            {
                if (isMoving == true || isResizing == true)
                {
                    mC = selectedChild;
                }
                else
                {
                    mC = HitTestChild(mP, designMode);
                }
                // Without a child under the pointer, and outside a drag, the event is left to the
                // owner.
                if (mC == null && isDragging == false)
                {
                    return;
                }
                if (owner != null)
                {
                    owner.SkipMouseProcessing = true;
                }
                if (isDragging == true)
                {
                    if (resizeHandle != -1)
                    {
                        if (mC is IEmbeddedControlSupport && ((IEmbeddedControlSupport)mC).CanSize != Sizing.None)
                        {
                            DoResize(resizeHandle, mP);
                        }
                    }
                    else
                    {
                        // clickPt is Empty outside a press, so moving needs a preceding
                        // DoMouseDown. A control whose CanMove is None shows the No cursor and
                        // stays put.
                        if (!(clickPt.IsEmpty))
                        {
                            if (mC is IEmbeddedControlSupport && ((IEmbeddedControlSupport)mC).CanMove != Moving.None)
                            {
                                System.Windows.Forms.Cursor.Current = Cursors.Hand;
                                DoMove(mC, ((IEmbeddedControlSupport)mC).CanMove, mP);
                            }
                            else
                            {
                                System.Windows.Forms.Cursor.Current = Cursors.No;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears every design drag and selection field and restores the default cursor, then
        /// repaints synchronously so frames and handles disappear.
        /// </summary>
        private void ResetDesignState()
        {
            this.clickPt = System.Drawing.Point.Empty;
            this.resizeHandle = -1;
            this.selectedChild = null;
            isMoving = false;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            isResizing = false;
            if (this.owner != null)
            {
                this.owner.Invalidate();
                this.owner.Update();
            }
        }

        /// <summary>
        /// Ends a drag. It releases mouse capture, then applies the previewed move or resize to the
        /// control and, when AllowUndo is on and the bounds really changed, records a
        /// ChildChangeUndoAction from the old to the new bounds. Setting the control's bounds
        /// raises LocationChanged or SizeChanged, so OnChildBoundsChanged rebuilds the anchor
        /// afterwards.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void DoMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            RalraNo spread = Owner;
            bool isRTL = spread != null ? spread.RightToLeft == RightToLeft.Yes : false;
            System.Drawing.Point mP = AdjustPointForViewport(new System.Drawing.Point(e.X, e.Y), true);
            Control mC = HitTestChild(mP, designMode);
            // clickPt and resizeHandle are reset first, so a later move without a new press
            // neither moves nor resizes.
            this.clickPt = System.Drawing.Point.Empty;
            this.resizeHandle = -1;
            if (isDragging == true && owner != null && owner.Capture)
            {
                owner.Capture = false;
            }
            isDragging = false;
            if (isMoving == true)
            {
                Rectangle bounds = this.selectedChild.Bounds;

                // moveLocation was built from negated X deltas, so it is reflected about the
                // control's current left edge. Example: Left 100 and moveLocation.X 80 give 120.
                if (isRTL)
                    this.moveLocation.X = 2 * this.selectedChild.Left - this.moveLocation.X;

                Rectangle dst = new Rectangle(this.moveLocation, this.selectedChild.Size);
                this.selectedChild.Location = this.moveLocation;
                isMoving = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

                if (owner != null)
                {
                    owner.Invalidate();
                    owner.Update();

                    if (owner.AllowUndo == true)
                    {
                        // Only a real change of location is recorded, so a click without movement
                        // leaves the undo stack alone.
                        if (bounds.Location.Equals(this.moveLocation) == false)
                        {
                            FarPoint.Win.Spread.UndoRedo.ChildChangeUndoAction action = new FarPoint.Win.Spread.UndoRedo.ChildChangeUndoAction(this.selectedChild, bounds, dst);
                            action.Enabled = true;
                            owner.UndoManager.PerformUndoAction(action);
                        }
                    }
                }
            }
            if (isResizing)
            {
                // Under right-to-left the preview was built in mirrored space. The rectangle
                // shifts by the width change so the edge that stayed still on screen stays still.
                // When the left edges match it moves by old width minus new width, otherwise by
                // the reverse.
                if (isRTL)
                {
                    if (resizeBounds.Left == selectedChild.Left)
                        resizeBounds.Offset(selectedChild.Width - resizeBounds.Width, 0);
                    else
                        resizeBounds.Offset(resizeBounds.Width - selectedChild.Width, 0);
                }
                System.Drawing.Rectangle bounds = this.selectedChild.Bounds;
                this.selectedChild.SetBounds(this.resizeBounds.Left, this.resizeBounds.Top, this.resizeBounds.Width, this.resizeBounds.Height);
                isResizing = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                if (owner != null)
                {
                    owner.Invalidate();
                    owner.Update();

                    if (owner.AllowUndo == true)
                    {
                        // As with moves, an undo action is recorded only when the final rectangle
                        // differs from the bounds before the resize.
                        if (bounds.Equals(this.resizeBounds) == false)
                        {
                            FarPoint.Win.Spread.UndoRedo.ChildChangeUndoAction action = new FarPoint.Win.Spread.UndoRedo.ChildChangeUndoAction(this.selectedChild, bounds, this.resizeBounds);
                            action.Enabled = true;
                            owner.UndoManager.PerformUndoAction(action);
                        }
                    }
                }
            }

            // A touch tap that neither moved nor resized the child and was released where it was
            // pressed opens the child-control touch strip at that point.
            if (!isResizing && !isMoving && touchPending && mouseDownLocation == e.Location && spread.ActiveView != null)
                spread.ActiveView.activeSpreadView.ShowTouchStripAt(e.Location, TouchStripShowingArea.ChildControl);
            touchPending = false;
        }

        /// <summary>
        /// Accumulates the pointer movement since the last call into moveLocation, restricted by
        /// the Moving setting, and advances clickPt so each call adds only the new delta. Example:
        /// clickPt (50,50), pointer (58,47), HorizontalAndVertical: moveLocation moves by (8,-3)
        /// and clickPt becomes (58,47). The control itself moves only in DoMouseUp.
        /// </summary>
        protected virtual void DoMove(System.Windows.Forms.Control ctl, Moving movement, System.Drawing.Point pt)
        {
            isMoving = true;

            RalraNo spread = Owner;
            bool isRTL = spread != null ? spread.RightToLeft == RightToLeft.Yes : false;

            int deltaX = 0;
            int deltaY = 0;

            switch (movement)
            {
                case Moving.Horizontal:
                    {
                        deltaX = pt.X - this.clickPt.X;
                        deltaY = 0;
                        this.clickPt = new System.Drawing.Point(pt.X, pt.Y);
                        break;
                    }

                case Moving.Vertical:
                    {

                        deltaX = 0;
                        deltaY = pt.Y - this.clickPt.Y;
                        this.clickPt = new System.Drawing.Point(pt.X, pt.Y);

                        break;
                    }

                case Moving.HorizontalAndVertical:
                    {

                        deltaX = pt.X - this.clickPt.X;
                        deltaY = pt.Y - this.clickPt.Y;
                        this.clickPt = new System.Drawing.Point(pt.X, pt.Y);
                        break;
                    }
            }

            // X deltas are negated under right-to-left because AdjustPointForViewport mirrors X.
            if (isRTL)
                deltaX = -deltaX;

            this.moveLocation.Offset(deltaX, deltaY);

            // Repaints synchronously so Paint draws the dashed outline at the new moveLocation
            // during the drag.
            owner.Invalidate();
            owner.Update();
        }

        /// <summary>
        /// Activation sets the owner's ActiveChildControl first. If the owner does not accept it,
        /// the property reads back a different control and the method stops before embedding. When
        /// ctl is the current active child, deactivation clears ActiveChildControl, and if the
        /// owner accepts that, the previously active control is taken out of its panel.
        /// </summary>
        private void SetChildActive(Control ctl, bool activate)
        {
            if (ctl != null)
            {
                if (activate)
                {
                    if (owner != null)
                    {
                        owner.ActiveChildControl = ctl;
                        if (owner.ActiveChildControl != ctl)
                            return;
                    }
                    EmbedChildInPanel(ctl, true);
                }
                else
                {
                    if (owner != null)
                    {
                        Control oldActive = owner.ActiveChildControl;
                        if ((ReferenceEquals(ctl, owner.ActiveChildControl)))
                        {
                            ctl = null;
                        }
                        owner.ActiveChildControl = ctl;
                        if (owner.ActiveChildControl != ctl)
                            return;
                        EmbedChildInPanel(oldActive, false);
                    }
                }
            }
        }

        /// <summary>
        /// Acts in run mode only. Activation moves the child into activePanel, whose bounds are the
        /// child's anchor rectangle converted to owner coordinates and clipped to this pane's
        /// viewport. The child is then offset inside the panel by the clipped amount. Deactivation
        /// restores the saved size and location, removes the panel and puts the child back among
        /// the owner's controls, hidden.
        /// </summary>
        internal void EmbedChildInPanel(System.Windows.Forms.Control ctl, bool activate)
        {
            isEmbedding = true;
            if (!designMode)
            {
                if (activate)
                {
                    if (activePanel == null)
                    {
                        activePanel = new Panel();
                        activePanel.Name = activePanelName;
                    }

                    int xOffset = XOffset;
                    int yOffset = YOffset;
                    int viewportWidth = owner.GetRootWorkbook().GetViewportWidth(columnPane, true);
                    int viewportHeight = owner.GetRootWorkbook().GetViewportHeight(rowPane, true);

                    ShapeAnchor loc = locators.GetByKey(ctl.Name);

                    // Anchor rectangles are in unscrolled sheet pixels, so adding the cell-area
                    // offset and subtracting the scroll totals gives owner coordinates. Example:
                    // anchor X 300, xOffset 40, scrollX 200 give 140.
                    Point location = new Point(loc.p_j.X + xOffset - this.scrollX, loc.p_j.Y + yOffset - this.scrollY);

                    int x = location.X;
                    int y = location.Y;
                    // When the child starts above or left of the cell area, the visible height or
                    // width shrinks by the hidden part. Example: yOffset 30, y 10, height 50 give
                    // 30.
                    int height = ((y < yOffset) ? loc.p_j.Height - (yOffset - y) : loc.p_j.Height);
                    int width = ((x < xOffset) ? loc.p_j.Width - (xOffset - x) : loc.p_j.Width);

                    var origSpread = Owner;
                    var isRTL = origSpread?.RightToLeft == RightToLeft.Yes;

                    // Under right-to-left the X position is mirrored across the viewport,
                    // accounting for the widths of columns left of LeftColumn and for GetXShift.
                    // Example: viewport 400, x 100, width 50, xOffset 40, no hidden columns or
                    // shift: x becomes 330.
                    if (isRTL)
                    {
                        int viewPortWidth = 0;
                        int xShift = 0;
                        if (this.SheetView != null)
                        {
                            FarPoint.Win.Spread.SpreadView sView = null;
                            foreach (FarPoint.Win.Spread.SpreadView iSheetView in this.SheetView.SpreadViews)
                            {
                                if (iSheetView.Owner == this.Owner)
                                {
                                    sView = iSheetView;
                                    break;
                                }
                            }
                            if (sView != null)
                            {
                                xShift = GetXShift(sView);
                            }
                        }
                        for (int i = 0; i < LeftColumn; i++)
                        {
                            viewPortWidth += this.SheetView.GetColumnWidth(i);
                        }
                        x += viewportWidth - (2 * x + width - 2 * xOffset + 2 * viewPortWidth + 2 * xShift);
                    }

                    // The far edges are clipped to the viewport. Example: yOffset 30, viewport
                    // height 300, y 280, height 80: the child would end at 360, past 330, so the
                    // height becomes 50.
                    if (yOffset + viewportHeight < y + height)
                        height -= y + height - (yOffset + viewportHeight);
                    if (xOffset + viewportWidth < x + width)
                        width -= x + width - (xOffset + viewportWidth);

                    // The panel never starts before the cell-area origin. The part cut off on the
                    // near side is handled by placing the child at a negative location inside the
                    // panel.
                    activePanel.SetBounds(Math.Max(x, xOffset), Math.Max(y, yOffset), width, height);
                    // The state before embedding is kept in the panel's Tag. Deactivation and
                    // PrintChildren read it there, because the child's own location becomes
                    // panel-relative.
                    ChildState panelInfo = new ChildState();
                    panelInfo.Visible = ctl.Visible;
                    panelInfo.Size = ctl.Size;
                    panelInfo.Location = ctl.Location;
                    activePanel.Tag = panelInfo;
                    // Adding the child to the panel takes it out of the owner's controls. The
                    // panel then joins the owner and is brought in front of the cells.
                    activePanel.Controls.Add(ctl);
                    owner.Controls.Add(activePanel);
                    // A negative location equal to the hidden width and height lines the visible
                    // part of the child up with the panel's top-left corner.
                    ctl.Location = new System.Drawing.Point(x < xOffset ? x - xOffset : 0, y < yOffset ? y - yOffset : 0);
                    activePanel.BringToFront();
                    ctl.Visible = true;
                    activePanel.Visible = true;
                    ctl.Focus();
                    // The LostFocus hook lets the child deactivate itself. It is removed again on
                    // deactivation, so handlers do not pile up across activations.
                    ctl.LostFocus += OnChildLostFocus;

                }
                else if (!activate && ctl.Visible == true)
                {
                    ctl.LostFocus -= OnChildLostFocus;

                    // When the container no longer holds a panel reference, the panel is recovered
                    // from the child's parent by its reserved name.
                    if (activePanel == null && ctl.Parent is Panel && ctl.Parent.Name == activePanelName)
                    {
                        activePanel = (Panel)ctl.Parent;
                    }
                    if (activePanel != null)
                    {
                        activePanel.Visible = false;
                        if (activePanel.Tag != null)
                        {
                            ChildState panelInfo = (activePanel.Tag as ChildState);
                            ctl.Location = panelInfo.Location;
                            ctl.Size = panelInfo.Size;
                            ctl.Visible = panelInfo.Visible;
                        }
                        // The control always ends hidden after deactivation; from then on the
                        // cells show only what ControlPaint draws for it.
                        ctl.Visible = false;

                        owner.Controls.Remove(activePanel);
                        owner.Controls.Add(ctl);
                    }
                    else
                    {
                        // Without a panel the child is simply hidden and re-added to the owner.
                        ctl.Visible = false;
                        owner.Controls.Add(ctl);
                    }
                }
            }
            isEmbedding = false;
        }

        /// <summary>
        /// Deactivates the sender when it is still the owner's active child but is no longer
        /// contained in the owner's control tree.
        /// </summary>
        private void OnChildLostFocus(object sender, System.EventArgs e)
        {
            if ((owner != null && (owner.Contains(sender as Control) == false) && ((owner.ActiveChildControl != null) && owner.ActiveChildControl.Equals(sender))))
            {
                DeactivateChild(sender as Control);
            }
        }

        internal Control GetChildAt(int row, int col)
        {
            return (GetChildAtPoint(new System.Drawing.Point(row, col)));
        }

        /// <summary>
        /// Hit test without grab handles, so only child rectangles count. The point must already be
        /// in the space that AdjustPointForViewport produces.
        /// </summary>
        internal Control GetChildAtPoint(System.Drawing.Point pt)
        {
            return HitTestChild(pt, false);
        }

        /// <summary>
        /// Searches the owner's direct controls first, then the active child, which sits inside
        /// activePanel rather than among the owner's controls while it is embedded. Returns null
        /// when neither matches.
        /// </summary>
        private Control FindControlByName(string name)
        {
            foreach (Control ctl in owner.Controls)
            {
                if (ctl.Name.Equals(name))
                {
                    return ctl;
                }
            }

            if ((owner.ActiveChildControl != null) && owner.ActiveChildControl.Name.Equals(name))
                return owner.ActiveChildControl;

            return (null);
        }

        /// <summary>
        /// Returns null without an owner or while the sheet's visible row or column data is
        /// unavailable.
        /// </summary>
        internal Control HitTestChild(Point pt, bool checkHandle)
        {
            if (owner == null)
                return null;
            RalraNo spread = Owner;
            bool isRTL = spread != null ? spread.RightToLeft == RightToLeft.Yes : false;

            if (!this.SheetView.IsRowVisibleAvailable || !this.SheetView.IsColumnVisibleAvailable)
                return null;
            Control c = null;
            // Anchors are walked from last to first, so the later entry wins where rectangles
            // overlap. With checkHandle, the selected child also counts as hit when the point lies
            // on one of its grab handles.
            for (int i = locators.Count - 1; i >= 0; i += -1)
            {
                ShapeAnchor loc = locators[i];
                c = FindControlByName(loc.p_i);
                // At zoom 2 an anchor rectangle (10,20,30,40) is tested as (20,40,60,80) before
                // the cell-area offsets are added.
                RectangleF bounds = zoom != 1f ?
                    new RectangleF(loc.p_j.X * zoom,
                                  loc.p_j.Y * zoom,
                                  loc.p_j.Width * zoom,
                                  loc.p_j.Height * zoom) : loc.p_j;
                bounds.Offset((float)XOffset, (float)YOffset);
                if (bounds.Contains(pt) || (checkHandle && c.Equals(selectedChild) && PointInGrabHandle(pt)))
                {
                    return c;
                }
            }
            return null;
        }
        #endregion

        #region Focus Methods
        /// <summary>
        /// Ignored outside design mode, where the owner's ActiveChildControl decides focus instead.
        /// </summary>
        internal void SetFocusChildInternal(Control c)
        {
            if (designMode)
                selectedChild = c;
        }

        /// <summary>
        /// Returns the design selection in design mode and the owner's active child otherwise, or
        /// null without an owner.
        /// </summary>
        public Control GetFocusChild()
        {
            if (designMode)
                return selectedChild;

            if (owner != null)
                return owner.ActiveChildControl;
            return null;
        }
        #endregion
        #region Printing Methods

        /// <summary>
        /// Sets the printed cell range directly, bypassing the pane snapshots, then recomputes the
        /// scroll totals with print measurements taken on the given Graphics.
        /// </summary>
        internal void SetViewportForPrint(Graphics g, int leftColIndex, int topRowIndex, int rightColIndex, int bottomRowIndex)
        {
            viewLeftColumn = leftColIndex;
            viewTopRow = topRowIndex;
            viewRightColumn = rightColIndex;
            viewBottomRow = bottomRowIndex;
            ComputePrintOffsets(g);
        }

        /// <summary>
        /// The scroll totals for printing are the summed sizes before the first printed row and
        /// column. With best-fit rows each height is the preferred print height plus the measured
        /// preview height; otherwise the stored height with preview is used. Columns use the
        /// preferred print width when either column flag is set.
        /// </summary>
        private void ComputePrintOffsets(Graphics g)
        {
            scrollX = 0;
            scrollY = 0;
            for (int i = 0; i <= TopRow - 1; i++)
            {
                scrollY += sheet.PrintInfo.BestFitRows ? (int)sheet.GetPreferredPrintRowHeight(g, i) + sheet.MeasurePreviewRowHeight(g, i) : sheet.GetRowHeightWithPreview(i);
            }
            for (int i = 0; i <= LeftColumn - 1; i++)
            {
                scrollX += sheet.PrintInfo.aw || sheet.PrintInfo.BestFitCols ? (int)sheet.GetPreferredPrintColumnWidth(g, i) : sheet.GetColumnWidth(i);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an unattached container with an empty anchor collection; sheet, owner and name
        /// stay null until assigned.
        /// </summary>
        internal SpreadChildControlContainer()
        {
            locators = new KeyedItemCollection();
        }

        /// <summary>
        /// Creates a new instance of the FarPoint.Win.Spread.DrawingSpace.SpreadChildControlContainer using
        /// the specified sheetView object.
        /// </summary>
        /// <param name="sheetView">The FarPoint.Win.Spread.SheetView associated with this SpreadChildControlContainer.</param>
        /// <remarks>To determine if your child Control is inside the current visible area, use the FarPoint.Win.Spread.DrawingSpace.SpreadChildControlContainer
        /// and iterate through the child Controls defined in the SpreadChildControlContainer
        /// using the method GetNextChildControl(Control c). The Sheetview object is used to determine the starting and ending rows and columns needed to check for
        /// visible child objects.</remarks>
        public SpreadChildControlContainer(SheetView sheetView)
        {
            // Subscribes to the root sheet's PropertyChanged so the zoom follows ScaleDimensionX;
            // Detach removes that subscription. The owner is taken from the first view directly,
            // so DoSheetActivating is not hooked here.
            sheet = sheetView;
            if (sheet != null)
            {
                sheet.GetRootSheet().PropertyChanged += new FarPoint.Win.Spread.SheetViewPropertyChangeEventHandler(OnSheetPropertyChanged);
                zoom = sheet.ScaleDimensionX;
                if (sheet.SpreadViews.Count > 0 && ((FarPoint.Win.Spread.SpreadView)sheet.SpreadViews[0]).Owner != null)
                {
                    owner = ((FarPoint.Win.Spread.SpreadView)sheet.SpreadViews[0]).Owner;
                }
            }
            locators = new KeyedItemCollection();
            if (sheet != null)
            {
                name = sheet.SheetName + "_ChildControlContainer";
            }
        }


        /// <summary>
        /// Restores only what GetObjectData wrote, using the same key names. Sheet, owner, anchors
        /// and viewport state stay empty until they are assigned.
        /// </summary>
        protected SpreadChildControlContainer(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            horizontalOffset = info.GetInt32("xOffset");
            verticalOffset = info.GetInt32("yOffset");
            zoom = info.GetSingle("zoom");
            locators = new KeyedItemCollection();
        }

        #endregion

        #region ISerializable Members
        /// <summary>
        /// Used to serialize the SpreadChildControlContainer.
        /// </summary>
        /// <param name="info">The SerializationInfo for the serialized class.</param>
        /// <param name="context">The StreamingContext for the serialized class.</param>
        public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The keys must match the names read by the serialization constructor.
            info.AddValue("xOffset", horizontalOffset);
            info.AddValue("yOffset", verticalOffset);
            info.AddValue("zoom", zoom);
        }

        #endregion
        #region Layout and Painting

        /// <summary>
        /// Checks if the specified child control is inside the given boundaries.
        /// </summary>
        /// <param name="child">The child control being checked.</param>
        /// <param name="topRow">The top boundary.</param>
        /// <param name="leftColumn">The left boundary.</param>
        /// <param name="bottomRow">The bottom boundary.</param>
        /// <param name="rightColumn">The right boundary.</param>
        /// <returns>True if the child control is within the specified bounds.</returns>
        public virtual bool IsChildInView(Control child, int topRow, int leftColumn, int bottomRow, int rightColumn)
        {
            // Only the anchor's start row and start column are compared with the range. A child
            // that starts outside but reaches into the range gives false, and so does a name
            // without an anchor.
            if (child != null)
            {
                ShapeAnchor loc = locators.GetByKey(child.Name);
                if (loc != null
                    && loc.p_a >= topRow && loc.p_a <= bottomRow
                    && loc.p_b >= leftColumn && loc.p_b <= rightColumn)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the control for an anchor whose cells meet the current viewport. That holds when
        /// the start cell is inside (frozen leading rows and columns count as inside), the end cell
        /// is inside, the anchor spans the viewport, or the two ranges overlap. An anchor with all
        /// four indices at -1 is never visible.
        /// </summary>
        private Control GetVisibleChild(ShapeAnchor data)
        {
            if (data != null)
            {
                if (data.p_a == -1 && data.p_e == -1 && data.p_b == -1 && data.p_f == -1)
                    return null;

                if (((data.p_a >= viewTopRow || data.p_a < sheet.FrozenRowCount)
                            && (data.p_a <= viewBottomRow)
                            && ((data.p_b >= viewLeftColumn || data.p_b < sheet.FrozenColumnCount) && (data.p_b <= viewRightColumn)))
                            || ((data.p_e >= viewTopRow) && (data.p_e <= viewBottomRow))
                            && ((data.p_f >= viewLeftColumn) && (data.p_f <= viewRightColumn))
                            || ((data.p_a < viewTopRow) && (data.p_b < viewLeftColumn) && (data.p_e > viewBottomRow) && (data.p_f > viewRightColumn))
                            || ((data.p_a <= viewBottomRow) && (data.p_b <= viewRightColumn) && (data.p_e >= viewTopRow) && (data.p_f >= viewLeftColumn)))
                    return GetChild(data.p_i);
            }
            return null;
        }

        /// <summary>
        /// Steps back from rowIdx past zero-height rows to the nearest visible one. Example: rows 8
        /// and 9 hidden, rowIdx 9 gives 7. It stops at row 0, and returns an index outside the
        /// sheet unchanged.
        /// </summary>
        private int GetLastVisibleRow(int rowIdx)
        {
            int i = rowIdx;
            if (sheet != null)
            {
                while (i > 0 && i < sheet.RowCount && sheet.GetRowHeight(i) == 0)
                {
                    i = i - 1;
                }
            }
            return i;
        }

        /// <summary>
        /// Column counterpart of GetLastVisibleRow, skipping zero-width columns.
        /// </summary>
        private int GetLastVisibleColumn(int colIdx)
        {
            int i = colIdx;
            if (sheet != null)
            {
                while (i > 0 && i < sheet.ColumnCount && sheet.GetColumnWidth(i) == 0)
                {
                    i = i - 1;
                }
            }
            return i;
        }

        /// <summary>
        /// Starts from the row's own height. For an expanded row of a sheet with child relations,
        /// it adds what the owner's view measures for each child sheet of that row.
        /// </summary>
        private int GetRowHeightWithChildren(int rowidx)
        {
            if (sheet == null)
                return 0;

            int h = sheet.GetRowHeight(rowidx);
            if ((sheet.ChildRelationCount > 0) && (sheet.IsRowExpanded(rowidx)))
            {
                FarPoint.Win.Spread.SpreadView sView = null;
                foreach (FarPoint.Win.Spread.SpreadView v in sheet.SpreadViews)
                {
                    if (v.Owner == this.Owner)
                    {
                        sView = v;
                        break;
                    }
                }
                if (sView != null)
                {
                    int xShift = 0;
                    for (int i = 0; i < sheet.ChildRelationCount; i++)
                    {
                        SheetView subSheet = sheet.FindChildView(rowidx, i);
                        if (subSheet != null)
                        {
                            h += sView.MeasureViewWidth(subSheet);
                        }
                    }
                    double zoomFactor = sheet.ScaleDimensionX;
                    h += Convert.ToInt32(Math.Round(xShift / zoomFactor));
                }
            }
            return h;
        }

        /// <summary>
        /// Non-zero only when the sheet has trailing frozen rows and RowPane equals the view's row
        /// viewport count. It then returns the gap between the last scrollable viewport's height
        /// and the scrollable rows that fill it, and painting and hit testing add that gap
        /// vertically.
        /// </summary>
        private int GetYShift(FarPoint.Win.Spread.SpreadView view)
        {
            int yShift = 0;

            if (sheet.FrozenTrailingRowCount > 0 && RowPane == view.GetRowViewportCount())
            {
                float zoomFactor = sheet.ScaleDimensionX;
                int viewportHeight = view.GetViewportHeight(view.GetRowViewportCount() - 1, true);
                int actualH = 0;
                for (int i = sheet.FrozenRowCount; i < sheet.RowCount - sheet.FrozenTrailingRowCount; i++)
                {
                    // Summing stops once the viewport is filled, because the total only matters
                    // relative to viewportHeight.
                    actualH += (int)(GetRowHeightWithChildren(i) * zoomFactor);
                    if (actualH >= viewportHeight)
                    {
                        break;
                    }
                }

                // Rows too short to fill the viewport. Without ScrollBarMaxAlign only the last
                // visible scrollable row counts. Example: viewport 300, rows totalling 220, last
                // row 20: the shift is 280, and with the flag it is 80.
                if (viewportHeight > actualH)
                {
                    if (!view.Owner.ScrollBarMaxAlign)
                    {
                        int h = GetLastVisibleRow(sheet.RowCount - sheet.FrozenTrailingRowCount - 1);
                        if (h < sheet.FrozenRowCount)
                            actualH = 0;
                        else
                            actualH = (int)(GetRowHeightWithChildren(h) * zoomFactor);
                    }
                    yShift = viewportHeight - actualH;
                    return yShift;
                }
                else
                {
                    // Rows that overflow the viewport. With ScrollBarMaxAlign, whole rows are
                    // counted back from the end while they fit. Example: viewport 300 and last
                    // rows 120, 120, 100: the third passes 300 and is taken back, leaving 240 and
                    // a shift of 60.
                    actualH = 0;
                    int i = 0;
                    if (view.Owner.ScrollBarMaxAlign)
                    {
                        for (i = sheet.RowCount - sheet.FrozenTrailingRowCount - 1; i >= sheet.FrozenRowCount; i--)
                        {
                            actualH += (int)(GetRowHeightWithChildren(i) * zoomFactor);
                            if (actualH > viewportHeight)
                            {
                                break;
                            }
                        }
                        if (i >= sheet.FrozenRowCount && actualH > viewportHeight)
                        {
                            actualH -= (int)(GetRowHeightWithChildren(i) * zoomFactor);
                        }
                    }
                    else
                    {
                        int h = GetLastVisibleRow(sheet.RowCount - sheet.FrozenTrailingRowCount - 1);
                        if (h < sheet.FrozenRowCount)
                            actualH = 0;
                        else
                            actualH = (int)(GetRowHeightWithChildren(h) * zoomFactor);
                    }
                    if (viewportHeight > actualH)
                    {
                        yShift = viewportHeight - actualH;
                        return yShift;
                    }
                }
            }

            return yShift;
        }

        /// <summary>
        /// Column counterpart of GetYShift, using column widths, ColumnPane and the trailing frozen
        /// columns, with the same cases and ScrollBarMaxAlign handling.
        /// </summary>
        public int GetXShift(FarPoint.Win.Spread.SpreadView view)
        {
            int xShift = 0;
            if ((sheet.FrozenTrailingColumnCount > 0 && ColumnPane == view.GetColumnViewportCount()))
            {
                float zoomFactor = sheet.ScaleDimensionX;
                int viewportWidth = view.GetViewportWidth(view.GetColumnViewportCount() - 1, true);
                int actualW = 0;
                for (int i = sheet.FrozenColumnCount; i < sheet.ColumnCount - sheet.FrozenTrailingColumnCount; i++)
                {
                    actualW += (int)(sheet.GetColumnWidth(i) * zoomFactor);
                    if (actualW >= viewportWidth)
                    {
                        break;
                    }
                }

                if (viewportWidth > actualW)
                {
                    if (!view.Owner.ScrollBarMaxAlign)
                    {
                        int x = GetLastVisibleColumn(sheet.ColumnCount - sheet.FrozenTrailingColumnCount - 1);
                        if (x < sheet.FrozenColumnCount)
                            actualW = 0;
                        else
                            actualW = (int)(sheet.GetColumnWidth(x) * zoomFactor);
                    }
                    xShift = viewportWidth - actualW;
                    return xShift;
                }
                else
                {
                    actualW = 0;
                    int i = 0;
                    if (view.Owner.ScrollBarMaxAlign)
                    {
                        for (i = sheet.ColumnCount - sheet.FrozenTrailingColumnCount - 1; i >= sheet.FrozenColumnCount; i--)
                        {
                            actualW += (int)(sheet.GetColumnWidth(i) * zoomFactor);
                            if (actualW > viewportWidth)
                            {
                                break;
                            }
                        }
                        if (i >= sheet.FrozenColumnCount && actualW > viewportWidth)
                        {
                            actualW -= (int)(sheet.GetColumnWidth(i) * zoomFactor);
                        }
                    }
                    else
                    {
                        int x = GetLastVisibleColumn(sheet.ColumnCount - sheet.FrozenTrailingColumnCount - 1);
                        if (x < sheet.FrozenColumnCount)
                            actualW = 0;
                        else
                            actualW = (int)(sheet.GetColumnWidth(x) * zoomFactor);
                    }
                    if (viewportWidth > actualW)
                    {
                        xShift = viewportWidth - actualW;
                        return xShift;
                    }
                }
            }
            return xShift;
        }

        /// <summary>
        /// Builds the preview rectangle from the original anchor rectangle and the total pointer
        /// travel since the press; clickPt is not advanced, unlike in DoMove. Edge handles move
        /// their edge and change the size by the opposite amount. Right-to-left swaps the
        /// horizontal roles, and corner handles ignore any axis CanSize excludes.
        /// </summary>
        private void DoResize(int handle, System.Drawing.Point pt)
        {
            RalraNo spread = Owner;
            bool isRTL = spread != null ? spread.RightToLeft == RightToLeft.Yes : false;

            isResizing = true;
            int deltaX = 0;
            int deltaY = 0;
            // Each resized dimension is floored at 5 pixels, so dragging a handle past the
            // opposite edge yields a 5-pixel side.
            int minSizing = 5;
            ShapeAnchor uClientLoc;
            IEmbeddedControlSupport ieSupport = null;
            Rectangle bounds = Rectangle.Empty;
            if (selectedChild != null && selectedChild is IEmbeddedControlSupport)
            {
                uClientLoc = locators.GetByKey(selectedChild.Name);
                if (uClientLoc != null)
                {
                    ieSupport = (IEmbeddedControlSupport)selectedChild;
                    // Example, handle 4 left to right: clickPt.X 200, pointer at 230, deltaX -30,
                    // so the width grows by 30. For handle 3, moving left by 10 gives deltaX 10,
                    // so X drops by 10 and the width grows by 10.
                    switch (handle)
                    {
                        case 0:
                            {
                                if (ieSupport.CanSize != Sizing.Height)
                                    deltaX = this.clickPt.X - pt.X;
                                if (ieSupport.CanSize != Sizing.Width)
                                    deltaY = this.clickPt.Y - pt.Y;
                                if (isRTL)
                                    bounds = new Rectangle(uClientLoc.p_j.X, uClientLoc.p_j.Y - deltaY, uClientLoc.p_j.Width + deltaX < minSizing ? minSizing : uClientLoc.p_j.Width + deltaX, uClientLoc.p_j.Height + deltaY < minSizing ? minSizing : uClientLoc.p_j.Height + deltaY);
                                else
                                    bounds = new Rectangle(uClientLoc.p_j.X - deltaX, uClientLoc.p_j.Y - deltaY, uClientLoc.p_j.Width + deltaX < minSizing ? minSizing : uClientLoc.p_j.Width + deltaX, uClientLoc.p_j.Height + deltaY < minSizing ? minSizing : uClientLoc.p_j.Height + deltaY);
                                break;
                            }

                        case 1:
                            {
                                deltaY = this.clickPt.Y - pt.Y;
                                bounds = new Rectangle(uClientLoc.p_j.X, uClientLoc.p_j.Y - deltaY, uClientLoc.p_j.Width, uClientLoc.p_j.Height + deltaY < minSizing ? minSizing : uClientLoc.p_j.Height + deltaY);

                                break;
                            }

                        case 2:
                            {
                                if (ieSupport.CanSize != Sizing.Height)
                                    deltaX = this.clickPt.X - pt.X;
                                if (ieSupport.CanSize != Sizing.Width)
                                    deltaY = this.clickPt.Y - pt.Y;
                                if (isRTL)
                                    bounds = new Rectangle(uClientLoc.p_j.X + deltaX, uClientLoc.p_j.Y - deltaY, uClientLoc.p_j.Width - deltaX < minSizing ? minSizing : uClientLoc.p_j.Width - deltaX, uClientLoc.p_j.Height + deltaY < minSizing ? minSizing : uClientLoc.p_j.Height + deltaY);
                                else
                                    bounds = new Rectangle(uClientLoc.p_j.X, uClientLoc.p_j.Y - deltaY, uClientLoc.p_j.Width - deltaX < minSizing ? minSizing : uClientLoc.p_j.Width - deltaX, uClientLoc.p_j.Height + deltaY < minSizing ? minSizing : uClientLoc.p_j.Height + deltaY);
                                break;
                            }

                        case 3:
                            {

                                deltaX = this.clickPt.X - pt.X;
                                if (isRTL)
                                    bounds = new Rectangle(uClientLoc.p_j.X, uClientLoc.p_j.Y, uClientLoc.p_j.Width + deltaX < minSizing ? minSizing : uClientLoc.p_j.Width + deltaX, uClientLoc.p_j.Height);
                                else
                                    bounds = new Rectangle(uClientLoc.p_j.X - deltaX, uClientLoc.p_j.Y, uClientLoc.p_j.Width + deltaX < minSizing ? minSizing : uClientLoc.p_j.Width + deltaX, uClientLoc.p_j.Height);

                                break;
                            }

                        case 4:
                            {
                                deltaX = this.clickPt.X - pt.X;
                                if (isRTL)
                                    bounds = new Rectangle(uClientLoc.p_j.X + deltaX, uClientLoc.p_j.Y, uClientLoc.p_j.Width - deltaX < minSizing ? minSizing : uClientLoc.p_j.Width - deltaX, uClientLoc.p_j.Height);
                                else
                                    bounds = new Rectangle(uClientLoc.p_j.X, uClientLoc.p_j.Y, uClientLoc.p_j.Width - deltaX < minSizing ? minSizing : uClientLoc.p_j.Width - deltaX, uClientLoc.p_j.Height);
                                break;
                            }

                        case 5:
                            {

                                if (ieSupport.CanSize != Sizing.Height)
                                    deltaX = this.clickPt.X - pt.X;
                                if (ieSupport.CanSize != Sizing.Width)
                                    deltaY = this.clickPt.Y - pt.Y;
                                if (isRTL)
                                    bounds = new Rectangle(uClientLoc.p_j.X, uClientLoc.p_j.Y, uClientLoc.p_j.Width + deltaX < minSizing ? minSizing : uClientLoc.p_j.Width + deltaX, uClientLoc.p_j.Height - deltaY < minSizing ? minSizing : uClientLoc.p_j.Height - deltaY);
                                else
                                    bounds = new Rectangle(uClientLoc.p_j.X - deltaX, uClientLoc.p_j.Y, uClientLoc.p_j.Width + deltaX < minSizing ? minSizing : uClientLoc.p_j.Width + deltaX, uClientLoc.p_j.Height - deltaY < minSizing ? minSizing : uClientLoc.p_j.Height - deltaY);
                                break;
                            }

                        case 6:
                            {
                                deltaY = this.clickPt.Y - pt.Y;
                                bounds = new Rectangle(uClientLoc.p_j.X, uClientLoc.p_j.Y, uClientLoc.p_j.Width, uClientLoc.p_j.Height - deltaY < minSizing ? minSizing : uClientLoc.p_j.Height - deltaY);

                                break;
                            }

                        case 7:
                            {
                                if (ieSupport.CanSize != Sizing.Height)
                                    deltaX = this.clickPt.X - pt.X;
                                if (ieSupport.CanSize != Sizing.Width)
                                    deltaY = this.clickPt.Y - pt.Y;
                                if (isRTL)
                                    bounds = new Rectangle(uClientLoc.p_j.X + deltaX, uClientLoc.p_j.Y, uClientLoc.p_j.Width - deltaX < minSizing ? minSizing : uClientLoc.p_j.Width - deltaX, uClientLoc.p_j.Height - deltaY < minSizing ? minSizing : uClientLoc.p_j.Height - deltaY);
                                else
                                    bounds = new Rectangle(uClientLoc.p_j.X, uClientLoc.p_j.Y, uClientLoc.p_j.Width - deltaX < minSizing ? minSizing : uClientLoc.p_j.Width - deltaX, uClientLoc.p_j.Height - deltaY < minSizing ? minSizing : uClientLoc.p_j.Height - deltaY);
                                break;
                            }
                    }
                    // The rectangle stays empty only when the handle matched no case, and the
                    // previous preview is then kept.
                    if (!bounds.IsEmpty)
                    {
                        resizeBounds = bounds;
                    }
                    if (owner != null)
                    {
                        owner.Invalidate();
                        owner.Update();
                    }
                }
            }
        }

        /// <summary>
        /// Fills eight 6x6 squares just outside r, scaled by zoom, in resizeHandle order. Example:
        /// r (100,50,40,20) puts handle 0 at (94,44), handle 1 at (117,44) and handle 7 at
        /// (140,70). Middle handles appear only on axes CanSize allows, and a single-axis CanSize
        /// clears the corners. The array needs eight slots.
        /// </summary>
        public virtual void GetGrabHandleRectangles(System.Drawing.Rectangle r, ref Rectangle[] handleRects)
        {
            if (selectedChild != null && (selectedChild is IEmbeddedControlSupport))
            {
                IEmbeddedControlSupport ie = (IEmbeddedControlSupport)selectedChild;
                if (zoom != 1f)
                {
                    r = Rectangle.Round(new RectangleF(r.X * zoom, r.Y * zoom, r.Width * zoom, r.Height * zoom));
                }
                handleRects[0] = new System.Drawing.Rectangle(r.X - 6, r.Y - 6, 6, 6);
                handleRects[1] = System.Drawing.Rectangle.Empty;
                handleRects[2] = new System.Drawing.Rectangle(r.X + r.Width, r.Y - 6, 6, 6);
                handleRects[3] = System.Drawing.Rectangle.Empty;
                handleRects[4] = System.Drawing.Rectangle.Empty;
                handleRects[5] = new System.Drawing.Rectangle(r.X - 6, r.Y + r.Height, 6, 6);
                handleRects[6] = System.Drawing.Rectangle.Empty;
                handleRects[7] = new System.Drawing.Rectangle(r.X + r.Width, r.Y + r.Height, 6, 6);
                if (ie.CanSize != Sizing.Width)
                {
                    handleRects[1] = new System.Drawing.Rectangle(r.X + (r.Width - 6) / 2, r.Y - 6, 6, 6);
                    handleRects[6] = new System.Drawing.Rectangle(r.X + (r.Width - 6) / 2, r.Y + r.Height, 6, 6);
                }
                if (ie.CanSize != Sizing.Height)
                {
                    handleRects[3] = new System.Drawing.Rectangle(r.X - 6, r.Y + (r.Height - 6) / 2, 6, 6);
                    handleRects[4] = new System.Drawing.Rectangle(r.X + r.Width, r.Y + (r.Height - 6) / 2, 6, 6);
                }
                if (ie.CanSize == Sizing.Width || ie.CanSize == Sizing.Height)
                {
                    handleRects[0] = System.Drawing.Rectangle.Empty;
                    handleRects[2] = System.Drawing.Rectangle.Empty;
                    handleRects[5] = System.Drawing.Rectangle.Empty;
                    handleRects[7] = System.Drawing.Rectangle.Empty;
                }
            }
            else
            {
                handleRects[0] = System.Drawing.Rectangle.Empty;
                handleRects[1] = System.Drawing.Rectangle.Empty;
                handleRects[2] = System.Drawing.Rectangle.Empty;
                handleRects[3] = System.Drawing.Rectangle.Empty;
                handleRects[4] = System.Drawing.Rectangle.Empty;
                handleRects[5] = System.Drawing.Rectangle.Empty;
                handleRects[6] = System.Drawing.Rectangle.Empty;
                handleRects[7] = System.Drawing.Rectangle.Empty;
            }
        }

        /// <summary>
        /// Returns the first handle whose square contains pt, or -1. Empty squares contain no
        /// point, so handles that GetGrabHandleRectangles left empty can never be hit.
        /// </summary>
        public virtual int GrabHandleFromPoint(System.Drawing.Point pt)
        {
            Rectangle[] handleRects = new Rectangle[8];
            int ret = -1;
            if (selectedChild != null)
            {
                ShapeAnchor uClientLoc;
                if ((uClientLoc = locators.GetByKey(selectedChild.Name)) != null)
                {
                    System.Drawing.Rectangle r = uClientLoc.p_j;
                    // The anchor rectangle is moved into the same offset space as the adjusted
                    // mouse point before the handles are built.
                    r.Offset(XOffset, YOffset);
                    GetGrabHandleRectangles(r, ref handleRects);
                    for (int i = 0; i < 8; i++)
                    {
                        if (handleRects[i].Contains(pt))
                        {
                            ret = i;
                            break;
                        }
                    }
                }
            }
            return ret;
        }
        public virtual bool PointInGrabHandle(System.Drawing.Point pt)
        {
            if (GrabHandleFromPoint(pt) != -1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Draws the handles as black circles, only in design mode and only when the selected child
        /// can be resized at all. Handles excluded by CanSize are skipped.
        /// </summary>
        public virtual void PaintGrabHandles(Graphics g, System.Drawing.Rectangle r)
        {
            if (!this.designMode)
            {
                return;
            }
            if (!(selectedChild == null) && (selectedChild is IEmbeddedControlSupport))
            {
                IEmbeddedControlSupport ie = (IEmbeddedControlSupport)selectedChild;
                if (ie.CanSize != Sizing.None)
                {
                    Rectangle[] handleRects = new Rectangle[8];
                    GetGrabHandleRectangles(r, ref handleRects);
                    Rectangle outerRect = r;
                    outerRect.Inflate(2, 2);
                    g.DrawEllipse(Pens.Black, handleRects[0]);
                    g.DrawEllipse(Pens.Black, handleRects[2]);
                    g.DrawEllipse(Pens.Black, handleRects[5]);
                    g.DrawEllipse(Pens.Black, handleRects[7]);
                    if (ie.CanSize != Sizing.Width)
                    {
                        g.DrawEllipse(Pens.Black, handleRects[1]);
                        g.DrawEllipse(Pens.Black, handleRects[6]);
                    }
                    if (ie.CanSize != Sizing.Height)
                    {
                        g.DrawEllipse(Pens.Black, handleRects[3]);
                        g.DrawEllipse(Pens.Black, handleRects[4]);
                    }
                }
            }
        }

        /// <summary>
        /// Renders each visible child, plus children anchored in trailing frozen rows or columns,
        /// into a transparent bitmap clipped to the page face, then draws that bitmap onto the PDF.
        /// Around each iteration the active child is taken out of its panel and put back
        /// afterwards.
        /// </summary>
        public virtual void Print(FarPoint.PDF.PdfGraphics gPdf, Rectangle faceRect, float zoomFactor)
        {
            RalraNo spread = Owner;
            bool isRTL = false;
            int mWidth = 0;
            if (spread != null && spread.RightToLeft == RightToLeft.Yes)
            {
                isRTL = true;
                mWidth = faceRect.Width;
            }

            foreach (ShapeAnchor data in locators)
            {
                Control ctl = GetVisibleChild(data);
                if (ctl == null)
                {
                    // Children anchored into trailing frozen rows or columns are printed even when
                    // the viewport test rejects them.
                    if ((sheet.FrozenTrailingRowCount > 0 && data.p_e >= (sheet.RowCount - sheet.FrozenTrailingRowCount)) || (sheet.FrozenTrailingColumnCount > 0 && data.p_f >= (sheet.ColumnCount - sheet.FrozenTrailingColumnCount)))
                        ctl = GetChild(data.p_i);
                }

                Control origCtl = null;
                if (owner != null && owner != null && owner.ActiveChildControl != null)
                {
                    origCtl = owner.ActiveChildControl;
                }
                if (origCtl != null)
                {
                    EmbedChildInPanel(origCtl, false);
                }
                if (ctl != null && ctl is IEmbeddedControlSupport)
                {
                    // Control bounds are scaled by zoomFactor and shifted by the face origin minus
                    // the scaled scroll totals. Zero-sized controls are skipped.
                    RectangleF clientRect = new Rectangle(ctl.Location, ctl.Size);
                    Rectangle tempRect = new Rectangle(ctl.Location, ctl.Size);
                    if (tempRect.Width != 0 && tempRect.Height != 0)
                    {
                        int mXShift = (int)(scrollX * zoomFactor);
                        int mYShift = (int)(scrollY * zoomFactor);
                        clientRect.X *= zoomFactor;
                        clientRect.Y *= zoomFactor;
                        clientRect.Width *= zoomFactor;
                        clientRect.Height *= zoomFactor;
                        clientRect.Offset(faceRect.X - mXShift, faceRect.Y - mYShift);


                        Rectangle mXlsRect = new Rectangle(faceRect.X, faceRect.Y, faceRect.Width, faceRect.Height);
                        Rectangle mActualRect = Rectangle.Truncate(clientRect);
                        // Only children that intersect the face are drawn, and the intersection
                        // with the face becomes the bitmap size.
                        if (mXlsRect.IntersectsWith(mActualRect))
                        {
                            mActualRect.Width += 5;
                            mActualRect.Height += 5;
                            int mXshiftTemp = mXlsRect.X - mXShift;
                            int mYshiftTemp = mXlsRect.Y - mYShift;

                            mXlsRect.Intersect(mActualRect);

                            // Under right-to-left the drawn area is mirrored inside the face.
                            // Example: face X 10, width 500, area X 60 and width 100: X becomes 20
                            // + (500 - 60 - 100) = 360.
                            if (isRTL)
                            {
                                mXlsRect.X = 2 * faceRect.X + (faceRect.Width - mXlsRect.X - mXlsRect.Width);
                            }


                            // Premultiplied 32-bit bitmap, first filled with the helper's
                            // transparent color, so only the control's own painting covers it.
                            using (Bitmap bmp = new Bitmap(mXlsRect.Width, mXlsRect.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb))
                            {
                                Color mSheetColor = global::DrawingHelper.TransparentColor;
                                using (Graphics g = Graphics.FromImage(bmp))
                                {

                                    g.FillRectangle(new SolidBrush(mSheetColor), 0, 0, bmp.Width, bmp.Height);
                                    if (isRTL)
                                    {
                                        if (mXShift == 0)
                                            g.TranslateTransform(mXshiftTemp - mXlsRect.X, mYshiftTemp - mXlsRect.Y);
                                        else
                                            g.TranslateTransform(-mXshiftTemp - mXlsRect.X, mYshiftTemp - mXlsRect.Y);
                                        g.TranslateTransform(faceRect.Width - (2 * (tempRect.Left) + tempRect.Width) * zoomFactor, 0);
                                    }
                                    else
                                    {
                                        g.TranslateTransform(mXshiftTemp - mXlsRect.X, mYshiftTemp - mXlsRect.Y);
                                    }
                                    g.ScaleTransform(zoomFactor, zoomFactor);
                                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                                    Appearance cellAppear = new Appearance();
                                    bool rvFlag = false, dvFlag = false;
                                    object cellValue = null;
                                    // The anchor's start-cell appearance and value go to
                                    // ControlPaint along with the print setting, so the child
                                    // renders with that cell's style.
                                    this.SheetView.GetCellAppearance(data.p_a, data.p_b, out cellAppear, out cellValue, out rvFlag, out dvFlag);
                                    ((IEmbeddedControlSupport)ctl).ControlPaint(g, tempRect, cellAppear, cellValue, rvFlag, dvFlag, this.SheetView.PrintInfo.p_i);

                                }

                                // The bitmap goes through a GIF stream and
                                // DrawingHelper.MakeTransparentGif before the result is drawn at
                                // the clipped area's position on the PDF page.
                                MemoryStream stream = new MemoryStream();
                                bmp.Save(stream, System.Drawing.Imaging.ImageFormat.Gif);
                                Image mImg = Image.FromStream(global::DrawingHelper.MakeTransparentGif(stream));
                                gPdf.DrawImage(mImg, mXlsRect.X, mXlsRect.Y);
                                stream.Dispose();
                                stream = null;

                            }


                        }
                    }
                }
                if (origCtl != null)
                {
                    EmbedChildInPanel(origCtl, true);
                }

            }
        }
        /// <summary>
        /// Paints the children for print or preview. For a selected child it then draws, in
        /// scrolled coordinates, a dotted gray frame with a translucent highlight and handles when
        /// idle. During a drag it draws a dashed outline at moveLocation or at resizeBounds
        /// instead.
        /// </summary>
        public virtual void Print(Graphics g, System.Drawing.Rectangle rectangle, float zoom)
        {

            PrintChildren(g, rectangle, zoom);
            if (selectedChild != null)
            {
                ShapeAnchor uClientLoc;
                if ((uClientLoc = locators.GetByKey(selectedChild.Name)) != null)
                {
                    if (isMoving == false && isResizing == false)
                    {
                        int x = uClientLoc.p_j.X - scrollX;
                        int y = uClientLoc.p_j.Y - scrollY;
                        Pen pen = new Pen(Color.Gray, 1f);
                        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                        g.DrawRectangle(pen, x - 1, y - 1, uClientLoc.p_j.Width + 2, uClientLoc.p_j.Height + 2);
                        pen.Dispose();

                        g.FillRectangle(new SolidBrush(Color.FromArgb(64, SystemColors.Highlight)), x, y, uClientLoc.p_j.Width, uClientLoc.p_j.Height);
                        PaintGrabHandles(g, uClientLoc.p_j);
                    }
                    else if (isMoving == true && !(moveLocation.IsEmpty) && isResizing == false)
                    {
                        Pen pen = new Pen(Color.Black, 1f);
                        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        g.DrawRectangle(pen, moveLocation.X - 1, moveLocation.Y - 1, uClientLoc.p_j.Width + 2, uClientLoc.p_j.Height + 2);
                        pen.Dispose();
                    }
                    else if (isResizing == true && !(resizeBounds.IsEmpty) && isMoving == false)
                    {
                        Pen pen = new Pen(Color.Black, 1f);
                        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        g.DrawRectangle(pen, resizeBounds.X - 1, resizeBounds.Y - 1, resizeBounds.Width + 2, resizeBounds.Height + 2);
                        pen.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// For a zoom other than 1, children are painted unscaled into an offscreen bitmap that is
        /// then stretched onto g. At zoom 1 they are drawn straight onto g after shifting by the
        /// scroll totals. Under right-to-left each child gets a mirroring transform that is undone
        /// after it is painted.
        /// </summary>
        protected virtual void PrintChildren(Graphics g, Rectangle faceRect, float zoomF)
        {
            RalraNo spread = Owner;
            bool IsRTL = false;
            int mWidth = 0;
            if (spread != null && spread.RightToLeft == RightToLeft.Yes)
            {
                IsRTL = true;
                mWidth = faceRect.Width;
            }
            Graphics gs = g;
            Bitmap bmp = null;
            if (g == null) return;
            if (zoomF != 1)
            {
                if (zoomF < 1)
                {
                    // Below 1 the bitmap covers face/zoom pixels so the unscaled content fits, and
                    // drawing it into the face shrinks it. Example: a 400x300 face at 0.5 gives an
                    // 800x600 bitmap.
                    if (faceRect.Width / zoomF == 0 || faceRect.Height / zoomF == 0)
                        return;
                    bmp = new Bitmap((int)(faceRect.Width / zoomF), (int)(faceRect.Height / zoomF));
                    if (bmp != null)
                    {
                        gs = Graphics.FromImage(bmp);
                        gs.FillRectangle(Brushes.Transparent, 0, 0, (int)(faceRect.Width / zoomF), (int)(faceRect.Height / zoom));
                    }
                }
                else
                {
                    if (faceRect.Width == 0 || faceRect.Height == 0)
                        return;
                    bmp = new Bitmap(faceRect.Width, faceRect.Height);
                    if (bmp != null)
                    {
                        gs = Graphics.FromImage(bmp);
                        gs.FillRectangle(Brushes.Transparent, 0, 0, faceRect.Width, faceRect.Height);
                    }
                }
                if (gs != null)
                {
                    if (IsRTL)
                    {
                        // Under right-to-left the horizontal scroll translation is positive
                        // because X is mirrored.
                        gs.TranslateTransform(scrollX / zoomF, -scrollY / zoomF);
                    }
                    else
                    {
                        gs.TranslateTransform(-scrollX / zoomF, -scrollY / zoomF);
                    }
                }
            }
            else
            {
                gs = g;
                if (IsRTL)
                {
                    gs.TranslateTransform(scrollX, -scrollY);
                }
                else
                {
                    gs.TranslateTransform(-scrollX, -scrollY);
                }
            }
            Control activeControl = null;
            if (owner != null && owner != null && owner.ActiveChildControl != null)
            {
                activeControl = owner.ActiveChildControl;
            }
            foreach (ShapeAnchor data in locators)
            {
                Control ctl = GetVisibleChild(data);
                if (ctl == null)
                {
                    if ((sheet.FrozenTrailingRowCount > 0 && data.p_e >= (sheet.RowCount - sheet.FrozenTrailingRowCount)) || (sheet.FrozenTrailingColumnCount > 0 && data.p_f >= (sheet.ColumnCount - sheet.FrozenTrailingColumnCount)))
                        ctl = GetChild(data.p_i);
                }


                if (ctl != null && ctl is IEmbeddedControlSupport)
                {
                    Rectangle bounds = new Rectangle(ctl.Location, ctl.Size);
                    // An embedded child's location is relative to the panel, so the size and
                    // location saved in the panel Tag are used instead.
                    if ((ctl == activeControl) && activePanel != null && activePanel.Tag != null)
                    {
                        ChildState panelInfo = (activePanel.Tag as ChildState);
                        bounds = new Rectangle(panelInfo.Location, panelInfo.Size);
                    }

                    if (bounds.Width == 0 || bounds.Height == 0)
                        continue;
                    Appearance cellAppear = new Appearance();
                    bool rvFlag = false, hvFlag = false;
                    object cellValue = null;
                    this.SheetView.GetCellAppearance(data.p_a, data.p_b, out cellAppear, out cellValue, out rvFlag, out hvFlag);
                    // Children print in grayscale when the print settings turn color off.
                    cellAppear.IsGrayscale = !this.SheetView.PrintInfo.ShowColor;
                    if (IsRTL)
                    {
                        // Example: face width 500, left 100, width 50 at zoom 1 shifts by 249, so
                        // the child spans 349 to 399. The same amount is translated back after
                        // painting.
                        gs.TranslateTransform(mWidth - (2 * (bounds.Left) + bounds.Width + 1) * zoomF, 0);
                    }
                    // The clip is saved and restored around ControlPaint, so a child's clipping
                    // cannot affect the next child.
                    Region clipRegion = gs.Clip;
                    ((IEmbeddedControlSupport)ctl).ControlPaint(gs, bounds, cellAppear, cellValue, false, hvFlag, this.SheetView.PrintInfo.p_i);
                    gs.SetClip(clipRegion, System.Drawing.Drawing2D.CombineMode.Replace);
                    if (IsRTL)
                    {
                        gs.TranslateTransform((2 * (bounds.Left) + bounds.Width + 1) * zoomF - mWidth, 0);
                    }
                }

            }
            // Copies the offscreen bitmap onto g, scaled to the face, then disposes the offscreen
            // Graphics and bitmap. At zoom 1 gs is the caller's g and is not disposed.
            if (zoomF != 1)
            {
                if (zoomF < 1)
                {
                    Rectangle srcRect = new Rectangle(0, 0, (int)(faceRect.Width / zoomF), (int)(faceRect.Height / zoomF));
                    Rectangle destRect = new Rectangle(0, 0, faceRect.Width, faceRect.Height);
                    if (bmp != null)
                    {
                        g.DrawImage(bmp, destRect, srcRect, GraphicsUnit.Pixel);
                    }
                }
                else
                {
                    Rectangle srcRect = new Rectangle(0, 0, faceRect.Width, faceRect.Height);
                    Rectangle destRect = new Rectangle(0, 0, (int)(faceRect.Width * zoomF), (int)(faceRect.Height * zoomF));
                    if (bmp != null)
                    {
                        g.DrawImage(bmp, destRect, srcRect, GraphicsUnit.Pixel);
                    }
                }
                if (gs != null)
                    gs.Dispose();
                if (bmp != null)
                    bmp.Dispose();

            }
        }


        /// <summary>
        /// Paints this SpreadChildControlContainer.
        /// </summary>
        /// <param name="g">The graphic object to draw on.</param>
        /// <param name="r">The rectangle to draw within.</param>
        public void Paint (Graphics g, Rectangle r)
        {
            // Paints all children through PaintChildren and then, unless printing, draws the
            // selection feedback for the selected child in the same scrolled and shifted space.
            // Each TranslateTransform applied here is reversed before returning, so the caller's
            // Graphics keeps its transform.
            RalraNo spread = Owner;
            bool IsRTL = false;
            int mWidth = 0;
            int oldXOffset = this.XOffset;
            if (spread != null && spread.RightToLeft == RightToLeft.Yes)
            {
                IsRTL = true;
                mWidth = spread.GetRootWorkbook().GetViewportWidth(this.columnPane, true);
            }
            PaintChildren(g, r);

            if (isPrinting)
            {
                return;
            }

            if ((selectedChild != null))
            {
                int xShift = 0;
                int yShift = 0;
                GetShifts(ref xShift, ref yShift);
                if (IsRTL)
                {
                    // The translation uses the scroll totals plus the trailing frozen shifts, so
                    // the anchor rectangles land where PaintChildren drew the child.
                    g.TranslateTransform(this.scrollX + xShift, -(this.scrollY + yShift));
                }
                else
                {
                    g.TranslateTransform(-(this.scrollX + xShift), -(this.scrollY + yShift));
                }
                ShapeAnchor uClientLoc = locators.GetByKey((selectedChild != null) ? selectedChild.Name : "");

                if (uClientLoc != null)
                {
                    Rectangle bounds = uClientLoc.p_j;
                    bounds.Offset(XOffset, YOffset);
                    if (IsRTL)
                    {
                        // Mirrors the selection frame across the viewport width, expressed in
                        // unzoomed units; the opposite translation follows after drawing.
                        g.TranslateTransform(mWidth / zoom - (2 * (bounds.X) + bounds.Width - 2 * oldXOffset), 0);
                    }
                    RectangleF zoomedBounds = zoom != 1f ?
                        new RectangleF(bounds.X * zoom,
                                      bounds.Y * zoom,
                                      bounds.Width * zoom,
                                      bounds.Height * zoom) : bounds;

                    if (!(isMoving) && !(isResizing))
                    {
                        Pen pen = new Pen(Color.Gray, 1f);
                        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

                        g.DrawRectangle(pen, zoomedBounds.X - 1, zoomedBounds.Y - 1, zoomedBounds.Width + 2, zoomedBounds.Height + 2);

                        pen.Dispose();
                        g.FillRectangle(new SolidBrush(Color.FromArgb(64, SystemColors.Highlight)), zoomedBounds);
                        // Handles receive the unscaled rectangle because GetGrabHandleRectangles
                        // applies the zoom itself.
                        PaintGrabHandles(g, bounds);
                    }
                    else if (isMoving && !(moveLocation.IsEmpty) && !(isResizing))
                    {
                        // Dashed outline one pixel outside the child's size at moveLocation,
                        // scaled by zoom and then shifted by the cell-area offsets.
                        Rectangle bounds2 = zoom != 1f ?
                            Rectangle.Round(new RectangleF(moveLocation.X * zoom - 1,
                                      moveLocation.Y * zoom - 1,
                                      uClientLoc.p_j.Width * zoom + 2,
                                      uClientLoc.p_j.Height * zoom + 2)) : new Rectangle(moveLocation.X - 1,
                                      moveLocation.Y - 1,
                                      uClientLoc.p_j.Width + 2,
                                      uClientLoc.p_j.Height + 2);
                        Pen pen = new Pen(Color.Black, 1f);
                        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        bounds2.Offset(XOffset, YOffset);
                        g.DrawRectangle(pen, bounds2);
                        pen.Dispose();
                    }
                    else if ((isResizing) && !(resizeBounds.IsEmpty) && !(isMoving))
                    {
                        // Same outline for the resize preview, built from resizeBounds.
                        Rectangle bounds3 = zoom != 1f ? Rectangle.Round(new RectangleF(resizeBounds.X * zoom - 1,
                                      resizeBounds.Y * zoom - 1,
                                      resizeBounds.Width * zoom + 2,
                                      resizeBounds.Height * zoom + 2)) : new Rectangle(resizeBounds.X - 1,
                                      resizeBounds.Y - 1,
                                      resizeBounds.Width + 2,
                                      resizeBounds.Height + 2);
                        Pen pen = new Pen(Color.Black, 1f);
                        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        bounds3.Offset(XOffset, YOffset);
                        g.DrawRectangle(pen, bounds3);
                        pen.Dispose();
                    }

                    if (IsRTL)
                    {
                        g.TranslateTransform(2 * (bounds.X) + bounds.Width - 2 * oldXOffset - mWidth / zoom, 0);
                    }
                }

                if (IsRTL)
                {
                    g.TranslateTransform(-(this.scrollX + xShift), (this.scrollY + yShift));
                }
                else
                {
                    g.TranslateTransform((this.scrollX + xShift), (this.scrollY + yShift));
                }
            }
        }

        /// <summary>
        /// Finds the owner's view of this container's sheet and computes both trailing frozen
        /// shifts from it. The refs stay unchanged when there is no sheet or no matching view.
        /// </summary>
        private void GetShifts(ref int xShift, ref int yShift)
        {
            if (this.SheetView != null)
            {
                FarPoint.Win.Spread.SpreadView sView = null;
                foreach (FarPoint.Win.Spread.SpreadView v in this.SheetView.SpreadViews)
                {
                    if (v.Owner == this.Owner)
                    {
                        sView = v;
                        break;
                    }
                }
                if (sView != null)
                {
                    yShift = GetYShift(sView);
                    xShift = GetXShift(sView);
                }
            }
        }

        /// <summary>
        /// Positions children by their anchor rectangles plus the cell-area offsets (skipped while
        /// isPrinting), shifted by the scroll totals and trailing frozen shifts. Each child is
        /// clipped to its own rectangle and painted through ControlPaint at the sheet's scale. At
        /// zoom 1 the caller's Graphics state is saved and restored; otherwise painting goes
        /// through an offscreen bitmap.
        /// </summary>
        protected virtual void PaintChildren(Graphics g, Rectangle faceRect)
        {
            RalraNo spread = Owner;
            bool IsRTL = false;
            int mWidth = 0;
            int oldXOffset = this.XOffset;
            if (spread != null && spread.RightToLeft == RightToLeft.Yes)
            {
                IsRTL = true;
                mWidth = faceRect.Width;
            }

            int xShift = 0;
            int yShift = 0;
            GetShifts(ref xShift, ref yShift);

            Graphics gs = g;
            System.Drawing.Drawing2D.GraphicsState origState = null;
            Bitmap bmp = null;
            if (g == null) return;
            if (zoom != 1)
            {
                if (zoom < 1)
                {
                    if (faceRect.Width / zoom == 0 || faceRect.Height / zoom == 0)
                        return;
                    bmp = new Bitmap((int)(faceRect.Width / zoom), (int)(faceRect.Height / zoom));
                    if (bmp != null)
                    {
                        gs = Graphics.FromImage(bmp);
                        gs.FillRectangle(Brushes.Transparent, 0, 0, (int)(faceRect.Width / zoom), (int)(faceRect.Height / zoom));
                    }
                }
                else
                {
                    if (faceRect.Width == 0 || faceRect.Height == 0)
                        return;
                    bmp = new Bitmap(faceRect.Width, faceRect.Height);
                    if (bmp != null)
                    {
                        gs = Graphics.FromImage(bmp);
                        gs.FillRectangle(Brushes.Transparent, 0, 0, faceRect.Width, faceRect.Height);
                    }
                }
                if (gs != null)
                {
                    if (IsRTL)
                    {
                        // Inside the bitmap the shifts, measured in zoomed pixels, are divided by
                        // zoom, while the scroll totals are already unscaled.
                        gs.TranslateTransform(this.scrollX + xShift / zoom, -(this.scrollY + yShift / zoom));
                    }
                    else
                    {
                        gs.TranslateTransform(-(this.scrollX + xShift / zoom), -(this.scrollY + yShift / zoom));
                    }
                }
            }
            else
            {
                gs = g;
                origState = g.Save();
                if (IsRTL)
                {
                    gs.TranslateTransform(this.scrollX + xShift, -(this.scrollY + yShift));
                }
                else
                {
                    gs.TranslateTransform(-(this.scrollX + xShift), -(this.scrollY + yShift));
                }
            }
            Control activeControl = null;
            if (owner != null && owner != null && owner.ActiveChildControl != null)
            {
                activeControl = owner.ActiveChildControl;
            }
            for (int i = 0; i < locators.Count; i++)
            {
                ShapeAnchor data = locators[i];

                Control ctl = GetVisibleChild(data);
                if (ctl == null)
                {
                    if ((sheet.FrozenTrailingRowCount > 0 && data.p_e >= (sheet.RowCount - sheet.FrozenTrailingRowCount)) || (sheet.FrozenTrailingColumnCount > 0 && data.p_f >= (sheet.ColumnCount - sheet.FrozenTrailingColumnCount)))
                        ctl = GetChild(data.p_i);
                }
                if (ctl != null && ctl is IEmbeddedControlSupport)
                {
                    Rectangle bounds = data.p_j;
                    if (!isPrinting)
                    {
                        bounds.Offset(XOffset, YOffset);
                    }

                    if (bounds.Width == 0 || bounds.Height == 0)
                        continue;

                    Appearance cellAppear = new Appearance();
                    bool rvFlag = false, hvFlag = false;
                    object cellValue = null;
                    // Anchors whose start cell lies beyond the sheet's current row or column count
                    // are skipped, so GetCellAppearance is only asked for cells inside the sheet.
                    if (data.p_a < this.SheetView.RowCount && data.p_b < this.SheetView.ColumnCount)
                    {
                        this.SheetView.GetCellAppearance(data.p_a, data.p_b, out cellAppear, out cellValue, out rvFlag, out hvFlag);
                        if (IsRTL)
                        {
                            gs.TranslateTransform(mWidth / zoom - (2 * (bounds.Left) + bounds.Width - 2 * (oldXOffset)), 0);
                        }
                        // Children entirely outside the current clip bounds are not painted.
                        if (gs.ClipBounds.IntersectsWith(bounds))
                        {
                            Region clipRegion = gs.Clip;
                            gs.IntersectClip(bounds);
                            ((IEmbeddedControlSupport)ctl).ControlPaint(gs, bounds, cellAppear, cellValue, rvFlag, hvFlag, this.SheetView.ScaleDimensionX);
                            gs.SetClip(clipRegion, System.Drawing.Drawing2D.CombineMode.Replace);
                        }
                        if (IsRTL)
                        {
                            gs.TranslateTransform((2 * (bounds.Left) + bounds.Width - 2 * (oldXOffset)) - mWidth / zoom, 0);
                        }
                    }
                }
            }

            if (zoom != 1)
            {
                if (zoom < 1)
                {
                    Rectangle srcRect = new Rectangle(0, 0, (int)(faceRect.Width / zoom), (int)(faceRect.Height / zoom));
                    Rectangle destRect = new Rectangle(0, 0, faceRect.Width, faceRect.Height);
                    if (bmp != null)
                    {
                        g.DrawImage(bmp, destRect, srcRect, GraphicsUnit.Pixel);
                    }
                }
                else
                {
                    Rectangle srcRect = new Rectangle(0, 0, faceRect.Width, faceRect.Height);
                    Rectangle destRect = new Rectangle(0, 0, (int)(faceRect.Width * zoom), (int)(faceRect.Height * zoom));
                    if (bmp != null)
                    {
                        g.DrawImage(bmp, destRect, srcRect, GraphicsUnit.Pixel);
                    }
                }
                if (gs != null)
                    gs.Dispose();
                if (bmp != null)
                    bmp.Dispose();

            }
            if (origState != null)
                g.Restore(origState);
        }
        #endregion

        #region Handlers

        /// <summary>
        /// Runs when a child's size or location changes outside EmbedChildInPanel. The anchor is
        /// rebuilt from the control's new bounds and childControlChanged reports the old and new
        /// cell ranges. The end cell counts only when the remaining offset into it is positive.
        /// Example: start (2,1), end (4,3), offsets 10 and 0 give 3 rows by 2 columns.
        /// </summary>
        private void OnChildBoundsChanged(object sender, System.EventArgs e)
        {
            if (owner != null && sender is Control && !(isEmbedding))
            {
                Control ctl = (Control)sender;
                ShapeAnchor loc = locators.GetByKey(ctl.Name);
                if (loc != null)
                {
                    FarPoint.Win.Spread.Model.CellRange oldRange = new FarPoint.Win.Spread.Model.CellRange(loc.p_a, loc.p_b, loc.p_e - loc.p_a + (loc.p_g > 0 ? 1 : 0), loc.p_f - loc.p_b + (loc.p_h > 0 ? 1 : 0));
                    RemoveChildLocator(ctl);
                    AddChildLocator(ctl);
                    loc = locators.GetByKey(ctl.Name);
                    FarPoint.Win.Spread.Model.CellRange newRange = new FarPoint.Win.Spread.Model.CellRange(loc.p_a, loc.p_b, loc.p_e - loc.p_a + (loc.p_g > 0 ? 1 : 0), loc.p_f - loc.p_b + (loc.p_h > 0 ? 1 : 0));
                    FireChildControlChanged(this, new ObjectChangedEventArgs(oldRange, newRange, ctl));
                }
            }
        }
        /// <summary>
        /// Moves scrollY and scrollX after a change of top row or left column. Moving forward adds
        /// the rows passed, and returning to 0 resets the total. A new index smaller than the
        /// distance moved back triggers a fresh sum; otherwise the rows exposed again are
        /// subtracted. A negative old index leaves that axis alone, and nothing happens without
        /// children.
        /// </summary>
        private void UpdateScrollOffsets(int oldTopRow, int oldLeftCol)
        {
            if (locators.Count == 0)
                return;
            if (oldTopRow >= 0)
            {
                if (TopRow > oldTopRow)
                {
                    // Example: old top row 10, new 8 subtracts rows 8 and 9. Old 10, new 3 resums
                    // rows 0 to 2, because 3 is less than the 7 rows moved back.
                    for (int i = oldTopRow; i < TopRow; i++)
                    {
                        scrollY += sheet.GetRowHeight(i);
                    }
                }
                else if (TopRow == 0)
                {
                    scrollY = 0;
                }
                else if (TopRow < (oldTopRow - TopRow))
                {
                    scrollY = 0;
                    for (int i = 0; i < TopRow; i++)
                    {
                        scrollY += sheet.GetRowHeight(i);
                    }
                }
                else
                {
                    for (int i = TopRow; i < oldTopRow; i++)
                    {
                        scrollY -= sheet.GetRowHeight(i);
                    }
                }
            }
            if (oldLeftCol >= 0)
            {
                if (LeftColumn > oldLeftCol)
                {
                    for (int i = oldLeftCol; i < LeftColumn; i++)
                    {
                        scrollX += sheet.GetColumnWidth(i);
                    }
                }
                else if (LeftColumn == 0)
                {
                    scrollX = 0;
                }
                else if (LeftColumn < (oldLeftCol - LeftColumn))
                {
                    scrollX = 0;
                    for (int i = 0; i < LeftColumn; i++)
                    {
                        scrollX += sheet.GetColumnWidth(i);
                    }
                }
                else
                {
                    for (int i = LeftColumn; i < oldLeftCol; i++)
                    {
                        scrollX -= sheet.GetColumnWidth(i);
                    }
                }
            }
        }


        #endregion

        #region Locators
        /// <summary>
        /// Re-derives every named owner control's anchor with no extra shift, using the current
        /// offsets.
        /// </summary>
        private bool UpdateLocators(Control ctl, int deltaX, int deltaY)
        {
            return UpdateLocator(ctl, deltaX, deltaY, false, 0, 0);
        }

        /// <summary>
        /// A null control makes it recurse over every named owner control. Otherwise it recomputes
        /// the start and end cells from the control's bounds moved back by the offsets, then shifts
        /// the stored rectangle by deltaX and deltaY minus the offset. Returns false when a corner
        /// has a negative offset, because the cell lookup then leaves its index at -1.
        /// </summary>
        private bool UpdateLocator(Control ctl, int deltaX, int deltaY, bool isViewDimension, int oldXOffset, int oldYOffset)
        {
            bool ret = true;
            if (ctl == null)
            {
                if (owner != null)
                {
                    foreach (Control c in owner.Controls)
                    {
                        if (c.Name.Length > 0)
                        {
                            ret |= UpdateLocator(c, deltaX, deltaY, isViewDimension, oldXOffset, oldYOffset);
                        }
                    }
                }
            }
            else
            {
                ShapeAnchor loc = locators.GetByKey(ctl.Name);
                if (loc != null)
                {
                    int r = -1, c = -1;
                    int h = 0, w = 0;
                    bool isActive = owner != null ? ReferenceEquals(owner.ActiveChildControl, ctl) : false;
                    System.Drawing.Rectangle bounds = new Rectangle(ctl.Location, ctl.Size);
                    // With isViewDimension the offsets in force before the change are used;
                    // otherwise the current ones.
                    if (isViewDimension)
                        bounds.Offset(-oldXOffset, -oldYOffset);
                    else
                        bounds.Offset(-XOffset, -YOffset);
                    // For the active child the control's own bounds replace the stored rectangle
                    // before the cell lookup.
                    if (isActive)
                    {
                        loc.p_j = bounds;
                    }

                    GetRowLocatorIndex(bounds.Top, ref r, ref h);
                    GetColumnLocatorIndex(bounds.Left, ref c, ref w);
                    if (r >= 0)
                    {
                        loc.p_a = r;
                    }
                    else
                    {
                        return false;
                    }
                    loc.p_c = h;
                    if (c >= 0)
                    {
                        loc.p_b = c;
                    }
                    else
                    {
                        return false;
                    }
                    loc.p_d = w;
                    GetRowLocatorIndex(bounds.Top + bounds.Height, ref r, ref h);
                    GetColumnLocatorIndex(bounds.Left + bounds.Width, ref c, ref w);

                    if (r >= 0)
                    {
                        loc.p_e = r;
                    }
                    else
                    {
                        return false;
                    }
                    loc.p_g = h;
                    if (c >= 0)
                    {
                        loc.p_f = c;
                    }
                    else
                    {
                        return false;
                    }
                    loc.p_h = w;


                    // The active child is moved as a control and its rectangle follows it. Other
                    // children only have the stored rectangle shifted, since they are painted from
                    // it.
                    if (isActive)
                    {
                        if (isViewDimension)
                            ctl.Location = new Point(ctl.Left - oldXOffset + deltaX, ctl.Top - oldYOffset + deltaY);
                        else
                            ctl.Location = new Point(ctl.Left - XOffset + deltaX, ctl.Top - YOffset + deltaY);
                        loc.p_j = new Rectangle(ctl.Location, ctl.Size);
                    }
                    else
                    {
                        if (isViewDimension)
                            loc.p_j = new Rectangle(loc.p_j.Left - oldXOffset + deltaX, loc.p_j.Top - oldYOffset + deltaY, loc.p_j.Width, loc.p_j.Height);
                        else
                            loc.p_j = new Rectangle(loc.p_j.Left - XOffset + deltaX, loc.p_j.Top - YOffset + deltaY, loc.p_j.Width, loc.p_j.Height);
                    }
                }
            }
            return ret;
        }


        /// <summary>
        /// Maps a pixel offset from the sheet top to the view row containing it and the distance
        /// into that row; hidden rows add no height. Example: heights 20, 30, 25 and offset 40 give
        /// row 1 with 20 pixels into it. An offset on a boundary belongs to the next row, and past
        /// the end gives the last row.
        /// </summary>
        internal void GetRowLocatorIndex(int offset, ref int row, ref int restOffset)
        {
            int curOffset = 0;
            int prevOffset = 0;
            // A negative offset leaves both refs untouched, so callers keep whatever values they
            // passed in.
            if (offset < 0)
                return;
            row = 0;
            restOffset = 0;
            int i = 0;
            while (i < sheet.RowCount && curOffset <= offset)
            {
                prevOffset = curOffset;
                int actualRowIndex = sheet.GetModelRowFromViewRow(i);
                if (sheet.RowAxisModel.GetVisible(actualRowIndex))
                {
                    curOffset += sheet.RowAxisModel.GetSize(actualRowIndex);
                }
                i++;
            }

            row = i - 1;
            restOffset = Math.Abs(prevOffset - offset);
        }

        /// <summary>
        /// Column counterpart of GetRowLocatorIndex. It adds GetColumnWidth for each column index,
        /// with no separate visibility check.
        /// </summary>
        internal void GetColumnLocatorIndex(int offset, ref int col, ref int restOffset)
        {
            int curOffset = 0;
            int prevOffset = 0;
            if (offset < 0)
                return;
            col = 0;
            restOffset = 0;
            int i = 0;
            while (i < sheet.ColumnCount && curOffset <= offset)
            {
                prevOffset = curOffset;
                curOffset += sheet.GetColumnWidth(i);
                i++;
            }

            col = i - 1;
            restOffset = Math.Abs(prevOffset - offset);
        }

        /// <summary>
        /// Keeps the zoom equal to the sheet's ScaleDimensionX after any property change of the
        /// root sheet.
        /// </summary>
        private void OnSheetPropertyChanged(object sender, FarPoint.Win.Spread.SheetViewPropertyChangeEventArgs e)
        {
            if (sheet.ScaleDimensionX != zoom)
            {
                float delta = sheet.ScaleDimensionX - zoom;
                delta++;
                zoom = sheet.ScaleDimensionX;
            }
        }

        /// <summary>
        /// Shifts every embedded child whose top lies below the insertion point down by the total
        /// height of the inserted rows. The point is summed from TopRow, starting at scrollY, when
        /// row is below the top row, and from row 0 otherwise. Example: two inserted rows of 20
        /// move those children 40 pixels down.
        /// </summary>
        internal void OnRowsInserted(int row, int count)
        {
            if (locators.Count == 0)
                return;
            int rowOffset = 0;
            int rindx = 0;
            if (row > TopRow)
            {
                rowOffset = scrollY;
                rindx = TopRow;
            }
            for (int i = rindx; i < row; i++)
            {
                rowOffset += sheet.GetRowHeight(i);
            }
            int sumRowOffset = 0;
            for (int i = 0; i < count; i++)
            {
                sumRowOffset += sheet.GetRowHeight(row + i);
            }
            // The active child is deactivated first so it is back among the owner's controls and
            // is shifted with the rest. suppressUpdate avoids a synchronous repaint halfway
            // through.
            suppressUpdate = true;
            DeactivateChild(null);
            suppressUpdate = false;
            if (owner != null)
            {
                foreach (Control c in owner.Controls)
                {
                    if ((c is IEmbeddedControlSupport))
                    {
                        System.Drawing.Rectangle bounds = new Rectangle(c.Location, c.Size);
                        if (bounds.Y > rowOffset)
                        {
                            // SetBounds raises the bound-change events, so OnChildBoundsChanged
                            // rebuilds each moved child's anchor.
                            c.SetBounds(bounds.X, bounds.Y + sumRowOffset, bounds.Width, bounds.Height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Like OnRowsInserted, but children below the removal point move up. The distance comes
        /// from the caller's removedHeight instead of being measured on the sheet.
        /// </summary>
        internal void OnRowsRemoved(int row, int count, int removedHeight)
        {
            if (locators.Count == 0)
                return;
            int rowOffset = 0;
            int rindx = 0;
            if (row > TopRow)
            {
                rowOffset = scrollY;
                rindx = TopRow;
            }
            for (int i = rindx; i < row; i++)
            {
                rowOffset += sheet.GetRowHeight(i);
            }
            suppressUpdate = true;
            DeactivateChild(null);
            suppressUpdate = false;
            if (owner != null)
            {
                foreach (Control c in owner.Controls)
                {
                    if ((c is IEmbeddedControlSupport))
                    {
                        System.Drawing.Rectangle bounds = new Rectangle(c.Location, c.Size);
                        if (bounds.Y > rowOffset)
                        {
                            c.SetBounds(bounds.X, bounds.Y - removedHeight, bounds.Width, bounds.Height);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Column counterpart of OnRowsInserted. Children whose left edge lies right of the
        /// insertion point move right by the summed width of the inserted columns.
        /// </summary>
        internal void OnColumnsInserted(int col, int count)
        {
            if (locators.Count == 0)
                return;
            int colOffset = 0;
            int rindx = 0;
            if (col > LeftColumn)
            {
                colOffset = scrollX;
                rindx = LeftColumn;
            }
            for (int i = rindx; i < col; i++)
            {
                colOffset += sheet.GetColumnWidth(i);
            }
            int sumColOffset = 0;
            for (int i = 0; i < count; i++)
            {
                sumColOffset += sheet.GetColumnWidth(col + i);
            }
            suppressUpdate = true;
            DeactivateChild(null);
            suppressUpdate = false;
            if (owner != null)
            {
                foreach (Control c in owner.Controls)
                {
                    if ((c is IEmbeddedControlSupport))
                    {
                        System.Drawing.Rectangle bounds = new Rectangle(c.Location, c.Size);
                        if (bounds.X > colOffset)
                        {
                            c.SetBounds(bounds.X + sumColOffset, bounds.Y, bounds.Width, bounds.Height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column counterpart of OnRowsRemoved. Children right of the removal point move left by
        /// the caller-supplied removedWidth.
        /// </summary>
        internal void OnColumnsRemoved(int col, int count, int removedWidth)
        {
            if (locators.Count == 0)
                return;
            int colOffset = 0;
            int rindx = 0;
            if (col > LeftColumn)
            {
                colOffset = scrollX;
                rindx = LeftColumn;
            }
            for (int i = rindx; i < col; i++)
            {
                colOffset += sheet.GetColumnWidth(i);
            }
            suppressUpdate = true;
            DeactivateChild(null);
            suppressUpdate = false;
            if (owner != null)
            {
                foreach (Control c in owner.Controls)
                {
                    if ((c is IEmbeddedControlSupport))
                    {
                        System.Drawing.Rectangle bounds = new Rectangle(c.Location, c.Size);
                        if (bounds.X > colOffset)
                        {
                            c.SetBounds(bounds.X - removedWidth, bounds.Y, bounds.Width, bounds.Height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The threshold is the resized column's old right edge, its start plus oldWidth, so only
        /// children starting beyond it move. Example: column at 200, old width 60, new width 80:
        /// children with X over 260 move right 20.
        /// </summary>
        internal void OnColumnsResized(int col, int oldWidth, int newWidth)
        {
            if (locators.Count == 0)
                return;
            int colOffset = 0;
            int rindx = 0;
            if (col > LeftColumn)
            {
                colOffset = scrollX;
                rindx = LeftColumn;
            }
            for (int i = rindx; i < col; i++)
            {
                colOffset += sheet.GetColumnWidth(i);
            }
            colOffset += oldWidth;
            suppressUpdate = true;
            DeactivateChild(null);
            suppressUpdate = false;
            if (owner != null)
            {
                foreach (Control c in owner.Controls)
                {
                    if ((c is IEmbeddedControlSupport))
                    {
                        System.Drawing.Rectangle bounds = new Rectangle(c.Location, c.Size);
                        if (bounds.X > colOffset)
                        {
                            c.SetBounds(bounds.X + (newWidth - oldWidth), bounds.Y, bounds.Width, bounds.Height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Row counterpart of OnColumnsResized. Children whose top lies below the old bottom edge
        /// of the resized row move by the height change.
        /// </summary>
        internal void OnRowsResized(int row, int oldHeight, int newHeight)
        {
            if (locators.Count == 0)
                return;
            int rowOffset = 0;
            int rindx = 0;
            if (row > TopRow)
            {
                rowOffset = scrollY;
                rindx = TopRow;
            }
            for (int i = rindx; i < row; i++)
            {
                rowOffset += sheet.GetRowHeight(i);
            }
            rowOffset += oldHeight;
            suppressUpdate = true;
            DeactivateChild(null);
            suppressUpdate = false;
            if (owner != null)
            {
                foreach (Control c in owner.Controls)
                {
                    if ((c is IEmbeddedControlSupport))
                    {
                        System.Drawing.Rectangle bounds = new Rectangle(c.Location, c.Size);
                        if (bounds.Y > rowOffset)
                        {
                            c.SetBounds(bounds.X, bounds.Y + (newHeight - oldHeight), bounds.Width, bounds.Height);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Stores the value divided by zoom and truncated, so the offset is kept in unzoomed
        /// pixels. Example: 45 at zoom 1.5 stores 30, and the getter then returns 30.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int XOffset
        {
            get
            {
                return horizontalOffset;
            }
            set
            {
                value = (int)(value / zoom);
                if (horizontalOffset != value)
                {
                    horizontalOffset = value;
                }
            }
        }
        /// <summary>
        /// Like XOffset, but all anchors are first re-derived through UpdateLocators, and the new
        /// offset is stored only when that reports success.
        /// </summary>
        internal int XOffsetPriv
        {
            get
            {
                return horizontalOffset;
            }
            set
            {
                value = (int)(value / zoom);
                if (horizontalOffset != value)
                {
                    bool flag = UpdateLocators(null, 0, 0);
                    if (flag)
                    {
                        horizontalOffset = value;
                    }
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int YOffset
        {
            get
            {
                return verticalOffset;
            }
            set
            {
                value = (int)(value / zoom);
                if (verticalOffset != value)
                {
                    verticalOffset = value;
                }
            }
        }

        /// <summary>
        /// Vertical counterpart of XOffsetPriv.
        /// </summary>
        internal int YOffsetPriv
        {
            get
            {
                return verticalOffset;
            }
            set
            {
                value = (int)(value / zoom);
                if (verticalOffset != value)
                {
                    bool flag = UpdateLocators(null, 0, 0);
                    if (flag)
                    {
                        verticalOffset = value;
                    }
                }
            }
        }

        /// <summary>
        /// Converts an owner-relative mouse point into anchor space. It adds the trailing frozen
        /// shifts, the scroll totals and the top and left offsets, and subtracts the cell-area
        /// offsets unless useAbsoluteCoords is true. Example: point (120,80), scrollX 200,
        /// everything else 0 gives (320,80). Under right-to-left, X is mirrored across the pane
        /// width.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public virtual System.Drawing.Point AdjustPointForViewport(System.Drawing.Point pt, bool useAbsoluteCoords)
        {
            if (owner == null)
            {
                // Without an owner, the first owner of the sheet is stored directly, bypassing the
                // Owner property. The point is returned unchanged if the sheet has none either.
                owner = sheet.GetFirstOwner();
                if (owner == null)
                    return pt;
            }

            int yShift = 0;
            int xShift = 0;
            if (this.SheetView != null)
            {
                FarPoint.Win.Spread.SpreadView sView = null;
                foreach (FarPoint.Win.Spread.SpreadView v in this.SheetView.SpreadViews)
                {
                    if (v.Owner == this.Owner)
                    {
                        sView = v;
                        break;
                    }
                }
                if (sView != null)
                {
                    yShift = GetYShift(sView);
                    xShift = GetXShift(sView);
                }
            }
            var point = new System.Drawing.Point(pt.X + xShift, pt.Y + yShift);
            point.Offset(scrollX - (useAbsoluteCoords ? 0 : horizontalOffset) + leftOffset, scrollY - (useAbsoluteCoords ? 0 : verticalOffset) + topOffset);
            RalraNo spread = Owner;
            bool RTL = (spread != null ? spread.RightToLeft == RightToLeft.Yes : false);
            if (RTL)
            {
                int viewPortWidth = 0;
                for (int i = 0; i < LeftColumn; i++)
                {
                    viewPortWidth += this.SheetView.GetColumnWidth(i);
                }
                // Mirror: the pane width minus the point, plus twice the hidden column width, the
                // trailing shift and the horizontal offset, less one pixel.
                point.X = spread.GetRootWorkbook().GetViewportWidth(this.columnPane, true) - (point.X) - 1 + 2 * viewPortWidth + 2 * xShift + 2 * horizontalOffset;
            }
            return point;
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void AddChildLocator(Control ctl)
        {
            if (ctl != null)
            {
                AddLocator(locators, ctl);
            }
        }

        /// <summary>
        /// Builds an anchor keyed by the control's name from its current location and size. The
        /// top-left corner fills p_a, p_b, p_c and p_d, the bottom-right corner fills p_e, p_f, p_g
        /// and p_h, and p_j gets the rectangle itself. A negative top or left yields index 0 with
        /// zero remaining offset, because the lookup leaves the zero-initialised locals alone.
        /// </summary>
        private void AddLocator(KeyedItemCollection uLocators, Control ctl)
        {
            if (ctl != null)
            {

                Rectangle bounds = new Rectangle(ctl.Location, ctl.Size);

                ShapeAnchor uClientLoc = new ShapeAnchor(ctl.Name);

                int r = 0;
                int h = 0;
                GetRowLocatorIndex(bounds.Top, ref r, ref h);
                if (r >= 0)
                {
                    uClientLoc.p_a = r;
                }
                uClientLoc.p_c = h;

                int c = 0;
                int w = 0;
                GetColumnLocatorIndex(bounds.Left, ref c, ref w);
                if (c >= 0)
                {
                    uClientLoc.p_b = c;
                }
                uClientLoc.p_d = w;

                GetRowLocatorIndex(bounds.Top + bounds.Height, ref r, ref h);
                if (r >= 0)
                {
                    uClientLoc.p_e = r;
                }
                uClientLoc.p_g = h;
                GetColumnLocatorIndex(bounds.Left + bounds.Width, ref c, ref w);
                if (c >= 0)
                {
                    uClientLoc.p_f = c;
                }
                uClientLoc.p_h = w;
                uClientLoc.p_j = bounds;

                uLocators.Add(uClientLoc);
            }
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void RemoveChildLocator(Control ctl)
        {
            if (ctl != null)
            {
                RemoveLocator(locators, ctl);
            }

        }
        private void RemoveLocator(KeyedItemCollection uLocators, Control ctl)
        {
            if (ctl != null)
            {
                uLocators.Remove(ctl.Name);
            }
        }

        /// <summary>
        /// Recreates the anchors from the current bounds of owner controls that already had one.
        /// Names not found among the owner's direct controls, such as an embedded active child, are
        /// dropped.
        /// </summary>
        private void RebuildLocators()
        {
            if (owner != null)
            {
                KeyedItemCollection uTemp = new KeyedItemCollection();
                foreach (Control ctl in owner.Controls)
                {
                    if (locators.GetByKey(ctl.Name) != null)
                        AddLocator(uTemp, ctl);
                }
                locators = uTemp;
            }
        }
        #endregion
        #region Modification Methods

        /// <summary>
        /// Removes the named owner control, skipping the active view's scroll bars. The control
        /// loses its anchor and bound-change handlers, leaves the owner, and childControlRemoved
        /// reports its former cell range. The covered area is invalidated, enlarged by 12 pixels
        /// per side in design mode, which covers the 6-pixel handles outside it.
        /// </summary>
        public virtual bool RemoveChild(string name)
        {
            bool ret = false;
            if (owner != null)
            {
                System.Drawing.Rectangle oldLoc = System.Drawing.Rectangle.Empty;
                foreach (Control ctl in owner.Controls)
                {
                    bool isSpreadChild = false;
                    if (owner.ActiveView.VerticalScrollBars != null)
                    {
                        foreach (Control spreadChild in owner.ActiveView.VerticalScrollBars)
                        {
                            if (ReferenceEquals(ctl, spreadChild))
                            {
                                isSpreadChild = true;
                                break;
                            }
                        }
                    }
                    if (!isSpreadChild && owner.ActiveView.horizontalScrollBars != null)
                        {
                        foreach (Control rowChild in owner.ActiveView.horizontalScrollBars)
                        {
                            if (ReferenceEquals(ctl, rowChild))
                            {
                                isSpreadChild = true;
                                break;
                            }
                        }
                    }
                    if (!isSpreadChild)
                    {
                        bool ok = ctl.Name == name;
                        Control actrl = ctl;
                        // While the child is embedded, only its hosting panel matches among the
                        // owner's controls, so the child is deactivated and looked up again by
                        // name. The loop breaks right after a match, so the collection changes
                        // made here do not disturb further iteration.
                        if (!(ok) && owner != null && ctl.Name == activePanelName && ReferenceEquals(owner.ActiveChildControl, ctl.Controls[0]) && ctl.Controls[0].Name == name)
                        {
                            DeactivateChildren();
                            actrl = GetChild(name);
                            ok = actrl != null;
                        }
                        if (ok)
                        {
                            oldLoc = actrl.Bounds;
                            oldLoc.Offset(XOffset, YOffset);
                            if (DesignMode)
                                oldLoc.Inflate(12, 12);
                            owner.Invalidate(oldLoc);
                            ShapeAnchor loc = locators.GetByKey(name);
                            FarPoint.Win.Spread.Model.CellRange oldRange = null;
                            if (loc != null)
                            {
                                oldRange = new FarPoint.Win.Spread.Model.CellRange(loc.p_a, loc.p_b, loc.p_e - loc.p_a + (loc.p_g > 0 ? 1 : 0), loc.p_f - loc.p_b + (loc.p_h > 0 ? 1 : 0));
                            }
                            RemoveChildLocator(actrl);
                            actrl.SizeChanged -= OnChildBoundsChanged;
                            actrl.LocationChanged -= OnChildBoundsChanged;
                            owner.Controls.Remove(actrl);
                            if (oldRange != null)
                            {
                                FireChildControlRemoved(this, new ObjectChangedEventArgs(oldRange, null, actrl));
                            }
                            ret = true;
                            break;
                        }
                    }
                }
                if (ret)
                    owner.Invalidate(oldLoc);
            }
            return ret;
        }

        /// <summary>
        /// Removes children from the last anchor to the first, since each RemoveChild drops one
        /// entry. The final Clear discards anchors whose control was not found.
        /// </summary>
        public virtual void ClearChildren()
        {
            for (int i = locators.Count - 1; i >= 0; i += -1)
            {
                RemoveChild(locators[i].p_i);
            }
            locators.Clear();
        }

        /// <summary>
        /// Raised by AddChild with a null old range and the new child's cell range.
        /// </summary>
        internal event ObjectChangedEventHandler childControlAdded;

        protected virtual void FireChildControlAdded(object sender, ObjectChangedEventArgs e)
        {
            if (childControlAdded != null)
                childControlAdded(sender, e);
        }

        internal event ObjectChangedEventHandler childControlRemoved;

        protected virtual void FireChildControlRemoved(object sender, ObjectChangedEventArgs e)
        {

            if (childControlRemoved != null)
                childControlRemoved(sender, e);
        }

        internal event ObjectChangedEventHandler childControlChanged;

        protected virtual void FireChildControlChanged(object sender, ObjectChangedEventArgs e)
        {
            if (childControlChanged != null)
                childControlChanged(sender, e);
        }

        /// <summary>
        /// Anchors keyed by control name. The names stored here decide which owner controls count
        /// as children of this container.
        /// </summary>
        [NonSerialized]
        private KeyedItemCollection locators;
        /// <summary>
        /// Current pane's viewport and scroll state, in the order LoadPaneState and SavePaneState
        /// copy them. scrollX and scrollY are the pixel widths and heights of the columns and rows
        /// scrolled past.
        /// </summary>
        [NonSerialized]
        private int viewTopRow;
        [NonSerialized]
        private int viewLeftColumn;
        [NonSerialized]
        private int viewBottomRow;
        [NonSerialized]
        private int viewRightColumn;
        [NonSerialized]
        private int scrollX;
        [NonSerialized]
        private int scrollY;
        [NonSerialized]
        private int topOffset;
        [NonSerialized]
        private int leftOffset;

        /// <summary>
        /// While true, Paint skips the selection feedback and PaintChildren does not add the
        /// cell-area offsets.
        /// </summary>
        internal bool isPrinting = false;

        /// <summary>
        /// Requires a non-empty name unique among the owner's controls and throws otherwise.
        /// Without an owner it shows a message and returns. The control is hooked for bound
        /// changes, anchored at its current bounds and added hidden. On the active sheet the
        /// covered area is repainted, then pane snapshots are cleared and childControlAdded fires
        /// with the anchor's cell range.
        /// </summary>
        public virtual void AddChild(Control ctl)
        {
            if (ctl.Name != null && ctl.Name.Length > 0)
            {
                if (owner == null)
                {
                    System.Windows.Forms.MessageBox.Show(global::SpreadResources.HelpStrings.GetString("RalraNo.RalraNoControlRequired"));
                    return;
                }
                else
                {
                    foreach (Control c in owner.Controls)
                    {
                        if ((c.Name == ctl.Name) || (ReferenceEquals(c, ctl)))
                        {
                            throw (new Exception(global::SpreadResources.Strings.GetString("RalraNo.DuplicatedChildControlName")));
                        }
                    }
                    {
                        ctl.SizeChanged += OnChildBoundsChanged;
                        ctl.LocationChanged += OnChildBoundsChanged;
                        AddChildLocator(ctl);
                        // Children stay hidden inside the owner. PaintChildren draws them, and a
                        // child becomes visible only when it is activated into the panel.
                        ctl.Visible = false;
                        owner.Controls.Add(ctl);
                        if (sheet != null && (!ReferenceEquals(sheet, owner.ActiveSheet)))
                        {
                            ctl.Visible = false;
                        }
                        else
                        {
                            Rectangle bounds = ctl.Bounds;
                            if (DesignMode)
                                bounds.Inflate(12, 12);
                            owner.Invalidate(bounds);
                            owner.Update();
                        }
                    }
                    // Pane snapshots are discarded, so the next LoadPaneState for any pane starts
                    // from zeros.
                    ClearPaneStates();
                    ShapeAnchor uClientLoc = locators.GetByKey(ctl.Name);
                    if (uClientLoc != null)
                    {
                        FarPoint.Win.Spread.Model.CellRange newRange = new FarPoint.Win.Spread.Model.CellRange(uClientLoc.p_a, uClientLoc.p_b, uClientLoc.p_e - uClientLoc.p_a + (uClientLoc.p_g > 0 ? 1 : 0), uClientLoc.p_f - uClientLoc.p_b + (uClientLoc.p_h > 0 ? 1 : 0));
                        FireChildControlAdded(this, new ObjectChangedEventArgs(null, newRange, ctl));
                    }
                }
            }
            else
            {
                throw new System.Exception(global::SpreadResources.Strings.GetString("RalraNo.NullOrEmptyChildControlName"));
            }
        }

        /// <summary>
        /// Returns the owner control with the given name when that name has an anchor. If it is not
        /// a direct owner control, the first control inside activePanel is returned, whatever its
        /// name, since an embedded child lives there.
        /// </summary>
        public virtual Control GetChild(string name)
        {
            Control result = null;
            if (owner != null && ((locators.GetByKey(name) != null)))
            {
                foreach (Control control in owner.Controls)
                {
                    if (control.Name == name)
                    {
                        return control;
                    }
                }
                if (result == null && ((activePanel != null) && (activePanel.Controls.Count >= 1)))
                {
                    result = activePanel.Controls[0];
                }

            }
            return result;
        }

        /// <summary>
        /// Walks the owner's control collection forward from startChild, wrapping to index 0 after
        /// the last, until it reaches a control with an anchor. startChild itself qualifies after a
        /// full lap. Returns null when startChild has no anchor or is not a direct owner control.
        /// </summary>
        public virtual Control GetNextChildControl(Control startChild)
        {
            Control result = null;
            bool found = false;
            if ((!(ReferenceEquals(startChild, null))) && ((!(ReferenceEquals(owner, null))) && ((!(ReferenceEquals(locators.GetByKey(startChild.Name), null))))))
            {
                int index = owner.Controls.GetChildIndex(startChild, false);
                if (index <= -1)
                {
                    return null;
                }
                do
                {
                    if (index >= 0)
                    {
                        if (index < owner.Controls.Count - 1)
                        {
                            result = owner.Controls[++index];
                        }
                        else
                        {
                            index = 0;
                            result = owner.Controls[index];
                        }
                    }
                    else
                    {
                        found = true;
                    }

                    if ((found == false) && (!(ReferenceEquals(locators.GetByKey(result.Name), null))))
                        found = true;
                }
                while (!(found));

                if (result == null && ((!(ReferenceEquals(activePanel, null))) && (activePanel.Controls.Count >= 1)))
                {
                    result = activePanel.Controls[0];
                }
            }
            return result;
        }

        /// <summary>
        /// Mirror of GetNextChildControl that walks backward and wraps to the last index after
        /// index 0.
        /// </summary>
        public virtual Control GetPreviousChildControl(Control startChild)
        {
            Control result = null;
            bool found = false;
            if ((!(ReferenceEquals(startChild, null))) && ((!(ReferenceEquals(owner, null))) && ((!(ReferenceEquals(locators.GetByKey(startChild.Name), null))))))
            {
                int index = owner.Controls.GetChildIndex(startChild, false);
                if (index <= -1)
                {
                    return null;
                }
                do
                {
                    if (index < owner.Controls.Count)
                    {
                        if (index >= 1)
                        {
                            result = owner.Controls[--index];
                        }
                        else
                        {
                            index = owner.Controls.Count - 1;
                            result = owner.Controls[index];
                        }
                    }
                    else
                    {
                        found = true;
                    }
                    if ((found == false) && (!(ReferenceEquals(locators.GetByKey(result.Name), null))))
                    {
                        found = true;
                    }
                }
                while (!(found));

                if (result == null && ((!(ReferenceEquals(activePanel, null))) && (activePanel.Controls.Count >= 1)))
                {
                    result = activePanel.Controls[0];
                }
            }
            return result;
        }

        /// <summary>
        /// Nothing is restored here; the serialization constructor already creates the empty anchor
        /// collection.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void OnDeserialization(object sender)
        {
        }

        /// <summary>
        /// Removes the two subscriptions this container makes: the root sheet's PropertyChanged and
        /// the owner's ActiveSheetChanging. Call it before discarding the container, because each
        /// event source keeps a reference to its handler's target.
        /// </summary>
        internal void Detach()
        {
            if (sheet != null)
                sheet.GetRootSheet().PropertyChanged -= new FarPoint.Win.Spread.SheetViewPropertyChangeEventHandler(OnSheetPropertyChanged);
            if (owner != null)
                owner.ActiveSheetChanging -= new FarPoint.Win.Spread.ActiveSheetChangingEventHandler(DoSheetActivating);
        }

        /// <summary>
        /// Child's visibility, size and location from before EmbedChildInPanel moves it into the
        /// panel. It is kept in the panel's Tag and read back on deactivation and by PrintChildren.
        /// </summary>
        private class ChildState
        {
            private System.Drawing.Point location = System.Drawing.Point.Empty;
            private System.Drawing.Size size = System.Drawing.Size.Empty;
            private bool visible;

            internal System.Drawing.Point Location
            {
                get
                {
                    return this.location;
                }

                set
                {
                    this.location = value;
                }
            }

            internal System.Drawing.Size Size
            {
                get
                {
                    return this.size;
                }

                set
                {
                    this.size = value;
                }
            }

            internal bool Visible
            {
                get
                {
                    return this.visible;
                }

                set
                {
                    this.visible = value;
                }
            }
        }
        #endregion
    }
}
