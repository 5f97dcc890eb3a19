/*
 * Manages a sheet's hierarchy of child sheets and a group of sheet-level properties. Each data row
 * can own one child sheet per relation, and RowState records per model row whether that row is
 * expanded, collapsed or not expandable. ExpandRow validates the row, stops pending edits,
 * suspends owner layout, creates missing children through GetOrCreateChildView, writes RowState,
 * resets view layout, shifts drawing shapes and raises ExpandState. FindChildView locates a child
 * by comparing the ParentRowIndex and ParentRelationName that the child's own data model reports.
 * The rest covers visibility, naming, row and column counts, and the last non-empty row or column,
 * through spreadViews, childViews and the data and style models.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Win.Spread.Model;
    using System;
    using System.Collections;
    using System.ComponentModel;

    public partial class SheetView
    {
        /// <summary>指定した行を展開または折りたたみます。</summary>
        /// <param name="row">アイテムの行インデックスです。-1 の場合はすべての行が対象になります。</param>
        /// <param name="expand"><see langword="true"/> の場合、展開状態になります。<see langword="false"/> の場合、折りたたみ状態になります。</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para><paramref name="row"/> 引数が -1 未満、または RowCount 以上の場合。</para>
        /// </exception>
        public void ExpandRow(int row, bool expand)
        {
            // The range check comes before every other guard, so an invalid index throws even on a
            // sheet that is not Expandable or has no child relations.
            if (row < -1 || row >= this.RowCount)
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex6"), (this.RowCount - 1).ToString()));
            }
            if (!this.Expandable)
            {
                return;
            }
            if (this.ChildRelationCount <= 0)
            {
                return;
            }
            // A sheet whose data model implements IGroupSupport returns here and changes nothing.
            IGroupSupport dataModel = this.DataModel as IGroupSupport;
            if (dataModel != null)
            {
                return;
            }
            if (this.spreadViews.Count > 0)
            {
                // If any view has a cell edit or filter bar edit that will not stop, the whole
                // call is dropped before layout is touched, so rows are never expanded underneath
                // a pending edit.
                foreach (SpreadView view in this.spreadViews)
                {
                    if (view.EditMode && !view.StopCellEditing())
                    {
                        return;
                    }
                    if (view.FilterBarEditMode && !view.StopFilterBarEditing())
                    {
                        return;
                    }
                }
            }
            if (this.DrawingContainer != null)
            {
                this.DrawingContainer.ClearControlID();
            }
            // flagArray marks, by view position, the owners that this call suspended. Owners that
            // were already suspended are skipped, so the finally block resumes only these and
            // leaves an outer caller's suspension in force. The array is created only at the first
            // suspension and stays null when none happened.
            bool[] flagArray = null;
            try
            {
                int num2;
                int num = 0;
                for (num2 = this.spreadViews.Count; num < num2; num++)
                {
                    RalraNo owner = ((SpreadView)this.spreadViews[num]).Owner;
                    if ((owner != null) && !owner.IsLayoutSuspended)
                    {
                        if (flagArray == null)
                        {
                            flagArray = new bool[num2];
                        }
                        owner.SuspendLayout();
                        flagArray[num] = true;
                    }
                }
                int num4;
                // RowState holds one entry per model row: null means never set and is read as
                // collapsed but expandable, 1 is expanded, 0 is collapsed, and -1 is not
                // expandable.
                if (row == -1)
                {
                    // flag2 turns true at the first row whose state changes. It limits the root
                    // layout reset to that first change and decides whether ExpandState is raised
                    // at the end.
                    bool flag2 = false;
                    num4 = this.RowCount;
                    // Frozen leading and trailing rows are skipped. For example, RowCount 10 with
                    // FrozenRowCount 2 and FrozenTrailingRowCount 1 visits view rows 2 through 8.
                    for (int j = this.FrozenRowCount; j < (num4 - this.FrozenTrailingRowCount); j++)
                    {
                        int index = this.GetModelRowFromViewRow(j);
                        if ((this.RowState[index] == null) || (((int)this.RowState[index]) != -1))
                        {
                            int num7 = expand ? 1 : 0;
                            // A null state counts as collapsed, so it changes only when expanding.
                            // For example, null with expand false is skipped, null or 0 with
                            // expand true becomes 1, and 1 with expand false becomes 0.
                            if (((this.RowState[index] == null) && expand) || ((this.RowState[index] != null) && (((int)this.RowState[index]) != num7)))
                            {
                                SheetView rootSheet = this.GetRootSheet();
                                foreach (SpreadView view2 in this.spreadViews)
                                {
                                    SpreadView view3 = view2.GetRootWorkbook();
                                    // Each view's root workbook view is reset only if it shows the
                                    // root sheet. The view itself is also reset when it differs
                                    // from that root view, and both resets happen once per call.
                                    if ((view3.GetSheetView() == rootSheet) && !flag2)
                                    {
                                        view3.ResetLayout();
                                        if (view2 != view3)
                                        {
                                            view2.ResetLayout();
                                        }
                                    }
                                    // For every relation, a missing child sheet is created through
                                    // GetChildView and then registered with this view under view
                                    // row j. RowState is written under the model row index
                                    // instead.
                                    for (int k = 0; k < this.ChildRelationCount; k++)
                                    {
                                        SheetView view4 = this.FindChildView(j, k);
                                        if (view4 == null)
                                        {
                                            view4 = this.GetChildView(j, k);
                                            if (view4 != null)
                                            {
                                                view2.CreateChildView(this, 0, 0, j, k, 0, 0, 0, 0);
                                            }
                                        }
                                    }
                                }
                                this.RowState[index] = num7;
                                flag2 = true;
                            }
                        }
                    }
                    if (flag2)
                    {
                        this.FirePropertyChanged("ExpandState");
                    }
                }
                else
                {
                    // Frozen rows are left unchanged. The finally block still resumes layout, but
                    // the shape refresh after it is not reached.
                    if ((row < this.FrozenRowCount) || ((this.RowCount - this.FrozenTrailingRowCount) <= row))
                    {
                        return;
                    }
                    int num8 = this.GetModelRowFromViewRow(row);
                    // A row that SetRowExpandable marked -1 is never expanded or collapsed here.
                    if ((this.RowState[num8] != null) && (((int)this.RowState[num8]) == -1))
                    {
                        return;
                    }
                    int num9 = expand ? 1 : 0;
                    if (((this.RowState[num8] == null) && expand) || ((this.RowState[num8] != null) && (((int)this.RowState[num8]) != num9)))
                    {
                        // Missing child sheets are created before the layout reset, so the reset
                        // already includes them.
                        SheetView rootSheet = this.GetRootSheet();
                        foreach (SpreadView view2 in this.spreadViews)
                        {
                            SpreadView view3;
                            num4 = this.ChildRelationCount;
                            for (int j = 0; j < num4; j++)
                            {
                                SheetView view4 = this.FindChildView(row, j);
                                if (view4 == null)
                                {
                                    view4 = this.GetChildView(row, j);
                                    if (view4 != null)
                                    {
                                        view2.CreateChildView(this, 0, 0, row, j, 0, 0, 0, 0);
                                    }
                                }
                            }
                            view3 = view2.GetRootWorkbook();
                            if (view3.GetSheetView() == rootSheet)
                            {
                                view2.ResetLayout();
                            }
                        }
                        // GetExpandedChildShapeCount returns 0 for a collapsed row, so the width
                        // is measured while the row is expanded in both cases. When collapsing it
                        // is read before the state write, and when expanding it is read after. The
                        // total child width is then passed to ShiftShapesForViewportChange.
                        int stateRow = 0;
                        if (!expand)
                        {
                            stateRow = this.GetExpandedChildShapeCount(row);
                        }
                        this.RowState[num8] = num9;
                        if (expand)
                        {
                            stateRow = this.GetExpandedChildShapeCount(row);
                        }
                        // Shapes are shifted only when FrozenTrailingRowCount2 is positive, the
                        // row lies above that trailing block, and a drawing container exists.
                        if ((this.FrozenTrailingRowCount2 > 0) && ((row < (this.RowCount - this.FrozenTrailingRowCount2)) && (this.DrawingContainer != null)))
                        {
                            this.DrawingContainer.ShiftShapesForViewportChange(row, stateRow, expand);
                        }
                        this.FirePropertyChanged("ExpandState");

                    }
                }
            }
            finally
            {
                // The finally block resumes only the owners that this call suspended, including on
                // the early returns and on exceptions inside the try block.
                if (flagArray != null)
                {
                    int num5 = 0;
                    for (int m = flagArray.Length; num5 < m; num5++)
                    {
                        if (flagArray[num5])
                        {
                            ((SpreadView)this.spreadViews[num5]).Owner.ResumeLayout();
                        }
                    }
                }
            }
            // Shapes are redrawn after layout has been resumed. The early returns inside the try
            // block skip this step.
            if (this.DrawingContainer != null)
            {
                this.DrawingContainer.RefreshAllShapes(false);
            }
        }

        /// <summary>
        /// Sums GetChildViewWidth from the active view for each visible child of the row, but only
        /// while it is expanded. It returns 0 when there is no drawing container, its parent is not
        /// an RalraNo, or the sheet has no relations.
        /// </summary>
        private int GetExpandedChildShapeCount(int row)
        {
            // Without a drawing container whose Parent is RalraNo, or without relations, there is
            // nothing to measure.
            if ((this.DrawingContainer == null) || !(this.DrawingContainer.Parent is RalraNo) || (this.ChildRelationCount == 0))
            {
                return 0;
            }
            int num = 0;
            // Widths are measured in the ActiveView of the container's parent, whichever view
            // started the call.
            SpreadView spread = ((RalraNo)this.DrawingContainer.Parent).ActiveView;
            for (int i = 0; i < this.ChildRelationCount; i++)
            {
                SheetView childView = this.FindChildView(row, i);
                // Hidden or missing children add nothing, and for a collapsed row every relation
                // adds 0.
                if (((childView != null) && this.GetChildVisible(childView)) && this.IsRowExpanded(row))
                {
                    num += spread.GetChildViewWidth(childView);
                }
            }
            return num;
        }

        /// <summary>
        /// 指定した行インデックスの行が展開されているかを返します。
        /// </summary>
        /// <param name="row">アイテムの行インデックスです</param>
        /// <returns>アイテムが展開されている場合は true を返します。</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para><paramref name="row"/> 引数が 0 未満、または RowCount 以上の場合。</para>
        /// </exception>
        public virtual bool IsRowExpanded(int row)
        {
            if (row < 0 || row >= RowCount)
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex6"), (RowCount - 1).ToString()));
            }
            if (!Expandable)
            {
                return false;
            }
            // Frozen leading and trailing rows always read as not expanded.
            if ((row < FrozenRowCount) || ((RowCount - FrozenTrailingRowCount) <= row))
            {
                return false;
            }
            int modelRowFromViewRow = GetModelRowFromViewRow(row);
            // The bounds check against RowState.Length means a model row beyond the stored states
            // reads as collapsed instead of throwing. Only the value 1 counts as expanded.
            return ((((modelRowFromViewRow >= 0) && (modelRowFromViewRow < this.RowState.Length)) && (this.RowState[modelRowFromViewRow] != null)) && (((int)this.RowState[modelRowFromViewRow]) == 1));
        }

        public void SetRowExpandable(int row, bool expandable)
        {
            if (row < 0 || row >= RowCount)
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex6"), (RowCount - 1).ToString()));
            }
            // Frozen rows are ignored without an exception, so their expandable state cannot be
            // changed.
            if ((row < FrozenRowCount) || ((RowCount - FrozenTrailingRowCount) <= row))
            {
                return;
            }
            int modelRowFromViewRow = GetModelRowFromViewRow(row);
            // Passing true only clears a -1 back to null, so an expanded or collapsed row keeps
            // its state. Passing false overwrites any state, including 1, so the row then reads as
            // not expanded.
            if (expandable)
            {
                if ((this.RowState[modelRowFromViewRow] != null) && (((int)this.RowState[modelRowFromViewRow]) == -1))
                {
                    this.RowState[modelRowFromViewRow] = null;
                }
            }
            else
            {
                this.RowState[modelRowFromViewRow] = -1;
            }
        }

        /// <summary>指定した行が展開可能であるかどうかを示す値を取得します。</summary>
        /// <param name="row">行の、0 から始まる位置。</param>
        /// <returns>展開可能な場合は、<see langword="true"/> です。それ以外の場合は、<see langword="false"/> です。</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para><paramref name="row"/> 引数が 0 未満、または RowCount 以上の場合。</para>
        /// </exception>
        /// <remarks>
        /// SetRowExpandableで設定した状態を返します。
        /// </remarks>
        public virtual bool GetRowExpandable(int row)
        {
            if (row < 0 || row >= RowCount)
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex6"), (RowCount - 1).ToString()));
            }
            if ((row < FrozenRowCount) || ((RowCount - FrozenTrailingRowCount) <= row))
            {
                return false;
            }
            int modelRowFromViewRow = GetModelRowFromViewRow(row);
            // Only -1 makes a row unexpandable. A null, 0 or 1 entry all return true.
            if ((this.RowState[modelRowFromViewRow] != null) && (((int)this.RowState[modelRowFromViewRow]) == -1))
            {
                return false;
            }
            return true;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), FpDescription("SheetView.ParentRowIndex")]
        public virtual int ParentRowIndex
        {
            get
            {
                // The index comes from the child-model interface, either directly or through a
                // grouping model's TargetModel. FindChildView compares it with a model row index,
                // and a top-level sheet gets -1.
                if (this.DataModel is IChildModelSupport)
                {
                    IChildModelSupport dataModel = (IChildModelSupport)this.DataModel;
                    return dataModel.ParentRowIndex;
                }
                if (this.dataModel is IGroupSupport)
                {
                    IGroupSupport support = this.dataModel as IGroupSupport;
                    IChildModelSupport targetModel = support.TargetModel as IChildModelSupport;
                    if (targetModel != null)
                    {
                        return targetModel.ParentRowIndex;
                    }
                }
                return -1;
            }
        }

        [FpDescription("SheetView.ParentRelationName"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public string ParentRelationName
        {
            get
            {
                // Resolved the same way as ParentRowIndex; null means the sheet is not a child
                // sheet.
                if (this.DataModel is IChildModelSupport)
                {
                    IChildModelSupport dataModel = (IChildModelSupport)this.DataModel;
                    return dataModel.ParentRelationName;
                }
                if (this.dataModel is IGroupSupport)
                {
                    IGroupSupport support = this.dataModel as IGroupSupport;
                    IChildModelSupport targetModel = support.TargetModel as IChildModelSupport;
                    if (targetModel != null)
                    {
                        return targetModel.ParentRelationName;
                    }
                }
                return null;
            }
        }

        public virtual SheetView GetChildView(int row, int relationIndex)
        {
            // A null parent view makes GetOrCreateChildView register the new child with every view
            // and raise ChildViewCreated for each owner.
            return this.GetOrCreateChildView(row, relationIndex, null);
        }

        internal SheetView GetOrCreateChildView(int row, int relationIndex, SpreadView parentSpreadView)
        {
            // Both indexes are validated before the model check, so a bad index throws
            // ArgumentOutOfRangeException even when the model cannot have children.
            if (row < 0 || row >= RowCount)
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex6"), (RowCount - 1).ToString()));
            }
            if (relationIndex < 0 || relationIndex >= ChildRelationCount)
            {
                throw new ArgumentOutOfRangeException("relationIndex", relationIndex, string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRelationIndex"), (ChildRelationCount - 1).ToString()));
            }
            // A data model without child support throws a plain Exception, not an argument
            // exception.
            if (!(this.DataModel is IChildModelSupport))
            {
                throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.ChildSheetNotSupported"));
            }
            // An existing child is returned unchanged. A new one is built only when none exists,
            // and the method returns null when the model gives no child data model for that row
            // and relation.
            SheetView childView = this.FindChildView(row, relationIndex);
            if (childView == null)
            {
                IChildModelSupport dataModel = (IChildModelSupport)this.DataModel;
                string childRelation = dataModel.GetChildRelation(relationIndex);
                FarPoint.Win.Spread.Model.ISheetDataModel childDataModel = dataModel.GetChildDataModel(this.GetModelRowFromViewRow(row), childRelation);
                if (childDataModel != null)
                {
                    // Each named style is copied through ICloneable.Clone into a new collection,
                    // so the child does not share the parent's collection. The child gets null
                    // when the parent has none.
                    NamedStyleCollection namedStyle = null;
                    if (this.namedStyles != null)
                    {
                        namedStyle = new NamedStyleCollection();
                        int num = 0;
                        int count = this.namedStyles.Count;
                        while (num < count)
                        {
                            NamedStyle style = this.namedStyles[num];
                            namedStyle.Add(((ICloneable)style).Clone() as NamedStyle);
                            num++;
                        }
                    }
                    childView = new SheetView(this, childDataModel, namedStyle);
                    // The Disposing handler removes the child from childViews once it is disposed,
                    // so FindChildView stops finding it.
                    childView.Disposing += new EventHandler(this.OnChildViewDisposing);
                    this.childViews.Add(childView);
                    // The owner comes from the root sheet's last view. Default styles are copied
                    // from the parent when there is no owner, or when the owner's LegacyBehaviors
                    // include Style.
                    RalraNo spread = this.GetRootSheet().RalraNo;
                    bool flag = (spread != null) && ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0);
                    if (!flag)
                    {
                        childView.DefaultStyle.CopyFrom(this.DefaultStyle);
                        childView.ColumnHeader.DefaultStyle.CopyFrom(this.ColumnHeader.DefaultStyle);
                        childView.RowHeader.DefaultStyle.CopyFrom(this.RowHeader.DefaultStyle);
                        childView.SheetCornerStyle.CopyFrom(this.SheetCornerStyle);
                        childView.ColumnFooter.DefaultStyle.CopyFrom(this.ColumnFooter.DefaultStyle);
                        childView.ColumnFooterSheetCornerStyle.CopyFrom(this.ColumnFooterSheetCornerStyle);
                    }
                    // Auto row height is applied only when an owner exists, its LegacyBehaviors
                    // exclude AutoRowHeight, and the child's row axis reports no custom size for
                    // -1.
                    if ((spread != null) && ((spread.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0) &&
                        !childView.worksheet.Layout.RowAxis.HasCustomSize(-1))
                    {
                        childView.UpdateAutoRowHeight();
                    }
                    // With a given parent view, only that view registers the child and no
                    // ChildViewCreated event is raised. Otherwise every view registers it and each
                    // owner that is set raises the event.
                    if (parentSpreadView != null)
                    {
                        parentSpreadView.CreateChildView(this, 0, 0, row, relationIndex, 0, 0, 0, 0);
                    }
                    else
                    {
                        foreach (SpreadView view2 in this.spreadViews)
                        {
                            view2.CreateChildView(this, 0, 0, row, relationIndex, 0, 0, 0, 0);
                            if (view2.Owner != null)
                            {
                                view2.Owner.RaiseChildViewCreated(childView);
                            }
                        }
                    }
                    // The name uses the child count after the add. For example, the third child
                    // created is named DefaultSheetName followed by "3", and setting SheetName
                    // also renames the worksheet.
                    childView.SheetName = DefaultSheetName + this.childViews.Count.ToString();
                }
            }
            return childView;
        }

        /// <summary>
        /// Returns the owner of the first view that has one. The RalraNo property instead returns
        /// the owner of the last view, even when that owner is null.
        /// </summary>
        internal RalraNo GetFirstOwnerSpread()
        {
            // Returns null when spreadViews is null or when no view has an owner.
            if (this.spreadViews != null)
            {
                int num = 0;
                int count = this.spreadViews.Count;
                while (num < count)
                {
                    SpreadView view = (SpreadView)this.spreadViews[num];
                    if (view.Owner != null)
                    {
                        return view.Owner;
                    }
                    num++;
                }
            }
            return null;
        }

        private void OnChildViewDisposing(object sender, EventArgs e)
        {
            // Unhooks the handler after removing the child, so the same sheet can be added and
            // hooked again later without a second subscription.
            SheetView item = sender as SheetView;
            if (this.childViews.Contains(item))
            {
                this.childViews.Remove(item);
            }
            item.Disposing -= new EventHandler(this.OnChildViewDisposing);
        }

        [FpDescription("SheetView.Parent"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public SheetView Parent
        {
            get
            {
                return this.parentSheet;
            }
            // The setter only stores the reference. It does not add this sheet to the new parent's
            // childViews or remove it from the old one.
            set
            {
                this.parentSheet = value;
            }
        }

        /// <summary>
        /// Returns the live list, so changes made through it affect FindChildView. GetChildSheets
        /// returns a copy instead.
        /// </summary>
        protected internal ArrayList ChildViews
        {
            get
            {
                return this.childViews;
            }
        }

        /// <summary>ルートになる親の <see cref="SheetView"/> オブジェクトを返します。 </summary>
        /// <returns>ルートになる親の <see cref="SheetView"/> オブジェクトを返します。</returns>
        public SheetView GetRootSheet()
        {
            // Follows Parent links upward and returns this sheet itself when it has no parent.
            SheetView parent = this;
            while (parent.Parent != null)
            {
                parent = parent.Parent;
            }
            return parent;
        }

        public ArrayList GetChildSheets()
        {
            // A new list is filled element by element, so callers can change it without touching
            // childViews.
            ArrayList list = new ArrayList();
            foreach (SheetView view in this.childViews)
            {
                list.Add(view);
            }
            return list;
        }

        internal void ResetChildViews()
        {
            // Both the child list and the expand states are cleared. Each is guarded for null
            // separately, so either may be missing.
            if (this.childViews != null)
                this.childViews.Clear();

            if (this.RowState != null)
                this.RowState.Clear();
        }

        /// <summary>指定した行と関係のスプレッドビューの <see cref="SheetView"/> オブジェクトを取得します。</summary>
        /// <param name="row">行の、0 から始まる位置</param>
        /// <param name="relationIndex">関係の、0 から始まる位置</param>
        /// <returns>指定した行と関係のビューの <see cref="SheetView"/> オブジェクトを返します。</returns>
        public virtual SheetView FindChildView(int row, int relationIndex)
        {
            // The row is converted to a model row before comparing, because children record the
            // model row. The search is linear, returns the first match, and returns null when none
            // is found.
            int modelRow = this.GetModelRowFromViewRow(row);
            string relation = this.GetChildRelation(relationIndex);
            foreach (SheetView view in this.childViews)
            {
                if ((view.ParentRowIndex == modelRow) && (view.ParentRelationName == relation))
                {
                    return view;
                }
            }
            return null;
        }

        [FpDescription("SheetView.ChildRelationCount"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public virtual int ChildRelationCount
        {
            get
            {
                // 0 for models without child support. With 0, ExpandRow returns early and
                // GetOrCreateChildView rejects every relation index.
                if (this.DataModel is IChildModelSupport)
                {
                    IChildModelSupport dataModel = (IChildModelSupport)this.DataModel;
                    return dataModel.ChildRelationCount;
                }
                return 0;
            }
        }

        [FpDescription("SheetView.Visible"), DefaultValue(true), System.ComponentModel.ReadOnly(false)]
        public virtual bool Visible
        {
            get
            {
                // Only the Visible state of the worksheet counts; any other visibility value reads
                // as false.
                return ((GrapeCity.Spreadsheet.Worksheet)this.worksheet).Visible == GrapeCity.Spreadsheet.SheetVisibility.Visible;
            }
            set
            {
                // Setting the current value does nothing, so no exception, edit stop or visibility
                // call happens.
                if (value != (((GrapeCity.Spreadsheet.Worksheet)this.worksheet).Visible == GrapeCity.Spreadsheet.SheetVisibility.Visible))
                {
                    foreach (SpreadView view in SpreadViews)
                    {
                        // Changing visibility throws while any owner is printing this sheet,
                        // identified by its index in that view's Sheets.
                        if ((view.Owner != null) && view.Owner.IsPrinting && (view.Owner.printSheetIndex == view.Sheets.IndexOf(this)))
                        {
                            throw new NotSupportedException(SpreadResources.ResourceStrings2.GetString("SheetView.ChangeVisibilityWhileBeingPrinted"));
                        }
                    }
                    // Before hiding, each view currently showing this sheet stops its cell and
                    // filter bar editing and resets comment state. The results of those stop calls
                    // are not checked here.
                    if (!value)
                    {
                        foreach (SpreadView view in this.spreadViews)
                        {
                            if (view.GetSheetView() == this)
                            {
                                view.StopCellEditing();
                                view.StopFilterBarEditing();
                                view.ResetCommentState(false, false, true);
                            }
                        }
                    }
                    if (value)
                    {
                        this.worksheet.SetVisibility(GrapeCity.Spreadsheet.SheetVisibility.Visible, true);
                    }
                    else
                    {
                        this.worksheet.SetVisibility(GrapeCity.Spreadsheet.SheetVisibility.Hidden, true);
                    }
                }
            }
        }

        internal void NotifyVisibilityChanged(bool visible)
        {
            // When a child sheet becomes visible, every view of the parent gets
            // GetOrCreateSpreadView for each relation index, using that view's active row and
            // column viewport indexes.
            if (visible && (this.parentSheet != null) && (this.dataModel is IChildModelSupport))
            {
                int childRelationCount = this.parentSheet.ChildRelationCount;
                foreach (SpreadView view in this.parentSheet.spreadViews)
                {
                    for (int i = 0; i < childRelationCount; i++)
                    {
                        view.GetOrCreateSpreadView(this.parentSheet, this, view.GetActiveRowViewportIndex(), view.GetActiveColumnViewportIndex(), childRelationCount, i, 0, 0, 0, 0);
                    }
                }
            }
            // Visible is raised in every case, including when the sheet is hidden and for
            // top-level sheets.
            FirePropertyChanged("Visible");
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), RefreshProperties(RefreshProperties.Repaint), FpDescription("SheetView.TitleInfo"), Category("Appearance"), NotifyParentProperty(true)]
        public TitleInfo TitleInfo
        {
            get
            {
                // A TitleInfo is created on first read, so the getter never returns null.
                if (this.TitleData == null)
                {
                    this.TitleData = new TitleInfo();
                }
                return this.TitleData;
            }
            set
            {
                // The Changed handler moves from the old TitleInfo to the new one, so only the
                // current object reports changes. Assigning null raises no change notification.
                if (value != this.TitleData)
                {
                    if (this.TitleData != null)
                    {
                        this.TitleData.Changed -= new PropertyChangedHandler(this.HandleChildPropertyChanged);
                    }
                    this.TitleData = value;
                    if (value != null)
                    {
                        this.TitleData.Changed += new PropertyChangedHandler(this.HandleChildPropertyChanged);
                        this.HandleChildPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("TitleInfo"));
                    }
                }
            }
        }

        #region IRangeGroupSupport

        internal IRangeGroupModel RangeGroupModel
        {
            get
            {
                return this.rangeGroupModel;
            }
            set
            {
                // The current model is dereferenced, so rangeGroupModel must not be null before
                // this setter runs.
                this.rangeGroupModel.Changed -= new RangeGroupModelEventHandler(OnSheetRangeGroupModelChanged);
                if (this.rangeGroupModel is IRangeGroupModel2)
                {
                    ((IRangeGroupModel2)this.rangeGroupModel).Changing -= new RangeGroupModelEventHandler(HandleRangeGroupModelEvent);
                }
                // A WorkSheetRangeGroupModel field keeps its instance and attaches the new value
                // into it. Any other model is replaced outright, and value must then not be null
                // because it is subscribed below.
                if (this.rangeGroupModel is WorkSheetRangeGroupModel)
                {
                    ((WorkSheetRangeGroupModel)this.rangeGroupModel).AttachModel(value);
                    this.documentModels.RangeGroupModelPart = this.rangeGroupModel;
                }
                else
                    this.rangeGroupModel = this.documentModels.RangeGroupModelPart = value;
                // Handlers are attached to whatever the field holds after the branch above.
                this.rangeGroupModel.Changed += new RangeGroupModelEventHandler(OnSheetRangeGroupModelChanged);
                if (this.rangeGroupModel is IRangeGroupModel2)
                {
                    ((IRangeGroupModel2)this.rangeGroupModel).Changing += new RangeGroupModelEventHandler(HandleRangeGroupModelEvent);
                }

                RaiseChanged();
                FirePropertyChanged("RangeGroupModel");
            }
        }
        #endregion

        public void SetChildVisible(SheetView child, bool visible)
        {
            // As in ExpandRow, an edit that will not stop cancels the call before visibility
            // changes.
            if (this.spreadViews.Count > 0)
            {
                foreach (SpreadView view in this.spreadViews)
                {
                    if (view.EditMode && !view.StopCellEditing())
                    {
                        return;
                    }
                    if (view.FilterBarEditMode && !view.StopFilterBarEditing())
                    {
                        return;
                    }
                }
            }
            if (child != null)
            {
                // A null child is skipped, but ChildVisible is still raised.
                child.Visible = visible;
            }
            FirePropertyChanged("ChildVisible");
        }

        public bool GetChildVisible(SheetView child)
        {
            // A null child reads as not visible, so GetExpandedChildShapeCount leaves it out.
            return ((child != null) && child.Visible);
        }

        public virtual string GetChildRelation(int index)
        {
            // Returns null when the model has no child support, and FindChildView then compares
            // relation names with null.
            if (this.DataModel is IChildModelSupport)
            {
                IChildModelSupport dataModel = (IChildModelSupport)this.DataModel;
                return dataModel.GetChildRelation(index);
            }
            return null;
        }

        public RalraNo RalraNo
        {
            get
            {
                // Returns the last view's owner, which can be null even when an earlier view has
                // one.
                if ((this.spreadViews != null) && (this.spreadViews.Count > 0))
                {
                    return ((SpreadView)this.spreadViews[this.spreadViews.Count - 1]).Owner;
                }
                return null;
            }
        }

        [Category("Appearance"), FpDescription("SheetView.SheetName"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SheetName
        {
            get
            {
                // Falls back to the grouping model's TargetModel and returns an empty string when
                // neither has a name.
                if (this.dataModel is INameSupport)
                {
                    return ((INameSupport)this.dataModel).Name;
                }
                if ((this.dataModel is IGroupSupport) && (((IGroupSupport)this.dataModel).TargetModel is INameSupport))
                {
                    return ((INameSupport)((IGroupSupport)this.dataModel).TargetModel).Name;
                }
                return "";
            }
            set
            {
                // The worksheet is renamed only when the name differs, and that also sets
                // renameEnabled to false.
                if (((GrapeCity.Spreadsheet.WorksheetBase)this.worksheet).Name != value)
                {
                    this.RenameWorksheetByName(value);
                    this.renameEnabled = false;
                }
                if (this.dataModel is INameSupport)
                {
                    ((INameSupport)this.dataModel).Name = value;
                }
                else if ((this.dataModel is IGroupSupport) && (((IGroupSupport)this.dataModel).TargetModel is INameSupport))
                {
                    ((INameSupport)((IGroupSupport)this.dataModel).TargetModel).Name = value;
                }
                // The default group footer model receives the same name, directly or through its
                // TargetModel.
                object model = this.DefaultGroupFooter.Model;
                if (model is INameSupport)
                {
                    ((INameSupport)model).Name = value;
                }
                else if (model is IGroupSupport)
                {
                    IGroupSupport support = (IGroupSupport)model;
                    if (support.TargetModel is INameSupport)
                    {
                        ((INameSupport)support.TargetModel).Name = value;
                    }
                }
                // The accessible description is not updated while the sheet is loading.
                if (!this.isLoading)
                {
                    this.UpdateAccessibleDescription();
                }
            }
        }

        [Category("Behavior"), DefaultValue(false), FpDescription("SheetView.RestrictColumns")]
        public bool RestrictColumns
        {
            get
            {
                return this.RestrictCols;
            }
            set
            {
                // Assigning the current value does nothing. A change raises RestrictColumns first
                // and then records the value through UpdatePropArray.
                if (this.RestrictCols != value)
                {
                    this.RestrictCols = value;
                    this.FirePropertyChanged("RestrictColumns");
                    this.UpdatePropArray("RestrictColumns", RestrictColumns);
                }
            }
        }

        [DefaultValue(false), FpDescription("SheetView.RestrictRows"), Category("Behavior")]
        public bool RestrictRows
        {
            get
            {
                return this.RestrictRows2;
            }
            set
            {
                // Same pattern as RestrictColumns: a change is raised first and then recorded.
                if (this.RestrictRows2 != value)
                {
                    this.RestrictRows2 = value;
                    this.FirePropertyChanged("RestrictRows");
                    this.UpdatePropArray("RestrictRows", RestrictRows);
                }
            }
        }

        [FpDescription("SheetView.RowCount"), DefaultValue(500), Category("Layout")]
        public int RowCount
        {
            get
            {
                return this.dataModel.RowCount;
            }
            set
            {
                // Out-of-range values are ignored without an exception. For example, setting -5
                // keeps the old count, but UpdatePropArray still runs with that old count.
                if ((value >= 0) && (value < 0x7fffffff))
                {
                    // Pane states are cleared before resizing only when the view has a row split.
                    if (this.DrawingContainer != null && 0 < ((GrapeCity.Spreadsheet.Worksheet)this.worksheet).View.SplitRow)
                    {
                        this.DrawingContainer.ClearPaneStates();
                    }
                    this.dataModel.RowCount = value;
                }
                this.UpdatePropArray("RowCount", this.RowCount);
            }
        }

        public int GetLastNonEmptyRow(NonEmptyItemFlag dataFlag)
        {
            int num = -1;
            // Data and Style are independent flags. With neither flag set, the result is -1.
            bool flag = (dataFlag & NonEmptyItemFlag.Data) != 0;
            bool flag2 = (dataFlag & NonEmptyItemFlag.Style) != 0;
            // If a requested model cannot report non-empty cells, the last row index is returned,
            // so every row counts as possibly used.
            if (flag && !(this.dataModel is INonEmptyCells))
            {
                return (this.RowCount - 1);
            }
            if (flag2 && !(this.styleModel is INonEmptyCells))
            {
                return (this.RowCount - 1);
            }
            // When no view order is set, view rows equal model rows. The result is the larger of
            // the requested counts minus one; for example, data count 5 and style count 8 give 7.
            if (!this.Models.IsAnyRowViewIndexSet())
            {
                if (flag)
                {
                    if (flag2)
                    {
                        int dataRow = ((INonEmptyCells)this.dataModel).NonEmptyRowCount - 1;
                        if (dataRow > num)
                        {
                            num = dataRow;
                        }
                    }
                    else
                    {
                        num = ((INonEmptyCells)this.dataModel).NonEmptyRowCount - 1;
                    }
                }
                if (flag2)
                {
                    if (flag)
                    {
                        int styleRow = ((INonEmptyCells)this.styleModel).NonEmptyRowCount - 1;
                        if (styleRow > num)
                        {
                            num = styleRow;
                        }
                    }
                    else
                    {
                        num = ((INonEmptyCells)this.styleModel).NonEmptyRowCount - 1;
                    }
                }
                return num;
            }
            // With a view order set, num2 and num3 are the last non-empty model rows, or -1 when
            // that flag is off.
            int num2 = -1;
            int num3 = -1;
            num2 = flag ? ((INonEmptyCells)this.dataModel).NonEmptyRowCount - 1 : -1;
            num3 = flag2 ? ((INonEmptyCells)this.styleModel).NonEmptyRowCount - 1 : -1;
            num = this.RowCount - 1;
            // Scans upward from the last view row to the first row whose model row is at or below
            // a non-empty bound. For example, with RowCount 4, data bound 1 and view-to-model
            // order 3, 0, 2, 1, view row 3 maps to model 1 and is returned. Without a match the
            // result is -1.
            while (num >= 0)
            {
                int modelRowFromViewRow = this.GetModelRowFromViewRow(num);
                if ((flag && (modelRowFromViewRow <= num2)) || (flag2 && (modelRowFromViewRow <= num3)))
                {
                    break;
                }
                num--;
            }
            return num;
        }

        internal int GetNonEmptyNotesColumnCount()
        {
            // -1 signals a model that is not DefaultSheetDataModel and so cannot report a notes
            // extent.
            if (this.dataModel is DefaultSheetDataModel)
            {
                return ((DefaultSheetDataModel)this.dataModel).GetNonEmptyNotesColumnCount();
            }
            return -1;
        }

        internal int GetNonEmptyNotesRowCount()
        {
            if (this.dataModel is DefaultSheetDataModel)
            {
                return ((DefaultSheetDataModel)this.dataModel).GetNonEmptyNotesRowCount();
            }
            return -1;
        }

        public int GetLastNonEmptyColumn(NonEmptyItemFlag dataFlag)
        {
            int num = -1;
            // Mirrors GetLastNonEmptyRow on columns, using ColumnCount, NonEmptyColumnCount and
            // the view-to-model column order.
            bool flag = (dataFlag & NonEmptyItemFlag.Data) != 0;
            bool flag2 = (dataFlag & NonEmptyItemFlag.Style) != 0;
            if (flag && !(this.dataModel is INonEmptyCells))
            {
                return (this.ColumnCount - 1);
            }
            if (flag2 && !(this.styleModel is INonEmptyCells))
            {
                return (this.ColumnCount - 1);
            }
            if (!this.Models.IsAnyColumnViewIndexSet())
            {
                if (flag)
                {
                    if (flag2)
                    {
                        int dataColumn = ((INonEmptyCells)this.dataModel).NonEmptyColumnCount - 1;
                        if (dataColumn > num)
                        {
                            num = dataColumn;
                        }
                    }
                    else
                    {
                        num = ((INonEmptyCells)this.dataModel).NonEmptyColumnCount - 1;
                    }
                }
                if (flag2)
                {
                    if (flag)
                    {
                        int styleColumn = ((INonEmptyCells)this.styleModel).NonEmptyColumnCount - 1;
                        if (styleColumn > num)
                        {
                            num = styleColumn;
                        }
                    }
                    else
                    {
                        num = ((INonEmptyCells)this.styleModel).NonEmptyColumnCount - 1;
                    }
                }

                return num;
            }
            // Any model column at or below num2 or num3 counts as possibly non-empty, so the scan
            // returns the last view column that maps into that range.
            int num2 = -1;
            int num3 = -1;
            num2 = flag ? ((INonEmptyCells)this.dataModel).NonEmptyColumnCount - 1 : -1;
            num3 = flag2 ? ((INonEmptyCells)this.styleModel).NonEmptyColumnCount - 1 : -1;
            num = this.ColumnCount - 1;
            while (num >= 0)
            {
                int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(num);
                if ((flag && (modelColumnFromViewColumn <= num2)) || (flag2 && (modelColumnFromViewColumn <= num3)))
                {
                    break;
                }
                num--;
            }
            return num;
        }
        [DefaultValue(500), FpDescription("SheetView.ColumnCount"), Category("Layout")]
        public int ColumnCount
        {
            get
            {
                return this.dataModel.ColumnCount;
            }
            set
            {
                // As with RowCount, out-of-range values are ignored but still reported through
                // UpdatePropArray, and pane states are cleared only when there is a column split.
                if ((value >= 0) && (value < 0x7fffffff))
                {
                    if (this.DrawingContainer != null && 0 < ((GrapeCity.Spreadsheet.Worksheet)this.worksheet).View.SplitColumn)
                    {
                        this.DrawingContainer.ClearPaneStates();
                    }
                    this.dataModel.ColumnCount = value;
                    // The chained assignment sets ShowIndicator2.Length and then
                    // AllowAutoSort2.Length to the new count, keeping both per-column arrays in
                    // step with ColumnCount.
                    if (AllowAutoSort2 != null)
                    {
                        AllowAutoSort2.Length = ShowIndicator2.Length = value;
                    }
                }
                this.UpdatePropArray("ColumnCount", this.ColumnCount);
            }
        }
    }
}
