/*
 * Designer type converter for SeriesDataField. It can produce a string, which is the field's
 * Formula, or an InstanceDescriptor that names the six-argument constructor. It reports that it
 * cannot read from a string.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;

class SeriesDataFieldConverter : ExpandableObjectConverter {

	public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {

		if (destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor)) {
			return true;
		}
		return base.CanConvertTo(context, destinationType);
	}

	/// <summary>
	/// The InstanceDescriptor passes GetFormulaOrValue rather than Formula. Its true flag marks the
	/// argument list as a complete description.
	/// </summary>
	public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
		if (destinationType == typeof(string)) {
			SeriesDataField fld = (SeriesDataField)value;
			return fld.Formula;
		} else if (destinationType == typeof(InstanceDescriptor)) {
			SeriesDataField fld = (SeriesDataField)value;
			return new InstanceDescriptor(typeof(SeriesDataField).GetConstructor(new Type[] {
						typeof(RalraNo),
						typeof(string),
						typeof(string),
						typeof(SegmentDataType),
						typeof(ChartDataSetting),
						typeof(DataOrientation)
					}),
				new object[] { fld.Spread, fld.FieldName, fld.GetFormulaOrValue(), fld.DataType, fld.DataSetting, fld.DataOrientation }, true);
		}

		return base.ConvertTo(context, culture, value, destinationType);
	}



	/// <summary>
	/// Returning false for string keeps the converter from claiming string input.
	/// </summary>
	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
		if (sourceType == typeof(string)) {
			return false;
		}
		return base.CanConvertFrom(context, sourceType);
	}
}
