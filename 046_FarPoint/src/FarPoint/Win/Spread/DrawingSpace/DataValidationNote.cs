using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// The input message of a data validation, shown as a note beside the active cell while that
    /// cell has a validation whose input message is to be shown (its title in the first line, the
    /// message under it). A sheet keeps one (SheetView.dataValidationNote); the view paints it over
    /// the cells and moves it along with the active cell, scrolling and layout changes.
    /// </summary>
    internal class DataValidationNote : PSShape
    {
        // The gap between the cell and the note, and around the text inside the note, in pixels.
        private const int Gap = 4;
        private const int TextMargin = 4;

        private SheetView sheet;
        private string promptText;

        internal DataValidationNote(SheetView sheet)
        {
            this.sheet = sheet;
            BackColor = SystemColors.Info;
            ForeColor = SystemColors.InfoText;
            Visible = false;
        }

        /// <summary>The text the note shows (input title and message), or null when the active cell has none.</summary>
        internal string PromptText
        {
            get { return promptText; }
        }

        /// <summary>Whether the view has to paint the note: it is shown, has a text and a place.</summary>
        internal bool NeedPaintNote
        {
            get { return Visible && promptText != null && !Rectangle.IsEmpty; }
        }

        /// <summary>Takes the note to another sheet and shows what its active cell asks for.</summary>
        internal void Initialize(SheetView sheetView)
        {
            sheet = sheetView;
            Refresh(sheetView);
        }

        /// <summary>The active cell moved: the note shows the input message of the new one, or hides.</summary>
        internal void CellActiveChanged(SheetView sheetView)
        {
            Refresh(sheetView);
        }

        /// <summary>The layout changed (scrolling, sizes): the note follows its cell.</summary>
        internal void Update(SheetView sheetView)
        {
            Refresh(sheetView);
        }

        /// <summary>The validations of the sheet changed: the note is worked out again.</summary>
        internal void AddRangeChanged(SheetView sheetView)
        {
            Refresh(sheetView);
        }

        /// <summary>Hides the note and forgets its text.</summary>
        internal void Close()
        {
            promptText = null;
            Visible = false;
        }

        /// <summary>
        /// Shows the input message of the validation of the active cell of the sheet beside that
        /// cell, or hides the note when the cell has no validation, no message to show or is not in
        /// view.
        /// </summary>
        internal void Refresh(SheetView sheetView)
        {
            if (sheetView != null)
                sheet = sheetView;
            string text = GetPromptText(sheet);
            SpreadView view = GetView(sheet);
            if (text == null || view == null)
            {
                Close();
                return;
            }
            int row = sheet.ActiveRowIndex;
            int column = sheet.ActiveColumnIndex;
            Rectangle cell = view.GetCellRectangle(view.GetActiveRowPaneIndex(), view.GetActiveColumnPaneIndex(), row, column);
            if (cell.Width <= 0 || cell.Height <= 0)
            {
                Close();
                return;
            }
            promptText = text;
            Text = text;
            Size size = TextRenderer.MeasureText(text, Font ?? Control.DefaultFont);
            // The note hangs below the cell, starting at its middle, as spreadsheets show input
            // messages.
            SetBounds(cell.Left + cell.Width / 2, cell.Bottom + Gap, size.Width + 2 * TextMargin, size.Height + 2 * TextMargin);
            Visible = true;
        }

        /// <summary>
        /// The cells the rectangle covers in the active pane of the sheet's view (a partly covered
        /// cell counts when includePartial), or null when the rectangle lies outside the cells.
        /// </summary>
        internal CellRange GetCellRange(Rectangle rect, bool includePartial)
        {
            SpreadView view = GetView(sheet);
            if (view == null || rect.IsEmpty)
                return null;
            int right = includePartial ? rect.Right - 1 : rect.Right - Gap;
            int bottom = includePartial ? rect.Bottom - 1 : rect.Bottom - Gap;
            CellRange first = view.GetCellFromPixel(rect.Left, rect.Top);
            CellRange last = view.GetCellFromPixel(Math.Max(rect.Left, right), Math.Max(rect.Top, bottom));
            if (first == null || last == null || first.Row < 0 || first.Column < 0 || last.Row < 0 || last.Column < 0)
                return null;
            int row = Math.Min(first.Row, last.Row);
            int column = Math.Min(first.Column, last.Column);
            return new CellRange(row, column, Math.Abs(last.Row - first.Row) + 1, Math.Abs(last.Column - first.Column) + 1);
        }

        /// <summary>The input title and message of the validation of the active cell, on two lines, or null.</summary>
        private static string GetPromptText(SheetView sheetView)
        {
            if (sheetView == null || sheetView.Worksheet == null)
                return null;
            int modelRow = sheetView.GetModelRowFromViewRow(sheetView.ActiveRowIndex);
            int modelColumn = sheetView.GetModelColumnFromViewColumn(sheetView.ActiveColumnIndex);
            GrapeCity.Spreadsheet.DataValidation validation = sheetView.Worksheet.DataValidations[modelRow, modelColumn];
            if (validation == null || !validation.ShowInput)
                return null;
            bool hasTitle = !string.IsNullOrEmpty(validation.InputTitle);
            bool hasMessage = !string.IsNullOrEmpty(validation.InputMessage);
            if (!hasTitle && !hasMessage)
                return null;
            if (hasTitle && hasMessage)
                return validation.InputTitle + Environment.NewLine + validation.InputMessage;
            return hasTitle ? validation.InputTitle : validation.InputMessage;
        }

        /// <summary>The view showing the sheet: the active view of the control, when the sheet is its active sheet.</summary>
        private static SpreadView GetView(SheetView sheetView)
        {
            RalraNo spread = sheetView != null ? sheetView.RalraNo : null;
            if (spread == null || spread.ActiveSheet != sheetView)
                return null;
            SpreadView root = spread.GetRootWorkbook();
            return root != null ? root.GetActiveWorkbook() : null;
        }
    }
}
