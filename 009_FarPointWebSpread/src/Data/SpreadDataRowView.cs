using System.ComponentModel;

namespace FarPoint.Web.Spread.Data
{
	/// <summary>
	/// A row of a SpreadDataView: its values are the cells of the sheet row the view's mapper
	/// maps it to.
	/// </summary>
	public class SpreadDataRowView : INotifyPropertyChanged
	{
		private SpreadDataView parent;

		public SpreadDataRowView()
		{
		}

		public SpreadDataRowView(SpreadDataView parent)
		{
			this.parent = parent;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public SpreadDataView Parent
		{
			get { return parent; }
			set { parent = value; }
		}

		/// <summary>
		/// The value of a column of the row; writing stores it in the sheet.
		/// </summary>
		public object this[int column]
		{
			get
			{
				int modelRow = parent.Mapper.GetModelRowFromDataViewRow(parent.IndexOf(this));
				int modelColumn = parent.Mapper.GetModelColumnFromDataViewColumn(column);
				return parent.SheetView.DataModel.GetValue(modelRow, modelColumn);
			}
			set
			{
				int modelRow = parent.Mapper.GetModelRowFromDataViewRow(parent.IndexOf(this));
				int modelColumn = parent.Mapper.GetModelColumnFromDataViewColumn(column);
				bool old = parent.IgnoreModelDataChangeEvents;
				parent.IgnoreModelDataChangeEvents = true;
				try
				{
					parent.SheetView.DataModel.SetValue(modelRow, modelColumn, value);
				}
				finally
				{
					parent.IgnoreModelDataChangeEvents = old;
				}
				RaisePropertyChanged(parent.Columns.DataColumnPropertyDescriptors[column].Name);
			}
		}

		internal void RaisePropertyChanged(string name)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(name));
		}
	}
}
