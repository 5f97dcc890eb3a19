using System;
using System.Globalization;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A cell of a layout template. Its value in the template's data model is the index of the
	/// sheet column the cell shows.
	/// </summary>
	public class LayoutCell
	{
		private LayoutTemplate layoutTemplate;
		private int row;
		private int column;

		internal LayoutCell(LayoutTemplate layoutTemplate, int row, int column)
		{
			this.layoutTemplate = layoutTemplate;
			this.row = row;
			this.column = column;
		}

		/// <summary>
		/// The sheet column shown in the cell; -1 when it shows none.
		/// </summary>
		public int DataIndex
		{
			get
			{
				FarPoint.Web.Spread.Model.ISheetDataModel dm = layoutTemplate.LayoutDataModel;
				object value = dm == null ? null : dm.GetValue(row, column);
				if (value == null)
					return -1;
				try
				{
					return Convert.ToInt32(value, CultureInfo.InvariantCulture);
				}
				catch (FormatException)
				{
					return -1;
				}
			}
		}
	}
}
