/*
 * ColorChange gathers the Picture objects among the given shapes into one command that sets each
 * picture's TransparentColor to a single colour. SaveUndoState copies every picture's current
 * colour into an array parallel to pictures. Undo writes those colours back by index and then asks
 * the UI manager to redraw the layout.
 */
using System.Collections.Generic;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Changes the pictures among some shapes: <see cref="ColorChange"/> makes one colour of each picture's image
    /// transparent. Undo puts every picture's old setting back.
    /// </summary>
    public class PictureCommand : Command
    {
        private readonly Picture[] pictures;
        private readonly SchemeColor transparentColor;
        /// <summary>
        /// SaveUndoState fills this in the same order as pictures. It stays null until then, and
        /// Undo treats null as failure.
        /// </summary>
        private SchemeColor[] oldColors;

        private PictureCommand(Worksheet worksheet, Picture[] pictures, SchemeColor transparentColor)
            : base(worksheet)
        {
            this.pictures = pictures;
            this.transparentColor = transparentColor;
        }

        /// <summary>A command making <paramref name="color"/> transparent in the pictures among <paramref name="shapes"/>.</summary>
        public static PictureCommand ColorChange(SchemeColor color, Shape[] shapes)
        {
            var found = new List<Picture>();
            Worksheet worksheet = null;
            if (shapes != null)
            {
                foreach (var shape in shapes)
                {
                    if (shape is Picture picture)
                    {
                        found.Add(picture);
                        // The first picture that has a drawing sheet supplies the command's
                        // worksheet. With null shapes or no pictures, the worksheet stays null and
                        // the array is empty.
                        worksheet = worksheet ?? picture.WorksheetDrawing?.Worksheet;
                    }
                }
            }
            return new PictureCommand(worksheet, found.ToArray(), color);
        }

        public override void SaveUndoState()
        {
            oldColors = new SchemeColor[pictures.Length];
            for (int i = 0; i < pictures.Length; i++) oldColors[i] = pictures[i].TransparentColor;
        }

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            foreach (var picture in pictures) picture.TransparentColor = transparentColor;
            result.Worksheet = Worksheet;
            // With no worksheet the colours still change, but no redraw is requested.
            if (Worksheet != null) Worksheet.WorkbookSet?.UIManager?.NotifyInvalidate(Worksheet.Workbook, UI.ActionCategory.Layout);
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (oldColors == null) return CommandResult.Failed;
            for (int i = 0; i < pictures.Length; i++) pictures[i].TransparentColor = oldColors[i];
            // Passing notify as false skips the redraw request and leaves it to the caller.
            if (notify && Worksheet != null) Worksheet.WorkbookSet?.UIManager?.NotifyInvalidate(Worksheet.Workbook, UI.ActionCategory.Layout);
            return CommandResult.Succeed;
        }
    }
}
