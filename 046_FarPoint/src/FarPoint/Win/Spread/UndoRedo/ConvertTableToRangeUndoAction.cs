/*
 * Records and reverses the conversion of a named table on a sheet into a plain cell range.
 * PerformUndoAction calls SaveUndoState first, which takes one of two paths. In flatten-style mode
 * it hands the whole job to a TableActionsCommand. Otherwise it copies the table's data cells and
 * table layout into clipboard-style objects, snapshots the formulas and defined names that depend
 * on the table across the workbook's sheets, and records auto row heights. Undo replays whichever
 * state was saved: either the command's own undo, or a paste of the saved cells back over the data
 * range followed by restoring formulas and row heights.
 */
using System;
using GrapeCity.Spreadsheet.Localization;
namespace FarPoint.Win.Spread.UndoRedo
{
	public class ConvertTableToRangeUndoAction : UndoAction
	{		
		private RalraNo spread;
		
		private SheetView sheetView;
		
		private string tableName;
		
		private FarPoint.Win.Spread.Model.CellRange dataRange;
		
		private CellInfoRange cellInfoRange;
		
		/// <summary>
		/// Filled by reference from CellInfoRange.FromCellRange; it carries the table definitions
		/// that the undo paste puts back, and its tables are checked for active row filters.
		/// </summary>
		private TableViewClipboardInfo tableClipboardInfo;
		
		/// <summary>
		/// Formula state of the cells and defined names that depend on the table, taken before
		/// conversion and reapplied through FormulaSnapshot.ApplyToSpread on undo.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, FormulaSnapshot> formulaSnapshots;
		
		/// <summary>
		/// Auto row heights for the rows of the data range, starting at dataRange.Row; null when
		/// there is no owner spread or its AutoRowHeight legacy flag is set.
		/// </summary>
		private int[] autoHeights;
		
		/// <summary>
		/// Non-null only in flatten-style mode, and its presence selects the command path in
		/// ToString, Undo, PerformUndoAction and IsUndoable.
		/// </summary>
		private GrapeCity.Spreadsheet.Commands.TableActionsCommand command;
		
		public ConvertTableToRangeUndoAction(RalraNo ralraNo, SheetView sheetView, string tableName) : base(true)
		{
			this.spread = ralraNo;
			this.sheetView = sheetView;
			this.tableName = tableName;
		}
		
		public override string ToString()
		{
			// Until SaveUndoState has created a command, the description falls back to the
			// localized table-to-range text.
			if (this.command == null) {
				return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Table.ConvertToRange", null);
			}
			return this.command.ToString();
		}
		
