/*
 * Makes pasting a whole sheet from the clipboard undoable. On the first perform, SaveUndoState
 * reads a SheetView and an optional MemoryStream from the clipboard, and records the sheet's
 * clipboard name and the active index as the insertion point. Perform then gives the sheet a
 * unique name and inserts it. It rebinds custom names against an existing sheet with the same name
 * and replays the stream over the sheet. It also rebuilds sparklines, rebinds chart data from the
 * old name to the pasted sheet, reloads formulas and selects the new tab. Undo removes the same
 * object, so a redo inserts it again without reading the clipboard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using FarPoint.CalcEngine;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
namespace FarPoint.Win.Spread.UndoRedo
{
	public class ClipboardPasteSheetUndoAction : global::FarPoint.Win.Spread.UndoRedo.UndoAction
	{
		private SpreadView spreadView;
		private SheetView sheet;
		/// <summary>
		/// Present only when the clipboard data carried an entry keyed by the MemoryStream type
		/// name.
		/// </summary>
		private global::System.IO.MemoryStream stream;
		private int sheetIndex;
		/// <summary>
		/// The sheet name as it came from the clipboard, before any renaming. Chart references are
		/// rebound from this name.
		/// </summary>
		private string sheetName;
		public ClipboardPasteSheetUndoAction()
		{
		}
		public override bool PerformUndoAction(object sender)
		{
			global::System.Windows.Forms.Cursor current = global::System.Windows.Forms.Cursor.Current;
			if (current != global::System.Windows.Forms.Cursors.WaitCursor)
			{
				global::System.Windows.Forms.Cursor.Current = global::System.Windows.Forms.Cursors.WaitCursor;
			}
			// The static parser flag is saved before the try block and restored in finally on
			// every path.
			bool ignoreLocalSupport = global::FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport;
			bool result;
			try
			{
				global::FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = true;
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
						this.spreadView.Owner.SuspendLayout();
						global::System.Collections.ArrayList arrayList = new global::System.Collections.ArrayList();
						int num = 1;
						SheetView sheetView = null;
						// Gathers every existing sheet name for the uniqueness check. sheetView
						// becomes the existing sheet whose name equals the pasted one; it stays
						// null when no such sheet exists, and then custom names are not rebound.
						foreach (SheetView current2 in this.spreadView.Sheets)
						{
							arrayList.Add(current2.SheetName);
							if (current2.SheetName == this.sheet.SheetName)
							{
								sheetView = current2;
							}
						}
						foreach (SpreadChart current3 in this.sheet.Charts)
						{
							current3.SheetView = this.sheet;
						}
						// Splits a name of the form "Base (n)" into a base and a number. A pasted
						// "Sales (2)" with "Sales (2)" and "Sales (3)" taken gives base "Sales"
						// and num 2; the loop then tries "Sales (3)" and settles on "Sales (4)". A
						// plain "Sales" that is already taken starts at num 1 and becomes "Sales
						// (2)".
						global::System.Text.RegularExpressions.Regex regex = new global::System.Text.RegularExpressions.Regex("^(.*)\\ \\((\\d+)\\)$", global::System.Text.RegularExpressions.RegexOptions.Singleline);
						global::System.Text.RegularExpressions.Match match = regex.Match(this.sheet.SheetName);
						string text;
						if (match.Success && match.Groups.Count == 3)
						{
							text = match.Groups[1].Value;
							// A number too large for int fails TryParse and restarts the count at
							// 1.
							if (!int.TryParse(match.Groups[2].Value, out num))
							{
								num = 1;
							}
						}
						else
						{
							text = this.sheet.SheetName;
						}
						// A name that no existing sheet uses is kept as it is.
						string text2 = this.sheet.SheetName;
						while (arrayList.Contains(text2))
						{
							num++;
							text2 = string.Concat(new string[]
							{
								text,
								" (",
								num.ToString(),
								")"
							});
						}
						this.sheet.SheetName = text2;
						this.sheet.Worksheet.m_s();
						this.sheet.Worksheet.ClipboardPaste_RenameTables(((Workbook)this.spreadView.Owner.p_b).ActiveSheet);
						this.spreadView.Sheets.Insert(this.sheetIndex, this.sheet);
						// Custom names are rebound only for non-worksheet data models, and only
						// when a sheet with the same name exists.
						if (!this.sheet.IsWorksheetDataModel)
						{
							global::System.Collections.IEnumerator customNameEnumerator = this.sheet.GetCustomNameEnumerator(true);
							if (customNameEnumerator != null)
							{
								// Reset puts the enumerator before the first name, so the MoveNext
								// loop below visits all of them.
								customNameEnumerator.Reset();
							}
							if (sheetView != null && customNameEnumerator != null)
							{
								global::FarPoint.Win.Spread.Model.Parser parser = new global::FarPoint.Win.Spread.Model.Parser();
								while (customNameEnumerator.MoveNext())
								{
									string name = customNameEnumerator.Current as string;
									global::FarPoint.CalcEngine.Expression expression = this.sheet.GetCustomName(name, true);
									// Each sheet-level name is rebound from the pasted sheet's
									// model to the existing sheet's model, then re-added with the
									// existing sheet's comment.
									expression = parser.RebindExternalExpression(expression, this.sheet.DataModel, sheetView.DataModel);
									this.sheet.AddCustomName(name, expression, true, sheetView.GetCustomNameComment(name, true));
								}
								// With cross-sheet references enabled, workbook-level names are
								// resolved as well, and only those that resolve to a non-null
								// expression are added.
								if (this.spreadView.Owner.EnableCrossSheetReference)
								{
									global::System.Collections.IEnumerator customNameEnumerator2 = this.sheet.GetCustomNameEnumerator(false);
									if (customNameEnumerator2 != null)
									{
										while (customNameEnumerator2.MoveNext())
										{
											string name2 = customNameEnumerator2.Current as string;
											global::FarPoint.CalcEngine.Expression expression2 = parser.ResolveSheetCustomName(name2, this.sheet, sheetView);
											if (expression2 != null)
											{
												this.sheet.AddCustomName(name2, expression2, true, sheetView.GetCustomNameComment(name2, false));
											}
										}
									}
								}
							}
						}
						if (this.stream != null)
						{
							// Replays the clipboard stream over the full sheet range with formula,
							// view and column manipulation options, then closes the workbook that
							// the result holds.
							global::GrapeCity.Spreadsheet.Win.CommandExtension.ProcessStream(this.sheet.Worksheet, 0, 0, this.sheet.RowCount - 1, this.sheet.ColumnCount - 1, global::GrapeCity.Spreadsheet.ManipulationOptions.CreateFormulaCloperHandler | SheetView.ViewManipulationOption | SheetView.ColumnManipulationOption, this.stream, null, true, true).Workbook.Close(false, null, true);
						}
						global::FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle = this.sheet.ReferenceStyle;
						// The reference style stays R1C1 while sparklines, charts and formulas are
						// reloaded. The saved style is put back just before returning true.
						this.sheet.ReferenceStyle = global::FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
						DefaultSparklineContainer defaultSparklineContainer = new DefaultSparklineContainer(this.sheet);
						if (this.sheet.SparklineContainer != null)
						{
							foreach (ISparklineGroup current4 in this.sheet.SparklineContainer)
							{
								// Each group is cloned, its settings are copied from the source
								// group, and then those settings are replaced by their own clone
								// before the group joins the new container.
								ExcelSparklineGroup excelSparklineGroup = (ExcelSparklineGroup)((ICloneable)current4).Clone();
								((ExcelSparklineSetting)excelSparklineGroup.Setting).CopyFrom((ExcelSparklineSetting)((ExcelSparklineGroup)current4).Setting);
								ExcelSparklineSetting setting = (ExcelSparklineSetting)((ExcelSparklineSetting)excelSparklineGroup.Setting).Clone();
								excelSparklineGroup.Setting = setting;
								defaultSparklineContainer.Add(excelSparklineGroup);
							}
							this.sheet.SparklineContainer = defaultSparklineContainer;
						}
						defaultSparklineContainer.Owner = this.sheet;
						bool wasBusy = this.sheet.isCellBusy;
						// isCellBusy is held true during the sparkline and selection reload, and
						// finally restores the previous value.
						this.sheet.isCellBusy = true;
						try
						{
							this.sheet.ReloadSparklineFormulas();
							this.sheet.RefreshSelectionHandler();
						}
						finally
						{
							this.sheet.isCellBusy = wasBusy;
						}
						foreach (SpreadChart current5 in this.sheet.Charts)
						{
							// a2 is set for the rebinding below and put back to its earlier value
							// before m_aa is called.
							bool previous = current5.a2;
							current5.a2 = true;
							SpreadChartExtension instance = SpreadChartExtension.Instance;
							instance.FindSheetViewForSheetCellRanges(current5, this.spreadView.Owner);
							foreach (global::FarPoint.Win.Chart.Series current6 in current5.SeriesContainsData)
							{
								// For every series with data, its category, series name and
								// non-null data fields each get m_d with the clipboard name and
								// the pasted sheet. A null data source is skipped.
								SeriesDataSource seriesDataSource = instance.CreateSeriesDataSource(current6, current5);
								if (seriesDataSource != null)
								{
									if (seriesDataSource.Category != null)
									{
										seriesDataSource.Category.m_d(this.sheetName, this.sheet);
									}
									if (seriesDataSource.SeriesName != null)
									{
										seriesDataSource.SeriesName.m_d(this.sheetName, this.sheet);
									}
									foreach (SeriesDataField current7 in seriesDataSource.Data)
									{
										if (current7 != null)
										{
											current7.m_d(this.sheetName, this.sheet);
										}
									}
								}
							}
							current5.a2 = previous;
							current5.m_aa();
						}
						this.sheet.LoadFormulas(false);
						this.sheet.RecalculateAggregations();
						// When the pasted sheet already has the active index, changing
						// ActiveSheetIndex would do nothing, so m_n is called on the drawing
						// container instead.
						if (this.spreadView.ActiveSheetIndex != this.sheetIndex)
						{
							this.spreadView.ActiveSheetIndex = this.sheetIndex;
						}
						else
						{
							this.sheet.DrawingContainer.m_n(false);
						}
						// Every tab is deselected first so that only the pasted sheet's tab ends
						// up selected.
						for (int i = 0; i < this.spreadView.Sheets.Count; i++)
						{
							this.spreadView.Sheets[i].Worksheet.View.TabSelected = false;
						}
						this.spreadView.Sheets[this.sheetIndex].Worksheet.View.TabSelected = true;
						done = true;
						this.sheet.ReferenceStyle = referenceStyle;
					}
				}
				result = done;
			}
			catch (global::System.Exception ex)
			{
				if (this.spreadView != null)
				{
					this.spreadView.Owner.m_kv(this.spreadView, false, default(global::FarPoint.Win.Spread.EditError), -1, -1, ex.Message, ex, false);
				}
				result = false;
			}
			finally
			{
				global::FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = ignoreLocalSupport;
				global::System.Windows.Forms.Cursor.Current = current;
				if (this.spreadView != null)
				{
					this.spreadView.Owner.m_mw();
					this.spreadView.Owner.ResumeLayout(true);
				}
			}
			return result;
		}
		protected override bool SaveUndoState()
		{
			// The clipboard is read only on the first run; a redo reuses the sheet and stream held
			// from that run. Any exception while reading leaves the fields as they are and makes
			// this return false when no sheet was read.
			if (this.sheet == null)
			{
				try
				{
					global::System.Windows.Forms.DataObject dataObject = global::System.Windows.Forms.Clipboard.GetDataObject() as global::System.Windows.Forms.DataObject;
					if (dataObject != null)
					{
						this.sheet = (SheetView)dataObject.GetData(typeof(SheetView).FullName);
						if (this.sheet != null)
						{
							this.sheetName = this.sheet.SheetName;
							// The pasted sheet is inserted at the index that was active when the
							// paste began.
							this.sheetIndex = this.spreadView.ActiveSheetIndex;
						}
						if (dataObject.GetDataPresent(typeof(global::System.IO.MemoryStream).FullName))
						{
							this.stream = (global::System.IO.MemoryStream)dataObject.GetData(typeof(global::System.IO.MemoryStream).FullName);
						}
					}
				}
				catch (global::System.Exception)
				{
				}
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
					// Removes the object itself. The object keeps its changed name, so a later
					// redo runs the renaming loop again.
					this.spreadView.Sheets.Remove(this.sheet);
					result = true;
				}
			}
			return result;
		}
	}
}
