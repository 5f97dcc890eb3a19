/*
 * Records a change of row height over one or more row ranges, in the data area, the column header
 * or the column footer. It holds either a single size shared by every row or one size per row.
 * PerformUndoAction first calls SaveUndoState to snapshot each affected row's height, visibility,
 * and whether its Size property was set. The snapshot also records whether the worksheet row is
 * hidden and, when enabled, whether the row is auto-sized. The owner's m_hq call can then veto the
 * change; otherwise the new sizes are applied. Undo walks the same ranges and writes the snapshot
 * back, and it also puts back the viewport top row when one was recorded. Every snapshot array is
 * indexed first by extent and then by row offset from FirstRow, so rows must not change between
 * the two calls.
 */
using System;
using System.Collections;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.UndoRedo
{
	/// <summary>
	/// Defines an undo action that records row resize.
	/// </summary>
	public class RowResizeUndoAction : UndoAction
	{
		#region Field
		#region protected
		/// <summary>
		/// Gets or sets the size.
		/// </summary>
		/// <value>The size.</value>
		protected int size
		{
			// Reading size returns only the first entry; setting it replaces m_Size with a
			// one-element array, which PerformUndoAction treats as one size for every row.
			get { return m_Size[0]; }
			set { m_Size = new int[] { value }; }
		}

		/// <summary>
		/// The sheet view
		/// </summary>
		protected SheetView sheetView;
		/// <summary>
		/// The rows
		/// </summary>
		protected RowHeightChangeExtents[] rows;
		/// <summary>
		/// The sizes
		/// </summary>
		private int[] m_Size;

		/// <summary>
		/// The column header
		/// </summary>
		protected bool columnHeader;
		/// <summary>
		/// The column footer
		/// </summary>
		protected bool columnFooter;
        /// <summary>
        /// The oldsizes
        /// </summary>
        protected object[] oldsizes;
        /// <summary>
        /// The old row visibilities
        /// </summary>
        protected object[] _visbles;
        #endregion

        #region internal
        /// <summary>
        /// Both arrays are rebuilt by each SaveUndoState. AutoSizeFlags stays null unless
        /// m_lastBackup_excludeHiddenSize is true.
        /// </summary>
        internal object[] AutoSizeFlags;
        internal object[] HiddenRowFlags;
        #endregion

        #region private
        /// <summary>
        /// This is true only when an owner exists, its AutoRowHeight legacy bit is clear, and the
        /// action targets data rows rather than header or footer rows; it decides whether auto-size
        /// flags are captured and used.
        /// </summary>
        private bool m_lastBackup_excludeHiddenSize;
        /// <summary>
        /// Per extent and row, this holds whether the Size property was set before the change, so
        /// that Undo can reset sizes that were never explicit.
        /// </summary>
        private object[] oldzeroSwitches;
        private int oldActiveRowPane;
        /// <summary>
        /// A value of -1 means no top row was recorded, and Undo then leaves the viewport alone.
        /// </summary>
        private int oldTopRow = -1;
        private SpreadView owner;
        #endregion
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RowResizeUndoAction"/> class.
        /// </summary>
        /// <param name="sheetView">The sheet view.</param>
        /// <param name="rows">The rows.</param>
        /// <param name="size">The size.</param>
        /// <param name="columnHeader">if set to <c>true</c> [column header].</param>
        public RowResizeUndoAction(SheetView sheetView, RowHeightChangeExtents[] rows, int size, bool columnHeader)
            : this(sheetView, rows, size, columnHeader, false)
        {
		}
		   
		/// <summary>
		/// Takes one size per row across all extents in order. For extents covering rows 2–4 and
		/// 8–9, m_Size needs 5 entries: indexes 0–2 for rows 2–4 and 3–4 for rows 8–9.
		/// </summary>
		internal RowResizeUndoAction( SheetView sheetView, RowHeightChangeExtents[] rows, int[] size, bool columnHeader, bool columnFooter) : base(true)
		{
			this.sheetView = sheetView;
			this.rows = rows;
			this.m_Size = size;
			this.columnHeader = columnHeader;
			this.columnFooter = columnFooter;
			RalraNo fp = sheetView.GetFirstOwner();
			// The flag is computed once here, so a later change to the owner's LegacyBehaviors
			// does not affect this action.
			this.m_lastBackup_excludeHiddenSize = fp != null && (fp.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0 && !(columnFooter) && !(columnHeader);
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="RowResizeUndoAction"/> class.
        /// </summary>
        /// <param name="sheetView">The sheet view.</param>
        /// <param name="rows">The rows.</param>
        /// <param name="size">The size.</param>
        /// <param name="columnHeader">if set to <c>true</c> [column header].</param>
        /// <param name="columnFooter">if set to <c>true</c> [column footer].</param>
        public RowResizeUndoAction(SheetView sheetView, RowHeightChangeExtents[] rows, int size, bool columnHeader, bool columnFooter) : base(true)
        {
            this.sheetView = sheetView;
            this.rows = rows;
            // Setting size through the property stores it as a one-element m_Size array.
            this.size = size;
            this.columnHeader = columnHeader;
            this.columnFooter = columnFooter;
			RalraNo fp = sheetView.GetFirstOwner();
			this.m_lastBackup_excludeHiddenSize = fp != null && (fp.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0 && !(columnFooter) && !(columnHeader);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Saves the state of the undo.
        /// </summary>
        /// <returns></returns>
        protected override bool SaveUndoState()
        {
			// The viewport is recorded only when owner and ViewportInfo are both non-null.
			SpreadView view = this.owner;
			bool flag = false;
			object[] oldsizes = null;
			object[] autoResizeSwitches = null;
			object[] oldHiddenSwitches = null;
			object[] oldzeroSwitches = null;
			object[] oldrowvisibles = null;
            if ((this.sheetView != null) && (this.rows != null))
            {
                // The valid row range depends on the target: header row count, footer row count,
                // or sheet row count.
                int count = this.columnHeader ? this.sheetView.ColumnHeaderRowCount : (this.columnFooter ? this.sheetView.ColumnFooterRowCount : this.sheetView.RowCount);
                int extentCount = this.rows.Length;
                oldsizes = new object[extentCount];
                oldHiddenSwitches = new object[extentCount];
                oldzeroSwitches = new object[extentCount];
                oldrowvisibles = new object[extentCount];
				if (this.m_lastBackup_excludeHiddenSize)
				{
					autoResizeSwitches = new object[extentCount];
				}
				RalraNo ralraNo = this.sheetView.GetFirstOwner();
				int columnHeaderDefaultHeight = (ralraNo == null) ? -1 : ralraNo.ActiveSkin.DefaultColumnHeaderRowHeight;
				int columnFooterDefaultHeight = (ralraNo == null) ? -1 : ralraNo.ActiveSkin.DefaultColumnFooterRowHeight;
                GrapeCity.Spreadsheet.Worksheet worksheet = this.sheetView.Worksheet;
                int worksheetRowCount = ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).RowCount;
				GroupDataModel groupModel = this.sheetView.DataModel as GroupDataModel;
                for (int extentIndex = 0; extentIndex < extentCount; extentIndex++)
                {
                    RowHeightChangeExtents re = this.rows[extentIndex];
                    // Each array holds one slot per row in the extent; FirstRow 3 and LastRow 6
                    // give 4 slots, and the slot index is r - FirstRow.
                    oldsizes[extentIndex] = new int[re.LastRow - re.FirstRow + 1];
                    oldHiddenSwitches[extentIndex] = new bool[re.LastRow - re.FirstRow + 1];
					oldrowvisibles[extentIndex] = new bool[re.LastRow - re.FirstRow + 1];
					oldzeroSwitches[extentIndex] = new bool[re.LastRow - re.FirstRow + 1];
					if (this.m_lastBackup_excludeHiddenSize)
                    {
						autoResizeSwitches[extentIndex] = new bool[re.LastRow - re.FirstRow + 1];
					}
                    //Backup old row size
                    for (int r = re.FirstRow; r <= re.LastRow; r++)
                    {
                        // Rows outside 0 to count - 1 get -2 in oldsizes, which Undo reads as
                        // "skip this row".
                        if (0 <= r && r < count)
                        {
                            bool referenceSizeFlag = this.columnHeader ?
                                this.sheetView.ColumnHeaderRowAxisModel.IsPropertySet(r, SheetAxisProperty.Size) :
                                (this.columnFooter ? this.sheetView.ColumnFooterRowAxisModel.IsPropertySet(r, SheetAxisProperty.Size) : this.sheetView.RowAxisModel.IsPropertySet(r, SheetAxisProperty.Size));
                            ((bool[])oldzeroSwitches[extentIndex])[r - re.FirstRow] = referenceSizeFlag;
                            bool visibleFlag = this.columnHeader ?
                                this.sheetView.ColumnHeaderRowAxisModel.GetVisible(r) :
                                (this.columnFooter ? this.sheetView.ColumnFooterRowAxisModel.GetVisible(r) : this.sheetView.GetRowVisible(r));
                            ((bool[])oldrowvisibles[extentIndex])[r - re.FirstRow] = visibleFlag;
                            ((int[])oldsizes[extentIndex])[r - re.FirstRow] = columnHeader ? this.sheetView.GetRowSizeOrDefault(r, columnHeaderDefaultHeight) : columnFooter ? this.sheetView.GetColumnSizeOrDefault(r, columnFooterDefaultHeight) : this.sheetView.GetRowHeight(r);

                            // With a group data model, the view row is mapped to a model row
                            // before the worksheet's Hidden value is checked. A mapped index
                            // outside the worksheet is treated as not hidden.
                            int modelIndex = groupModel == null ? r : groupModel.GetIndex(r);
                            if (modelIndex >= 0 && modelIndex < worksheetRowCount && worksheet.Rows[modelIndex].Hidden)
                            {
                                ((bool[])oldHiddenSwitches[extentIndex])[r - re.FirstRow] = true;
                            }
							else if (this.m_lastBackup_excludeHiddenSize)
							{
								// Auto-height is recorded only for rows that are not hidden, as
								// the opposite of IsRowCustomSized.
								bool autoHeight = !sheetView.IsRowCustomSized(r);
								((bool[])autoResizeSwitches[extentIndex])[r - re.FirstRow] = autoHeight;
							}
						}
                        else
                        {
                            ((int[])oldsizes[extentIndex])[r - re.FirstRow] = -2;
                        }                        
                    }
                }
                // The snapshot counts as taken whenever there is at least one extent, even if
                // every row was out of range.
                flag = extentCount > 0;
			}
			if (this.sheetView.ViewportInfo != null && view != null)
			{
				// The top row of the active row pane is saved so that Undo can scroll back to it.
				this.oldActiveRowPane = this.sheetView.ViewportInfo.ActiveRowPane;
				this.oldTopRow = view.GetViewportTopRow(this.oldActiveRowPane);
			}
			// The fields are replaced only at the end, so each call overwrites the whole previous
			// snapshot; because PerformUndoAction calls this on every redo, each redo takes a
			// fresh snapshot.
			this.oldsizes = oldsizes;
			this.AutoSizeFlags = autoResizeSwitches;
			this.HiddenRowFlags = oldHiddenSwitches;
			this.oldzeroSwitches = oldzeroSwitches;
			this._visbles = oldrowvisibles;
			return flag;
		}

        /// <summary>
        /// Performs the undo redo action.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns></returns>
        public override bool PerformUndoAction(object sender)
        {
            SpreadView view = sender as SpreadView;
			bool flag = false;
			// The snapshot is always taken before any size is applied; with no extents, nothing
			// changes and false is returned.
			if (this.SaveUndoState())
			{
				if (this.sheetView != null && this.rows != null)
				{
					int count = this.columnHeader ? this.sheetView.ColumnHeaderRowCount : (this.columnFooter ? this.sheetView.ColumnFooterRowCount : this.sheetView.RowCount);
					System.Collections.ArrayList ra = new System.Collections.ArrayList();
					if (view != null)
					{
						// Layout stays suspended until one of the ResumeLayout calls below. A true
						// result from m_hq cancels the whole action, resumes layout and returns
						// false, and the snapshot just taken remains in place.
						view.Owner.SuspendLayout();
						if (this.m_Size.Length == 1)
						{
							if(view.Owner.m_hq(view, new ArrayList(rows), this.size, this.columnHeader, this.columnFooter))
							{
								view.Owner.ResumeLayout();
								return false;
							}
						}
						else
						{
							// Per-row sizes are checked one row at a time, with c advancing across
							// all extents in the same order as the apply loop below.
							int c = 0;
							for (int extentIndex = 0; extentIndex < this.rows.Length; extentIndex++)
							{
								RowHeightChangeExtents re = this.rows[extentIndex];
								for (int rowIndex = re.FirstRow; rowIndex <= re.LastRow; rowIndex++)
								{
									ArrayList list = new ArrayList();
									list.Add(rowIndex);
									if(view.Owner.m_hq(view, list, m_Size[c++], this.columnHeader, this.columnFooter))
									{
										view.Owner.ResumeLayout();
										return false;
									}
								}
							}
						}
					}
					// The flattened-styles setting and the enhanced zero indicator together decide
					// whether a size of 0 hides a row instead of setting its height.
					bool flattenStyles = (view != null) && ((GrapeCity.Spreadsheet.Styles)view.Owner.AsWorkbook().Styles).IsFlattenStyles;
					bool isEnhancedResizeZeroIndicator = (view != null) && view.Owner.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced;
					int counter = 0;
					int columnHeaderDefaultHeight = (view == null) ? -1 : view.Owner.ActiveSkin.DefaultColumnHeaderRowHeight;
                    for (int extentIndex = 0; extentIndex < this.rows.Length; extentIndex++)
                    {
                        RowHeightChangeExtents re = this.rows[extentIndex];
                        bool flag2 = false;
                        for (int rowIndex = re.FirstRow; rowIndex <= re.LastRow; rowIndex++)
                        {
                            // With per-row sizes, counter advances for every row, including rows
                            // outside the valid range, so it stays aligned with m_Size.
                            int size = (this.m_Size.Length == 1) ? this.m_Size[0] : this.m_Size[counter++];
                            if (0 <= rowIndex && rowIndex < count)
                            {
                                if (this.columnHeader)
                                {
                                    // A header row is written only when it is resizable or
                                    // designer behaviour is on, and only if the size differs from
                                    // its current size; the continue then skips the footer and
                                    // data branches.
                                    if (this.sheetView.GetColumnHeaderResizable(rowIndex) || this.sheetView.RalraNo.HasDesignerBehavior)
                                    {
										if (size != this.sheetView.GetRowSizeOrDefault(rowIndex, columnHeaderDefaultHeight))
                                        {
                                            this.sheetView.SetRowSizeInternal(rowIndex, size);
                                            flag2 = true;
                                            continue;
                                        }
                                    }
                                }
                                // A footer row is written whenever it is resizable or designer
                                // behaviour is on, even if its size is unchanged.
                                if (this.columnFooter && (this.sheetView.GetColumnFooterResizable(rowIndex) || this.sheetView.RalraNo.HasDesignerBehavior || this.sheetView.RalraNo.HasDesignerBehavior))
                                {
                                    this.sheetView.SetColumnSizeInternal(rowIndex, size);
                                    flag2 = true;
                                }
                                else if (this.sheetView.GetRowSizeable(rowIndex) || this.sheetView.RalraNo.HasDesignerBehavior)
                                {
                                    // A data row is also rewritten when its height is unchanged
                                    // but it is hidden and styles are flattened, so that the row
                                    // is shown again.
                                    if (size != this.sheetView.GetRowHeight(rowIndex) || 
                                        (flattenStyles && !this.sheetView.GetRowVisible(rowIndex)))
                                    {
										if (flattenStyles && isEnhancedResizeZeroIndicator)
										{
											// With flattened styles and the enhanced indicator,
											// size 0 hides the row and leaves its height
											// unchanged. Any other size expands a collapsed range
											// group, shows the row and then sets the height.
											if (size == 0)
											{
												this.sheetView.SetRowVisible(rowIndex, false);
											}
											else
											{
												if (this.sheetView.RangeGroupModel.IsCollapsed(rowIndex, true))
												{
													this.sheetView.RangeGroupModel.Expands(rowIndex, true, true);
												}
												this.sheetView.SetRowVisible(rowIndex, true);
												this.sheetView.SetRowHeight(rowIndex, size);
											}

										}
										else
										{
											// Otherwise, a collapsed range group is expanded
											// before the height is set, but the row's visibility
											// is not changed directly.
											if (this.sheetView.RangeGroupModel.IsCollapsed(rowIndex, true))
											{
												this.sheetView.RangeGroupModel.Expands(rowIndex, true, true);
											}
											this.sheetView.SetRowHeight(rowIndex, size);
										}
                                        flag2 = true;
                                    }
                                }
                            }
                        }
                        // Only extents with at least one written row are passed to m_hj.
                        if (flag2)
                        {
                            flag = true;
							ra.Add(re);
                        }
					}

					if (flag && view != null)
					{
						view.Owner.m_hj(view, ra, this.columnHeader, this.columnFooter);
					}
					if (view != null)
					{
						view.Owner.ResumeLayout(true);
					}

					// When header or footer rows changed, the drawing container's m_ba is called.
					if (flag)
					{
						if (this.columnHeader || this.columnFooter)
						{
							var container = this.sheetView.DrawingContainer;
							if (container != null)
							{
								container.m_ba();
							}
						}
					}
				}
            }
            // Returns true only when at least one row was written, so an action with no effect
            // reports false.
            return flag;
        }

        /// <summary>
        /// Performs the undo redo action.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns></returns>
        public override bool Undo(object sender)
        {
            SpreadView spreadView = sender as SpreadView;
            bool flag = false;

            if (this.sheetView != null && this.rows != null)
            {
                int count = this.columnHeader ? this.sheetView.ColumnHeaderRowCount : (this.columnFooter ? this.sheetView.ColumnFooterRowCount : this.sheetView.RowCount);
                int size;
                object[] oldSizeArray1 = this.oldsizes;
                object[] oldAutoResizeSwitch = this.AutoSizeFlags;
				if (spreadView != null)
				{
					spreadView.Owner.SuspendLayout();
					// As in PerformUndoAction, a true result from m_hq cancels the undo and
					// returns false after layout resumes. The check receives the first saved size
					// of the first extent.
					if (spreadView.Owner.m_hq(spreadView, new ArrayList(rows), ((int[])oldSizeArray1[0])[0], this.columnHeader, this.columnFooter))
					{
						spreadView.Owner.ResumeLayout();
						return false;
					}
				}
				object[] oldzeroSwitches = this.oldzeroSwitches;
                object[] oldrowvisibles = this._visbles;
                for (int extentIndex = 0; extentIndex < this.rows.Length; extentIndex++)
                {
                    RowHeightChangeExtents re = this.rows[extentIndex];
                    for (int rowIndex = re.FirstRow; rowIndex <= re.LastRow; rowIndex++)
                    {
                        size = ((int[])oldSizeArray1[extentIndex])[rowIndex - re.FirstRow];
                        // Rows that are now out of range, or that were marked -2 in the snapshot,
                        // are skipped.
                        if (0 <= rowIndex && rowIndex < count && size != -2)
                        {
                            bool flag3 = ((bool[])oldzeroSwitches[extentIndex])[rowIndex - re.FirstRow];
                            bool flag4 = ((bool[])oldrowvisibles[extentIndex])[rowIndex - re.FirstRow];

                            // Visibility is restored before the size, on the axis model that
                            // matches the target.
                            if (this.columnHeader)
                            {
                                this.sheetView.ColumnHeaderRowAxisModel.SetVisible(rowIndex, flag4);
                            }
                            else if (this.columnFooter)
                            {
                                this.sheetView.ColumnFooterRowAxisModel.SetVisible(rowIndex, flag4);
                            }
                            else
                            {
                                this.sheetView.SetRowVisible(rowIndex, flag4);
                            }
                            
                            if (this.columnHeader)
                            {
                                if (this.sheetView.GetColumnHeaderResizable(rowIndex) || this.sheetView.RalraNo.HasDesignerBehavior)
                                {
                                    // The saved size is written first. If the Size property was
                                    // not set before the change, it is then reset, so that the row
                                    // no longer keeps an explicit size.
                                    this.sheetView.SetRowSizeInternal(rowIndex, size);
                                    if (!flag3)
                                    {
                                        this.sheetView.ColumnHeaderRowAxisModel.ResetProperty(rowIndex, SheetAxisProperty.Size);
                                    }
                                    flag = true;
                                    continue;
                                }
                            }
                            if (this.columnFooter)
                            {
                                if (this.sheetView.GetColumnFooterResizable(rowIndex) || this.sheetView.RalraNo.HasDesignerBehavior)
                                {
                                    this.sheetView.SetColumnSizeInternal(rowIndex, size);
                                    if (!flag3)
                                    {
                                        this.sheetView.ColumnFooterRowAxisModel.ResetProperty(rowIndex, SheetAxisProperty.Size);
                                    }
                                    flag = true;
                                    continue;
                                }
                            }

                            // Data rows are restored only when GetRowSizeable allows it; unlike
                            // PerformUndoAction, designer behaviour alone is not enough.
                            if (this.sheetView.GetRowSizeable(rowIndex))
                            {
                                // A row that was hidden in the worksheet gets back its hidden
                                // state rather than its stored height; any explicit size on the
                                // worksheet's row axis is reset first.
                                if (((bool[])this.HiddenRowFlags[extentIndex])[rowIndex - re.FirstRow])
                                {
                                    GrapeCity.Spreadsheet.Win.SpreadWorksheetAxisStorage singleAxisInfo = this.sheetView.Worksheet.p_i.RowAxis;
                                    if (singleAxisInfo.IsSizeSet(rowIndex))
                                    {
                                        this.sheetView.Worksheet.p_i.ResetAxisProperty(rowIndex, GrapeCity.Spreadsheet.AxisProperty.Size);
                                    }

                                    this.sheetView.Worksheet.Rows[rowIndex].Hidden = true;
                                }
								else
								{
									// Rows recorded as auto-sized get their height through
									// SetRowHeightInView rather than SetRowHeight; without the
									// exclude flag, every row uses SetRowHeight.
									bool autoSize = this.m_lastBackup_excludeHiddenSize ? ((bool[])oldAutoResizeSwitch[extentIndex])[rowIndex - re.FirstRow] : false;
									if (autoSize)
									{
										this.sheetView.SetRowHeightInView(rowIndex, size);
									}
									else
									{
										this.sheetView.SetRowHeight(rowIndex, size);
									}
									if (!flag3)
									{
										this.sheetView.RowAxisModel.ResetProperty(rowIndex, SheetAxisProperty.Size);
									}
								}
                                flag = true;
                            }
                        }
                    }
                }
                if (flag && spreadView != null)
                {
                    // The top row is restored only when a pane and top row were recorded and the
                    // pane has since scrolled away from that row.
                    if (this.oldActiveRowPane != -1 && this.oldTopRow != -1 && this.sheetView.ViewportInfo != null && this.oldTopRow != spreadView.GetViewportTopRow(this.oldActiveRowPane))
                    {
                        spreadView.SetViewportTopRow(this.oldActiveRowPane, this.oldTopRow, false);
                    }
                    // Unlike PerformUndoAction, which passes only the changed extents, Undo passes
                    // every extent to m_hj.
                    spreadView.Owner.m_hj(spreadView, new ArrayList(rows), this.columnHeader, this.columnFooter);
                }
                
                if (spreadView != null)
				{
					spreadView.Owner.ResumeLayout(true);
				}

				if (flag)
				{
					if (this.columnHeader || this.columnFooter)
					{
						var container = this.sheetView.DrawingContainer;
						if (container != null)
						{
							container.m_ba();
						}
					}
				}
			}
            return flag;
        }
		
		/// <summary>
		/// Returns false for every view, whatever the sender.
		/// </summary>
		internal override bool IsEnabledForView(SpreadView sender)
		{
			return false;
		}
		#endregion

		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </returns>
		public override string ToString()
		{
			// The description comes from the localized resource key for the row-height action.
			return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.RowHeight", null);
		}
	}
}
