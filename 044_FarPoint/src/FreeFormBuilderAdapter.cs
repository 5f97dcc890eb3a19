/*
 * Gives the free-form builder its scale. A stored non-empty value is returned as it is. Otherwise
 * the zoom comes from the control's AnnotationHandler, for the viewports named by the two index
 * fields.
 */
using FarPoint.Win.Spread;

internal class FreeFormBuilderAdapter : GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder
{
	internal FreeFormBuilderAdapter(GrapeCity.Spreadsheet.Drawing.IShapes shapes) : base(shapes)
	{
	}

	internal FreeFormBuilderAdapter(GrapeCity.Spreadsheet.Drawing.IShapes shapes, GrapeCity.Spreadsheet.Drawing.EditingType editingType, double x, double y) : base(shapes, editingType, x, y)
	{
	}

	public override GrapeCity.Drawing.Size GetScaleDimension(GrapeCity.Spreadsheet.Worksheet sheet)
	{
		if (!this._scaleDimensions.IsEmpty)
		{
			return this._scaleDimensions;
		}
		SpreadWorksheet2 adapter = sheet as SpreadWorksheet2;
		SheetView sheetView = adapter.SheetView;
		RalraNo ralraNo = sheetView.RalraNo;
		SpreadView spreadView = ralraNo.ActiveView;
		// RowViewportIndex and ColumnViewportIndex must already hold the intended viewport.
		float zoom = ralraNo.AnnotationHandler.GetZoomScale(sheet, spreadView, spreadView.GetViewportWidth(this.ColumnViewportIndex, true), spreadView.GetViewportHeight(this.RowViewportIndex, true));
		// Shown formulas double only the width. Example: zoom 1.25 gives 2.5 by 1.25.
		double width = (double)(sheet.View.DisplayFormulas ? (2f * zoom) : zoom);
		return new GrapeCity.Drawing.Size(width, (double)zoom);
	}

	internal int RowViewportIndex;

	internal int ColumnViewportIndex;
}
