using System;
using FarPoint.Win.Chart;

/// <summary>
/// Designer converter for value axes. Only X and Z axes expand in the property grid, and the
/// Position property is always hidden from the list.
/// </summary>
internal class ValueAxisTypeConverter : GenericTypeConverter<ValueAxis>
{
    #region Type Converter Overrides

    /// <summary>
    /// Returns if the object has properties/values to return from 
    /// GetProperties.
    /// </summary>
    /// <param name="context">Context info.</param>
    /// <returns>Bool about whether the object has values/properties.</returns>
    public override bool GetPropertiesSupported(
        System.ComponentModel.ITypeDescriptorContext context)
    {
        // When the instance is not a ValueAxis, the generic converter decides on its own.
        if (context != null && context.Instance is ValueAxis)
        {
            AxisInfo.AxisType axisType = ((ValueAxis)context.Instance).AxisInfoType;
            // Axes of any other type report false, so the property grid shows no expandable child
            // properties for them.
            return axisType == AxisInfo.AxisType.Z || axisType == AxisInfo.AxisType.X;
        }
        return base.GetPropertiesSupported(context);
    }

    /// <summary>
    /// Filters out the Position property, and the LocationCustomValue property
    /// unless the axis is an X axis.
    /// </summary>
    /// <param name="context">Context info.</param>
    /// <param name="value">The object whose properties are returned.</param>
    /// <param name="attributes">Attributes used as a filter.</param>
    /// <returns>The filtered properties.</returns>
    public override System.ComponentModel.PropertyDescriptorCollection GetProperties(
        System.ComponentModel.ITypeDescriptorContext context,
        object value,
        Attribute[] attributes
    )
    {
        if (context != null && context.Instance is ValueAxis)
        {
            var axisType = ((ValueAxis)context.Instance).AxisInfoType;
            // The flag is true only for the X axis. LocationCustomValue stays visible just for
            // that axis type.
            var isY = axisType == AxisInfo.AxisType.X;

            var propCollection = base.GetProperties(context, value, attributes);
            var lstModified = new System.Collections.Generic.List<System.ComponentModel.PropertyDescriptor>();
            for (int i = 0, count = propCollection.Count; i < count; i++)
            {
                var propertyDescriptor = propCollection[i];
                // Position is dropped for every axis type, whatever its value.
                if (propertyDescriptor.Name != "Position")
                {
                    // On any axis other than X, LocationCustomValue is skipped while the rest are
                    // kept in their original order.
                    if (isY == false
                        && propertyDescriptor.Name == "LocationCustomValue")
                        continue;
                    lstModified.Add(propertyDescriptor);
                }
            }
            // A new collection is built, so the one returned by the base converter is left
            // unchanged.
            return new System.ComponentModel.PropertyDescriptorCollection(lstModified.ToArray());
        }
        return base.GetProperties(context, value, attributes);
    }

    #endregion
}
