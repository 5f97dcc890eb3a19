/*
 * Three actions on the active cell's note share one command, and the static factories choose which
 * one. BeforeExecute records the active cell and fails unless the action is Add or the cell
 * already has a Comment. SaveUndoState keeps the cell's previous comment, a clone of its text and
 * its visibility. ExecuteCore adds, opens or toggles the note. Opening finds or creates the note's
 * CellNote shape in the sheet's drawing and starts text editing on it. Undo first ends any text
 * editing of this note, then reverses the action that ran.
 */
using System;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// The note of the active cell: a new note opened for typing, the note opened for editing (undo puts back its text), or
    /// the note shown all the time or only under the mouse.
    /// </summary>
    public class NoteActionsCommand : Command
    {
        private enum Kind { Add, Edit, Toggle }

        private readonly Kind kind;
        private int row, column;
        private CommentBase previous;
        private Comment note;
        private RichText oldText;
        private bool oldVisible;

        private NoteActionsCommand(Worksheet worksheet, Kind kind) : base(worksheet)
        {
            this.kind = kind;
        }

        /// <summary>Puts a new note on the active cell and opens it for typing.</summary>
        public static NoteActionsCommand Add(Worksheet worksheet) => new NoteActionsCommand(worksheet, Kind.Add);

        /// <summary>Opens the active cell's note for editing.</summary>
        public static NoteActionsCommand Edit(Worksheet worksheet) => new NoteActionsCommand(worksheet, Kind.Edit);

        /// <summary>Shows the active cell's note all the time, or again only under the mouse.</summary>
        public static NoteActionsCommand ToggleNote(Worksheet worksheet) => new NoteActionsCommand(worksheet, Kind.Toggle);

        public override bool StopClipboardCopying => false;

        protected override CommandResult BeforeExecute(bool preCheck)
        {
            if (Worksheet == null || Worksheet.RowCount == 0 || Worksheet.ColumnCount == 0) return CommandResult.Failed;
            // The cell is read here and again in SaveUndoState; ExecuteCore and Undo use these
            // fields.
            Worksheet.View.GetActiveCell(out row, out column);
            // Only a Comment counts as a note, so any other CommentBase makes Edit and Toggle
            // fail.
            bool hasNote = Worksheet.GetComment(row, column) is Comment;
            return kind == Kind.Add || hasNote ? CommandResult.Succeed : CommandResult.Failed;
        }

        public override void SaveUndoState()
        {
            Worksheet.View.GetActiveCell(out row, out column);
            previous = Worksheet.GetComment(row, column);
            if (previous is Comment c)
            {
                // The text is cloned so that later typing in the note box cannot change what Undo
                // puts back.
                oldText = c.RichText?.Clone();
                oldVisible = c.Visible;
            }
        }

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            switch (kind)
            {
                case Kind.Add:
                    note = Worksheet.AddComment(row, column, string.Empty);
                    Open(note);
                    break;
                case Kind.Edit:
                    note = (Comment)Worksheet.GetComment(row, column);
                    Open(note);
                    break;
                default:
                    note = (Comment)Worksheet.GetComment(row, column);
                    // The note's flag and its shape's visibility change together; a note without a
                    // shape only changes its flag.
                    note.Visible = !note.Visible;
                    var shape = Worksheet.Drawing.FindNote(note);
                    if (shape != null) shape.Visible = note.Visible;
                    break;
            }
            result.Worksheet = Worksheet;
            result.ActiveCell = new GrapeCity.CalcEngine.CellReference(row, column);
        }

        // The note box, made beside its cell when the note has none, selected and in text editing.
        private void Open(Comment comment)
        {
            var drawing = Worksheet.Drawing;
            var shape = drawing.FindNote(comment);
            if (shape == null)
            {
                // A new box is anchored one row above and one column right of the cell, and
                // reaches three rows below and three columns right, clipped to the sheet. For
                // example, a note on (0,5) gets anchors (0,6) and (3,8).
                shape = new CellNote(drawing, comment)
                {
                    StartAnchorPoint = new AnchorPoint(Math.Max(0, row - 1), 10, Math.Min(Worksheet.ColumnCount - 1, column + 1), 10),
                    EndAnchorPoint = new AnchorPoint(Math.Min(Worksheet.RowCount - 1, row + 3), 10, Math.Min(Worksheet.ColumnCount - 1, column + 3), 10),
                };
                drawing.Add(shape);
            }
            drawing.Select(shape, false);
            // Starts text editing so that typing goes straight into the note box.
            drawing.StartAction(new Shape[] { shape }, ShapeEditingData.ShapeEditingType.ShapeText);
        }

        public override CommandResult Undo(bool notify = true)
        {
            // Fails when ExecuteCore never ran, because note is set only there.
            if (note == null) return CommandResult.Failed;
            var drawing = Worksheet.Drawing;
            // Editing of this note is stopped first, so no editor is left open on a shape that
            // Undo removes or whose text it replaces.
            if (drawing.ShapeEditingData?.Shape is CellNote editing && editing.Comment == note) drawing.StopEditingShape();
            switch (kind)
            {
                case Kind.Add:
                    var shape = drawing.FindNote(note);
                    if (shape != null) drawing.Remove(shape);
                    // Deletes the added note and its box, then puts the comment saved in previous
                    // back into the cell's storage.
                    note.Delete();
                    if (previous != null) Worksheet.GetCommentStorage()[row, column] = previous;
                    break;
                case Kind.Edit:
                    // Puts back the text cloned in SaveUndoState, discarding whatever was typed
                    // while the note was open.
                    note.RichText = oldText;
                    break;
                default:
                    note.Visible = oldVisible;
                    var box = drawing.FindNote(note);
                    if (box != null) box.Visible = oldVisible;
                    break;
            }
            var result = CommandResult.Succeed;
            result.Worksheet = Worksheet;
            return result;
        }
    }
}
