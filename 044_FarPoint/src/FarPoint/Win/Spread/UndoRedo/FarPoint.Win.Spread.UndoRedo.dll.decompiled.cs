/*
 * Undo actions for conditional formatting on a SheetView. ConditionalFormatUndoAction builds a
 * ConditionalFormat from its stored operands and prepends it to each targeted cell, row, column or
 * the whole sheet, after saving earlier formats through its base so Undo can clear and restore
 * them. ClearConditionalFormatUndoAction saves and then clears through the same base.
 * ClearConditionalFormattingUndoAction snapshots state with SheetView.CaptureConditionalFormatting
 * before clearing its cloned ranges, and hands that snapshot back on Undo. In all three,
 * PerformUndoAction records the state that Undo later restores, so it has to run first.
 */
using System;
using System.Collections.Generic;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Localization;

namespace FarPoint.Win.Spread.UndoRedo
{
	/// <summary>
	/// Adds one conditional format, built from a style, an operator and up to two condition
	/// strings, to a set of ranges.
	/// </summary>
	public class ConditionalFormatUndoAction : ConditionalFormatUndoActionBase
	{
		protected NamedStyle nameStyle;

		protected ComparisonOperator comparisonOperator;

		/// <summary>
		/// When not null, PerformUndoAction treats both condition strings as formula text and drops
		/// their first character instead of passing them through GetCorrectConditionString.
		/// </summary>
		protected Expression firstExpression;

		protected Expression lastExpression;

		protected string firstCondition;

		protected string lastCondition;

		public ConditionalFormatUndoAction()
		{
		}

		public ConditionalFormatUndoAction(SheetView sheetView, CellRange[] cellRanges, NamedStyle nameStyle, ComparisonOperator comparisonOperator, Expression firstExpression, Expression lastExpression, string firstCondition, string lastCondition)
			: base(sheetView, cellRanges)
		{
			this.nameStyle = nameStyle;
			this.comparisonOperator = comparisonOperator;
			this.firstCondition = firstCondition;
			this.lastCondition = lastCondition;
			this.firstExpression = firstExpression;
			this.lastExpression = lastExpression;
		}

