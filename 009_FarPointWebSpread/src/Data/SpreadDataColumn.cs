using System;

namespace FarPoint.Web.Spread.Data
{
	/// <summary>
	/// A column of a SpreadDataView: its name and the type of its values.
	/// </summary>
	public class SpreadDataColumn
	{
		private string name;
		private Type dataType;

		public SpreadDataColumn(string name, Type dataType)
		{
			this.name = name;
			this.dataType = dataType;
		}

		public string Name
		{
			get { return name; }
		}

		public Type DataType
		{
			get { return dataType; }
		}
	}
}
