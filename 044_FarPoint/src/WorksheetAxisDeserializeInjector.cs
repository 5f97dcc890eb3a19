/*
 * Replaces deserialized axis models with ones bound to the given worksheet adapter. Preprocess
 * rebuilds a WorksheetAxisModel when no selection type was supplied. Otherwise it rebuilds only an
 * exact SubWorksheetAxisModel, taking its count from a header or footer sheet. Every other value
 * is returned unchanged.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;

internal class WorksheetAxisDeserializeInjector : FarPoint.Win.IDeserializeInjector
{
	private SpreadWorksheetAdapter _worksheet;

	/// <summary>
	/// 255 marks "no type given". The one-argument constructor leaves it set.
	/// </summary>
	private SelectionMode2 _type = (SelectionMode2)255;

	public WorksheetAxisDeserializeInjector(SpreadWorksheetAdapter worksheet)
	{
		_worksheet = worksheet;
	}

	public WorksheetAxisDeserializeInjector(SpreadWorksheetAdapter worksheet, SelectionMode2 type)
	{
		_worksheet = worksheet;
		_type = type;
	}

	public object Preprocess(object value)
	{
		if (value is WorksheetAxisModel)
		{
			var defaultSheetAxisModel = (DefaultSheetAxisModel)value;
			var type = value.GetType();
			if (_type == (SelectionMode2)255)
			{
				value = new WorksheetAxisModel(defaultSheetAxisModel.Orientation, defaultSheetAxisModel.Parent, (GrapeCity.Spreadsheet.Worksheet)_worksheet);
			}
			else if (type == typeof(SubWorksheetAxisModel))
			{
				int logicalCount;
				// None takes the column header's row count, Multiple takes the row header's column
				// count, and any other type takes the column footer's row count.
				switch (_type)
				{
					case SelectionMode2.None:
						logicalCount = _worksheet.ColumnHeaderSheet.RowCount;
						break;
					case SelectionMode2.Multiple:
						logicalCount = _worksheet.RowHeaderSheet.ColumnCount;
						break;
					default:
						logicalCount = _worksheet.ColumnFooterSheet.RowCount;
						break;
				}
				// The rebuilt sub-axis gets a null parent model.
				value = new SubWorksheetAxisModel(logicalCount, (ISheetAxisModel)null, _worksheet, _type);
			}
		}
		return value;
	}
}
