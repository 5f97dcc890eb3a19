/*
 * Converts SheetCellRange to and from text for the designer and builds InstanceDescriptors for
 * code generation. Parsing strips an optional "CellRange: " prefix, splits off a sheet name before
 * '!', and parses the rest with the calc Parser. It uses the reference style of the SheetView
 * behind the context. Any parse failure or non-range result gives an all-zero range instead of
 * throwing.
 */
#region Using

using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Xml.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
#endregion

internal class SheetCellRangeConverter : ExpandableObjectConverter
{
	#region Overrides

	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
	{
		if (sourceType == typeof(string))
		{
			return true;
		}
		return base.CanConvertFrom(context, sourceType);
	}

	public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
	{
		if (destinationType == typeof(InstanceDescriptor) || destinationType == typeof(string))
		{
			return true;
		}
		return base.CanConvertTo(context, destinationType);
	}

	public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
	{
		if (value is string)
		{
			// Example: "CellRange: Sheet1!A1:B3" gives the sheet name Sheet1 and the text A1:B3; a
			// '!' at position 0 is not treated as a separator, so no sheet name is split off.
			string str = ((string)value).Replace("CellRange: ", "");
			int num = str.IndexOf('!');
			string sheetName = null;
			if (num > 0)
			{
				sheetName = str.Substring(0, num);
				str = str.Substring(num + 1);
			}
			try
			{
				Parser cur = Parser.LocalSupport;
				FarPoint.CalcEngine.Expression expression = null;
				bool flag = false;
				if (context != null)
				{
					if ((context.Instance is FarPoint.Win.Spread.SheetView) || ((context.Instance is SpreadChart) && (((SpreadChart)context.Instance).SheetView != null)))
					{
						FarPoint.Win.Spread.SheetView sheet = null;
						if (context.Instance is FarPoint.Win.Spread.SheetView)
						{
							sheet = (SheetView)context.Instance;
						}
						else
						{
							sheet = ((SpreadChart)context.Instance).SheetView;
						}
						if (sheet != null)
						{
							// R1C1 is chosen only when the context instance is a SheetView, or a
							// SpreadChart with a SheetView, whose ReferenceStyle is R1C1;
							// otherwise A1 is tried first.
							flag = sheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
						}
					}
				}
				try
				{
					expression = cur.Parse(str, 0, 0, flag, null, null, null);
				}
				catch
				{
					// If parsing in the chosen style throws, the opposite style is tried once; a
					// second failure lands in the outer catch and returns the all-zero range.
					expression = cur.Parse(str, 0, 0, !flag, null, null, null);
				}
				if (expression is FarPoint.CalcEngine.RangeExpression)
				{
					FarPoint.CalcEngine.RangeExpression rangeExpression = (FarPoint.CalcEngine.RangeExpression)expression;
					return new SheetCellRange(sheetName, rangeExpression.Row, rangeExpression.Column, rangeExpression.RowCount, rangeExpression.ColumnCount);
				}
				return new SheetCellRange(null, 0, 0, 0, 0);
			}
			catch
			{
				return new SheetCellRange(null, 0, 0, 0, 0);
			}
		}
		return base.ConvertFrom(context, culture, value);
	}

	public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
	{
		// A null value returns null for any destination type.
		if (value == null)
		{
			return null;
		}
		SheetCellRange range = (SheetCellRange)value;
		if (destinationType == typeof(string))
		{
			return range.ToString();
		}
		if (destinationType == typeof(InstanceDescriptor))
		{
			// Mirrors the five-argument constructor (sheet name, row, column, row count, column
			// count), and true marks the descriptor as complete.
			return new InstanceDescriptor(typeof(SheetCellRange).GetConstructor(new Type[] { typeof(string), typeof(int), typeof(int), typeof(int), typeof(int) }), new object[] { range.SheetName, range.Row, range.Column, range.RowCount, range.ColumnCount }, true);
		}
		return base.ConvertTo(context, culture, value, destinationType);
	}
	#endregion
}