		public override bool PerformUndoAction(object sender)
		{
			// Without a sheet, ranges and style there is nothing to build, so the action reports
			// failure.
			if (sheetView == null || cellRanges == null || nameStyle == null)
			{
				return false;
			}
			try
			{
				// Saving comes before any change, so Undo's restore sees the formats as they were.
				SaveConditionalFormat();
				int num = -1;
				int num2 = -1;
				int num3 = 0;
				int num4 = 0;
				// Each range sets a kind, a start (num3 row, num4 column) and counts (num rows,
				// num2 columns); a count stays -1 on the axis the range does not limit.
				CellRangeType cellRangeType = CellRangeType.Sheet;
				CellRange[] array = cellRanges;
				foreach (CellRange cellRange in array)
				{
					num = -1;
					num2 = -1;
					num3 = 0;
					num4 = 0;
					cellRangeType = CellRangeType.Sheet;
					// Row -1 and Column -1 mean the whole sheet, given counts of 0 so that it
					// reaches the single-call branch below.
					if (cellRange.Row == -1 && cellRange.Column == -1)
					{
						num = 0;
						num2 = 0;
					}
					else if (cellRange.Row == -1 && cellRange.Column != -1)
					{
						// Column range: num stays -1, so the cell loop is skipped and the loop
						// below walks ColumnCount columns; for example, Column 3 with ColumnCount
						// 2 gives columns 3 and 4, each with row -1.
						cellRangeType = CellRangeType.Column;
						num4 = cellRange.Column;
						num2 = cellRange.ColumnCount;
					}
					else if (cellRange.Row != -1 && cellRange.Column == -1)
					{
						// Row range, the mirror of the column case: RowCount rows from Row, each
						// with column -1.
						cellRangeType = CellRangeType.Row;
						num3 = cellRange.Row;
						num = cellRange.RowCount;
					}
					else if (cellRange.Row >= 0 && cellRange.Column >= 0)
					{
						cellRangeType = CellRangeType.Cell;
						num3 = cellRange.Row;
						num4 = cellRange.Column;
						num = cellRange.RowCount;
						num2 = cellRange.ColumnCount;
					}
					ConditionalFormat conditionalFormat = null;
					if (num == 0 && num2 == 0)
					{
						// Ranges whose kind is not the enum's zero value are skipped here, such as
						// a cell range with both counts 0.
						if (cellRangeType != 0)
						{
							continue;
						}
						// A formula strips the leading character, a non-empty condition is
						// normalized, and an empty first condition gives a format with no
						// operands.
						if (firstExpression != null)
						{
							string operand = firstCondition;
							string operand2 = lastCondition;
							if (firstCondition != null)
							{
								// On an empty string, Substring(1) throws, and the catch turns
								// that into a false result.
								operand = firstCondition.Substring(1);
							}
							if (lastCondition != null)
							{
								operand2 = lastCondition.Substring(1);
							}
							conditionalFormat = new ConditionalFormat(operand, operand2, nameStyle, comparisonOperator);
						}
						else if (firstCondition != "")
						{
							// A null firstCondition also reaches this branch; its operand then
							// stays null.
							string operand3 = firstCondition;
							string operand4 = lastCondition;
							if (firstCondition != null)
							{
								operand3 = GetCorrectConditionString(firstCondition);
							}
							if (lastCondition != null)
							{
								// operand4 still holds lastCondition at this point, so this
								// normalizes the last condition.
								operand4 = GetCorrectConditionString(operand4);
							}
							conditionalFormat = new ConditionalFormat(operand3, operand4, nameStyle, comparisonOperator);
						}
						else
						{
							conditionalFormat = new ConditionalFormat(null, null, nameStyle, comparisonOperator);
						}
						SetConditionalFormat(cellRange.Row, cellRange.Column, conditionalFormat);
						continue;
					}
					// Example: Row 2, Column 1, RowCount 2, ColumnCount 3 makes six calls, for
					// rows 2 to 3 by columns 1 to 3, each with its own new ConditionalFormat.
					if (num > 0 && num2 > 0)
					{
						for (int j = 0; j < num; j++)
						{
							for (int k = 0; k < num2; k++)
							{
								if (cellRangeType == CellRangeType.Cell)
								{
									if (firstExpression != null)
									{
										string operand5 = firstCondition;
										string operand6 = lastCondition;
										if (firstCondition != null)
										{
											operand5 = firstCondition.Substring(1);
										}
										if (lastCondition != null)
										{
											operand6 = lastCondition.Substring(1);
										}
										conditionalFormat = new ConditionalFormat(operand5, operand6, nameStyle, comparisonOperator);
									}
									else if (firstCondition != "")
									{
										string operand7 = firstCondition;
										string operand8 = lastCondition;
										if (firstCondition != null)
										{
											operand7 = GetCorrectConditionString(firstCondition);
										}
										if (lastCondition != null)
										{
											operand8 = GetCorrectConditionString(operand8);
										}
										conditionalFormat = new ConditionalFormat(operand7, operand8, nameStyle, comparisonOperator);
									}
									else
									{
										conditionalFormat = new ConditionalFormat(null, null, nameStyle, comparisonOperator);
									}
									SetConditionalFormat(num3 + j, num4 + k, conditionalFormat);
								}
							}
						}
						continue;
					}
					int row = -1;
					int column = -1;
					// The axis a range does not limit holds -1, so the larger value is the count
					// along the range's own axis.
					int num5 = ((num > num2) ? num : num2);
					for (int l = 0; l < num5; l++)
					{
						if (cellRangeType == CellRangeType.Column)
						{
							row = -1;
							column = cellRange.Column + l;
						}
						else if (cellRangeType == CellRangeType.Row)
						{
							row = cellRange.Row + l;
							column = -1;
						}
						if (firstExpression != null)
						{
							string operand9 = firstCondition;
							string operand10 = lastCondition;
							if (firstCondition != null)
							{
								operand9 = firstCondition.Substring(1);
							}
							if (lastCondition != null)
							{
								operand10 = lastCondition.Substring(1);
							}
							conditionalFormat = new ConditionalFormat(operand9, operand10, nameStyle, comparisonOperator);
						}
						else if (firstCondition != "")
						{
							string operand11 = firstCondition;
							string operand12 = lastCondition;
							if (firstCondition != null)
							{
								operand11 = GetCorrectConditionString(firstCondition);
							}
							if (lastCondition != null)
							{
								operand12 = GetCorrectConditionString(operand12);
							}
							conditionalFormat = new ConditionalFormat(operand11, operand12, nameStyle, comparisonOperator);
						}
						else
						{
							conditionalFormat = new ConditionalFormat(null, null, nameStyle, comparisonOperator);
						}
						SetConditionalFormat(row, column, conditionalFormat);
					}
				}
			}
			catch (Exception)
			{
				// Any exception, including one from the base save, ends the action as failed;
				// ranges already handled keep their new format.
				return false;
			}
			return true;
		}

