using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using System.Drawing;
using System.ComponentModel;
using System.Collections;
using GrapeCity.CalcEngine;
using System.Globalization;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
using FarPoint.Win.Spread;
using Color = System.Drawing.Color;
using ICellType = FarPoint.Win.Spread.CellType.ICellType;
namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Provide the utilizes of the conditional formatting.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ConditionalFormattingUtils
	{
		/// <summary>
		/// Re-evaluates one engine rule as if it sat at the top-left cell of its conditional
		/// formatting, so relative references in the rule resolve from that corner. It does nothing
		/// when the formatting is not attached to a worksheet.
		/// </summary>
		internal static void EvaluateRuleInContext(GrapeCity.Spreadsheet.CfRule rule, Spread.ConditionalFormatting spCf)
		{
			SpreadWorksheet2 sheet = spCf.Worksheet;
			if (sheet != null)
			{
				var calcService = sheet.SpreadBook.FormulaEngine;
				int row, column;
				// FindTopLeft gives the smallest row and column of the formatting's ranges, and
				// these become the engine's evaluation origin.
				spCf.FindTopLeft(out row, out column);
				// Enter and Exit must stay paired around RefreshRule. Otherwise the
				// engine keeps this sheet and cell as its context for later evaluations.
				calcService.EnterContext(sheet, row, column);
				spCf.RefreshRule(rule, calcService, sheet.SpreadBook);
				calcService.ExitContext();
			}
		}

		/// <summary>
		/// Copies the native formatting format to a new differential formatting object.
		/// </summary>
		/// <param name="workbook">The workbook of GcSpread</param>
		/// <param name="differentialFormat">new differential formatting object</param>
		/// <param name="styleFormat">source formatting object</param>
		/// <param name="gradientFillEffect">gradient fill effect</param>
		public static void CopyToDifferentialFormat(GrapeCity.Spreadsheet.Workbook workbook,
			GrapeCity.Spreadsheet.DifferentialFormat differentialFormat, ref StyleFormat styleFormat, ref GradientFillEffect gradientFillEffect)
		{
			// A non-empty gradient effect takes priority: the fill becomes a new gradient fill
			// built by the workbook's style collection, and styleFormat.Fill is then ignored.
			bool IsGradientFill = false;
			if (!gradientFillEffect.Equals(GradientFillEffect.Empty))
			{
				IsGradientFill = true;
				differentialFormat.Fill = workbook.Styles.CreateGradientFill(gradientFillEffect);
			}
			// Only when there is no gradient is the plain fill copied across, so each call leaves
			// exactly one fill source on the differential format.
			if (!IsGradientFill)
			{
				differentialFormat.Fill = styleFormat.Fill;
			}
			differentialFormat.Font = styleFormat.Font;
			differentialFormat.Border = styleFormat.Border;
			// The differential format stores only the format code string, not the NumberFormat
			// object.
			differentialFormat.NumberFormat = styleFormat.NumberFormat.FormatCode;
		}

		/// <summary>
		/// Copies the formatting format to a new differential formatting object from GcSpread.
		/// </summary>
		/// <param name="workbook">The workbook of GcSpread</param>
		/// <param name="differentialFormat">source differential formatting object</param>
		/// <param name="styleFormat">new style formatting object</param>
		/// <param name="gradientFillEffect">gradient fill effect</param>
		public static void CopyFromDifferentialFormat(GrapeCity.Spreadsheet.Workbook workbook,
			GrapeCity.Spreadsheet.DifferentialFormat differentialFormat, ref StyleFormat styleFormat, ref GradientFillEffect gradientFillEffect)
		{
			// The differential format keeps a bare format code, so it is wrapped in a new
			// NumberFormat here; this is the reverse of CopyToDifferentialFormat.
			styleFormat.NumberFormat = new NumberFormat(differentialFormat.NumberFormat);
			styleFormat.Font = differentialFormat.Font;
			styleFormat.Border = differentialFormat.Border;
			styleFormat.Fill = differentialFormat.Fill;

			// gradientFillEffect is written only when the copied fill carries a gradient;
			// otherwise it keeps whatever value the caller passed in, usually
			// GradientFillEffect.Empty.
			if (styleFormat.Fill.HasGradientEffect)
			{
				gradientFillEffect = workbook.Styles.GetGradientEffect(styleFormat.Fill);
			}
		}
		/// <summary>
		/// Builds the FarPoint wrapper for an engine classic rule by choosing a wrapper class from
		/// the classic rule type, and for cell-value conditions also from the rule's operator. For
		/// example, a CellValueCondition with operator Between or NotBetween gets a
		/// BetweenValuesConditionalFormattingRule, while GreaterThan falls to the default
		/// UnaryComparisonConditionalFormattingRule.
		/// </summary>
		internal static HighlightConditionalFormattingRule CreateHighlightRule(GrapeCity.Spreadsheet.ClassicCfRuleType classicCfRuleType, ClassicCfRule rule, bool isGcSpreadRule, HighlightConditionalFormattingStyle highlightConditionalFormattingStyle)
		{
			HighlightConditionalFormattingRule defaultRuleType = null;
			switch (classicCfRuleType)
			{
				case ClassicCfRuleType.AboveAverage:
					defaultRuleType = new AverageConditionalFormattingRule(isGcSpreadRule);
					break;
				case ClassicCfRuleType.ContainsText:
					defaultRuleType = new TextConditionalFormattingRule(isGcSpreadRule);
					break;
				// Cell-value conditions are split by operator: range operators, text-prefix and
				// text-suffix operators, and all other comparisons each get a different wrapper.
				case ClassicCfRuleType.CellValueCondition:
					switch (rule.Operator)
					{
						case GrapeCity.Spreadsheet.Operator.Between:
						case GrapeCity.Spreadsheet.Operator.NotBetween:
							defaultRuleType = new BetweenValuesConditionalFormattingRule(isGcSpreadRule);
							break;
						case GrapeCity.Spreadsheet.Operator.BeginsWith:
						case GrapeCity.Spreadsheet.Operator.EndsWith:
							defaultRuleType = new TextConditionalFormattingRule(isGcSpreadRule);
							break;
						default:
							defaultRuleType = new UnaryComparisonConditionalFormattingRule(isGcSpreadRule);
							break;
					}
					break;
				// Both members of each paired type (blanks/no blanks, errors/no errors,
				// unique/duplicate) fall through to the same constructor call with the same
				// arguments.
				case ClassicCfRuleType.NotContainsBlanks:
				case ClassicCfRuleType.ContainsBlanks:
					defaultRuleType = new BlankConditionalFormattingRule(false, isGcSpreadRule);
					break;
				case ClassicCfRuleType.NotContainsErrors:
				case ClassicCfRuleType.ContainsErrors:
					defaultRuleType = new ErrorConditionalFormattingRule(true, isGcSpreadRule);
					break;
				case ClassicCfRuleType.UniqueValues:
				case ClassicCfRuleType.DuplicateValues:
					defaultRuleType = new UniqueOrDuplicatedConditionalFormattingRule(false, isGcSpreadRule);
					break;
				case ClassicCfRuleType.Expression:
					defaultRuleType = new FormulaConditionalFormattingRule(isGcSpreadRule);
					break;
				case ClassicCfRuleType.TimePeriod:
					defaultRuleType = new TimePeriodConditionalFormattingRule(isGcSpreadRule);
					break;
				case ClassicCfRuleType.Top10:
					defaultRuleType = new TopRankedValuesConditionalFormattingRule(isGcSpreadRule);
					break;
			}

			// A non-null style replaces the wrapper's default highlight style; a null style keeps
			// the style set by the wrapper's constructor.
			if (highlightConditionalFormattingStyle != null)
				defaultRuleType.HighlightConditionalFormattingStyle = highlightConditionalFormattingStyle;
			return defaultRuleType;
		}

		/// <summary>
		/// Checks a formula-backed CfValue before it is stored. The check applies only to value
		/// types whose CfValueType value is less than or equal to Formula. A missing parsed formula
		/// throws ArgumentException with the invalid-formula-API message, and a parsed one must
		/// then pass the data-restriction check.
		/// </summary>
		internal static void ValidateCfValue(Worksheet sheet, CfValue value, CfRule rule)
		{
			if (value.ValueType <= CfValueType.Formula)
			{
				GrapeCity.CalcEngine.Expression expr = value.Formula;
				if (expr == null)
				{
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValue.FormulaInvalidAPI"));
				}
				ThrowExceptionByDataRestrictions(sheet, expr, rule);
			}
		}

		/// <summary>
		/// Turns the engine's data-restriction verdict for an expression into an exception. Only
		/// DataRestrictions.None returns normally. Each known restriction has its own resource
		/// message, and any other value throws the generic invalid-formula message.
		/// </summary>
		private static void ThrowExceptionByDataRestrictions(Worksheet sheet, GrapeCity.CalcEngine.Expression expr, CfRule rule)
		{
			switch (FormatConditions.GetDataRestriction(sheet, expr, rule))
			{
				case DataRestrictions.RelativeReference:
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormatting.RelativeReference"));
				case DataRestrictions.External:
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormatting.ExternalReference"));
				case DataRestrictions.ReferenceOperatorsOrArrayConstants:
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormatting.ReferenceOperatorsOrArrayConstants"));
				case DataRestrictions.MultiReference:
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormatting.InvalidMultiReference"));
				case DataRestrictions.InvalidReference:
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormatting.InvalidReference"));
				case DataRestrictions.InvalidDefinedName:
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormatting.NotFoundNamedRange"));
				default:
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormatting.InvalidFormula"));
				case DataRestrictions.None:
					return;
			}
		}

		/// <summary>
		/// Builds a CfValue from formula text through the engine's FromFormulaText, without setting
		/// an evaluation context.
		/// </summary>
		internal static CfValue CreateFormulaValue(string value, CfValueType cfType)
		{
			CfValue ValueObject = CfValue.FromFormulaText(value, cfType);

			return ValueObject;
		}

		/// <summary>
		/// Null becomes CfValue.Undefined. Anything CalcConvert treats as a number is stored as a
		/// Number-typed double. Everything else is stored as text from FormatValueAsText, so a
		/// DateTime ends up as its OLE Automation serial written as a string.
		/// </summary>
		internal static CfValue CreateValueFromObject(object value)
		{
			if (value != null)
			{
				if (FarPoint.CalcEngine.CalcConvert.IsNumber(value))
				{
					return CfValue.FromPrimitiveValue(FarPoint.CalcEngine.CalcConvert.ToDouble(value), CfValueType.Number);
				}

				return CfValue.FromPrimitiveValue(FormatValueAsText(value));
			}

			return CfValue.Undefined;
		}

		/// <summary>
		/// A non-empty formula string is parsed inside an engine context at the given cell; an
		/// empty or null string falls back to CreateValueFromObject on the plain value. A negative
		/// row or column throws ParseException before any context is entered.
		/// </summary>
		internal static CfValue CreateValueFromFormula(string strValue, int row, int column, bool isRelative, Worksheet sheet, object value)
		{
			if (!string.IsNullOrEmpty(strValue))
			{
				if (row < 0 || column < 0)
				{
					throw new FarPoint.Win.Spread.Model.ParseException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValue.FormulaInvalidAPI"));
				}

				var calcService = sheet.Workbook.FormulaEngine;
				// The fourth argument is the inverse of isRelative. ExitContext follows at once so
				// the context does not leak into later parses.
				calcService.EnterContext(sheet, row, column, !isRelative);
				CfValue retValue = CfValue.FromFormula(strValue, CfValueType.Formula, calcService);
				calcService.ExitContext();

				return retValue;
			}

			return CreateValueFromObject(value);
		}

		/// <summary>
		/// Returns the text of a value. A DateTime is first turned into its OLE Automation serial,
		/// and null stays null.
		/// </summary>
		internal static string FormatValueAsText(object v)
		{
			if (v is System.DateTime)
			{
				var dt = (DateTime)v;
				// Excel cannot treat dates before 3/1/1900 correctly.
				if ((dt.Year < 1900) || ((dt.Year == 1900) && ((dt.Month < 3) || ((dt.Month == 3 && dt.Day == 1) || (dt.Month == 1 && dt.Day == 1)))))
				{
					// Example: 1900-02-15 and 1900-03-01 both move back one day before conversion;
					// 1900-03-02 and later dates convert unchanged.
					dt = dt.AddDays(-1);
				}
				v = dt.ToOADate();
			}
			return v == null ? null : v.ToString();
		}


		/// <summary>
		/// Determine whether the foreColor is can used from conditional formatting.
		/// </summary>
		/// <param name="appearance">appearance style</param>
		/// <param name="extraRendererSettings">extra renderer setting</param>
		/// <param name="value">cell value</param>
		/// <param name="foreColor">conditional format foreground color</param>
		/// <returns>true if the foreColor can used from conditional formatting, else false.</returns>
		public static bool IsUsedForeColorFromConditionalFormatting(Appearance appearance, ExtraRendererSettings extraRendererSettings, object value, ref Color foreColor)
		{
			// A dirty appearance already counts as a conditional foreground color, so the method
			// returns true without touching foreColor.
			bool bUseConditionalFormatForeColor = appearance.IsDirty;

			if (!bUseConditionalFormatForeColor)
			{
				// Otherwise the color comes only from an extra formatter that implements
				// IColorFormatter. If there are no settings, no such formatter, or the formatter
				// leaves the color empty, the result is false and foreColor is unchanged.
				IColorFormatter cellFormatter = null;
				if (extraRendererSettings != null)
					cellFormatter = extraRendererSettings.ExtraFormatter as IColorFormatter;

				if (cellFormatter != null)
				{
					Color fgColor = Color.Empty;

					cellFormatter.Format(value, ref fgColor);
					if (!fgColor.IsEmpty)
					{
						foreColor = fgColor;
						bUseConditionalFormatForeColor = true;

						//If Grayscale, ForeColor gray scales.
						if (appearance.IsGrayscale)
							foreColor = ElementWindowless.ToGrayscale(foreColor);
					}
				}
			}

			return bUseConditionalFormatForeColor;
		}

		/// <summary>
		/// Rejects positive or negative infinity and NaN; every other double, including zero and
		/// negative values, counts as finite.
		/// </summary>
		internal static bool IsFiniteNumber(double d)
		{
			if (Double.IsInfinity(d) || Double.IsNaN(d))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// OLE Automation date 0 (30 December 1899); TryParseNumberOrDate rejects parsed dates
		/// earlier than this.
		/// </summary>
		static DateTime _datetime = DateTime.FromOADate(0);

		/// <summary>
		/// Reads the cell block and the row and column relative flags from a calc expression. A
		/// single cell, local or external, gives a 1x1 range at its row and column; a range
		/// expression, local or external, gives its full row and column counts. Any other
		/// expression type gives null with both flags left false.
		/// </summary>
		internal static FarPoint.Win.Spread.Model.CellRange GetCellRangeFromExpression(FarPoint.CalcEngine.Expression expression,
			out bool rowRelative, out bool columnRelative)
		{
			rowRelative = false;
			columnRelative = false;

			if (expression is FarPoint.CalcEngine.CellExpression)
			{
				rowRelative = ((FarPoint.CalcEngine.CellExpression)expression).RowRelative;
				columnRelative = ((FarPoint.CalcEngine.CellExpression)expression).ColumnRelative;
				return new FarPoint.Win.Spread.Model.CellRange(((FarPoint.CalcEngine.CellExpression)expression).Row,
					((FarPoint.CalcEngine.CellExpression)expression).Column, 1, 1);
			}
			else if (expression is FarPoint.CalcEngine.ExternalCellExpression)
			{
				rowRelative = ((FarPoint.CalcEngine.ExternalCellExpression)expression).RowRelative;
				columnRelative = ((FarPoint.CalcEngine.ExternalCellExpression)expression).ColumnRelative;
				return new FarPoint.Win.Spread.Model.CellRange(((FarPoint.CalcEngine.ExternalCellExpression)expression).Row,
					((FarPoint.CalcEngine.ExternalCellExpression)expression).Column, 1, 1);
			}
			else if (expression is FarPoint.CalcEngine.RangeExpression)
			{
				rowRelative = ((FarPoint.CalcEngine.RangeExpression)expression).RowRelative;
				columnRelative = ((FarPoint.CalcEngine.RangeExpression)expression).ColumnRelative;
				return new FarPoint.Win.Spread.Model.CellRange(((FarPoint.CalcEngine.RangeExpression)expression).Row,
					((FarPoint.CalcEngine.RangeExpression)expression).Column,
					((FarPoint.CalcEngine.RangeExpression)expression).RowCount, ((FarPoint.CalcEngine.RangeExpression)expression).ColumnCount);
			}
			else if (expression is FarPoint.CalcEngine.ExternalRangeExpression)
			{
				rowRelative = ((FarPoint.CalcEngine.ExternalRangeExpression)expression).RowRelative;
				columnRelative = ((FarPoint.CalcEngine.ExternalRangeExpression)expression).ColumnRelative;
				return new FarPoint.Win.Spread.Model.CellRange(((FarPoint.CalcEngine.ExternalRangeExpression)expression).Row,
					((FarPoint.CalcEngine.ExternalRangeExpression)expression).Column,
					((FarPoint.CalcEngine.ExternalRangeExpression)expression).RowCount,
					((FarPoint.CalcEngine.ExternalRangeExpression)expression).ColumnCount);
			}
			return null;
		}

		/// <summary>
		/// Tries four cell-type parsers in a fixed order (percent, date-time, number, currency) and
		/// returns true at the first one whose Parse gives a non-null result. Text that none of
		/// them accepts returns false.
		/// </summary>
		internal static bool IsParsableAsCellValue(string text)
		{
			ICellType cellType = new PercentCellType();
			if (cellType.Parse(text) != null)
			{
				return true;
			}

			cellType = new DateTimeCellType();
			if (cellType.Parse(text) != null)
			{
				return true;
			}

			cellType = new NumberCellType();
			if (cellType.Parse(text) != null)
			{
				return true;
			}

			cellType = new CurrencyCellType();
			if (cellType.Parse(text) != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Case-insensitive match against six error literals and the two boolean words. For example
		/// "#n/a" and "TRUE" match, but "#NUM!" and "yes" do not.
		/// </summary>
		internal static bool IsErrorOrBooleanLiteral(string text)
		{
			bool flag = false;
			if (String.Compare("#DIV/0!", text, true) == 0 ||
			   String.Compare("#N/A", text, true) == 0 ||
			   String.Compare("#NAME?", text, true) == 0 ||
			   String.Compare("#NULL!", text, true) == 0 ||
			   String.Compare("#REF!", text, true) == 0 ||
			   String.Compare("#VALUE!", text, true) == 0 ||
			   String.Compare("true", text, true) == 0 ||
			   String.Compare("false", text, true) == 0)
			{
				flag = true;
			}

			return flag;
		}

		/// <summary>
		/// Strips one leading "=" (only when more text follows) and then tries a double, then a
		/// date, and otherwise keeps the text. The result carries a double, an OLE Automation
		/// serial or a string. The return value is true only for the date case: "=5" gives 5.0 and
		/// false, "1/2/2020" gives its serial and true, and "=" alone stays the string "=".
		/// </summary>
		internal static bool TryParseValueLiteral(string strValue, out object result)
		{
			bool bIsDate = false;
			string temp = string.Empty;

			if (!string.IsNullOrEmpty(strValue) && strValue.StartsWith("=") && strValue.Length > 1)
			{
				temp = strValue.Substring(1);
			}
			else
			{
				temp = strValue;
			}

			double resDouble = double.MaxValue;
			// Double.TryParse and DateTime.TryParse here use the current culture's default styles,
			// so the same text can parse differently under another culture.
			if (Double.TryParse(temp, out resDouble))
			{
				result = resDouble;
			}
			else
			{
				DateTime dateResult = new DateTime();
				if (DateTime.TryParse(temp, out dateResult))
				{
					result = dateResult.ToOADate();
					bIsDate = true;
				}
				else
				{
					result = temp;
				}
			}

			return bIsDate;
		}

		/// <summary>
		/// Returns true with the shared cell type when every cell in all ranges has the same
		/// cell-type class and that type formats the sample value 2 to the same text. The first
		/// cell sets the reference type and the reference text. If it has no cell type, every later
		/// cell fails; a lone cell, or no cells at all, returns true, possibly with a null type.
		/// </summary>
		internal static bool TryGetUniformCellType(SheetView sheet, CellRange[] ranges, out ICellType cellType)
		{
			cellType = null;
			bool bSetCellValueType = false;
			string cellText = string.Empty;
			for (int idx = 0; idx < ranges.Length; idx++)
			{
				CellRange range = ranges[idx];
				for (int r = range.Row; r < range.Row + range.RowCount; r++)
				{
					for (int c = range.Column; c < range.Column + range.ColumnCount; c++)
					{
						ICellType temp = sheet.GetCellType(r, c);
						if (!bSetCellValueType)
						{
							cellType = temp;
							// With no cell type, the reference text is the cell's own text, but
							// later cells are compared only against cell-type output, so this text
							// is never matched.
							cellText = (cellType != null) ? cellType.Format(2).ToString() : sheet.GetText(r, c);
							bSetCellValueType = true;
						}
						else
						{
							// Any null type, or a different runtime class, ends the scan at once
							// with false and a null out type.
							if (cellType == null || temp == null || cellType.GetType() != temp.GetType())
							{
								cellType = null;
								return false;
							}
							if (bSetCellValueType && temp != null && temp.Format(2).ToString() != cellText)
							{
								cellType = null;
								return false;
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Add a Conditional format rule with undoable action
		/// </summary>
		/// <param name="spread">
		/// The spread.
		/// </param>
		/// <param name="cf">
		/// The conditional formatting.
		/// </param>
		/// <param name="rule">
		/// The rule.
		/// </param>
		public static void AddConditionalFormattingRuleWithUndoAction(RalraNo spread, ConditionalFormatting cf, IConditionalFormattingRule rule)
		{
			// Does nothing unless the spread, its active sheet, the formatting and the rule are
			// all non-null.
			if (spread != null && spread.ActiveSheet != null && cf != null && rule != null)
			{
				// The rule is added to the formatting before the formatting is added to the
				// sheet's model. The rule's priority is then forced to 1.
				cf.Add(rule);
				spread.ActiveSheet.Models.ConditionalFormatting.Add(cf);
				rule.Priority = 1;

				StyleFormat styleFormat = StyleFormat.Empty;
				GradientFillEffect gradientFillEffect = GradientFillEffect.Empty;

				// The rule's current engine formatting is copied into the undo state only when the
				// legacy Style behavior is off and the rule is a highlight rule; otherwise empty
				// style and gradient values are recorded.
				if ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
				{
					if (rule is HighlightConditionalFormattingRule)
					{
						ClassicCfRule scRule = ((HighlightConditionalFormattingRule)rule).InnerRule as ClassicCfRule;
						CopyFromDifferentialFormat(spread.Workbook, scRule.Formatting, ref styleFormat, ref gradientFillEffect);
					}
				}
				// The state is marked as the Initial phase and sent through UndoManager as a
				// one-element undo action.
				ConditionalFormattingState undoAction = new ConditionalFormattingState(spread.ActiveSheet, cf, rule, styleFormat, gradientFillEffect);
				undoAction.ChangeKind = Phase.Initial;
				var tempUndoActions = new ConditionalFormattingState[] { undoAction };
				var result = new ConditionalFormattingUndoAction(tempUndoActions);
				spread.UndoManager.PerformUndoAction(result);
			}
		}

		/// <summary>
		/// Create a dialog form to show a predefined form of a highlight conditional formatting by specified comparison strings and range.
		/// </summary>
		/// <param name="parent">A parent form of the dialog form.</param>
		/// <param name="spread">Owner spread.</param>
		/// <param name="strComparisonOperator">The comparison string. Default value is "AboveAverage",see detail as below.<br />
		/// <c>"Between"</c>: predefined between dialor form.<br />
		/// <c>"TextThatContains"</c>: predefined text that contains dialor form.<br />
		/// <c>"ADateOccurring"</c>: predefined a date occurring dialor form.<br />
		/// <c>"DuplicateValues"</c>: predefined duplicate values dialog form.<br />
		/// <c>"Top10Items"</c>: predefined top 10 items dialog form.<br />
		/// <c>"Top10Percentage"</c>: predefined top 10 percentage dialog form.<br />
		/// <c>"Bottom10Items"</c>: predefined bottom 10 items dialor form.<br />
		/// <c>"Bottom10Percentage"</c>: predefined bottom 10 percentage dialog form.<br />
		/// <c>"AboveAverage"</c>: predefined above average dialog form.<br />
		/// <c>"BelowAverage"</c>: predefined below average dialog form.<br />
		/// </param>
		/// <param name="cellRanges">The cell ranges.</param>
		/// <returns>
		/// The Predefined form.
		/// </returns>
		public static Form ShowConditionalFormatDialog(Form parent, RalraNo spread, string strComparisonOperator, CellRange[] cellRanges)
		{
			// The dialog is shown modeless with the given owner and the spread is redrawn; a null
			// form is returned as it is, without being shown.
			Form form = ConditionalFormatDialog(spread, strComparisonOperator, cellRanges);

			if (form != null)
			{
				form.Show(parent);
				spread.Refresh();
			}

			return form;
		}

		/// <summary>
		/// Create a dialog form to show a predefined form of a highlight conditional formatting by specified comparison strings and range.
		/// </summary>
		/// <param name="spread">Owner spread.</param>
		/// <param name="strComparisonOperator">The comparison string. Default value is "AboveAverage",see detail as below.<br />
		/// <c>"Between"</c>: predefined between dialor form.<br />
		/// <c>"TextThatContains"</c>: predefined text that contains dialor form.<br />
		/// <c>"ADateOccurring"</c>: predefined a date occurring dialor form.<br />
		/// <c>"DuplicateValues"</c>: predefined duplicate values dialog form.<br />
		/// <c>"Top10Items"</c>: predefined top 10 items dialog form.<br />
		/// <c>"Top10Percentage"</c>: predefined top 10 percentage dialog form.<br />
		/// <c>"Bottom10Items"</c>: predefined bottom 10 items dialog form.<br />
		/// <c>"Bottom10Percentage"</c>: predefined bottom 10 percentage dialog form.<br />
		/// <c>"AboveAverage"</c>: predefined above average dialog form.<br />
		/// <c>"BelowAverage"</c>: predefined below average dialog form.<br />
		/// </param>
		/// <param name="cellRanges">The cell ranges.</param>
		/// <returns>
		/// The Predefined form.
		/// </returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Form ConditionalFormatDialog(RalraNo spread, string strComparisonOperator, CellRange[] cellRanges)
		{
			// Matching is exact and case-sensitive. Any unknown or null string keeps Slot.Slot18,
			// the same slot that "AboveAverage" selects. "GreaterThan", "LessThan" and "EqualTo"
			// are also accepted and map to Slot.Slot6, Slot.Slot7 and Slot.Slot4.
			Slot type = Slot.Slot18;

			if ("GreaterThan" == strComparisonOperator)
			{
				type = Slot.Slot6;
			}
			else if ("LessThan" == strComparisonOperator)
			{
				type = Slot.Slot7;
			}
			else if ("EqualTo" == strComparisonOperator)
			{
				type = Slot.Slot4;
			}
			else if ("Between" == strComparisonOperator)
			{
				type = Slot.Slot2;
			}
			else if ("TextThatContains" == strComparisonOperator)
			{
				type = Slot.Slot11;
			}
			else if ("ADateOccurring" == strComparisonOperator)
			{
				type = Slot.Slot12;
			}
			else if ("DuplicateValues" == strComparisonOperator)
			{
				type = Slot.Slot13;
			}
			else if ("Top10Items" == strComparisonOperator)
			{
				type = Slot.Slot14;
			}
			else if ("Top10Percentage" == strComparisonOperator)
			{
				type = Slot.Slot15;
			}
			else if ("Bottom10Items" == strComparisonOperator)
			{
				type = Slot.Slot16;
			}
			else if ("Bottom10Percentage" == strComparisonOperator)
			{
				type = Slot.Slot17;
			}
			else if ("AboveAverage" == strComparisonOperator)
			{
				type = Slot.Slot18;
			}
			else if ("BelowAverage" == strComparisonOperator)
			{
				type = Slot.Slot19;
			}
			return CreateComparisonDialog(spread, type, cellRanges);
		}

		/// <summary>
		/// Builds a starter rule for the slot, places it in a new ConditionalFormatting over
		/// cellRanges, and opens an editor form chosen by the rule's class. For a slot not handled
		/// by the switch, the rule stays null and the method returns null.
		/// </summary>
		internal static Form CreateComparisonDialog(RalraNo spread, Slot type, CellRange[] cellRanges, bool bAddALLRanges = true)
		{
			string title = "";
			string description = "";
			IConditionalFormattingRule rule = null;

			switch (type)
			{
				case Slot.Slot4:
					title = SpreadResources.ResourceStrings2.GetString("RalraNo.EqualTo");
					description = SpreadResources.ResourceStrings2.GetString("RalraNo.EqualToDesc");
					// Comparison starters all use operand 0; the between starter at Slot.Slot2
					// uses 0 and 1 as its two bounds.
					rule = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.EqualTo, 0, false, true);
					break;
				case Slot.Slot6:
					title = SpreadResources.ResourceStrings2.GetString("RalraNo.GreaterThan");
					description = SpreadResources.ResourceStrings2.GetString("RalraNo.GreaterThanDesc");
					rule = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.GreaterThan, 0, false, true);
					break;
				case Slot.Slot7:
					title = SpreadResources.ResourceStrings2.GetString("RalraNo.LessThan");
					description = SpreadResources.ResourceStrings2.GetString("RalraNo.LessThanDesc");
					rule = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.LessThan, 0, false, true);
					break;
				case Slot.Slot2:
					title = SpreadResources.ResourceStrings2.GetString("RalraNo.Between");
					description = SpreadResources.ResourceStrings2.GetString("RalraNo.BetweenDesc");
					rule = new BetweenValuesConditionalFormattingRule(false, 0, false, 1, false, true);
					break;
				case Slot.Slot11:
					title = SpreadResources.ResourceStrings2.GetString("RalraNo.TextThatContains");
					description = SpreadResources.ResourceStrings2.GetString("RalraNo.TextThatContains");
					rule = new TextConditionalFormattingRule(TextConditionOperator.Contains);
					break;
				case Slot.Slot12:
					title = SpreadResources.ResourceStrings2.GetString("RalraNo.ADateOccurring");
					description = SpreadResources.ResourceStrings2.GetString("RalraNo.ADateOccurring");
					rule = new TimePeriodConditionalFormattingRule(TimePeriod.Yesterday);
					break;
				case Slot.Slot13:
					title = SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicateValues");
					description = SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicateValues");
					rule = new UniqueOrDuplicatedConditionalFormattingRule(false);
					break;
				case Slot.Slot14:
					title = SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicateValues");
					description = SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicateValues");
					rule = new TopRankedValuesConditionalFormattingRule();
					((TopRankedValuesConditionalFormattingRule)rule).IsDescending = true;
					((TopRankedValuesConditionalFormattingRule)rule).IsPercent = false;
					break;
				case Slot.Slot15:
					title = SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicateValues");
					description = SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicateValues");
					rule = new TopRankedValuesConditionalFormattingRule();
					((TopRankedValuesConditionalFormattingRule)rule).IsDescending = true;
					((TopRankedValuesConditionalFormattingRule)rule).IsPercent = true;
					break;
				case Slot.Slot16:
					title = SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicateValues");
					description = SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicateValues");
					rule = new TopRankedValuesConditionalFormattingRule();
					((TopRankedValuesConditionalFormattingRule)rule).IsDescending = false;
					((TopRankedValuesConditionalFormattingRule)rule).IsPercent = false;
					break;
				case Slot.Slot17:
					title = SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicateValues");
					description = SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicateValues");
					rule = new TopRankedValuesConditionalFormattingRule();
					((TopRankedValuesConditionalFormattingRule)rule).IsDescending = false;
					((TopRankedValuesConditionalFormattingRule)rule).IsPercent = true;
					break;
				case Slot.Slot18:
					title = SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicateValues");
					description = SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicateValues");
					rule = new AverageConditionalFormattingRule(true, false);
					break;
				case Slot.Slot19:
					title = SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicateValues");
					description = SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicateValues");
					rule = new AverageConditionalFormattingRule(false, false);
					break;
			}

			ConditionalFormatting cf = new ConditionalFormatting(cellRanges);
			cf.Add(rule);

			// The type checks run in this order, so a rule that fits an earlier check gets that
			// form even if it would also fit a later one.
			if (rule is AverageConditionalFormattingRule || rule is TopRankedValuesConditionalFormattingRule)
			{
				TopBottomRuleEditorForm form = new TopBottomRuleEditorForm(spread, cf, rule);
				form.Open(spread, title, description, type, cellRanges);
				return form;
			}

			if (rule is BetweenValuesConditionalFormattingRule)
			{
				ConditionalBetweenDialog form = new ConditionalBetweenDialog(spread, cf, rule);
				form.Open(spread, title, description, type, cellRanges);
				return form;
			}

			if (rule is HighlightConditionalFormattingRule ||
				rule is TimePeriodConditionalFormattingRule ||
				rule is UniqueOrDuplicatedConditionalFormattingRule)
			{
				HighlightCellValuesDialog form = new HighlightCellValuesDialog(spread, cf, rule);
				form.Open(spread, title, description, type, cellRanges);
				return form;
			}

			return null;
		}

		/// <summary>
		/// Display a dialog explaining how to create a new conditional formatting rule.
		/// </summary>
		/// <param name="parent">A parent form of the dialog form.</param>
		/// <param name="spread">Owner spread.</param>
		/// <param name="rule">The conditional formatting rule.</param>
		/// <returns>
		/// The dialog is returned.
		/// </returns>
		public static Form CreateConditionalFFormattingForm(Form parent, RalraNo spread, IConditionalFormattingRule rule)
		{
			// Shows the edit form modeless with the given owner and returns it.
			Form form = ConditionalFFormattingForm(spread, rule);
			form.Show(parent);
			return form;
		}

		/// <summary>
		/// Display a dialog explaining how to create a new conditional formatting rule.
		/// </summary>
		/// <param name="spread">Owner spread.</param>
		/// <param name="rule">The conditional formatting rule.</param>
		/// <returns>
		/// The dialog is returned.
		/// </returns>
		public static Form ConditionalFFormattingForm(RalraNo spread, IConditionalFormattingRule rule)
		{
			StyleFormat styleFormat = StyleFormat.Empty;
			GradientFillEffect gradientFillEffect = GradientFillEffect.Empty;

			// Existing formatting is read only for a highlight rule that already belongs to a
			// conditional formatting, and only when the legacy Style behavior is off. In every
			// other case the form starts from empty style and gradient values.
			if (rule.ConditionalFormatting != null)
			{
				if (rule is HighlightConditionalFormattingRule)
				{
					if ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
					{
						// The inner rule is cast to ClassicCfRule. Only a non-null differential
						// format is copied, so a rule with no formatting yet also opens with empty
						// values.
						GrapeCity.Spreadsheet.ClassicCfRule scRule = ((HighlightConditionalFormattingRule)rule).InnerRule as GrapeCity.Spreadsheet.ClassicCfRule;
						GrapeCity.Spreadsheet.DifferentialFormat differentialFormat = scRule.Formatting;
						if (differentialFormat != null)
						{
							CopyFromDifferentialFormat(spread.Workbook, differentialFormat, ref styleFormat, ref gradientFillEffect);
						}
					}
				}
			}

			global::ConditionalFormatEditForm form = new global::ConditionalFormatEditForm(spread, rule, true, styleFormat, gradientFillEffect);
			// OK leaves the rule as it is on the sheet (the caller applies it).
			form.StartSheet = true;
			return form;
		}

		/// <summary>
		/// Show the conditional formatting rule manager form.
		/// </summary>
		/// <param name="parent">The parent of the form that will be displayed.</param>
		/// <param name="spread">Owner spread.</param>
		/// <returns>
		/// Conditional Formatting Rules Manager Form.
		/// </returns>
		public static Form ShowConditionalFormattingManagerForm(Form parent, RalraNo spread)
		{
			// Builds the manager form and shows it modeless, owned by the given parent.
			Form form = ConditionalFormattingManagerForm(parent, spread);
			form.Show(parent);
			return form;
		}

		/// <summary>
		/// Show the conditional formatting rule manager form.
		/// </summary>
		/// <param name="parent">The parent of the form.</param>
		/// <param name="spread">Owner spread.</param>
		/// <returns>
		/// Conditional Formatting Rules Manager Form.
		/// </returns>
		public static Form ConditionalFormattingManagerForm(Form parent, RalraNo spread)
		{
			global::ConditionalFormattingManagerForm manageForm = new global::ConditionalFormattingManagerForm(spread);
			// The parent form is handed to the manager through its SyncTextOnSelectionEnabled
			// member.
			manageForm.SyncTextOnSelectionEnabled = parent;
			return manageForm;
		}

		/// <summary>
		/// Pairs a rule with its position in the input so that sorting can break ties between equal
		/// priorities.
		/// </summary>
		private struct SortEntry : IComparable
		{
			public IConditionalFormattingRule Rule;
			int order;

			public SortEntry(IConditionalFormattingRule rule, int order)
			{
				this.Rule = rule;
				this.order = order;
			}

			public int CompareTo(object s)
			{
				// Compared with anything that is not a SortEntry, this entry sorts first and
				// returns -1.
				var o = s as SortEntry?;
				if (o != null)
				{
					// Lower priority numbers sort first. On equal priorities, input position
					// decides; for example, two priority-2 rules at positions 0 and 3 keep that
					// order.
					if (Rule.Priority == o.Value.Rule.Priority)
					{
						return order - o.Value.order;
					}
					else
					{
						return Rule.Priority - o.Value.Rule.Priority;
					}
				}
				return -1;
			}
		}

		/// <summary>
		/// Returns a new list ordered by ascending Priority. Rules with the same priority keep
		/// their input order, because List.Sort is not stable on its own and the recorded position
		/// is used as the tiebreak. Empty input gives an empty list.
		/// </summary>
		internal static List<IConditionalFormattingRule> SortRulesByPriority(IEnumerable<IConditionalFormattingRule> rules)
		{
			int order = 0;
			List<SortEntry> sortedRule = new List<SortEntry>();
			foreach (var r in rules)
			{
				sortedRule.Add(new SortEntry(r, order));
				order++;
			}
			sortedRule.Sort();

			var result = new List<IConditionalFormattingRule>(sortedRule.Count);
			foreach (var r in sortedRule)
			{
				result.Add(r.Rule);
			}

			return result;
		}

		/// <summary>
		/// Scans every rule of every conditional formatting in the model. It starts from 0, so an
		/// empty model, or one with only non-positive priorities, returns 0.
		/// </summary>
		internal static int GetMaxRulePriority(IConditionalFormattingModel cfRuleModel)
		{
			int priority = 0;
			foreach (ConditionalFormatting cf in cfRuleModel)
			{
				foreach (IConditionalFormattingRule rule in cf.Rules)
				{
					if (priority < rule.Priority)
						priority = rule.Priority;
				}
			}

			return priority;
		}

		/// <summary>
		/// A CalcArray is reduced to its top-left element first. Null counts as 0, a value
		/// CalcConvert treats as a number becomes a double, and anything else becomes NaN.
		/// </summary>
		internal static double ToNumericOrNaN(object value)
		{
			if (value is FarPoint.CalcEngine.CalcArray)
			{
				FarPoint.CalcEngine.CalcArray array = (FarPoint.CalcEngine.CalcArray)value;
				value = array.GetValue(0, 0);
			}

			if (value == null)
			{
				return 0;
			}

			if (FarPoint.CalcEngine.CalcConvert.IsNumber(value))
			{
				return FarPoint.CalcEngine.CalcConvert.ToDouble(value);
			}
			else
			{
				return double.NaN;
			}
		}

		/// <summary>
		/// An empty color becomes Color.Black; any other color, including transparent, is returned
		/// as it is.
		/// </summary>
		internal static Color ColorOrBlack(Color color)
		{
			return color.IsEmpty ? Color.Black : color;
		}

		/// <summary>
		/// For one view row, gathers the non-null model values of the columns covered by every
		/// range that contains that row. The values go to customValues, and the method returns how
		/// many covered cells were empty. customValues is null when nothing was collected. Example:
		/// ranges over columns 2-4 with values only in 2 and 4 give two values and a return of 1.
		/// </summary>
		internal static int CollectRowValues(SheetView sheet, List<FarPoint.Win.Spread.Model.CellRange> cellRanges,
			int row, out List<object> customValues)
		{
			customValues = null;

			if (cellRanges == null || cellRanges.Count == 0)
				return 0;

			List<int> startColumns = new List<int>(cellRanges.Count);
			List<int> endColumns = new List<int>(cellRanges.Count);
			foreach (CellRange range in cellRanges)
			{
				int rowIndex, rowCount;
				sheet.GetRowRange(range, out rowIndex, out rowCount);
				int lastRowIndex = rowIndex + rowCount;
				// A range counts only if row lies in [rowIndex, rowIndex + rowCount); the end
				// column is likewise exclusive.
				if (rowIndex <= row &&
					lastRowIndex > row)
				{
					int columnIndex, columnCount;
					sheet.GetColumnRange(range, out columnIndex, out columnCount);
					int lastcolumnIndex = columnIndex + columnCount;
					startColumns.Add(columnIndex);
					endColumns.Add(lastcolumnIndex);
				}
			}

			if (startColumns.Count == 0)
				return 0;

			ISheetDataModel dm = sheet.DataModel;
			IOptimizedEnumerationSupport oEnum = dm as IOptimizedEnumerationSupport;
			customValues = new List<object>();
			int heightCustomValues = 0;
			int r = row;
			// The view row is mapped to a model row only when some row view index is set;
			// otherwise view and model rows are the same.
			if (sheet.Models.IsAnyRowViewIndexSet())
				r = sheet.GetModelRowFromViewRow(row);
			if (oEnum != null)
			{
				// If the row is unused, every covered column counts as empty without reading any
				// cell; for example, ranges of 3 and 2 columns return 5 with customValues null.
				if (!oEnum.IsRowUsed(r))
				{
					customValues = null;
					// If no data in the row, custom values' count = the number of columns in the cell range.
					for (int i = 0; i < startColumns.Count; i++)
					{
						heightCustomValues += endColumns[i] - startColumns[i];
					}
					return heightCustomValues;
				}

				IOptimizedEnumerationSupport7 os7 = dm as IOptimizedEnumerationSupport7;
				ExcludeContents oldEC = os7 == null ? ExcludeContents.None : os7.ExcludeContents;
				if (os7 != null)
				{
					// Tags and notes are excluded from the enumeration while values are read, and
					// the previous setting is put back afterwards.
					os7.ExcludeContents = ExcludeContents.Tag | ExcludeContents.Note;
				}
				// In the optimized path, view columns are mapped to model columns only when a
				// column view index is set; the plain path below always maps them.
				if (sheet.Models.IsAnyColumnViewIndexSet())
				{
					for (int idx = 0; idx < startColumns.Count; idx++)
					{
						int columnIndex = startColumns[idx];
						int lastColumnIndex = endColumns[idx];

						for (int c = columnIndex; c < lastColumnIndex; c++)
						{
							int k = sheet.GetModelColumnFromViewColumn(c);
							object dataValue = dm.GetValue(r, k);
							if (dataValue != null)
								customValues.Add(dataValue);
							else
								heightCustomValues++;
						}
					}
				}
				else
				{
					for (int idx = 0; idx < startColumns.Count; idx++)
					{
						int columnIndex = startColumns[idx];
						int lastColumnIndex = endColumns[idx];

						for (int c = columnIndex; c < lastColumnIndex; c++)
						{
							int k = c;
							object dataValue = dm.GetValue(r, k);
							if (dataValue != null)
								customValues.Add(dataValue);
							else
								heightCustomValues++;
						}
					}
				}
				if (os7 != null)
				{
					os7.ExcludeContents = oldEC;
				}
			}
			else
			{
				for (int idx = 0; idx < startColumns.Count; idx++)
				{
					int columnIndex = startColumns[idx];
					int lastColumnIndex = endColumns[idx];

					for (int c = columnIndex; c < lastColumnIndex; c++)
					{
						int k = sheet.GetModelColumnFromViewColumn(c);
						object dataValue = dm.GetValue(r, k);
						if (dataValue != null)
							customValues.Add(dataValue);
						else
							heightCustomValues++;
					}
				}
			}

			if (customValues.Count == 0)
				customValues = null;

			return heightCustomValues;
		}

		/// <summary>
		/// Returns false after replacing origValue with its masked text when the cell type hides
		/// input: a TextCellType with a password character, or an IFormatter2 reporting
		/// ContainsPassword. In all other cases it returns true and leaves the value unchanged.
		/// </summary>
		internal static bool TryMaskPasswordValue(ref object origValue, object vt)
		{
			var textCell = vt as TextCellType;
			if (textCell != null && textCell.PasswordChar != '\0')
			{
				origValue = textCell.Format(origValue);
				return false;
			}
			if (vt is IFormatter2 && ((IFormatter2)vt).ContainsPassword)
			{
				origValue = ((IFormatter2)vt).Format(origValue);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Adds rules over ranges to a model. It does nothing if ranges or rules are null or empty,
		/// and it throws InvalidOperationException if any rule already belongs to a conditional
		/// formatting. The check runs over all rules before any change, so a failure leaves the
		/// model untouched.
		/// </summary>
		internal static void AddRulesToModel(IConditionalFormattingModel model, CellRange[] ranges, bool relative, bool isSortedRules, bool isR1C1Style, bool isRow, params IConditionalFormattingRule[] rules)
		{
			if (ranges == null || rules == null || ranges.Length == 0 || rules.Length == 0)
				return;
			foreach (var rule in rules)
			{
				if (rule.ConditionalFormatting != null)
					throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("SheetView.SetConditionalFormatting.AlreadyBelongOtherCF"));
			}
			Spread.ConditionalFormatting defaultCF = null;
			if (model is SheetConditionalFormattingModel)
			{
				SheetConditionalFormattingModel scModel = (SheetConditionalFormattingModel)model;
				// isRow takes precedence: it sets R1C1 style even when isR1C1Style is also true,
				// and isR1C1Style alone sets A1.
				if (isRow)
					scModel.sheetView.SetReferenceStyle(true, GrapeCity.Spreadsheet.ReferenceStyle.R1C1);
				else if (isR1C1Style)
					scModel.sheetView.SetReferenceStyle(true, GrapeCity.Spreadsheet.ReferenceStyle.A1);
				// Non-relative rules always go into a new formatting. Relative rules are handed to
				// the sheet model's AddRules, which decides where they go.
				if (!relative)
				{
					defaultCF = new Spread.ConditionalFormatting(ranges, rules);
					scModel.AddFormatting(isR1C1Style, defaultCF, isSortedRules);
				}
				else
				{
					scModel.AddRules(isR1C1Style, ranges, rules, isSortedRules);
				}
			}
			else
			{
				if (!relative)
				{
					defaultCF = new Spread.ConditionalFormatting(ranges, rules);
				}
				else
				{
					// For other models, relative rules join the first existing formatting with the
					// same ranges and the method returns. Only when none matches is a new
					// formatting created.
					foreach (ConditionalFormatting cf in model)
					{
						if (cf.HasSameRanges(ranges))
						{
							cf.AddRange(rules);
							return;
						}
					}
					defaultCF = new Spread.ConditionalFormatting(ranges, rules);
				}
				if (defaultCF != null)
				{
					model.Add(defaultCF);
				}
			}
		}

		/// <summary>
		/// Tries a number first with NumberStyles.Any and the current culture, then a date. A date
		/// gives its OLE Automation serial and is accepted only from 30 December 1899 onward. On
		/// failure val is NaN; for example "1,234" gives 1234 under a culture that uses comma as
		/// its group separator.
		/// </summary>
		internal static bool TryParseNumberOrDate(string str, out double val)
		{
			if (Double.TryParse(str, System.Globalization.NumberStyles.Any, CultureInfo.CurrentCulture, out val))
			{
				return true;
			}
			var valDate = default(DateTime);
			if (DateTime.TryParse(str, out valDate) && valDate >= _datetime && valDate <= DateTime.MaxValue)
			{
				val = valDate.ToOADate();
				return true;
			}
			val = double.NaN;
			return false;
		}

		/// <summary>
		/// Splits rules into pre-paint text rules and ordinary pre-paint rules, then sorts each
		/// group with its own comparer. When text rules are included, a rule that implements the
		/// text interface goes only to the text group. Null input, an excluded group or an empty
		/// group gives a null array.
		/// </summary>
		internal static void SplitPrePaintRules(bool includeOrdinaryRule, bool includeTextRule, IList<IConditionalFormattingRule> rules,
			out IPrePaintConditionalFormattingRule[] ordinaryRules, out IPrePaintTextConditionalFormattingRule[] textRules)
		{
			List<IPrePaintConditionalFormattingRule> ordinaryRuleList = (includeOrdinaryRule) ? new List<IPrePaintConditionalFormattingRule>() : null;
			List<IPrePaintTextConditionalFormattingRule> textRuleList = (includeTextRule) ? new List<IPrePaintTextConditionalFormattingRule>() : null;
			if (rules == null)
			{
				ordinaryRules = null;
				textRules = null;
				return;
			}

			for (int i = 0; i < rules.Count; i++)
			{
				IConditionalFormattingRule rule = rules[i];
				if (includeTextRule)
				{
					IPrePaintTextConditionalFormattingRule textRule = rule as IPrePaintTextConditionalFormattingRule;
					if (textRule != null)
					{
						textRuleList.Add(textRule);
						continue;
					}
				}

				if (includeOrdinaryRule)
				{
					IPrePaintConditionalFormattingRule ordinaryRule = rule as IPrePaintConditionalFormattingRule;
					if (ordinaryRule != null)
						ordinaryRuleList.Add(ordinaryRule);
				}
			}

			if (includeTextRule && textRuleList.Count > 0)
			{
				textRuleList.Sort(RuleComparer.Instance);
				textRules = (textRuleList.Count == 0) ? null : textRuleList.ToArray();
			}
			else
			{
				textRules = null;
			}

			if (includeOrdinaryRule && ordinaryRuleList.Count > 0)
			{
				ordinaryRuleList.Sort(RulePriorityComparer.RuleComparer);
				ordinaryRules = ordinaryRuleList.ToArray();
				return;
			}

			ordinaryRules = null;
		}

		/// <summary>
		/// Throws for the first unsupported feature found, checked in a fixed order: Table,
		/// CustomName, RangeResult, RelativeFormula, MultiRangeExpression, ArrayExpression. For
		/// example, flags Table and RelativeFormula together report the table message, and zero
		/// returns at once.
		/// </summary>
		internal static void ThrowOnUnsupportedFormulaFeatures(FarPoint.Win.Spread.Model.FormulaRestrictedCondition restrictions)
		{
			if (restrictions != 0)
			{
				if ((restrictions & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.Table) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.Table)
				{
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingRule.NotSupportTable"));
				}
				if ((restrictions & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.CustomName) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.CustomName)
				{
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingRule.NotSupportCustomName"));
				}
				if ((restrictions & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.RangeResult) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.RangeResult)
				{
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingRule.NotSupportRangeResult"));
				}
				if ((restrictions & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.RelativeFormula) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.RelativeFormula)
				{
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingRule.NotSupportRelativeFormula"));
				}
				if ((restrictions & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.MultiRangeExpression) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.MultiRangeExpression)
				{
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingRule.NotSupportMultiRangeFormula"));
				}
				if ((restrictions & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.ArrayExpression) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.ArrayExpression)
				{
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingRule.NotSupportArrayFormula"));
				}
			}
		}

		/// <summary>
		/// Returns the first sheet whose name is exactly equal, with case-sensitive ordinal
		/// comparison, or null if none matches.
		/// </summary>
		static SheetView FindSheetByName(string sheetName, RalraNo spread)
		{
			foreach (SheetView sheet in spread.Sheets)
			{
				if (sheet.SheetName == sheetName)
				{
					return sheet;
				}
			}

			return null;
		}

		/// <summary>
		/// Parses with NumberStyles.Any under the current culture and returns a boxed double;
		/// otherwise it returns the input string unchanged, including null.
		/// </summary>
		internal static object ParseNumberOrString(string userInput)
		{
			object value = null;
			double val1;
			if (double.TryParse(userInput, System.Globalization.NumberStyles.Any, CultureInfo.CurrentCulture, out val1))
			{
				value = val1;
			}
			else
			{
				value = userInput;
			}

			return value;
		}

		/// <summary>
		/// Same as ResolveFormulaAndValue with no cell type for parsing plain text.
		/// </summary>
		internal static void GetFormulaAndValue(RalraNo spread, SheetView sheet, IConditionalFormattingRule rule, string inputValue, out string exprValue, out object value)
		{
			ResolveFormulaAndValue(spread, sheet, rule, inputValue, out exprValue, out value, null);
		}

		/// <summary>
		/// Splits user input into engine formula text (exprValue) and a literal value. Error or
		/// boolean literals become upper-case exprValue with a null value. Input starting with "="
		/// that parses becomes exprValue without the "=". Otherwise, with no cell type, a number
		/// gives value and empty exprValue, and text gives a quoted exprValue, for example abc
		/// becomes "abc". Empty input throws from ParseRuleFormulaCore.
		/// </summary>
		internal static void ResolveFormulaAndValue(RalraNo spread, SheetView sheet, IConditionalFormattingRule rule, string inputValue, out string exprValue, out object value, ICellType textCell)
		{
			value = null;
			GrapeCity.CalcEngine.Expression expression = null;
			Features2 restiction = Features2.None;
			if (IsErrorOrBooleanLiteral(inputValue))
			{
				exprValue = inputValue.ToUpper();
				return;
			}
			else if (!string.IsNullOrEmpty(inputValue) && inputValue.StartsWith("="))
			{
				// ParseFormulaExpression passes isValue as true, so empty input reports the
				// value-specific message unless the rule is a text rule.
				ParseFormulaExpression(spread, sheet, rule, inputValue, ConditionalFormattingValueType.Formula, out expression, out restiction);
			}
			else
			{
				ParseFormulaExpression(spread, sheet, rule, inputValue, ConditionalFormattingValueType.Number, out expression, out restiction);
			}
			if (expression != null)
			{
				exprValue = inputValue.StartsWith("=") ? inputValue.Substring(1) : inputValue;
			}
			else
			{
				if (textCell != null)
				{
					// When the cell type's parser returns a string, the text is sent as a quoted
					// formula constant and value is cleared. Any other result, or the raw input
					// when parsing gives null, becomes value with empty exprValue.
					value = textCell.Parse(inputValue);
					if (value != null && value is string)
					{
						value = null;
						// Add double quotes for text value in order to recognize by GcSpread as a text, else GcSpread treat it
						// as a cell reference
						if (!inputValue.StartsWith("\"") || !inputValue.EndsWith("\""))
						{
							exprValue = "\"" + inputValue + "\"";
						}
						else
						{
							exprValue = inputValue;
						}
					}
					else
					{
						exprValue = string.Empty;

						if (value == null)
							value = inputValue;
					}
				}
				else
				{
					exprValue = string.Empty;
					value = ParseNumberOrString(inputValue);
					// For text rules, non-numeric input leaves exprValue empty and value null.
					if (!FarPoint.CalcEngine.CalcConvert.IsNumber(value))
					{
						if (rule is TextConditionalFormattingRule)
						{
							if (!inputValue.StartsWith("\'") || !inputValue.EndsWith("\'"))
							{
								inputValue = "\'" + inputValue + "\'";
							}
						}
						else
						{
							if (!inputValue.StartsWith("\"") || !inputValue.EndsWith("\""))
							{
								exprValue = "\"" + inputValue + "\"";
							}
							else
							{
								exprValue = inputValue;
							}
						}
						value = null;
					}
				}
			}
		}

		/// <summary>
		/// Resolves one rule operand into the object that is stored. Automatic and min/max types
		/// need no operand and return null. A parsable "=" formula returns its text without the
		/// "=". A plain number returns a double, except for Formula type, where "12" returns the
		/// string "12". Other text returns the text in double quotes, and non-numeric text for a
		/// Percentile throws.
		/// </summary>
		internal static object ResolveValueForRule(RalraNo spread, SheetView sheet, IConditionalFormattingRule rule,
			string inputValue, ConditionalFormattingValueType type)
		{
			object value = null;

			if (type == ConditionalFormattingValueType.AutoMax ||
				type == ConditionalFormattingValueType.AutoMin ||
				type == ConditionalFormattingValueType.Max ||
				type == ConditionalFormattingValueType.Min)
			{
				return value;
			}

			if (IsErrorOrBooleanLiteral(inputValue))
			{
				value = inputValue.ToUpper();
				return value;
			}

			GrapeCity.CalcEngine.Expression expression = null;
			Features2 restiction = Features2.None;
			// ParseRuleFormula passes isValue as false, so empty input reports the generic
			// empty-value message unless the type is Formula.
			ParseRuleFormula(spread, sheet, rule, inputValue, type, out expression, out restiction);

			if (expression != null)
			{
				value = inputValue.StartsWith("=") ? inputValue.Substring(1) : inputValue;
			}
			else
			{

				bool startWith = inputValue.StartsWith("=");
				bool hasEqualOnly = inputValue.Equals("=");

				// This branch covers input that was not parsed as a formula: non-Formula types,
				// input without "=", or the bare "=". The bare "=" ends up as the quoted string
				// "=".
				if ((type != ConditionalFormattingValueType.Formula || !startWith) || hasEqualOnly)
				{
					object gcValue = ParseNumberOrString(inputValue);
					bool bNumberValue = FarPoint.CalcEngine.CalcConvert.IsNumber(gcValue);
					if (!bNumberValue)
					{
						if (type == ConditionalFormattingValueType.Percentile)
						{
							throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("TwoColorScaleConditionalFormattingRule.PercentException"), string.Empty);
						}
					}
					if (bNumberValue && type != ConditionalFormattingValueType.Formula)
					{
						value = gcValue;
					}
					else
					{
						if (((type == ConditionalFormattingValueType.Formula && startWith) && !hasEqualOnly) || bNumberValue)
						{
							value = inputValue;
						}
						else
						{
							value = "\"" + inputValue + "\"";
						}
					}
				}
				else
				{
					if (type == ConditionalFormattingValueType.Formula)
					{
						throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValue.EnterFormulaInvalid"));
					}
					else
					{
						throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValue.UnaryOrBetween.EnterValueInvalid"));
					}
				}				
			}

			return value;
		}

		/// <summary>
		/// Parses with isValue false; the empty-input message then depends only on the type.
		/// </summary>
		internal static void ParseRuleFormula(RalraNo spread, SheetView sheet, IConditionalFormattingRule rule, string userInput, ConditionalFormattingValueType type,
			out GrapeCity.CalcEngine.Expression expression, out Features2 restiction)
		{
			ParseRuleFormulaCore(spread, sheet, rule, userInput, type, false, out expression, out restiction);
		}

		/// <summary>
		/// Parses with isValue true, so empty input for a non-text rule gets the unary-or-between
		/// message.
		/// </summary>
		internal static void ParseFormulaExpression(RalraNo spread, SheetView sheet, IConditionalFormattingRule rule, string userInput, ConditionalFormattingValueType type,
			out GrapeCity.CalcEngine.Expression expression, out Features2 restiction)
		{
			ParseRuleFormulaCore(spread, sheet, rule, userInput, type, true, out expression, out restiction);
		}

		/// <summary>
		/// Returns true only when a formula expression came out; all exceptions are swallowed. Text
		/// without a leading "=" therefore returns false even when it is a valid number.
		/// </summary>
		internal static bool TryParseRuleValue(RalraNo spread, SheetView sheet, IConditionalFormattingRule rule, string userInput, ConditionalFormattingValueType type)
		{
			GrapeCity.CalcEngine.Expression expression = null;
			Features2 restiction = Features2.None;
			return TryParseRuleFormula(spread, sheet, rule, userInput, type, false, out expression, out restiction);
		}

		/// <summary>
		/// Same as TryParseRuleValue, but with isValue true; the result differs only in which
		/// exception is swallowed.
		/// </summary>
		internal static bool TryParseRuleValueStrict(RalraNo spread, SheetView sheet, IConditionalFormattingRule rule, string userInput, ConditionalFormattingValueType type)
		{
			GrapeCity.CalcEngine.Expression expression = null;
			Features2 restiction = Features2.None;
			return TryParseRuleFormula(spread, sheet, rule, userInput, type, true, out expression, out restiction);
		}

		/// <summary>
		/// Wraps ParseRuleFormulaCore in a try/catch that swallows every exception. A false result
		/// covers both a failed parse and input that is not a formula.
		/// </summary>
		private static bool TryParseRuleFormula(RalraNo spread, SheetView sheet, IConditionalFormattingRule rule, string userInput, ConditionalFormattingValueType type, bool isValue,
			out GrapeCity.CalcEngine.Expression expression, out Features2 restiction)
		{
			bool isParsed = false;
			expression = null;
			restiction = Features2.None;
			try
			{
				ParseRuleFormulaCore(spread, sheet, rule, userInput, type, isValue, out expression, out restiction);
				if (expression != null)
					isParsed = true;
			}
			catch { }

			return isParsed;
		}

		/// <summary>
		/// Throws on empty input: Formula type gets the invalid-formula message, value contexts for
		/// non-text rules get the unary-or-between message, and everything else gets the
		/// empty-value message. Non-empty input is parsed only when it starts with "=" and has more
		/// after it; otherwise expression stays null with no error.
		/// </summary>
		internal static void ParseRuleFormulaCore(RalraNo spread, SheetView sheet, IConditionalFormattingRule rule, string userInput, ConditionalFormattingValueType type, bool isValue,
			out GrapeCity.CalcEngine.Expression expression, out Features2 restiction)
		{
			restiction = Features2.None;
			expression = null;

			if (String.IsNullOrEmpty(userInput) && type == ConditionalFormattingValueType.Formula)
			{
				throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValue.EnterFormulaInvalid"));
			}

			if (String.IsNullOrEmpty(userInput))
			{
				if (isValue && !(rule is TextConditionalFormattingRule))
				{
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValue.UnaryOrBetween.EnterValueInvalid"), string.Empty);
				}
				else
				{
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValue.ValueEmpty"), string.Empty);
				}
			}
			else
			{
				// Any input that does not start with "=" returns here, so the third clause never
				// decides the result on its own; "=" alone also returns without an expression.
				if (userInput.StartsWith("=") && userInput.Length == 1 ||
					!String.IsNullOrEmpty(userInput) && !userInput.StartsWith("=") ||
					type == ConditionalFormattingValueType.Formula && !String.IsNullOrEmpty(userInput) && !userInput.StartsWith("="))
				{
					return;
				}
				int row = 0;
				int column = 0;
				// Parsing is relative to the top-left cell of the rule's formatting, or cell (0,0)
				// when the rule has none yet. The A1 flag follows the sheet's reference style.
				if (rule.ConditionalFormatting != null)
				{
					rule.ConditionalFormatting.FindTopLeft(out row, out column);
				}
				expression = sheet.Worksheet.ParseFormula(userInput.Substring(1), row, column, sheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1, false);
				if (expression == null)
				{
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValue.EnterFormulaInvalid"));
				}
				// A parsed expression must still pass the data-restriction check against the
				// engine rule behind a ConditionalFormattingRule; for other rule classes the rule
				// argument is null.
				ThrowExceptionByDataRestrictions(sheet.Worksheet, expression, (rule as ConditionalFormattingRule)?.worksheetRule);
			}
		}

		/// <summary>
		/// Runs the sheet's conditional formats at a worksheet cell and returns the engine result.
		/// It also reports the back and font colors of a matched rule that carries a style; with no
		/// styled match, both colors stay Color.Empty.
		/// </summary>
		internal static CfExecutedResult ExecuteRuleAt(SheetView sheet, int wRow, int wCol, out Color backColor, out Color fontColor)
		{
			SpreadWorksheet2 gcSheet = sheet.Worksheet;
			CfExecutedResult result = gcSheet.FormatConditions.Execute(wRow, wCol, null);

			backColor = Color.Empty;
			fontColor = Color.Empty;
			if (result.IsMatchedStylishRule())
			{
				GrapeCity.Spreadsheet.Workbook workBook = gcSheet.SpreadBook;
				// Only automatic or solid pattern fills give a back color; other pattern types
				// leave backColor empty. Theme or indexed colors are resolved against the
				// workbook.
				if (result.Format.Fill.PatternType == PatternType.Automatic || result.Format.Fill.PatternType == PatternType.Solid)
					backColor = result.Format.Fill.PatternColor.ToDrawingColor(workBook);
				// A font equal to Font.Empty means the rule sets no font, so fontColor stays
				// empty.
				if (result.Format.Font != GrapeCity.Spreadsheet.Font.Empty)
					fontColor = result.Format.Font.Color.ToDrawingColor(workBook);
			}
			return result;
		}
	}
}
