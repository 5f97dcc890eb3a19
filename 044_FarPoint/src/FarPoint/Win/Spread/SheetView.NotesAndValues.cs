using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Model;

using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        internal DrawingSpace.Internal.CellNote CreateNote(int modelRow, int modelColumn, int viewRow, int viewColumn, string text, bool sticky)
        {
            if (String.IsNullOrEmpty(text))
            {
                return null;
            }
            CellNote note = new CellNote(this, modelRow, modelColumn, text, sticky);
            return note;
        }

        private void UpdateNoteVisibility(CellNote note)
        {
            if (!string.IsNullOrEmpty(note.Text))
            {
                int viewRow = GetViewRowFromModelRow(note.Row);
                int viewColumn = GetViewColumnFromModelColumn(note.Column);
                NoteStyle noteStyle = GetNoteStyle(viewRow, viewColumn);
                note.Visible = noteStyle == NoteStyle.StickyNote;
            }
        }

        internal void RefreshNoteVisibility()
        {
            if (notesContainer != null)
            {
                foreach (CellNote note in notesContainer.ContainedObjects)
                {
                    UpdateNoteVisibility(note);
                }
            }
        }

        /// <summary> 
        /// Updates the note indicator.
        /// </summary>
        public void UpdateNotes(int row, int column, bool regenerateNote)
        {
            if (this.isBusy)
            {
                return;
            }
            // The regenerateNote argument is always overwritten with false here, so the regenerate
            // branches below run only when this local is set again.
            regenerateNote = false;

            if (notesContainer != null)
            {
                bool hasNote = false;
                int modelRow = GetModelRowFromViewRow(row);
                int modelColumn = GetModelColumnFromViewColumn(column);

                // In the full rebuild, notes are first pruned when the model no longer has a note
                // for that cell or the cell falls outside this sheet's row or column count.
                if (row == -1 && column == -1)
                {
                    // Removals are gathered in a separate list first, because removing from
                    // ContainedObjects while enumerating it would invalidate the enumerator.
                    ArrayList notesToDelete = new ArrayList();
                    foreach (CellNote note in notesContainer.ContainedObjects)
                    {
                        // Notes outside the data model's bounds are skipped rather than removed,
                        // so GetNote is never asked for an out-of-range cell.
                        if (note.Row < dataModel.RowCount && note.Column < dataModel.ColumnCount)
                        {
                            if (DataModel.GetNote(note.Row, note.Column) == null || note.Row >= RowCount || note.Column >= ColumnCount)
                            {
                                notesToDelete.Add(note);
                            }
                        }
                    }

                    foreach (CellNote note in notesToDelete)
                    {
                        notesContainer.ContainedObjects.Remove(note);
                    }
                }
                else if (regenerateNote)
                {
                    notesContainer.RemoveNoteAt(modelRow, modelColumn);
                }

                // Passing -1 for both row and column rebuilds notes for every cell that has one;
                // any other pair refreshes just that one cell.
                if (row == -1 && column == -1)
                {
                    // The note enumerator comes from a GroupDataModel when there is one, then from
                    // an EnumNotes property whose type implements IOptimizedEnumerationSupport2,
                    // and last from the data model itself.
                    IOptimizedEnumerationSupport2 supportItem;
                    GroupDataModel groupDataModel = dataModel as GroupDataModel;
                    if (groupDataModel != null)
                    {
                        supportItem = groupDataModel.EnumNotes;
                    }
                    else
                    {
                        PropertyDescriptor property = TypeDescriptor.GetProperties(dataModel)["EnumNotes"];
                        // The interface check matches by name only, so any interface called
                        // IOptimizedEnumerationSupport2 on the property type passes it.
                        if (property != null && property.PropertyType.GetInterface(typeof(IOptimizedEnumerationSupport2).Name, false) != null)
                        {
                            supportItem = (IOptimizedEnumerationSupport2)property.GetValue(dataModel);
                        }
                        else
                        {
                            supportItem = dataModel as IOptimizedEnumerationSupport2;
                        }
                    }

                    if (supportItem != null)
                    {
                        int colCount = ColumnCount;
                        if (colCount > 0)
                        {
                            // Enumeration starts from -1, so NextNonEmptyRow returns the first row
                            // that holds a note, and -1 ends the walk.
                            modelRow = supportItem.NextNonEmptyRow(row);
                            int currentRow, currentColumn;
                            RalraNo spread = GetFirstOwner();
                            // The spread's windowless element is read once, so a popup note stays
                            // visible during the rebuild only while it is the active windowless
                            // element.
                            object activeNote = spread != null ? spread.windowlessElement : null;
                            while (modelRow != -1)
                            {
                                // Column enumeration in each row also starts from -1, because
                                // column is -1 in this branch.
                                modelColumn = supportItem.NextNonEmptyColumnInRow(modelRow, column);
                                while (modelColumn != -1)
                                {
                                    // The enumerator yields model positions, while GetNote and
                                    // GetNoteStyle take view positions, so each cell is mapped
                                    // back before those calls.
                                    currentRow = GetViewRowFromModelRow(modelRow);
                                    currentColumn = GetViewColumnFromModelColumn(modelColumn);
                                    string noteText = GetNote(currentRow, currentColumn);
                                    hasNote = noteText != null && noteText.Length > 0;
                                    NoteStyle noteStyle = NoteStyle.Hidden;
                                    if (hasNote)
                                    {
                                        noteStyle = GetNoteStyle(currentRow, currentColumn);
                                        // Only sticky and popup-sticky notes keep a note object
                                        // here; plain popup and hidden notes have their object
                                        // removed below.
                                        hasNote = (noteStyle == NoteStyle.StickyNote) || (noteStyle == NoteStyle.PopupStickyNote);
                                    }

                                    if (hasNote)
                                    {
                                        // Notes for hidden rows or columns are neither created nor
                                        // removed, so an existing note object for such a cell
                                        // stays as it is.
                                        if (GetRowVisible(currentRow) && GetColumnVisible(currentColumn))
                                        {
                                            CellNote newNote = notesContainer.FindNote(modelRow, modelColumn);
                                            if (newNote == null)
                                            {
                                                newNote = CreateCellNote(modelRow, modelColumn, currentRow, currentColumn, noteText);
                                                // isMoveInProgress is raised only around AddNote and
                                                // then restored to its earlier value rather than
                                                // cleared, so a move that is already running is not
                                                // ended here.
                                                bool old = isMoveInProgress;
                                                isMoveInProgress = true;
                                                notesContainer.AddNote(newNote);
                                                isMoveInProgress = old;
                                                // Every new note raises NoteCreated, and only sticky
                                                // notes also fire the sticky-note event.
                                                RaiseNoteCreated(newNote);
                                                if (noteStyle == NoteStyle.StickyNote)
                                                    FireStickyNoteCreated(newNote);
                                            }
                                            else
                                            {
                                                // An existing note is shown when it is sticky, or
                                                // when it is a popup sticky note that is currently
                                                // the active windowless element.
                                                newNote.Visible = (noteStyle == NoteStyle.StickyNote) || (noteStyle == NoteStyle.PopupStickyNote && activeNote == (object)newNote);
                                                newNote.Update();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        CellNote existingNote = notesContainer.FindNote(modelRow, modelColumn);
                                        if (existingNote != null)
                                        {
                                            notesContainer.ContainedObjects.Remove(existingNote);
                                        }
                                    }
                                    modelColumn = supportItem.NextNonEmptyColumnInRow(modelRow, modelColumn);
                                }
                                modelRow = supportItem.NextNonEmptyRow(modelRow);
                            }
                        }
                    }
                }
                else
                {
                    CellNote newNote = null;
                    NoteStyle noteStyle = GetNoteStyle(row, column);
                    string noteText = GetNote(row, column);
                    if (noteText != null)
                    {
                        // For a single cell, a note is created or refreshed when its style is
                        // sticky or popup-sticky, or when a note object already exists and is
                        // visible, and only while its row and column are both visible.
                        if (((noteStyle == NoteStyle.StickyNote || noteStyle == NoteStyle.PopupStickyNote)
                            || ((newNote = notesContainer.FindNote(modelRow, modelColumn)) != null && newNote.Visible))
                            && GetRowVisible(row) && GetColumnVisible(column))
                        {
                            // A new note is made only when the container holds none for this model
                            // cell, so repeated calls do not add duplicate notes.
                            if (regenerateNote || (newNote == null && notesContainer.FindNote(modelRow, modelColumn) == null))
                            {
                                newNote = CreateCellNote(modelRow, modelColumn, row, column, noteText);
                                bool old = isMoveInProgress;
                                isMoveInProgress = true;
                                notesContainer.AddNote(newNote);
                                isMoveInProgress = old;
                                RaiseNoteCreated(newNote);
                                if (noteStyle == NoteStyle.StickyNote)
                                    FireStickyNoteCreated(newNote);
                            }
                            else
                            {
                                CellNote noteToUpdate = newNote ?? notesContainer.FindNote(modelRow, modelColumn);
                                if (noteToUpdate != null)
                                {
                                    // A popup-sticky note stays visible only while it is the
                                    // spread's active windowless object.
                                    noteToUpdate.Visible = (noteStyle == NoteStyle.StickyNote) || (noteStyle == NoteStyle.PopupStickyNote && RalraNo != null && this.RalraNo.ActiveWindowlessObject == noteToUpdate);
                                    noteToUpdate.Refresh();
                                }
                            }
                        }
                    }
                }


                // The host control is invalidated after any change so that note indicators and
                // note shapes are repainted.
                if (notesContainer.Parent != null)
                {
                    notesContainer.Parent.Invalidate();
                }
            }
        }

        /// <summary>
        /// Retrieves a note from the model.
        /// </summary>
        /// <param name="row">The notes's row.</param>
        /// <param name="column">The notes's column.</param>
        /// <returns>Note for the cell.</returns>
        public string GetNote(int row, int column)
        {
            if (row < 0 || dataModel.RowCount <= row)
                throw new System.ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex6"), dataModel.RowCount - 1));
            if (column < 0 || dataModel.ColumnCount <= column)
                throw new System.ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex6"), dataModel.ColumnCount - 1));
            // When the data model supports grouping, the note is read through it so grouped rows
            // resolve to the right cell.
            var filter = Models.Data as IGroupSupport;
            if (filter != null)
                return filter.GetNote(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column));
            return dataModel.GetNote(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column));
        }

        /// <remarks>Reserved.</remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public FarPoint.Win.Spread.DrawingSpace.PSShape GetCellNoteInternal(int row,int column)
        {
            // This returns null when no notes container exists yet, so no note has been created.
            if (notesContainer == null)
                return null;

            int modelRow = GetModelRowFromViewRow(row);
            int modelColumn = GetModelColumnFromViewColumn(column);
            return notesContainer.FindNote(modelRow, modelColumn);
        }

        /// <summary>
        /// Places a note on a model element.
        /// </summary>
        /// <param name="row">The notes's row.</param>
        /// <param name="column">The notes's column.</param>
        /// <param name="value">The string that is being used for the note.</param>
        public void SetNote(int row, int column, string value)
        {
            if (row < 0 || dataModel.RowCount <= row)
                throw new System.ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex6"), dataModel.RowCount - 1));
            if (column < 0 || dataModel.ColumnCount <= column)
                throw new System.ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex6"), dataModel.ColumnCount - 1));

            // The note text is written to the model first, and then the note object in the
            // container is created, updated or removed to match it.
            dataModel.SetNote(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column), value);

            int modelRow = GetModelRowFromViewRow(row);
            int modelColumn = GetModelColumnFromViewColumn(column);
            // A null or empty value removes the cell's note object, while any other text keeps one
            // in step with the model.
            if (value != null && value.Length > 0 && notesContainer != null)
            {
                NoteStyle noteStyle = GetNoteStyle(row, column);

                CellNote existingNote = notesContainer.FindNote(modelRow, modelColumn);
                if (existingNote == null)
                {
                    CellNote newNote = CreateNote(modelRow, modelColumn, row, column, value, noteStyle == NoteStyle.StickyNote);
                    notesContainer.AddNote(newNote);
                }
                else if (existingNote.Visible != (noteStyle == NoteStyle.StickyNote) && RalraNo != null && RalraNo.ActiveWindowlessObject != existingNote)
                {
                    existingNote.Visible = (noteStyle == NoteStyle.StickyNote);
                }
            }
            else if (notesContainer != null)
            {
                notesContainer.RemoveNoteAt(modelRow, modelColumn);
            }

            if (notesContainer != null && notesContainer.Parent != null)
                notesContainer.Parent.Invalidate();
        }

        /// <summary>
        /// This returns the total scaled width of all row header columns in pixels; each width is
        /// truncated after scaling, so three columns of 20.6 give 60 rather than 61.
        /// </summary>
        int GetRowHeaderWidth()
        {
            int width = 0;

            for (int i = 0; i < RowHeader.ColumnCount; i++)
            {
                width += (int)(RowHeader.Columns[i].Width * ScaleDimensionX);
            }
            return width;
        }
        /// <summary>
        /// Gets the cell value.  The type of the datum stored in the cell is dependent on the cell type.  For example, the DateCellType 
        /// returns a DateTime.  Use this method to retrieve the value of a cell directly from the cell or your data source.  This method
        /// does not take into account any cell mapping or data mapping.
        /// </summary>
        /// <param name="row">The renderer's row number.</param>
        /// <param name="column">The renderer's column number.</param>
        /// <returns>cell value</returns>
        public object GetValue(int row, int column)
        {
            if (row < 0 || dataModel.RowCount <= row)
                throw new System.ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex6"), dataModel.RowCount - 1));
            if (column < 0 || dataModel.ColumnCount <= column)
                throw new System.ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex6"), dataModel.ColumnCount - 1));

            return GetModelValue(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column));
        }

        internal object GetModelValue(int a, int b)
        {
            return dataModel.GetValue(a, b);
        }

        /// <summary> 
        /// Sets the value of the cell.
        /// </summary>
        /// <param name="row">The renderer's row number.</param>
        /// <param name="column">The renderer's column number.</param>
        /// <param name="value"> the object used to render the cell </param>
        public void SetValue(int row, int column, object value)
        {
            SetValue(row, column, value, true);
        }

        internal void SetCalcEngineValue(int row, int column, ref GrapeCity.CalcEngine.CellValue value)
        {
            // Calc engine positions are view positions and are mapped to model positions only when
            // the sheet keeps view indexes.
            if (HasViewIndexes)
            {
                row = GetModelRowFromViewRow(row);
                column = GetModelColumnFromViewColumn(column);
            }
            // A WorksheetDataModel takes the CellValue directly; other models get it unpacked into
            // a CLR value by type, and unknown types clear the cell.
            WorksheetDataModel mdl = dataModel as WorksheetDataModel;
            if (mdl != null)
                mdl.SetValue(row, column, ref value);
            else
            {
                switch (value.Type2)
                {
                    case GrapeCity.CalcEngine.ValueType.Number:
                        dataModel.SetValue(row, column, value.Number);
                        break;
                    case GrapeCity.CalcEngine.ValueType.Logical:
                        dataModel.SetValue(row, column, value.Logical);
                        break;
                    case GrapeCity.CalcEngine.ValueType.Error:
                        dataModel.SetValue(row, column, value.Error);
                        break;
                    case GrapeCity.CalcEngine.ValueType.Text:
                        dataModel.SetValue(row, column, value.Text);
                        break;
                    case GrapeCity.CalcEngine.ValueType.DateTime:
                        dataModel.SetValue(row, column, value.DateTime);
                        break;
                    case GrapeCity.CalcEngine.ValueType.TimeSpan:
                        dataModel.SetValue(row, column, value.TimeSpan);
                        break;
                    default:
                        dataModel.SetValue(row, column, null);
                        break;
                }
            }
        }

        /// <summary> 
        /// Sets the bool value of the renderer object in this cell.
        /// </summary>
        /// <param name="row">The renderer's row number.</param>
        /// <param name="column">The renderer's column number.</param>
        /// <param name="value"> the object used to render the cell </param>
        public void SetValue(int row, int column, bool value)
        {
            int modelRow, modelColumn;

            // Typed setters always validate through PrepareSetValue before storing the value.
            PrepareSetValue(row, column, value, true, null, out modelRow, out modelColumn);

            if (dataModel is WorksheetDataModel)
                ((WorksheetDataModel)dataModel).SetValue(modelRow, modelColumn, value);
            else
                dataModel.SetValue(modelRow, modelColumn, value);
        }

        /// <summary>
        ///  Sets a cell to an error value, like divide by zero (DIV/0) or #REF.  This is a bahaviorial setter
        ///  that looks the same as using SetValue.
        /// </summary>
        /// <param name="row">The renderer's row number.</param>
        /// <param name="column">The renderer's column number.</param>
        /// <param name="value"> the CalcError used to render the cell </param>
        public void SetErrorValue(int row, int column, CalcError value)
        {
            int modelRow, modelColumn;

            PrepareSetValue(row, column, value, true, null, out modelRow, out modelColumn);

            if (dataModel is WorksheetDataModel)
                ((BaseSheetDataModel)((WorksheetDataModel)dataModel)).SetValue(modelRow, modelColumn, value);
            else
                dataModel.SetValue(modelRow, modelColumn, value);
        }

        /// <summary> 
        /// Sets the Datetime value of the renderer object in this cell.  This is
        /// a behaviorial setter, and looks exactly like what Sheet.SetValue does.
        /// </summary>
        /// <param name="row">The renderer's row number.</param>
        /// <param name="column">The renderer's column number.</param>
        /// <param name="value"> the object used to render the cell </param>
        public void SetValue(int row, int column, DateTime value)
        {
            int modelRow, modelColumn;

            PrepareSetValue(row, column, value, true, null, out modelRow, out modelColumn);


            if (dataModel is WorksheetDataModel)
                ((WorksheetDataModel)dataModel).SetValue(modelRow, modelColumn, value);
            else
                dataModel.SetValue(modelRow, modelColumn, value);
        }

        /// <summary> 
        /// Sets the double value of the renderer object in this cell .  This is
        /// a behaviorial setter, and looks exactly like what Sheet.SetValue does.
        /// </summary>
        /// <param name="row">The renderer's row number.</param>
        /// <param name="column">The renderer's column number.</param>
        /// <param name="value"> the object used to render the cell </param>
        public void SetValue(int row, int column, double value)
        {
            int modelRow, modelColumn;

            PrepareSetValue(row, column, value, true, null, out modelRow, out modelColumn);


            if (dataModel is WorksheetDataModel)
                ((WorksheetDataModel)dataModel).SetValue(modelRow, modelColumn, value);
            else
                dataModel.SetValue(modelRow, modelColumn, value);
        }

        /// <summary> 
        /// Sets the int value of the renderer object in this cell .  This is a behaviorial setter.
        /// </summary>
        /// <param name="row">The renderer's row number.</param>
        /// <param name="column">The renderer's column number.</param>
        /// <param name="value"> the object used to render the cell </param>
        public void SetValue(int row, int column, int value)
        {
            int modelRow, modelColumn;

            PrepareSetValue(row, column, value, true, null, out modelRow, out modelColumn);


            if (dataModel is WorksheetDataModel)
                ((WorksheetDataModel)dataModel).SetValue(modelRow, modelColumn, value);
            else
                dataModel.SetValue(modelRow, modelColumn, value);
        }

        /// <summary> 
        /// Sets the char value of the renderer object in this cell .  This is an extender overload.
        /// </summary>
        /// <param name="row">The renderer's row number.</param>
        /// <param name="column">The renderer's column number.</param>
        /// <param name="value"> the object used to render the cell </param>
        public void SetValue(int row, int column, char value)
        {
            // Char, sbyte, ushort, uint and ulong values are boxed and go through the object
            // overload, which also validates.
            SetValue(row, column, (object)value);
        }

        /// <summary> 
        /// Sets the signed byte value of the renderer object in this cell .  This is a behaviorial setter.
        /// </summary>
        /// <param name="row">The renderer's row number.</param>
        /// <param name="column">The renderer's column number.</param>
        /// <param name="value"> the object used to render the cell </param>
        [CLSCompliant(false)]
        public void SetValue(int row, int column, sbyte value)
        {
            SetValue(row, column, (object)value);
        }

        /// <summary> 
        /// Sets the byte value of the renderer object in this cell.  This is a behaviorial setter.
        /// </summary>
        /// <param name="row">The renderer's row number.</param>
        /// <param name="column">The renderer's column number.</param>
        /// <param name="value"> the object used to render the cell </param>
        public void SetValue(int row, int column, byte value)
        {
            int modelRow, modelColumn;

            PrepareSetValue(row, column, value, true, null, out modelRow, out modelColumn);


            if (dataModel is WorksheetDataModel)
                ((WorksheetDataModel)dataModel).SetValue(modelRow, modelColumn, value);
            else
                dataModel.SetValue(modelRow, modelColumn, value);
        }

        /// <summary> 
        /// Sets the short value of the renderer object in this cell .  This is
        /// a behaviorial setter, and looks exactly like what Sheet.SetValue does.
        /// </summary>
        /// <param name="row">The renderer's row number.</param>
        /// <param name="column">The renderer's column number.</param>
        /// <param name="value"> the object used to render the cell </param>
        public void SetValue(int row, int column, short value)
        {
            int modelRow, modelColumn;

            PrepareSetValue(row, column, value, true, null, out modelRow, out modelColumn);

            if (dataModel is WorksheetDataModel)
                ((WorksheetDataModel)dataModel).SetValue(modelRow, modelColumn, value);
            else
                dataModel.SetValue(modelRow, modelColumn, value);
        }

        /// <summary> 
        /// Sets the unsigned short value of the renderer object in this cell .  This is a behaviorial setter.
        /// </summary>
        /// <param name="row">The renderer's row number.</param>
        /// <param name="column">The renderer's column number.</param>
        /// <param name="value"> the object used to render the cell </param>
        [CLSCompliant(false)]
        public void SetValue(int row, int column, ushort value)
        {
            SetValue(row, column, (object)value);
        }

        /// <summary> 
        /// Sets the unsigned int value of the renderer object in this cell .  This is a behaviorial setter.
        /// </summary>
        /// <param name="row">The renderer's row number.</param>
        /// <param name="column">The renderer's column number.</param>
        /// <param name="value"> the object used to render the cell </param>
        [CLSCompliant(false)]
        public void SetValue(int row, int column, uint value)
        {
            SetValue(row, column, (object)value);
        }

        /// <summary> 
        /// Sets the long value of the renderer object in this cell .  This is a behaviorial setter.
        /// </summary>
        /// <param name="row">The renderer's row number.</param>
        /// <param name="column">The renderer's column number.</param>
        /// <param name="value"> the object used to render the cell </param>
        public void SetValue(int row, int column, long value)
        {
            int modelRow, modelColumn;

            PrepareSetValue(row, column, value, true, null, out modelRow, out modelColumn);

            if (dataModel is WorksheetDataModel)
                ((WorksheetDataModel)dataModel).SetValue(modelRow, modelColumn, value);
            else
                dataModel.SetValue(modelRow, modelColumn, value);
        }

        /// <summary> 
        /// Sets the unsigned long value of the renderer object in this cell .  This is a behaviorial setter.
        /// </summary>
        /// <param name="row">The renderer's row number.</param>
        /// <param name="column">The renderer's column number.</param>
        /// <param name="value"> the object used to render the cell </param>
        [CLSCompliant(false)]
        public void SetValue(int row, int column, ulong value)
        {
            SetValue(row, column, (object)value);
        }

        /// <summary> 
        /// Sets the float value of the renderer object in this cell .  This is a behaviorial setter.
        /// </summary>
        /// <param name="row">The renderer's row number.</param>
        /// <param name="column">The renderer's column number.</param>
        /// <param name="value"> the object used to render the cell </param>
        public void SetValue(int row, int column, float value)
        {
            int modelRow, modelColumn;

            PrepareSetValue(row, column, value, true, null, out modelRow, out modelColumn);

            if (dataModel is WorksheetDataModel)
                ((WorksheetDataModel)dataModel).SetValue(modelRow, modelColumn, value);
            else
                dataModel.SetValue(modelRow, modelColumn, value);
        }

        /// <summary> 
        /// Sets the decimal value of the renderer object in this cell .  This is a behaviorial setter.
        /// </summary>
        /// <param name="row">The renderer's row number.</param>
        /// <param name="column">The renderer's column number.</param>
        /// <param name="value"> the object used to render the cell </param>
        public void SetValue(int row, int column, decimal value)
        {
            int modelRow, modelColumn;

            PrepareSetValue(row, column, value, true, null, out modelRow, out modelColumn);

            if (dataModel is WorksheetDataModel)
                ((WorksheetDataModel)dataModel).SetValue(modelRow, modelColumn, value);
            else
                dataModel.SetValue(modelRow, modelColumn, value);
        }

        /// <summary> 
        /// Sets the string value of the renderer object in this cell .  This is a behaviorial setter.
        /// </summary>
        /// <param name="row">The renderer's row number.</param>
        /// <param name="column">The renderer's column number.</param>
        /// <param name="value"> the object used to render the cell </param>
        public void SetValue(int row, int column, String value)
        {
            int modelRow, modelColumn;

            PrepareSetValue(row, column, value, true, null, out modelRow, out modelColumn);

            if (dataModel is WorksheetDataModel)
                ((WorksheetDataModel)dataModel).SetValue(modelRow, modelColumn, value);
            else
                dataModel.SetValue(modelRow, modelColumn, value);
        }

        /// <summary> 
        /// Sets the cell value.  This is a setter where you decide whether to
        /// validate the object or not.
        /// </summary>
        /// <param name="row">The renderer's row number.</param>
        /// <param name="column">The renderer's column number.</param>
        /// <param name="value"> the object used to render the cell </param>
        /// <param name="validate"> determines if the object is validated or not </param>
        public void SetValue(int row, int column, object value, bool validate)
        {
            SetValueInternal(row, column, value, validate, true);
        }

        internal void SetValueInternal(int row, int column, object value, bool validate, bool overrideModelAndEditor)
        {
            int modelRow, modelColumn;

            // overrideModelAndEditor is passed only to a WorksheetDataModel; other models get a
            // plain SetValue.
            PrepareSetValue(row, column, value, validate, null, out modelRow, out modelColumn);

            WorksheetDataModel mdl = dataModel as WorksheetDataModel;
            if (mdl != null)
                mdl.SetValue(modelRow, modelColumn, value, false, overrideModelAndEditor);
            else
                dataModel.SetValue(modelRow, modelColumn, value);
        }

        /// <summary>
        /// Here a supplied editor is used for validation instead of looking one up, and the value
        /// always goes through the plain model SetValue.
        /// </summary>
        internal void SetValueWithEditor(int row, int column, object value, bool validate, IEditor editor)
        {
            int modelRow, modelColumn;

            PrepareSetValue(row, column, value, validate, editor, out modelRow, out modelColumn);

            dataModel.SetValue(modelRow, modelColumn, value);
        }

        /// <summary>
        /// This checks bounds against the data model, maps view to model positions, and when
        /// validate is set rejects values the cell editor refuses with an ArgumentException.
        /// </summary>
        void PrepareSetValue(int row, int column, object value, bool validate, IEditor editor, out int modelRow, out int modelColumn)
        {
            if (row < 0 || dataModel.RowCount <= row)
                throw new System.ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex6"), dataModel.RowCount - 1));
            if (column < 0 || dataModel.ColumnCount <= column)
                throw new System.ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex6"), dataModel.ColumnCount - 1));

            // Without view indexes, view and model positions are the same, so no mapping is done.
            if (HasViewIndexes)
            {
                modelRow = GetModelRowFromViewRow(row);
                modelColumn = GetModelColumnFromViewColumn(column);
            }
            else
            {
                modelRow = row;
                modelColumn = column;
            }

            if (validate)
            {
                if (editor == null)
                {
                    editor = GetEditor(row, column);
                }
                if (editor != null && !editor.IsValid(value))
                    throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.InvalidValue"), "value");

                // When the value targets the active cell, the first view in edit mode also gets
                // the new value in its editor and is marked modified so the change is committed.
                if (editor != null && activeRow == row && activeColumn == column)
                {
                    foreach ( SpreadView sv in SpreadViews)
                    {
                        // only if in cell editing mode
                        if (sv.EditMode)
                        {
                            editor.SetEditorValue(value);

                            if (sv.EditingControl is GeneralEditor)
                                ((GeneralEditor)sv.EditingControl).SetDirty(true);
                            else if (sv.EditingControl is TextBoxBase)
                                ((TextBoxBase)sv.EditingControl).Modified = true;

                            break;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Retrieves the text that appears in the given cell.
        /// </summary>
        /// <param name="row">The cell's row.</param>
        /// <param name="column">The cell's column.</param>
        /// <returns>The text that appears in the cell.</returns>
        public string GetText(int row, int column)
        {
            var spread = RalraNo;
            // Outside legacy style mode, a worksheet cell whose direct style has no formatter
            // takes its text from the worksheet itself.
            if (spread != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0 && dataModel is WorksheetDataModel)
            {
                int modelRow = GetModelRowFromViewRow(row);
                int modelColumn = GetModelColumnFromViewColumn(column);
                GrapeCity.Spreadsheet.StyleFormat format = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetDirectStyleFormat(worksheet, modelRow, modelColumn);
                if (StyleBridge.GetFormatter(ref format) == null)
                    return worksheet.GetText(modelRow, modelColumn);
            }
            return GetFormattedText(row, column, null);
        }

        internal string GetFormattedText(int row, int column, IFormatter formatter)
        {
            object value;
            return GetFormattedTextInternal(row, column, formatter, out value);
        }

        internal string GetFormattedTextInternal(int row, int column, IFormatter formatter, out object value)
        {
            if (row < 0 || dataModel.RowCount <= row)
                throw new System.ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex6"), dataModel.RowCount - 1));
            if (column < 0 || dataModel.ColumnCount <= column)
                throw new System.ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex6"), dataModel.ColumnCount - 1));

            value = GetValue(row, column);
            // Calc errors are mapped before formatting so that they display as error text rather
            // than as the raw error object.
            if (value is GrapeCity.CalcEngine.CalcError)
            {
                value = CalcValueHelper.MapError((GrapeCity.CalcEngine.CalcError)value);
            }
            // get the text in the cell to display it
            if (value != null)
            {
                if (formatter == null)
                    formatter = GetFormatter(row, column);
                if (formatter == null)
                {
                    // Without a formatter and outside legacy style mode, the workbook's general
                    // formatter is tried first, falling back to ToString when it fails.
                    if (value != null && RalraNo != null && (RalraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                    {
                        var result = ((GrapeCity.Spreadsheet.Workbook)worksheet.SpreadBook).Styles.GeneralFormatter.Format(value, default(GrapeCity.Spreadsheet.FormatOptions));
                        if (!result.Success)
                            return value.ToString();
                        return result.Text;
                    }
                }
                else
                    return formatter.Format(value);
            }
            // This is reached for a value with no formatter in legacy mode; null values give an
            // empty string.
            if (value != null)
                return value.ToString();
            return String.Empty;
        }

        /// <summary>
        /// Display text uses the cell's resolved style format, and a null value gives an empty
        /// string.
        /// </summary>
        internal string GetDisplayText(int row, int column)
        {
            if (row < 0 || dataModel.RowCount <= row)
                throw new System.ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex6"), dataModel.RowCount - 1));
            if (column < 0 || dataModel.ColumnCount <= column)
                throw new System.ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex6"), dataModel.ColumnCount - 1));

            object currentValue = GetValue(row, column);
            string text = null;
            // get the text in the cell to display it
            if (currentValue != null)
            {
                GrapeCity.Spreadsheet.StyleFormat format = GetCellStyleFormat(row, column, true);
                IFormatter formatter = StyleBridge.GetFormatter(ref format);
                if (formatter != null)
                {
                    text = formatter.Format(currentValue);
                }
                else
                    text = currentValue.ToString();
            }
            else
                text = string.Empty;
            return (text);
        }

        /// <summary>
        /// Sets the text of the given cell, parsing it with the cell's formatter when there is one.
        /// </summary>
        /// <param name="row">The cell's row.</param>
        /// <param name="column">The cell's column.</param>
        /// <param name="value">The value of the cell.</param>
        public void SetText(int row, int column, string value)
        {
            if ((row < 0) || (dataModel.RowCount <= row))
                throw new System.ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex6"), dataModel.RowCount - 1));
            if ((column < 0) || (dataModel.ColumnCount <= column))
                throw new System.ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex6"), dataModel.ColumnCount - 1));
            RalraNo spread = this.RalraNo;
            object setValue = value;
            if (value != null)
            {
                // bNoWg is true when there is no spread or legacy style mode is on.
                bool bNoWg = spread == null || (spread.LegacyBehaviors & LegacyBehaviors.Style) != 0;
                IFormatter formatter = GetFormatter(row, column);
                if (formatter != null)
                {
                    // A formatter turns the text into a typed value before it is stored, and its
                    // parse format is copied into the style model so the cell keeps parsing the
                    // same way.
                    setValue = formatter.Parse(value);

                    // set the ParseCurrentCulture property, too
                    if ((formatter is IParseFormatSupport) && (styleModel is IParseFormatSupport))
                    {
                        var formatterCulture = (IParseFormatSupport)formatter;
                        var modelStyleCulture = (IParseFormatSupport)styleModel;
                        string parseFormat = string.Empty;
                        IFormatProvider provider = null;
                        formatterCulture.GetParseFormat(row, column, ref parseFormat, ref provider);
                        modelStyleCulture.SetParseFormat(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column), parseFormat, provider);
                    }
                    else if ((styleModel is IParseFormatSupport))
                    {
                        // When the formatter has no parse format, the style model's parse format
                        // for the cell is cleared.
                        var modelStyleCulture = (IParseFormatSupport)styleModel;
                        modelStyleCulture.SetParseFormat(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column), String.Empty, null);
                    }

                }
                else if (!bNoWg)
                {
                    // Outside legacy mode with no formatter, the worksheet cell parses the text
                    // itself and SetValue is skipped.
                    Worksheet.Cells[GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column)].Text = value;
                    return;
                }
            }
            // A null value reaches SetValue as null and clears the cell.
            SetValue(row, column, setValue);
        }

        /// <summary>
        /// Evaluates an expression at the given location.
        /// </summary>
        /// <param name="row">The row index at which the expression is to be evaluated.</param>
        /// <param name="column">The column index at which the expression is to be evaluated.</param>
        /// <param name="expression">The Expression instanec to evaluate.</param>
        ///
        /// <returns>Returns the result of the evaluation of the expression.</returns>
        public object EvaluateExpression(int row, int column, Expression expression, out GrapeCity.CalcEngine.IValue evaluatedValue)
        {
            // Sheet reference expressions on a WorksheetDataModel are evaluated with their source
            // and fill evaluatedValue; in every other case evaluatedValue is null.
            WorksheetDataModel mdl = dataModel as WorksheetDataModel;
            if (mdl != null)
            {
                var spreadExp = expression as SheetReferenceExpression;
                if (spreadExp != null)
                    return mdl.EvaluateSpreadCommonExpression(row, column, spreadExp.Source, out evaluatedValue);
            }
            evaluatedValue = null;
            var model = dataModel as IExpressionSupport2;
            if (model != null)
                return model.EvaluateExpression(row, column, expression);
            return null;
        }

        /// <summary>
        /// Evaluates an expression at the given location.
        /// </summary>
        /// <param name="row">The row index at which the expression is to be evaluated.</param>
        /// <param name="column">The column index at which the expression is to be evaluated.</param>
        /// <param name="expression">The FarPoint.CalcEngine.Expression instance to evaluate.</param>
        ///
        /// <returns>Returns the result of the evaluation of the expression.</returns>
        public object EvaluateExpression(int row, int column, Expression expression)
        {
            GrapeCity.CalcEngine.IValue value;
            return EvaluateExpression(row, column, expression, out value);
        }

        /// <summary>
        /// Retrieves the formula for the given cell.
        /// </summary>
        /// <param name="row">The cell's row.</param>
        /// <param name="column">The cell's column.</param>
        /// <returns>The formula for the cell.</returns>
        public string GetFormula(int row, int column)
        {
            return ReadFormula(row, column, true);
        }

        internal string ReadFormula(int row, int column, bool performAdjustment)
        {
            // Row and column may be -1 here, allowing formulas on a whole row or column; both -1
            // together is not rejected.
            if (row < -1 || dataModel.RowCount <= row)
                throw new System.ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex2"), dataModel.RowCount - 1));
            if (column < -1 || dataModel.ColumnCount <= column)
                throw new System.ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex4"), dataModel.ColumnCount - 1));
            var dm = dataModel as DefaultSheetDataModel;
            if (dm != null)
                return dm.GetFormulaInternal(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column), performAdjustment);
            var xSupport = dataModel as IExpressionSupport;
            if (xSupport != null)
                return xSupport.GetFormula(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column));
            return null;
        }

        internal void ApplyFormulaOrExpression(int row, int column, bool isFormula, object val)
        {
            var expSupport = dataModel as IExpressionSupport;
            IGroupSupport filter = null;
            if (expSupport == null)
            {
                filter = dataModel as IGroupSupport;
                if (filter != null)
                    expSupport = filter.TargetModel as IExpressionSupport;
            }
            if (expSupport != null)
            {
                bool isFilter = filter is IMapper;
                // Through a mapping filter, the row is mapped into the target model, and rows the
                // filter cannot map are skipped silently.
                var modelRow = isFilter ? ((IMapper)filter).GetIndex(GetModelRowFromViewRow(row)) : GetModelRowFromViewRow(row);
                if (isFilter && modelRow < 0)
                    return;
                var modelColumn = GetModelColumnFromViewColumn(column);
                if (isFormula)
                    expSupport.SetFormula(modelRow, modelColumn, (string)val);
                else
                    expSupport.SetExpression(modelRow, modelColumn, (Expression)val);
            }
        }

        /// <summary>
        /// Sets the formula for the given cell.
        /// </summary>
        /// <param name="row">The cell's row.</param>
        /// <param name="column">The cell's column.</param>
        /// <param name="value">The formula to be used with the cell.</param>
        public void SetFormula(int row, int column, string value)
        {
            ApplyFormula(row, column, value, false);
        }

        internal void ApplyFormula(int row, int column, string value, bool storeExpression)
        {
            // A row or column of -1 is allowed alone, but both -1 together are rejected.
            if (row == -1 && column == -1)
                throw new System.ArgumentOutOfRangeException();
            if (row < -1 || RowCount <= row)
                throw new System.ArgumentOutOfRangeException("row");
            if (column < -1 || ColumnCount <= column)
                throw new System.ArgumentOutOfRangeException("column");
            WorksheetDataModel wdm;
            IExpressionSupport mdl;
            var model = dataModel;
            wdm = model as WorksheetDataModel;
            if (wdm == null)
            {
                mdl = model as IExpressionSupport;
                if (mdl == null)
                    return;
            }
            else
            {
                // WorksheetDataModel takes its own SetFormula overload, which passes
                // storeExpression through; other models that support expressions take a plain
                // SetFormula, and the rest ignore the call.
                wdm.SetFormula(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column), value, false, true, storeExpression, true);
                return;
            }

            mdl.SetFormula(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column), value);
        }
    }
}
