/*
 * Designer type converter for SheetCellRange. It turns text into a range by splitting off a sheet
 * name and parsing the rest as a cell reference in the sheet's reference style. It turns a range
 * back into text through ToString, or into an InstanceDescriptor that names the five-argument
 * constructor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using Parser = FarPoint.Win.Spread.Model.Parser;

/// <summary>
/// Represents a object converter for SheetCellRange
/// </summary>
class SheetCellRangeConverter : ExpandableObjectConverter {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
		if (sourceType == typeof(string)) {
            return true;
        }
		return base.CanConvertFrom (context, sourceType);
	}

    public override bool CanConvertTo (ITypeDescriptorContext context, Type destinationType)
    {
		if (destinationType == typeof(InstanceDescriptor) || destinationType == typeof(string)) {
			return true;
		}
		return base.CanConvertTo (context, destinationType);
	}

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
	{
        if (value is string)
        {
            // Strips the "CellRange: " prefix, then splits at the first '!'. Example:
            // "Sheet1!A1:B2" gives sheet "Sheet1" and text "A1:B2". A leading '!' has index 0, so
            // the whole string is kept and no sheet name is set.
            string str = ((string)value).Replace("CellRange: ", "");

            string sheetName = null;
            int idx = str.IndexOf('!');
            if (idx > 0)
            {
                sheetName = str.Substring(0, idx);
                str = str.Substring(idx + 1);
            }

            try
            {
                Parser parser = Parser.LocalSupport;
                Expression exp = null;
                bool refStyleR1C1 = false;
                // R1C1 style is used only when the context instance is a SheetView, or a
                // SpreadChart with a SheetView, whose ReferenceStyle is R1C1. Otherwise the parser
                // tries A1 style first.
                if (context != null)
                {
                    // set reference style
                    if (context.Instance is SheetView || (context.Instance is SpreadChart && ((SpreadChart)context.Instance).SheetView != null))
                    {
                        SheetView sheetView = null;
                        if (context.Instance is SheetView)
                        {
                            sheetView = (SheetView)context.Instance;
                        }
                        else
                        {
                            sheetView = ((SpreadChart)context.Instance).SheetView;
                        }

                        if (sheetView != null)
                        {
                            refStyleR1C1 = sheetView.ReferenceStyle == ReferenceStyle.R1C1;
                        }
                    }
                }

                try
                {
                    exp = parser.Parse(str, 0, 0, refStyleR1C1, null, null, null);
                }
                catch
                {// try the other reference style
                    // When the first parse fails, the other reference style is tried. If that also
                    // fails, the outer catch returns an empty range.
                    exp = parser.Parse(str, 0, 0, !refStyleR1C1, null, null, null);
                }

                // Only a RangeExpression yields its row, column and counts. Any other expression
                // gives a range with a null sheet and all zeros.
                if (exp is RangeExpression)
                {
                    RangeExpression refer = (RangeExpression)exp;

                    return new SheetCellRange(sheetName, refer.Row, refer.Column, refer.RowCount, refer.ColumnCount);
                }
                else
                {
                    return new SheetCellRange((string)null, 0, 0, 0, 0);
                }

            }
            catch
            {
                return new SheetCellRange((string)null, 0, 0, 0, 0);
            }
        }
		return base.ConvertFrom (context, culture, value);
	}

	public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        // A null value converts to null for every destination type.
        if (value == null)
        {
            return null;
        }
		SheetCellRange fld = (SheetCellRange)value;
		if (destinationType == typeof(string)) {
			return fld.ToString ();
		}

		if (destinationType == typeof(InstanceDescriptor)) {
			// The arguments match the constructor signature in order: sheet name, row, column, row
			// count and column count.
			return new InstanceDescriptor(
				typeof(SheetCellRange).GetConstructor(new Type[] {
							typeof(string),
							typeof(int),
							typeof(int),
							typeof(int),
							typeof(int)
						}),
				new object[] { 
					fld.SheetName,
					fld.Row,
					fld.Column,
					fld.RowCount,
					fld.ColumnCount} , 
				true
			);
		}

		return base.ConvertTo (context, culture, value, destinationType);
	}
}
