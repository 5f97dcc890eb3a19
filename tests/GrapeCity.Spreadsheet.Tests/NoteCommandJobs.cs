using GrapeCity.Spreadsheet.Commands;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>New, edited and shown notes of the active cell, as the context menu makes them.</summary>
    public class NoteCommandJobs
    {
        [Fact]
        public void NewNoteOpensForTypingAndUndoRemovesIt()
        {
            var sheet = (Worksheet)new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().ActiveSheet;
            sheet.View.SetActiveCell(2, 1);
            var add = NoteActionsCommand.Add(sheet);
            Assert.True(add.Execute().Success);
            var note = (Comment)sheet.GetComment(2, 1);
            Assert.NotNull(note);
            Assert.True(sheet.Drawing.FindNote(note).IsEditingText);

            var toggle = NoteActionsCommand.ToggleNote(sheet);
            toggle.Execute();
            Assert.True(note.Visible);
            toggle.Undo();
            Assert.False(note.Visible);

            add.Undo();
            Assert.Null(sheet.GetComment(2, 1));
            Assert.Null(sheet.Drawing.FindNote(note));
            // Without a note there is nothing to edit.
            Assert.False(NoteActionsCommand.Edit(sheet).Execute().Success);
        }
    }
}
