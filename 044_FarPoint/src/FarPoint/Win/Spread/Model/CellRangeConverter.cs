using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// A type converter for cell ranges.
    /// </summary>
    public class CellRangeConverter : TypeConverter
    {
        /// <summary>
        /// Initializes a new instance of the CellRangeConverter class.
        /// </summary>
        public CellRangeConverter()
        {
        }

        /// <summary>
        /// Determines whether this converter can convert an object in the given source type to the type on which this converter is designed.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
        /// <param name="sourceType">A <see cref="T:System.Type"></see> that specifies the type you want to convert from.</param>
        /// <returns>Returns <strong>true</strong> if this converter can perform the conversion; otherwise, <strong>false</strong>.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        /// <summary>
        /// Gets a value indicating whether this converter can convert an object to the given destination type using the context.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context that can be used to extract additional information about the environment from which this converter is invoked. This parameter or properties of this parameter can be null.</param>
        /// <param name="destinationType">A <see cref="T:System.Type"></see> that represents the type you want to convert to.</param>
        /// <returns><strong>true</strong> if this converter can perform the conversion; otherwise, <strong>false</strong>.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor);
        }

        /// <summary>
        /// Converts the given object to the type of this converter, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context that can be used to extract additional information about the environment from which this converter is invoked. This parameter or properties of this parameter can be null.</param>
        /// <param name="culture">The <see cref="T:System.Globalization.CultureInfo"></see> to use as the current culture.</param>
        /// <param name="value">The <see cref="T:System.Object"></see> to convert.</param>
        /// <returns>An <see cref="T:System.Object"></see> that represents the converted value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Any input that is not a string falls through to the empty range instead of throwing.
            if (value != null && value.GetType() == typeof(string))
            {
                var text = value as string;
                // Accepts the ToString form with its prefix, or a bare list of four
                // comma-separated values such as "1, 2, 3, 4".
                text = text.Replace("CellRange: ", "");
                var array = text.Split(new char[]
                {
                    ','
                });
                if (array != null && array.Length == 4)
                {
                    try
                    {
                        // int.Parse uses the current culture, while the values are plain integers.
                        var row = int.Parse(array[0].Trim());
                        var column = int.Parse(array[1].Trim());
                        var rowCount = int.Parse(array[2].Trim());
                        var columnCount = int.Parse(array[3].Trim());
                        return new CellRange(row, column, rowCount, columnCount);
                    }
                    catch
                    {
                    }
                }
            }
            return new CellRange(0, 0, 0, 0);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context that can be used to extract additional information about the environment from which this converter is invoked. This parameter or properties of this parameter can be null.</param>
        /// <param name="culture">A <see cref="T:System.Globalization.CultureInfo"></see>. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The <see cref="T:System.Object"></see> to convert.</param>
        /// <param name="destinationType">The <see cref="T:System.Type"></see> to convert the value parameter to.</param>
        /// <returns>An <see cref="T:System.Object"></see> that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // A value that is not a CellRange becomes null here and then throws when
                // dereferenced.
                var cellRange = value as CellRange;
                return cellRange.ToString();
            }
            if (destinationType == typeof(InstanceDescriptor))
            {
                var cellRange2 = value as CellRange;
                // This tells the designer to emit a call to the four-int constructor; the final
                // true marks the arguments as a complete description of the instance.
                return new InstanceDescriptor(typeof(CellRange).GetConstructor(new Type[]
                {
                    typeof(int),
                    typeof(int),
                    typeof(int),
                    typeof(int)
                }), new object[]
                {
                    cellRange2.Row,
                    cellRange2.Column,
                    cellRange2.RowCount,
                    cellRange2.ColumnCount
                }, true);
            }
            return null;
        }

        /// <summary>
        /// Creates an instance of the type that this <see cref="T:System.ComponentModel.TypeConverter"></see> is associated with, using the specified context, given a set of property values for the object.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
        /// <param name="propertyValues">An <see cref="T:System.Collections.IDictionary"></see> of new property values.</param>
        /// <returns>An <see cref="T:System.Object"></see> representing the given <see cref="T:System.Collections.IDictionary"></see>, or null if the object cannot be created.</returns>
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // The property values are ignored, so a new instance is always the empty range.
            return new CellRange(0, 0, 0, 0);
        }
    }
}
