/*
 * Reports a model change over a block of cells, together with its event type.
 */
using FarPoint.Win.Spread.Model;

internal interface IModelChangeNotifier
{
	void NoitifyModelChanged(int row, int column, int rowCount, int columnCount, SheetDataModelEventType eventType);
}
