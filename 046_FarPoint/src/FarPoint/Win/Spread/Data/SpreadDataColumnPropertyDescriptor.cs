/*
 * Exposes one data view column as a bindable property of SpreadDataRowView. Reads and writes go
 * through the row's string indexer using the descriptor's Name, so the value always comes from,
 * and goes to, the sheet cell behind that row and column. The component passed in must be a
 * SpreadDataRowView; any other type fails the cast.
 */
using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread.Data
{
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public class SpreadDataColumnPropertyDescriptor : PropertyDescriptor
    {
        private Type _propertyType;
        public SpreadDataColumnPropertyDescriptor(string propertyName, Type propertyType)
            : base(propertyName, null)
        {
            _propertyType = propertyType;
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }

        public override Type ComponentType
        {
            get
            {
                return typeof(SpreadDataRowView);
            }
        }

        public override object GetValue(object component)
        {
            SpreadDataRowView rowView = (SpreadDataRowView)component;
            return rowView[Name];
        }

        public override bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return _propertyType;
            }
        }

        /// <summary>
        /// Resetting writes null, which the row throws on if its column disallows DBNull.
        /// </summary>
        public override void ResetValue(object component)
        {
            SpreadDataRowView rowView = (SpreadDataRowView)component;
            rowView[Name]=null;
        }

        public override void SetValue(object component, object value)
        {
            SpreadDataRowView rowView = (SpreadDataRowView)component;
            rowView[Name] = value;
        }

        /// <summary>
        /// Values are never reported as needing serialization.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }
}
