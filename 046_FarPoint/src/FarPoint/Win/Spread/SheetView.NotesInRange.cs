/*
 * Collects clones of cell notes that sit inside a source block of cells but outside a destination
 * block of the same size. A start of -1 means index 0. A count of -1 means the sheet's full
 * RowCount or ColumnCount.
 */
using System.Collections.Generic;
using System.ComponentModel;
using FarPoint.Win.Spread.DrawingSpace.Internal;
namespace FarPoint.Win.Spread
{
    public partial class SheetView : Component, global::IImportState {
		private List<FarPoint.Win.Spread.DrawingSpace.Internal.CellNote> GetNotesEnteringRange(int row, int column, int sourceRow, int sourceColumn, int numberOfRows, int numberOfColumns) {
			List<FarPoint.Win.Spread.DrawingSpace.Internal.CellNote> notes = new List<FarPoint.Win.Spread.DrawingSpace.Internal.CellNote>();
			// Ends are exclusive, so column 2 with 3 columns covers columns 2 to 4.
			int columnStartIndex = column != -1 ? column : 0;
			int columnEndIndex = numberOfColumns != -1 ? columnStartIndex + numberOfColumns : ColumnCount;
			int rowStartIndex = row != -1 ? row : 0;
			int rowEndIndex = numberOfRows != -1 ? rowStartIndex + numberOfRows : RowCount;

			int sourceColumnStartIndex = sourceColumn != -1 ? sourceColumn : 0;
			int sourceColumnEndIndex = numberOfColumns != -1 ? sourceColumnStartIndex + numberOfColumns : ColumnCount;
			int sourceRowStartIndex = sourceRow != -1 ? sourceRow : 0;
			int sourceRowEndIndex = numberOfRows != -1 ? sourceRowStartIndex + numberOfRows : RowCount;

			// Walks backwards, so the result holds notes in reverse container order.
			for (int i = NotesContainer.ContainedObjects.Count - 1; i >= 0; i--) {
				CellNote obj = (CellNote)NotesContainer.ContainedObjects[i];
				bool existSource = IsNoteInRange(sourceRowStartIndex, sourceColumnStartIndex, sourceRowEndIndex, sourceColumnEndIndex, obj);
				bool existDestination = IsNoteInRange(rowStartIndex, columnStartIndex, rowEndIndex, columnEndIndex, obj);
				// Notes found in both blocks are skipped. Only clones are returned, so the
				// container's notes stay unchanged.
				if (existSource && !existDestination) {
					notes.Add((CellNote)obj.Clone());
				}
			}
			return notes;
		}
		private bool IsNoteInRange(int sr, int sc, int er, int ec, CellNote pt) {
			// With er of 5, a note on row 5 falls outside.
			return (pt.Row >= sr && pt.Row < er) && (pt.Column >= sc && pt.Column < ec);
		}
	}
}
