/*
 * Keeps a view's columns in order and builds, on first read, one PropertyDescriptor per column
 * that reads and writes a row's value by position through SpreadDataRowView's indexer. The
 * descriptor set is cached; Add and Clear drop it, so the next read rebuilds it to match the
 * columns.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace FarPoint.Web.Spread.Data
{
	/// <summary>
	/// The columns of a SpreadDataView, and the property descriptors bound controls read the
	/// rows' values through.
	/// </summary>
	public class SpreadDataColumnCollection : IEnumerable
	{
		private ArrayList columns = new ArrayList();
		private PropertyDescriptorCollection descriptors;

		public int Count
		{
			get { return columns.Count; }
		}

		public SpreadDataColumn this[int index]
		{
			get { return (SpreadDataColumn)columns[index]; }
		}

		public void Add(SpreadDataColumn column)
		{
			columns.Add(column);
			// Without clearing the cache, the next read of DataColumnPropertyDescriptors would
			// return the old set, which lacks this column.
			descriptors = null;
		}

		public void Clear()
		{
			columns.Clear();
			descriptors = null;
		}

		public IEnumerator GetEnumerator()
		{
			return columns.GetEnumerator();
		}

		/// <summary>
		/// One descriptor per column, reading and writing the value of that column of a row.
		/// </summary>
		public PropertyDescriptorCollection DataColumnPropertyDescriptors
		{
			get
			{
				// Rebuilt only after the columns change; after three Adds, the first read makes
				// descriptors for positions 0, 1 and 2.
				if (descriptors == null)
				{
					PropertyDescriptor[] list = new PropertyDescriptor[columns.Count];
					for (int i = 0; i < list.Length; i++)
						list[i] = new ColumnDescriptor((SpreadDataColumn)columns[i], i);
					descriptors = new PropertyDescriptorCollection(list);
				}
				return descriptors;
			}
		}

		private sealed class ColumnDescriptor : PropertyDescriptor
		{
			private SpreadDataColumn column;
			/// <summary>
			/// The column's position when the set was built, passed to the row indexer by GetValue
			/// and SetValue. The set is rebuilt on every Add or Clear, so the position stays in
			/// step.
			/// </summary>
			private int index;

			/// <summary>
			/// A column with a null name is called "Column" plus its position, e.g. "Column2" for
			/// the third, so every descriptor has a name. SpreadDataRowView raises PropertyChanged
			/// with this name.
			/// </summary>
			public ColumnDescriptor(SpreadDataColumn column, int index) : base(column.Name == null ? "Column" + index : column.Name, null)
			{
				this.column = column;
				this.index = index;
			}

			public override Type ComponentType
			{
				get { return typeof(SpreadDataRowView); }
			}

			public override bool IsReadOnly
			{
				get { return false; }
			}

			public override Type PropertyType
			{
				// A column with no data type is described as object.
				get { return column.DataType == null ? typeof(object) : column.DataType; }
			}

			public override bool CanResetValue(object component)
			{
				return false;
			}

			public override object GetValue(object component)
			{
				// component must be a SpreadDataRowView; any other type fails the cast with
				// InvalidCastException.
				return ((SpreadDataRowView)component)[index];
			}

			public override void ResetValue(object component)
			{
			}

			public override void SetValue(object component, object value)
			{
				((SpreadDataRowView)component)[index] = value;
			}

			public override bool ShouldSerializeValue(object component)
			{
				return false;
			}
		}
	}
}