		protected override bool SaveUndoState()
		{
			FarPoint.Win.Spread.Model.ITableRange tableRange = null;
			// A missing sheet, an empty name or an unknown table makes this return false, so
			// PerformUndoAction then converts nothing.
			if (this.sheetView != null && string.IsNullOrEmpty(this.tableName) == false) {
				tableRange = this.sheetView.GetTableRange(this.tableName);
				if (tableRange != null) {
					TableView tableView = tableRange as TableView;
					// In flatten-style mode the command keeps its own snapshot, and dataRange,
					// cellInfoRange and autoHeights stay unset.
					if (this.spread.Workbook.IsFlattenStyleMode()) {
						this.command = new GrapeCity.Spreadsheet.Commands.TableActionsCommand(tableView.BoundTable);
						this.command.SaveUndoState();
						return true;
					}
					this.dataRange = tableRange.DataRange;
					RowClipInfoRange rowClipInfoRange = null;
					ColumnClipInfoRange colClipInfoRange = null;
					// The row and column clip ranges are produced but discarded; only the cell
					// data and the table clipboard info are kept.
					this.cellInfoRange = CellInfoRange.FromCellRange(this.sheetView, this.dataRange, ref rowClipInfoRange, ref colClipInfoRange, ref this.tableClipboardInfo);
					RalraNo ralraNo;
					System.Collections.Generic.HashSet<string> hashSet = new System.Collections.Generic.HashSet<string>();
					System.Collections.Generic.HashSet<string> hashSet2 = new System.Collections.Generic.HashSet<string>();
					System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<System.Drawing.Point>> dictionary = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<System.Drawing.Point>>();
					// Seeds one empty point set per sheet name before dependents are gathered;
					// Dictionary.Add throws if two sheets share a name.
					foreach (SheetView sheet in this.spread.Sheets) {
						dictionary.Add(sheet.SheetName, new System.Collections.Generic.HashSet<System.Drawing.Point>());
					}
					this.sheetView.Worksheet.GetDependentCellsAndDefinedNames(tableView.BoundTable, ref dictionary, ref hashSet, ref hashSet2);
					this.formulaSnapshots = FormulaSnapshot.CreateFromCells(this.spread, dictionary, hashSet, hashSet2);
					ralraNo = this.sheetView.GetFirstOwnerSpread();
					// The same owner and legacy-flag test decides in PerformUndoAction whether
					// rows are auto-fitted, so heights are saved exactly when they will change.
					if (ralraNo != null && (ralraNo.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0) {
						this.autoHeights = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetAutoHeights(this.sheetView.Worksheet, this.dataRange.Row, this.dataRange.Row2, true);
					} else {
						this.autoHeights = null;
					}
					return true;
				}
			}
			return false;
		}
		
		public override bool Undo(object sender)
		{
			if (this.sheetView != null && !string.IsNullOrEmpty(this.tableName)) {
				if (this.command != null) {
					bool success = this.command.Undo(true).Success;
					FormulaSnapshot.ApplyToSpread(this.spread, this.formulaSnapshots, null);
					return success;
				}
				if (this.dataRange != null) {
					System.Windows.Forms.DataObject dataObject = new System.Windows.Forms.DataObject();
					if (this.cellInfoRange != null) {
						// The clipboard data is flagged as an undo paste before it goes into the
						// DataObject that PasteInternal reads.
						this.cellInfoRange.ClipboardBehavior |= ClipboardBehavior.Undo;
						dataObject.SetData(this.cellInfoRange);
					}
					bool flag = false;
					// Remembers whether any restored table had a filter applied, so a
					// row-filter-changed event can be raised after the paste when the sheet uses
					// DefaultRowFilter.
					if (this.tableClipboardInfo != null) {
						dataObject.SetData(typeof(TableViewClipboardInfo).FullName, this.tableClipboardInfo);
						if (this.tableClipboardInfo.tables != null) {
							foreach (TableView tableView in this.tableClipboardInfo.tables) {
								if (tableView.TableRowFilterInternal != null && tableView.TableRowFilterInternal.IsAnyFilterApplied()) {
									flag = true;
									break;
								}
							}
						}
					}
					// IsLoading is held true for the paste, formula restore and height restore,
					// and is put back to its prior value in finally even if one of them throws.
					bool loading = this.sheetView.IsLoading;
					try {
						this.sheetView.IsLoading = true;
						this.sheetView.PasteInternal(ClipboardPasteOptions.All, dataObject, this.dataRange, true);
						if (flag && this.sheetView.RowFilter is FarPoint.Win.Spread.DefaultRowFilter) {
							this.sheetView.RaiseRowFilterChanged(true);
						}
						FormulaSnapshot.ApplyToSpread(this.spread, this.formulaSnapshots, null);
						if (this.autoHeights != null) {
							GrapeCity.Spreadsheet.Win.WorksheetExtension.SetAutoHeights(this.sheetView.Worksheet, this.autoHeights, this.dataRange.Row);
							this.sheetView.RefreshSpreadViews();
						}
					}
					finally {
						// The saved cell, table and formula state is released after one use, and a
						// fresh SaveUndoState (run by PerformUndoAction) refills it.
						this.cellInfoRange = null;
						this.tableClipboardInfo = null;
						this.formulaSnapshots = null;
						this.sheetView.IsLoading = loading;
					}
					this.sheetView.GetFirstOwnerSpread()?.NotifyActiveCellChanged();
					return true;
				}
			}
			return false;
		}
		
		public override bool PerformUndoAction(object sender)
		{
			// State is re-saved on every redo, so the snapshot always matches the sheet as it is
			// just before conversion.
			if (this.SaveUndoState()) {
				if (this.command != null) {
					return this.command.Execute(null).Success;
				}
				this.sheetView.ConvertTableToRange(this.tableName);
				RalraNo ralraNo = this.sheetView.GetFirstOwnerSpread();
				if (ralraNo != null && (ralraNo.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0) {
					// Auto-fits every row and column of the former data range so that rows fit the
					// now-plain cells.
					this.sheetView.Worksheet.AutoFitRow(this.dataRange.Row, this.dataRange.Column, this.dataRange.Row2, this.dataRange.Column2, false, true);
				}
				ralraNo?.NotifyActiveCellChanged();
				return true;
			}
			return false;
		}
		
		internal override bool IsUndoable
		{
			get
			{
				// Undo is offered unless the command declares no undo support, or, on the legacy
				// path, unless the table's bound table reports it is binding.
				if (this.command != null) {
					return this.command.UndoSupport != GrapeCity.Spreadsheet.Commands.UndoSupport.None;
				}
				return !this.sheetView.GetTable(this.tableName).BoundTable.IsBinding();
			}
		}
	}
}
