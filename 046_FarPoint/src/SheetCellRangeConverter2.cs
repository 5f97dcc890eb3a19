/*
 * Lets a property grid edit a chart property stored as a cell-range string by expanding it into
 * five editable sub-properties. GetProperties supplies these only when the edited instance is a
 * SpreadChart and the string is non-empty. Each child descriptor receives the range string itself
 * as its component. It reparses that string with SheetCellRangeConverter to read one field, and on
 * write it rebuilds the string and pushes it back through the parent PropertyDescriptor onto the
 * chart. Strings pass through ConvertFrom unchanged, so parsing happens only inside the child
 * descriptors.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

using FarPoint.Win.Spread.Chart;

internal class SheetCellRangeConverter2 : ExpandableObjectConverter
{
    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
        return true;
    }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
        if (context != null && context.Instance is SpreadChart)
        {
            SpreadChart chart = (SpreadChart)context.Instance;

            string strSheetCellRange = (string)value;
            // A null or empty range has nothing to expand, so the grid shows no child rows.
            if (String.IsNullOrEmpty(strSheetCellRange)) return null;

            SheetCellRangeConverter converter = new SheetCellRangeConverter();
            SheetCellRange sheetCellRange = (SheetCellRange)converter.ConvertFromString(context, strSheetCellRange);

            PropertyDescriptorCollection collection = new PropertyDescriptorCollection(null);
            // Each name must match a public property of SheetCellRange, because GetValue reads it
            // by reflection and SetValue switches on it.
            collection.Add(new SheetCellRangePropertyDescriptor(chart, context.PropertyDescriptor, "SheetName", SpreadResources.ResourceStrings2.GetString("RalraNo.GetSetSheetName")));
            collection.Add(new SheetCellRangePropertyDescriptor(chart, context.PropertyDescriptor, "Row", SpreadResources.ResourceStrings2.GetString("RalraNo.GetSetRowIndex")));
            collection.Add(new SheetCellRangePropertyDescriptor(chart, context.PropertyDescriptor, "Column", SpreadResources.ResourceStrings2.GetString("RalraNo.GetSetColIndex")));
            collection.Add(new SheetCellRangePropertyDescriptor(chart, context.PropertyDescriptor, "RowCount", SpreadResources.ResourceStrings2.GetString("RalraNo.GetSetRowCount")));
            collection.Add(new SheetCellRangePropertyDescriptor(chart, context.PropertyDescriptor, "ColumnCount", SpreadResources.ResourceStrings2.GetString("RalraNo.GetSetColCount")));
            return collection;
        }
        return base.GetProperties(context, value, attributes);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        if (sourceType == typeof(string))
        {
            return true;
        }
        return base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        if (value is string)
        {
            // The string is kept as-is; the range is only parsed when a child value is read or
            // written.
            return value;
        }
        return base.ConvertFrom(context, culture, value);
    }

    private class SheetCellRangePropertyDescriptor : PropertyDescriptor
    {
        private SpreadChart chart;
        private PropertyDescriptor propertyDescriptor;

        public SheetCellRangePropertyDescriptor(SpreadChart chart, PropertyDescriptor propertyDescriptor, String name, String description)
            : base(name, null)
        {
            this.chart = chart;
            this.propertyDescriptor = propertyDescriptor;

            Attribute[] atts = new Attribute[2];
            // Repaint makes the grid redraw after a child edit, so the parent row shows the
            // rebuilt range string.
            atts[0] = new RefreshPropertiesAttribute(RefreshProperties.Repaint);
            atts[1] = new DescriptionAttribute(description);
            AttributeArray = atts;
        }
        public override object GetValue(object strSheetCellRange)
        {
            string strValue = (string)strSheetCellRange;
            SheetCellRangeConverter converter = new SheetCellRangeConverter();
            SheetCellRange sheetCellRange = (SheetCellRange)converter.ConvertFromString(null, strValue);
            // Reads the field named by this descriptor, e.g. Name "RowCount" returns the parsed
            // range's RowCount.
            return typeof(SheetCellRange).GetProperty(Name).GetValue(sheetCellRange, null);
        }

        public override bool CanResetValue(object component)
        {
            // No default exists for a single range field, so reset is never offered.
            return false;
        }

        public override Type ComponentType
        {
            // The component passed to GetValue and SetValue is the range string, not the chart.
            get { return typeof(string); }
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override Type PropertyType
        {
            get {
                // SheetName is edited as text and the other four fields as integers, which also
                // fixes the casts SetValue applies.
                if (this.Name == "SheetName")
                {
                    return typeof(string);
                } 
                return typeof(int); 
            }
        }

        public override void ResetValue(object component)
        {
            // so far, do nothing.
        }

        public override void SetValue(object strSheetCellRange, object value)
        {
            SheetCellRangeConverter converter = new SheetCellRangeConverter();
            // If the current range string is empty, null is what gets written back to the chart
            // property.
            string strValue = null;
            String strSheetCellRangeString = (string)strSheetCellRange;
            if (!String.IsNullOrEmpty(strSheetCellRangeString))
            {
                SheetCellRange sheetCellRange = (SheetCellRange)converter.ConvertFromString(strSheetCellRangeString);
                switch (Name)
                {
                    case "SheetName":
                        sheetCellRange.SheetName = (string)value;
                        break;
                    case "Row":
                        sheetCellRange.Row = (int)value;
                        break;
                    case "Column":
                        sheetCellRange.Column = (int)value;
                        break;
                    case "RowCount":
                        sheetCellRange.RowCount = (int)value;
                        break;
                    case "ColumnCount":
                        sheetCellRange.ColumnCount = (int)value;
                        break;
                }
                // The edited range is serialized back to a string and written through the parent
                // descriptor so the chart sees the change. Any exception from that write is caught
                // and ignored.
                strValue = converter.ConvertToString(sheetCellRange);
            }
            // To inforce the modification notification
            try { propertyDescriptor.SetValue(chart, strValue); }
            catch {}
        }

        public override bool ShouldSerializeValue(object component)
        {
            // Only the parent string is persisted; the child fields are never serialized on their
            // own.
            return false;
        }
    }
}
