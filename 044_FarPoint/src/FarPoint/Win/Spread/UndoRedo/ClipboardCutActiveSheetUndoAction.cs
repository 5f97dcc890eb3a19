/*
 * Makes cutting the active sheet undoable. On perform, it records the sheet, its index and the
 * names that depend on it, then puts the sheet object on the Windows clipboard. Unless the Style
 * legacy behavior is set, it also puts the stream from a cut command over the whole sheet there.
 * After a successful clipboard write, it calls m_e on the sheet collection with the recorded
 * index. Undo inserts the same sheet object back at that index and restores the dependent names,
 * so a later redo works on the same object.
 */
using System;
namespace FarPoint.Win.Spread.UndoRedo
{
	public class ClipboardCutActiveSheetUndoAction : global::FarPoint.Win.Spread.UndoRedo.UndoAction
	{
		private SpreadView spreadView;
		private SheetView sheet;
		private int sheetIndex;
		/// <summary>
		/// Names that refer to the sheet, taken from the whole-sheet range (-1,-1,-1,-1). Null
		/// means they have not been captured yet; Undo resets this to null so the next perform
		/// captures them again.
		/// </summary>
		private global::System.Collections.Generic.Dictionary<string, global::DependencyNameHelper> dependentNames;
		public ClipboardCutActiveSheetUndoAction()
		{
		}
		public override bool PerformUndoAction(object sender)
		{
			// The cursor found here is put back in the outer finally, whether the cut succeeds,
			// fails or throws.
			global::System.Windows.Forms.Cursor current = global::System.Windows.Forms.Cursor.Current;
			if (current != global::System.Windows.Forms.Cursors.WaitCursor)
			{
				global::System.Windows.Forms.Cursor.Current = global::System.Windows.Forms.Cursors.WaitCursor;
			}
			bool result;
			try
			{
				bool done = false;
				this.spreadView = (sender as SpreadView);
				if (this.spreadView == null)
				{
					done = false;
				}
				else
				{
					if (this.SaveUndoState())
					{
						// The static parser flag is forced to true only for the clipboard work,
						// and the inner finally restores the saved value even when an exception is
						// thrown.
						bool ignoreLocalSupport = global::FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport;
						try
						{
							global::FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = true;
							// On a redo the user may have switched tabs, so the recorded sheet is
							// made active again before it is cut.
							if (this.spreadView.ActiveSheetIndex != this.sheetIndex)
							{
								this.spreadView.ActiveSheetIndex = this.sheetIndex;
							}
							global::System.Windows.Forms.DataObject dataObject = new global::System.Windows.Forms.DataObject();
							// The sheet object is keyed by its type's full name, which is the same
							// key the paste action reads back.
							dataObject.SetData(typeof(SheetView).FullName, this.sheet);
							// The cut command spans rows 0..RowCount-1 and columns
							// 0..ColumnCount-1, so a 100x26 sheet gives 0,0,99,25. If CustomData
							// is not a MemoryStream, the `as` cast stores null under the stream
							// key.
							if (this.spreadView != null && (this.spreadView.Owner.LegacyBehaviors & global::FarPoint.Win.Spread.LegacyBehaviors.Style) == 0)
							{
								global::GrapeCity.Spreadsheet.Commands.Command command = new global::GrapeCity.Spreadsheet.Commands.LegacyClipboardCutCommand(this.sheet.Worksheet, 0, 0, this.sheet.RowCount - 1, this.sheet.ColumnCount - 1, global::GrapeCity.Spreadsheet.ManipulationOptions.CreateFormulaCloperHandler);
								global::RalraNoWorkbook workbook = this.spreadView.Owner.p_b;
								global::GrapeCity.Spreadsheet.Commands.CommandResult commandResult = workbook.WorkbookSet.CommandManager.Execute(command, workbook, true);
								dataObject.SetData(typeof(global::System.IO.MemoryStream).FullName, commandResult.CustomData as global::System.IO.MemoryStream);
							}
							global::System.Windows.Forms.Clipboard.SetDataObject(dataObject);
							done = true;
						}
						catch (global::System.Exception failure)
						{
							this.spreadView.Owner.m_kv(this.spreadView, false, default(global::FarPoint.Win.Spread.EditError), -1, -1, failure.Message, failure, false);
							// A failure here leaves done false, so the sheet is neither flagged
							// nor passed to m_e below.
							done = false;
						}
						finally
						{
							global::FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = ignoreLocalSupport;
						}
						if (done)
						{
							// Recalculation of dependent formulas is switched off before the sheet
							// leaves the collection. Undo switches it back on.
							if (this.spreadView.Sheets[this.sheetIndex].DataModel is global::FarPoint.Win.Spread.Model.DefaultSheetDataModel)
							{
								((global::FarPoint.Win.Spread.Model.DefaultSheetDataModel)this.spreadView.Sheets[this.sheetIndex].DataModel).NotRecalculateDependentFormulas = true;
							}
							this.spreadView.Sheets.m_e(this.sheetIndex, true, false, true);
						}
					}
				}
				result = done;
			}
			catch (global::System.Exception failure)
			{
				if (this.spreadView != null)
				{
					this.spreadView.Owner.m_kv(this.spreadView, false, default(global::FarPoint.Win.Spread.EditError), -1, -1, failure.Message, failure, false);
				}
				result = false;
			}
			finally
			{
				global::System.Windows.Forms.Cursor.Current = current;
				if (this.spreadView != null)
				{
					// m_mw runs on every exit path once a view was supplied, including failures.
					this.spreadView.Owner.m_mw();
				}
			}
			return result;
		}
		protected override bool SaveUndoState()
		{
			// State is captured only on the first run, so a redo cuts the same sheet at the same
			// index; dependent names dropped by Undo are captured again.
			if (this.sheet == null && this.spreadView != null)
			{
				this.sheet = this.spreadView.GetSheetView();
				if (this.sheet != null)
				{
					this.sheetIndex = this.spreadView.Sheets.IndexOf(this.sheet);
				}
			}
			if (this.sheet != null && this.dependentNames == null)
			{
				// Captured only while dependentNames is null, which covers both the first run and
				// any run that follows an Undo.
				this.dependentNames = this.sheet.GetDependentRanges(new global::FarPoint.Win.Spread.Model.CellRange(-1, -1, -1, -1));
			}
			return this.sheet != null;
		}
		public override bool Undo(object sender)
		{
			bool result = false;
			this.spreadView = (sender as SpreadView);
			if (this.spreadView == null)
			{
				result = false;
			}
			else
			{
				if (this.sheet != null)
				{
					// The same object captured by SaveUndoState goes back at its original index.
					// Without a captured sheet, Undo returns false and changes nothing.
					this.spreadView.Sheets.Insert(this.sheetIndex, this.sheet);
					if (this.sheet.DataModel is global::FarPoint.Win.Spread.Model.DefaultSheetDataModel)
					{
						((global::FarPoint.Win.Spread.Model.DefaultSheetDataModel)this.sheet.DataModel).NotRecalculateDependentFormulas = false;
					}
					// Dependent names are restored and then dropped; a redo captures them again
					// before the sheet is removed.
					global::DependencyNameHelper.m_c(this.spreadView.Owner, this.dependentNames, null);
					this.dependentNames = null;
					if (this.spreadView.ActiveSheetIndex != this.sheetIndex)
					{
						this.spreadView.ActiveSheetIndex = this.sheetIndex;
					}
					result = true;
				}
			}
			return result;
		}
	}
}
