/*
 * Shapes how an IndexAxis appears in a property grid, according to its axis kind. Expansion is
 * offered only for a Z axis, or for a ChartEx axis whose showPropertyForChartEx flag is set. Those
 * axes get the base property list minus LocationCustomValue and AxisType, and ChartEx axes also
 * lose TickBetween.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FarPoint.Win.Chart
{
    internal class IndexAxisTypeConverter : GenericTypeConverter<IndexAxis>
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // A null context or a non-IndexAxis instance falls through to the base answer.
            if (null != context && context.Instance is IndexAxis)
            {
                IndexAxis indexAxis = (context.Instance as IndexAxis);
                return indexAxis.AxisInfoType == AxisInfo.AxisType.Z || (indexAxis.AxisInfoType == AxisInfo.AxisType.ChartEx && indexAxis.showPropertyForChartEx);
            }
            return base.GetPropertiesSupported(context);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection collection = base.GetProperties(context, value, attributes);
            List<PropertyDescriptor> propertydescripters = new List<PropertyDescriptor>();
            // Defaulting to true means a null context or a non-IndexAxis value still gets the
            // two-name filter. Only an IndexAxis of another kind reaches the unfiltered return.
            bool showYZaxisPropertyOnly = true;
            bool showChartExPropertyOnly = false;

            if (null != context && value is IndexAxis)
            {
                IndexAxis indexAxis = value as IndexAxis;
                showYZaxisPropertyOnly = (indexAxis.AxisInfoType == AxisInfo.AxisType.Z);
                showChartExPropertyOnly = (indexAxis.AxisInfoType == AxisInfo.AxisType.ChartEx && indexAxis.showPropertyForChartEx);
            }

            // For an IndexAxis the two flags cannot both be true, so testing ChartEx first only
            // matters for readability.
            if (showChartExPropertyOnly)
            {
                for (int i = 0, j = collection.Count; i < j; i++)
                {
                    PropertyDescriptor propertyDescripter = collection[i];
                    // For example, ten base properties that include all three names leave seven.
                    if (propertyDescripter.Name != "LocationCustomValue" &&
                        propertyDescripter.Name != "AxisType" &&
                        propertyDescripter.Name != "TickBetween")
                    {
                        propertydescripters.Add(propertyDescripter);
                    }
                }


                return new PropertyDescriptorCollection(propertydescripters.ToArray());
            }
            else if (showYZaxisPropertyOnly)
            {
                for (int i = 0, j = collection.Count; i < j; i++)
                {
                    PropertyDescriptor propertyDescripter = collection[i];
                    if (propertyDescripter.Name != "LocationCustomValue" &&
                        propertyDescripter.Name != "AxisType")
                    {
                        propertydescripters.Add(propertyDescripter);
                    }
                }
                return new PropertyDescriptorCollection(propertydescripters.ToArray());
            }
            // Returns the full base collection, fetched a second time.
            return base.GetProperties(context, value, attributes);
        }
    }
}
