/*
 * Collects copies of the cell notes that lie inside one rectangle of the sheet but outside a
 * second rectangle of the same size, checking each note's row and column against half-open bounds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;

namespace FarPoint.Win.Spread {
	public partial class SheetView : Component, ICloneable, ICustomTypeDescriptor, ISerializable, ISerializeData, ISerializeDrawing, ISerializePresentation, ISerializePresentation2, ISerializeSettings, ISerializeStyles, ISerializeStyles2, ISerializeSupport, ISerializeSupport3, ISupportInitialize, IDeserializationCallback, IFilterSupport, IRangeGroupSupport, IDisposable, IImportState {
		List<CellNote> GetNotesInRange(int fromRow, int fromColumn, int fromSheetRow, int fromSheetColumn, int numRows, int numColumns) {
			List<CellNote> list = new List<CellNote>();
			// A -1 start becomes 0, and a -1 count makes the end bound the full RowCount or
			// ColumnCount rather than start plus count.
			int fc = ((fromColumn != -1) ? fromColumn : 0);
			int tc = ((numColumns != -1) ? (fc + numColumns) : ColumnCount);
			int fr = ((fromRow != -1) ? fromRow : 0);
			int tr = ((numRows != -1) ? (fr + numRows) : RowCount);
			int ssc = ((fromSheetColumn != -1) ? fromSheetColumn : 0);
			int stc = ((numColumns != -1) ? (ssc + numColumns) : ColumnCount);
			int ssr = ((fromSheetRow != -1) ? fromSheetRow : 0);
			int str = ((numRows != -1) ? (ssr + numRows) : RowCount);
			// The container is walked from last to first, so the clones come out in reverse
			// container order.
			for (int i = NotesContainer.ContainedObjects.Count - 1; i >= 0; i--) {
				CellNote cellNote = (CellNote)(object)NotesContainer.ContainedObjects[i];
				bool flag = IsNoteInRange(fr, fc, tr, tc, cellNote);
				bool flag2 = IsNoteInRange(ssr, ssc, str, stc, cellNote);
				// A note is kept only when it is inside the sheet rectangle and outside the first
				// one, and the list gets a clone of it.
				if (flag2 && !flag) {
					CellNote cellNote2 = (CellNote)(object)cellNote.Clone();
					list.Add(cellNote2);
				}
			}
			return list;
		}

		bool IsNoteInRange(int fromRow, int fromColumn, int toRow, int toColumn, CellNote note) {
			// Lower bounds are inclusive and upper bounds exclusive, so fromRow 2 and toRow 5
			// match rows 2, 3 and 4 but not row 5.
			if (note.Row >= fromRow && note.Row < toRow && note.Column >= fromColumn) {
				return note.Column < toColumn;
			}
			return false;
		}
	}
}
