/*
 * Exposes the grid's input maps, action map and viewport geometry as public members, and most of
 * them forward straight to the spreadView field. Overloads that take a sheet index check it
 * against Sheets.Count and throw ArgumentOutOfRangeException before forwarding, while the others
 * leave the choice of sheet to the view. A few members compute results here: the left column and
 * top row of a viewport skip hidden columns and rows, and IsCellInView combines the four edge
 * lookups. Select overrides backward tab movement so Shift+Tab leaves the grid and its editing
 * control for another control on the form, skipping controls nested in any RalraNo. Annotation
 * mode is started either with a legacy drawing surface child control or through AnnotationHandler,
 * and in both cases only after a starting event approves it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, DrawingSpace.IHostChildControls, Touch.IManipulationEvents, Touch.ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
    {
        /// <summary>
        /// Stores value on the view for the given mode only; the three-argument overload narrows it
        /// further by OperationMode.
        /// </summary>
        public virtual void SetInputMap(InputMapMode inputMapMode, InputMap value)
        {
            this.spreadView.SetInputMap(inputMapMode, value);
        }

        public virtual InputMap GetInputMap(InputMapMode inputMapMode, OperationMode operationMode)
        {
            return this.spreadView.GetInputMap(inputMapMode, operationMode);
        }

        /// <summary>
        /// Fetched through GetInputMapBuildIn rather than GetInputMap, with the extra
        /// SetInputMapOption choosing which built-in set is read.
        /// </summary>
        internal InputMap GetBuildInInputMap(SpreadView.SetInputMapOption option, InputMapMode inputMapMode, OperationMode operationMode)
        {
            return this.spreadView.GetInputMapBuildIn(option, inputMapMode, operationMode);
        }

        internal InputMap GetBuildInInputMapWhenShapeHasFocus()
        {
            return this.spreadView.GetInputMapBuildInWhenShapeHasFocus();
        }

        internal InputMap GetBuildInInputMapWhenChildHasFocus()
        {
            return this.spreadView.GetInputMapBuildInWhenChildHasFocus();
        }

        /// <summary>
        /// Applies the built-in set picked by option to one mode and operation-mode pair on the
        /// view; ApplyInputMapOption, by contrast, passes only the option to the view's
        /// ResetInputMaps.
        /// </summary>
        internal void ApplyBuildInInputMap(SpreadView.SetInputMapOption option, InputMapMode inputMapMode, OperationMode operationMode)
        {
            this.spreadView.ApplyInputMap(option, inputMapMode, operationMode);
        }

        /// <summary>
        /// Forwards only to ApplyShapeFocusMap on the view; RefreshInputMaps below is the matching
        /// call for the child-focus map.
        /// </summary>
        internal void ResetInputMaps()
        {
            this.spreadView.ApplyShapeFocusMap();
        }

        internal void RefreshInputMaps()
        {
            this.spreadView.ApplyChildFocusMap();
        }

        /// <summary>
        /// Load and save overloads come in pairs, one taking a file path and one a Stream, and pass
        /// every argument unchanged to the view; nothing here catches, so any exception the view
        /// throws for a bad path or bad XML reaches the caller.
        /// </summary>
        public void LoadXmlInputMapFile(string fileName, OperationMode operationMode)
        {
            this.spreadView.LoadXmlInputMapFile(fileName, operationMode);
        }

        public void LoadXmlInputMapFile(System.IO.Stream stream, OperationMode operationMode)
        {
            this.spreadView.LoadXmlInputMapFile(stream, operationMode);
        }

        public void LoadXmlInputMapFile(string fileName, InputMapMode inputMapMode, OperationMode operationMode)
        {
            this.spreadView.LoadXmlInputMapFile(fileName, inputMapMode, operationMode);
        }

        public void LoadXmlInputMapFile(System.IO.Stream stream, InputMapMode inputMapMode, OperationMode operationMode)
        {
            this.spreadView.LoadXmlInputMapFile(stream, inputMapMode, operationMode);
        }

        /// <summary>
        /// Loads the map used while a child control has focus; the shape-focus pair below does the
        /// same for a focused shape.
        /// </summary>
        public void LoadXmlInputMapFileWhenChildHasFocus(string fileName)
        {
            this.spreadView.LoadXmlInputMapFileWhenChildHasFocus(fileName);
        }

        public void LoadXmlInputMapFileWhenChildHasFocus(System.IO.Stream stream)
        {
            this.spreadView.LoadXmlInputMapFileWhenChildHasFocus(stream);
        }

        public void LoadXmlInputMapFileWhenShapeHasFocus(string fileName)
        {
            this.spreadView.LoadXmlInputMapFileWhenShapeHasFocus(fileName);
        }

        public void LoadXmlInputMapFileWhenShapeHasFocus(System.IO.Stream stream)
        {
            this.spreadView.LoadXmlInputMapFileWhenShapeHasFocus(stream);
        }

        /// <summary>
        /// Opens the editor modally, centered on the screen rather than on owner; the owner's icon
        /// is copied only when owner is a Form, otherwise the editor keeps its own. The
        /// DialogResult comes straight from ShowDialog.
        /// </summary>
        public virtual DialogResult ShowInputMapEditor(IWin32Window owner)
        {
            InputMapEditorForm editor = new(this)
            {
                StartPosition = FormStartPosition.CenterScreen
            };
            if (owner is Form)
            {
                editor.Icon = ((Form)owner).Icon;
            }
            return editor.ShowDialog(owner);
        }

        internal void ApplyInputMapOption(SpreadView.SetInputMapOption option)
        {
            this.spreadView.ResetInputMaps(option);
        }

        /// <summary>
        /// The shortest overloads pass no mode at all, leaving the view to decide which maps the
        /// file is read into or written from.
        /// </summary>
        public void LoadXmlInputMapFile(string fileName)
        {
            this.spreadView.LoadXmlInputMapFile(fileName);
        }

        public void LoadXmlInputMapFile(System.IO.Stream stream)
        {
            this.spreadView.LoadXmlInputMapFile(stream);
        }

        public void SaveXmlInputMapFileWhenShapeHasFocus(string fileName)
        {
            this.spreadView.SaveXmlInputMapFileWhenShapeHasFocus(fileName);
        }

        public void SaveXmlInputMapFileWhenShapeHasFocus(System.IO.Stream stream)
        {
            this.spreadView.SaveXmlInputMapFileWhenShapeHasFocus(stream);
        }

        public void SaveXmlInputMapFileWhenChildHasFocus(string fileName)
        {
            this.spreadView.SaveXmlInputMapFileWhenChildHasFocus(fileName);
        }

        public void SaveXmlInputMapFileWhenChildHasFocus(System.IO.Stream stream)
        {
            this.spreadView.SaveXmlInputMapFileWhenChildHasFocus(stream);
        }

        public void SaveXmlInputMapFile(string fileName, InputMapMode inputMapMode, OperationMode operationMode)
        {
            this.spreadView.SaveXmlInputMapFile(fileName, inputMapMode, operationMode);
        }

        public void SaveXmlInputMapFile(System.IO.Stream stream, InputMapMode inputMapMode, OperationMode operationMode)
        {
            this.spreadView.SaveXmlInputMapFile(stream, inputMapMode, operationMode);
        }

        public void SaveXmlInputMapFile(string fileName)
        {
            this.spreadView.SaveXmlInputMapFile(fileName);
        }

        public void SaveXmlInputMapFile(System.IO.Stream stream)
        {
            this.spreadView.SaveXmlInputMapFile(stream);
        }

        public virtual void SetInputMap(InputMapMode inputMapMode, OperationMode operationMode, InputMap value)
        {
            this.spreadView.SetInputMap(inputMapMode, operationMode, value);
        }

        /// <summary>
        /// The getters and setters for the shape-focus and child-focus maps are virtual, so a
        /// subclass can intercept them; the base versions only forward.
        /// </summary>
        public virtual InputMap GetInputMapWhenShapeHasFocus()
        {
            return this.spreadView.GetInputMapWhenShapeHasFocus();
        }

        public virtual void SetInputMapWhenShapeHasFocus(InputMap value)
        {
            this.spreadView.SetInputMapWhenShapeHasFocus(value);
        }

        public virtual void SetInputMapWhenChildHasFocus(InputMap value)
        {
            this.spreadView.SetInputMapWhenChildHasFocus(value);
        }

        public virtual InputMap GetInputMapWhenChildHasFocus()
        {
            return this.spreadView.GetInputMapWhenChildHasFocus();
        }

        /// <summary>
        /// Returns the next control in tab order from start. Controls that are not tab stops,
        /// hidden, disabled or embedded in an RalraNo are skipped; null means the end of the order
        /// was reached.
        /// </summary>
        private Control GetNextFocusableControl(Control container, Control start, bool forward, bool sameParentOnly = false)
        {
            // GetNextControl walks the container's tab order and descends into nested containers,
            // so the result may sit at any depth below container.
            Control ret = container.GetNextControl(start, forward);            
            while (ret != null && (!ret.TabStop || !ret.Visible || !ret.Enabled || this.IsInsideSpread(ret))) //Skip some unavailable controls
            {
                // The loop ends on a usable control or on null when the order runs out; it does
                // not wrap back to the start.
                ret = container.GetNextControl(ret, forward);
            }
            // With sameParentOnly, a match under a different parent than start counts as no match
            // and null is returned; start must then be non-null, because start.Parent is read.
            if ((sameParentOnly && ret != null) && ret.Parent != start.Parent)//Needed only next control not has same parent that the other control 
            {
                return null;
            }
            return ret;
        }

        /// <summary>
        /// True when the control sits anywhere under an RalraNo. An RalraNo itself returns false,
        /// so the grid stays reachable by tab.
        /// </summary>
        private bool IsInsideSpread(Control control)
        {
            if (control is RalraNo)
            {
                return false;
            }
            // The walk starts at the control itself, which is not an RalraNo at this point, and
            // climbs Parent links; reaching any RalraNo ancestor, this grid or another, returns
            // true, and running off the top of the tree returns false.
            Control ret = control;
            while (ret != null && !(ret is RalraNo)) //Find parent RalraNo
            {
                ret = ret.Parent;
            }
            return ret != null;
        }

        internal void SelectControl(bool directed, bool forward)
        {
            this.Select(directed, forward);
        }

        //
        // Summary:
        //     Activates a child control. Optionally specifies the direction in the tab order
        //     to select the control from.
        //
        // Parameters:
        //   directed:
        //     true to specify the direction of the control to select; otherwise, false.
        //
        //   forward:
        //     true to move forward in the tab order; false to move backward in the tab order.
        protected override void Select(bool directed, bool forward)
        {
            // IsSelecting is set for the whole body and cleared in finally, even on an exception,
            // so a nested Select on this control made while the search runs returns at once
            // instead of starting the search again.
            if (IsSelecting)
            {
                return;
            }
            IsSelecting = true;
            try
            {
                // Only directed backward movement while the grid or its editing control holds
                // focus is handled here; every other call, including forward tabbing, goes to
                // base.Select unchanged.
                if (directed && !forward && (Focused || (EditingControl != null && EditingControl.Focused)))
                {
                    Form frm = FindForm();
                    // A grid not placed on a form has no tab order to search, so the call does
                    // nothing.
                    if (frm == null) return;
                    Control c;
                    // f starts equal to forward, which is false in this branch, so the first
                    // search runs backward.
                    bool f = forward;
                    // Looks backward from the grid for the previous focusable control, skipping
                    // controls that live inside any RalraNo.
                    c = GetNextFocusableControl(frm, this, f);
                    if (c != null)
                    {
                        // The helper does not test CanSelect, so this second walk steps on with
                        // the form's own GetNextControl until a control passes all four checks or
                        // the order ends.
                        if (!c.TabStop || !c.Enabled || !c.Visible || !c.CanSelect)
                        {
                            do
                            {
                                c = frm.GetNextControl(c, f);
                            } while (c != null && (!c.TabStop || !c.Enabled || !c.Visible || !c.CanSelect));
                        }
                    }
                    // When there is nothing usable before the grid, the search wraps around. c2
                    // first jumps to the first usable control after the grid and then steps
                    // forward through the rest of the form, and c is left holding the last control
                    // that passes the four checks, or the form itself if none does. Example: with
                    // tab order A, grid, B, C and all of them usable, c ends as C.
                    if (c == null && !f)
                    {
                        Control c2 = frm;
                        do
                        {
                            if (c2 == frm)
                            {
                                c = c2;
                                c2 = GetNextFocusableControl(c2, this, true);
                                continue;
                            }
                            if (c2.TabStop && c2.Enabled && c2.Visible && c2.CanSelect)
                            {
                                c = c2;
                            }
                            c2 = frm.GetNextControl(c2, true);
                        } while (c2 != null);
                    }
                    // Steps further back past the grid itself, anything inside it and anything
                    // still not selectable.
                    while (c != null && (IsDescendantOf(c, this) || c == this || !c.TabStop || !c.Enabled || !c.Visible || !c.CanSelect))
                    {
                        c = GetNextFocusableControl(frm, c, f);

                    }
                    // c only tells whether a target exists and whether it contains the grid; the
                    // move itself is done by SelectNextControl with tabStopOnly, nested and wrap
                    // all true.
                    if (c != null)
                    {
                        // When c is a container of the grid, the move is made relative to c rather
                        // than to the grid, and only if GetNextControlOutsideSpread finds a usable
                        // control; otherwise base.Select runs.
                        if (IsDescendantOf(this, c))
                        {
                            Control c2 = GetNextControlOutsideSpread();
                            if (c2 != null && c2.TabStop && c2.Enabled && c2.Visible && c2.CanSelect)
                            {
                                frm.SelectNextControl(c, forward, true, true, true);
                            }
                            else
                            {
                                base.Select(directed, forward);
                            }
                        }
                        else
                        {
                            // Common case: select the control before the grid in tab order, with
                            // wrapping allowed.
                            frm.SelectNextControl(this, forward, true, true, true);
                        }
                    }
                    else
                    {
                        // No usable control was found backward even after wrapping, so the search
                        // runs forward instead; if a control turns up, focus moves forward from
                        // the grid, so Shift+Tab still leaves the grid.
                        f = !forward;
                        c = GetNextFocusableControl(frm, this, f);
                        while (c != null && (IsDescendantOf(c, this) || c == this || !c.TabStop || !c.Enabled || !c.Visible || !c.CanSelect))
                        {
                            c = GetNextFocusableControl(frm, c, f);
                        }
                        if (c != null)
                        {
                            if (IsDescendantOf(this, c))
                            {
                                Control c2 = GetNextControlOutsideSpread();
                                if (c2 != null && c2.TabStop && c2.Enabled && c2.Visible && c2.CanSelect)
                                {
                                    frm.SelectNextControl(c, forward, true, true, true);
                                }
                                else
                                {
                                    base.Select(directed, forward);
                                }
                            }
                            else
                            {
                                frm.SelectNextControl(this, !forward, true, true, true);
                            }
                        }
                        else
                        {
                            // No usable control in either direction, so the grid keeps the default
                            // selection behavior.
                            base.Select(directed, forward);
                        }
                    }
                }
                else
                {
                    base.Select(directed, forward);
                }
            }
            finally
            {
                IsSelecting = false;
            }
        }

        /// <summary>
        /// Returns the first control forward from the grid that is neither the grid nor a container
        /// of it, and falls back to a backward search when the forward order runs out. It is null
        /// when the grid is on no form or nothing qualifies; callers test CanSelect and the other
        /// flags themselves.
        /// </summary>
        private Control GetNextControlOutsideSpread()
        {
            Control ret = null;
            Form frm = FindForm();
            if (frm != null)
            {
                ret = GetNextFocusableControl(frm, this, true);
                // IsDescendantOf(this, ret) is true when ret contains the grid, such as the panel
                // the grid sits in, so such containers are stepped over.
                while (ret != null && (IsDescendantOf(this, ret) || ret == this))
                {
                    ret = GetNextFocusableControl(frm, ret, true);
                }
                if (ret == null)
                {
                    ret = GetNextFocusableControl(frm, this, false);
                    while (ret != null && (IsDescendantOf(this, ret) || ret == this))
                    {
                        ret = GetNextFocusableControl(frm, ret, false);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Climbs Parent links starting from child's parent, so a control is never its own
        /// descendant: IsDescendantOf(x, x) is false. A null child or a null ancestor yields false.
        /// </summary>
        internal static Boolean IsDescendantOf(Control child, Control ancestor)
        {
            if (ancestor == null)
            {
                return false;
            }
            Control c = child;
            while (c != null)
            {
                c = c.Parent;
                if (c == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The getter and setter are virtual and forward the action map to the view unchanged.
        /// </summary>
        public virtual ActionMap GetActionMap()
        {
            return this.spreadView.GetActionMap();
        }

        public virtual void SetActionMap(ActionMap value)
        {
            this.spreadView.SetActionMap(value);
        }

        public Cursor GetCursor(CursorType index)
        {
            return this.spreadView.GetCursor(index);
        }

        public int GetMaximumCellOverflowWidth()
        {
            return this.spreadView.GetMaximumCellOverflowWidth();
        }

        public void SetMaximumCellOverflowWidth(int width)
        {
            this.spreadView.SetMaximumCellOverflowWidth(width);
        }

        public System.Drawing.Rectangle GetSheetTabRectangle(int sheetIndex)
        {
            return this.spreadView.GetSheetTabRectangle(sheetIndex);
        }

        /// <summary>
        /// Overloads without sheetIndex leave the choice of sheet to the view.
        /// </summary>
        public int GetRowViewportCount()
        {
            return this.spreadView.GetRowViewportCount();
        }

        public int GetRowViewportCount(int sheetIndex)
        {
            // The same check opens each sheet-index overload that follows. An index below zero, or
            // at or past Sheets.Count, throws before the view is touched, and the message ends in
            // the last valid index. Example: with 3 sheets, index 3 throws and the message ends in
            // 2; with no sheets every index throws and the text ends in -1.
            if (sheetIndex < 0 || sheetIndex >= this.Sheets.Count)
            {
                throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (this.Sheets.Count - 1).ToString());
            }
            return this.spreadView.GetRowViewportCount(sheetIndex);
        }

        public int GetColumnViewportCount()
        {
            return this.spreadView.GetColumnViewportCount();
        }

        public int GetColumnViewportCount(int sheetIndex)
        {
            if (sheetIndex < 0 || sheetIndex >= this.Sheets.Count)
            {
                throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (this.Sheets.Count - 1).ToString());
            }
            return this.spreadView.GetColumnViewportCount(sheetIndex);
        }

        /// <summary>
        /// These hit tests map a client coordinate to the index of the row or column viewport under
        /// it; what a point outside every viewport yields is decided by the view.
        /// </summary>
        public int GetRowViewportIndexFromY(int y)
        {
            return this.spreadView.GetRowViewportIndexFromY(y);
        }

        public int GetColumnViewportIndexFromX(int x)
        {
            return this.spreadView.GetColumnViewportIndexFromX(x);
        }

        public int GetActiveRowViewportIndex()
        {
            return this.spreadView.GetActiveRowViewportIndex();
        }

        public int GetActiveRowViewportIndex(int sheetIndex)
        {
            if (sheetIndex < 0 || sheetIndex >= this.Sheets.Count)
            {
                throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (this.Sheets.Count - 1).ToString());
            }
            return this.spreadView.GetActiveRowViewportIndex(sheetIndex);
        }

        public int GetActiveColumnViewportIndex()
        {
            return this.spreadView.GetActiveColumnViewportIndex();
        }

        public int GetActiveColumnViewportIndex(int sheetIndex)
        {
            if (sheetIndex < 0 || sheetIndex >= this.Sheets.Count)
            {
                throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (this.Sheets.Count - 1).ToString());
            }
            return this.spreadView.GetActiveColumnViewportIndex(sheetIndex);
        }

        /// <summary>
        /// Viewport indexes pass to the view unchecked in both overloads; only sheetIndex is
        /// validated in the three-argument form.
        /// </summary>
        public void SetActiveViewport(int rowViewportIndex, int columnViewportIndex)
        {
            this.spreadView.SetActiveViewport(rowViewportIndex, columnViewportIndex);
        }

        public void SetActiveViewport(int sheetIndex, int rowViewportIndex, int columnViewportIndex)
        {
            if (sheetIndex < 0 || sheetIndex >= this.Sheets.Count)
            {
                throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (this.Sheets.Count - 1).ToString());
            }
            this.spreadView.SetActiveViewport(sheetIndex, rowViewportIndex, columnViewportIndex);
        }

        public int GetViewportPreferredWidth(int columnViewportIndex)
        {
            return this.spreadView.GetViewportPreferredWidth(columnViewportIndex);
        }

        public int GetViewportPreferredWidth(int sheetIndex, int columnViewportIndex)
        {
            if (sheetIndex < 0 || sheetIndex >= this.Sheets.Count)
            {
                throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (this.Sheets.Count - 1).ToString());
            }
            return this.spreadView.GetViewportPreferredWidth(sheetIndex, columnViewportIndex);
        }

        public void SetViewportPreferredWidth(int columnViewportIndex, int value)
        {
            this.spreadView.SetViewportPreferredWidth(columnViewportIndex, value);
        }

        public void SetViewportPreferredWidth(int sheetIndex, int columnViewportIndex, int value)
        {
            if (sheetIndex < 0 || sheetIndex >= this.Sheets.Count)
            {
                throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (this.Sheets.Count - 1).ToString());
            }
            this.spreadView.SetViewportPreferredWidth(sheetIndex, columnViewportIndex, value);
        }

        public int GetViewportPreferredHeight(int rowViewportIndex)
        {
            return this.spreadView.GetViewportPreferredHeight(rowViewportIndex);
        }

        public int GetViewportPreferredHeight(int sheetIndex, int rowViewportIndex)
        {
            if (sheetIndex < 0 || sheetIndex >= this.Sheets.Count)
            {
                throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (this.Sheets.Count - 1).ToString());
            }
            return this.spreadView.GetViewportPreferredHeight(sheetIndex, rowViewportIndex);
        }

        public void SetViewportPreferredHeight(int rowViewportIndex, int value)
        {
            this.spreadView.SetViewportPreferredHeight(rowViewportIndex, value);
        }

        public void SetViewportPreferredHeight(int sheetIndex, int rowViewportIndex, int value)
        {
            if (sheetIndex < 0 || sheetIndex >= this.Sheets.Count)
            {
                throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (this.Sheets.Count - 1).ToString());
            }
            this.spreadView.SetViewportPreferredHeight(sheetIndex, rowViewportIndex, value);
        }

        public bool IsCellInView(int rowViewportIndex, int columnViewportIndex, int cellRowIndex, int cellColumnIndex)
        {
            // A value of -1 for either viewport index stands for the active viewport in that
            // direction, and it is looked up before the edges are read.
            if (rowViewportIndex == -1)
            {
                rowViewportIndex = this.GetActiveRowViewportIndex();
            }
            if (columnViewportIndex == -1)
            {
                columnViewportIndex = this.GetActiveColumnViewportIndex();
            }
            int topRow = this.GetViewportTopRow(rowViewportIndex);
            int leftColumn = this.GetViewportLeftColumn(columnViewportIndex);
            int bottomRow = this.GetViewportBottomRow(rowViewportIndex);
            int rightColumn = this.GetViewportRightColumn(columnViewportIndex);
            // Top and left are inclusive, while bottom and right are exclusive. Example: a top row
            // of 10 and a bottom row of 20 put rows 10 to 19 in view, and row 20 is reported out
            // of view.
            return cellRowIndex >= topRow && cellRowIndex < bottomRow && cellColumnIndex >= leftColumn && cellColumnIndex < rightColumn;
        }

        public int GetViewportLeftColumn(int columnViewportIndex)
        {
            SheetView sheetView = this.spreadView.GetSheetView();
            // Returns -1 when there is no sheet or its column visibility is not available;
            // otherwise one of three cases is chosen by columnViewportIndex.
            if (sheetView == null || !sheetView.IsColumnVisibleAvailable)
            {
                return -1;
            }
            SpreadViewportInfo viewportInfo = this.spreadView.GetViewportInfo(sheetView);
            int ret;
            // Scrollable pane: start from the stored left column and move right past zero-width,
            // hidden columns. Example: LeftColumn[1] = 5 with columns 5 and 6 at width 0 gives 7.
            // If every column from there to the end is hidden, the stored value is returned
            // unchanged.
            if (viewportInfo != null && 0 <= columnViewportIndex && columnViewportIndex < viewportInfo.ColumnPaneCount)
            {
                ret = viewportInfo.LeftColumn[columnViewportIndex];
                while (ret < sheetView.ColumnCount)
                {
                    if (sheetView.GetColumnWidth(ret) != 0) //Don't return hidden columns index
                    {
                        return ret;
                    }
                    ret++;
                }
                return viewportInfo.LeftColumn[columnViewportIndex];
            }
            else if (viewportInfo != null && columnViewportIndex == viewportInfo.ColumnPaneCount)// Trailing
            {
                // An index equal to ColumnPaneCount means the frozen trailing columns. Their first
                // index is ColumnCount minus FrozenTrailingColumnCount, raised to
                // FrozenColumnCount so it never falls inside the leading frozen block. Example: 20
                // columns, 3 trailing and 2 frozen give 17; the first non-hidden column of 17 to
                // 19 is returned, or 17 when all are hidden.
                int c = sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount;
                c = Math.Max(sheetView.FrozenColumnCount, c);
                int endColumn = sheetView.ColumnCount;
                for (int i = c; i < endColumn; i++)
                {
                    if (sheetView.GetColumnWidth(i) != 0) //Don't return hidden columns index
                    {
                        return i;
                    }
                }
                return c;
            }

            // Any other index, such as -1 or a value past the trailing pane, and also a null
            // viewportInfo, means the leading frozen columns. The result is the first non-hidden
            // one among them, with Math.Min keeping the scan inside ColumnCount, or 0 when there
            // are none or all are hidden. Example: FrozenColumnCount 3 with column 0 hidden gives
            // 1.
            int childTrailingColumns = sheetView.FrozenColumnCount;
            if (childTrailingColumns > 0)
            {
                int child0Index = Math.Min(childTrailingColumns, sheetView.ColumnCount);
                for (int i = 0; i < child0Index; i++)
                {
                    if (sheetView.GetColumnWidth(i) != 0) //Don't return hidden columns index
                    {
                        return i;
                    }
                }
            }
            return 0;
        }

        public int GetViewportLeftColumn(int sheetIndex, int columnViewportIndex)
        {
            if (sheetIndex < 0 || sheetIndex >= this.Sheets.Count)
            {
                throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (this.Sheets.Count - 1).ToString());
            }
            // Reads the sheet straight from the view's Sheets list instead of GetSheetView and
            // then runs the same three cases as the overload above.
            SheetView sheetView = this.spreadView.Sheets[sheetIndex];
            if (sheetView == null || !sheetView.IsColumnVisibleAvailable)
            {
                return -1;
            }
            SpreadViewportInfo viewportInfo = this.spreadView.GetViewportInfo(sheetView);
            int ret;
            // Like the overload that takes no sheet index, this one keeps negative indexes out of
            // LeftColumn indexing.
            if (viewportInfo != null && (0 <= columnViewportIndex && columnViewportIndex < viewportInfo.ColumnPaneCount))
            {
                ret = viewportInfo.LeftColumn[columnViewportIndex];
                while (ret < sheetView.ColumnCount)
                {
                    if (sheetView.GetColumnWidth(ret) != 0) //Don't return hidden columns index
                    {
                        return ret;
                    }
                    ret++;
                }
                return viewportInfo.LeftColumn[columnViewportIndex];
            }
            else if (columnViewportIndex == viewportInfo.ColumnPaneCount)// Trailing
            {
                int c = sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount;
                c = Math.Max(sheetView.FrozenColumnCount, c);
                int endColumn = sheetView.ColumnCount;
                for (int i = c; i < endColumn; i++)
                {
                    if (sheetView.GetColumnWidth(i) != 0) //Don't return hidden columns index
                    {
                        return i;
                    }
                }
                return c;
            }
            int childTrailingColumns = sheetView.FrozenColumnCount;
            if (childTrailingColumns > 0)
            {
                int child0Index = Math.Min(childTrailingColumns, sheetView.ColumnCount);
                for (int i = 0; i < child0Index; i++)
                {
                    if (sheetView.GetColumnWidth(i) != 0) //Don't return hidden columns index
                    {
                        return i;
                    }
                }
            }
            return 0;
        }

        public int GetViewportRightColumn(int columnViewportIndex)
        {
            // Right column and bottom row come from the view as they are, without the hidden-entry
            // skipping that GetViewportLeftColumn and GetViewportTopRow apply.
            return this.spreadView.GetViewportRightColumn(columnViewportIndex);
        }

        public int GetViewportRightColumn(int sheetIndex, int columnViewportIndex)
        {
            if (sheetIndex < 0 || sheetIndex >= this.Sheets.Count)
            {
                throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (this.Sheets.Count - 1).ToString());
            }
            return this.spreadView.GetViewportRightColumn(sheetIndex, columnViewportIndex);
        }

        public int GetViewportBottomRow(int rowViewportIndex)
        {
            return this.spreadView.GetViewportBottomRow(rowViewportIndex);
        }

        public int GetViewportBottomRow(int sheetIndex, int rowViewportIndex)
        {
            if (sheetIndex < 0 || sheetIndex >= this.Sheets.Count)
            {
                throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (this.Sheets.Count - 1).ToString());
            }
            return this.spreadView.GetViewportBottomRow(sheetIndex, rowViewportIndex);
        }

        public void SetViewportLeftColumn(int columnViewportIndex, int value, bool includeFrozenViewport = false)
        {
            // includeFrozenViewport defaults to false and is forwarded as given; the sheet-index
            // overload has no such flag.
            this.spreadView.SetViewportLeftColumn(columnViewportIndex, value, includeFrozenViewport);
        }

        public void SetViewportLeftColumn(int sheetIndex, int columnViewportIndex, int value)
        {
            if (sheetIndex < 0 || sheetIndex >= this.Sheets.Count)
            {
                throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (this.Sheets.Count - 1).ToString());
            }
            this.spreadView.SetViewportLeftColumn(sheetIndex, columnViewportIndex, value);
        }

        public int GetViewportTopRow(int rowViewportIndex)
        {
            // Mirrors GetViewportLeftColumn for rows: -1 when there is no sheet or row visibility
            // is unavailable, then the same three cases keyed on rowViewportIndex.
            SheetView sheetView = this.spreadView.GetSheetView();
            if (sheetView == null || !sheetView.IsRowVisibleAvailable)
            {
                return -1;
            }
            SpreadViewportInfo viewportInfo = this.spreadView.GetViewportInfo(sheetView);
            int ret;
            if (0 <= rowViewportIndex && rowViewportIndex < viewportInfo.RowPaneCount)
            {
                // The scan stops at the first row with non-zero height, or at RowCount when every
                // row from TopRow on is hidden; in that second case RowCount itself is returned,
                // since it still passes the <= test. Only a stored TopRow above RowCount reaches
                // the fallback, which is FrozenRowCount clamped to RowCount.
                ret = viewportInfo.TopRow[rowViewportIndex];
                while (ret < sheetView.RowCount)
                {
                    if (sheetView.GetRowHeight(ret) != 0) //Don't return hidden rows index
                    {
                        break;
                    }
                    ret++;
                }
                if (ret <= sheetView.RowCount)
                {
                    return ret;
                }
                return Math.Min(sheetView.FrozenRowCount, sheetView.RowCount);
            }
            else if (rowViewportIndex == viewportInfo.RowPaneCount) // Trailing
            {
                // Trailing frozen rows start at RowCount minus FrozenTrailingRowCount, raised to
                // FrozenRowCount. Example: 100 rows, 2 trailing and 3 frozen give 98, and the
                // first non-hidden row of 98 and 99 is returned, or 98 if both are hidden.
                int r = sheetView.RowCount - sheetView.FrozenTrailingRowCount;
                r = Math.Max(sheetView.FrozenRowCount, r);
                int endRow = sheetView.RowCount;
                for (int i = r; i < endRow; i++)
                {
                    if (sheetView.GetRowHeight(i) != 0) //Don't return hidden rows index
                    {
                        return i;
                    }
                }
                return r;
            }
            // Any other index falls back to the first non-hidden leading frozen row, or to 0.
            int child0TopRow = 0;
            int childTrailingRows = sheetView.FrozenRowCount;
            if (childTrailingRows > 0)
            {
                int child0Index = Math.Min(childTrailingRows, sheetView.RowCount);
                for (int i = child0TopRow; i < child0Index; i++)
                {
                    if (sheetView.GetRowHeight(i) != 0) //Don't return hidden rows index
                    {
                        return i;
                    }
                }
            }
            return 0;
        }

        public int GetViewportTopRow(int sheetIndex, int rowViewportIndex)
        {
            if (sheetIndex < 0 || sheetIndex >= this.Sheets.Count)
            {
                throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (this.Sheets.Count - 1).ToString());
            }
            // Same lookup against Sheets[sheetIndex]; both indexed cases also test viewportInfo
            // for null, so a null info falls through to the frozen-row fallback.
            SheetView sheetView = this.spreadView.Sheets[sheetIndex];
            if (sheetView == null || !sheetView.IsRowVisibleAvailable)
            {
                return -1;
            }
            SpreadViewportInfo viewportInfo = this.spreadView.GetViewportInfo(sheetView);
            int ret;
            if (viewportInfo != null && (0 <= rowViewportIndex && rowViewportIndex < viewportInfo.RowPaneCount))
            {
                ret = viewportInfo.TopRow[rowViewportIndex];
                while (ret < sheetView.RowCount)
                {
                    if (sheetView.GetRowHeight(ret) != 0) //Don't return hidden rows index
                    {
                        return ret;
                    }
                    ret++;
                }
                // When every row from TopRow to the end is hidden, this overload returns the
                // stored TopRow rather than RowCount.
                return viewportInfo.TopRow[rowViewportIndex];
            }
            else if (viewportInfo != null && rowViewportIndex == viewportInfo.RowPaneCount) // Trailing
            {
                int r = sheetView.RowCount - sheetView.FrozenTrailingRowCount;
                r = Math.Max(sheetView.FrozenRowCount, r);
                int endRow = sheetView.RowCount;
                for (int i = r; i < endRow; i++)
                {
                    if (sheetView.GetRowHeight(i) != 0) //Don't return hidden rows index
                    {
                        return i;
                    }
                }
                return r;
            }
            int child0TopRow = 0;
            int childTrailingRows = sheetView.FrozenRowCount;
            if (childTrailingRows > 0)
            {
                int child0Index = Math.Min(childTrailingRows, sheetView.RowCount);
                for (int i = child0TopRow; i < child0Index; i++)
                {
                    if (sheetView.GetRowHeight(i) != 0) //Don't return hidden rows index
                    {
                        return i;
                    }
                }
            }
            return 0;
        }

        public void SetViewportTopRow(int rowViewportIndex, int value, bool includeFrozenViewport = false)
        {
            // Mirrors SetViewportLeftColumn: the flag defaults to false, and the sheet-index
            // overload has none.
            this.spreadView.SetViewportTopRow(rowViewportIndex, value, includeFrozenViewport);
        }

        public void SetViewportTopRow(int sheetIndex, int rowViewportIndex, int value)
        {
            if (sheetIndex < 0 || sheetIndex >= this.Sheets.Count)
            {
                throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (this.Sheets.Count - 1).ToString());
            }
            this.spreadView.SetViewportTopRow(sheetIndex, rowViewportIndex, value);
        }

        public void ShowActiveCell(VerticalPosition verticalPosition, HorizontalPosition horizontalPosition)
        {
            // The Show calls forward viewport indexes, cell indexes and positions to the view
            // without checking them.
            this.spreadView.ShowActiveCell(verticalPosition, horizontalPosition);
        }

        public void ShowCell(int rowViewportIndex, int columnViewportIndex, int row, int column, VerticalPosition verticalPosition, HorizontalPosition horizontalPosition)
        {
            this.spreadView.ShowCell(rowViewportIndex, columnViewportIndex, row, column, verticalPosition, horizontalPosition);
        }

        public void ShowRow(int rowViewportIndex, int row, VerticalPosition verticalPosition)
        {
            this.spreadView.ShowRow(rowViewportIndex, row, verticalPosition);
        }

        public void ShowColumn(int columnViewportIndex, int column, HorizontalPosition horizontalPosition)
        {
            this.spreadView.ShowColumn(columnViewportIndex, column, horizontalPosition);
        }

        public void ShowShape(GrapeCity.Spreadsheet.Drawing.IShape shape, int rowPane, int columnPane)
        {
            // Only a Shape can be located: its start and end anchor points are read from the
            // drawing it belongs to, and the view scrolls that anchor range into the given row and
            // column pane. Any other IShape implementation, or null, is ignored without error.
            if (shape is GrapeCity.Spreadsheet.Drawing.Shape)
            {
                GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject = (GrapeCity.Spreadsheet.Drawing.Shape)shape;
                drawingObject.WorksheetDrawing.GetAnchorPoint(drawingObject,
                    out GrapeCity.Spreadsheet.Drawing.AnchorPoint start, out GrapeCity.Spreadsheet.Drawing.AnchorPoint end);
                this.spreadView.ScrollAnchorsIntoView(start, end, rowPane, columnPane);
            }
        }


        public void StartAnnotationMode()
        {
            // Same as passing false for closeFigures.
            this.StartAnnotationMode(false);
        }

        public void StartAnnotationMode(bool closeFigures)
        {
            // If a drawing surface is already found, the call returns without creating a second
            // one.
            if (this.FindDrawingSurface() != null)
            {
                return;
            }
            // Nothing is created when the control has no sheets.
            if (this.SheetCount > 0)
            {
                DrawingSpace.DrawingSurface surface = new();
                surface.Initialize(this);
                surface.CloseFigures = closeFigures;
                surface.Name = AnnotationSurfaceName;
                // The surface covers viewport 0: its origin is the client area's location offset
                // by that viewport's X and Y, and its size is that viewport's width and height as
                // returned with the flag set to true.
                Point p = base.ClientRectangle.Location;
                p.Offset(this.spreadView.GetViewportX(0), this.spreadView.GetViewportY(0));
                surface.Location = p;
                surface.Width = this.spreadView.GetViewportWidth(0, true);
                surface.Height = this.spreadView.GetViewportHeight(0, true);
                // Parent is set and the surface is added to Controls before the starting event
                // fires, so handlers receive a surface that is already in the control tree.
                surface.Parent = this;
                surface.ForeColor = Control.DefaultForeColor;
                surface.BackColor = System.Drawing.Color.Transparent;
                base.Controls.Add(surface);
                // The handlers' answer decides the outcome: false hands over to
                // CancelAnnotationMode, and true makes the surface visible and gives it focus.
                bool started = this.RaiseAnnotationModeStarting(surface, AnnotationMode.Legacy);
                if (!started)
                {
                    this.CancelAnnotationMode();
                }
                else
                {
                    surface.Visible = true;
                    surface.Focus();
                }
            }
        }

        public void StartAnnotationMode(AnnotationMode mode)
        {
            AnnotationMode annotationMode;
            // Maps the requested mode either to the legacy surface path or to the enhanced engine.
            // Example: Auto with EnhancedShapeEngine off takes the legacy path and with it on
            // becomes Freeform; Legacy always takes the legacy path with closeFigures false;
            // unknown values do nothing.
            switch (mode)
            {
                case AnnotationMode.Auto:
                    if (!this.FeatureSet.EnhancedShapeEngine)
                    {
                        this.StartAnnotationMode();
                        return;
                    }
                    annotationMode = AnnotationMode.Freeform;
                    break;
                case AnnotationMode.Legacy:
                    this.StartAnnotationMode();
                    return;
                case AnnotationMode.Freeform:
                case AnnotationMode.Scribble:
                case AnnotationMode.Curve:
                case AnnotationMode.ColorPicker:
                    annotationMode = mode;
                    break;
                default:
                    return;
            }
            GrapeCity.Spreadsheet.Workbook book = this.workbook;
            // Enhanced modes start only when the engine is on, the workbook has an active sheet
            // that is fully Visible, and the starting event, raised last and with no surface,
            // approves. A Freeform request with the engine off therefore does nothing.
            if (this.FeatureSet.EnhancedShapeEngine && book.ActiveSheet != null && book.ActiveSheet.Visible == GrapeCity.Spreadsheet.SheetVisibility.Visible && this.RaiseAnnotationModeStarting(null, annotationMode))
            {
                this.AnnotationHandler.BeginAnnotation(annotationMode);
            }
        }

    }
}
