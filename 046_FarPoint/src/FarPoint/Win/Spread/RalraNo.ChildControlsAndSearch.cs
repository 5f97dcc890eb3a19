namespace FarPoint.Win.Spread
{
    using FarPoint.Win;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.CellType;
    using FarPoint.Win.Spread.Model;
    using FarPoint.Win.Spread.DrawingSpace;
    using FarPoint.Win.Spread.DrawingSpace.Internal;
    using GrapeCity.Common;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Data;
    using GrapeCity.Spreadsheet.Drawing;
    using CellNote = FarPoint.Win.Spread.DrawingSpace.Internal.CellNote;
    using GrapeCity.Spreadsheet.UI;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing.Design;
    using System.Threading;
#if USE_GDIPLUS
    using GrapeCity.Spreadsheet.Win;
#endif

    public partial class RalraNo : System.Windows.Forms.Control,
								ISerializeSupport,
								ISerializeSettings,
								ISerializeStyles,
								ISerializeData,
								ISerializePresentation2,
								ISerializePresentation,
								IInternalCommunication,
								System.ComponentModel.ISupportInitialize,
								ISerializeSupport3,
								ISerializeStyles2,
                                ISerializeDrawing,
								IWindowlessChildSupport,
								FarPoint.Win.Spread.DrawingSpace.IHostChildControls,
								FarPoint.Win.Touch.IManipulationEvents,
								FarPoint.Win.Touch.ITouchEvents,
								ITouchStatusProvider,
								ISheetViewInitializer,
                                System.ComponentModel.ICustomTypeDescriptor
    {
		#region Properties

		#region Public Properties

		/// <summary>
		/// Gets or sets the active windowless object.
		/// </summary>
		/// <value>The active windowless object, or null if none is active.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual ElementWindowless ActiveWindowlessObject
		{
			get
			{
				return this.windowlessElement;
			}
			set
			{
				if (this.windowlessElement == value)
					return;

				if (this.windowlessElement is PSShape && ActiveView.isChartLocked)
					return;

				if (this.windowlessElement != null)
				{
					CellNote oldNote = this.windowlessElement as CellNote;
					if (oldNote != null)
						oldNote.Update(true);
					else
						this.windowlessElement.Update();
				}

				ElementWindowless oldElement = this.windowlessElement;
				this.windowlessElement = value;
				SheetView sheet = ActiveSheet;

				if (oldElement != null)
					DeactivateChart(this.spreadView, oldElement);

				if (this.windowlessElement != null)
				{
					ActivateChart(this.spreadView, this.windowlessElement);
					if (this.windowlessElement is PSShape)
					{
						bool hasSelectedDrawings = sheet != null && this.FeatureSet.EnhancedShapeEngine && ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing.ContainsSelectedDrawingObjects;
						if (hasSelectedDrawings)
							((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing.Deselect((GrapeCity.Spreadsheet.Drawing.Shape)null, false, true, true);
					}
				}

				if (value != null)
				{
					CellNote note = value as CellNote;
					if (note != null && note != this.ActiveCellNote && note.Sheet != null)
					{
						NoteStyle noteStyle = note.Sheet.GetNoteStyle(note.Sheet.GetViewRowFromModelRow(note.Row), note.Sheet.GetViewColumnFromModelColumn(note.Column));
						if (noteStyle == NoteStyle.PopupStickyNote)
							this.ActiveCellNote = note;
					}

					DataValidationNote validationNote = value as DataValidationNote;
					if (validationNote == null && sheet != null && sheet.dataValidationNote != null)
						sheet.dataValidationNote.Refresh(sheet);

					bool wasShape = oldElement is PSShape && !(oldElement is CellNote) && !(oldElement is DataValidationNote);
					if (wasShape)
						RaiseShapeDeactivated();

					StopCellEditing();

					if (!IsSearchPending && !(value is CellNote) && !(value is DataValidationNote) && value is PSShape)
						RaiseShapeActivated();
				}
				else if (!(oldElement is CellNote) && !(oldElement is DataValidationNote) && oldElement is PSShape)
				{
					RaiseShapeDeactivated();
				}

				if (this.windowlessElement != null)
					this.windowlessElement.Update();

				if (oldElement == null || this.windowlessElement == null)
				{
					if (sheet != null)
					{
						this.spreadView.InvalidateFocusCellRange(this.CellFocusMode);
						this.spreadView.RefreshLayout(true, false);
						this.spreadView.InvalidateSparklineRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, false);
					}
				}

				if (IsEditFormulaActive || this.allowResizing)
					this.spreadView.RefreshSelectionPaint();

				GetActiveSpreadView().UpdateEditorOverlay(sheet, false, false);

				if (sheet != null && this.Features.EnhancedShapeEngine)
					((GrapeCity.Spreadsheet.WorkbookSet)sheet.Worksheet.OwnerWorkbookSet).CalculationEngine.NotifyVisualChanged((GrapeCity.Spreadsheet.IWorksheet)sheet.Worksheet, 0, 0, int.MaxValue, int.MaxValue);

				if (value == null)
				{
					NotifyCellFullUpdate();
					return;
				}

				NotifyUIState(new GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs() { Selection = true });
			}
		}

		internal bool IsMouseDragging
		{
			get
			{
				return this.layoutRefreshPending;
			}
			set
			{
				if(this.layoutRefreshPending != value)
				{
					this.layoutRefreshPending = value;
                    GetActiveSpreadView().UpdateEditorOverlay(ActiveSheet, true, false);
				}
			}
		}

        /// <summary>
        /// Gets or sets whether to skip mouse processing.
        /// </summary>
        /// <value>If true, skip. Otherwise, false.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool SkipMouseProcessing
		{
			set
			{
				this.MouseProcessingSkipped = value;
			}
		}

		#region ControlContainer

		/// <summary>
		/// Gets or sets a value indicating whether an active child control can be designed.
		/// </summary>
		/// <value><see langword="true"/> if an active child control can be designed; otherwise, <see langword="false"/>.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool AllowChildControlDesign
		{
			get 
			{ 
				return this.childDesignAllowed; 
			}
			set
			{
				if (this.childDesignAllowed != value)
				{
					this.childDesignAllowed = value;
                    if (ActiveSheet != null && ActiveSheet.ControlContainer != null)
                        ActiveSheet.ControlContainer.DesignMode = value;
                    foreach(SheetView sheet in Sheets)
                    {
                        if(sheet.ControlContainer != null)
                            sheet.ControlContainer.DesignMode = value;
                    }
                    if (!this.spreadView.LayoutSuspended)
						Refresh();
				}
			}
		}

		/// <summary>
		/// Gets or sets active child control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal System.Windows.Forms.Control ChildControlHost
		{
			get
			{
				return this.ChildControl; 
			}
			set
			{
				this.ChildControl = value;

                if (ActiveSheet != null && ActiveSheet.ControlContainer != null)
                    ActiveSheet.ControlContainer.SetFocusChild(this.ChildControl);
			}
		}

		/// <summary>
		/// Gets or sets active child control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual System.Windows.Forms.Control ActiveChildControl
		{
			get 
			{ 
				if (!AllowChildControlDesign)
					return this.ChildControl; 
				else
				{
                    if (ActiveSheet != null && ActiveSheet.ControlContainer != null)
                        return ActiveSheet.ControlContainer.GetFocusChild();
					return null;
				}
			}
			set
			{
				if (!AllowChildControlDesign && this.ChildControl != value)
				{
					System.Windows.Forms.Control old = this.ChildControl;
					this.ChildControl = value;
					if (value != null)
					{
						if (this.spreadView.EditModePermanentInternal)
						{
							this.spreadView.ReleaseEditorControl(false);
							this.spreadView.RemoveFilterBarEditor();
						}
						if (!ActivateChildControl(value))
							this.ChildControl = old;
					}
					else if (old != null)
					{
						if (!DeactivateChildControl(old))
							this.ChildControl = old;
					}
				}
			}
		}

		/// <summary>
		/// Occurs when a child control is activated.
		/// </summary>
		[Category("Action")]
		[FarPoint.Win.Spread.FpDescription("RalraNo.ChildControlActivated")]
		public event ChildControlEventHandler ChildControlActivated
		{
			add
			{
				ChildControlEventHandler comparand;
				ChildControlEventHandler original = this.childControlActivated;
				do
				{
					comparand = original;
					ChildControlEventHandler value2 = (ChildControlEventHandler)Delegate.Combine(comparand, value);
                    original = Interlocked.CompareExchange(ref this.childControlActivated, value2, comparand);
				} while (original != comparand);
			}
			remove
			{
				ChildControlEventHandler comparand;
				ChildControlEventHandler original = this.childControlActivated;
				do
				{
					comparand = original;
					ChildControlEventHandler value2 = (ChildControlEventHandler)Delegate.Remove(comparand, value);
                    original = Interlocked.CompareExchange(ref this.childControlActivated, value2, comparand);
				} while (original != comparand);
			}
		}

		/// <summary>
		/// Raises the child control activated event.
		/// </summary>
		/// <param name="control">The child control being activated.</param>
		/// <returns>True if the control became active otherwise, false if the event is canceled.</returns>
		internal bool ActivateChildControl(System.Windows.Forms.Control control)
		{
			bool cancel = OnChildControlActivated(new ChildControlEventArgs(control));
			if (cancel)
				this.ChildControl = control;
			return cancel;
		}

		/// <summary>
		/// Raises the child control activated event.
		/// </summary>
		/// <param name="e">The ChildControlEventArgs object.</param>
		/// <returns>True if the control became active otherwise, false if the event is canceled.</returns>
		protected virtual bool OnChildControlActivated(ChildControlEventArgs e)
		{
			if (this.childControlActivated != null)
			{
				this.childControlActivated(this, e);
			}
			return !e.Cancel;
		}

        /// <summary>
        /// Occurs when a child control is deactivated.
        /// </summary>
        [Category("Action")]
		[FarPoint.Win.Spread.FpDescription("RalraNo.ChildControlDeactivated")]
		public event ChildControlEventHandler ChildControlDeactivated
		{
			add
			{
				ChildControlEventHandler comparand;
				ChildControlEventHandler original = this.childControlHandler;
				do
				{
					comparand = original;
					ChildControlEventHandler value2 = (ChildControlEventHandler)Delegate.Combine(comparand, value);
                    original = Interlocked.CompareExchange(ref this.childControlHandler, value2, comparand);
				} while (original != comparand);
			}
			remove
			{
				ChildControlEventHandler comparand;
				ChildControlEventHandler original = this.childControlHandler;
				do
				{
					comparand = original;
					ChildControlEventHandler value2 = (ChildControlEventHandler)Delegate.Remove(comparand, value);
                    original = Interlocked.CompareExchange(ref this.childControlHandler, value2, comparand);
				}
				while (original != comparand);
            }
		}
        /// <summary>
        /// Fires the child control deactivated event.
        /// </summary>
        /// <param name="control">The child control being deactivated.</param>
        /// <returns>True if the control became deactive otherwise, false if the event is canceled.</returns>
        internal bool DeactivateChildControl(System.Windows.Forms.Control control)
		{
			bool cancel = OnChildControlDeactivated(new ChildControlEventArgs(control));
            if (cancel && ActiveSheet != null && ActiveSheet.ControlContainer != null)
                ActiveSheet.ControlContainer.DeactivateChildControl(this.ChildControl);

            return cancel;
		}

		/// <summary>
		/// Raises the child control deativated event.
		/// </summary>
		/// <param name="e">The ChildControlEventArgs object.</param>
		/// <returns>True if the control became deactive otherwise, false if the event is canceled.</returns>
		protected virtual bool OnChildControlDeactivated(ChildControlEventArgs e)
		{
			if (this.childControlHandler != null)
			{
				this.childControlHandler(this, e);
			}
			return !e.Cancel;
		}

		#endregion

		#endregion

        #endregion

        #region Methods

        #region Public Methods

        /// <summary>
        /// Return the information about the model indexes and coordinates on the parts of a spreadheet based on the x and y location.
        /// </summary>
        /// <param name="x">The x location relative to the spreadsheet control to retrieve the information for.</param>
        /// <param name="y">The y location relative to the spreadsheet control to retrieve the information for.</param>
        /// <returns>The HitTestInfo object.</returns>
        public HitTestInformation HitTest(int x, int y)
		{
			SpreadView spread = this.spreadView.FindSpreadViewAt(x, y);
			if (spread != null)
			{
				return spread.HitTest(x, y);
			}
			return null;
		}

        /// <summary>
        /// Searches for the specified string within the spreadsheet (using a dialog box).
        /// </summary>
        /// <param name="searchString">The search string.</param>
        public void SearchWithDialog(string searchString)
		{
			SearchWithDialog(ActiveSheetIndex, searchString, false, false, false, false, 0, 0);
		}

        /// <summary>
        /// Searches for a specified string within the spreadsheet (using a dialog box) starting at the specified row and column.
        /// </summary>
        /// <param name="sheetIndex">The index of the sheet to search.</param>
        /// <param name="searchString">The search string.</param>
        /// <param name="caseSensitive">If <see langword="true"/>, the search is case-sensitive.</param>
        /// <param name="exactMatch">If <see langword="true"/>, specifies to find an exact match.</param>
        /// <param name="alternateSearch">Not Used.</param>
        /// <param name="useWildcards">If <see langword="true"/>, the search uses wildcards.</param>
        /// <param name="startRowIndex">The starting position row index.</param>
        /// <param name="startColumnIndex">The starting position column index.</param>
        public void SearchWithDialog(int sheetIndex, string searchString, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, int startRowIndex, int startColumnIndex)
		{
			ShowSearchDialog(sheetIndex, searchString, caseSensitive, exactMatch, alternateSearch, useWildcards, startRowIndex, startColumnIndex, false);
		}

        /// <summary>
        /// Starts the advanced search dialog.
        /// </summary>
        /// <param name="searchString">The search string.</param>
        public void SearchWithDialogAdvanced(string searchString)
		{
			SearchWithDialogAdvanced(-1, -1, searchString, false, false, false, false, 0, 0);
		}

        /// <summary>
        /// Starts the advanced search dialog.
        /// </summary>
        /// <param name="startSheetIndex">The starting sheet index.</param>
        /// <param name="endSheetIndex">The ending sheet index.</param>
        /// <param name="searchString">The search string.</param>
        /// <param name="caseSensitive">If true, the search is case-sensitive.</param>
        /// <param name="exactMatch">If true, specifies to find an exact match.</param>
        /// <param name="alternateSearch">Not Used.</param>
        /// <param name="useWildcards">If true, the search uses wildcards.</param>
        /// <param name="startRowIndex">The starting row index.</param>
        /// <param name="startColumnIndex">The starting column index.</param>
        public void SearchWithDialogAdvanced(int startSheetIndex, int endSheetIndex, string searchString, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, int startRowIndex, int startColumnIndex)
		{
            if (searchDialog != null)
            {
                searchDialog.Close();
            }   
            searchDialog = new AdvancedSearchDialog(this, startSheetIndex, endSheetIndex, searchString, caseSensitive, exactMatch, alternateSearch, useWildcards, startRowIndex, startColumnIndex); 
			GetRootWorkbook().SetActiveWorkbook(null);
			searchDialog.Show();
		}

		/// <summary>
		/// Searches for the specified string within a single sheet in the spreadsheet. 
		/// </summary>
		/// <param name="sheetIndex">The index of the sheet to search.</param>
		/// <param name="searchString">The search string.</param>
		/// <param name="caseSensitive">If true, the search is case-sensitive.</param>
		/// <param name="exactMatch">If true, specifies to find an exact match.</param>
		/// <param name="alternateSearch">If true, the search proceeds column by column.</param>
		/// <param name="useWildcards">If true, the search uses wildcards.</param>
		/// <param name="includeCellText">If true, the search includes the cell text.</param>
		/// <param name="includeNotes">If true, the search includes the cell notes.</param>
		/// <param name="includeTags">If true, the search includes the cell tags.</param>
		/// <param name="startRowIndex">The starting row index.</param>
		/// <param name="startColumnIndex">The starting column index.</param>
		/// <param name="foundRowIndex">The index of the row where the search string was found.</param>
		/// <param name="foundColumnIndex">The index of the column where the search string was found.</param>
		/// <returns>
		/// The type of content that contained the search string: cell text, cell notes, or cell tags.
		/// </returns>
		public string Search(int sheetIndex, string searchString, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, bool includeCellText, bool includeNotes, bool includeTags, int startRowIndex, int startColumnIndex, ref int foundRowIndex, ref int foundColumnIndex)
		{
			SearchFoundFlags flags = SearchCells(sheetIndex, searchString, caseSensitive, exactMatch, alternateSearch, useWildcards, includeCellText, includeNotes, includeTags, false, startRowIndex, startColumnIndex, -1, -1, false, ref foundRowIndex, ref foundColumnIndex);
			if ((flags & SearchFoundFlags.CellText) == SearchFoundFlags.CellText)
			{
				return Sheets[sheetIndex].Cells[foundRowIndex, foundColumnIndex].Text;
			}
			if ((flags & SearchFoundFlags.CellNote) == SearchFoundFlags.CellNote)
			{
				return Sheets[sheetIndex].Cells[foundRowIndex, foundColumnIndex].Note;
			}
			if ((flags & SearchFoundFlags.CellTag) == SearchFoundFlags.CellTag)
			{
				return Sheets[sheetIndex].Cells[foundRowIndex, foundColumnIndex].Tag.ToString();
			}
			return null;
		}

		/// <summary>
		/// Searches for the specified string within a range of cells in the spreadsheet.
		/// </summary>
		/// <param name="sheetIndex">The index of the sheet to search.</param>
		/// <param name="searchString">The search string.</param>
		/// <param name="caseSensitive">If true, the search is case-sensitive.</param>
		/// <param name="exactMatch">If true, specifies to find an exact match.</param>
		/// <param name="alternateSearch">If true, the search proceeds column by column.</param>
		/// <param name="useWildcards">If true, the search uses wildcards.</param>
		/// <param name="includeNotes">If true, the search includes the cell notes.</param>
		/// <param name="includeTags">If true, the search includes the cell tags.</param>
		/// <param name="startRowIndex">The starting row index.</param>
		/// <param name="startColumnIndex">The starting column index.</param>
		/// <param name="foundRowIndex">The index of the row where the search string was found.</param>
		/// <param name="foundColumnIndex">The index of the column where the search string was found.</param>
		/// <param name="endRowIndex">The ending row index.</param>
		/// <param name="endColumnIndex">The ending column index.</param>
		/// <returns>
		/// The type of content that contained the search string: cell text, cell notes, or cell tags.
		/// </returns>
		public SearchFoundFlags Search(int sheetIndex, string searchString, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, bool includeNotes, bool includeTags, int startRowIndex, int startColumnIndex, int endRowIndex, int endColumnIndex, ref int foundRowIndex, ref int foundColumnIndex)
		{
			return Search(sheetIndex, searchString, caseSensitive, exactMatch, alternateSearch, useWildcards, true, includeNotes, includeTags, false, startRowIndex, startColumnIndex, endRowIndex, endColumnIndex, ref foundRowIndex, ref foundColumnIndex);
		}

		internal SearchFoundFlags SearchSheet(int sheetIndex, object searchString, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, bool includeCellText, bool includeNotes, bool includeTags, bool searchFromStartRow, int startRowIndex, int startColumnIndex, int endRowIndex, int endColumnIndex, ref int foundRowIndex, ref int foundColumnIndex)
		{
			return SearchCells(sheetIndex, searchString, caseSensitive, exactMatch, alternateSearch, useWildcards, includeCellText, includeNotes, includeTags, false, startRowIndex, startColumnIndex, endRowIndex, endColumnIndex, searchFromStartRow, ref foundRowIndex, ref foundColumnIndex);
		}

		/// <summary>
		/// Searches for the specified string within a range of cells in the spreadsheet.
		/// </summary>
		/// <param name="sheetIndex">The index of the sheet to search.</param>
		/// <param name="searchString">The search string.</param>
		/// <param name="caseSensitive">If true, the search is case-sensitive.</param>
		/// <param name="exactMatch">If true, specifies to find an exact match.</param>
		/// <param name="alternateSearch">If true, the search proceeds column by column.</param>
		/// <param name="useWildcards">If true, the search uses wildcards.</param>
		/// <param name="includeCellText">If true, the search includes the cell text.</param>
		/// <param name="includeNotes">If true, the search includes the cell notes.</param>
		/// <param name="includeTags">If true, the search includes the cell tags.</param>
		/// <param name="searchAsBlockRange">If true, the search the cells in a block range.</param>
		/// <param name="startRowIndex">The starting row index.</param>
		/// <param name="startColumnIndex">The starting column index.</param>
		/// <param name="endRowIndex">The ending row index.</param>
		/// <param name="endColumnIndex">The ending column index.</param>
		/// <param name="foundRowIndex">The index of the row where the search string was found.</param>
		/// <param name="foundColumnIndex">The index of the column where the search string was found.</param>
		/// <returns>
		/// The type of content that contained the search string: cell text, cell notes, or cell tags.
		/// </returns>
		public SearchFoundFlags Search(int sheetIndex, string searchString, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, bool includeCellText, bool includeNotes, bool includeTags, bool searchAsBlockRange, int startRowIndex, int startColumnIndex, int endRowIndex, int endColumnIndex, ref int foundRowIndex, ref int foundColumnIndex)
		{
			return SearchCells(sheetIndex, searchString, caseSensitive, exactMatch, alternateSearch, useWildcards, includeCellText, includeNotes, includeTags, false, startRowIndex, startColumnIndex, endRowIndex, endColumnIndex, searchAsBlockRange, ref foundRowIndex, ref foundColumnIndex);
		}

		/// <summary>
		/// Searches for the specified string within a range of sheets in the spreadsheet.
		/// </summary>
		/// <param name="startSheetIndex">The starting sheet index.</param>
		/// <param name="endSheetIndex">The ending sheet index.</param>
		/// <param name="searchString">The search string.</param>
		/// <param name="caseSensitive">If true, the search is case-sensitive.</param>
		/// <param name="exactMatch">If true, specifies to find an exact match.</param>
		/// <param name="alternateSearch">If true, the search proceeds column by column.</param>
		/// <param name="useWildcards">If true, the search uses wildcards.</param>
		/// <param name="includeCellText">If true, the search includes the cell text.</param>
		/// <param name="includeNotes">If true, the search includes the cell notes.</param>
		/// <param name="includeTags">If true, the search includes the cell tags.</param>
		/// <param name="startRowIndex">The starting row index.</param>
		/// <param name="startColumnIndex">The starting column index.</param>
		/// <param name="endRowIndex">The ending row index.</param>
		/// <param name="endColumnIndex">The ending column index.</param>
		/// <param name="foundSheetIndex">The index of the sheet where the search string was found.</param>
		/// <param name="foundRowIndex">The index of the row where the search string was found.</param>
		/// <param name="foundColumnIndex">The index of the column where the search string was found.</param>
		/// <returns>
		/// The type of content that contained the search string: cell text, cell notes, or cell tags.
		/// </returns>
		public SearchFoundFlags Search(int startSheetIndex, int endSheetIndex, string searchString, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, bool includeCellText, bool includeNotes, bool includeTags, int startRowIndex, int startColumnIndex, int endRowIndex, int endColumnIndex, ref int foundSheetIndex, ref int foundRowIndex, ref int foundColumnIndex)
		{
			int i;
			SearchFoundFlags result = SearchFoundFlags.Error;

			if (Sheets.Count == 0)
			{
				return result;
			}
			if (startSheetIndex == -1)
			{
				startSheetIndex = 0;
			}
			if (endSheetIndex == -1)
			{
				endSheetIndex = Sheets.Count - 1;
			}
			if (startSheetIndex < -1 || endSheetIndex < -1 || startSheetIndex >= Sheets.Count || endSheetIndex >= Sheets.Count || startSheetIndex > endSheetIndex)
			{
				return result;
			}
			// Loop through sheets
			for (i = startSheetIndex; i <= endSheetIndex; i++)
			{
				result = Search(i, searchString, caseSensitive, exactMatch, alternateSearch, useWildcards, includeCellText, includeNotes, includeTags, false, startRowIndex, startColumnIndex, endRowIndex, endColumnIndex, ref foundRowIndex, ref foundColumnIndex);
				foundSheetIndex = i;
				if (result != 0)
				{
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Searches for the specified string within a range of cells in the spreadsheet.
		/// </summary>
		/// <param name="sheetIndex">The index of the sheet to search.</param>
		/// <param name="searchString">The search string.</param>
		/// <param name="caseSensitive">If true, the search is case-sensitive.</param>
		/// <param name="exactMatch">If true, specifies to find an exact match.</param>
		/// <param name="alternateSearch">If true, the search proceeds column by column.</param>
		/// <param name="useWildcards">If true, the search uses wildcards.</param>
		/// <param name="startRowIndex">The starting row index.</param>
		/// <param name="startColumnIndex">The starting column index.</param>
		/// <param name="foundRowIndex">The index of the row where the search string was found.</param>
		/// <param name="foundColumnIndex">The index of the column where the search string was found.</param>
		/// <returns>
		/// The type of content that contained the search string: cell text, cell notes, or cell tags.
		/// </returns>
		public string Search(int sheetIndex, string searchString, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, int startRowIndex, int startColumnIndex, ref int foundRowIndex, ref int foundColumnIndex)
		{
			return Search(sheetIndex, searchString, caseSensitive, exactMatch, alternateSearch, useWildcards, startRowIndex, startColumnIndex, -1, -1, ref foundRowIndex, ref foundColumnIndex);
		}

		/// <summary>
		/// Searches for the specified string within a range of cells in the spreadsheet.
		/// </summary>
		/// <param name="sheetIndex">The index of the sheet to search.</param>
		/// <param name="searchString">The search string.</param>
		/// <param name="caseSensitive">If true, the search is case-sensitive.</param>
		/// <param name="exactMatch">If true, specifies to find an exact match.</param>
		/// <param name="alternateSearch">If true, the search proceeds column by column.</param>
		/// <param name="useWildcards">If true, the search uses wildcards.</param>
		/// <param name="startRowIndex">The starting row index.</param>
		/// <param name="startColumnIndex">The starting column index.</param>
		/// <param name="endRowIndex">The ending row index.</param>
		/// <param name="endColumnIndex">The ending column index.</param>
		/// <param name="foundRowIndex">The index of the row where the search string was found.</param>
		/// <param name="foundColumnIndex">The index of the column where the search string was found.</param>
		/// <returns>
		/// The type of content that contained the search string: cell text, cell notes, or cell tags.
		/// </returns>
		public string Search(int sheetIndex, string searchString, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, int startRowIndex, int startColumnIndex, int endRowIndex, int endColumnIndex, ref int foundRowIndex, ref int foundColumnIndex)
		{
			SearchFoundFlags flags = SearchCells(sheetIndex, searchString, caseSensitive, exactMatch, alternateSearch, useWildcards, true, false, false, false, startRowIndex, startColumnIndex, endRowIndex, endColumnIndex, false, ref foundRowIndex, ref foundColumnIndex);
			if ((flags & SearchFoundFlags.CellText) == SearchFoundFlags.CellText)
			{
				return Sheets[sheetIndex].Cells[foundRowIndex, foundColumnIndex].Text;
			}
			if ((flags & SearchFoundFlags.CellNote) == SearchFoundFlags.CellNote)
			{
				return Sheets[sheetIndex].Cells[foundRowIndex, foundColumnIndex].Note;
			}
			if ((flags & SearchFoundFlags.CellTag) == SearchFoundFlags.CellTag)
			{
				return Sheets[sheetIndex].Cells[foundRowIndex, foundColumnIndex].Tag.ToString();
			}
			return null;
		}

		private void ShowSearchDialog(int sheetIndex, string searchString, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, int startRowIndex, int startColumnIndex, bool repeatFromStart)
		{
            if (searchDialog != null)
            {
                searchDialog.Close();
            }   
            searchDialog = new SearchDialog(this, sheetIndex, searchString, caseSensitive, exactMatch, alternateSearch, useWildcards, startRowIndex, startColumnIndex);
            searchDialog.RepeatFromStart = repeatFromStart;
			searchDialog.Show();
		}

		/// <summary>
		/// Searches for the specified string within a range of cells in the spreadsheet. 
		/// </summary>
		/// <param name="sheetIndex">The index of the sheet to search.</param>
		/// <param name="searchString">The search string.</param>
		/// <param name="caseSensitive">If true, the search is case-sensitive.</param>
		/// <param name="exactMatch">If true, specifies to find an exact match.</param>
		/// <param name="alternateSearch">If true, the search proceeds column by column.</param>
		/// <param name="useWildcards">If true, the search uses wildcards.</param>
		/// <param name="includeCellText">If true, the search includes the cell text.</param>
		/// <param name="includeNotes">If true, the search includes the cell notes.</param>
		/// <param name="includeTags">If true, the search includes the cell tags.</param>
		/// <param name="reverseSearching">If true, the search will search in reverse.</param>
		/// <param name="startRowIndex">The starting row index.</param>
		/// <param name="startColumnIndex">The starting column index.</param>
		/// <param name="endRowIndex">The ending row index.</param>
		/// <param name="endColumnIndex">The ending column index.</param>
		/// <param name="searchAsBlockRange">If true, searches within the specified block range.</param>
		/// <param name="foundRowIndex">The index of the row where the search string was found.</param>
		/// <param name="foundColumnIndex">The index of the column where the search string was found.</param>
		/// <returns>
		/// The type of content that contained the search string: cell text, cell notes, or cell tags.
		/// </returns>
		public SearchFoundFlags Search(int sheetIndex, string searchString, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, bool includeCellText, bool includeNotes, bool includeTags, bool reverseSearching, int startRowIndex, int startColumnIndex, int endRowIndex, int endColumnIndex, bool searchAsBlockRange, ref int foundRowIndex, ref int foundColumnIndex)
		{
			return SearchCells(sheetIndex, searchString, caseSensitive, exactMatch, alternateSearch, useWildcards, includeCellText, includeNotes, includeTags, reverseSearching, startRowIndex, startColumnIndex, endRowIndex, endColumnIndex, searchAsBlockRange, ref foundRowIndex, ref foundColumnIndex);
		}

		private SearchFoundFlags SearchCells(int sheetIndex, object searchString, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, bool includeCellText, bool includeNotes, bool includeTags, bool reverseSearching, int startRowIndex, int startColumnIndex, int endRowIndex, int endColumnIndex, bool searchAsBlockRange, ref int foundRowIndex, ref int foundColumnIndex)
		{
			int i;
			int j;
			int num1;
			int num2;
			int num3;
			int num4;
			bool done = false;

			SearchFoundFlags searchFlag = SearchFoundFlags.Error;

			foundRowIndex = -1;
			foundColumnIndex = -1;
			if (sheetIndex < 0 || sheetIndex > Sheets.Count - 1 || (searchString == null || searchString.ToString().Length == 0))
			{
				return searchFlag;
			}
			if (searchString is string && !caseSensitive)
			{
				searchString = searchString.ToString().ToUpper();
			}

			if (startRowIndex == -1)
			{
				startRowIndex = 0;
			}
			if (startColumnIndex == -1)
			{
				startColumnIndex = 0;
			}
			if (endRowIndex == -1 || endRowIndex >= Sheets[sheetIndex].RowCount)
			{
				if (!includeNotes && !includeTags)
				{
					endRowIndex = Sheets[sheetIndex].NonEmptyRowCount - 1;
				}
				else
				{
					endRowIndex = Sheets[sheetIndex].RowCount - 1;
				}
			}
			if (endColumnIndex == -1 || endColumnIndex >= Sheets[sheetIndex].ColumnCount)
			{
				if (!includeNotes && !includeTags)
				{
					endColumnIndex = Sheets[sheetIndex].NonEmptyColumnCount - 1;
				}
				else
				{
					endColumnIndex = Sheets[sheetIndex].ColumnCount - 1;
				}
			}
			if (startRowIndex > endRowIndex && startColumnIndex > endColumnIndex)
			{
				return searchFlag;
			}

			num3 = alternateSearch ? startColumnIndex : startRowIndex;
			num4 = alternateSearch ? endColumnIndex : endRowIndex;
			num1 = alternateSearch ? startRowIndex : startColumnIndex;
			num2 = alternateSearch ? endRowIndex : endColumnIndex;
			if (num2 < num1)
			{
				if (searchAsBlockRange)
				{
					if (alternateSearch)
					{
						num1 = startRowIndex;
					}
					else
					{
						num1 = startColumnIndex;
					}
				}
				else
				{
					num1 = 0;
				}
				num3++;
			}
			if (reverseSearching)
			{
				for (i = num4; i >= num3; i--)
				{
					for (j = num2; j >= num1; j--)
					{
						if (!(searchString is string))
						{
                            ISheetStyleModel stylemodel = Sheets[sheetIndex].StyleModel;
							StyleInfo style = new StyleInfo();
							stylemodel.GetCompositeInfo(i, j, -1, style);
							if (searchString != null && style.Formatter != null)
							{
								string formatedSearchString = style.Formatter.Format(searchString);
								searchString = (formatedSearchString != null ? formatedSearchString : searchString.ToString());
								if (!caseSensitive)
								{
									searchString = searchString.ToString().ToUpper();
								}
							}
						}
						searchFlag |= MatchCell(sheetIndex, searchString.ToString(), caseSensitive, exactMatch, alternateSearch, useWildcards, includeCellText, includeNotes, includeTags, searchAsBlockRange, i, j, ref foundRowIndex, ref foundColumnIndex, ref done);

						if (done)
						{
							return searchFlag;
						}
						if (!searchAsBlockRange && j == num2)
						{
							num1 = 0;
						}
					}
				}
			}
			else
			{
				for (i = num3; i <= num4; i++)
				{
					for (j = num1; j <= num2; j++)
					{
						if (!(searchString is string))
						{
							ISheetStyleModel stylemodel = Sheets[sheetIndex].StyleModel;
							StyleInfo style = new StyleInfo();
							stylemodel.GetCompositeInfo(i, j, -1, style);
							if (searchString != null && style.Formatter != null)
							{
								string formatedSearchString = style.Formatter.Format(searchString);
								searchString = (formatedSearchString != null ? formatedSearchString : searchString.ToString());
								if (!caseSensitive)
								{
									searchString = searchString.ToString().ToUpper();
								}
							}
						}
						searchFlag |= MatchCell(sheetIndex, searchString.ToString(), caseSensitive, exactMatch, alternateSearch, useWildcards, includeCellText, includeNotes, includeTags, searchAsBlockRange, i, j, ref foundRowIndex, ref foundColumnIndex, ref done);

						if (done)
						{
							return searchFlag;
						}
						if (!searchAsBlockRange && j == num2)
						{
							num1 = 0;
						}
					}
				}
			}
			return searchFlag;
		}

		private SearchFoundFlags MatchCell(int sheetIndex, string searchString, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, bool includeCellText, bool includeNotes, bool includeTags, bool searchAsBlockRange, int rowIndex, int columnIndex, ref int foundRowIndex, ref int foundColumnIndex, ref bool done)
		{
			string cellText = null;
			string noteText = null;
			string tag = null;
			SearchFoundFlags searchFlag = SearchFoundFlags.Error;

			if (alternateSearch)
			{
				cellText = Sheets[sheetIndex].Cells[columnIndex, rowIndex].Text;
				noteText = Sheets[sheetIndex].Cells[columnIndex, rowIndex].Note;
				tag = Sheets[sheetIndex].Cells[columnIndex, rowIndex].Tag == null ? null : Sheets[sheetIndex].Cells[columnIndex, rowIndex].Tag.ToString();
			}
			else
			{
				cellText = Sheets[sheetIndex].Cells[rowIndex, columnIndex].Text;
				noteText = Sheets[sheetIndex].Cells[rowIndex, columnIndex].Note;
				tag = Sheets[sheetIndex].Cells[rowIndex, columnIndex].Tag == null ? null : Sheets[sheetIndex].Cells[rowIndex, columnIndex].Tag.ToString();
			}

			if (includeCellText)
			{
				if ((cellText != null) && (cellText.Length != 0))
				{
					if (!caseSensitive)
					{
						cellText = cellText.ToUpper();
					}
					if (!useWildcards)
					{
						if ((exactMatch && string.Compare(cellText, searchString) == 0) || (!exactMatch && (cellText.IndexOf(searchString) != -1)))
						{
							done = true;
							searchFlag |= SearchFoundFlags.CellText;
						}
					}
					else
					{
						StringSearch s = new StringSearch();
						s.MatchExact = exactMatch;
						s.SearchPattern = searchString;
						if (s.Find(cellText, 0))
						{
							done = true;
							searchFlag |= SearchFoundFlags.CellText;
						}
					}
				}
			}
			if (includeNotes)
			{
				if ((noteText != null) && (noteText.Length != 0))
				{
					if (!caseSensitive)
					{
						noteText = noteText.ToUpper();
					}
					if (!useWildcards)
					{
						if ((exactMatch && (string.Compare(noteText, searchString) == 0)) || (!exactMatch && (noteText.IndexOf(searchString) != -1)))
						{
							done = true;
							searchFlag |= SearchFoundFlags.CellNote;
						}
					}
					else
					{
						StringSearch s = new StringSearch();
						s.MatchExact = exactMatch;
						s.SearchPattern = searchString;
						if (s.Find(noteText, 0))
						{
							done = true;
							searchFlag |= SearchFoundFlags.CellNote;
						}
					}
				}
			}
			if (includeTags)
			{
				if ((tag != null) && (tag.Length != 0))
				{
					if (!caseSensitive)
					{
						tag = tag.ToUpper();
					}
					if (!useWildcards)
					{
						if ((exactMatch && (string.Compare(tag, searchString) == 0)) || (!exactMatch && (tag.IndexOf(searchString) != -1)))
						{
							done = true;
							searchFlag |= SearchFoundFlags.CellTag;
						}
					}
					else
					{
						StringSearch s = new StringSearch();
						s.MatchExact = exactMatch;
						s.SearchPattern = searchString;
						if (s.Find(tag, 0))
						{
							done = true;
							searchFlag |= SearchFoundFlags.CellTag;
						}
					}
				}
			}
			if (done)
			{
				if (alternateSearch)
				{
					foundRowIndex = columnIndex;
					foundColumnIndex = rowIndex;
				}
				else
				{
					foundRowIndex = rowIndex;
					foundColumnIndex = columnIndex;
				}
			}
			return searchFlag;
		}

		/// <summary>
		/// Searches for the specified string from the column headers or row headers within a range of cells in the spreadsheet.
		/// </summary>
		/// <param name="sheetIndex">The index of the sheet to search.</param>
		/// <param name="searchString">The search string.</param>
		/// <param name="searchRowHeaders">If true, the search searches the row headers; if false, the search searches the column headers.</param>
		/// <param name="foundRowIndex">The index of the row where the search string was found.</param>
		/// <param name="foundColumnIndex">The index of the column where the search string was found.</param>
		/// <returns>
		/// The type of content that contained the search string: cell text, cell notes, or cell tags.
		/// </returns>
		public SearchFoundFlags SearchHeaders(int sheetIndex, string searchString, bool searchRowHeaders, ref int foundRowIndex, ref int foundColumnIndex)
		{
			return FindText(sheetIndex, searchString, searchRowHeaders, false, false, false, true, true, false, false, 0, 0, -1, -1, false, ref foundRowIndex, ref foundColumnIndex);
		}

		/// <summary>
		/// Searches for the specified string from the column headers or row headers within a range of cells in the spreadsheet.
		/// </summary>
		/// <param name="sheetIndex">The index of the sheet to search.</param>
		/// <param name="searchString">The search string.</param>
		/// <param name="searchRowHeaders">If true, the search searches the row headers; if false, the search searches the column headers.</param>
		/// <param name="caseSensitive">If true, the search is case-sensitive.</param>
		/// <param name="exactMatch">If true, specifies to find an exact match.</param>
		/// <param name="alternateSearch">Not Used.</param>
		/// <param name="useWildcards">If true, the search uses wildcards.</param>
		/// <param name="includeCellText">If true, the search includes the cell text.</param>
		/// <param name="includeNotes">If true, the search includes the cell notes.</param>
		/// <param name="includeTags">If true, the search includes the cell tags.</param>
		/// <param name="startRowIndex">The starting row index.</param>
		/// <param name="startColumnIndex">The starting column index.</param>
		/// <param name="endRowIndex">The ending row index.</param>
		/// <param name="endColumnIndex">The ending column index.</param>
		/// <param name="foundRowIndex">The index of the row where the search string was found.</param>
		/// <param name="foundColumnIndex">The index of the column where the search string was found.</param>
		/// <returns>
		/// The header type that contained the search string: row header or column header.
		/// </returns>
		public SearchFoundFlags SearchHeaders(int sheetIndex, string searchString, bool searchRowHeaders, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, bool includeCellText, bool includeNotes, bool includeTags, int startRowIndex, int startColumnIndex, int endRowIndex, int endColumnIndex, ref int foundRowIndex, ref int foundColumnIndex)
		{
			return FindText(sheetIndex, searchString, searchRowHeaders, caseSensitive, exactMatch, alternateSearch, useWildcards, includeCellText, includeNotes, includeTags, startRowIndex, startColumnIndex, endRowIndex, endColumnIndex, false, ref foundRowIndex, ref foundColumnIndex);
		}

		#endregion

		#endregion
	}
}