		/// <summary>
		/// Puts the given format ahead of any formats already on the row, column or cell.
		/// </summary>
		protected void SetConditionalFormat(int row, int column, ConditionalFormat conditionalFormat)
		{
			if (sheetView == null)
			{
				return;
			}
			ConditionalFormat[] conditionalFormats = sheetView.GetConditionalFormats(row, column);
			if (conditionalFormats != null && conditionalFormats.Length != 0)
			{
				List<ConditionalFormat> list = new List<ConditionalFormat>(conditionalFormats);
				// Index 0 puts the new format before the existing ones in the rebuilt array.
				list.Insert(0, conditionalFormat);
				// Clearing first means the combined array replaces the old formats rather than
				// being added on top of them.
				sheetView.ClearConditionalFormats(row, column);
				sheetView.SetConditionalFormat(row, column, list.ToArray());
			}
			else
			{
				ConditionalFormat[] conditionalFormats2 = new ConditionalFormat[1] { conditionalFormat };
				sheetView.SetConditionalFormat(row, column, conditionalFormats2);
			}
		}

		public override bool Undo(object sender)
		{
			try
			{
				// Clearing first removes the added format, so the restore is not mixed with it.
				ClearConditionalFormat();
				RestoreConditionalFormat();
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		public override string ToString()
		{
			return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ConditionalFormatting", null);
		}
	}
	/// <summary>
	/// Clears conditional formatting on listed ranges, or on the whole sheet when it has no ranges,
	/// and keeps a captured state for Undo.
	/// </summary>
	public class ClearConditionalFormattingUndoAction : UndoAction
	{
		/// <summary>
		/// Filled only by PerformUndoAction; it is null before that call.
		/// </summary>
		private ConditionalFormatState _undoState;

		private SheetView _sheetview;

		private List<CellRange> _ranges;

		public ClearConditionalFormattingUndoAction(SheetView sheetview, CellRange[] range)
		{
			if (sheetview == null)
			{
				return;
			}
			_sheetview = sheetview;
			if (range != null)
			{
				// Ranges are cloned, and null entries dropped, so later changes to the caller's
				// ranges do not alter what gets cleared.
				_ranges = new List<CellRange>(range.Length);
				CellRange[] array = range;
				foreach (CellRange cellRange in array)
				{
					if (cellRange != null)
					{
						_ranges.Add(cellRange.Clone2());
					}
				}
			}
			_undoState = null;
		}

		/// <summary>
		/// No work is needed here because the state is captured in PerformUndoAction, just before
		/// clearing.
		/// </summary>
		protected override bool SaveUndoState()
		{
			return true;
		}

		public override bool Undo(object sender)
		{
			if (_sheetview != null)
			{
				// If PerformUndoAction has not run, the state passed here is null.
				SheetView.RestoreConditionalFormatting(_undoState);
				return true;
			}
			return false;
		}

		public override bool PerformUndoAction(object sender)
		{
			// Reset so a repeated perform captures fresh state rather than reusing an old
			// snapshot.
			_undoState = null;
			if (_sheetview != null)
			{
				SheetView.CaptureConditionalFormatting(_sheetview, ref _undoState, _ranges);
				// A null list comes from a null range array and means clear everything on the
				// sheet.
				if (_ranges == null)
				{
					_sheetview.ClearConditionalFormatings();
					return true;
				}
				foreach (CellRange range in _ranges)
				{
					_sheetview.ClearConditionalFormating(range.Row, range.Column, range.RowCount, range.ColumnCount);
				}
				return true;
			}
			return false;
		}
	}
	public class ClearConditionalFormatUndoAction : ConditionalFormatUndoActionBase
	{
		public ClearConditionalFormatUndoAction()
		{
		}

		public ClearConditionalFormatUndoAction(SheetView sheetView, CellRange[] cellRanges)
			: base(sheetView, cellRanges)
		{
		}

		/// <summary>
		/// Wraps a single range in an array and sets the fields directly, without the base
		/// constructor that takes a range array.
		/// </summary>
		public ClearConditionalFormatUndoAction(SheetView sheetView, CellRange cellRange)
		{
			this.sheetView = sheetView;
			cellRanges = new CellRange[1] { cellRange };
		}

		public override bool PerformUndoAction(object sender)
		{
			if (sheetView == null || cellRanges == null)
			{
				return false;
			}
			try
			{
				// Saving before clearing gives Undo the formats that were removed.
				SaveConditionalFormat();
				ClearConditionalFormat();
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		public override bool Undo(object sender)
		{
			try
			{
				RestoreConditionalFormat();
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		public override string ToString()
		{
			// A fixed English text, while the add action returns a localized description.
			return "Clear Conditional Formatting";
		}
	}
}
