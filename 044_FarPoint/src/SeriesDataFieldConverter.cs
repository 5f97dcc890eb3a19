/*
 * Lets the designer show and persist a SeriesDataField. As text it shows the field's Formula. For
 * code generation it builds an InstanceDescriptor for the six-argument constructor taking RalraNo,
 * field name, formula, SegmentDataType, ChartDataSetting and DataOrientation. Strings are refused
 * as a source, so a field cannot be typed in as text.
 */
#region Using

using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
#endregion

internal class SeriesDataFieldConverter : ExpandableObjectConverter
{
	#region Overrides

	public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
	{
		if (destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor))
		{
			return true;
		}
		return base.CanConvertTo(context, destinationType);
	}

	public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
	{
		if (destinationType == typeof(string))
		{
			SeriesDataField dataField = (SeriesDataField)value;
			return dataField.Formula;
		}
		if (destinationType == typeof(InstanceDescriptor))
		{
			SeriesDataField field = (SeriesDataField)value;
			// Passes GetFormula() rather than Formula, and the final true marks the descriptor as
			// complete, so no further property assignments are generated.
			return new InstanceDescriptor(typeof(SeriesDataField).GetConstructor(new Type[] { typeof(RalraNo), typeof(string), typeof(string), typeof(SegmentDataType), typeof(ChartDataSetting), typeof(DataOrientation) }), new object[] { field.Spread, field.FieldName, field.GetFormula(), field.DataType, field.DataSetting, field.DataOrientation }, true);
		}
		return base.ConvertTo(context, culture, value, destinationType);
	}

	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
	{
		if (sourceType == typeof(string))
		{
			return false;
		}
		return base.CanConvertFrom(context, sourceType);
	}
	#endregion
}
