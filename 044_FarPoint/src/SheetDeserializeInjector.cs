/*
 * Adjusts objects during deserialization so that sheet models are bound to the given sheet. An
 * aggregation model gets the holder and is attached as the footer sheet in normal or compact mode,
 * while a sub default sheet model is replaced by a new one sized from the sheet's footer rows and
 * columns. After Detach clears the sheet, every object passes through unchanged.
 */
using System;
using FarPoint.Win;
using FarPoint.Win.Spread.Model;

internal class SheetDeserializeInjector : IDeserializeInjector
{
	private SpreadWorksheetAdapter sheet;

	private bool normalMode;

	private object holder;

	public SheetDeserializeInjector(SpreadWorksheetAdapter sheet, object holder = null, bool normalMode = false)
	{
		this.sheet = sheet;
		this.holder = holder;
		this.normalMode = normalMode;
	}

	public object Preprocess(object obj)
	{
		if ((object)this.sheet != null)
		{
			Type type = obj.GetType();
			// The match is on the exact type, so subclasses are returned untouched.
			if (type == typeof(AggregationDataModel))
			{
				AggregationDataModel aggregationDataModel = obj as AggregationDataModel;
				aggregationDataModel.Holder = this.holder;
				aggregationDataModel.AttachFooterSheet(this.sheet, this.normalMode ? DisplayMode.Normal : DisplayMode.Compact, false);
			}
			else if (type == typeof(SubDefaultSheetDataModel))
			{
				obj = new SubDefaultSheetDataModel(this.sheet.ColumnFooterSheet.RowCount, this.sheet.ColumnCount, this.sheet, SelectionMode2.Single);
			}
		}
		return obj;
	}

	public object Detach(object obj)
	{
		this.sheet = null;
		return obj;
	}
}
