/*
 * Hosts a sheet's embedded child controls over the grid, tracking each one by name in a
 * CellAnchorStore whose anchors hold the start and end cell, the pixel remainders inside those
 * cells, and the pixel bounds. Mouse handlers first map client points into sheet space with
 * AdjustPointForViewport and hit-test the anchors. In design mode they then select, move or resize
 * a child, committing the new bounds and an undo action on mouse up; at run time an activated
 * child is moved into a clipping Panel and moved back out when it is deactivated. Paint and Print
 * draw the children by calling each one's ControlPaint on a translated Graphics, going through an
 * offscreen bitmap when zoomed. Scroll offsets are cached per pane in paneStates, and the row and
 * column change handlers shift child bounds, which rebuilds anchors through the
 * SizeChanged/LocationChanged handler.
 */
using FarPoint.PDF;
using FarPoint.Win.Spread.UndoRedo;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// Represents the container used to hold control children of a sheet.
    /// </summary>
    [Serializable()]
    public class SpreadChildControlContainer : ISerializable, IDeserializationCallback
    {

        /// <summary>
        /// Child picked in design mode. Grab handles, moving, resizing and the selection overlay
        /// all work on this control, and it is cleared by ResetDesignState, DeactivateChildControl
        /// and clicks on empty space.
        /// </summary>
        private Control selectedControl;
        /// <summary>
        /// Candidate bounds that DoResize computes during a drag, in the same space as anchor
        /// Bounds. While the drag lasts they are drawn as a dashed outline, and DoMouseUp applies
        /// them to the control.
        /// </summary>
        private Rectangle resizeBounds = Rectangle.Empty;
        /// <summary>
        /// Pending location during a design-mode move. DoMove offsets it by each mouse delta, Paint
        /// outlines it, and DoMouseUp assigns it to the selected control.
        /// </summary>
        private Point moveLocation = Point.Empty;
        /// <summary>
        /// Location and size of the selected control, recorded by DoMouseDown when a design-mode
        /// drag is captured.
        /// </summary>
        private Point dragStartLocation = Point.Empty;
        private Size dragStartSize = Size.Empty;
        /// <summary>
        /// Reserved name for the host panel, so that SwapChildIntoPanel and RemoveChild can
        /// recognise the panel among the owner's controls.
        /// </summary>
        private string activePanelName = "FarPoint_Active_Child_Panel_Do_Not_Modify";
        /// <summary>
        /// Panel that holds and clips the child activated at run time. It is created on first
        /// activation and reused afterwards; its Tag holds the child's ChildViewState.
        /// </summary>
        private Panel activePanel = null;
        /// <summary>
        /// True while SwapChildIntoPanel reparents or repositions a child, so that
        /// OnChildBoundsChanged ignores the resulting location and size events instead of
        /// rebuilding the anchor from panel-relative coordinates.
        /// </summary>
        private bool isSwapping = false;
        /// <summary>
        /// Raised by the row and column change handlers around DeactivateChildControl, so that it
        /// invalidates the owner without forcing a synchronous Update in the middle of a layout
        /// change.
        /// </summary>
        private bool suppressUpdate = false;
        /// <summary>
        /// Pixel offsets added to anchor bounds when hit testing and painting. The public setters
        /// divide them by the zoom before storing them.
        /// </summary>
        private int xOffset = 0;
        private int yOffset = 0;
        /// <summary>
        /// Container name; the SheetView setter and the constructor derive it from the sheet name.
        /// </summary>
        private string containerName = null;
        private bool designMode = false;
        /// <summary>
        /// True between a design-mode mouse down that captured the mouse and the next mouse up;
        /// DoMouseMove moves or resizes only while it is set.
        /// </summary>
        private bool isMouseCaptured = false;
        /// <summary>
        /// isResizing and isMoving are set by DoResize and DoMove on the first drag step and stay
        /// set until DoMouseUp commits. While either is set, DoMouseMove keeps targeting
        /// selectedControl instead of hit testing again.
        /// </summary>
        private bool isResizing = false;
        private bool isMoving = false;
        private RalraNo owner = null;
        /// <summary>
        /// Set on mouse down when a touch-strip gesture is possible. DoMouseUp raises the touch
        /// strip only if the pointer did not move and no move or resize happened, and it clears
        /// this flag on every mouse up.
        /// </summary>
        private bool showTouchStrip = false;
        /// <summary>
        /// Client point of the last mouse down; DoMouseUp compares it with the release point to
        /// tell a tap from a drag.
        /// </summary>
        private Point mouseDownLocation = Point.Empty;
        private SheetView sheet = null;
        /// <summary>
        /// Current zoom, kept in step with the sheet's ScaleDimensionX by OnSheetPropertyChanged.
        /// Anchor bounds are multiplied by it for hit testing and drawing, and the offset setters
        /// divide by it.
        /// </summary>
        private float scale = 1;
        /// <summary>
        /// Viewport indexes of the pane this container draws in. They are -1 until assigned, and
        /// together they form the key into paneStates.
        /// </summary>
        private int rowPane = -1;
        private int columnPane = -1;
        [NonSerialized]
        private CellAnchorStore locators = null;
        [NonSerialized]
        private int viewTopRow = 0;
        [NonSerialized]
        private int viewLeftColumn = 0;
        [NonSerialized]
        private int viewBottomRow = 0;
        [NonSerialized]
        private int viewRightColumn = 0;
        [NonSerialized]
        private int childXOffset = 0;
        [NonSerialized]
        private int childYOffset = 0;
        /// <summary>
        /// Cache of per-pane scroll state: the key is Point(RowPane, ColumnPane) and the value is
        /// an int[8] laid out as top row, bottom row, childYOffset, left column, right column,
        /// childXOffset, topOffset, leftOffset.
        /// </summary>
        private Hashtable paneStates = new Hashtable();
        [NonSerialized]
        private int topOffset = 0;
        [NonSerialized]
        private int leftOffset = 0;

        /// <summary>
        /// The point where the mouse was pressed.
        /// </summary>
        protected Point clickPt = Point.Empty;

        /// <summary>
        /// The grab handle being used to resize, -1 if none.
        /// </summary>
        protected int resizeHandle = -1;

        /// <summary>
        /// While true, Paint skips the selection overlay and PaintChildren does not add XOffset and
        /// YOffset to the child bounds.
        /// </summary>
        internal bool isPrinting = false;
        /// <summary>
        /// Gets or sets the owner RalraNo of this container.
        /// </summary>
        internal RalraNo Owner
        {
            // The setter rewires ActiveSheetChanging only when the owner really changes, so one
            // owner never gets the handler twice.
            get { return owner; }
            set
            {
                if (owner != value)
                {
                    if (owner != null)
                    {
                        // Detach from the old owner first, so that it no longer deactivates
                        // children when its sheets switch.
                        owner.ActiveSheetChanging -= new ActiveSheetChangingEventHandler(DoSheetActivating);
                    }
                    // The field is assigned before DesignMode is synced, so the DesignMode setter
                    // already sees the new owner when it deactivates the active child or
                    // invalidates.
                    owner = value;
                    if (value != null)
                    {
                        // Design mode follows the owner's AllowChildControlDesign; going through
                        // the property runs its side effects (reset of the design state, or
                        // deactivation).
                        this.DesignMode = value.AllowChildControlDesign;
                    }
                    if (owner != null)
                    {
                        owner.ActiveSheetChanging += new ActiveSheetChangingEventHandler(DoSheetActivating);
                    }
                }
            }
        }

        /// <summary>
        /// Shows this container's children when its sheet is the owner's active sheet, matched by
        /// SheetName, and hides them otherwise. Without both a sheet and an owner it does nothing.
        /// </summary>
        internal void UpdateChildVisibility()
        {
            if (sheet != null && owner != null)
            {
                if (sheet.SheetName == owner.ActiveSheet.SheetName)
                {
                    SetChildrenVisible(true);
                }
                else
                {
                    SetChildrenVisible(false);
                }
            }
        }

        /// <summary>
        /// Only owner controls whose name has an anchor here are touched, so scroll bars and
        /// children of other sheets keep their visibility.
        /// </summary>
        internal void SetChildrenVisible(bool visible)
        {
            if (owner != null)
            {
                foreach (Control obj in owner.Controls)
                {
                    if (locators.Find(obj.Name) != null)
                    {
                        obj.Visible = visible;
                    }
                }
            }
        }

        /// <summary>
        /// Invalidates the view.
        /// </summary>
        public void Invalidate()
        {
            // Invalidation goes to the whole owner, because children are painted by the owner's
            // paint pass rather than as separate windows.
            if(owner != null)
            {
                this.owner.Invalidate();
            }
        }
        /// <summary>
        /// Handles the DoSheetActivating event on the ISpread interface.
        /// </summary>
        /// <param name="sender">The sender of the DoSheetActivating event.</param>
        /// <param name="e">A FarPoint.Win.Spread.ActiveSheetChangingEventArgs that contains the event data.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void DoSheetActivating(object sender, ActiveSheetChangingEventArgs e)
        {
            // Runs only when the switch was not cancelled and the target sheet, looked up by
            // e.ActivatedSheetIndex, is a different sheet. An active child is then deactivated so
            // that it leaves the panel before the view changes.
            if (!e.Cancel && sheet != null && owner != null && sheet.SheetName != owner.Sheets[e.ActivatedSheetIndex].SheetName)
            {
                //Ensure the control is deactivated.
                if(owner != null)
                {
                    if (owner.ActiveChildControl != null)
                    {
                        SetChildActive(owner.ActiveChildControl, false);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the sheet view to which this container is assigned.
        /// </summary>
        internal SheetView SheetView
        {
            get { return sheet; }
            set
            {
                // Besides storing the sheet, assigning renames the container after the sheet and
                // adopts the owner of the sheet's first SpreadView. The owner is set through the
                // field, so the Owner setter's event wiring and DesignMode sync do not run here.
                sheet = value;
                if (sheet != null)
                {
                    this.containerName = sheet.SheetName + "_ChildControlContainer";
                    if (sheet.SpreadViews.Count > 0 && ((SpreadView)sheet.SpreadViews[0]).Owner != null)
                    {
                        owner = ((SpreadView)sheet.SpreadViews[0]).Owner;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the zoom factor.
        /// </summary>
        internal float ZoomFactor
        {
            get { return this.scale; }
            set { this.scale = value; }
        }

        /// <summary>
        /// Gets or sets the name of the container.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Name
        {
            get { return this.containerName; }
            set { this.containerName = value; }
        }

        /// <summary>
        /// Gets or sets whether the container is in design mode.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DesignMode
        {
            // Leaving design mode clears selection and drag state through ResetDesignState.
            // Entering it deactivates any run-time active child, so the child goes back out of the
            // panel and can be selected as a plain painted control.
            get { return designMode; }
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
                        if (owner != null)
                        {
                            if (owner.ActiveChildControl != null)
                            {
                                SetChildActive(owner.ActiveChildControl, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the pane on which the child would appear.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RowPane
        {
            get { return this.rowPane; }
            set { this.rowPane = value; }
        }

        /// <summary>
        /// Gets or sets the pane on which the child would appear.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ColumnPane
        {
            get { return this.columnPane; }
            set { this.columnPane = value; }
        }

        /// <summary>
        /// Makes the eight view fields reflect the pane given by RowPane and ColumnPane. Everything
        /// is reset to zero first, so a pane that was never saved (for example right after
        /// ClearViewStates) starts with top row 0 and no scroll offset.
        /// </summary>
        private void LoadPaneState()
        {
            this.viewTopRow = 0;
            this.viewBottomRow = 0;
            this.childYOffset = 0;
            this.viewLeftColumn = 0;
            this.viewRightColumn = 0;
            this.childXOffset = 0;
            this.topOffset = 0;
            this.leftOffset = 0;

            // The array indexes must match SavePaneState exactly; a shifted index would swap, for
            // example, childYOffset with viewLeftColumn.
            int[] iArray = null;
            object objectValue = paneStates[new Point(RowPane, ColumnPane)];
            if (objectValue != null)
            {
                iArray = (int[])objectValue;
                viewTopRow = iArray[0];
                viewBottomRow = iArray[1];
                childYOffset = iArray[2];
                viewLeftColumn = iArray[3];
                viewRightColumn = iArray[4];
                childXOffset = iArray[5];
                topOffset = iArray[6];
                leftOffset = iArray[7];
            }
        }

        /// <summary>
        /// Writes the current view fields back into the cache slot of the current pane. The int[8]
        /// is created on the first save and updated in place afterwards, so the Hashtable entry
        /// keeps pointing at the same array.
        /// </summary>
        private void SavePaneState()
        {
            int[] iArray = null;
            object objectValue = paneStates[new Point(RowPane, ColumnPane)];
            if (objectValue == null)
            {
                iArray = new int[8];
                paneStates[new Point(RowPane, ColumnPane)] = iArray;
            }
            else
            {
                iArray = (int[])objectValue;
            }
            iArray[0] = viewTopRow;
            iArray[1] = viewBottomRow;
            iArray[2] = childYOffset;
            iArray[3] = viewLeftColumn;
            iArray[4] = viewRightColumn;
            iArray[5] = childXOffset;
            iArray[6] = topOffset;
            iArray[7] = leftOffset;
        }

        /// <summary>
        /// Drops every cached pane state. AddChild calls it so that offsets are recomputed from the
        /// next viewport assignment instead of being reused.
        /// </summary>
        internal void ClearViewStates()
        {
            paneStates.Clear();
        }

        /// <summary>
        /// Gets or sets the top row where the child control is rendered.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TopRow
        {
            get
            {
                // Returns the field as left by the last load or save; it is not reloaded for
                // RowPane and ColumnPane here.
                return viewTopRow;
            }
            set
            {
                // The pane state is loaded first so that UpdateScrollOffsets adjusts this pane's
                // cached childYOffset. The -1 column argument skips the horizontal pass. Example:
                // old top row 0, new top row 3, every row 20 px, so childYOffset grows by 60.
                LoadPaneState();
                int iTemp = viewTopRow;
                viewTopRow = value;
                UpdateScrollOffsets(iTemp, -1);
                SavePaneState();

            }
        }

        /// <summary>
        /// Gets or sets the top offset where the child control is rendered.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TopOffset
        {
            get
            {
                return this.topOffset;
            }
            set
            {
                // Load and save around the change so that the other cached values of this pane
                // survive.
                LoadPaneState();
                this.topOffset = value;
                SavePaneState();
            }
        }

        /// <summary>
        /// Gets or sets the left offset where the child control is rendered.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int LeftOffset
        {
            get
            {
                return this.leftOffset;
            }
            set
            {
                LoadPaneState();
                this.leftOffset = value;
                SavePaneState();
            }
        }

        /// <summary>
        /// Gets or sets the top left column where the child control is rendered.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int LeftColumn
        {
            get
            {
                return this.viewLeftColumn;
            }
            set
            {
                // Same pattern as TopRow on the horizontal axis; the -1 row argument skips the
                // vertical pass in UpdateScrollOffsets.
                LoadPaneState();
                int iTemp = this.viewLeftColumn;
                this.viewLeftColumn = value;
                UpdateScrollOffsets(-1, iTemp);
                SavePaneState();
            }
        }

        /// <summary>
        /// Gets or sets the bottom row where the child control is rendered.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BottomRow
        {
            // Plain field with no load or save, so the next LoadPaneState replaces a value set
            // here with the cached one.
            get { return this.viewBottomRow; }
            set { this.viewBottomRow = value; }
        }

        /// <summary>
        /// Gets or sets the right column where the child control is rendered.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RightColumn
        {
            get { return this.viewRightColumn; }
            set { this.viewRightColumn = value; }
        }

        /// <summary>
        /// Updates all four viewport edges for the current pane in one load/save cycle and adjusts
        /// both scroll offsets from the previous top row and left column.
        /// </summary>
        internal void SetViewport(int left, int top, int right, int bottom)
        {
            LoadPaneState();
            int iTemp = viewTopRow;
            int x = this.viewLeftColumn;
            this.viewLeftColumn = left;
            viewTopRow = top;
            this.viewRightColumn = right;
            this.viewBottomRow = bottom;
            UpdateScrollOffsets(iTemp, x);
            SavePaneState();
        }

        /// <summary>
        /// Sets the viewport without the pane cache and recomputes both offsets from row 0 and
        /// column 0. Example: top = 2 with row heights 20 and 25 gives childYOffset 45. The result
        /// is not written to paneStates.
        /// </summary>
        internal void InitializeViewport(int left, int top, int right, int bottom)
        {
            this.viewLeftColumn = left;
            viewTopRow = top;
            this.viewRightColumn = right;
            this.viewBottomRow = bottom;
            this.childYOffset = 0;
            for (int iIndex = 0; iIndex < top; iIndex++)
            {
                this.childYOffset += sheet.GetRowHeight(iIndex);
            }
            this.childXOffset = 0;
            for (int iIndex = 0; iIndex < left; iIndex++)
            {
                this.childXOffset += sheet.GetColumnWidth(iIndex);
            }
        }

        /// <summary>
        /// Gets the number of child controls in the container.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Count
        {
            // Counts anchors, which need not match the number of controls in the owner.
            get { return locators.Count; }
        }

        /// <summary>
        /// Deactivates any activated object.
        /// </summary>
        public void DeactivateChildren()
        {
            // Passing null makes DeactivateChildControl pick the owner's current active child.
            DeactivateChildControl(null);
        }
        
        /// <summary>
        /// Deactivates the given child, or the owner's active child when control is null. It then
        /// clears the host and the design selection, invalidates, and reports a visual change over
        /// the whole active sheet (0, 0 to int.MaxValue) to the calculation engine. A synchronous
        /// Update follows unless suppressUpdate is set.
        /// </summary>
        internal void DeactivateChildControl(Control control)
        {
            Control ctlTemp = control;
            if (ctlTemp == null && owner != null)
            {
                if (owner.ActiveChildControl != null)
                {
                    ctlTemp = owner.ActiveChildControl;
                }
            }
            if (ctlTemp != null)
            {
                SetChildActive(ctlTemp, false);
            }
            if (owner != null)
            {
                owner.ChildControlHost = null;
            }
            this.selectedControl = null;
            if (owner != null)
            {
                owner.Invalidate();
                owner.Workbook.WorkbookSet.CalculationEngine.NotifyVisualChanged(owner.Workbook.ActiveSheet, 0, 0, int.MaxValue, int.MaxValue);
                if (!suppressUpdate)
                {
                    owner.Update();
                }
            }
        }

        /// <summary>
        /// Handles the MouseDown event on the spread interface.
        /// </summary>
        /// <param name="sender">The sender of the MouseDown event.</param>
        /// <param name="e">A MouseEventArgs that contains the event data.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void DoMouseDown(object sender, MouseEventArgs e)
        {
            // Other buttons are ignored unless a formula is being edited, in which case the
            // handler continues for any button.
            if (Control.MouseButtons != MouseButtons.Left && !Owner.IsEditFormulaActive)
            {
                return;
            }
            
            // The hit test runs in sheet coordinates and, in design mode, also counts the selected
            // child's grab handles as hits.
            mouseDownLocation = e.Location;
            Point point = this.AdjustPointForViewport(new Point(e.X, e.Y), true);
            Control control = this.HitTestChild(point, this.designMode);
            // flag marks a possible touch-strip request: a single left tap on the already active
            // child, or a single right tap, while the view is in touch mode.
            RalraNo ralraNo = owner;
            SpreadView spreadView = ralraNo.ActiveView;
            bool flag = false;
            if (spreadView != null)
            {
                if (e.Button == MouseButtons.Left)
                {
                    flag = (ralraNo.ActiveChildControl == control && spreadView.IsTouchStatus && e.Button == MouseButtons.Left && e.Clicks == 1);
                }
                else if (e.Button == MouseButtons.Right)
                {
                    flag = (spreadView.IsTouchStatus && e.Clicks == 1);
                }
            }

            // Without a touch request, the owner's child-control touch flag is cleared right away.
            if (!flag)
            {
                owner.childControlFlag = false;
            }

            // While a modeless form is shown, a click on a child is swallowed and the grid does
            // not process it either.
            if (control != null && owner.ActiveView.IsModelessFormShowing)
            {
                owner.SkipMouseProcessing = true;
                return;
            }
            // Pane comparisons and viewport switching are done against the root workbook's view,
            // not the active view.
            SpreadView activeSpreadView = owner.GetRootWorkbook();
            //Give the spreadsheet focus if it doesn't have it.
            if (!owner.ContainsFocus)
            {
                owner.Focus();
            }

            //Return if there is no activeSpreadView.
            if (activeSpreadView == null)
            {
                return;
            }

            //Change the focused pane if the mouse down is on a different pane and consume the message.
            if (this.rowPane != activeSpreadView.GetActiveRowViewportIndex()
                || this.columnPane != activeSpreadView.GetActiveColumnViewportIndex())
            {
                // When the click lands in another pane, that pane becomes active, and a selected
                // child other than the clicked one is deactivated first.
                if (this.selectedControl != null)
                {
                    if (this.selectedControl != control)
                    {
                        DeactivateChildControl(this.selectedControl);
                    }
                }
                activeSpreadView.SetActiveViewport(this.rowPane, this.columnPane);
            }

            if (owner != null)
            {
                // Design-mode drag start on the already selected child. It starts when the user
                // presses on that child or on empty space in the active pane over one of its grab
                // handles. The assignment to resizeHandle inside the condition runs only when the
                // clicked control differs from the selection, and DoMouseMove recomputes it
                // otherwise.
                if (this.selectedControl != null)
                {
                    if (control == null || control == this.selectedControl)
                    {
                        if (designMode)
                        {
                            clickPt = point;
                            if (selectedControl == control
                                || (columnPane == activeSpreadView.GetActiveColumnViewportIndex()
                                && rowPane == activeSpreadView.GetActiveRowViewportIndex()
                                && ((resizeHandle = GrabHandleFromPoint(point)) != -1
                                || control != null)))
                            {
                                // Capturing the mouse keeps move events coming while dragging
                                // outside the owner. SkipMouseProcessing stops the grid from
                                // starting a cell selection.
                                owner.Capture = true;
                                dragStartLocation = this.selectedControl.Location;
                                dragStartSize = this.selectedControl.Size;
                                owner.SkipMouseProcessing = true;
                                // A left press cancels the touch strip unless the view reports a
                                // suppressed strip to consume.
                                if (e.Button == MouseButtons.Left && !spreadView.ConsumeSuppressedTouchStrip())
                                {
                                    flag = false;
                                }
                                if (flag)
                                {
                                    showTouchStrip = true;
                                    owner.childControlFlag = true;
                                }
                                else
                                {
                                    owner.childControlFlag = false;
                                }
                                isMouseCaptured = true;
                                if (control != null)
                                {
                                    moveLocation = control.Location;
                                }
                                // The immediate DoMouseMove sets the cursor and resizeHandle for
                                // the press point before any real movement.
                                DoMouseMove(sender, e);
                                return;
                            }
                        }
                    }
                }
            }

            // In runtime mode, when the ActivationPolicy is Click, start editing the control
            // since it may be a button inside a cell control.
            if (!this.designMode && control is IEmbeddedControlSupport)
            {
                // At run time, a child whose ActivationPolicy is Click is activated on the first
                // press, through the double-click path.
                if (((IEmbeddedControlSupport)control).ActivationPolicy == ChildActivationPolicy.Click)
                {
                    DoDoubleClick(sender, EventArgs.Empty);
                }
            }

            // The previously active child is recorded only at run time; in design mode no child
            // sits in the panel.
            Control prevOfActiveChildControl = null;
            if (!designMode && owner != null)
            {
                if (owner.ActiveChildControl != null)
                {
                    prevOfActiveChildControl = owner.ActiveChildControl;
                }
            }

            // A press on empty space deactivates the active child, drops the selection, and lets
            // the grid process the click normally.
            if (control == null)
            {
                if (prevOfActiveChildControl != null)
                {
                    SetChildActive(prevOfActiveChildControl, false);
                }
                if (this.selectedControl != null && owner != null)
                {
                    owner.Invalidate();
                }
                this.selectedControl = null;
                return;
            }

            // Clicking a different child deactivates the old one; clicking the active one leaves
            // it active.
            if (prevOfActiveChildControl != null && (control != prevOfActiveChildControl))
            {
                SetChildActive(prevOfActiveChildControl, false);
            }
            // Design mode: the clicked child becomes the selection and moveLocation starts at its
            // current location, so a later move is measured from there.
            if (designMode)
            {
                this.selectedControl = control;
                moveLocation = this.selectedControl.Location;
                if (owner != null)
                {
                    owner.Invalidate();
                }
            }
            if (owner != null)
            {
                this.owner.SkipMouseProcessing = true;
            }
            // Right-button touch taps keep the touch-strip request for DoMouseUp.
            if (e.Button == MouseButtons.Right & flag)
            {
                showTouchStrip = flag;
            }
        }

        /// <summary>
        /// Handles the DoubleClick event on the spread inteface.
        /// </summary>
        /// <param name="sender">The sender of the DoubleClick event.</param>
        /// <param name="e">An EventArgs that contains the event data.</param>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void DoDoubleClick(object sender, EventArgs e)
        {
            // Also called from DoMouseDown with EventArgs.Empty. It therefore reads the live
            // button state and cursor position instead of event data.
            if (Control.MouseButtons != MouseButtons.Left)
            {
                return;
            }

            //Activate a control only if it is client application.
            if (!this.designMode && owner != null)
            {
                // The screen cursor position is converted to owner client space and then to sheet
                // space, like the points in the mouse handlers.
                Point point = owner.PointToClient(Control.MousePosition);

                point = this.AdjustPointForViewport(point, true);
                //Get the control to activate.
                Control control = this.HitTestChild(point, this.designMode);

                if (control is IEmbeddedControlSupport)
                {
                    // A child whose ActivationPolicy is None is never activated by clicks; the
                    // other policies fall through.
                    if (((IEmbeddedControlSupport)control).ActivationPolicy == ChildActivationPolicy.None)
                    {
                        return;
                    }
                }

                //Ensure the previously active control is deactivate if there is a previously active control.
                Control objActiveControl = null;
                if (owner != null)
                {
                    if (owner.ActiveChildControl != null)
                    {
                        objActiveControl = owner.ActiveChildControl;
                    }
                }

                // Order matters: the old child leaves the panel before the new one is swapped in,
                // because both use the single activePanel.
                if (control != null)
                {
                    if (objActiveControl != null)
                    {
                        SetChildActive(objActiveControl, false);
                    }

                    SetChildActive(control, true);

                    // Focus is set only when the control can take it; ActiveChildControl is then
                    // assigned again even though SetChildActive already set it.
                    if (control.CanFocus)
                        control.Focus();

                    owner.ActiveChildControl = control;
                }
                else
                {
                    // A double click on empty space deactivates the active child and drops the
                    // selection.
                    if (objActiveControl != null)
                    {
                        SetChildActive(objActiveControl, false);
                    }
                    selectedControl = null;
                }
            }
        }

        /// <summary>
        /// Handles the MouseMove event on the spread interface.
        /// </summary>
        /// <param name="sender">The sender of the MouseMove event.</param>
        /// <param name="e">A MouseEventArgs that contains the event data.</param>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void DoMouseMove(object sender, MouseEventArgs e)
        {
            // In right-to-left sheets the diagonal cursors below are swapped, because the sheet is
            // drawn mirrored.
            RalraNo ralraNo = this.Owner;
            bool isRtlSheet = ralraNo != null && ralraNo.RightToLeft == RightToLeft.Yes;

            // Outside design mode the move handler does nothing; run-time children get mouse input
            // as real controls while active.
            if (!designMode)
            {
                return;
            }

            //Declare and initialize the pt and control variables.
            Control control = null;
            Point pt = this.AdjustPointForViewport(new Point(e.X, e.Y), true);

            //If neither being moved nor resized, get the new handle if any.
            if (!isResizing && !isMoving)
            {
                // The handle is recomputed only while idle, so a running resize keeps the handle
                // it started with even if the pointer leaves it.
                resizeHandle = GrabHandleFromPoint(pt);
            }

            //Set the cursor according to the grab handle under the mouse.
            if (!isMoving && selectedControl != null && selectedControl is IEmbeddedControlSupport
                && ((IEmbeddedControlSupport)selectedControl).CanSize != Sizing.None)
            {
                // Corner handles 0 and 7 use SizeNWSE and corners 2 and 5 use SizeNESW, exchanged
                // in right-to-left sheets. Edge handles 1 and 6 use SizeNS and edge handles 3 and
                // 4 use SizeWE. With -1, no case matches and the cursor is left unchanged.
                switch (resizeHandle)
                {
                    case 0: // top left
                        {
                            if (isRtlSheet)
                            {
                                Cursor.Current = Cursors.SizeNESW;
                            }
                            else
                            {
                                Cursor.Current = Cursors.SizeNWSE;
                            }
                            break;
                        }
                    case 7: // bottom right
                        {
                            if (isRtlSheet)
                            {
                                Cursor.Current = Cursors.SizeNESW;
                            }
                            else
                            {
                                Cursor.Current = Cursors.SizeNWSE;
                            }
                            break;
                        }
                    case 1: // middle top
                        {
                            Cursor.Current = Cursors.SizeNS;
                            break;
                        }
                    case 6: // middle bottom
                        {
                            Cursor.Current = Cursors.SizeNS;
                            break;
                        }
                    case 2: // top right
                        {
                            if (isRtlSheet)
                            {
                                Cursor.Current = Cursors.SizeNWSE;
                            }
                            else
                            {
                                Cursor.Current = Cursors.SizeNESW;
                            }
                            break;
                        }
                    case 5: // bottom left
                        {
                            if (isRtlSheet)
                            {
                                Cursor.Current = Cursors.SizeNWSE;
                            }
                            else
                            {
                                Cursor.Current = Cursors.SizeNESW;
                            }
                            break;
                        }
                    case 3: // middle left
                        {
                            Cursor.Current = Cursors.SizeWE;
                            break;
                        }
                    case 4: // middle right
                        {
                            Cursor.Current = Cursors.SizeWE;
                            break;
                        }
                }
            }

            // if we let go of the mouse, reset it and clear appropriate variables
            if (Control.MouseButtons != MouseButtons.Left)
            {
                // With the left button up there is nothing to drag. If the pointer rests on a
                // handle, the grid is still told to skip the event so that its cursor doesn't
                // override the resize cursor.
                if (resizeHandle != -1)
                {
                    if (owner != null)
                        owner.SkipMouseProcessing = true;
                }
                return;
            }

            // During a drag the target stays the selected control even if the pointer has left it,
            // since hit testing would often miss at the edges.
            if (isMoving || isResizing)
            {
                control = this.selectedControl;
            }
            else
            {
                control = this.HitTestChild(pt, this.designMode);//Check if there is a child control at the pt.
            }

            // if there is no cell, prevent the inherited cell editor from
            // drawing while we drag the cell
            if (control == null && !isMouseCaptured)
            {
                return;
            }

            //Overwrite the cell editor inherited from cell to ensure that we dont draw the editor during dragging the cell.
            if (owner != null)
            {
                // From here on the grid must not react, so that no cell editor or selection is
                // drawn while the child is dragged.
                owner.SkipMouseProcessing = true;
            }

            if (isMouseCaptured)
            {
                // A handle press resizes only if the control allows sizing; otherwise the drag
                // does nothing.
                if (resizeHandle != -1)
                {
                    if (control is IEmbeddedControlSupport)
                    {
                        if (((IEmbeddedControlSupport)control).CanSize != Sizing.None)
                        {
                            DoResize(resizeHandle, pt);
                        }
                    }
                }

                // make sure the pointer chages to indicate action
                else if (!this.clickPt.IsEmpty)
                {
                    // A body drag moves the child along the axes it allows and shows Hand. A child
                    // that cannot move shows No.
                    if (control is IEmbeddedControlSupport && ((IEmbeddedControlSupport)control).CanMove != Moving.None)
                    {
                        Cursor.Current = Cursors.Hand;
                        this.DoMove(control, ((IEmbeddedControlSupport)control).CanMove, pt);
                    }
                    else
                    {
                        Cursor.Current = Cursors.No;
                    }
                }
            }
        }

        /// <summary>
        /// Clears all design-mode drag and selection state and repaints synchronously, so that no
        /// outlines or grab handles remain on screen.
        /// </summary>
        private void ResetDesignState()
        {
            this.clickPt = Point.Empty;
            resizeHandle = -1;
            selectedControl = null;
            this.isMoving = false;
            Cursor.Current = Cursors.Default;
            this.isResizing = false;
            if (this.owner != null)
            {
                this.owner.Invalidate();
                this.owner.Update();
            }
        }

        /// <summary>
        /// Handles the DoMouseUp event on the spread interface.
        /// </summary>
        /// <param name="sender">The sender of the DoMouseUp event.</param>
        /// <param name="e">A MouseEventArgs that contains the event data.</param>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void DoMouseUp(object sender, MouseEventArgs e)
        {
            RalraNo ralraNo = this.Owner;
            bool isRtlSheet = ralraNo != null && ralraNo.RightToLeft == RightToLeft.Yes;
            // The release point is mapped to sheet space like the other mouse points.
            Point pt = this.AdjustPointForViewport(new Point(e.X, e.Y), true);

            Control ctl = this.HitTestChild(pt, this.designMode);

            // Handle and press point are cleared before committing, so a following move event
            // cannot continue the drag.
            clickPt = Point.Empty;
            resizeHandle = -1;

            // Capture is released only when this container took it on mouse down.
            if (this.isMouseCaptured && owner != null)
            {
                if (owner.Capture)
                {
                    owner.Capture = false;
                }
            }
            isMouseCaptured = false;
            if (isMoving)
            {
                // Commit of a move. In right-to-left sheets the pending X is mirrored around the
                // current left edge: Left 100 with a pending X of 130 gives 70, because the drag
                // ran in screen direction on a flipped sheet.
                Rectangle oldBounds = selectedControl.Bounds;
                if (isRtlSheet)
                {
                    moveLocation.X = 2 * selectedControl.Left - moveLocation.X;
                }
                Rectangle newBounds = new Rectangle(moveLocation, selectedControl.Size);
                // Setting Location raises LocationChanged, and OnChildBoundsChanged then rebuilds
                // the anchor and fires childControlChanged.
                selectedControl.Location = moveLocation;
                isMoving = false;
                Cursor.Current = Cursors.Default;
                if (owner != null)
                {
                    owner.Invalidate();
                    owner.Update();
                    if (owner.AllowUndo)
                    {
                        // An undo action is recorded only when the location actually changed, so a
                        // click without a drag leaves the undo stack untouched.
                        if (!oldBounds.Location.Equals(moveLocation))
                        {
                            ChildChangeUndoAction undoAction = new ChildChangeUndoAction(selectedControl, oldBounds, newBounds);
                            undoAction.Enabled = true;
                            owner.UndoManager.PerformUndoAction(undoAction);
                        }
                    }
                }
            }

            if (isResizing)
            {
                // Right-to-left fix of the new bounds: when the left edge was kept, the rectangle
                // is shifted by the width difference. Example: Left 100, Width 50, new Width 70
                // gives an offset of -20, so the new Left is 80 and the mirrored right edge stays
                // fixed.
                if (isRtlSheet)
                {
                    if (resizeBounds.Left == selectedControl.Left)
                    {
                        resizeBounds.Offset(selectedControl.Width - resizeBounds.Width, 0);
                    }
                    else
                    {
                        resizeBounds.Offset(resizeBounds.Width - selectedControl.Width, 0);
                    }
                }
                Rectangle oldBounds = selectedControl.Bounds;
                // SetBounds raises the size and location events, so the anchor is rebuilt from the
                // new bounds.
                selectedControl.SetBounds(resizeBounds.Left, resizeBounds.Top, resizeBounds.Width, resizeBounds.Height);
                isResizing = false;
                Cursor.Current = Cursors.Default;
                if (owner != null)
                {
                    owner.Invalidate();
                    owner.Update();
                    if (owner.AllowUndo)
                    {
                        // The old and new rectangles are compared as a whole, so an unchanged
                        // resize records no undo step.
                        if (!oldBounds.Equals(resizeBounds))
                        {
                            ChildChangeUndoAction undoAction = new ChildChangeUndoAction(selectedControl, oldBounds, resizeBounds);
                            undoAction.Enabled = true;
                            owner.UndoManager.PerformUndoAction(undoAction);
                        }
                    }
                }
            }

            // The touch strip opens only for a tap: no move or resize, and the release at the same
            // client point as the press.
            if ((isResizing == false) && (isMoving == false) && showTouchStrip && mouseDownLocation == e.Location && ralraNo.ActiveView != null)
            {
                ralraNo.ActiveView.activeSpreadView.RaiseTouchStripOpening(e.Location, TouchStripShowingArea.ChildControl);
            }

            showTouchStrip = false;
        }

        /// <summary>
        /// Handles the DoMove on the spread interface.
        /// </summary>
        protected virtual void DoMove(Control ctl, Moving movement, Point pt)
        {
            //A bool used to determine if an object is being moved
            isMoving = true;
            RalraNo ralraNo = this.Owner;
            bool isRtlSheet = ralraNo != null && ralraNo.RightToLeft == RightToLeft.Yes;

            int dx = 0;
            int dy = 0;
            // Deltas are measured from the last clickPt, and clickPt is then advanced, so each
            // call adds only the movement since the previous event. Example: clickPt (10,10), pt
            // (14,12), both axes allowed, so moveLocation moves by (4,2).
            switch (movement)
            {
                case Moving.Horizontal:
                    {
                        dx = pt.X - this.clickPt.X;
                        dy = 0;
                        this.clickPt = new Point(pt.X, pt.Y);
                        break;
                    }
                case Moving.Vertical:
                    {
                        dx = 0;
                        dy = pt.Y - this.clickPt.Y;
                        this.clickPt = new Point(pt.X, pt.Y);
                        break;
                    }
                case Moving.HorizontalAndVertical:
                    {
                        dx = pt.X - this.clickPt.X;
                        dy = pt.Y - this.clickPt.Y;
                        this.clickPt = new Point(pt.X, pt.Y);
                        break;
                    }
            }
            if (isRtlSheet)
            {
                // The horizontal delta is reversed in right-to-left sheets so that the outline
                // follows the pointer on the mirrored sheet.
                dx = -dx;
            }
            moveLocation.Offset(dx, dy);
            // Invalidate plus Update repaints the outline at once instead of waiting for the next
            // paint message.
            owner.Invalidate();
            owner.Update();
        }

        /// <summary>
        /// Activation goes through owner.ActiveChildControl first. If the owner does not keep the
        /// new value, for example because an event handler changed it, the swap is skipped so that
        /// panel and owner state stay consistent.
        /// </summary>
        private void SetChildActive(Control control, bool activate)
        {
            if (control != null)
            {
                if (activate)
                {
                    if (owner != null)
                    {
                        owner.ActiveChildControl = control;
                        if (owner.ActiveChildControl != control)
                        {
                            return;
                        }
                    }

                    this.SwapChildIntoPanel(control, true);
                }
                else
                {
                    if (owner != null)
                    {
                        // For deactivation the old active child is kept in objTemp, because that
                        // is the control that must leave the panel once the property no longer
                        // points at it.
                        Control objTemp = owner.ActiveChildControl;
                        // return a child that is no longer the active child in order to not destroy it.
                        if (control == owner.ActiveChildControl)
                        {
                            control = null;
                        }
                        owner.ActiveChildControl = control;
                        // may still be the active child because of events
                        if (owner.ActiveChildControl != control)
                        {
                            return;
                        }
                        this.SwapChildIntoPanel(objTemp, false);
                    }
                }
            }
        }

        /// <summary>
        /// Activates and deactivates a specified child.
        /// </summary>
        /// <param name="control">The child control to be activated.</param>
        /// <param name="activate">A bool true if the control is to be activated, otherwise false.</param>
        internal void SwapChildIntoPanel(Control control, bool activate)
        {
            // Reparenting and moving the child raise LocationChanged; this flag makes
            // OnChildBoundsChanged skip those events.
            isSwapping = true;

            if (!designMode)
            {
                if (activate)
                {
                    if (activePanel == null)
                    {
                        activePanel = new Panel();
                        activePanel.Name = activePanelName;
                    }

                    // The panel position is the anchor position plus the container offset minus
                    // the scroll offset of this pane. The code assigns ptTemp.X to iTop and
                    // ptTemp.Y to iLeft and uses them with that meaning below (iTop with iXShift
                    // and widths, iLeft with iYShift and heights).
                    int iXShift = XOffset;
                    int iYShift = YOffset;
                    int iViewportWidth = owner.GetRootWorkbook().GetViewportWidth(columnPane, true);
                    int iViewportHeight = owner.GetRootWorkbook().GetViewportHeight(rowPane, true);
                    CellAnchor objLocator = locators.Find(control.Name);
                    Point ptTemp = new Point(objLocator.Bounds.X + iXShift - childXOffset,
                                                objLocator.Bounds.Y + iYShift - childYOffset);
                    int iTop = ptTemp.X;
                    int iLeft = ptTemp.Y;
                    // The part scrolled above or left of the pane start is cut from the panel.
                    // Example: anchor Y 100, YOffset 20, childYOffset 110 gives a pane Y of 10,
                    // which is 10 above the start at 20, so the height shrinks by 10.
                    int iHeight = iLeft < iYShift ?
                     objLocator.Bounds.Height - (iYShift - iLeft) : objLocator.Bounds.Height;
                    int iWidth = iTop < iXShift ?
                     objLocator.Bounds.Width - (iXShift - iTop) : objLocator.Bounds.Width;

                    RalraNo ralraNo = this.Owner;
                    bool isRtlSheet = ralraNo != null && ralraNo.RightToLeft == RightToLeft.Yes;

                    // In right-to-left sheets the horizontal position is mirrored within the
                    // viewport. Simplified, the new value is viewportWidth - x - width + 2*XOffset
                    // - 2*(width of the columns before LeftColumn) - 2*(trailing pane shift).
                    if (isRtlSheet)
                    {
                        int width = 0;
                        int xShift = 0;

                        if (this.SheetView != null)
                        {
                            SpreadView view = null;
                            foreach (SpreadView temporaryView in this.SheetView.SpreadViews)
                            {
                                if (temporaryView.Owner == this.Owner)
                                {
                                    view = temporaryView;
                                    break;
                                }
                            }

                            if (view != null)
                            {
                                xShift = GetXShift(view);
                            }
                        }

                        for (int i = 0; i < LeftColumn; i++)
                        {
                            width += this.SheetView.GetColumnWidth(i);
                        }

                        iTop = iTop + iViewportWidth - (2 * iTop + iWidth - (2 * iXShift) + (2 * width) + (2 * xShift));
                    }

                    // The parts that extend past the bottom or right edge of the viewport are also
                    // cut, so the panel never covers scroll bars or neighbouring panes.
                    if (iYShift + iViewportHeight < iLeft + iHeight)
                    {
                        iHeight -= iLeft + iHeight - (iYShift + iViewportHeight);
                    }
                    if (iXShift + iViewportWidth < iTop + iWidth)
                    {
                        iWidth -= iTop + iWidth - (iXShift + iViewportWidth);
                    }
                    // The panel starts no earlier than the pane origin, which is why the cut part
                    // was taken off the size above.
                    activePanel.SetBounds(Math.Max(iTop, iXShift), Math.Max(iLeft, iYShift), iWidth, iHeight);
                    // The child's own location, size and visibility are saved in the panel Tag so
                    // that deactivation, and PrintChildren while the child is active, can use its
                    // bounds outside the panel.
                    ChildViewState state = new ChildViewState();
                    state.Visible = control.Visible;
                    state.Size = control.Size;
                    state.Location = control.Location;
                    activePanel.Tag = state;
                    // Adding the child to the panel takes it out of the owner's Controls
                    // collection, since a WinForms control has only one parent.
                    activePanel.Controls.Add(control);
                    owner.Controls.Add(activePanel);
                    // Inside the panel the child is moved up or left by the amount cut off, so the
                    // visible part lines up with the painted grid.
                    control.Location = new Point(iTop < iXShift ? iTop - iXShift : 0, iLeft < iYShift ? iLeft - iYShift : 0);
                    activePanel.BringToFront();
                    control.Visible = true;
                    activePanel.Visible = true;
                    control.Focus();


                    // The LostFocus handler is attached on each activation and detached on
                    // deactivation, so it is present only while the child is active.
                    control.LostFocus += new EventHandler(OnChildLostFocus);
                }
                else if (control.Visible)
                {
                    control.LostFocus -= new EventHandler(OnChildLostFocus);
                    // If the field is null but the child's parent is a Panel with the reserved
                    // name, that panel is adopted so that it can be taken down.
                    if (activePanel == null)
                    {
                        if (control.Parent is Panel)
                        {
                            if (((Panel)(control.Parent)).Name == activePanelName)
                            {
                                activePanel = ((Panel)(control.Parent));
                            }
                        }
                    }
                    if (activePanel != null)
                    {
                        activePanel.Visible = false;
                        // The saved state is put back before the child is hidden and returned to
                        // the owner, so its Bounds again match the anchor space.
                        if (activePanel.Tag != null)
                        {
                            ChildViewState state = activePanel.Tag as ChildViewState;
                            control.Location = state.Location;
                            control.Size = state.Size;
                            control.Visible = state.Visible;
                        }
                        // The child ends up hidden even if it was visible before activation; while
                        // inactive it is drawn by PaintChildren rather than shown as a live
                        // control.
                        control.Visible = false;
                        owner.Controls.Remove(activePanel);
                        owner.Controls.Add(control);
                    }
                    else
                    {
                        // Without a panel, the child is only hidden and added back to the owner's
                        // controls.
                        control.Visible = false;
                        owner.Controls.Add(control);
                    }
                }
            }
            // Cleared on every path so that later bounds changes update anchors again.
            isSwapping = false;
        }

        private void OnChildLostFocus(object sender, EventArgs e)
        {
            if (owner != null)
            {
                // Deactivates only when the owner no longer contains the control that lost focus
                // and that control is still the owner's active child.
                if (!owner.Contains(sender as Control) && owner.ActiveChildControl != null)
                {
                    if (owner.ActiveChildControl.Equals(sender))
                    {
                        DeactivateChildControl(sender as Control);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the child control at the specified row and column.
        /// </summary>
        /// <param name="row">The row to search for the child.</param>
        /// <param name="column">The column to search for the child.</param>
        /// <returns>The child at the specified location.</returns>
        internal Control GetChildAtCoords(int row, int column)
        {
            // The row and column arguments become the X and Y of a Point passed to
            // GetChildAtPoint, so they are used as pixel coordinates there.
            return GetChildAtPoint(new Point(row, column));
        }

        /// <summary>
        /// Gets the child control at the specified point.
        /// </summary>
        /// <param name="point">The search point.</param>
        /// <returns>The child at the specified point.</returns>
        internal Control GetChildAtPoint(Point point)
        {
            // Grab handles are not counted in this lookup.
            return HitTestChild(point, false);
        }

        /// <summary>
        /// Looks through the owner's direct controls first. The active child sits inside the panel
        /// and not directly in the owner, so it is checked separately. Returns null if neither
        /// matches.
        /// </summary>
        private Control FindControlByName(string controlName)
        {
            foreach (Control control in owner.Controls)
            {
                if (control.Name.Equals(controlName))
                {
                    return control;
                }
            }
            //If we have not yet found the child control in the container, is it the ActiveChildControl ?
            if (owner.ActiveChildControl != null)
            {
                if (owner.ActiveChildControl.Name.Equals(controlName))
                {
                    return owner.ActiveChildControl;
                }
            }

            return null;
        }

        /// <summary>
        /// Anchors are tested from last to first. PaintChildren draws from first to last, so the
        /// child painted on top wins when several overlap.
        /// </summary>
        internal Control HitTestChild(Point point, bool includeGrabHandles)
        {
            if (owner != null)
            {
                bool isRtlSheet = owner.RightToLeft == RightToLeft.Yes;
                // Until the sheet can report row and column visibility, no child can be hit.
                if (!SheetView.IsRowVisibleAvailable || !SheetView.IsColumnVisibleAvailable)
                {
                    //If no sheetView then just return null.
                    return null;
                }
                
                Control objCtl = null;
                for (int i = locators.Count - 1; i >= 0; i--)
                {
                    CellAnchor objLocator = locators[i];
                    objCtl = FindControlByName(objLocator.Name);
                    // At zoom 1 the anchor bounds are used unchanged; otherwise every component is
                    // scaled. Example: (40,20,100,30) at 1.5 becomes (60,30,150,45), after which
                    // the unscaled XOffset and YOffset are added.
                    RectangleF objRect = scale != 1 ? new RectangleF(objLocator.Bounds.X * scale, objLocator.Bounds.Y * scale, objLocator.Bounds.Width * scale, objLocator.Bounds.Height * scale) : objLocator.Bounds;
                    objRect.Offset(XOffset, YOffset);
                    // A point on a grab handle counts as a hit only for the selected child and
                    // only when the caller asks for handles.
                    if (objRect.Contains(point) || (includeGrabHandles && objCtl.Equals(this.selectedControl) && PointInGrabHandle(point)))
                    {
                        return objCtl;
                    }
                }
            }
            return null;
        }

        internal void SetFocusChild(Control control)
        {
            // Only design mode keeps a selection; at run time the call has no effect.
            if (designMode)
            {
                this.selectedControl = control;
            }
        }

        /// <summary>
        /// Returns the current focused child control.
        /// </summary>
        /// <returns>The currently focused child, null if no child is focused.</returns>
        public Control GetFocusChild()
        {
            // In design mode the focused child is the selection; at run time it is the owner's
            // active child.
            if (designMode)
            {
                return selectedControl;
            }
            else
            {
                if (owner != null)
                {
                    return owner.ActiveChildControl;
                }
                return null;
            }
        }

        internal void SetPrintViewport(Graphics graphics, int left, int top, int right, int bottom)
        {
            // Print variant of SetViewport that skips the pane cache and computes the offsets from
            // the print measurements.
            this.viewLeftColumn = left;
            viewTopRow = top;
            this.viewRightColumn = right;
            this.viewBottomRow = bottom;
            ComputePrintOffsets(graphics);
        }

        private void ComputePrintOffsets(Graphics graphics)
        {
            this.childXOffset = 0;
            this.childYOffset = 0;
            // Row heights come from print best fit (preferred print height plus preview height)
            // when BestFitRows is on, and from preview-aware heights otherwise, so the offsets
            // match the printed layout.
            for (int iIndex = 0; iIndex < TopRow; iIndex++)
            {
                this.childYOffset += sheet.PrintInfo.BestFitRows ? (int)sheet.GetPreferredPrintRowHeight(graphics, iIndex) + sheet.MeasurePreviewRowHeight(graphics, iIndex) : sheet.GetRowHeightWithPreview(iIndex);
            }
            for (int iIndex = 0; iIndex < LeftColumn; iIndex++)
            {
                // Columns use the preferred print width when either best-fit flag is set, and the
                // normal width otherwise.
                this.childXOffset += sheet.PrintInfo.useBestFitCols || sheet.PrintInfo.BestFitCols ? (int)sheet.GetPreferredPrintColumnWidth(graphics, iIndex) : sheet.GetColumnWidth(iIndex);
            }
        }

        /// <summary>
        /// Initializes a new instance of the SpreadContainer class.
        /// </summary>
        internal SpreadChildControlContainer()
        {
            // Used without a sheet; owner and sheet must be assigned later before hit testing or
            // painting.
            locators = new CellAnchorStore();
        }

        /// <summary>
        /// Initializes a new instance of the SpreadChildControlContainer class.
        /// </summary>
        /// <param name="sheetView">The sheetview to which the container is attached.</param>
        public SpreadChildControlContainer(SheetView sheetView)
        {
            sheet = sheetView;
            if (sheet != null)
            {
                // The root sheet's PropertyChanged keeps scale equal to the sheet's zoom;
                // DetachHandlers removes this subscription.
                sheet.GetRootSheet().PropertyChanged += new SheetViewPropertyChangeEventHandler(OnSheetPropertyChanged);
                this.scale = sheet.ScaleDimensionX;
                if (sheet.SpreadViews.Count > 0 && ((SpreadView)sheet.SpreadViews[0]).Owner != null)
                {
                    // The owner is taken from the sheet's first view through the field, so the
                    // Owner setter's wiring does not run here.
                    owner = ((SpreadView)sheet.SpreadViews[0]).Owner;
                }
            }
            locators = new CellAnchorStore();
            if (sheet != null)
            {
                this.containerName = sheet.SheetName + "_ChildControlContainer";
            }
        }

        /// <summary>
        /// Initializes a new instance of the SpreadChildControlContainer class.
        /// </summary>
        /// <param name="info">The SerializationInfo from which you construct SpreadChildControlContainer.</param>
        /// <param name="context">The StreamingContext from which you construct SpreadChildControlContainer.</param>
        protected SpreadChildControlContainer(SerializationInfo info, StreamingContext context)
        {
            // Only the offsets and zoom are restored; anchors start empty and the sheet and owner
            // are not set, so children must be added again.
            xOffset = info.GetInt32("xOffset");
            yOffset = info.GetInt32("yOffset");
            scale = info.GetSingle("zoom");
            locators = new CellAnchorStore();
        }

        /// <summary>
        /// Gets container information for serialization.
        /// </summary>
        /// <param name="info">Contains the SerializationInfo class.</param>
        /// <param name="context">Contains the StreamingContext class.</param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The keys must match those read by the deserialization constructor.
            info.AddValue("xOffset", xOffset);
            info.AddValue("yOffset", yOffset);
            info.AddValue("zoom", scale);
        }

        /// <summary>
        /// Determines if a specified child is in the view.
        /// </summary>
        /// <param name="child">The child to check.</param>
        /// <param name="topRow">TopRow to specify.</param>
        /// <param name="leftColumn">LeftCol to specify.</param>
        /// <param name="bottomRow">BottomRow to specify.</param>
        /// <param name="rightColumn">RightCol to specify.</param>
        /// <returns>True if the vchild is in the view, otherwise false.</returns>
        public virtual bool IsChildInView(Control child, int topRow, int leftColumn, int bottomRow, int rightColumn)
        {
            if (child != null)
            {
                CellAnchor objLocator = locators.Find(child.Name);
                if (objLocator != null)
                {
                    // Only the anchor's start cell is tested, inclusively. Example: start cell
                    // (5,2) lies in rows 0..10 and columns 0..3, so a child that merely extends
                    // into the range from above returns false.
                    if (objLocator.StartRow >= topRow &&
                        objLocator.StartRow <= bottomRow &&
                        objLocator.StartColumn >= leftColumn &&
                        objLocator.StartColumn <= rightColumn)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the child when its anchor touches the current viewport, and null otherwise.
        /// </summary>
        private Control GetVisibleChild(CellAnchor anchor)
        {
            if (anchor != null)
            {
                //if the child control is deleted (RowBase < 0 && ColumnBase <0 && RowBase < 0 && ColumnBase <0),
                //do not render.
                if (anchor.StartRow == -1 && anchor.EndRow == -1 && anchor.StartColumn == -1 && anchor.EndColumn == -1)
                {
                    return null;
                }
                // Visible if the start cell lies inside the viewport (start rows and columns in
                // the frozen area count as inside on the low side), or the end cell lies inside,
                // or the anchor covers the whole viewport, or it overlaps the viewport at all.
                if ((((anchor.StartRow >= viewTopRow || anchor.StartRow < sheet.FrozenRowCount)
                    && anchor.StartRow <= viewBottomRow)
                    && ((anchor.StartColumn >= viewLeftColumn || anchor.StartColumn < sheet.FrozenColumnCount)
                    && anchor.StartColumn <= viewRightColumn))
                    || ((anchor.EndRow >= viewTopRow && anchor.EndRow <= viewBottomRow && anchor.EndColumn >= viewLeftColumn && anchor.EndColumn <= viewRightColumn)
                    || (anchor.StartRow < viewTopRow && anchor.StartColumn < viewLeftColumn && anchor.EndRow > viewBottomRow && anchor.EndColumn > viewRightColumn)
                    || (anchor.StartRow <= viewBottomRow && anchor.StartColumn <= viewRightColumn && anchor.EndRow >= viewTopRow && anchor.EndColumn >= viewLeftColumn)))
                {
                    return GetChild(anchor.Name);
                }
            }
            return null;

        }

        /// <summary>
        /// Steps back over zero-height rows to the nearest visible one. Example: rows 8 and 9
        /// hidden and row 7 visible, so 9 gives 7. Row 0 and indexes outside the sheet come back
        /// unchanged.
        /// </summary>
        private int FindVisibleRowAtOrBefore(int row)
        {
            int iTemp = row;
            if (sheet != null)
            {
                while (iTemp > 0 && iTemp < sheet.RowCount)
                {
                    if (sheet.GetRowHeight(iTemp) == 0)
                    {
                        iTemp--;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return iTemp;
        }

        /// <summary>
        /// Column counterpart of FindVisibleRowAtOrBefore, stepping back over zero-width columns.
        /// </summary>
        private int FindVisibleColumnAtOrBefore(int column)
        {
            int iTemp = column;
            if (sheet != null)
            {
                while (iTemp > 0 && iTemp < sheet.ColumnCount)
                {
                    if (sheet.GetColumnWidth(iTemp) == 0)
                    {
                        iTemp--;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return iTemp;

        }

        /// <summary>
        /// Row height plus, for an expanded row of a hierarchical sheet, the value
        /// GetChildViewWidth returns for each child sheet under that row, taken from the view that
        /// belongs to this owner.
        /// </summary>
        private int GetRowHeightWithChildren(int row)
        {
            if (sheet == null)
            {
                return 0;
            }
            int iTemp = sheet.GetRowHeight(row);
            if (sheet.ChildRelationCount > 0)
            {
                if (sheet.IsRowExpanded(row))
                {
                    SpreadView view = null;
                    foreach (SpreadView temporaryView in sheet.SpreadViews)
                    {
                        if (temporaryView.Owner == Owner)
                        {
                            view = temporaryView;
                            break;
                        }
                    }

                    if (view != null)
                    {
                        int xShift = 0;
                        double scaleFactor;
                        for (int i = 0; i < sheet.ChildRelationCount; i++)
                        {
                            SheetView childSheet = sheet.FindChildView(row, i);
                            if (childSheet != null)
                            {
                                iTemp += view.GetChildViewWidth(childSheet);
                            }
                        }

                        scaleFactor = sheet.ScaleDimensionX;
                        iTemp += System.Convert.ToInt32(System.Math.Round(xShift / scaleFactor));
                    }
                }
            }
            return iTemp;
        }

        /// <summary>
        /// Vertical shift of the trailing frozen-row pane, which is the pane after the last
        /// scrolling one. It is the space left above the trailing rows when the scrollable rows do
        /// not fill the viewport, and 0 for any other pane.
        /// </summary>
        private int GetYShift(SpreadView view)
        {
            int xShift = 0;
            //To acccount for the trailing row panes.
            if (sheet.FrozenTrailingRowCount > 0 && this.rowPane == view.GetRowViewportCount())
            {
                int tempHeight = 0;
                float scaleFactor = sheet.ScaleDimensionX;
                int viewportHeight = view.GetViewportHeight(view.GetRowViewportCount() - 1, true);
                //Compute the full height to display at the current zoom level.
                for (int i = sheet.FrozenRowCount; i < sheet.RowCount - sheet.FrozenTrailingRowCount; i++)
                {
                    tempHeight += (int)(this.GetRowHeightWithChildren(i) * scaleFactor);
                    if (tempHeight >= viewportHeight)
                    {
                        break;
                    }
                }

                // The rows don't fill the view. With ScrollBarMaxAlign the shift is what they
                // leave free: viewport 200 and rows totalling 120 give 80. Without it, only the
                // last visible scrollable row counts: with a 20 px row the shift is 180.
                if (viewportHeight > tempHeight)
                {
                    if (!view.Owner.ScrollBarMaxAlign)
                    {
                        int topTrailingVisibleRow = this.FindVisibleRowAtOrBefore(sheet.RowCount - sheet.FrozenTrailingRowCount - 1);
                        if (topTrailingVisibleRow < sheet.FrozenRowCount)
                        {
                            tempHeight = 0;
                        }
                        else
                        {
                            tempHeight = (int)(this.GetRowHeightWithChildren(topTrailingVisibleRow) * scaleFactor);
                        }
                    }
                    xShift = (viewportHeight - tempHeight);
                }
                else
                {
                    tempHeight = 0;
                    int topTrailingVisibleRow = 0;
                    // The rows fill the view. With ScrollBarMaxAlign the rows are summed from the
                    // bottom until they overflow, and the overflowing row is removed again.
                    // Example: viewport 200 and 30 px rows overflow at 210, which drops back to
                    // 180 and gives a shift of 20.
                    if (view.Owner.ScrollBarMaxAlign)
                    {
                        topTrailingVisibleRow = sheet.RowCount - sheet.FrozenTrailingRowCount - 1;
                        for (; topTrailingVisibleRow >= sheet.FrozenRowCount; topTrailingVisibleRow--)
                        {
                            tempHeight += (int)(this.GetRowHeightWithChildren(topTrailingVisibleRow) * scaleFactor);
                            if (tempHeight > viewportHeight)
                            {
                                break;
                            }
                        }
                        //we reached the end without running out of view. So increase the temphieght by the last row to get the full height.
                        if (topTrailingVisibleRow >= sheet.FrozenRowCount && tempHeight > viewportHeight)
                        {
                            tempHeight -= (int)(this.GetRowHeightWithChildren(topTrailingVisibleRow) * scaleFactor);
                        }
                    }
                    else
                    {
                        // Without ScrollBarMaxAlign only the last visible scrollable row's height
                        // is kept, so the shift is the viewport height minus that row.
                        topTrailingVisibleRow = this.FindVisibleRowAtOrBefore(sheet.RowCount - sheet.FrozenTrailingRowCount - 1);

                        if (topTrailingVisibleRow < sheet.FrozenRowCount)
                        {
                            tempHeight = 0;
                        }
                        else
                        {
                            tempHeight = (int)(this.GetRowHeightWithChildren(topTrailingVisibleRow) * scaleFactor);
                        }
                    }

                    if (viewportHeight > tempHeight)
                    {
                        xShift = (viewportHeight - tempHeight);
                    }
                }
            }
            return xShift;
        }

        /// <summary>
        /// Gets the xshift on column view if the sheet is RTL.
        /// </summary>
        /// <param name="view">The view whose shift is computed.</param>
        /// <returns>The horizontal shift in pixels.</returns>
        public int GetXShift(SpreadView view)
        {
            int xShift = 0;
            //To acccount for the trailing column panes.
            if (this.sheet.FrozenTrailingColumnCount > 0 && this.ColumnPane == view.GetColumnViewportCount())
            {
                int tempWidth = 0;
                float scaleFactor = this.sheet.ScaleDimensionX;
                int viewportWidth = view.GetViewportWidth(view.GetColumnViewportCount() - 1, true);
                //Compute the full width to display at the current zoom level.
                for (int i = this.sheet.FrozenColumnCount; i < this.sheet.ColumnCount - this.sheet.FrozenTrailingColumnCount; i++)
                {
                    tempWidth += (int)(this.sheet.GetColumnWidth(i) * scaleFactor);
                    if (tempWidth >= viewportWidth)
                    {
                        break;
                    }
                }

                if (viewportWidth > tempWidth)
                {
                    if (!view.Owner.ScrollBarMaxAlign)
                    {
                        int topTrailingVisibleColumn = this.FindVisibleColumnAtOrBefore(this.sheet.ColumnCount - this.sheet.FrozenTrailingColumnCount - 1);
                        if (topTrailingVisibleColumn < this.sheet.FrozenColumnCount)
                        {
                            tempWidth = 0;
                        }
                        else
                        {
                            tempWidth = (int)(this.sheet.GetColumnWidth(topTrailingVisibleColumn) * scaleFactor);
                        }
                    }
                    xShift = (viewportWidth - tempWidth);
                }
                else
                {
                    tempWidth = 0;
                    int topTrailingVisibleColumn = 0;
                    if (view.Owner.ScrollBarMaxAlign)
                    {
                        topTrailingVisibleColumn = this.sheet.ColumnCount - this.sheet.FrozenTrailingColumnCount - 1;
                        for (; topTrailingVisibleColumn >= this.sheet.FrozenColumnCount; topTrailingVisibleColumn--)
                        {
                            tempWidth += (int)(this.sheet.GetColumnWidth(topTrailingVisibleColumn) * scaleFactor);
                            if (tempWidth > viewportWidth)
                            {
                                break;
                            }
                        }
                        //we reached the end without running out of view. So increase the temphieght by the last row to get the full height.
                        if (topTrailingVisibleColumn >= this.sheet.FrozenColumnCount && tempWidth > viewportWidth)
                        {
                            tempWidth -= (int)(this.sheet.GetColumnWidth(topTrailingVisibleColumn) * scaleFactor);
                        }
                    }
                    else
                    {
                        topTrailingVisibleColumn = this.FindVisibleColumnAtOrBefore(this.sheet.ColumnCount - this.sheet.FrozenTrailingColumnCount - 1);

                        if (topTrailingVisibleColumn < this.sheet.FrozenColumnCount)
                        {
                            tempWidth = 0;
                        }
                        else
                        {
                            tempWidth = (int)(this.sheet.GetColumnWidth(topTrailingVisibleColumn) * scaleFactor);
                        }
                    }

                    if (viewportWidth > tempWidth)
                    {
                        xShift = (viewportWidth - tempWidth);
                    }
                }
            }
            return xShift;

        }

        /// <summary>
        /// Computes the candidate bounds for a drag on a grab handle and stores them in
        /// resizeBounds; the control itself changes only on mouse up. The delta is measured from
        /// the press point (clickPt is not advanced here) and applied to the anchor bounds, which
        /// stay fixed during the drag.
        /// </summary>
        private void DoResize(int handle, Point point)
        {
            RalraNo ralraNo = this.Owner;
            bool isRtlSheet = ralraNo != null && ralraNo.RightToLeft == RightToLeft.Yes;
            this.isResizing = true;
            int iXSizeChange = 0;
            int iYSizeChange = 0;
            //Set the miniumum size the rectangle can have.
            int iMinimumControlSize = 5;
            CellAnchor objLocator;
            IEmbeddedControlSupport objEmbeddedControlSupport = null;
            Rectangle rctMouseDown = Rectangle.Empty;
            if (this.selectedControl != null && this.selectedControl is IEmbeddedControlSupport)
            {
                //Get the grabhandle...
                if ((objLocator = locators.Find(this.selectedControl.Name)) != null)
                {
                    objEmbeddedControlSupport = (IEmbeddedControlSupport)this.selectedControl;
                    //Determine how the mouse was pressed
                    switch (handle)
                    {
                        #region top left
                        // Corner handles honour the CanSize restriction per axis. In right-to-left
                        // sheets the horizontal change goes to the opposite side, because the
                        // drawn control is mirrored.
                        case 0:
                            {
                                //Dont allow changing the height.
                                if (objEmbeddedControlSupport.CanSize != Sizing.Height)
                                {
                                    iXSizeChange = this.clickPt.X - point.X;
                                }
                                //Dont allow changing the width.
                                if (objEmbeddedControlSupport.CanSize != Sizing.Width)
                                {
                                    iYSizeChange = this.clickPt.Y - point.Y;
                                }

                                if (isRtlSheet)
                                {
                                    rctMouseDown = new Rectangle(objLocator.Bounds.X, objLocator.Bounds.Y - iYSizeChange,
                                        objLocator.Bounds.Width + iXSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Width + iXSizeChange,
                                        objLocator.Bounds.Height + iYSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Height + iYSizeChange);
                                }
                                else
                                {
                                    rctMouseDown = new Rectangle(objLocator.Bounds.X - iXSizeChange, objLocator.Bounds.Y - iYSizeChange,
                                        objLocator.Bounds.Width + iXSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Width + iXSizeChange,
                                        objLocator.Bounds.Height + iYSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Height + iYSizeChange);
                                }
                                break;
                            }
                        #endregion

                        #region middle top
                        // Edge handles don't check CanSize, but GetGrabHandleRectangles gives no
                        // rectangle to the edge handles of an axis that can't be sized, so they
                        // cannot be pressed.
                        case 1:
                            {
                                //Determine the vertical change and create a rectangle
                                iYSizeChange = this.clickPt.Y - point.Y;
                                rctMouseDown = new Rectangle(objLocator.Bounds.X, objLocator.Bounds.Y - iYSizeChange,
                                    objLocator.Bounds.Width,
                                    objLocator.Bounds.Height + iYSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Height + iYSizeChange);
                                break;
                            }
                        #endregion

                        #region top right
                        case 2:
                            {
                                //Dont allow changing the height.
                                if (objEmbeddedControlSupport.CanSize != Sizing.Height)
                                {
                                    iXSizeChange = this.clickPt.X - point.X;
                                }
                                //Dont allow changing the width.
                                if (objEmbeddedControlSupport.CanSize != Sizing.Width)
                                {
                                    iYSizeChange = this.clickPt.Y - point.Y;
                                }
                                if (isRtlSheet)
                                {
                                    rctMouseDown = new Rectangle(objLocator.Bounds.X + iXSizeChange, objLocator.Bounds.Y - iYSizeChange,
                                        objLocator.Bounds.Width - iXSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Width - iXSizeChange,
                                        objLocator.Bounds.Height + iYSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Height + iYSizeChange);
                                }
                                else
                                {
                                    rctMouseDown = new Rectangle(objLocator.Bounds.X, objLocator.Bounds.Y - iYSizeChange,
                                    objLocator.Bounds.Width - iXSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Width - iXSizeChange,
                                    objLocator.Bounds.Height + iYSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Height + iYSizeChange);
                                }
                                break;
                            }
                        #endregion

                        #region middle left
                        case 3:
                            {
                                iXSizeChange = this.clickPt.X - point.X;
                                if (isRtlSheet)
                                {
                                    rctMouseDown = new Rectangle(objLocator.Bounds.X, objLocator.Bounds.Y,
                                        objLocator.Bounds.Width + iXSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Width + iXSizeChange,
                                        objLocator.Bounds.Height);
                                }
                                else
                                {
                                    rctMouseDown = new Rectangle(objLocator.Bounds.X - iXSizeChange, objLocator.Bounds.Y,
                                        objLocator.Bounds.Width + iXSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Width + iXSizeChange,
                                        objLocator.Bounds.Height);
                                }
                                break;
                            }
                        #endregion

                        #region middle right
                        case 4:
                            {
                                //Locate the movement change of width.
                                iXSizeChange = this.clickPt.X - point.X;
                                if (isRtlSheet)
                                {
                                    rctMouseDown = new Rectangle(objLocator.Bounds.X + iXSizeChange, objLocator.Bounds.Y,
                                    objLocator.Bounds.Width - iXSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Width - iXSizeChange,
                                    objLocator.Bounds.Height);
                                }
                                else
                                {
                                    rctMouseDown = new Rectangle(objLocator.Bounds.X, objLocator.Bounds.Y,
                                    objLocator.Bounds.Width - iXSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Width - iXSizeChange,
                                    objLocator.Bounds.Height);
                                }
                                break;
                            }
                        #endregion

                        #region bottom left
                        case 5:
                            {
                                //Dont allow changing the height.
                                if (objEmbeddedControlSupport.CanSize != Sizing.Height)
                                {
                                    iXSizeChange = clickPt.X - point.X;
                                }
                                //Dont allow changing the width.
                                if (objEmbeddedControlSupport.CanSize != Sizing.Width)
                                {
                                    iYSizeChange = clickPt.Y - point.Y;
                                }

                                if (isRtlSheet)
                                {
                                    rctMouseDown = new Rectangle(objLocator.Bounds.X, objLocator.Bounds.Y,
                                        objLocator.Bounds.Width + iXSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Width + iXSizeChange,
                                        objLocator.Bounds.Height - iYSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Height - iYSizeChange);
                                }
                                else
                                {
                                    rctMouseDown = new Rectangle(objLocator.Bounds.X - iXSizeChange, objLocator.Bounds.Y,
                                        objLocator.Bounds.Width + iXSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Width + iXSizeChange,
                                        objLocator.Bounds.Height - iYSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Height - iYSizeChange);
                                }
                                break;
                            }
                        #endregion

                        #region middle bottom
                        case 6:
                            {
                                iYSizeChange = this.clickPt.Y - point.Y;
                                rctMouseDown = new Rectangle(objLocator.Bounds.X, objLocator.Bounds.Y,
                                    objLocator.Bounds.Width,
                                    objLocator.Bounds.Height - iYSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Height - iYSizeChange);
                                break;
                            }
                        #endregion

                        #region bottom right
                        case 7:
                            {
                                //Dont allow changing the height.
                                if (objEmbeddedControlSupport.CanSize != Sizing.Height)
                                {
                                    iXSizeChange = clickPt.X - point.X;
                                }
                                //Dont allow changing the width.
                                if (objEmbeddedControlSupport.CanSize != Sizing.Width)
                                {
                                    iYSizeChange = clickPt.Y - point.Y;
                                }

                                if (isRtlSheet)
                                {
                                    rctMouseDown = new Rectangle(objLocator.Bounds.X + iXSizeChange, objLocator.Bounds.Y,
                                    objLocator.Bounds.Width - iXSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Width - iXSizeChange,
                                    objLocator.Bounds.Height - iYSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Height - iYSizeChange);
                                }
                                else
                                {
                                    rctMouseDown = new Rectangle(objLocator.Bounds.X, objLocator.Bounds.Y,
                                    objLocator.Bounds.Width - iXSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Width - iXSizeChange,
                                    objLocator.Bounds.Height - iYSizeChange < iMinimumControlSize ? iMinimumControlSize : objLocator.Bounds.Height - iYSizeChange);
                                }
                                break;
                            }
                        #endregion

                    }

                    // An unknown handle leaves the rectangle empty, and the previous candidate is
                    // then kept.
                    if (!rctMouseDown.IsEmpty)
                    {
                        this.resizeBounds = rctMouseDown;
                    }
                    // Invalidate plus Update draws the new dashed outline at once.
                    if (owner != null)
                    {
                        owner.Invalidate();
                        owner.Update();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the rectangles defining the grab handles for a control
        /// based on the control's boundaries.
        /// </summary>
        /// <param name="r">Control rectangle</param>
        /// <param name="handleRects">Array of grab handles.</param>
        public virtual void GetGrabHandleRectangles(Rectangle r, ref Rectangle[] handleRects)
        {
            // Fills the eight slots (the caller must pass an array of at least eight) with 6x6
            // handles just outside the rectangle, after scaling it by the zoom. Example:
            // (10,10,100,40) gives handle 0 at (4,4), handle 7 at (110,50) and handle 1 at (57,4).
            if (this.selectedControl != null && this.selectedControl is IEmbeddedControlSupport)
            {
                IEmbeddedControlSupport objEmbeddedControlSupport = (IEmbeddedControlSupport)this.selectedControl;
                if (scale != 1)
                {
                    r = Rectangle.Round(new RectangleF(r.X * scale, r.Y * scale, r.Width * scale, r.Height * scale));
                }
                handleRects[0] = new Rectangle(r.X - 6, r.Y - 6, 6, 6);
                handleRects[1] = Rectangle.Empty;
                handleRects[2] = new Rectangle(r.X + r.Width, r.Y - 6, 6, 6);
                handleRects[3] = Rectangle.Empty;
                handleRects[4] = Rectangle.Empty;
                handleRects[5] = new Rectangle(r.X - 6, r.Y + r.Height, 6, 6);
                handleRects[6] = Rectangle.Empty;
                handleRects[7] = new Rectangle(r.X + r.Width, r.Y + r.Height, 6, 6);
                // Edge handles exist only for the axes the child can size: top and bottom for
                // height, left and right for width.
                if (objEmbeddedControlSupport.CanSize != Sizing.Width)
                {
                    handleRects[1] = new Rectangle(r.X + (r.Width - 6) / 2, r.Y - 6, 6, 6);
                    handleRects[6] = new Rectangle(r.X + (r.Width - 6) / 2, r.Y + r.Height, 6, 6);
                }
                if (objEmbeddedControlSupport.CanSize != Sizing.Height)
                {
                    handleRects[3] = new Rectangle(r.X - 6, r.Y + (r.Height - 6) / 2, 6, 6);
                    handleRects[4] = new Rectangle(r.X + r.Width, r.Y + (r.Height - 6) / 2, 6, 6);
                }
                // A child that sizes on one axis only gets no corner handles, because dragging a
                // corner would change both axes.
                if (objEmbeddedControlSupport.CanSize == Sizing.Width ||
                    objEmbeddedControlSupport.CanSize == Sizing.Height)
                {
                    handleRects[0] = Rectangle.Empty;
                    handleRects[2] = Rectangle.Empty;
                    handleRects[5] = Rectangle.Empty;
                    handleRects[7] = Rectangle.Empty;
                }
            }
            else
            {
                // Without a selected child that supports embedding, every slot is empty, so no
                // point can hit a handle.
                handleRects[0] = Rectangle.Empty;
                handleRects[1] = Rectangle.Empty;
                handleRects[2] = Rectangle.Empty;
                handleRects[3] = Rectangle.Empty;
                handleRects[4] = Rectangle.Empty;
                handleRects[5] = Rectangle.Empty;
                handleRects[6] = Rectangle.Empty;
                handleRects[7] = Rectangle.Empty;
            }
        }

        /// <summary>
        /// Determines which grab handle of the currently selected controlthe mouse is on.
        /// </summary>
        /// <param name="pt">Location to check the mouse against.</param>
        /// <returns>The grab handle the location is over. Returns -1 if not over a grabhandle.</returns>
        /// <remarks>Diagram of the Grab Handles:
        /// 0 - TopLeft, >
        /// 1 - MiddleTop, ^
        /// 2 - TopRight, /
        /// 3 - MiddleLeft, <
        /// 4 - MiddleRight, >
        /// 5 - BottomLeft, /
        /// 6 - MiddleBottom, v
        /// 7 - BottomRight >
        /// </remarks>
        public virtual int GrabHandleFromPoint(Point pt)
        {
            // Handles are built from the selected child's anchor bounds plus the container
            // offsets, so pt must already be in sheet coordinates. The first matching index wins,
            // and -1 means no handle.
            Rectangle[] rectHandles = new Rectangle[8];
            int iReturnValue = -1;
            if (this.selectedControl != null)
            {
                CellAnchor objLocator;
                if ((objLocator = locators.Find(this.selectedControl.Name)) != null)
                {
                    Rectangle r = objLocator.Bounds;
                    r.Offset(XOffset, YOffset);
                    GetGrabHandleRectangles(r, ref rectHandles);
                    for (int i = 0; i < 8; i++)
                    {
                        if (rectHandles[i].Contains(pt))
                        {
                            iReturnValue = i;
                            break;
                        }
                    }
                }
            }
            return iReturnValue;
        }

        /// <summary>
        /// Determines if the specified point is on a grab handles.
        /// </summary>
        /// <param name="pt">The mouse point.</param>
        /// <returns>True if the point is on a grab handles, otherwise false.</returns>
        public virtual bool PointInGrabHandle(Point pt)
        {
            if (GrabHandleFromPoint(pt) == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Paints the grab handles of a spanned control.
        /// </summary>
        /// <param name="g">Graphics object used to paint the grab handles.</param>
        /// <param name="r">Spanned rectangle.</param>
        public virtual void PaintGrabHandles(Graphics g, Rectangle r)
        {
            // Handles are painted only in design mode for a selected child that can be sized; the
            // array from GetGrabHandleRectangles is reused, and empty slots draw nothing visible.
            if (designMode)
            {
                if(selectedControl != null)
                {
                    if (selectedControl is IEmbeddedControlSupport)
                    {
                        IEmbeddedControlSupport objEmbeddedControlSupport = (IEmbeddedControlSupport)selectedControl;
                        //If contol is not resizable, return.
                        if (objEmbeddedControlSupport.CanSize != Sizing.None)
                        {
                            Rectangle[] rectHandles = new Rectangle[8];
                            GetGrabHandleRectangles(r, ref rectHandles);
                            Rectangle rProperReposition = r;
                            rProperReposition.Inflate(2, 2);

                            g.DrawEllipse(Pens.Black, rectHandles[0]);
                            g.DrawEllipse(Pens.Black, rectHandles[2]);
                            g.DrawEllipse(Pens.Black, rectHandles[5]);
                            g.DrawEllipse(Pens.Black, rectHandles[7]);
                            if (objEmbeddedControlSupport.CanSize != Sizing.Width)
                            {
                                g.DrawEllipse(Pens.Black, rectHandles[1]);
                                g.DrawEllipse(Pens.Black, rectHandles[6]);
                            }

                            if (objEmbeddedControlSupport.CanSize != Sizing.Height)
                            {
                                g.DrawEllipse(Pens.Black, rectHandles[3]);
                                g.DrawEllipse(Pens.Black, rectHandles[4]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prints the child controls of the container to a PDF graphics.
        /// </summary>
        /// <param name="gPdf">PDF graphics to print to.</param>
        /// <param name="faceRect">Rectangle to print.</param>
        /// <param name="zoomFactor">Zoom factor to take into consideration.</param>
        public virtual void Print(PdfGraphics gPdf, Rectangle faceRect, float zoomFactor)
        {
            // Renders each visible child into a bitmap and places it on the PDF page. The width is
            // mirrored in right-to-left sheets.
            RalraNo ralraNo = this.Owner;
            bool isRtlSheet = false;
            int viewportWidth = 0;
            if (ralraNo != null && ralraNo.RightToLeft == RightToLeft.Yes)
            {
                isRtlSheet = true;
                viewportWidth = faceRect.Width;
            }

            foreach (CellAnchor locator in locators)
            {
                Control control = this.GetVisibleChild(locator);
                if (control == null)
                {
                    // Children in the trailing frozen rows or columns are printed even when the
                    // viewport test fails, since those panes show regardless of scrolling.
                    if (sheet.FrozenTrailingRowCount > 0 && locator.EndRow >= sheet.RowCount - sheet.FrozenTrailingRowCount
                        || sheet.FrozenTrailingColumnCount > 0 && locator.EndColumn >= sheet.ColumnCount - sheet.FrozenTrailingColumnCount)
                    {
                        control = this.GetChild(locator.Name);
                    }
                }
                Control activeChild = null;
                if (this.owner != null)
                {
                    if (this.owner.ActiveChildControl != null)
                    {
                        activeChild = this.owner.ActiveChildControl;
                    }
                }

                // The active child is moved out of the panel for each anchor so that its bounds
                // are the unclipped ones, and it is put back at the end of the same iteration.
                if (activeChild != null)
                {
                    this.SwapChildIntoPanel(activeChild, false);
                }

                if (control != null && control is IEmbeddedControlSupport)
                {
                    // Control bounds are scaled by the print zoom and moved by the page origin
                    // minus the scaled scroll offsets.
                    RectangleF objRectF = new Rectangle(control.Location, control.Size);
                    Rectangle objRectangle = new Rectangle(control.Location, control.Size);
                    if (objRectangle.Width != 0 && objRectangle.Height != 0)
                    {
                        int iXShift = (int)(this.childXOffset * zoomFactor);
                        int iYShift = (int)(this.childYOffset * zoomFactor);
                        objRectF.X *= zoomFactor;
                        objRectF.Y *= zoomFactor;
                        objRectF.Width *= zoomFactor;
                        objRectF.Height *= zoomFactor;
                        objRectF.Offset(faceRect.X - iXShift, faceRect.Y - iYShift);

                        Rectangle tempFaceRect = new Rectangle(faceRect.X, faceRect.Y, faceRect.Width, faceRect.Height);
                        Rectangle objControlRect = Rectangle.Truncate(objRectF);
                        // Only the part of the child that falls on the page area is rasterised.
                        // The control rectangle is widened by 5 pixels before the intersection.
                        if (tempFaceRect.IntersectsWith(objControlRect))
                        {
                            objControlRect.Width += 5;
                            objControlRect.Height += 5;
                            int leftOffset = tempFaceRect.X - iXShift;
                            int topOffset = tempFaceRect.Y - iYShift;
                            tempFaceRect.Intersect(objControlRect);
                            // The captured area is mirrored within the page area in right-to-left
                            // sheets. Example: page X 0, width 500, area X 50, width 100 gives
                            // 350.
                            if (isRtlSheet)
                            {
                                tempFaceRect.X = 2 * faceRect.X + (faceRect.Width - tempFaceRect.X - tempFaceRect.Width);
                            }
                            using (Bitmap objBitmap = new Bitmap(tempFaceRect.Width, tempFaceRect.Height, PixelFormat.Format32bppPArgb))
                            {
                                Color objBackColor = GraphicsRenderer.TransparentColor;
                                using (Graphics objGraphics = Graphics.FromImage(objBitmap))
                                {
                                    // The bitmap is filled with the renderer's transparent colour,
                                    // encoded as GIF, and turned into a transparent GIF, so only
                                    // the control's own pixels cover the page.
                                    objGraphics.FillRectangle(new SolidBrush(objBackColor), 0, 0, objBitmap.Width, objBitmap.Height);
                                    if (isRtlSheet)
                                    {
                                        // The translation moves the control's unscaled coordinates
                                        // into the bitmap's origin. The right-to-left path adds a
                                        // second translation that mirrors the control within the
                                        // page width.
                                        if (iXShift == 0)
                                        {
                                            objGraphics.TranslateTransform(leftOffset - tempFaceRect.X, topOffset - tempFaceRect.Y);
                                        }
                                        else
                                        {
                                            objGraphics.TranslateTransform(-leftOffset - tempFaceRect.X, topOffset - tempFaceRect.Y);
                                        }
                                        objGraphics.TranslateTransform(faceRect.Width - (2 * objRectangle.Left + objRectangle.Width) * zoomFactor, 0);
                                    }
                                    else
                                    {
                                        objGraphics.TranslateTransform(leftOffset - tempFaceRect.X, topOffset - tempFaceRect.Y);
                                    }
                                    objGraphics.ScaleTransform(zoomFactor, zoomFactor);
                                    objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                                    Appearance objAppearance = new Appearance();
                                    bool isMergedCell = false;
                                    bool isSpannedCell = false;
                                    object objNotUsed = null;

                                    // The control is painted with the appearance of its anchor's
                                    // start cell and the print zoom.
                                    this.SheetView.GetCellAppearance(locator.StartRow, locator.StartColumn, out objAppearance, out objNotUsed, out isMergedCell, out isSpannedCell);

                                    ((IEmbeddedControlSupport)control).ControlPaint(objGraphics, objRectangle, objAppearance, objNotUsed, isMergedCell, isSpannedCell, this.SheetView.PrintInfo.PrintingZoomFactor);
                                }
                                // The memory stream is released once the image has been drawn into
                                // the PDF.
                                MemoryStream stream = new MemoryStream();
                                objBitmap.Save(stream, ImageFormat.Gif);
                                Image objImage = Image.FromStream(GraphicsRenderer.MakeTransparentGif(stream));
                                gPdf.DrawImage(objImage, tempFaceRect.X, tempFaceRect.Y);
                                stream.Dispose();
                                stream = null;
                            }
                        }
                    }
                }
                if (activeChild != null)
                {
                    this.SwapChildIntoPanel(activeChild, true);
                }
            }
        }

        /// <summary>
        /// Prints the child control container.
        /// </summary>
        /// <param name="g">Graphics to print to.</param>
        /// <param name="rectangle">Rectangle to print.</param>
        /// <param name="zoom">Zoom factor to take into consideration.</param>
        public virtual void Print(Graphics g, Rectangle rectangle, float zoom)
        {
            //Print the children of the container
            PrintChildren(g, rectangle, zoom);
            //Print the active control and grabhandle.
            if (selectedControl != null)
            {
                CellAnchor objLocator;
                objLocator = locators.Find(selectedControl.Name);
                if (objLocator != null)
                {
                    // Idle selection: dotted frame, translucent highlight fill and grab handles.
                    if (!isMoving && !isResizing)
                    {
                        //Paint the active control
                        int iLeft = objLocator.Bounds.X - childXOffset;
                        int iTop = objLocator.Bounds.Y - childYOffset;
                        Pen nPen = new Pen(System.Drawing.Color.Gray, 1);
                        nPen.DashStyle = DashStyle.Dot;
                        g.DrawRectangle(nPen, iLeft - 1, iTop - 1, objLocator.Bounds.Width + 2, objLocator.Bounds.Height + 2);
                        nPen.Dispose();
                        g.FillRectangle(new SolidBrush(Color.FromArgb(64, SystemColors.Highlight)), iLeft, iTop, objLocator.Bounds.Width, objLocator.Bounds.Height);

                        PaintGrabHandles(g, objLocator.Bounds);
                    }
                    else if (isMoving && !moveLocation.IsEmpty && !isResizing)
                    {
                        // During a move only the dashed outline at the pending location is drawn.
                        Pen nPen = new Pen(Color.Black, 1);
                        nPen.DashStyle = DashStyle.Dash;
                        g.DrawRectangle(nPen, moveLocation.X - 1, moveLocation.Y - 1, objLocator.Bounds.Width + 2, objLocator.Bounds.Height + 2);
                        nPen.Dispose();
                    }
                    else if (isResizing && !resizeBounds.IsEmpty && !isMoving)
                    {
                        // During a resize only the dashed outline of the candidate bounds is
                        // drawn.
                        Pen nPen = new Pen(Color.Black, 1);
                        nPen.DashStyle = DashStyle.Dash;
                        g.DrawRectangle(nPen, resizeBounds.X - 1, resizeBounds.Y - 1, resizeBounds.Width + 2, resizeBounds.Height + 2);
                        nPen.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Prints the children that the container contains.
        /// </summary>
        /// <param name="g">Graphics to print to.</param>
        /// <param name="faceRect">Rectangle to print.</param>
        /// <param name="zoomF">Zoom factor to take into consideration.</param>
        protected virtual void PrintChildren(Graphics g, Rectangle faceRect, float zoomF)
        {
            // When the zoom is not 1, drawing goes into an offscreen bitmap at unzoomed size that
            // is then stretched onto g. At zoom 1 it draws on g directly.
            RalraNo ralraNo = this.Owner;
            bool isRtlSheet = false;
            int viewportWidth = 0;
            if (ralraNo != null && ralraNo.RightToLeft == RightToLeft.Yes)
            {
                isRtlSheet = true;
                viewportWidth = faceRect.Width;
            }

            Graphics objGraphics = g;
            Bitmap objBitmap = null;
            if (g == null)
            {
                return;
            }
            if (zoomF != 1)
            {
                // Below 1 the bitmap is faceRect divided by the zoom, so the children are drawn at
                // full size and then shrunk. Example: a 200x100 face at zoom 0.5 uses a 400x200
                // bitmap.
                if (zoomF < 1)
                {
                    if (faceRect.Width / zoomF == 0 || faceRect.Height / zoomF == 0)
                    {
                        return;
                    }
                    objBitmap = new Bitmap((int)(faceRect.Width / zoomF), (int)(faceRect.Height / zoomF));
                    if (objBitmap != null)
                    {
                        objGraphics = Graphics.FromImage(objBitmap);
                        objGraphics.FillRectangle(Brushes.Transparent, 0, 0, (int)(faceRect.Width / zoomF), (int)(faceRect.Height / scale));
                    }
                }
                else
                {
                    if (faceRect.Width == 0 || faceRect.Height == 0)
                    {
                        return;
                    }
                    objBitmap = new Bitmap(faceRect.Width, faceRect.Height);
                    if (objBitmap != null)
                    {
                        objGraphics = Graphics.FromImage(objBitmap);
                        objGraphics.FillRectangle(Brushes.Transparent, 0, 0, faceRect.Width, faceRect.Height);
                    }
                }
                // Scroll offsets are divided by the zoom to match the bitmap's unzoomed space. In
                // right-to-left sheets the X translation is positive, since X is mirrored later.
                if (objGraphics != null)
                {
                    if (isRtlSheet)
                    {
                        objGraphics.TranslateTransform(childXOffset / zoomF, -childYOffset / zoomF);
                    }
                    else
                    {
                        objGraphics.TranslateTransform(-childXOffset / zoomF, -childYOffset / zoomF);
                    }
                }
            }
            else
            {
                objGraphics = g;
                if (isRtlSheet)
                {
                    objGraphics.TranslateTransform(childXOffset, -childYOffset);
                }
                else
                {
                    objGraphics.TranslateTransform(-childXOffset, -childYOffset);
                }
            }

            Control activeChild = null;
            if (this.owner != null && this.owner != null)
            {
                if (this.owner.ActiveChildControl != null)
                {
                    activeChild = this.owner.ActiveChildControl;
                }
            }

            // Same visibility rule as painting, including the fallback for trailing frozen panes.
            foreach (CellAnchor objLocator in locators)
            {
                Control control = this.GetVisibleChild(objLocator);
                if (control == null)
                {
                    if (sheet.FrozenTrailingRowCount > 0 && objLocator.EndRow >= sheet.RowCount - sheet.FrozenTrailingRowCount
                        || sheet.FrozenTrailingColumnCount > 0 && objLocator.EndColumn >= sheet.ColumnCount - sheet.FrozenTrailingColumnCount)
                    {
                        control = this.GetChild(objLocator.Name);
                    }
                }
                if (control != null && control is IEmbeddedControlSupport)
                {
                    Rectangle objRectangle = new Rectangle(control.Location, control.Size);
                    //The active child sits in the panel, so use its saved location and size.
                    if (control == activeChild && activePanel != null && activePanel.Tag != null)
                    {
                        ChildViewState state = activePanel.Tag as ChildViewState;
                        objRectangle = new Rectangle(state.Location, state.Size);
                    }
                    if (objRectangle.Width != 0 && objRectangle.Height != 0)
                    {
                        Appearance objAppearance = new Appearance();
                        bool selected = false;
                        bool spanned = false;
                        object notUsed = null;
                        this.SheetView.GetCellAppearance(objLocator.StartRow, objLocator.StartColumn, out objAppearance, out notUsed, out selected, out spanned);
                        // Grayscale follows the print setting that turns colour off.
                        objAppearance.IsGrayscale = !this.SheetView.PrintInfo.ShowColor;
                        // Each child is mirrored around the viewport width before painting, and
                        // the matching reverse translation after painting puts the transform back
                        // for the next child.
                        if (isRtlSheet)
                        {
                            objGraphics.TranslateTransform(viewportWidth - (2 * objRectangle.Left + objRectangle.Width + 1) * zoomF, 0);
                        }
                        // ControlPaint may change the clip, so it is saved and restored around the
                        // call.
                        Region temp = objGraphics.Clip;
                        ((IEmbeddedControlSupport)control).ControlPaint(objGraphics, objRectangle, objAppearance, notUsed, false, spanned, this.SheetView.PrintInfo.PrintingZoomFactor);
                        objGraphics.SetClip(temp, CombineMode.Replace);
                        if (isRtlSheet)
                        {
                            objGraphics.TranslateTransform((2 * objRectangle.Left + objRectangle.Width + 1) * zoomF - viewportWidth, 0);
                        }
                    }
                }
            }
            // The bitmap is composed onto g and both bitmap and offscreen Graphics are disposed.
            // Above zoom 1 the face-sized source is stretched: at zoom 2 a 100x50 face is drawn at
            // 200x100.
            if (zoomF != 1)
            {
                if (zoomF < 1)
                {
                    Rectangle r = new Rectangle(0, 0, (int)(faceRect.Width / zoomF), (int)(faceRect.Height / zoomF));
                    Rectangle rtarget = new Rectangle(0, 0, faceRect.Width, faceRect.Height);
                    if (objBitmap != null)
                    {
                        g.DrawImage(objBitmap, rtarget, r, GraphicsUnit.Pixel);
                    }
                }
                else
                {
                    Rectangle rtarget = new Rectangle(0, 0, faceRect.Width, faceRect.Height);
                    Rectangle r = new Rectangle(0, 0, (int)(faceRect.Width * zoomF), (int)(faceRect.Height * zoomF));
                    if (objBitmap != null)
                    {
                        g.DrawImage(objBitmap, r, rtarget, GraphicsUnit.Pixel);
                    }
                }
                if (objGraphics != null)
                {
                    objGraphics.Dispose();
                }
                if (objBitmap != null)
                {
                    objBitmap.Dispose();
                }
            }
        }

        /// <summary>
        /// Paints the child control container.
        /// </summary>
        /// <param name="g">Graphics object to use for pinting.</param>
        /// <param name="r">Rectangle to paint in.</param>
        public void Paint(Graphics g, Rectangle r)
        {
            // Draws all children, then in design mode the overlay of the selected child on top, in
            // the same pane space and with the same zoom.
            RalraNo ralraNo = this.Owner;
            bool isRtlSheet = false;
            int viewportWidth = 0;
            int xShift = XOffset;
            if (ralraNo != null && ralraNo.RightToLeft == RightToLeft.Yes)
            {
                isRtlSheet = true;
                viewportWidth = ralraNo.GetRootWorkbook().GetViewportWidth(this.columnPane, true);
            }
            //Paint children in one step.
            PaintChildren(g, r);
            int childXShift = 0;
            int childYShift = 0;
            //Print the active control and grabhandle.
            if (!this.isPrinting)
            {
                if (selectedControl != null)
                {
                    // Trailing-pane shifts are added to the scroll offsets so the overlay lines up
                    // with children drawn in those panes.
                    this.GetViewShift(ref childXShift, ref childYShift);
                    if (isRtlSheet)
                    {
                        g.TranslateTransform(this.childXOffset + childXShift, -(this.childYOffset + childYShift));
                    }
                    else
                    {
                        g.TranslateTransform(-(this.childXOffset + childXShift), -(this.childYOffset + childYShift));
                    }
                    //Offset the control by xOffset and yOffset so when composed composite, the control would appear in exact position it was drawn
                    //during editing.
                    CellAnchor objLocator = locators.Find(selectedControl != null ? selectedControl.Name : "");
                    if (objLocator != null)
                    {
                        Rectangle tempLocation = objLocator.Bounds;
                        tempLocation.Offset(XOffset, YOffset);
                        //Compenstate the child control's positions.
                        if (isRtlSheet)
                        {
                            // Right-to-left mirror for the overlay, reversed again after drawing.
                            g.TranslateTransform(viewportWidth / scale - (2 * tempLocation.X + tempLocation.Width - 2 * xShift), 0);
                        }
                        //Zoom into the control and its grabhandle

                        RectangleF tempLoc = scale != 1 ? new RectangleF(tempLocation.X * scale, tempLocation.Y * scale, tempLocation.Width * scale, tempLocation.Height * scale) : (RectangleF)tempLocation;

                        if (!isMoving && !isResizing)
                        {
                            //Paint the active control
                            Pen nPen = new Pen(Color.Gray, 1);
                            nPen.DashStyle = DashStyle.Dot;
                            g.DrawRectangle(nPen, tempLoc.X - 1, tempLoc.Y - 1, tempLoc.Width + 2, tempLoc.Height + 2);
                            nPen.Dispose();

                            g.FillRectangle(new SolidBrush(Color.FromArgb(64, SystemColors.Highlight)), tempLoc);

                            //Draw the hotspot rectangles to give to the user to resize the child control.
                            PaintGrabHandles(g, tempLocation);
                        }
                        //Paint the faint line to indicate the final location.
                        else if (isMoving && !moveLocation.IsEmpty && !isResizing)
                        {
                            // Move and resize outlines are scaled before the container offsets are
                            // added, unlike the idle frame, which scales the offset bounds.
                            Rectangle r1 = scale != 1 ? Rectangle.Round(new RectangleF(moveLocation.X * scale - 1, moveLocation.Y * scale - 1, objLocator.Bounds.Width * scale + 2, objLocator.Bounds.Height * scale + 2)) : new Rectangle(moveLocation.X - 1, moveLocation.Y - 1, objLocator.Bounds.Width + 2, objLocator.Bounds.Height + 2);
                            Pen nPen = new Pen(Color.Black, 1);
                            nPen.DashStyle = DashStyle.Dash;
                            r1.Offset(XOffset, YOffset);
                            g.DrawRectangle(nPen, r1);
                            nPen.Dispose();
                        }
                        else if (isResizing && !resizeBounds.IsEmpty && !isMoving)
                        {
                            Rectangle r1 = scale != 1 ? Rectangle.Round(new RectangleF(resizeBounds.X * scale - 1, resizeBounds.Y * scale - 1, resizeBounds.Width * scale + 2, resizeBounds.Height * scale + 2)) : new Rectangle(resizeBounds.X - 1, resizeBounds.Y - 1, resizeBounds.Width + 2, resizeBounds.Height + 2);
                            Pen nPen = new Pen(Color.Black, 1);
                            nPen.DashStyle = DashStyle.Dash;
                            r1.Offset(XOffset, YOffset);
                            g.DrawRectangle(nPen, r1);
                            nPen.Dispose();
                        }

                        //Compenstate the child control's positions.
                        if (isRtlSheet)
                        {
                            g.TranslateTransform(2 * tempLocation.X + tempLocation.Width - 2 * xShift - viewportWidth / scale, 0);
                        }
                    }
                    //Reset the the drawing mode.
                    if (isRtlSheet)
                    {
                        // Reverses the initial translation so that the caller's Graphics is left
                        // as it was given.
                        g.TranslateTransform(-(this.childXOffset + childXShift), (this.childYOffset + childYShift));
                    }
                    else
                    {
                        g.TranslateTransform(this.childXOffset + childXShift, (this.childYOffset + childYShift));
                    }
                }
            }
        }

        /// <summary>
        /// Get the shift of the sheet.
        /// </summary>
        /// <param name="xShift">Receives the horizontal shift.</param>
        /// <param name="yShift">Receives the vertical shift.</param>
        private void GetViewShift(ref int xShift, ref int yShift)
        {
            // Finds the SpreadView that belongs to this owner and fills both shifts from it. With
            // no sheet or no such view, the ref values are left unchanged.
            if(this.SheetView != null)
            {
                SpreadView curView = null;
                foreach (SpreadView view in this.SheetView.SpreadViews)
                {
                    if (view.Owner == this.Owner)
                    {
                        curView = view;
                        break;
                    }
                }

                if (curView != null)
                {
                    //find if the xshift is on the trailing row panes.
                    yShift = this.GetYShift(curView);
                    xShift = this.GetXShift(curView);
                }
            }
        }

        /// <summary>
        /// Paints the children of the container in one pass.
        /// </summary>
        /// <param name="g">Graphics object to use for painting.</param>
        /// <param name="faceRect">Rectangle to paint in.</param>
        protected virtual void PaintChildren(Graphics g, Rectangle faceRect)
        {
            // Draws the children in one pass in pane space. When zoomed it goes through an
            // offscreen bitmap; otherwise it uses g with its state saved and restored.
            RalraNo ralraNo = this.Owner;
            bool isRtlSheet = false;
            int viewportWidth = 0;
            int xShift = XOffset;
            if (ralraNo != null && ralraNo.RightToLeft == RightToLeft.Yes)
            {
                isRtlSheet = true;
                viewportWidth = faceRect.Width;
            }

            int yShift = 0;
            int childXShift = 0;
            // Trailing-pane shifts are combined with the scroll offsets, so that children in
            // trailing frozen panes are drawn where those panes sit.
            this.GetViewShift(ref childXShift, ref yShift);

            Graphics objGraphics = g;
            GraphicsState gs  = null;
            //Create a new graphic.
            Bitmap objBitmap = null;
            if (g == null)
            {
                return;
            }
            // Same bitmap scheme as PrintChildren, driven by the view zoom instead of a print
            // zoom.
            if (scale != 1)//Dont create a new graph if zoom is 1.
            {
                if (scale < 1)
                {
                    if (faceRect.Width / scale == 0 || faceRect.Height / scale == 0)
                    {
                        return;
                    }
                    objBitmap = new Bitmap((int)(faceRect.Width / scale), (int)(faceRect.Height/ scale));
                    if (objBitmap != null)
                    {
                        objGraphics = Graphics.FromImage(objBitmap);
                        objGraphics.FillRectangle(Brushes.Transparent, 0, 0, (int)(faceRect.Width / scale), (int)(faceRect.Height / scale));
                    }
                }
                else
                {
                    if (faceRect.Width == 0 || faceRect.Height == 0)
                    {
                        return;
                    }
                    objBitmap = new Bitmap(faceRect.Width, faceRect.Height);
                    if (objBitmap != null)
                    {
                        objGraphics = Graphics.FromImage(objBitmap);
                        objGraphics.FillRectangle(Brushes.Transparent, 0, 0, faceRect.Width, faceRect.Height);
                    }
                }
                if (objGraphics != null)
                {
                    if (isRtlSheet)
                    {
                        // The shifts are divided by the zoom but childXOffset and childYOffset are
                        // not, because they are already in unscaled sheet pixels.
                        objGraphics.TranslateTransform(this.childXOffset + childXShift / scale, -(this.childYOffset + yShift / scale));
                    }
                    else
                    {
                        objGraphics.TranslateTransform(-(this.childXOffset + childXShift / scale), -(this.childYOffset + yShift / scale));
                    }
                }
            }
            else
            {
                objGraphics = g;
                // Only the unzoomed path changes the caller's Graphics, so only there is its state
                // saved for the Restore at the end.
                gs = g.Save();
                if (isRtlSheet)
                {
                    objGraphics.TranslateTransform(this.childXOffset + childXShift, -(this.childYOffset + yShift));
                }
                else
                {
                    objGraphics.TranslateTransform(-(this.childXOffset + childXShift), -(this.childYOffset + yShift));
                }
            }

            Control activeChild = null;
            if (this.owner != null && this.owner != null)
            {
                if (this.owner.ActiveChildControl != null)
                {
                    activeChild = this.owner.ActiveChildControl;
                }
            }

            // Anchors are painted in index order; HitTestChild searches in reverse so that the
            // last painted child wins.
            for (int iIndex = 0; iIndex < locators.Count; iIndex++)
            {
                CellAnchor objLocator = locators[iIndex];
                Control control = this.GetVisibleChild(objLocator);
                if (control == null)
                {
                    if (sheet.FrozenTrailingRowCount > 0 && objLocator.EndRow >= sheet.RowCount - sheet.FrozenTrailingRowCount
                        || sheet.FrozenTrailingColumnCount > 0 && objLocator.EndColumn >= sheet.ColumnCount - sheet.FrozenTrailingColumnCount)
                    {
                        control = this.GetChild(objLocator.Name);
                    }
                }
                if (control != null && control is IEmbeddedControlSupport)
                {
                    Rectangle objRectangle = objLocator.Bounds;
                    // While printing, the container offsets are left out because the print layout
                    // supplies its own origin.
                    if (!isPrinting)
                    {
                        objRectangle.Offset(XOffset, YOffset);
                    }
                    if (objRectangle.Width != 0 && objRectangle.Height != 0)
                    {
                        Appearance objAppearance = new Appearance();
                        bool selected = false;
                        bool spanned = false;
                        object notUsed = null;
                        // An anchor that points past the sheet's current row or column count is
                        // skipped, so GetCellAppearance is never asked for a missing cell.
                        if (objLocator.StartRow < this.SheetView.RowCount && objLocator.StartColumn < this.SheetView.ColumnCount)
                        {
                            this.SheetView.GetCellAppearance(objLocator.StartRow, objLocator.StartColumn, out objAppearance, out notUsed, out selected, out spanned);
                            if (isRtlSheet)
                            {
                                objGraphics.TranslateTransform(viewportWidth / scale - (2 * objRectangle.Left + objRectangle.Width - (2 * xShift)), 0);
                            }
                            // Children outside the current clip are skipped. The clip is narrowed
                            // to the child while it paints, so one child cannot draw over another.
                            if (objGraphics.ClipBounds.IntersectsWith(objRectangle))
                            {
                                Region temp = objGraphics.Clip;
                                objGraphics.IntersectClip(objRectangle);
                                ((IEmbeddedControlSupport)control).ControlPaint(objGraphics, objRectangle, objAppearance, notUsed, selected, spanned, this.SheetView.ScaleDimensionX);
                                objGraphics.SetClip(temp, CombineMode.Replace);
                            }
                            if (isRtlSheet)
                            {
                                objGraphics.TranslateTransform((2 * objRectangle.Left + objRectangle.Width - ( 2 * xShift) - viewportWidth / scale), 0);
                            }
                        }
                    }
                }
            }
            if (scale != 1)
            {
                if (scale < 1)
                {
                    Rectangle r = new Rectangle(0, 0, (int)(faceRect.Width / scale), (int)(faceRect.Height / scale));
                    Rectangle rtarget = new Rectangle(0, 0, faceRect.Width, faceRect.Height);
                    if (objBitmap != null)
                    {
                        g.DrawImage(objBitmap, rtarget, r, GraphicsUnit.Pixel);
                    }
                }
                else
                {
                    Rectangle rtarget = new Rectangle(0, 0, faceRect.Width, faceRect.Height);
                    Rectangle r = new Rectangle(0, 0, (int)(faceRect.Width * scale), (int)(faceRect.Height * scale));
                    if (objBitmap != null)
                    {
                        g.DrawImage(objBitmap, r, rtarget, GraphicsUnit.Pixel);
                    }
                }
                if (objGraphics != null)
                {
                    objGraphics.Dispose();
                }
                if (objBitmap != null)
                {
                    objBitmap.Dispose();
                }
            }
            if (gs != null)
            {
                g.Restore(gs);
            }
        }

        /// <summary>
        /// Handles the size and location change events of a child.
        /// </summary>
        /// <param name="sender">The sender of the Changed event.</param>
        /// <param name="e">An EventArgs that contains the event data.</param>
        private void OnChildBoundsChanged(object sender, EventArgs e)
        {
            // Rebuilds a child's anchor after it was moved or resized outside a swap, and reports
            // the old and new cell ranges. A range counts one extra row or column when the end
            // remainder is non-zero. Example: StartRow 2, EndRow 4 and RowSpanExtra 5 give 3 rows.
            if (owner != null)
            {
                if (sender is Control && (! isSwapping))
                {
                    Control ctlTemp = (Control)sender;
                    CellAnchor objLocator = locators.Find(ctlTemp.Name);
                    if (objLocator != null)
                    {
                        FarPoint.Win.Spread.Model.CellRange oldRange = new FarPoint.Win.Spread.Model.CellRange(objLocator.StartRow, objLocator.StartColumn, objLocator.EndRow - objLocator.StartRow + (objLocator.RowSpanExtra > 0 ? 1 : 0), objLocator.EndColumn - objLocator.StartColumn + (objLocator.ColumnSpanExtra > 0 ? 1 : 0));
                        // Remove and add again recomputes every anchor field from the control's
                        // current bounds.
                        RemoveChildLocator(ctlTemp);
                        AddChildLocator(ctlTemp);
                        objLocator = locators.Find(ctlTemp.Name);
                        FarPoint.Win.Spread.Model.CellRange newRange = new FarPoint.Win.Spread.Model.CellRange(objLocator.StartRow, objLocator.StartColumn, objLocator.EndRow - objLocator.StartRow + (objLocator.RowSpanExtra > 0 ? 1 : 0), objLocator.EndColumn - objLocator.StartColumn + (objLocator.ColumnSpanExtra > 0 ? 1 : 0));
                        FireChildControlChanged(this, new ObjectChangedEventArgs(oldRange, newRange, ctlTemp));
                    }
                }
            }
        }

        /// <summary>
        /// Adjusts the pane's cached scroll offsets after the top row or left column changed. A
        /// negative old value skips that axis, and nothing happens when there are no children.
        /// </summary>
        private void UpdateScrollOffsets(int oldTopRow, int oldLeftColumn)
        {
            if (locators.Count == 0)
            {
                return;
            }
            if (oldTopRow >= 0)
            {
                //Determine if it was a scroll down or a scroll up
                if (TopRow > oldTopRow)
                {
                    //scrolled up, so add the height of the visible rows to the child y offset
                    //iterate throug to sum up the height
                    for (int iIndex = oldTopRow; iIndex < TopRow; iIndex++)
                    {
                        this.childYOffset += sheet.GetRowHeight(iIndex);
                    }
                }
                else if (TopRow == 0)
                {
                    this.childYOffset = 0;
                }
                else
                {
                    //scrolled down
                    if (TopRow < oldTopRow - TopRow)
                    {
                        this.childYOffset = 0;
                        for (int iIndex = 0; iIndex < TopRow; iIndex++)
                        {
                            this.childYOffset += sheet.GetRowHeight(iIndex);
                        }
                    }
                    else
                    {
                        for (int iIndex = TopRow; iIndex < oldTopRow; iIndex++)
                        {
                            this.childYOffset -= sheet.GetRowHeight(iIndex);
                        }
                    }
                }
            }
            if (oldLeftColumn >= 0)
            {
                if (LeftColumn > oldLeftColumn)
                {
                    //scrolled up, so add the width of the visible columns to the child x offset
                    //iterate throug to sum up the height
                    for (int iIndex = oldLeftColumn; iIndex < LeftColumn; iIndex++)
                    {
                        this.childXOffset += sheet.GetColumnWidth(iIndex);
                    }
                }
                else if (LeftColumn == 0)
                {
                    this.childXOffset = 0;
                    return;
                }
                else
                {
                    //scrolled down
                    if (LeftColumn < oldLeftColumn - LeftColumn)
                    {
                        this.childXOffset = 0;
                        for (int iIndex = 0; iIndex < LeftColumn; iIndex++)
                        {
                            this.childXOffset += sheet.GetColumnWidth(iIndex);
                        }
                    }
                    else
                    {
                        for (int iIndex = LeftColumn; iIndex < oldLeftColumn; iIndex++)
                        {
                            this.childXOffset -= sheet.GetColumnWidth(iIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes anchors from control bounds with the current container offsets and no extra
        /// move.
        /// </summary>
        private bool UpdateLocators(Control control, int dx, int dy)
        {
            return UpdateLocatorsCore(control, dx, dy, false, 0, 0);
        }

        /// <summary>
        /// With a null control, every named owner control is processed. For a single child, its
        /// rectangle minus the offsets is converted to cells through the pixel converters, and then
        /// the control (if active) or the anchor bounds are moved by -offset plus dx, dy.
        /// </summary>
        private bool UpdateLocatorsCore(Control control, int dx, int dy, bool useOffsets, int offsetX, int offsetY)
        {
            bool bSuccess = true;
            if (control == null)
            {
                if (owner != null)
                {
                    foreach (Control ctlTemp in owner.Controls)
                    {
                        if (ctlTemp.Name.Length > 0)
                        {
                            bSuccess |= UpdateLocatorsCore(ctlTemp, dx, dy, useOffsets, offsetX, offsetY);
                        }
                    }
                }
            }
            else
            {
                CellAnchor objLocator = locators.Find(control.Name);
                if (objLocator != null)
                {
                    // -1 stays in place when a converter gets a negative pixel. The code after
                    // each conversion checks that value and returns false before any further
                    // anchor field is written.
                    int iRow = -1;
                    int iCol = -1;
                    int iyRemainder = 0;
                    int ixRemainder = 0;

                    bool activeChild = owner != null && owner.ActiveChildControl == control;
                    Rectangle r = new Rectangle(control.Location, control.Size);

                    if (useOffsets)
                    {
                        r.Offset(-offsetX, -offsetY);
                    }
                    else
                    {
                        r.Offset(-XOffset, -YOffset);
                    }

                    // The active child lives in the panel, so its anchor bounds are taken from the
                    // offset rectangle computed above before the cells are recomputed.
                    if (activeChild)
                    {
                        objLocator.Bounds = r;
                    }

                    GetRowFromPixel(r.Top, ref iRow, ref iyRemainder);
                    GetColumnFromPixel(r.Left, ref iCol, ref ixRemainder);

                    if (iRow >= 0)
                    {
                        objLocator.StartRow = iRow;
                    }
                    else
                    {
                        return false;
                    }
                    // Order and Index receive the pixel remainders of the top and left edges;
                    // RowSpanExtra and ColumnSpanExtra receive those of the bottom and right
                    // edges.
                    objLocator.Order = iyRemainder;

                    if (iCol >= 0)
                    {
                        objLocator.StartColumn = iCol;
                    }
                    else
                    {
                        return false;
                    }
                    objLocator.Index = ixRemainder;

                    GetRowFromPixel(r.Top + r.Height, ref iRow, ref iyRemainder);
                    GetColumnFromPixel(r.Left + r.Width, ref iCol, ref ixRemainder);

                    if (iRow >= 0)
                    {
                        objLocator.EndRow = iRow;
                    }
                    else
                    {
                        return false;
                    }
                    objLocator.RowSpanExtra = iyRemainder;

                    if (iCol >= 0)
                    {
                        objLocator.EndColumn = iCol;
                    }
                    else
                    {
                        return false;
                    }
                    objLocator.ColumnSpanExtra = ixRemainder;

                    // The active child itself is moved and its anchor copies the result; other
                    // children only have their stored anchor bounds shifted.
                    if (activeChild)
                    {
                        if (useOffsets)
                        {
                            control.Location = new Point(control.Left - offsetX + dx, control.Top - offsetY + dy);
                        }
                        else
                        {
                            control.Location = new Point(control.Left - XOffset + dx, control.Top - YOffset + dy);
                        }

                        objLocator.Bounds = new Rectangle(control.Location, control.Size);
                    }
                    else
                    {
                        if (useOffsets)
                        {
                            objLocator.Bounds = new Rectangle(objLocator.Bounds.Left - offsetX + dx, objLocator.Bounds.Top - offsetY + dy, objLocator.Bounds.Width, objLocator.Bounds.Height);
                        }
                        else
                        {
                            objLocator.Bounds = new Rectangle(objLocator.Bounds.Left - XOffset + dx, objLocator.Bounds.Top - YOffset + dy, objLocator.Bounds.Width, objLocator.Bounds.Height);
                        }
                    }
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Convert Y to row and remainder in pixels.
        /// </summary>
        /// <param name="y">The y pixel value to convert.</param>
        /// <param name="row">The row value of the Y value.</param>
        /// <param name="remainder">The pixel remainder value.</param>
        internal void GetRowFromPixel(int y, ref int row, ref int remainder)
        {
            // Walks the view rows and adds the size of every visible model row until the sum
            // passes y. row is the last index entered and remainder is y minus that row's start.
            // Example: 20 px rows and y = 45 give row 2 and remainder 5. A y past the last row
            // gives the last row and a remainder larger than its height.
            int iRowHeightSum = 0;
            int iPreviousIndex = 0;
            if (y < 0)
            {
                // For a negative y, row and remainder are left exactly as the caller set them.
                return;
            }
            row = 0;
            remainder = 0;
            int iIndex = 0;
            for (; (iIndex < sheet.RowCount && iRowHeightSum <= y); iIndex++)
            {
                iPreviousIndex = iRowHeightSum;
                // View rows are mapped to model rows so that sorted or filtered views are measured
                // by their real sizes, and hidden rows add nothing.
                int i = sheet.GetModelRowFromViewRow(iIndex);
                if (sheet.RowAxisModel.GetVisible(i))
                {
                    iRowHeightSum += this.sheet.RowAxisModel.GetSize(i);
                }
            }
            row = iIndex - 1;
            remainder = Math.Abs(iPreviousIndex - y);
        }

        /// <summary>
        /// Convert X to column and remainder in pixels.
        /// </summary>
        /// <param name="x">The X pixel value to convert.</param>
        /// <param name="column">The column value of the X value.</param>
        /// <param name="remainder">The pixel remainder value.</param>
        internal void GetColumnFromPixel(int x, ref int column, ref int remainder)
        {
            // Column counterpart of GetRowFromPixel, reading widths by view index through
            // GetColumnWidth with no model mapping or visibility check.
            int iColWidthSum = 0;
            int iPreviousIndex = 0;
            if (x < 0)
            {
                return;
            }
            column = 0;
            remainder = 0;
            int iIndex = 0;
            for (; iIndex < sheet.ColumnCount && iColWidthSum <= x; iIndex++)
            {
                iPreviousIndex = iColWidthSum;
                iColWidthSum += this.sheet.GetColumnWidth(iIndex);
            }
            column = iIndex - 1;
            remainder = Math.Abs(iPreviousIndex - x);
        }

        /// <summary>
        /// Runs on every root-sheet property change and only copies the sheet's zoom into scale
        /// when it differs.
        /// </summary>
        private void OnSheetPropertyChanged(object sender, SheetViewPropertyChangeEventArgs e)
        {
            if (sheet.ScaleDimensionX != scale)
            {
                float fTemp = sheet.ScaleDimensionX - scale;
                fTemp++;
                scale = sheet.ScaleDimensionX;
            }
        }

        /// <summary>
        /// Moves children below the insertion point down by the total height of the inserted rows.
        /// The threshold is the pixel top of the inserted row: starting from the cached
        /// childYOffset when the row is past TopRow, otherwise summed from row 0.
        /// </summary>
        internal void OnRowsInserted(int row, int count)
        {
            if (locators.Count == 0)
            {
                return;
            }
            int iyChange = 0;
            int iFirstRow = 0;
            if (row > TopRow)
            {
                iyChange = this.childYOffset;
                iFirstRow = TopRow;
            }
            for (int iIndex = iFirstRow; iIndex < row; iIndex++)
            {
                // Heights are read after the insert, so rows row to row+count-1 are the new rows.
                // Example: 20 px rows, TopRow 0, two rows inserted at 3 give threshold 60 and
                // height 40; a child at Y 80 moves to 120 and one at exactly 60 stays.
                iyChange += sheet.GetRowHeight(iIndex);
            }
            int iheight = 0;
            for (int iIndex = 0; iIndex < count; iIndex++)
            {
                iheight += sheet.GetRowHeight(row + iIndex);
            }
            // The active child is brought back out of the panel first, so that it is among the
            // owner's controls and is moved too. Update is held back while the layout changes.
            suppressUpdate = true;
            DeactivateChildControl(null);
            suppressUpdate = false;
            if (owner != null)
            {
                foreach (Control ctlTemp in owner.Controls)
                {
                    if (ctlTemp is IEmbeddedControlSupport)
                    {
                        Rectangle r = new Rectangle(ctlTemp.Location, ctlTemp.Size);
                        if (r.Y > iyChange)
                        {
                            // SetBounds raises the bounds events, so each moved child's anchor is
                            // rebuilt through OnChildBoundsChanged.
                            ctlTemp.SetBounds(r.X, r.Y + iheight, r.Width, r.Height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Like OnRowsInserted, but moves children up by the height the caller reports, because the
        /// removed rows can no longer be measured.
        /// </summary>
        internal void OnRowsRemoved(int row, int count, int height)
        {
            if (locators.Count == 0)
            {
                return;
            }
            int iyChange = 0;
            int iFirstRow = 0;
            if (row > TopRow)
            {
                iyChange = this.childYOffset;
                iFirstRow = TopRow;
            }
            for (int iIndex = iFirstRow; iIndex < row; iIndex++)
            {
                iyChange += sheet.GetRowHeight(iIndex);
            }
            suppressUpdate = true;
            DeactivateChildControl(null);
            suppressUpdate = false;
            if (owner != null)
            {
                foreach (Control ctlTemp in owner.Controls)
                {
                    if (ctlTemp is IEmbeddedControlSupport)
                    {
                        Rectangle r = new Rectangle(ctlTemp.Location, ctlTemp.Size);
                        if (r.Y > iyChange)
                        {
                            ctlTemp.SetBounds(r.X, r.Y - height, r.Width, r.Height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column counterpart of OnRowsInserted: children right of the inserted columns move right
        /// by the width of the new columns.
        /// </summary>
        internal void OnColumnsInserted(int column, int count)
        {
            if (locators.Count == 0)
            {
                return;
            }
            int ixChange = 0;
            int iFirstColumn = 0;
            if (column > LeftColumn)
            {
                ixChange = this.childXOffset;
                iFirstColumn = LeftColumn;
            }
            for (int iIndex = iFirstColumn; iIndex < column; iIndex++)
            {
                ixChange += sheet.GetColumnWidth(iIndex);
            }
            int iwidth = 0;
            for (int iIndex = 0; iIndex < count; iIndex++)
            {
                iwidth += sheet.GetColumnWidth(column + iIndex);
            }
            suppressUpdate = true;
            DeactivateChildControl(null);
            suppressUpdate = false;
            if (owner != null)
            {
                foreach (Control ctlTemp in owner.Controls)
                {
                    if (ctlTemp is IEmbeddedControlSupport)
                    {
                        Rectangle r = new Rectangle(ctlTemp.Location, ctlTemp.Size);
                        if (r.X > ixChange)
                        {
                            ctlTemp.SetBounds(r.X + iwidth, r.Y, r.Width, r.Height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column counterpart of OnRowsRemoved, using the width the caller passes.
        /// </summary>
        internal void OnColumnsRemoved(int column, int count, int width)
        {
            if (locators.Count == 0)
            {
                return;
            }
            int ixChange = 0;
            int iFirstColumn = 0;
            if (column > LeftColumn)
            {
                ixChange = this.childXOffset;
                iFirstColumn = LeftColumn;
            }
            for (int iIndex = iFirstColumn; iIndex < column; iIndex++)
            {
                ixChange += sheet.GetColumnWidth(iIndex);
            }
            suppressUpdate = true;
            DeactivateChildControl(null);
            suppressUpdate = false;
            if (owner != null)
            {
                foreach (Control ctlTemp in owner.Controls)
                {
                    if (ctlTemp is IEmbeddedControlSupport)
                    {
                        Rectangle r = new Rectangle(ctlTemp.Location, ctlTemp.Size);
                        if (r.X > ixChange)
                        {
                            ctlTemp.SetBounds(r.X - width, r.Y, r.Width, r.Height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The threshold is the old right edge of the column. Example: columns 0 and 1 are 50 px
        /// and column 2 grows from 50 to 80, so the threshold is 150; a child at X 160 moves to 190
        /// and one at exactly 150 stays.
        /// </summary>
        internal void OnColumnWidthChanged(int column, int oldWidth, int newWidth)
        {
            if (locators.Count == 0)
            {
                return;
            }
            int ixChange = 0;
            int iFirstColumn = 0;
            if (column > LeftColumn)
            {
                ixChange = this.childXOffset;
                iFirstColumn = LeftColumn;
            }
            for (int iIndex = iFirstColumn; iIndex < column; iIndex++)
            {
                ixChange += sheet.GetColumnWidth(iIndex);
            }
            ixChange += oldWidth;
            suppressUpdate = true;
            DeactivateChildControl(null);
            suppressUpdate = false;
            if (owner != null)
            {
                foreach (Control ctlTemp in owner.Controls)
                {
                    if (ctlTemp is IEmbeddedControlSupport)
                    {
                        Rectangle r = new Rectangle(ctlTemp.Location, ctlTemp.Size);
                        if (r.X > ixChange)
                        {
                            ctlTemp.SetBounds(r.X + (newWidth - oldWidth), r.Y, r.Width, r.Height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Row counterpart of OnColumnWidthChanged: children below the old bottom edge of the row
        /// move by the change in height.
        /// </summary>
        internal void OnRowHeightChanged(int row, int oldHeight, int newHeight)
        {
            if (locators.Count == 0)
            {
                return;
            }
            int iyChange = 0;
            int iFirstRow = 0;
            if (row > TopRow)
            {
                iyChange = this.childYOffset;
                iFirstRow = TopRow;
            }
            for (int iIndex = iFirstRow; iIndex < row; iIndex++)
            {
                iyChange += sheet.GetRowHeight(iIndex);
            }
            iyChange += oldHeight;
            suppressUpdate = true;
            DeactivateChildControl(null);
            suppressUpdate = false;
            if (owner != null)
            {
                foreach (Control ctlTemp in owner.Controls)
                {
                    if (ctlTemp is IEmbeddedControlSupport)
                    {
                        Rectangle r = new Rectangle(ctlTemp.Location, ctlTemp.Size);
                        if (r.Y > iyChange)
                        {
                            ctlTemp.SetBounds(r.X, r.Y + (newHeight - oldHeight), r.Width, r.Height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the xOffset that is applied to the child controls.
        /// </summary>
        /// <remarks>The offset is divided by the zoom factor before it is stored.</remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int XOffset
        {
            get { return xOffset; }
            set
            {
                // The value is stored in unzoomed units with integer truncation. Example: 30 at
                // zoom 2 is stored as 15, and 5 at zoom 2 as 2.
                value = (int)(value / scale);
                if (xOffset != value)
                { 
                    xOffset = value;
                }
            }
        }

        /// <summary>
        /// Internal variant that first recomputes all anchors with the offset still in force and
        /// stores the new value only when that step reports success.
        /// </summary>
        internal int XOffsetPriv
        {
            get { return xOffset; }
            set
            {
                value = (int)(value / scale);
                if (xOffset != value)
                {
                    bool result = this.UpdateLocators(null, 0, 0);

                    if (result)
                    {
                        xOffset = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the yOffset that is applied to the child controls.
        /// </summary>
        /// <remarks>The offset is divided by the zoom factor before it is stored.</remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int YOffset
        {
            get { return yOffset; }
            set
            {
                // Vertical counterpart of XOffset, with the same division by the zoom.
                value = (int)(value / scale);
                if (yOffset != value)
                {
                    yOffset = value;
                }
            }
        }

        /// <summary>
        /// Vertical counterpart of XOffsetPriv.
        /// </summary>
        internal int YOffsetPriv
        {
            get { return yOffset; }
            set
            {
                value = (int)(value / scale);
                if (yOffset != value)
                {
                    bool result = this.UpdateLocators(null, 0, 0);

                    if (result)
                    {
                        yOffset = value;
                    }
                }
            }
        }

        /// <summary>
        /// Adjusts the position of point based on various sheet properties such as the row or column views.
        /// </summary>
        /// <param name="pt">The pt to adjust.</param>
        /// <param name="useAbsoluteCoords">Boolean to indicate whether to use the current offsets or not.</param>
        /// <returns>The adjusted point.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual Point AdjustPointForViewport(Point pt, bool useAbsoluteCoords)
        {
            // Maps an owner client point into the sheet pixel space used by anchors. It adds the
            // trailing-pane shifts, the pane's scroll offsets and the extra left and top offsets,
            // and subtracts the container offsets unless absolute coordinates are requested.
            // Example, left to right with no shifts: (50,40) with scroll offsets 200 and 100 gives
            // (250,140).
            int xShift = 0;
            int yShift = 0;
            if (owner == null)
            {
                // If no owner is set yet, the sheet's first owner is looked up and kept in the
                // field. Without one, the point is returned unchanged.
                owner = sheet.GetFirstOwnerSpread();
                if (owner == null)
                {
                    return pt;
                }
            }
            if (this.SheetView != null)
            {
                SpreadView curView = null;
                foreach (SpreadView view in this.SheetView.SpreadViews)
                {
                    if (view.Owner == this.Owner)
                    {
                        curView = view;
                        break;
                    }
                }

                if (curView != null)
                {
                    yShift = this.GetYShift(curView);
                    xShift = this.GetXShift(curView);
                }
            }
            Point objPoint = new Point(pt.X + xShift, pt.Y + yShift);
            objPoint.Offset((childXOffset - (useAbsoluteCoords ? 0 : xOffset)) + leftOffset,
                                    (childYOffset - (useAbsoluteCoords ? 0 : yOffset)) + topOffset);

            RalraNo ralraNo = this.Owner;
            bool isRtlSheet = ralraNo != null && ralraNo.RightToLeft == RightToLeft.Yes;
            // In right-to-left sheets X is mirrored within the pane viewport and corrected by
            // twice the width of the columns before LeftColumn, the trailing shift and the offset,
            // undoing the mirrored layout.
            if (isRtlSheet)
            {
                int leftColumnOffset = 0;
                for (int i = 0; i < this.LeftColumn; i++)
                {
                    leftColumnOffset += this.SheetView.GetColumnWidth(i);
                }
                objPoint.X = ralraNo.GetRootWorkbook().GetViewportWidth(columnPane, true) - (objPoint.X) - 1 + (2 * leftColumnOffset) + (2 * xShift) + (2 * xOffset);
            }

            return objPoint;
        }

        /// <summary>
        /// Add a control to the map to allow resolution of the cell that its parent spans.
        /// </summary>
        /// <param name="ctl">Control to add information for.</param>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void AddChildLocator(Control ctl)
        {
            // Null is ignored; otherwise the anchor is computed from the control's current bounds
            // and added.
            if (ctl != null)
            {
                AddLocator(locators, ctl);
            }
        }

        /// <summary>
        /// Builds an anchor from the control's bounds with no offset subtraction. When a converter
        /// gets a negative pixel, ty or tx keeps its previous value, which is 0 on the first call.
        /// </summary>
        private void AddLocator(CellAnchorStore store, Control control)
        {
            if (control != null)
            {
                Rectangle r = new Rectangle(control.Location, control.Size);
                CellAnchor objLocator = new CellAnchor(control.Name);
                int ty = 0;
                int tiy = 0;
                GetRowFromPixel(r.Top, ref ty, ref tiy);
                if (ty >= 0)
                {
                    objLocator.StartRow = ty;
                }
                objLocator.Order = tiy;
                int tx = 0;
                int txi = 0;
                GetColumnFromPixel(r.Left, ref tx, ref txi);
                if (tx >= 0)
                {
                    objLocator.StartColumn = tx;
                }
                objLocator.Index = txi;
                GetRowFromPixel(r.Top + r.Height, ref ty, ref tiy);
                if (ty >= 0)
                {
                    objLocator.EndRow = ty;
                }
                objLocator.RowSpanExtra = tiy;
                GetColumnFromPixel(r.Left + r.Width, ref tx, ref txi);
                if (tx >= 0)
                {
                    objLocator.EndColumn = tx;
                }
                objLocator.ColumnSpanExtra = txi;
                // Bounds keep the control rectangle; hit testing and painting add the container
                // offsets and zoom later.
                objLocator.Bounds = r;
                store.Add(objLocator);
            }
        }

        /// <summary>
        /// Remove a control from the map.
        /// </summary>
        /// <param name="ctl">Control to remove cell information from.</param>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void RemoveChildLocator(Control ctl)
        {
            if (ctl != null)
            {
                RemoveLocator(locators, ctl);
            }
        }

        private void RemoveLocator(CellAnchorStore store, Control control)
        {
            if (control != null)
            {
                // Anchors are removed by name, so a renamed control no longer matches its anchor.
                store.Remove(control.Name);
            }
        }

        /// <summary>
        /// Replaces the store with fresh anchors for those owner controls that already had one,
        /// recomputed from their current bounds and ordered as in owner.Controls.
        /// </summary>
        private void RebuildLocators()
        {
            if (owner != null)
            {
                CellAnchorStore objLocatorMap = new CellAnchorStore();
                foreach (Control objControl in owner.Controls)
                {
                    if (locators.Find(objControl.Name) != null)
                    {
                        AddLocator(objLocatorMap, objControl);
                    }
                }
                this.locators = objLocatorMap;
            }
        }

        /// <summary>
        /// Removes a child from the container.
        /// </summary>
        /// <param name="name">Child's name to remove.</param>
        /// <returns>True if child was removed, false otherwise.</returns>
        public virtual bool RemoveChild(string name)
        {
            // Finds the child by name among the owner's controls, skipping the view's scroll bars.
            // An active child is found through its panel and deactivated first.
            bool bSuccess = false;
            if (owner != null)
            {
                Rectangle rInvalid = Rectangle.Empty;
                foreach (Control ctlTemp in owner.Controls)
                {
                    //Skip the scroll bars of the view.
                    bool isScrollBar = false;
                    if (owner.ActiveView.verticalScrollBars != null)
                    {
                        foreach (Control ctlCol in owner.ActiveView.verticalScrollBars)
                        {
                            if (ctlTemp == ctlCol)
                            {
                                isScrollBar = true;
                                break;
                            }
                        }
                    }
                    if (!isScrollBar && owner.ActiveView.horizontalScrollBars != null)
                    {
                        foreach (Control ctlRow in owner.ActiveView.horizontalScrollBars)
                        {
                            if (ctlTemp == ctlRow)
                            {
                                isScrollBar = true;
                                break;
                            }
                        }
                    }
                    if (isScrollBar)
                    {
                        continue;
                    }
                    bool bFound = ctlTemp.Name == name;
                    Control ctlMoved = ctlTemp;
                    // The active child is reached through the reserved-name panel whose first
                    // control is both the owner's active child and the requested one; deactivating
                    // it puts it back on the owner so that it can be removed like the others.
                    if (!bFound && owner != null
                        && ctlTemp.Name == activePanelName
                        && owner.ActiveChildControl == ctlTemp.Controls[0]
                        && ctlTemp.Controls[0].Name == name)
                    {
                        DeactivateChildren();
                        ctlMoved = GetChild(name);
                        bFound = ctlMoved != null;
                    }
                    if (bFound)
                    {
                        //Mark the cells spanned by the control for invalidation before removeing its locator.
                        rInvalid = ctlMoved.Bounds;
                        rInvalid.Offset(XOffset, YOffset);
                        if (DesignMode)
                        {
                            rInvalid.Inflate(12, 12);
                        }
                        owner.Invalidate(rInvalid);

                        CellAnchor objLocator = this.locators.Find(name);
                        FarPoint.Win.Spread.Model.CellRange oldRange = null;
                        if (objLocator != null)
                        {
                            oldRange = new FarPoint.Win.Spread.Model.CellRange(objLocator.StartRow, objLocator.StartColumn, objLocator.EndRow - objLocator.StartRow + (objLocator.RowSpanExtra > 0 ? 1 : 0), objLocator.EndColumn - objLocator.StartColumn + (objLocator.ColumnSpanExtra > 0 ? 1 : 0));
                        }

                        //To ensure there are no postponed PerformLayoutd message left hanging around
                        //to be sent to the control, it needs to remove before Control.Controls.Remove().
                        RemoveChildLocator(ctlMoved);
                        ctlMoved.SizeChanged -= new EventHandler(OnChildBoundsChanged);
                        ctlMoved.LocationChanged -= new EventHandler(OnChildBoundsChanged);
                        owner.Controls.Remove(ctlMoved);
                        // The removal event fires only when the child had an anchor, since its old
                        // range comes from that anchor.
                        if (oldRange != null)
                        {
                            FireChildControlRemoved(this, new ObjectChangedEventArgs(oldRange, null, ctlMoved));
                        }
                        bSuccess = true;
                        // The loop stops at the first match, since Controls was just changed and
                        // must not be enumerated further.
                        break;
                    }
                }

                //Ensure the spread is redrawn so to remove any artifacts.
                if (bSuccess)
                {
                    // The same area is invalidated again after removal.
                    owner.Invalidate(rInvalid);
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Removes all children from the control.
        /// </summary>
        public virtual void ClearChildren()
        {
            //Iterate in reverse because RemoveChild modifies the collection.
            for (int i = locators.Count - 1; i >= 0; i--)
            {
                // Anchors whose control can't be found are not removed by RemoveChild, so the
                // store is also cleared at the end.
                RemoveChild(locators[i].Name);
            }
            locators.Clear();
        }

        /// <summary>
        /// Occurs when a child is added to the spreadsheet.
        /// </summary>
        internal event ObjectChangedEventHandler childControlAdded;

        /// <summary>
        /// Raises the childControlAdded event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">A ObjectChangedEventArgs that contains the event data.</param>
        protected virtual void FireChildControlAdded(object sender, ObjectChangedEventArgs e)
        {
            // The handler is read once and checked for null, so with no subscribers nothing is
            // raised.
            if (childControlAdded != null)
            {
                childControlAdded(sender, e);
            }
        }

        /// <summary>
        /// Occurs when a child is to be remove from the spreadsheet.
        /// </summary>
        internal event ObjectChangedEventHandler childControlRemoved;

        /// <summary>
        /// Raises the childControlRemoved event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">A ObjectChangedEventArgs that contains the event data.</param>
        protected virtual void FireChildControlRemoved(object sender, ObjectChangedEventArgs e)
        {
            if (childControlRemoved != null)
            {
                childControlRemoved(sender, e);
            }
        }

        /// <summary>
        /// Occurs when a child's size or position changed.
        /// </summary>
        internal event ObjectChangedEventHandler childControlChanged;

        /// <summary>
        /// Raises the childControlChanged event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">A ObjectChangedEventArgs that contains the event data.</param>
        protected virtual void FireChildControlChanged(object sender, ObjectChangedEventArgs e)
        {
            if (childControlChanged != null)
            {
                childControlChanged(sender, e);
            }
        }

        /// <summary>
        /// Adds a child to the container.
        /// </summary>
        /// <param name="ctl">The child to add.</param>
        /// <exception cref="System.Exception">Thrown when the child has a non-unique name.</exception>
        public virtual void AddChild(Control ctl)
        {
            // A missing name throws, a missing owner shows a message and returns, and a duplicate
            // name or an instance already on the owner throws. Only after these checks are the
            // handlers attached and the anchor added.
            if (ctl.Name != null && ctl.Name.Length > 0)
            {
                if (owner == null)
                {
                    System.Windows.Forms.MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.RalraNoControlRequired"));
                    return;
                }
                //Ensure the control's name is unique within the container.
                foreach (Control objControl in owner.Controls)
                {
                    if (objControl.Name == ctl.Name || objControl == ctl)
                    {
                        throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicatedChildControlName"));
                    }
                }
                // The handlers go on before the control is added, so later moves and resizes keep
                // its anchor current.
                ctl.SizeChanged += new EventHandler(OnChildBoundsChanged);
                ctl.LocationChanged += new EventHandler(OnChildBoundsChanged);
                AddChildLocator(ctl);
                // The child is added hidden; it is drawn by PaintChildren until activated.
                ctl.Visible = false;
                owner.Controls.Add(ctl);

                // If this container's sheet is not the owner's active sheet, nothing is
                // invalidated. Otherwise the area is repainted, inflated in design mode to include
                // handles.
                if (sheet != null && sheet != owner.ActiveSheet)
                {
                    ctl.Visible = false;
                }
                else
                {
                    Rectangle r = ctl.Bounds;
                    if (this.DesignMode)
                    {
                        r.Inflate(12, 12);
                    }
                    owner.Invalidate(r);
                    owner.Update();
                }

                // Cached pane offsets are dropped because a new child changes what the viewports
                // must account for.
                ClearViewStates();

                CellAnchor objLocator = locators.Find(ctl.Name);

                if (objLocator != null)
                {
                    FarPoint.Win.Spread.Model.CellRange newRange = new FarPoint.Win.Spread.Model.CellRange(objLocator.StartRow, objLocator.StartColumn, objLocator.EndRow - objLocator.StartRow + (objLocator.RowSpanExtra > 0 ? 1 : 0), objLocator.EndColumn - objLocator.StartColumn + (objLocator.ColumnSpanExtra > 0 ? 1 : 0));
                    FireChildControlAdded(this, new ObjectChangedEventArgs(null, newRange, ctl));
                }
            }
            else
            {
                throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.NullOrEmptyChildControlName"));
            }
        }

        /// <summary>
        /// Get a child using its name, assuming the name is unique inside the container.
        /// </summary>
        /// <param name="name">The child's name.</param>
        /// <returns>The matching child, null if no child found.</returns>
        public virtual Control GetChild(string name)
        {
            // Returns null when no anchor has the name. Otherwise it searches the owner's controls
            // and, failing that, returns the first control in the active panel without checking
            // that control's name.
            Control objReturnValue = null;
            if (owner != null)
            {
                //Return null if the control does not have a locator.
                if (locators.Find(name) == null)
                {
                    return null;
                }

                foreach (Control objControl in owner.Controls)
                {
                    if (objControl.Name == name)
                    {
                        return objControl;
                    }
                }
                if (objReturnValue == null && activePanel != null)
                {
                    if (activePanel.Controls.Count >= 1)
                    {
                        objReturnValue = activePanel.Controls[0];
                    }
                }
            }
            return objReturnValue;
        }

        /// <summary>
        /// In a collection of child controls, gets a child control that is situated next to a specified child control.
        /// </summary>
        /// <param name="startChild">The child control from which to start the search.</param>
        /// <returns>The child control next to the specified child control in the collection of child controls. returns null if startChild 
        /// is not in the collection or if there are no child controls.</returns>
        public virtual Control GetNextChildControl(Control startChild)
        {
            // Starting after startChild, walks the owner's controls forward, wrapping from the end
            // to index 0, and stops at the first control that has an anchor. Example: [scroll bar,
            // A, B] starting at B wraps to the scroll bar, skips it and returns A. A sole child
            // returns itself.
            Control objReturnValue = null;
            bool exit = false;
            //Return null if the control does not have a locator.
            if (startChild != null && owner != null && locators.Find(startChild.Name) != null)
            {
                // A control that is not a direct child of the owner (for example one inside the
                // panel) gives -1 and a null result.
                int startChildIndex = owner.Controls.GetChildIndex(startChild, false);
                if (-1 == startChildIndex)
                {
                    return null;
                }
                do
                {
                    if (startChildIndex >= 0)
                    {
                        if (startChildIndex < owner.Controls.Count - 1)
                        {
                            objReturnValue = owner.Controls[++startChildIndex];
                        }
                        else
                        {
                            startChildIndex = 0;
                            objReturnValue = owner.Controls[startChildIndex];
                        }
                    }
                    else
                    {
                        exit = true;
                    }
                    if (!exit && locators.Find(objReturnValue.Name) != null)
                    {
                        exit = true;
                    }
                }
                while (!exit);
                if (objReturnValue == null && activePanel != null)
                {
                    if (activePanel.Controls.Count >= 1)
                    {
                        objReturnValue = activePanel.Controls[0];
                    }
                }
            }
            return objReturnValue;
        }

        /// <summary>
        /// In a collection of child controls, gets a child control that is situated previous to a specified child control.
        /// </summary>
        /// <param name="startChild">The child control from which to start the search.</param>
        /// <returns>The child control previous to the specified child control in the collection of child controls. returns null if startChild 
        /// is not in the collection or if there are no child controls.</returns>
        public virtual Control GetPreviousChildControl(Control startChild)
        {
            // Mirror of GetNextChildControl, walking backward and wrapping from index 0 to the
            // last control.
            Control objReturnValue = null;
            bool exit = false;
            //Return null if the control does not have a locator.
            if (startChild != null && owner != null && locators.Find(startChild.Name) != null)
            {
                int startChildIndex = owner.Controls.GetChildIndex(startChild, false);
                if (-1 == startChildIndex)
                {
                    return null;
                }
                do
                {
                    if (startChildIndex < owner.Controls.Count)
                    {
                        if (startChildIndex >= 1)
                        {
                            objReturnValue = owner.Controls[--startChildIndex];
                        }
                        else
                        {
                            startChildIndex = owner.Controls.Count - 1;
                            objReturnValue = owner.Controls[startChildIndex];
                        }
                    }
                    else
                    {
                        exit = true;
                    }
                    if (!exit && locators.Find(objReturnValue.Name) != null)
                    {
                        exit = true;
                    }
                }
                while (!exit);
                if (objReturnValue == null && activePanel != null)
                {
                    if (activePanel.Controls.Count >= 1)
                    {
                        objReturnValue = activePanel.Controls[0];
                    }
                }
            }
            return objReturnValue;
        }


        /// <summary>
        /// This needs to remain here for compilied code support.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public virtual void OnDeserialization(object sender)

        {
        }

        /// <summary>
        /// Removes the two subscriptions made by the public constructor and the Owner setter, so a
        /// discarded container no longer reacts to sheet changes.
        /// </summary>
        internal void DetachHandlers()
        {
            if (sheet != null)
            {
                sheet.GetRootSheet().PropertyChanged -= new SheetViewPropertyChangeEventHandler(OnSheetPropertyChanged);
            }

            if (owner != null)
            {
                owner.ActiveSheetChanging -= new FarPoint.Win.Spread.ActiveSheetChangingEventHandler(this.DoSheetActivating);
            }
        }

        /// <summary>
        /// Snapshot of a child's location, size and visibility taken when it is moved into the
        /// panel; it is stored in the panel Tag and read back on deactivation and when printing.
        /// </summary>
        private class ChildViewState
        {
            private Point location = Point.Empty;

            internal Point Location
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
            private Size size = Size.Empty;


            internal Size Size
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
            private bool visible = false;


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
    }
}
