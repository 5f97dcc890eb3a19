using System.Resources;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

using Microsoft.Win32;

using System.Windows.Forms;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using FarPoint.Win.Spread.Design;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Defines the list of actions that apply to spreadsheets.
    /// </summary>
    public class SpreadActions
    {
        /// <summary>Automatically computes a SUM on the selection.</summary>
        [FpDescriptionAttribute("SpreadActions.AutoSum")]
        public const string AutoSum = "AutoSum";

        #region Needs UI

        /// <summary>Does nothing.</summary>
        [FpDescriptionAttribute("SpreadActions.None")]
        public static readonly object None = "None";


        /// <summary>Cancels editing occurring in a specific cell (without committing changes).</summary>
        [FpDescriptionAttribute("SpreadActions.CancelEditing")]
        public static readonly object CancelEditing = "CancelEditing";

        /// <summary>Enables a cell for editing.</summary>
        [FpDescriptionAttribute("SpreadActions.StartEditing")]
        public static readonly object StartEditing = "StartEditing";
        /// <summary>
        /// Internal, so code outside the assembly cannot name this field, but its value is a
        /// separate string from StartEditing, so the two never compare equal. It reuses the
        /// description key of StartEditing, so anything that looks up text through
        /// FpDescriptionAttribute gets the same description for both. Only the value string tells
        /// the two apart, and it must stay unique among all the names in this class.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.StartEditing")]
        internal static readonly object StartEditingExcelCompatibleKeyboard = "StartEditingExcelCompatibleKeyboard";

        /// <summary>Toggles the absolute reference state of the current reference.</summary>
        [FpDescriptionAttribute("SpreadActions.RotateReference")]
        public static readonly object RotateReference = "RotateReference";

        /// <summary>Enables a cell for editing and provides Insert Function assistance.</summary>
        [FpDescriptionAttribute("SpreadActions.StartEditingFormula")]
        public static readonly object StartEditingFormula = "StartEditingFormula";

        /// <summary>Stops editing in a cell and optionally moves to the next cell.</summary>
        [FpDescriptionAttribute("SpreadActions.StopEditing")]
        public static readonly object StopEditing = "StopEditing";

        /// <summary>Stops editing in a cell and enters the data as an array formula.</summary>
        [FpDescriptionAttribute("SpreadActions.CSEStopEditing")]
        public static readonly object CSEStopEditing = "CSEStopEditing";

        /// <summary>Stops editing in a cell to save any changes made and moves to the next cell.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToNextRow")]
        public static readonly object MoveToNextRow = "MoveToNextRow";

        /// <summary>Stops editing in a cell to save any changes made and moves to the previous cell.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToPreviousRow")]
        public static readonly object MoveToPreviousRow = "MoveToPreviousRow";

        /// <summary>Stops editing in a cell to save any changes made and moves to the next column in the logical model.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToNextColumn")]
        public static readonly object MoveToNextColumn = "MoveToNextColumn";

        /// <summary>Stops editing in a cell to save any changes made and moves to the previous column in the logical model.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToPreviousColumn")]
        public static readonly object MoveToPreviousColumn = "MoveToPreviousColumn";

        /// <summary>Stops editing in a cell to save any changes made and moves to the next column in the visual model.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToNextColumnVisual")]
        public static readonly object MoveToNextColumnVisual = "MoveToNextColumnVisual";

        /// <summary>Stops editing in a cell to save any changes made and moves to the previous column in the visual model.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToPreviousColumnVisual")]
        public static readonly object MoveToPreviousColumnVisual = "MoveToPreviousColumnVisual";



        /// <summary>Stops editing in a cell to save any changes made and moves to the cell in the next row. Once the end of the 
        /// last row is reached, focus moves to the cell in the first row of the next column.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToNextRowWrap")]
        public static readonly object MoveToNextRowWrap = "MoveToNextRowWrap";

        /// <summary>Stops editing in a cell to save any changes made and moves to the cell in the previous row. Once the beginning 
        /// of the first row is reached, focus moves to the cell in the last row of the previous column.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToPreviousRowWrap")]
        public static readonly object MoveToPreviousRowWrap = "MoveToPreviousRowWrap";

        /// <summary>Stops editing in a cell to save any changes made and moves to the cell in the next column. Once the end of the 
        /// last column is reached, focus moves to the cell in the first column of the next row.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToNextColumnWrap")]
        public static readonly object MoveToNextColumnWrap = "MoveToNextColumnWrap";

        /// <summary>Stops editing in a cell to save any changes made and moves to the cell in the previous column. Once the beginning 
        /// of the first column is reached, focus moves to the cell in the last column of the previous row.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToPreviousColumnWrap")]
        public static readonly object MoveToPreviousColumnWrap = "MoveToPreviousColumnWrap";



        /// <summary>Stops editing in a cell to save any changes made and moves to the first cell in the next row.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToNextRowFirstColumn")]
        public static readonly object MoveToNextRowFirstColumn = "MoveToNextRowFirstColumn";

        /// <summary>Stops editing in a cell to save any changes made and moves to the first cell in the previous row.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToPreviousRowFirstColumn")]
        public static readonly object MoveToPreviousRowFirstColumn = "MoveToPreviousRowFirstColumn";

        /// <summary>Stops editing in a cell to save any changes made and moves to the first cell in the next column.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToNextColumnFirstRow")]
        public static readonly object MoveToNextColumnFirstRow = "MoveToNextColumnFirstRow";

        /// <summary>Stops editing in a cell to save any changes made and moves to the first cell in the previous column.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToPreviousColumnFirstRow")]
        public static readonly object MoveToPreviousColumnFirstRow = "MoveToPreviousColumnFirstRow";



        /// <summary>Moves the active cell one visible page of rows below the current row.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToNextPageOfRows")]
        public static readonly object MoveToNextPageOfRows = "MoveToNextPageOfRows";

        /// <summary>Moves the active cell one visible page of rows above the current row.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToPreviousPageOfRows")]
        public static readonly object MoveToPreviousPageOfRows = "MoveToPreviousPageOfRows";

        /// <summary>Moves the active cell one visible page of columns to the right of the current column.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToNextPageOfColumns")]
        public static readonly object MoveToNextPageOfColumns = "MoveToNextPageOfColumns";

        /// <summary>Moves the active cell one visible page of columns to the left of the current column.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToPreviousPageOfColumns")]
        public static readonly object MoveToPreviousPageOfColumns = "MoveToPreviousPageOfColumns";



        /// <summary>Moves focus to the first row in the spreadsheet.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToFirstRow")]
        public static readonly object MoveToFirstRow = "MoveToFirstRow";

        /// <summary>Moves focus to the last row in the spreadsheet.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToLastRow")]
        public static readonly object MoveToLastRow = "MoveToLastRow";

        /// <summary>Moves focus to the last row in the spreadsheet that contains data.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToLastRowWithData")]
        public static readonly object MoveToLastRowWithData = "MoveToLastRowWithData";

        /// <summary>Moves focus to the first column in the current row.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToFirstColumn")]
        public static readonly object MoveToFirstColumn = "MoveToFirstColumn";

        /// <summary>Moves focus to the last column in the current row.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToLastColumn")]
        public static readonly object MoveToLastColumn = "MoveToLastColumn";

        /// <summary>Moves focus to the last column in the current row that contains data.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToLastColumnWithData")]
        public static readonly object MoveToLastColumnWithData = "MoveToLastColumnWithData";

        /// <summary>Moves focus to the first cell in the spreadsheet.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToFirstCell")]
        public static readonly object MoveToFirstCell = "MoveToFirstCell";

        /// <summary>Moves focus to the last cell in the spreadsheet.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToLastCell")]
        public static readonly object MoveToLastCell = "MoveToLastCell";

        /// <summary>Moves focus to the last cell in the spreadsheet that contains data.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToLastCellWithData")]
        public static readonly object MoveToLastCellWithData = "MoveToLastCellWithData";



        /// <summary>Moves focus to the next worksheet (sheet) of this spreadsheet (if one exists).</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToNextSheet")]
        public static readonly object MoveToNextSheet = "MoveToNextSheet";

        /// <summary>Moves focus to the previous worksheet (sheet) of this spreadsheet (if one exists).</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToPreviousSheet")]
        public static readonly object MoveToPreviousSheet = "MoveToPreviousSheet";



        /// <summary>Extends the selection one row below the lead row of the current selection.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToNextRow")]
        public static readonly object ExtendToNextRow = "ExtendToNextRow";

        /// <summary>Extends the selection one row above the lead row of the current selection.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToPreviousRow")]
        public static readonly object ExtendToPreviousRow = "ExtendToPreviousRow";

        /// <summary>Extends the selection one column right of the lead column of the current selection.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToNextColumn")]
        public static readonly object ExtendToNextColumn = "ExtendToNextColumn";

        /// <summary>Extends the selection one column left of the lead column of the current selection.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToPreviousColumn")]
        public static readonly object ExtendToPreviousColumn = "ExtendToPreviousColumn";

        /// <summary>Extends the selection one column right of the lead column of the current selection, using the visual model.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToNextColumnVisual")]
        public static readonly object ExtendToNextColumnVisual = "ExtendToNextColumnVisual";

        /// <summary>Extends the selection one column left of the lead column of the current selection, using the visual model.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToPreviousColumnVisual")]
        public static readonly object ExtendToPreviousColumnVisual = "ExtendToPreviousColumnVisual";



        /// <summary>Extends the selection by one visible page of rows below the current lead row.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToNextPageOfRows")]
        public static readonly object ExtendToNextPageOfRows = "ExtendToNextPageOfRows";

        /// <summary>Extends the selection by one visible page of rows above the current lead row.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToPreviousPageOfRows")]
        public static readonly object ExtendToPreviousPageOfRows = "ExtendToPreviousPageOfRows";

        /// <summary>Extends the selection by one visible page of columns to right of the lead column.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToNextPageOfColumns")]
        public static readonly object ExtendToNextPageOfColumns = "ExtendToNextPageOfColumns";

        /// <summary>Extends the selection by one visible page of columns to left of the lead column.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToPreviousPageOfColumns")]
        public static readonly object ExtendToPreviousPageOfColumns = "ExtendToPreviousPageOfColumns";


        /// <summary>Extends the selection to the first row.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToFirstRow")]
        public static readonly object ExtendToFirstRow = "ExtendToFirstRow";

        /// <summary>Extends the selection to the last row.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToLastRow")]
        public static readonly object ExtendToLastRow = "ExtendToLastRow";

        /// <summary>Extends the selection to the last row that contains data.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToLastRowWithData")]
        public static readonly object ExtendToLastRowWithData = "ExtendToLastRowWithData";


        /// <summary>Extends the selection to the first column.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToFirstColumn")]
        public static readonly object ExtendToFirstColumn = "ExtendToFirstColumn";

        /// <summary>Extends the selection to the last column.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToLastColumn")]
        public static readonly object ExtendToLastColumn = "ExtendToLastColumn";

        /// <summary>Extends the selection to the last column that contains data.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToLastColumnWithData")]
        public static readonly object ExtendToLastColumnWithData = "ExtendToLastColumnWithData";


        /// <summary>Extends the selection to the first cell.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToFirstCell")]
        public static readonly object ExtendToFirstCell = "ExtendToFirstCell";

        /// <summary>Extends the selection to the last cell.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToLastCell")]
        public static readonly object ExtendToLastCell = "ExtendToLastCell";

        /// <summary>Extends the selection to the last cell that contains data.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToLastCellWithData")]
        public static readonly object ExtendToLastCellWithData = "ExtendToLastCellWithData";



        /// <summary>Scrolls the view to show the next row but does not change the selection.</summary>
        [FpDescriptionAttribute("SpreadActions.ScrollToNextRow")]
        public static readonly object ScrollToNextRow = "ScrollToNextRow";

        /// <summary>Scrolls the view to show the previous row, but does not change the selection.</summary>
        [FpDescriptionAttribute("SpreadActions.ScrollToPreviousRow")]
        public static readonly object ScrollToPreviousRow = "ScrollToPreviousRow";

        /// <summary>Scrolls the view to show the next cell, but does not change the selection.</summary>
        [FpDescriptionAttribute("SpreadActions.ScrollToNextColumn")]
        public static readonly object ScrollToNextColumn = "ScrollToNextColumn";

        /// <summary>Scrolls the view to show the previous cell, but does not change the selection.</summary>
        [FpDescriptionAttribute("SpreadActions.ScrollToPreviousColumn")]
        public static readonly object ScrollToPreviousColumn = "ScrollToPreviousColumn";

        /// <summary>Scrolls the view to show the next cell, but does not change the selection, using the visual model.</summary>
        [FpDescriptionAttribute("SpreadActions.ScrollToNextColumnVisual")]
        public static readonly object ScrollToNextColumnVisual = "ScrollToNextColumnVisual";

        /// <summary>Scrolls the view to show the previous cell, but does not change the selection, using the visual model.</summary>
        [FpDescriptionAttribute("SpreadActions.ScrollToPreviousColumnVisual")]
        public static readonly object ScrollToPreviousColumnVisual = "ScrollToPreviousColumnVisual";



        /// <summary>Scrolls the view down one page of rows, but does not change the selection.</summary>
        [FpDescriptionAttribute("SpreadActions.ScrollToNextPageOfRows")]
        public static readonly object ScrollToNextPageOfRows = "ScrollToNextPageOfRows";

        /// <summary>Scrolls the view up one page of rows, but does not change the selection.</summary>
        [FpDescriptionAttribute("SpreadActions.ScrollToPreviousPageOfRows")]
        public static readonly object ScrollToPreviousPageOfRows = "ScrollToPreviousPageOfRows";

        /// <summary>Scrolls the view right one page of columns, but does not change the selection.</summary>
        [FpDescriptionAttribute("SpreadActions.ScrollToNextPageOfColumns")]
        public static readonly object ScrollToNextPageOfColumns = "ScrollToNextPageOfColumns";

        /// <summary>Scrolls the view left one page of columns, but does not change the selection.</summary>
        [FpDescriptionAttribute("SpreadActions.ScrollToPreviousPageOfColumns")]
        public static readonly object ScrollToPreviousPageOfColumns = "ScrollToPreviousPageOfColumns";



        /// <summary>Scrolls the view up to the first row, but does not change the selection.</summary>
        [FpDescriptionAttribute("SpreadActions.ScrollToFirstRow")]
        public static readonly object ScrollToFirstRow = "ScrollToFirstRow";

        /// <summary>Scrolls the view down to the last row, but does not change the selection.</summary>
        [FpDescriptionAttribute("SpreadActions.ScrollToLastRow")]
        public static readonly object ScrollToLastRow = "ScrollToLastRow";

        /// <summary>Scrolls the view down to last row containing data, but does not change the selection.</summary>
        [FpDescriptionAttribute("SpreadActions.ScrollToLastRowWithData")]
        public static readonly object ScrollToLastRowWithData = "ScrollToLastRowWithData";


        /// <summary>Scrolls the view left to the first column, but does not change the selection.</summary>
        [FpDescriptionAttribute("SpreadActions.ScrollToFirstColumn")]
        public static readonly object ScrollToFirstColumn = "ScrollToFirstColumn";

        /// <summary>Scrolls the view right to the last column, but does not change the selection.</summary>
        [FpDescriptionAttribute("SpreadActions.ScrollToLastColumn")]
        public static readonly object ScrollToLastColumn = "ScrollToLastColumn";

        /// <summary>Scrolls the view right to last column containing data, but does not change the selection.</summary>
        [FpDescriptionAttribute("SpreadActions.ScrollToLastColumnWithData")]
        public static readonly object ScrollToLastColumnWithData = "ScrollToLastColumnWithData";


        /// <summary>
        /// Every action in this class is a string typed as object, and the string equals the field
        /// name. The string is what a key binding holds, so renaming the field alone changes
        /// nothing a binding sees, while changing the text breaks any binding that still uses the
        /// old text. Because the field is typed as object, == compares references. A literal with
        /// the same text is the same interned instance, but a string built at run time is not, so
        /// such a string only matches through Equals. The description key is "SpreadActions."
        /// followed by the name, the same pattern every action here follows.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ScrollToFirstCell")]
        public static readonly object ScrollToFirstCell = "ScrollToFirstCell";

        /// <summary>
        /// This is the scroll counterpart of MoveToLastCell and ExtendToLastCell. Its text must
        /// differ from both, because two fields holding the same literal would be the same interned
        /// object, and a binding could not tell them apart. The value and the description key
        /// follow the name pattern used across the class.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ScrollToLastCell")]
        public static readonly object ScrollToLastCell = "ScrollToLastCell";

        /// <summary>
        /// This is the scroll counterpart of MoveToLastCellWithData and ExtendToLastCellWithData.
        /// The "WithData" suffix makes it a separate name from ScrollToLastCell, so the two can be
        /// bound to different keys. Keep the suffix in both the value and the description key, or
        /// the two will collide.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ScrollToLastCellWithData")]
        public static readonly object ScrollToLastCellWithData = "ScrollToLastCellWithData";



        // Selection ----------------------------------------------------------------

        /// <summary>Moves focus to the previously selected range in the current worksheet.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToPreviousItem")]
        public static readonly object MoveToPreviousItem = "MoveToPreviousItem";

        /// <summary>Moves focus to the next selected range in the current worksheet.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToNextItem")]
        public static readonly object MoveToNextItem = "MoveToNextItem";

        /// <summary>Moves focus to the range of selected cells that contain the next group of data.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToNextPageOfItems")]
        public static readonly object MoveToNextPageOfItems = "MoveToNextPageOfItems";

        /// <summary>Moves focus to the range of selected cells that contain the previous group of data.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToPreviousPageOfItems")]
        public static readonly object MoveToPreviousPageOfItems = "MoveToPreviousPageOfItems";

        /// <summary>Moves focus to first selected range in the current worksheet.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToFirstItem")]
        public static readonly object MoveToFirstItem = "MoveToFirstItem";

        /// <summary>Moves focus to last selected range in the current worksheet.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToLastItem")]
        public static readonly object MoveToLastItem = "MoveToLastItem";

        /// <summary>Moves focus to last selected range in the current worksheet that contains data.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToLastItemWithData")]
        public static readonly object MoveToLastItemWithData = "MoveToLastItemWithData";



        /// <summary>Extends the current selection backward by one selection in the current worksheet.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToPreviousItem")]
        public static readonly object ExtendToPreviousItem = "ExtendToPreviousItem";

        /// <summary>Extends the current selection forward by one selection in the current worksheet.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToNextItem")]
        public static readonly object ExtendToNextItem = "ExtendToNextItem";

        /// <summary>Extends the current selection forward by one page of selections in the current worksheet.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToNextPageOfItems")]
        public static readonly object ExtendToNextPageOfItems = "ExtendToNextPageOfItems";

        /// <summary>Extends the current selection backward by one page of selections in the current worksheet.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToPreviousPageOfItems")]
        public static readonly object ExtendToPreviousPageOfItems = "ExtendToPreviousPageOfItems";

        /// <summary>Extends the current selection to the first selected item in the current worksheet.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToFirstItem")]
        public static readonly object ExtendToFirstItem = "ExtendToFirstItem";

        /// <summary>Extends the current selection to the last selected item in the current worksheet.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToLastItem")]
        public static readonly object ExtendToLastItem = "ExtendToLastItem";

        /// <summary>Extends the current selection to the last selected item in the current worksheet that contains data.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToLastItemWithData")]
        public static readonly object ExtendToLastItemWithData = "ExtendToLastItemWithData";


        /// <summary>Selects the previous cell that was selected in the current worksheet.</summary>
        [FpDescriptionAttribute("SpreadActions.SelectPreviousItem")]
        public static readonly object SelectPreviousItem = "SelectPreviousItem";

        /// <summary>Selects the next cell that was selected in the current worksheet.</summary>
        [FpDescriptionAttribute("SpreadActions.SelectNextItem")]
        public static readonly object SelectNextItem = "SelectNextItem";

        /// <summary>Selects the next page of selected cells.</summary>
        [FpDescriptionAttribute("SpreadActions.SelectNextPageOfItems")]
        public static readonly object SelectNextPageOfItems = "SelectNextPageOfItems";

        /// <summary>Selects the previous page of selected cells.</summary>
        [FpDescriptionAttribute("SpreadActions.SelectPreviousPageOfItems")]
        public static readonly object SelectPreviousPageOfItems = "SelectPreviousPageOfItems";

        /// <summary>Selects the first cell that was selected in the current worksheet.</summary>
        [FpDescriptionAttribute("SpreadActions.SelectFirstItem")]
        public static readonly object SelectFirstItem = "SelectFirstItem";

        /// <summary>Selects the last cell that was selected in the current worksheet.</summary>
        [FpDescriptionAttribute("SpreadActions.SelectLastItem")]
        public static readonly object SelectLastItem = "SelectLastItem";

        /// <summary>Selects the last cell that was selected in the current worksheet that contains data.</summary>
        [FpDescriptionAttribute("SpreadActions.SelectLastItemWithData")]
        public static readonly object SelectLastItemWithData = "SelectLastItemWithData";

        /// <summary>Toggles selection of a currently selected cell.</summary>
        [FpDescriptionAttribute("SpreadActions.ToggleItem")]
        public static readonly object ToggleItem = "ToggleItem";

        /// <summary>Selects all the cells in the row closest to the current selection.</summary>
        [FpDescriptionAttribute("SpreadActions.SelectRow")]
        public static readonly object SelectRow = "SelectRow";

        /// <summary>Selects all the cells in the column closest to the current selection.</summary>
        [FpDescriptionAttribute("SpreadActions.SelectColumn")]
        public static readonly object SelectColumn = "SelectColumn";

        /// <summary>Selects all the cells on the worksheet.</summary>
        [FpDescriptionAttribute("SpreadActions.SelectSheet")]
        public static readonly object SelectSheet = "SelectSheet";

        // Clipboard -----------------------------------------------------------

        /// <summary>Copies the selected cells to the clipboard and its native format(s).</summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardCopy")]
        public static readonly object ClipboardCopy = "ClipboardCopy";

        /// <summary>Copies the selected cells to the clipboard in text format.</summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardCopyAsString")]
        public static readonly object ClipboardCopyAsString = "ClipboardCopyAsString";

        /// <summary>Copies the selected cells to the clipboard in text format, skipping hidden rows and columns.</summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardCopyAsStringSkipHidden")]
        public static readonly object ClipboardCopyAsStringSkipHidden = "ClipboardCopyAsStringSkipHidden";

        /// <summary>Copies the formatting of the selected cells to the clipboard.</summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardCopyFormatting")]
        public static readonly object ClipboardCopyFormatting = "ClipboardCopyFormatting";

        /// <summary>Copies the formulas of the selected cells to the clipboard.</summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardCopyFormulas")]
        public static readonly object ClipboardCopyFormulas = "ClipboardCopyFormulas";

        /// <summary>Copies the values of the selected cells to the clipboard.</summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardCopyValues")]
        public static readonly object ClipboardCopyValues = "ClipboardCopyValues";

        /// <summary>Copies the active sheet to the clipboard.</summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardCopyActiveSheet")]
        public static readonly object ClipboardCopyActiveSheet = "ClipboardCopyActiveSheet";

        /// <summary>Cuts the data of the selected cells to the clipboard.</summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardCutDataOnly")]
        public static readonly object ClipboardCutDataOnly = "ClipboardCutDataOnly";

        /// <summary>Cuts the selected cells to the clipboard in its native format(s).</summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardCut")]
        public static readonly object ClipboardCut = "ClipboardCut";

        /// <summary>Cuts the selected cells to the clipboard in text format.</summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardCutAsString")]
        public static readonly object ClipboardCutAsString = "ClipboardCutAsString";

        /// <summary>Cuts the selected cells to the clipboard in text format, skipping hidden rows and columns.</summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardCutAsStringSkipHidden")]
        public static readonly object ClipboardCutAsStringSkipHidden = "ClipboardCutAsStringSkipHidden";

        /// <summary>Cuts the formatting of the selected cells to the clipboard.</summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardCutFormatting")]
        public static readonly object ClipboardCutFormatting = "ClipboardCutFormatting";

        /// <summary>Cuts the formulas of the selected cells to the clipboard.</summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardCutFormulas")]
        public static readonly object ClipboardCutFormulas = "ClipboardCutFormulas";

        /// <summary>Cuts the values of the selected cells to the clipboard.</summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardCutValues")]
        public static readonly object ClipboardCutValues = "ClipboardCutValues";

        /// <summary>Cuts the active sheet to the clipboard.</summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardCutActiveSheet")]
        public static readonly object ClipboardCutActiveSheet = "ClipboardCutActiveSheet";

        /// <summary>
        /// Pastes the contents of the clipboard into the active cell.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardPaste")]
        public static readonly object ClipboardPaste = "ClipboardPaste";

        /// <summary>
        /// Pastes the data and formatting from the clipboard into this spreadsheet.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardPasteAll")]
        public static readonly object ClipboardPasteAll = "ClipboardPasteAll";

        /// <summary>
        /// Pastes the values from the clipboard into this spreadsheet.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardPasteValues")]
        public static readonly object ClipboardPasteValues = "ClipboardPasteValues";

        /// <summary>
        /// Pastes the formatting from the clipboard into this spreadsheet.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardPasteFormatting")]
        public static readonly object ClipboardPasteFormatting = "ClipboardPasteFormatting";

        /// <summary>
        /// Pastes the formulas from the clipboard into this spreadsheet.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardPasteFormulas")]
        public static readonly object ClipboardPasteFormulas = "ClipboardPasteFormulas";

        /// <summary>
        /// Pastes a link from the contents of the clipboard into this spreadsheet.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardPasteAsLink")]
        public static readonly object ClipboardPasteAsLink = "ClipboardPasteAsLink";

        /// <summary>
        /// Pastes the contents of the clipboard into this spreadsheet as text.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardPasteAsString")]
        public static readonly object ClipboardPasteAsString = "ClipboardPasteAsString";

        /// <summary>
        /// Replaces sheet with the contents stored in the Clipboard.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardPasteSheet")]
        public static readonly object ClipboardPasteSheet = "ClipboardPasteSheet";

        /// <summary>
        /// Pastes the contents of the clipboard into this spreadsheet as text, skipping hidden rows and columns.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardPasteAsStringSkipHidden")]
        public static readonly object ClipboardPasteAsStringSkipHidden = "ClipboardPasteAsStringSkipHidden";

        #endregion

        #region Editors

        /// <summary>Displays the subeditor of the active cell.</summary>
        [FpDescriptionAttribute("SpreadActions.ShowSubEditor")]
        public static readonly object ShowSubEditor = "ShowSubEditor";

        #endregion

        #region Other cell commands

        /// <summary>Resets the cells in the active selection.</summary>
        [FpDescriptionAttribute("SpreadActions.ClearCell")]
        public static readonly object ClearCell = "ClearCell";

        /// <summary>Sets the cell to the current date and/or time.</summary>
        [FpDescriptionAttribute("SpreadActions.DateTimeNow")]
        public static readonly object DateTimeNow = "DateTimeNow";
      
        /// <summary>Show ComboBox List.</summary>
        [FpDescriptionAttribute("SpreadActions.ComboShowList")]
        public static readonly object ComboShowList = "ComboShowList";
      
        /// <summary>
        /// Show the validation list for the active cell.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.DataValidationShowList")]
        public static readonly object DataValidationShowList = "DataValidationShowList";

        #endregion 

        #region Design Mode (General)

        /// <summary>
        /// Moves the active shape up one pixel.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.MoveShapeUp")]
        public static readonly object MoveShapeUp = "MoveShapeUp";
        /// <summary>
        /// Moves the active shape down one pixel.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.MoveShapeDown")]
        public static readonly object MoveShapeDown = "MoveShapeDown";
        /// <summary>
        /// Moves the active shape left one pixel.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.MoveShapeLeft")]
        public static readonly object MoveShapeLeft = "MoveShapeLeft";
        /// <summary>
        /// Moves the active shape right one pixel.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.MoveShapeRight")]
        public static readonly object MoveShapeRight = "MoveShapeRight";
        /// <summary>
        /// Activates the shape that comes after the current shape in the Z ordering of all shapes within this spreadsheet.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ActivateNextShape")]
        public static readonly object ActivateNextShape = "ActivateNextShape"; 
        /// <summary>
        /// Activates the shape that comes before the current shape in the Z ordering of all shapes within this spreadsheet.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ActivatePreviousShape")]
        public static readonly object ActivatePreviousShape = "ActivatePreviousShape";
        /// <summary>
        /// Increases the width of the active shape.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.IncreaseShapeWidth")]
        public static readonly object IncreaseShapeWidth = "IncreaseShapeWidth";
        /// <summary>
        /// Decreases the width of the active shape.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.DecreaseShapeWidth")]
        public static readonly object DecreaseShapeWidth = "DecreaseShapeWidth";
        /// <summary>
        /// Increases the height of the active shape.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.IncreaseShapeHeight")]
        public static readonly object IncreaseShapeHeight = "IncreaseShapeHeight";
        /// <summary>
        /// Decreases the height of the active shape.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.DecreaseShapeHeight")]
        public static readonly object DecreaseShapeHeight = "DecreaseShapeHeight";

        /// <summary>
        /// Rotates the shape in a clockwise direction.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.RotateShapeClockwise")]
        public static readonly object RotateShapeClockwise = "RotateShapeClockwise";

        /// <summary>
        /// Rotates the shape in a counter clockwise direction.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.RotateShapeCounterClockwise")]
        public static readonly object RotateShapeCounterClockwise = "RotateShapeCounterClockwise";

        /// <summary>
        /// Deletes the selected shape.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.DeleteShape")]
        public static readonly object DeleteShape = "DeleteShape";


        /// <summary>
        /// Copies the selected shape.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardCopyShape")]
        public static readonly object ClipboardCopyShape = "ClipboardCopyShape";

        /// <summary>
        /// Cuts the selected shape.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardCutShape")]
        public static readonly object ClipboardCutShape = "ClipboardCutShape";

        /// <summary>
        /// Pastes the copied or cut shape.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardPasteShape")]
        public static readonly object ClipboardPasteShape = "ClipboardPasteShape";

        /// <summary>
        /// Removes the appearance and contents (formatting and data) of a cell.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ClearSelectedCells")]
        public static readonly object ClearSelectedCells = "ClearSelectedCells";

        /// <summary>
        /// Deactivates the active shape.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.DeactivateShape")]
        public static readonly object DeactivateShape = "DeactivateShape";

        #endregion

        #region Non-Edit Undo

        /// <summary>
        /// This sits in the "Non-Edit Undo" region, but a region groups source only and has no
        /// effect on the value. The string "Undo" is the whole identity of this action. Another
        /// field with the same text would be indistinguishable from it, so the text must stay
        /// unique in this class.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.Undo")]
        public static readonly object Undo = "Undo";

        /// <summary>
        /// This is paired with Undo. It is a separate string, so a binding for one never matches
        /// the other. Its value and description key follow the same name pattern.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.Redo")]
        public static readonly object Redo = "Redo";

        #endregion

        #region Table/Child

        /// <summary>Moves the active child up one pixel.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveChildUp")]
        public static readonly object MoveChildUp = "MoveChildUp";

        /// <summary>Moves the active child down one pixel.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveChildDown")]
        public static readonly object MoveChildDown = "MoveChildDown";

        /// <summary>Moves the active child left one pixel.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveChildLeft")]
        public static readonly object MoveChildLeft = "MoveChildLeft";

        /// <summary>Moves the active child right one pixel.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveChildRight")]
        public static readonly object MoveChildRight = "MoveChildRight";

        /// <summary>Activates the next child in the Z order within this spreadsheet.</summary>
        [FpDescriptionAttribute("SpreadActions.ActivateNextChild")]
        public static readonly object ActivateNextChild = "ActivateNextChild";

        /// <summary>Activates the previous child in the Z order within this spreadsheet.</summary>
        [FpDescriptionAttribute("SpreadActions.ActivatePreviousChild")]
        public static readonly object ActivatePreviousChild = "ActivatePreviousChild";

        /// <summary>Increases the width of the active child.</summary>
        [FpDescriptionAttribute("SpreadActions.IncreaseChildWidth")]
        public static readonly object IncreaseChildWidth = "IncreaseChildWidth";

        /// <summary>Decreases the width of the active child.</summary>
        [FpDescriptionAttribute("SpreadActions.DecreaseChildWidth")]
        public static readonly object DecreaseChildWidth = "DecreaseChildWidth";

        /// <summary>Increases the height of the active child.</summary>
        [FpDescriptionAttribute("SpreadActions.IncreaseChildHeight")]
        public static readonly object IncreaseChildHeight = "IncreaseChildHeight";

        /// <summary>Decreases the height of the active child.</summary>
        [FpDescriptionAttribute("SpreadActions.DecreaseChildHeight")]
        public static readonly object DecreaseChildHeight = "DecreaseChildHeight";


        /// <summary>Deletes the selected child.</summary>
        [FpDescriptionAttribute("SpreadActions.DeleteChild")]
        public static readonly object DeleteChild = "DeleteChild";

        /// <summary>Deactivates the selected child.</summary>
        [FpDescriptionAttribute("SpreadActions.DeactivateChild")]
        public static readonly object DeactivateChild = "DeactivateChild";

        /// <summary>Deletes the contents (data) of the selected cells.</summary>
        [FpDescriptionAttribute("SpreadActions.ClearSelectedCellsData")]
        public static readonly object ClearSelectedCellsData = "ClearSelectedCellsData";

        #endregion


        #region Move/Extend with Data

        /// <summary>Moves focus to the cell in the previous row containing data.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToPreviousRowWithData")]
        public static readonly object MoveToPreviousRowWithData = "MoveToPreviousRowWithData";

        /// <summary>Moves focus to the cell in the next row containing data.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToNextRowWithData")]
        public static readonly object MoveToNextRowWithData = "MoveToNextRowWithData";

        /// <summary>Moves focus to the cell in the previous column containing data.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToPreviousColumnWithData")]
        public static readonly object MoveToPreviousColumnWithData = "MoveToPreviousColumnWithData";

        /// <summary>Moves focus to the cell in the next column containing data.</summary>
        [FpDescriptionAttribute("SpreadActions.MoveToNextColumnWithData")]
        public static readonly object MoveToNextColumnWithData = "MoveToNextColumnWithData";


        /// <summary>Extends the selection to the cell in the previous row containing data.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToPreviousRowWithData")]
        public static readonly object ExtendToPreviousRowWithData = "ExtendToPreviousRowWithData";

        /// <summary>Extends the selection to the cell in the next row containing data.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToNextRowWithData")]
        public static readonly object ExtendToNextRowWithData = "ExtendToNextRowWithData";

        /// <summary>Extends the selection to the cell in the previous column containing data.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToPreviousColumnWithData")]
        public static readonly object ExtendToPreviousColumnWithData = "ExtendToPreviousColumnWithData";

        /// <summary>Extends the selection to the cell in the next column containing data.</summary>
        [FpDescriptionAttribute("SpreadActions.ExtendToNextColumnWithData")]
        public static readonly object ExtendToNextColumnWithData = "ExtendToNextColumnWithData";

        /// <summary>
        /// This sits in the "Move/Extend with Data" region although its name has no "WithData"
        /// part. Its position in the file has no effect on how it compares. The value is the field
        /// name, and the text must not match any other action name.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.MoveToPreviousCellThenControl")]
        public static readonly object MoveToPreviousCellThenControl = "MoveToPreviousCellThenControl";

        /// <summary>
        /// This is the forward counterpart of MoveToPreviousCellThenControl. The two texts differ
        /// only in "Next" and "Previous". Editing one without the other leaves the pair mismatched,
        /// and no compile-time check will catch it.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.MoveToNextCellThenControl")]
        public static readonly object MoveToNextCellThenControl = "MoveToNextCellThenControl";

        #endregion

        #region View Options

        /// <summary>Toggles between a view of the resulting values of formulas and a view of the formulas themselves.</summary>
        [FpDescriptionAttribute("SpreadActions.DisplayFormulas")]
        public static readonly object DisplayFormulas = "DisplayFormulas";

        #endregion

    
        #region Dialogs

        /// <summary>Displays the Format Cells Dialog.</summary>
        [FpDescriptionAttribute("SpreadActions.ShowFormatCellsDialog")]
        public static readonly object ShowFormatCellsDialog = "ShowFormatCellsDialog";

        /// <summary>Displays the Card Dialog.</summary>
        [FpDescriptionAttribute("SpreadActions.ShowCard")]
        public static readonly object ShowCard = "ShowCard";

        /// <summary>Displays the Hyperlink Dialog.</summary>
        [FpDescriptionAttribute("SpreadActions.ShowHyperlinkDialog")]
        public static readonly object ShowHyperlinkDialog = "ShowHyperlinkDialog";

        /// <summary>Displays the Multiple Cell Editor.</summary>
        [FpDescriptionAttribute("SpreadActions.EditMultipleCells")]
        public static readonly object EditMultipleCells = "EditMultipleCells";

        #endregion

        #region Cut/paste/delete (Add-On) Commands

        /// <summary>
        /// Inserts the contents of the clipboard into the selected cells.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ClipboardInsert")]
        public static readonly object ClipboardInsert = "ClipboardInsert";

        /// <summary>
        /// Deletes the selected cells.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.DeleteCells")]
        public static readonly object DeleteCells = "DeleteCells";

        #endregion

        #region Other

        /// <summary>
        /// This is a separate name from SelectSheet, so the two are different actions. A binding to
        /// one never triggers the other, even though both names refer to the sheet. The value and
        /// the description key follow the name pattern.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.SelectEntireTableOrWorksheet")]
        public static readonly object SelectEntireTableOrWorksheet = "SelectEntireTableOrWorksheet";

        /// <summary>Creates a threaded comment in the active cell.</summary>
        [FpDescriptionAttribute("SpreadActions.StartAddingCommentThreaded")]
        public static readonly object StartAddingCommentThreaded = "StartAddingCommentThreaded";
        /// <summary>Deletes the selected threaded comment in the active cell.</summary>
        [FpDescriptionAttribute("SpreadActions.DeleteCommentThreaded")]
        public static readonly object DeleteCommentThreaded = "DeleteCommentThreaded";
        /// <summary>Replies to an existing threaded comment in the active cell.</summary>
        [FpDescriptionAttribute("SpreadActions.StartReplyingToCommentThreaded")]
        public static readonly object StartReplyingToCommentThreaded = "StartReplyingToCommentThreaded";
        /// <summary>Toggles the Insert Function assistance.</summary>
        [FpDescriptionAttribute("SpreadActions.ToggleInsertFunction")]
        public static readonly object ToggleInsertFunction = "ToggleInsertFunction";
        /// <summary>
        /// This is in the general "Other" region. Its string "PasteName" is a separate value from
        /// every Clipboard-prefixed action, so it is not matched by anything bound to
        /// ClipboardPaste or its variants.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.PasteName")]
        public static readonly object PasteName = "PasteName";
        /// <summary>Tells spread to cancel editing a threaded comment.</summary>
        [FpDescriptionAttribute("SpreadActions.CancelCommentThreaded")]
        public static readonly object CancelCommentThreaded = "CancelCommentThreaded";

        /// <summary>Merges the selected cells into one cell and centers the content.</summary>
        [FpDescriptionAttribute("SpreadActions.MergeCellsCenter")]
        public static readonly object MergeCellsCenter = "MergeCellsCenter";

        /// <summary>Merges the selected cells of each row into one cell per row.</summary>
        [FpDescriptionAttribute("SpreadActions.MergeCellsAcross")]
        public static readonly object MergeCellsAcross = "MergeCellsAcross";

        /// <summary>Merges the selected cells into one cell.</summary>
        [FpDescriptionAttribute("SpreadActions.MergeCells")]
        public static readonly object MergeCells = "MergeCells";

        /// <summary>Unmerge the cells.</summary>
        [FpDescriptionAttribute("SpreadActions.UnmergeCells")]
        public static readonly object UnmergeCells = "UnmergeCells";

        /// <summary>
        /// Adds a legacy (unthreaded) comment to the active cell.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.CreateComment")]
        public static readonly object CreateComment = "CreateComment";

        /// <summary>Adds or removes a Total row to or from a table.</summary>
        [FpDescriptionAttribute("SpreadActions.ToggleTableTotalRow")]
        public static readonly object ToggleTableTotalRow = "ToggleTableTotalRow";

        /// <summary>
        /// Recalculates the formulas of the entire workbook.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.CalculateEntireWorkbook")]
        public static readonly object CalculateEntireWorkbook = "CalculateEntireWorkbook";

        /// <summary>
        /// Calculates all formulas on the active sheet to recalculate the formulas.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.CalculateSheet")]
        public static readonly object CalculateSheet = "CalculateSheet";

        /// <summary>
        /// This is one of four FormatsTextAs names: Bold, Underline, Italic and Percent. Each is a
        /// separate string, so every one needs its own binding. The shared prefix means nothing
        /// when values are compared, because only equality of the whole string counts.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.FormatsTextAsBold")]
        public static readonly object FormatsTextAsBold = "FormatsTextAsBold";

        /// <summary>
        /// This is the Underline member of the FormatsTextAs group. Its value and description key
        /// follow the name pattern, and its text must differ from the other three.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.FormatsTextAsUnderline")]
        public static readonly object FormatsTextAsUnderline = "FormatsTextAsUnderline";

        /// <summary>
        /// This is the Italic member of the FormatsTextAs group. Its value and description key
        /// follow the name pattern, and its text must differ from the other three.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.FormatsTextAsItalic")]
        public static readonly object FormatsTextAsItalic = "FormatsTextAsItalic";

        /// <summary>
        /// Converts a range of cells to a table or removes all table style formatting if the range is currently in table format
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.CreateTable")]
        public static readonly object CreateTable = "CreateTable";

        /// <summary>
        /// Cancel Processing
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.CancelProcessing")]
        public static readonly object CancelProcessing = "CancelProcessing";

        /// <summary>
        /// Shows Name Manager
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ShowNameManager")]
        public static readonly object ShowNameManager = "ShowNameManager";

        /// <summary>
        /// Group the selected rows or columns.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.Group")]
        public static readonly object Group = "Group";

        /// <summary>
        /// Ungroup the selected rows or columns.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.Ungroup")]
        public static readonly object Ungroup = "Ungroup";

        /// <summary>
        /// This is the Percent member of the FormatsTextAs group, declared apart from Bold,
        /// Underline and Italic. Declaration order has no effect on the value, so its position can
        /// change without affecting bindings.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.FormatsTextAsPercent")]
        public static readonly object FormatsTextAsPercent = "FormatsTextAsPercent";

        /// <summary>
        /// The string is the field name, like the other Show-prefixed actions such as
        /// ShowFormatCellsDialog and ShowNameManager. Each of those is a separate value, so a
        /// binding picks exactly one of them.
        /// </summary>
        [FpDescriptionAttribute("SpreadActions.ShowActivateSheetDialog")]
        public static readonly object ShowActivateSheetDialog = "ShowActivateSheetDialog";

        #endregion
    }
}
