/*
 * Writes and reads designer code for date-time cell types by delegating to the serializer
 * registered for BaseCellType, then rewriting one statement it produced. After the base serializer
 * runs, Serialize finds the cell variable's name and scans the newly emitted statements for the
 * first assignment to its Calendar property. It replaces that assignment with a constructor call
 * for the cell's actual calendar type. Deserialize checks its arguments and hands the statements
 * to the same base serializer. The two private methods test a format object against a freshly
 * built default instance, member by member.
 */
using FarPoint.Win.Spread.CellType;
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace FarPoint.Win.Spread.Design
{
	[EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class DateTimeCellTypeCodeDomSerializer : CodeDomSerializer
	{
		/// <summary>
		/// Returns null when no serializer is registered for BaseCellType; otherwise it returns
		/// whatever that serializer builds from the statements, so date-time cells are read back
		/// like any base cell type.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
		{
			object result = null;
			if (manager == null)
			{
				throw new ArgumentNullException("manager");
			}
			if (!(codeObject is CodeStatementCollection))
			{
				throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_CodeStatementCollectionExpected, "codeObject");
			}
			CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(typeof(FarPoint.Win.Spread.CellType.BaseCellType), typeof(CodeDomSerializer));
			if (serializer != null)
			{
				result = serializer.Deserialize(manager, codeObject);
			}
			return result;
		}

		/// <summary>
		/// Requires a DateTimeCellType. A base result that is neither a variable reference nor a
		/// statement collection, including null, is returned with no rewriting.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			if (manager == null)
			{
				throw new ArgumentNullException("manager");
			}
			if (!(value is FarPoint.Win.Spread.CellType.DateTimeCellType))
			{
				throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_DateTimeCellTypeExpected, "value");
			}
			// When the assembly defining CodeDomSerializer has a major version below 2, generated
			// statements go into the context collection. With later versions the collection stays
			// null here, so only a collection returned by the base serializer can be rewritten.
			Assembly assembly = typeof(CodeDomSerializer).Assembly;
			CodeStatementCollection statements = null;
			if (assembly.GetName(false).Version.Major < 2)
			{
				statements = (CodeStatementCollection)manager.Context[typeof(CodeStatementCollection)];
			}
			FarPoint.Win.Spread.CellType.DateTimeCellType cellType = (FarPoint.Win.Spread.CellType.DateTimeCellType)value;
			Object result = null;
			// Taking the count before the base serializer runs limits the later scan to the
			// statements that call appended.
			int startIndex = 0;
			if (statements != null)
			{
				startIndex = statements.Count;
			}
			CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(typeof(FarPoint.Win.Spread.CellType.BaseCellType), typeof(CodeDomSerializer));
			if (serializer != null)
			{
				result = serializer.Serialize(manager, value);
			}

			string variableName;
			// A variable reference means the statements went into the context collection. A
			// statement collection means they were returned, and the name then comes from
			// GetUniqueName for the same value.
			if (result is CodeVariableReferenceExpression)
			{
				variableName = ((CodeVariableReferenceExpression)result).VariableName;
			}
			else
			{
				if (!(result is CodeStatementCollection))
				{
					return result;
				}
				variableName = this.GetUniqueName(manager, value);
				statements = (CodeStatementCollection)result;
			}
			if (statements != null)
			{
				int index = startIndex;
				while (index < statements.Count)
				{
					CodeStatement statement = statements[index];
					if (statement is CodeAssignStatement)
					{
						CodeAssignStatement assignStatement = (CodeAssignStatement)statement;
						if (assignStatement.Left is CodePropertyReferenceExpression)
						{
							CodePropertyReferenceExpression left = (CodePropertyReferenceExpression)assignStatement.Left;
							string propertyName = left.PropertyName;
							// Walks down to the innermost property reference so its TargetObject
							// is the root expression, while propertyName keeps the outermost name;
							// `v.Calendar = x` therefore matches.
							while (left.TargetObject is CodePropertyReferenceExpression)
							{
								left = (CodePropertyReferenceExpression)left.TargetObject;
							}
							if ((left.TargetObject is CodeVariableReferenceExpression) && ((CodeVariableReferenceExpression)left.TargetObject).VariableName.Equals(variableName))
							{
								if (propertyName.Equals("Calendar"))
								{
									// A Gregorian calendar is rebuilt with its calendar type as an
									// enum field, e.g. `v.Calendar = new
									// GregorianCalendar(GregorianCalendarTypes.Localized)`. Any
									// other calendar type is created with its parameterless
									// constructor.
									if (cellType.Calendar.GetType().Equals(typeof(GregorianCalendar)))
									{
										statements.Insert(statements.IndexOf(statement), new CodeAssignStatement(new CodePropertyReferenceExpression(left.TargetObject, "Calendar"), new CodeObjectCreateExpression(cellType.Calendar.GetType(), new CodeExpression[] { new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(GregorianCalendarTypes)), ((GregorianCalendar)cellType.Calendar).CalendarType.ToString()) })));
									}
									else
									{
										statements.Insert(statements.IndexOf(statement), new CodeAssignStatement(new CodePropertyReferenceExpression(left.TargetObject, "Calendar"), new CodeObjectCreateExpression(cellType.Calendar.GetType(), new CodeExpression[0])));
									}
									// Inserting before and then removing replaces the statement in
									// place. The break ends the scan after the first Calendar
									// assignment, so the shifted indexes are never read.
									statements.Remove(statement);
									break;
								}
							}
						}
					}
					index++;
				}
			}
			
			return result;
		}

		/// <summary>
		/// Returns true only when every compared member of format equals the one on a new
		/// DateTimeFormatInfo, which holds culture-independent values. Each name array is checked
		/// for length first and then element by element, so one differing abbreviated day name
		/// returns false.
		/// </summary>
		private bool IsDefaultDateTimeFormat(DateTimeFormatInfo format)
		{
			DateTimeFormatInfo info = new DateTimeFormatInfo();
			if (info.AbbreviatedDayNames.Length != format.AbbreviatedDayNames.Length)
			{
				return false;
			}
			for (int i = 0; i < info.AbbreviatedDayNames.Length; i++)
			{
				if (info.AbbreviatedDayNames[i] != format.AbbreviatedDayNames[i])
				{
					return false;
				}
			}
			if (info.AbbreviatedMonthNames.Length != format.AbbreviatedMonthNames.Length)
			{
				return false;
			}
			for (int j = 0; j < info.AbbreviatedMonthNames.Length; j++)
			{
				if (info.AbbreviatedMonthNames[j] != format.AbbreviatedMonthNames[j])
				{
					return false;
				}
			}
			if (info.DayNames.Length != format.DayNames.Length)
			{
				return false;
			}
			for (int k = 0; k < info.DayNames.Length; k++)
			{
				if (info.DayNames[k] != format.DayNames[k])
				{
					return false;
				}
			}
			if (info.MonthNames.Length != format.MonthNames.Length)
			{
				return false;
			}
			for (int m = 0; m < info.MonthNames.Length; m++)
			{
				if (info.MonthNames[m] != format.MonthNames[m])
				{
					return false;
				}
			}
			// The scalar members are compared with Equals, and any mismatch among the designators,
			// separators, patterns, calendar or week settings yields false.
			if ((info.AMDesignator.Equals(format.AMDesignator) && 
				info.Calendar.Equals(format.Calendar)) && 
				(info.CalendarWeekRule.Equals(format.CalendarWeekRule) && 
				info.DateSeparator.Equals(format.DateSeparator) && 
				(info.FirstDayOfWeek.Equals(format.FirstDayOfWeek) && 
				info.FullDateTimePattern.Equals(format.FullDateTimePattern) && 
				info.LongDatePattern.Equals(format.LongDatePattern) && 
				info.LongTimePattern.Equals(format.LongTimePattern) && 
				info.MonthDayPattern.Equals(format.MonthDayPattern) && 
				info.PMDesignator.Equals(format.PMDesignator) && 
				info.RFC1123Pattern.Equals(format.RFC1123Pattern) && 
				info.ShortDatePattern.Equals(format.ShortDatePattern) && 
				info.ShortTimePattern.Equals(format.ShortTimePattern) && 
				info.SortableDateTimePattern.Equals(format.SortableDateTimePattern) && 
				info.TimeSeparator.Equals(format.TimeSeparator) && 
				info.UniversalSortableDateTimePattern.Equals(format.UniversalSortableDateTimePattern) && 
				info.YearMonthPattern.Equals(format.YearMonthPattern))))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Follows the same scheme for number formats. The three group-size arrays must match a new
		/// NumberFormatInfo in length and in each element, so {3} against {3, 2} fails on length.
		/// After that, every digit count, separator, pattern and symbol must be equal.
		/// </summary>
		private bool IsDefaultNumberFormat(NumberFormatInfo format)
		{
			NumberFormatInfo info = new NumberFormatInfo();
			if (info.CurrencyGroupSizes.Length != format.CurrencyGroupSizes.Length)
			{
				return false;
			}
			for (int i = 0; i < info.CurrencyGroupSizes.Length; i++)
			{
				if (info.CurrencyGroupSizes[i] != format.CurrencyGroupSizes[i])
				{
					return false;
				}
			}
			if (info.NumberGroupSizes.Length != format.NumberGroupSizes.Length)
			{
				return false;
			}
			for (int j = 0; j < info.NumberGroupSizes.Length; j++)
			{
				if (info.NumberGroupSizes[j] != format.NumberGroupSizes[j])
				{
					return false;
				}
			}
			if (info.PercentGroupSizes.Length != format.PercentGroupSizes.Length)
			{
				return false;
			}
			for (int m = 0; m < info.PercentGroupSizes.Length; m++)
			{
				if (info.PercentGroupSizes[m] != format.PercentGroupSizes[m])
				{
					return false;
				}
			}
			if ((info.CurrencyDecimalDigits.Equals(format.CurrencyDecimalDigits) && 
				info.CurrencyDecimalSeparator.Equals(format.CurrencyDecimalSeparator) && 
				info.CurrencyGroupSeparator.Equals(format.CurrencyGroupSeparator) && 
				(info.CurrencyNegativePattern.Equals(format.CurrencyNegativePattern) && 
				(info.CurrencyPositivePattern.Equals(format.CurrencyPositivePattern) && 
				info.CurrencySymbol.Equals(format.CurrencySymbol) && 
				info.NaNSymbol.Equals(format.NaNSymbol) && 
				info.NegativeInfinitySymbol.Equals(format.NegativeInfinitySymbol) && 
				info.NegativeSign.Equals(format.NegativeSign) && 
				(info.NumberDecimalDigits.Equals(format.NumberDecimalDigits) && 
				info.NumberDecimalSeparator.Equals(format.NumberDecimalSeparator) && 
				info.NumberGroupSeparator.Equals(format.NumberGroupSeparator) && 
				(info.NumberNegativePattern.Equals(format.NumberNegativePattern) && 
				(info.PercentDecimalDigits.Equals(format.PercentDecimalDigits) && 
				info.PercentDecimalSeparator.Equals(format.PercentDecimalSeparator) && 
				info.PercentGroupSeparator.Equals(format.PercentGroupSeparator) && 
				(info.PercentNegativePattern.Equals(format.PercentNegativePattern) && 
				(info.PercentPositivePattern.Equals(format.PercentPositivePattern) && 
				info.PercentSymbol.Equals(format.PercentSymbol) && 
				info.PerMilleSymbol.Equals(format.PerMilleSymbol) && 
				info.PositiveInfinitySymbol.Equals(format.PositiveInfinitySymbol) && 
				info.PositiveSign.Equals(format.PositiveSign))))))))))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Filter array selecting properties marked DesignOnly(true), the opposite of the
		/// DesignOnly(false) filter used for filter bar cells.
		/// </summary>
		private static Attribute[] designTimeProperties = new Attribute[] { new System.ComponentModel.DesignOnlyAttribute(true) };
	}
}
