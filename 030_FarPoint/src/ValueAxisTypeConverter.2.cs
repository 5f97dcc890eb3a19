/*
 * Controls how a ValueAxis appears in a property grid. It is expandable only for X and Z axes. The
 * Position property is always hidden, and LocationCustomValue is shown only for an X axis. Any
 * context that does not hold a ValueAxis falls back to the generic converter.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System;
using FarPoint.Win.Chart;

#nullable disable

#pragma warning disable 0168, 0219, 0414, 0693

class ValueAxisTypeConverter : GenericTypeConverter<ValueAxis> {
	public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
		if (context != null && context.Instance is ValueAxis) {
			AxisInfo.AxisType axisInfoType = ((context.Instance) as ValueAxis).AxisInfoType;
			return axisInfoType == AxisInfo.AxisType.Z || axisInfoType == AxisInfo.AxisType.X;
		} else {
			return base.GetPropertiesSupported(context);
		}
	}

	public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
		if (context != null && context.Instance is ValueAxis) {
			AxisInfo.AxisType t = ((context.Instance) as ValueAxis).AxisInfoType;
			bool isX = t == AxisInfo.AxisType.X;
			PropertyDescriptorCollection props = base.GetProperties(context, value, attributes);
			List<PropertyDescriptor> listProp = new List<PropertyDescriptor>();
			for (int i = 0, iLen = props.Count; i < iLen; i++) {
				PropertyDescriptor prop = props[i];
				// Example: a Z axis lists neither Position nor LocationCustomValue, while an X
				// axis keeps LocationCustomValue.
				if (prop.Name != "Position") {
					if (isX || prop.Name != "LocationCustomValue") {
						listProp.Add(prop);
					}
				}
			}

			return new PropertyDescriptorCollection(listProp.ToArray());
		} else {
			return base.GetProperties(context, value, attributes);
		}
	}
}
