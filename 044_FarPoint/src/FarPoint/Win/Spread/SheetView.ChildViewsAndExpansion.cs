/*
 * Expands and collapses the child sheets shown under rows of a hierarchical sheet, creates those
 * child SheetViews on demand from an IChildModelSupport data model, and exposes sheet properties
 * such as visibility, name, row and column counts and last-non-empty queries. Per-row expansion
 * state lives in rowFlags, indexed by model row: null means never set, -1 not expandable, 0
 * collapsed and 1 expanded. ExpandRow ends editing in every SpreadView, suspends their owners'
 * layout, updates the flags, creates missing child views through GetChildView and CreateChildView,
 * and notifies each SpreadView through SheetViewSwitched and ResetLayout. Child views are kept in
 * childViews and found again by FindChildView through their parent model row and relation name. A
 * child view is dropped from that list when it is disposed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SheetView : Component
    {
        //Hierarchy component
        /// <summary>
        /// Expands all the expandable rows.
        /// </summary>
        /// <param name="row">The row index to expand.
        /// If row is -1, all the expandable rows in this sheet will be expanded.</param>
        /// <param name="expand">if row == -1, true to expand the rows; false to collapse the rows. If row > -1, true to expand the row; false to collapse the row.</param>
        public void ExpandRow(int row, bool expand)
        {
            // -1 is accepted as the "all rows" selector, so only values below -1 or at or past
            // RowCount are rejected.
            if (row < -1 || row >= this.RowCount)
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex6"), (this.RowCount - 1).ToString()));
            }

            // Non-expandable sheets, sheets without child relations and grouped data models return
            // without doing anything and without raising InvokeExpandBegin, so no matching
            // InvokeExpandEnd is needed.
            if (!this.Expandable)
            {
                return;
            }

            if (this.ChildRelationCount <= 0)
            {
                return;
            }

            if (DataModel is IGroupSupport)
            {
                return;
            }

            // Pending cell or filter-bar edits must be committed first. If any view refuses to
            // stop editing, the whole call is abandoned before any state changes.
            if (this.spreadViews.Count > 0)
            {
                foreach (SpreadView sp in this.spreadViews)
                {
                    if (sp.EditMode)
                    {
                        if (!sp.StopCellEditing())
                        {
                            return;
                        }
                    }

                    if (sp.FilterBarEditMode)
                    {
                        if (!sp.StopFilterBarEditing())
                        {
                            return;
                        }
                    }
                }
            }

            if (this.DrawingContainer != null)
            {
                DrawingContainer.InvokeExpandBegin();
            }
            // One slot per SpreadView. It is allocated only when at least one owner actually gets
            // suspended here, so the finally block does nothing when every owner was already
            // suspended by its caller.
            bool[] suspendLayout = null;
            try
            {
                for (int i = 0, max = spreadViews.Count; i < max; ++i)
                {
                    RalraNo spread = ((SpreadView)spreadViews[i]).Owner;
                    if (spread != null && !spread.IsLayoutSuspended)
                    {
                        if (suspendLayout == null)
                        {
                            suspendLayout = new bool[max];
                        }
                        spread.SuspendLayout();
                        // An owner whose layout was already suspended keeps its false slot, so the
                        // finally block never resumes a suspension it did not start.
                        suspendLayout[i] = true; //only sheet which suspended layout by this method resume layout.
                    }
                }
                if (row == -1)
                {
                    //Root sheet expanding affects all spreadViewer.
                    bool Must_InvalidateRows = false;
                    // Only rows between the frozen leading rows and the frozen trailing rows are
                    // visited. For example, with RowCount 10, FrozenRowCount 1 and
                    // FrozenTrailingRowCount 2, k runs over view rows 1 to 7.
                    for (int j = this.RowCount, k = this.FrozenRowCount; k < (j - this.FrozenTrailingRowCount); k++)
                    {
                        // Flags are stored by model row, so a sorted or reordered view still reads
                        // and writes the flag of the same record.
                        int l = this.GetModelRowFromViewRow(k);
                        // Rows marked -1 are not expandable and are skipped in both directions.
                        if (rowFlags[l] == null || (int)rowFlags[l] != -1)
                        {
                            int state = expand ? 1 : 0;
                            // A null flag counts as collapsed. It changes only when expanding, and
                            // collapsing a never-touched row is a no-op. A set flag changes only
                            // when it differs from the requested state.
                            if (rowFlags[l] == null && expand || rowFlags[l] != null && (int)rowFlags[l] != state)
                            {
                                SheetView root = this.GetRootSheet();
                                foreach (SpreadView spv in spreadViews)
                                {
                                    SpreadView book = spv.GetRootWorkbook();
                                    // Must_InvalidateRows is still false only while the first
                                    // changing row is handled, so the layouts of views rooted at
                                    // this hierarchy's root are reset once and not once per row.
                                    if (book.GetSheetView() == root && !Must_InvalidateRows)
                                    {
                                        //Redraw All Rows because all rows are affected
                                        book.ResetLayout();
                                        //Rows of spreadview which is not Root book also should be updated.
                                        if (spv != book)
                                        {
                                            spv.ResetLayout();
                                        }
                                    }

                                    // For each relation, a child view that does not exist yet is
                                    // created and the SpreadView is told about it, so the expanded
                                    // row has something to show.
                                    int i2 = this.ChildRelationCount;
                                    for (int j2 = 0; j2 < i2; j2++)
                                    {
                                        SheetView childView = this.FindChildView(k, j2);
                                        if (childView == null)
                                        {
                                            childView = this.GetChildView(k, j2);
                                            if (childView != null)
                                            {
                                                spv.SheetViewSwitched(this, 0, 0, k, j2, 0, 0, 0, 0);
                                            }
                                        }
                                    }
                                }
                                // The flag is written only after all SpreadViews have been
                                // updated. Must_InvalidateRows then records that at least one row
                                // really changed.
                                rowFlags[l] = state;
                                Must_InvalidateRows = true;
                            }
                        }
                    }

                    // ExpandState is raised once for the whole pass, and only if some row changed
                    // state.
                    if (Must_InvalidateRows)
                    {
                        FirePropertyChanged("ExpandState");
                    }
                }
                else
                {
                    // Frozen leading or trailing rows cannot expand. The end notification is sent
                    // here because the code after the finally block is not reached on this return.
                    if (row < this.FrozenRowCount || this.RowCount - this.FrozenTrailingRowCount <= row)
                    {
                        if (DrawingContainer != null)
                        {
                            DrawingContainer.InvokeExpandEnd(false);
                        }
                        return;
                    }

                    int i = this.GetModelRowFromViewRow(row);
                    // A row marked not expandable also ends the operation early, with its own end
                    // notification.
                    if (rowFlags[i] != null && (int)rowFlags[i] == -1)
                    {
                        if (DrawingContainer != null)
                        {
                            DrawingContainer.InvokeExpandEnd(false);
                        }
                        return;
                    }

                    int state = expand ? 1 : 0;
                    // The same change test as in the all-rows branch: null counts as collapsed,
                    // and a request that matches the current state changes nothing and raises no
                    // event.
                    if (rowFlags[i] == null && expand || rowFlags[i] != null && (int)rowFlags[i] != state)
                    {
                        SheetView root = this.GetRootSheet();

                        // Each SpreadView gets any missing child views for this row. Only views
                        // whose root workbook shows the root sheet have their layout reset.
                        foreach (SpreadView sp in this.spreadViews)
                        {
                            int i2 = this.ChildRelationCount;
                            for (int j2 = 0; j2 < i2; j2++)
                            {
                                SheetView childView = this.FindChildView(row, j2);
                                if (childView == null)
                                {
                                    childView = this.GetChildView(row, j2);
                                    if (childView != null)
                                    {
                                        sp.SheetViewSwitched(this, 0, 0, row, j2, 0, 0, 0, 0);
                                    }
                                }
                            }
                            SpreadView book = sp.GetRootWorkbook();
                            if (book.GetSheetView() == root)
                            {
                                sp.ResetLayout();
                            }
                        }

                        // The row shift is measured while the row is still expanded when
                        // collapsing, and after the flag is set when expanding.
                        // CountVisibleChildRows returns 0 for a collapsed row, so the other order
                        // would always report a zero shift.
                        int rowChange = 0;
                        if (!expand)
                        {
                            //point out the row shift here
                            rowChange = CountVisibleChildRows(row);
                        }
                        // Writing the flag is what IsRowExpanded and CountVisibleChildRows read
                        // from here on.
                        rowFlags[i] = state;

                        if (expand)
                        {
                            //point out the row shift here
                            rowChange = CountVisibleChildRows(row);
                        }

                        // The drawing container is told about the shift only when trailing rows
                        // are frozen and the row lies above them.
                        if (frozenTrailingRowCount > 0 && row < this.RowCount - frozenTrailingRowCount && DrawingContainer != null)
                        {
                            DrawingContainer.InvokeHyarchyExpandChange(row, rowChange, expand);
                        }

                        FirePropertyChanged("ExpandState");
                    }
                }
            }
            finally
            {
                // Runs on every exit from the try, including the early returns and exceptions, so
                // layouts suspended here are always resumed.
                if (suspendLayout != null)
                {
                    for (int i = 0, max = suspendLayout.Length; i < max; ++i)
                    {
                        if (suspendLayout[i])
                        {
                            ((SpreadView)spreadViews[i]).Owner.ResumeLayout();
                        }
                    }
                }
            }

            // This is reached only on a normal completion; the early returns inside the try call
            // InvokeExpandEnd themselves.
            // If an exception is thrown, InvokeExpandEnd is skipped even though InvokeExpandBegin
            // ran.
            if (DrawingContainer != null)
            {
                DrawingContainer.InvokeExpandEnd(false);
            }
        }

        /// <summary>
        /// Sums the sizes the active view measures for each visible child sheet under the row. It
        /// returns 0 when the row is collapsed, has no relations, or the drawing container is not
        /// hosted in an RalraNo.
        /// </summary>
        private int CountVisibleChildRows(int row)
        {
            // The measurement needs the RalraNo that hosts the drawing container, because its
            // ActiveView does the sizing. Without it the shift is reported as 0.
            if (DrawingContainer == null || !(DrawingContainer.Parent is RalraNo) || this.ChildRelationCount == 0)
            {
                return 0;
            }
            int rowShifting = 0;
            SpreadView wb = ((RalraNo)DrawingContainer.Parent).ActiveView;
            for (int i = 0; i < ChildRelationCount; i++)
            {
                SheetView child = FindChildView(row, i);

                // Hidden child sheets and missing child views add nothing. IsRowExpanded is
                // checked inside the loop, so a collapsed row sums to 0.
                if (child != null && GetChildVisible(child) && IsRowExpanded(row))
                {
                    rowShifting += wb.MeasureViewWidth(child);
                }
            }
            return rowShifting;
        }

        /// <summary>
        /// Gets a value indicating whether the row is expanded.
        /// </summary>
        /// <param name="row">The index of the row to evaluate.</param>
        /// <returns>true if the row is expanded; otherwise false.</returns>
        public virtual bool IsRowExpanded(int row)
        {
            // Unlike ExpandRow, -1 is not accepted here.
            if ((row < 0) || (row >= RowCount))
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex6"), (RowCount - 1).ToString()));
            }

            if (!this.Expandable)
            {
                return false;
            }

            // Frozen leading and trailing rows never report as expanded.
            if ((row < this.FrozenRowCount) || (RowCount - this.FrozenTrailingRowCount <= row))
            {
                return false;
            }

            int rIndex = GetModelRowFromViewRow(row);

            // The bounds check on rIndex makes a model row with no flag entry read as collapsed
            // instead of failing. Only a stored 1 counts as expanded, so both null and 0 are
            // false.
            return (rIndex >= 0) && (rIndex < rowFlags.Count) && (rowFlags[rIndex] != null) && ((int)rowFlags[rIndex] == 1);
        }

        /// <summary>
        /// Sets the expandability of the row.
        /// </summary>
        /// <param name="row">The index of the row.</param>
        /// <param name="expandable">flag to indicate if the row can be expanded; true if the row can expand; false if the row cannot be expanded.</param>
        public void SetRowExpandable(int row, bool expandable)
        {
            if ((row < 0) || (row >= RowCount))
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex6"), (RowCount - 1).ToString()));
            }
            // Frozen rows are left unchanged without an error.
            if ((row < this.FrozenRowCount) || (RowCount - this.FrozenTrailingRowCount <= row))
            {
                return;
            }
            int rIndex = GetModelRowFromViewRow(row);

            // Making a row expandable only clears a -1 marker back to null. An existing 0 or 1 is
            // kept, so the current expand state survives.
            if (expandable)
            {
                if (rowFlags[rIndex] != null && (int)rowFlags[rIndex] == -1)
                {
                    rowFlags[rIndex] = null;
                }
            }
            else
            {
                // Overwriting with -1 discards any expanded state. ExpandRow and IsRowExpanded
                // then treat the row as not expandable.
                rowFlags[rIndex] = -1;
            }
        }

        /// <summary>
        /// Gets if the row the child is able to expand.
        /// </summary>
        /// <param name="row">row index</param>
        /// <returns>if the row can be expanded.</returns>
        public virtual bool GetRowExpandable(int row)
        {
            if ((row < 0) || (row >= RowCount))
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex6"), (RowCount - 1).ToString()));
            }

            if ((row < this.FrozenRowCount) || (RowCount - this.FrozenTrailingRowCount <= row))
            {
                return false;
            }

            int rIndex = GetModelRowFromViewRow(row);

            // A row that was never flagged is expandable by default. Only an explicit -1 makes it
            // non-expandable.
            return rowFlags[rIndex] == null || ((int)rowFlags[rIndex] != -1);
        }

        /// <summary>
        /// <para>Gets the parent row index.</para>
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        FpDescription("SheetView.ParentRowIndex")
        ]
        public virtual int ParentRowIndex
        {
            get
            {
                // A child sheet's data model reports which parent model row it hangs under. A
                // grouped model is unwrapped through its TargetModel first.
                IChildModelSupport modelSupport = DataModel as IChildModelSupport;
                if (modelSupport != null)
                {
                    return modelSupport.ParentRowIndex;
                }

                IGroupSupport groupSupport = dataModel as IGroupSupport;
                if (groupSupport != null)
                {
                    IGroupSupport gs = dataModel as IGroupSupport;
                    IChildModelSupport childSupport = gs.TargetModel as IChildModelSupport;
                    if (childSupport != null)
                    {
                        return childSupport.ParentRowIndex;
                    }
                }

                // -1 means the sheet has no parent row, as for a root sheet or a model without
                // child support.
                return -1;
            }
        }

        /// <summary>
        /// <para>Gets the parent relation name.</para>
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        FpDescription("SheetView.ParentRelationName")
        ]
        public string ParentRelationName
        {
            get
            {
                IChildModelSupport modelSupport = DataModel as IChildModelSupport;
                if (modelSupport != null)
                {
                    return modelSupport.ParentRelationName;
                }

                IGroupSupport groupSupport = dataModel as IGroupSupport;
                if (groupSupport != null)
                {
                    IGroupSupport gs = dataModel as IGroupSupport;
                    IChildModelSupport childSupport = gs.TargetModel as IChildModelSupport;
                    if (childSupport != null)
                    {
                        return childSupport.ParentRelationName;
                    }
                }

                // null means no parent relation, which FindChildView will not match against a real
                // relation name.
                return null;
            }
        }

        /// <summary>
        /// Gets a child view to this object.
        /// </summary>
        /// <param name="row">The row index to get the child view relating to.</param>
        /// <param name="relationIndex">The index of the relation to get.</param>
        /// <returns>A child sheet for the row.</returns>
        public virtual SheetView GetChildView(int row, int relationIndex)
        {
            // Passing no workbook makes CreateChildView notify every SpreadView and raise
            // ChildViewCreated on each owner.
            return CreateChildView(row, relationIndex, null);
        }

        /// <summary>
        /// Gets a child view to this object.
        /// </summary>
        /// <param name="row">Row</param>
        /// <param name="relationIndex">Relation Index</param>
        /// <param name="spreadWorkbook">Workbook to find the child sheet view</param>
        internal SheetView CreateChildView(int row, int relationIndex, SpreadView spreadWorkbook)
        {
            if ((row < 0) || (row >= this.RowCount))
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex6"), (this.RowCount - 1).ToString()));
            }
            if ((relationIndex < 0) || (relationIndex >= this.ChildRelationCount))
            {
                throw new ArgumentOutOfRangeException("relationIndex", relationIndex, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRelationIndex"), (this.ChildRelationCount - 1).ToString()));
            }
            if (!(this.DataModel is IChildModelSupport))
            {
                throw new Exception(SpreadResources.Strings.GetString("RalraNo.ChildSheetNotSupported"));
            }
            // An existing child view for this row and relation is reused, so repeated calls return
            // the same instance instead of stacking duplicates.
            SheetView childSheet = this.FindChildView(row, relationIndex);
            if (childSheet == null)
            {
                IChildModelSupport childSupport = (IChildModelSupport)this.DataModel;
                string relationName = childSupport.GetChildRelation(relationIndex);
                // The child model is looked up by model row and relation name. When the data model
                // has no child data for that row it returns null, and the method returns null
                // without creating a sheet.
                ISheetDataModel childModel = childSupport.GetChildDataModel(GetModelRowFromViewRow(row), relationName);
                if (childModel != null)
                {
                    // Each child gets its own clones of the parent's named styles, so editing a
                    // style on the child does not change the parent's instances.
                    NamedStyleCollection list = null;
                    if (namedStyles != null)
                    {
                        list = new NamedStyleCollection();
                        for (int i = 0, max = namedStyles.Count; i < max; ++i)
                        {
                            NamedStyle namedStyle = (NamedStyle)namedStyles[i];
                            list.Add(namedStyle.Clone() as NamedStyle);
                        }
                    }
                    childSheet = new SheetView(this, childModel, list);
                    // The Disposing handler removes the child from childViews, so FindChildView
                    // stops returning a disposed sheet.
                    childSheet.Disposing += new EventHandler(OnChildViewDisposed);
                    this.childViews.Add(childSheet);
                    RalraNo spread = this.GetRootSheet().RalraNo;
                    // The RalraNo of the root sheet decides the legacy behaviours for the whole
                    // hierarchy. With no RalraNo, modernStyle is false and the parent's default
                    // styles are copied.
                    bool modernStyle = spread != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0;
                    // Default styles are copied from the parent only under legacy style behaviour,
                    // or when no RalraNo owns the root sheet.
                    if (!modernStyle)
                    {
                        childSheet.DefaultStyle.CopyFrom(this.DefaultStyle);
                        childSheet.ColumnHeader.DefaultStyle.CopyFrom(this.ColumnHeader.DefaultStyle);
                        childSheet.RowHeader.DefaultStyle.CopyFrom(this.RowHeader.DefaultStyle);
                        childSheet.SheetCornerStyle.CopyFrom(this.SheetCornerStyle);
                        childSheet.ColumnFooter.DefaultStyle.CopyFrom(this.ColumnFooter.DefaultStyle);
                        childSheet.ColumnFooterSheetCornerStyle.CopyFrom(this.ColumnFooterSheetCornerStyle);
                    }
                    // Automatic row heights are computed only when the AutoRowHeight legacy flag
                    // is off and the row axis reports no custom size for index -1.
                    if (spread != null && ((spread.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0))
                    {
                        if (!childSheet.worksheet.AxisLayout.RowAxis.HasCustomSize(-1))
                        {
                            childSheet.UpdateAutoRowHeight();
                        }
                    }
                    // With a workbook given, only that view is told about the new child and no
                    // ChildViewCreated event is raised. Otherwise every SpreadView is told, and
                    // each owner raises the event.
                    if (spreadWorkbook != null)
                    {
                        spreadWorkbook.SheetViewSwitched(this, 0, 0, row, relationIndex, 0, 0, 0, 0);
                    }
                    else
                    {
                        foreach (SpreadView sheetView in this.spreadViews)
                        {
                            sheetView.SheetViewSwitched(this, 0, 0, row, relationIndex, 0, 0, 0, 0);
                            sheetView.Owner.RaiseChildViewCreated(childSheet);
                        }
                    }
                    // The name is set after the child is added, so the count includes it. For
                    // example, the third child created gets DefaultSheetName followed by "3".
                    childSheet.SheetName = DefaultSheetName + childViews.Count.ToString();
                }
            }
            return childSheet;
        }

        /// <summary>
        /// Returns the owner of the first SpreadView that has one, in list order, or null. The
        /// RalraNo property below uses the last SpreadView instead.
        /// </summary>
        internal RalraNo GetFirstOwner()
        {
            if (this.spreadViews != null)
            {
                for (int i = 0, max = this.spreadViews.Count; i < max; ++i)
                {
                    SpreadView spv = (SpreadView)this.spreadViews[i];
                    if (spv.Owner != null)
                    {
                        return spv.Owner;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Handle OnDispose event fired from child SheetView of this SheetView and remove this child SheetView from childViews.
        /// </summary>
        /// <param name="sender">Object that invoked the OnDispose event</param>
        /// <param name="e">OnDispose EventArgs object</param>
        private void OnChildViewDisposed(object sender, EventArgs e)
        {
            // Removal is guarded so that a sheet that is no longer in the list is ignored. The
            // handler is then detached so this parent holds no further subscription on the child.
            SheetView sheet = sender as SheetView;
            if (childViews.Contains(sheet))
            {
                childViews.Remove(sheet);
            }
            sheet.Disposing -= new EventHandler(OnChildViewDisposed);
        }

        /// <summary>
        /// Gets the parent sheet of this sheet.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        FpDescription("SheetView.Parent")
        ]
        public SheetView Parent
        {
            get { return this.parentSheet; }
            set { this.parentSheet = value; }
        }

        /// <summary>
        /// Gets an enumerable that contains child views of this object.
        /// </summary>
        protected internal System.Collections.ArrayList ChildViews
        {
            // This is the live list, so changes made through it alter which children FindChildView
            // can see.
            get { return childViews; }
        }

        /// <summary>
        /// Gets the root sheet of this sheet.
        /// </summary>
        /// <returns>A root sheet.</returns>
        public SheetView GetRootSheet()
        {
            // Walks the Parent links up to the top. A sheet without a parent is its own root.
            SheetView rootSheet = this;
            while (rootSheet.Parent != null)
            {
                rootSheet = rootSheet.Parent;
            }
            return rootSheet;
        }

        /// <summary>
        /// Gets all the child sheets for this sheet.
        /// </summary>
        /// <returns>An ArrayList containing child sheets.</returns>
        public System.Collections.ArrayList GetChildSheets()
        {
            // Returns a new list, so callers can add or remove entries without touching
            // childViews.
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            foreach (SheetView sheet in this.childViews)
            {
                list.Add(sheet);
            }
            return list;
        }

        /// <summary>
        /// Clears the expansion flags together with the child views, so every row goes back to the
        /// never-set state.
        /// </summary>
        internal void ClearChildViews()
        {
            if (childViews != null)
            {
                childViews.Clear();
            }
            if (rowFlags != null)
            {
                rowFlags.Clear();
            }
        }

        /// <summary>
        /// Finds the child view at the row given by relation index.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="relationIndex">The relation index to find.</param>
        /// <returns>A SheetView at the row index.</returns>
        public virtual SheetView FindChildView(int row, int relationIndex)
        {
            // Matches the same pairing that CreateChildView uses: the model row of the view row
            // and the relation name. The scan is linear and returns the first match.
            int index = GetModelRowFromViewRow(row);

            string name = GetChildRelation(relationIndex);
            foreach (SheetView child in this.childViews)
            {
                if (child.ParentRowIndex == index && child.ParentRelationName == name)
                {
                    return child;
                }
            }

            return null;
        }

        /// <summary>
        /// <para>Gets the number of the child relations.</para>
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        FpDescription("SheetView.ChildRelationCount")
        ]
        public virtual int ChildRelationCount
        {
            get
            {
                // Sheets whose data model has no child support report no relations, which makes
                // ExpandRow and CountVisibleChildRows do nothing.
                IChildModelSupport modelSupport = DataModel as IChildModelSupport;
                if (modelSupport != null)
                {
                    return modelSupport.ChildRelationCount;
                }
                return 0;
            }
        }

        /// <summary>
        /// <para>Determines whether the SheetView or its child sheets can be seen or not. </para>
        /// </summary>
        [
        DefaultValue(true),
        FpDescription("SheetView.Visible"),
        ReadOnly(false)
        ]
        public virtual bool Visible
        {
            get
            {
                return (((GrapeCity.Spreadsheet.Worksheet)worksheet).Visible == GrapeCity.Spreadsheet.SheetVisibility.Visible);
            }
            set
            {
                // Work is done only when the requested value differs from the worksheet's current
                // visibility.
                if (value != (((GrapeCity.Spreadsheet.Worksheet)worksheet).Visible == GrapeCity.Spreadsheet.SheetVisibility.Visible))
                {
                    foreach (SpreadView spv in this.SpreadViews)
                    {
                        // Changing visibility throws NotSupportedException while the owner is
                        // printing this very sheet, checked by its index in that view's sheet
                        // list.
                        if (spv.Owner != null)
                        {
                            //Prohibit change of visibility to the sheet if it's being printed.
                            if (spv.Owner.IsPrinting && spv.Owner.printSheetIndex == spv.Sheets.IndexOf(this))
                            {
                                throw new NotSupportedException(SpreadResources.FolderErrorStrings.GetString("SheetView.ChangeVisibilityWhileBeingPrinted"));
                            }
                        }
                    }

                    // Before hiding, every view currently showing this sheet has its cell and
                    // filter-bar editing stopped and its editing state reset.
                    if (!value)
                    {
                        foreach (SpreadView spv in this.spreadViews)
                        {
                            if (spv.GetSheetView() == this)
                            {
                                spv.StopCellEditing();
                                spv.StopFilterBarEditing();
                                spv.ResetEditingState(false, false, true);
                            }
                        }
                    }

                    if (value)
                    {
                        this.worksheet.SetVisible(GrapeCity.Spreadsheet.SheetVisibility.Visible, true);
                    }
                    else
                    {
                        this.worksheet.SetVisible(GrapeCity.Spreadsheet.SheetVisibility.Hidden, true);
                    }
                }
            }
        }

        /// <summary>
        /// When asked to update the parent, each SpreadView of the parent sheet is notified once
        /// per parent relation. Visible is then raised in every case.
        /// </summary>
        internal void ApplyVisibilityChange(bool updateParent)
        {
            FarPoint.Win.Spread.Model.IChildModelSupport childModel = dataModel as FarPoint.Win.Spread.Model.IChildModelSupport;
            if (updateParent && parentSheet != null && childModel != null)
            {
                int relationCount = parentSheet.ChildRelationCount;
                foreach (SpreadView sp in parentSheet.spreadViews)
                {
                    for (int i = 0; i < relationCount; ++i)
                    {
                        sp.SheetViewSwitched(parentSheet, this, sp.GetActiveRowViewportIndex(), sp.GetActiveColumnViewportIndex(), relationCount, i, 0, 0, 0, 0);
                    }
                }
            }
            FirePropertyChanged("Visible");
        }

        /// <summary>
        /// <para>Gets or sets the TitleInfo for SheetView.</para>
        /// </summary>
        [
        Category("Appearance"),
        FpDescription("SheetView.TitleInfo"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public TitleInfo TitleInfo
        {
            get
            {
                // Created on first read, so the getter never returns null.
                if (titleInfo == null)
                {
                    titleInfo = new TitleInfo();
                }
                return titleInfo;
            }
            set
            {
                // Assigning the same instance does nothing. Otherwise the Changed handler moves
                // from the old TitleInfo to the new one, and a change is reported only when the
                // new value is not null.
                if ((!object.ReferenceEquals(value, titleInfo)))
                {
                    if (titleInfo != null)
                    {
                        titleInfo.Changed -= new PropertyChangeHandler(OnModelPropertyChanged);
                    }
                    titleInfo = value;
                    if (titleInfo != null)
                    {
                        titleInfo.Changed += new PropertyChangeHandler(OnModelPropertyChanged);
                        OnModelPropertyChanged(this, new PropertyChangedEventArgs("TitleInfo"));
                    }
                }
            }
        }

        internal IRangeGroupModel RangeGroupModel
        {
            get { return this.rangeGroupModel; }
            set
            {
                // Handlers come off the current model before it changes, so the old model stops
                // calling into this sheet.
                this.rangeGroupModel.Changed -= new RangeGroupModelEventHandler(OnSheetRangeGroupModelChanged);
                if (this.rangeGroupModel is IRangeGroupModel2)
                {
                    ((IRangeGroupModel2)this.rangeGroupModel).Changing -= new RangeGroupModelEventHandler(HandleRangeGroupModelEvent);
                }

                // A WorkSheetRangeGroupModel stays in place and absorbs the new value through
                // AttachModel. Any other model is replaced outright, with documentModels kept
                // pointing at the same instance.
                if (this.rangeGroupModel is WorkSheetRangeGroupModel)
                {
                    ((WorkSheetRangeGroupModel)this.rangeGroupModel).AttachModel(value);
                    this.documentModels.RangeGroups = this.rangeGroupModel;
                }
                else
                {
                    this.rangeGroupModel = this.documentModels.RangeGroups = value;
                }

                // The handlers are attached to whichever instance is current after the switch.
                this.rangeGroupModel.Changed += new RangeGroupModelEventHandler(OnSheetRangeGroupModelChanged);
                if (this.rangeGroupModel is IRangeGroupModel2)
                {
                    ((IRangeGroupModel2)this.rangeGroupModel).Changing += new RangeGroupModelEventHandler(HandleRangeGroupModelEvent);
                }

                FireChanged();
                FirePropertyChanged("RangeGroupModel");
            }
        }

        /// <summary>
        /// Sets the child sheet to be visible or invisible.
        /// </summary>
        /// <param name="child">The child sheet</param>
        /// <param name="visible">Whether the child sheet should be shown or not.</param>
        public void SetChildVisible(SheetView child, bool visible)
        {
            // Pending edits are committed first. If any view refuses to stop editing, the child's
            // visibility is left unchanged and no event is raised.
            if (this.spreadViews.Count > 0)
            {
                foreach (SpreadView sp in this.spreadViews)
                {
                    if (sp.EditMode)
                    {
                        if (!sp.StopCellEditing())
                        {
                            return;
                        }
                    }

                    if (sp.FilterBarEditMode)
                    {
                        if (!sp.StopFilterBarEditing())
                        {
                            return;
                        }
                    }
                }
            }

            // With a null child only the ChildVisible notification is raised.
            if (child != null)
            {
                child.Visible = visible;
            }

            FirePropertyChanged("ChildVisible");
        }

        /// <summary>
        /// Gets whether the child sheet should be shown or not.
        /// </summary>
        /// <param name="child">The child sheet</param>
        public bool GetChildVisible(SheetView child)
        {
            // A null child counts as hidden.
            return (child != null && child.Visible);
        }

        /// <summary>
        /// Gets the child relation definition by index.
        /// </summary>
        /// <param name="index">The index of the child relation (not the row index)</param>
        public virtual string GetChildRelation(int index)
        {
            IChildModelSupport child = DataModel as IChildModelSupport;
            if (child != null)
            {
                return child.GetChildRelation(index);
            }
            return null;
        }

        /// <summary>
        /// Gets the parent RalraNo.
        /// </summary>
        public RalraNo RalraNo
        {
            get
            {
                // With several SpreadViews, the most recently added one's owner is returned.
                // Without any, the result is null.
                if ((this.spreadViews != null) && (this.spreadViews.Count > 0))
                {
                    return ((SpreadView)this.spreadViews[this.spreadViews.Count - 1]).Owner;
                }
                return null;
            }
        }

        /// <summary>
        /// <para>Gets or sets the name of the SheetView.</para>
        /// </summary>
        [
        Category("Appearance"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        FpDescription("SheetView.SheetName")
        ]
        public string SheetName
        {
            get
            {
                // The name is read from the data model, or from the target model of a grouped data
                // model. When neither supports names the result is an empty string.
                if (dataModel is INameSupport)
                {
                    return ((INameSupport)dataModel).Name;
                }
                else if (dataModel is IGroupSupport && ((IGroupSupport)dataModel).TargetModel is INameSupport)
                {
                    return ((INameSupport)((IGroupSupport)dataModel).TargetModel).Name;
                }
                return "";
            }
            set
            {
                // Only a name that differs from the worksheet's current name goes through
                // ApplyUniqueSheetName and resets isPrinting.
                if (((GrapeCity.Spreadsheet.WorksheetBase)worksheet).Name != value)
                {
                    this.ApplyUniqueSheetName(value);
                    this.isPrinting = false;
                }
                // The value is still pushed to the data model and the default group footer model
                // when it matches the worksheet name, keeping those names in sync.
                if (dataModel is INameSupport)
                {
                    ((INameSupport)dataModel).Name = value;
                }
                else if (dataModel is IGroupSupport && ((IGroupSupport)dataModel).TargetModel is INameSupport)
                {
                    ((INameSupport)((IGroupSupport)dataModel).TargetModel).Name = value;
                }

                object o = this.DefaultGroupFooter.Model;
                if (o is INameSupport)
                {
                    ((INameSupport)o).Name = value;
                }
                else if (o is IGroupSupport)
                {
                    IGroupSupport groupModel = (IGroupSupport)o;
                    if (groupModel.TargetModel is INameSupport)
                    {
                        ((INameSupport)(groupModel.TargetModel)).Name = value;
                    }
                }

                // The accessible description is left alone while the sheet is being initialized.
                if (!isInitializing)
                    this.UpdateAccessibleDescription();
            }
        }

        /// <summary>
        /// <para>Gets or sets a value to determine if the only cells in the range of the </para>
        /// <para> defined selection can be active.</para>
        /// </summary>
        [
        Category("Behavior"),
        DefaultValue(false),
        FpDescription("SheetView.RestrictColumns")
        ]
        public bool RestrictColumns
        {
            // Backed by hasPendingConditionalFormats. The change event and UpdatePropArray run
            // only when the value actually changes.
            get { return this.hasPendingConditionalFormats; }
            set
            {
                if (this.hasPendingConditionalFormats != value)
                {
                    this.hasPendingConditionalFormats = value;
                    FirePropertyChanged("RestrictColumns");
                    UpdatePropArray("RestrictColumns", RestrictColumns);
                }
            }
        }

        /// <summary>
        /// <para>Gets or sets a value to determine whether only cells in the range of the defined
        /// selection can be active.</para>
        /// </summary>
        [
        Category("Behavior"),
        DefaultValue(false),
        FpDescription("SheetView.RestrictRows")
        ]
        public bool RestrictRows
        {
            // Backed by isSelectionLocked. Setting the same value raises nothing.
            get { return this.isSelectionLocked; }
            set
            {
                if (this.isSelectionLocked != value)
                {
                    this.isSelectionLocked = value;
                    FirePropertyChanged("RestrictRows");
                    UpdatePropArray("RestrictRows", RestrictRows);
                }
            }
        }

        /// <summary>
        /// <para>Gets or sets the number of rows in the sheet.</para>
        /// </summary>
        [
        Category("Layout"),
        DefaultValue(500),
        FpDescription("SheetView.RowCount"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public int RowCount
        {
            get { return this.dataModel.RowCount; }
            set
            {
                // Negative values and int.MaxValue are ignored. UpdatePropArray is still called
                // with the unchanged count.
                if (value >= 0 && value < int.MaxValue)
                {
                    if (DrawingContainer != null && ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.SplitRow > 0)
                    {
                        DrawingContainer.Clear();
                    }
                    this.dataModel.RowCount = value;
                }

                // This runs whether or not the new value was accepted.
                UpdatePropArray("RowCount", RowCount);
            }
        }

        /// <summary>
        /// Gets the last non empty row number.
        /// </summary>
        /// <param name="dataFlag">A group of flags specify which model to calculate</param>
        /// <returns>The last none empty row number</returns>
        public int GetLastNonEmptyRow(NonEmptyItemFlag dataFlag)
        {
            int row = -1;
            // If a requested model cannot report non-empty cells, the whole range is treated as
            // used. For example, RowCount 500 gives 499.
            if ((dataFlag & NonEmptyItemFlag.Data) != 0 && !(this.dataModel is INonEmptyCells))
            {
                return RowCount - 1;
            }

            if ((dataFlag & NonEmptyItemFlag.Style) != 0 && !(this.styleModel is INonEmptyCells))
            {
                return RowCount - 1;
            }

            // Without any view index set, view rows equal model rows, so the counts can be used
            // directly.
            if (!Models.IsAnyRowViewIndexSet())
            {
                if ((dataFlag & NonEmptyItemFlag.Data) != 0)
                {
                    // With both flags, the larger of the two last rows wins. For example, data
                    // with 10 non-empty rows and style with 15 give 14.
                    if ((dataFlag & NonEmptyItemFlag.Style) != 0)
                    {
                        int lastRowOfData = ((INonEmptyCells)this.dataModel).NonEmptyRowCount - 1;
                        if (lastRowOfData > row)
                        {
                            row = lastRowOfData;
                        }
                    }
                    else
                    {
                        row = ((INonEmptyCells)this.dataModel).NonEmptyRowCount - 1;
                    }
                }

                if ((dataFlag & NonEmptyItemFlag.Style) != 0)
                {
                    if ((dataFlag & NonEmptyItemFlag.Data) != 0)
                    {
                        int lastRowOfStyle = ((INonEmptyCells)this.styleModel).NonEmptyRowCount - 1;
                        if (lastRowOfStyle > row)
                        {
                            row = lastRowOfStyle;
                        }
                    }
                    else
                    {
                        row = ((INonEmptyCells)this.styleModel).NonEmptyRowCount - 1;
                    }
                }
            }
            else
            {
                int tmpRow;
                int indexOfData = -1;
                int indexOfStyle = -1;

                // With reordered rows, the last view row whose model row falls within a requested
                // model's non-empty range is searched for.
                indexOfData = ((INonEmptyCells)this.dataModel).NonEmptyRowCount - 1;
                indexOfStyle = ((INonEmptyCells)this.styleModel).NonEmptyRowCount - 1;

                // Scanning from the bottom stops at the first view row that maps into a requested
                // range. If none does, the loop ends with row at -1.
                for (row = RowCount - 1; row >= 0; row--)
                {
                    tmpRow = GetModelRowFromViewRow(row);
                    if (((dataFlag & NonEmptyItemFlag.Data) != 0 && tmpRow <= indexOfData) || ((dataFlag & NonEmptyItemFlag.Style) != 0 && tmpRow <= indexOfStyle))
                    {
                        break;
                    }
                }
            }

            return row;
        }

        internal int GetNonEmptyNotesColumnCount2()
        {
            // -1 signals a data model other than DefaultSheetDataModel, whose notes cannot be
            // counted here.
            if (this.dataModel is Model.DefaultSheetDataModel)
            {
                return ((DefaultSheetDataModel)this.dataModel).GetNonEmptyNotesColumnCount();
            }
            return -1;
        }

        internal int GetNonEmptyNotesRowCount2()
        {
            if (this.dataModel is Model.DefaultSheetDataModel)
            {
                return ((DefaultSheetDataModel)this.dataModel).GetNonEmptyNotesRowCount();
            }
            return -1;
        }

        /// <summary>
        /// Gets the last non empty column number.
        /// </summary>
        /// <param name="dataFlag">A group of flags specify which model to calculate</param>
        /// <returns>The last none empty column number</returns>
        public int GetLastNonEmptyColumn(NonEmptyItemFlag dataFlag)
        {
            int max = -1;
            // Mirrors GetLastNonEmptyRow for columns: a model without non-empty tracking makes
            // every column count as used.
            if ((dataFlag & NonEmptyItemFlag.Data) != 0 && !(this.dataModel is INonEmptyCells))
            {
                return ColumnCount - 1;
            }

            if ((dataFlag & NonEmptyItemFlag.Style) != 0 && !(this.styleModel is INonEmptyCells))
            {
                return ColumnCount - 1;
            }

            // Without column view indexes the counts apply directly, taking the larger of data and
            // style when both flags are set.
            if (!Models.IsAnyColumnViewIndexSet())
            {
                if ((dataFlag & NonEmptyItemFlag.Data) != 0)
                {
                    if ((dataFlag & NonEmptyItemFlag.Style) != 0)
                    {
                        int lastColumnOfData = ((INonEmptyCells)this.dataModel).NonEmptyColumnCount - 1;
                        if (lastColumnOfData > max)
                        {
                            max = lastColumnOfData;
                        }
                    }
                    else
                    {
                        max = ((INonEmptyCells)this.dataModel).NonEmptyColumnCount - 1;
                    }
                }

                if ((dataFlag & NonEmptyItemFlag.Style) != 0)
                {
                    if ((dataFlag & NonEmptyItemFlag.Data) != 0)
                    {
                        int lastColumnOfStyle = ((INonEmptyCells)this.styleModel).NonEmptyColumnCount - 1;
                        if (lastColumnOfStyle > max)
                        {
                            max = lastColumnOfStyle;
                        }
                    }
                    else
                    {
                        max = ((INonEmptyCells)this.styleModel).NonEmptyColumnCount - 1;
                    }
                }
            }
            else
            {
                int tmpCol;
                int indexOfData = -1;
                int indexOfStyle = -1;

                indexOfData = ((INonEmptyCells)this.dataModel).NonEmptyColumnCount - 1;
                indexOfStyle = ((INonEmptyCells)this.styleModel).NonEmptyColumnCount - 1;
                // Scans view columns from the right and stops at the first one whose model column
                // is inside a requested range, or ends at -1.
                for (max = ColumnCount - 1; max >= 0; max--)
                {
                    tmpCol = GetModelColumnFromViewColumn(max);
                    if (((dataFlag & NonEmptyItemFlag.Data) != 0 && tmpCol <= indexOfData) || ((dataFlag & NonEmptyItemFlag.Style) != 0 && tmpCol <= indexOfStyle))
                    {
                        break;
                    }
                }
            }

            return max;
        }

        /// <summary>
        /// <para>Gets or sets the number of columns in the sheet.</para>
        /// </summary>
        [
        Category("Layout"),
        DefaultValue(500),
        FpDescription("SheetView.ColumnCount"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public int ColumnCount
        {
            get { return this.dataModel.ColumnCount; }
            set
            {
                if (value >= 0 && value < int.MaxValue)
                {
                    if (DrawingContainer != null && ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.SplitColumn > 0)
                    {
                        DrawingContainer.Clear();
                    }
                    this.dataModel.ColumnCount = value;
                    // The auto-sort flags and the column index backup are resized along with the
                    // column count, so they keep one entry per column.
                    if (this.allowAutoSort != null)
                    {
                        this.allowAutoSort.Count = this.columnIndexBackup.Count = value;
                    }
                }

                UpdatePropArray("ColumnCount", ColumnCount);
            }
        }

        /// <summary>
        /// <para>Gets or sets the number of rows in the column header.</para>
        /// </summary>
        [
        Category("Layout"),
        DefaultValue(1),
        FpDescription("SheetView.ColumnHeaderRowCount"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public int ColumnHeaderRowCount
        {
            get
            {
                if (columnHeaderModel != null)
                {
                    return columnHeaderModel.RowCount;
                }
                return 0;
            }
            set
            {
                if (columnHeaderModel != null)
                {
                    // Accepted counts are 0 to 256 inclusive. Without a column header model the
                    // value is ignored and the getter reports 0.
                    if (0 <= value && value <= 256)
                    {
                        columnHeaderModel.RowCount = value;
                        return;
                    }
                    throw new ArgumentOutOfRangeException("value", SpreadResources.Strings.GetString("RalraNo.ValueOutOfRangeFrom0To256"));
                }
            }
        }
    }
}
