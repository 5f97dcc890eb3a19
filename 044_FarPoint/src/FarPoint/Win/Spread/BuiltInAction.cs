/*
 * Adjusts a cell range around a merged anchor cell, applies font, color, fill and alignment from a
 * style format to every element of the current selection, and wraps many keyboard, scroll,
 * selection, clipboard and paste operations as small action objects. ApplyStyleFormatLegacy walks
 * the selected ranges. It turns each range into whole columns, whole rows or one cell block and
 * hands each to ApplyFontAndAlignment, which builds a System.Drawing font or color and writes it
 * to that element. It then fills a CellStateEventArgs with the attributes that changed.
 * GetSpanAnchorRange reads only the owner's active sheet and its spans. Each nested action class
 * takes the sender as a SpreadView and forwards to one of its methods, a few after a protection
 * check.
 */
using System;
using System.ComponentModel;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.UI;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        /// <summary>
        /// Represents the built-in SpreadView action.
        /// </summary>
        public partial class BuiltInAction : Action
        {
            /// <summary>
            /// CellRangeにセルの結合が含まれるかどうか判定する。
            /// </summary>
            internal static FarPoint.Win.Spread.Model.CellRange
                GetSpanAnchorRange(FarPoint.Win.Spread.Model.CellRange cellRange, RalraNo owner,
                    bool ignoreRowSpan = false, bool ignoreContainsColumns = false)
            {
                // A null range gives back null rather than throwing, so callers must be ready for
                // a null result.
                if ((object)cellRange == null)
                    return null;

                // Holds the result of the span test further down; it is only assigned on the path
                // where row spans are checked.
                FarPoint.Win.Spread.Model.CellRange cellRangeMarkupCellSpan = null;

                // Row and Column both -1 mark the whole sheet. When columns are not ignored and
                // the owner's Style legacy flag is clear, the range is rewritten to start at
                // column 0 with row -1 and row count -1, spanning the sheet's ColumnCount. For a
                // sheet of 26 columns this gives (-1, 0, -1, 26); because Row is still -1, the
                // check below returns it as is.
                if (cellRange.Row == -1 && cellRange.Column == -1 && !ignoreContainsColumns
                    && (owner.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                {
                    cellRange = new Model.CellRange(-1, 0, -1, owner.ActiveSheet.ColumnCount);
                }


                // The parts are read after the rewrite above, so the tests below see the rewritten
                // range and not the caller's.
                int cellRangeRow = cellRange.Row;
                int cellRangeColumn = cellRange.Column;
                int cellRangeRowCount = cellRange.RowCount;
                int cellRangeColumnCount = cellRange.ColumnCount;


                // A -1 row or column means whole columns or whole rows, which have no single
                // anchor cell, so such ranges pass through untouched.
                if (cellRangeRow == -1 | cellRangeColumn == -1)
                {
                    return cellRange;
                }

                // An anchor at or past the last row or column of the active sheet can't be looked
                // up in Cells, so the range is returned as given before any span is read.
                if (cellRangeRow >= owner.ActiveSheet.RowCount | cellRangeColumn >= owner.ActiveSheet.ColumnCount)
                {
                    return cellRange;
                }

                // Spans are read from the range's top-left cell only; a merge that starts
                // elsewhere inside the range does not affect the result.
                int rowSpan = owner.ActiveSheet.Cells[cellRangeRow, cellRangeColumn].RowSpan;
                int columnSpan = owner.ActiveSheet.Cells[cellRangeRow, cellRangeColumn].ColumnSpan;

                // A span of 1 by 1 means no merge is anchored at this cell.
                if (rowSpan == 1 && columnSpan == 1)
                {   //結合セルじゃない。
                    return cellRange;
                }


                // When the range fits inside the anchor's merge, it collapses to the single anchor
                // cell. Example: the anchor spans 2 rows by 3 columns. A 2 by 2 range, or an exact
                // 2 by 3 one, fits, so (row, column, 1, 1) is returned; a 3 by 1 range exceeds the
                // row span, so the original range comes back.
                if (!ignoreRowSpan)
                {
                    if (cellRangeRowCount <= rowSpan && cellRangeColumnCount <= columnSpan)
                    {   //disable処理
                        cellRangeMarkupCellSpan = new Model.CellRange(cellRangeRow, cellRangeColumn, 1, 1);
                    }
                    else
                    {   //enable処理
                        cellRangeMarkupCellSpan = cellRange;
                    }
                    return cellRangeMarkupCellSpan;
                }
                else
                {   //列ヘッダーから使われる場合は行の結合の判定はしない。
                    // With ignoreRowSpan set, even a merged anchor yields the range unchanged; the
                    // spans read above are not used on this path.
                    return cellRange;
                }
            }

            #region internal

            /// <summary>
            /// Applies the style format legacy.
            /// </summary>
            /// <param name="sheetView">The sheet view.</param>
            /// <param name="styleFormat">The style format.</param>
            /// <param name="increase">The increase.</param>
            [EditorBrowsable( EditorBrowsableState.Never )]
            public static void ApplyStyleFormatLegacy( SheetView sheetView, ref StyleFormat styleFormat,
                bool? increase = null )
            {
                // font_ starts empty and takes a size only the first time a size step needs one,
                // so a single base size, read from the active column, row or cell, is used for
                // every element rather than each element's own font size.
                var font_ = GrapeCity.Spreadsheet.Font.Empty;

                // An empty selection changes no element, but the state notification at the end
                // still runs.
                var cellRanges = GetSelectionRanges( sheetView );

                int cellRangesLength = cellRanges.Length;
                for( int i = 0; i < cellRangesLength; i++ )
                {
                    var cellRange = cellRanges[i];

                    // Row -1 marks whole columns, and each column is styled on its own. Example:
                    // Column 2 with ColumnCount 3 styles columns 2, 3 and 4.
                    if( cellRange.Row == -1 )
                    {
                        for( int j = cellRange.Column; j < cellRange.Column + cellRange.ColumnCount; j++ )
                        {
                            if( increase != null )
                            {
                                if( font_.IsEmpty() )
                                {
                                    // The size source is the column at ActiveColumnIndex, not
                                    // column j, so every selected column steps from the same size.
                                    font_.Size = GetObjectFont( sheetView, sheetView.Columns[sheetView.ActiveColumnIndex] ).Size;
                                }
                                // styleFormat is passed by ref, so this replacement also reaches
                                // the caller: after a size step the caller holds an otherwise
                                // empty format whose font carries only the base size.
                                styleFormat = StyleFormat.Empty;
                                styleFormat.Font = font_;
                            }
                            ApplyFontAndAlignment( sheetView, sheetView.Columns[j], styleFormat, increase );
                        }
                    }
                    else if( cellRange.Column == -1 )
                    {
                        // Column -1 marks whole rows, handled the same way as columns above, with
                        // the row at ActiveRowIndex as the size source.
                        for( int j = cellRange.Row; j < cellRange.Row + cellRange.RowCount; j++ )
                        {
                            if( increase != null )
                            {
                                if( font_.IsEmpty() )
                                {
                                    font_.Size = GetObjectFont( sheetView, sheetView.Rows[sheetView.ActiveRowIndex] ).Size;
                                }
                                styleFormat = StyleFormat.Empty;
                                styleFormat.Font = font_;
                            }
                            ApplyFontAndAlignment( sheetView, sheetView.Rows[j], styleFormat, increase );
                        }
                    }
                    else
                    {
                        // A range with both indexes set is styled as one block. The four-index
                        // indexer takes first and last row and column, so Row 1, Column 2,
                        // RowCount 3, ColumnCount 2 covers rows 1 to 3 and columns 2 to 3.
                        var cell = sheetView.Cells[
                            cellRange.Row, 
                            cellRange.Column, 
                            cellRange.Row + cellRange.RowCount - 1, 
                            cellRange.Column + cellRange.ColumnCount - 1 ];

                        if( increase != null )
                        {
                            if( font_.IsEmpty() )
                            {
                                // The size source here is the active cell, whichever block is
                                // being styled.
                                font_.Size = GetObjectFont( sheetView, sheetView.Cells[sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex] ).Size;
                            }
                            styleFormat = StyleFormat.Empty;
                            styleFormat.Font = font_;
                        }
                        ApplyFontAndAlignment( sheetView, cell, styleFormat, increase );
                    }
                }

                // The event args are built from the final styleFormat after every element is done,
                // so on a size step they describe the replaced format rather than the caller's
                // original one.
                var stateArg = new GrapeCity.Spreadsheet.UI.CellStateEventArgs();
                if( increase != null )
                {
                    // A size step reports only the Size attribute.
                    stateArg.Font = FontAttributes.Size;
                }
                else
                {
                    // An empty format leaves stateArg at its defaults, so no attribute is
                    // reported.
                    if( !styleFormat.IsEmpty() )
                    {
                        // Font attributes take precedence. When the font part is set, alignment is
                        // not reported even if it is also set, and a font color is never reported
                        // by this method.
                        if (!styleFormat.Font.IsEmpty()) 
                        {
                            if( styleFormat.Font.IsSet(FontAttributes.Name) )
                            {
                                stateArg.Font |= FontAttributes.Name;
                            }
                            if( styleFormat.Font.IsSet(FontAttributes.Size) )
                            {
                                stateArg.Font |= FontAttributes.Size;
                            }
                            if (styleFormat.Font.IsSet(FontAttributes.Bold)) 
                            {
                                stateArg.Font |= FontAttributes.Bold;
                            }
                            if (styleFormat.Font.IsSet(FontAttributes.Italic)) 
                            {
                                stateArg.Font |= FontAttributes.Italic;
                            }
                            if (styleFormat.Font.IsSet(FontAttributes.Underline)) 
                            {
                                stateArg.Font |= FontAttributes.Underline;
                            }
                        }
                        else 
                        {
                            // Only the first set alignment attribute is reported, in the order
                            // horizontal, vertical, wrap, which is the same single attribute that
                            // ApplyFontAndAlignment applies.
                            var alignment = styleFormat.Alignment;
                            if (alignment.IsSet(AlignmentAttributes.HAlignment)) 
                            {
                                stateArg.Alignment |= AlignmentAttributes.HAlignment;
                            }
                            else if (alignment.IsSet(AlignmentAttributes.VAlignment)) 
                            {
                                stateArg.Alignment |= AlignmentAttributes.VAlignment;
                            }
                            else if (alignment.IsSet(AlignmentAttributes.WrapText))
                            {
                                stateArg.Alignment |= AlignmentAttributes.WrapText;
                            }
                        }
                    }
                }

                // The args are passed to m_ns on the sheet view's RalraNo only when m_nt returns
                // true; otherwise nothing further happens.
                var ralrano = sheetView.RalraNo;
                if (ralrano.m_nt()) 
                {
                    ralrano.m_ns(stateArg);
                }
            }   //end of method ApplyStyleFormatLegacy.

            /// <summary>
            /// Writes one format to one element, which is a Cell block, a Column or a Row.
            /// increaseColor is a three-way switch: null writes the font, false writes the
            /// foreground color, true writes the background color. So a format that sets a color
            /// writes no font change even when it also sets bold, and a fill set beside a font
            /// color wins because it runs later and overwrites color. Alignment is applied
            /// afterwards whatever that switch is.
            /// </summary>
            private static void ApplyFontAndAlignment(SheetView sheetView, object element, StyleFormat styleFormat, bool? increase = null)
            {
                // The workbook is used only to resolve colors through its ColorManager.
                var workbook = sheetView.Worksheet.SpreadBook;
                System.Drawing.Font font;

                // Starting from the element's current font means attributes the format leaves
                // unset keep their present value.
                font = GetObjectFont( sheetView, element );
                bool? increaseColor = null;

                System.Drawing.Color color = System.Drawing.Color.Empty;
                if( !styleFormat.Font.IsEmpty() )
                {
                    // This constructor takes a family name and size only, so the new font has
                    // regular style; bold, italic and underline come back only if the flags below
                    // set them.
                    if( styleFormat.Font.IsSet( FontAttributes.Name ) )
                    {
                        font = new System.Drawing.Font( styleFormat.Font.Name, font.Size );
                    }
                    if( styleFormat.Font.IsSet( FontAttributes.Size ) )
                    {
                        // A size step moves by one point from the format's size, which the caller
                        // set to the active element's size, not this element's.
                        if( increase != null )
                        {
                            var sign = ( bool )increase ? 1 : -1;
                            // Rounding differs by direction. Up from 10.5: 11.5 rounds to even,
                            // giving 12. Down from 10.5: 9.5 rounds away from zero, giving 10.
                            // Stepping down from 1 gives 0, which Math.Max raises back to 1.
                            var fontSize = Math.Max( 1.0d, Math.Round( styleFormat.Font.Size + sign, sign < 0 ? MidpointRounding.AwayFromZero : MidpointRounding.ToEven ) );
                            font = new System.Drawing.Font( font.FontFamily, ( float )fontSize, font.Style );
                        }
                        else
                        {
                            // An explicit size keeps the current family and style.
                            font = new System.Drawing.Font( font.FontFamily, ( float )styleFormat.Font.Size, font.Style );
                        }
                    }
                    // Each flag rebuilds the font from the one made so far, so the name, size and
                    // style changes above stack; true adds bold and false removes it.
                    if( styleFormat.Font.IsSet( FontAttributes.Bold ) )
                    {
                        if( styleFormat.Font.Bold )
                        {
                            font = new System.Drawing.Font( font, font.Style | System.Drawing.FontStyle.Bold );
                        }
                        else
                        {
                            font = new System.Drawing.Font( font, font.Style & ~System.Drawing.FontStyle.Bold );
                        }
                    }
                    if( styleFormat.Font.IsSet( FontAttributes.Italic ) )
                    {
                        if( styleFormat.Font.Italic )
                        {
                            font = new System.Drawing.Font( font, font.Style | System.Drawing.FontStyle.Italic );
                        }
                        else
                        {
                            font = new System.Drawing.Font( font, font.Style & ~System.Drawing.FontStyle.Italic );
                        }
                    }
                    if( styleFormat.Font.IsSet( FontAttributes.Underline ) )
                    {
                        // Only UnderlineStyle.Single turns underline on; every other style value
                        // removes it.
                        if( styleFormat.Font.Underline == UnderlineStyle.Single )
                        {
                            font = new System.Drawing.Font( font, font.Style | System.Drawing.FontStyle.Underline );
                        }
                        else
                        {
                            font = new System.Drawing.Font( font, font.Style & ~System.Drawing.FontStyle.Underline );
                        }
                    }
                    if( styleFormat.Font.IsSet( FontAttributes.Color ) )
                    {
                        // false selects the foreground color in the write-out below.
                        increaseColor = false;

                        // An empty color in the format leaves Color.Empty, which clears the
                        // element's foreground color when written.
                        color = System.Drawing.Color.Empty;
                        GrapeCity.Spreadsheet.Color textColor = styleFormat.Font.Color;
                        if( !textColor.IsEmpty() )
                        {
                            // The format's color is resolved to ARGB through the workbook set's
                            // ColorManager, then converted to System.Drawing.Color through its
                            // integer ARGB value.
                            textColor = ( ( GrapeCity.Spreadsheet.WorkbookBase )workbook ).WorkbookSet.ColorManager.ToArgbColor( workbook, styleFormat.Font.Color );
                            color = System.Drawing.Color.FromArgb( textColor.ToArgb() );
                        }
                    }
                }
                var fill = styleFormat.Fill;
                if( !fill.IsEmpty() )
                {
                    // true selects the background color and overrides any font color chosen above,
                    // since the same color variable is reused.
                    increaseColor = true;

                    var fill_ = styleFormat.Fill;
                    // As with the font color, an empty background color writes Color.Empty and
                    // clears the back color.
                    color = System.Drawing.Color.Empty;
                    GrapeCity.Spreadsheet.Color backgroundColor = fill_.BackgroundColor;
                    if (!backgroundColor.IsEmpty()) 
                    {
                        backgroundColor = ( ( GrapeCity.Spreadsheet.WorkbookBase )workbook ).WorkbookSet.ColorManager.ToArgbColor( workbook, fill_.BackgroundColor );
                        color = System.Drawing.Color.FromArgb( backgroundColor.ToArgb() );
                    }
                }
                // Each of the callers in this document passes a Cell, a Column or a Row, so one of
                // these three casts succeeds.
                var cell = element as FarPoint.Win.Spread.Cell;
                if( cell != null )
                {
                    if( increaseColor != null )
                    {
                        if( ( bool )increaseColor )
                        {
                            cell.BackColor = color;
                        }
                        else
                        {
                            cell.ForeColor = color;
                        }
                    }
                    else
                    {
                        // The font is written only when the format set no font color and no fill.
                        cell.Font = font;
                    }
                }
                //Column
                var column = element as FarPoint.Win.Spread.Column;
                // Columns get the same three-way write as cells.
                if( column != null )
                {
                    if( increaseColor != null )
                    {
                        if( ( bool )increaseColor )
                        {
                            column.BackColor = color;
                        }
                        else
                        {
                            column.ForeColor = color;
                        }
                    }
                    else
                    {
                        column.Font = font;
                    }
                }
                //Row
                var row = element as FarPoint.Win.Spread.Row;
                // Rows get the same three-way write as cells and columns.
                if( row != null )
                {
                    if( increaseColor != null )
                    {
                        if( ( bool )increaseColor )
                        {
                            row.BackColor = color;
                        }
                        else
                        {
                            row.ForeColor = color;
                        }
                    }
                    else
                    {
                        row.Font = font;
                    }
                }


                // Alignment is applied whether a font or a color was written above.
                if( !styleFormat.Alignment.IsEmpty() )
                {
                    var alignment = styleFormat.Alignment;

                    // Only one alignment attribute is applied per call, tried in the order
                    // horizontal, vertical, wrap, so a format setting both horizontal and vertical
                    // applies only horizontal.
                    if (alignment.IsSet(AlignmentAttributes.HAlignment)) 
                    {
                        // Horizontal values are cast directly, so both enums are taken to share
                        // integer values.
                        CellHorizontalAlignment hAlignment = (CellHorizontalAlignment)alignment.HAlignment;
                        if (cell != null) 
                        {
                            cell.HorizontalAlignment = hAlignment;
                        }
                        else if( column != null )
                        {
                            column.HorizontalAlignment = hAlignment;
                        }
                        else if( row != null )
                        {
                            row.HorizontalAlignment = hAlignment;
                        }
                    }
                    else if (alignment.IsSet(AlignmentAttributes.VAlignment)) 
                    {
                        // Vertical values are shifted by one when cast: library value n becomes
                        // CellVerticalAlignment value n+1, so 0 maps to 1.
                        CellVerticalAlignment vAlignment = (CellVerticalAlignment)((int)(alignment.VAlignment) + 1);
                        if (cell != null) 
                        {
                            cell.VerticalAlignment = vAlignment;
                        }
                        else if (column != null)
                        {
                            column.VerticalAlignment = vAlignment;
                        }
                        else if (row != null)
                        {
                            row.VerticalAlignment = vAlignment;
                        }
                    }
                    else if (alignment.IsSet(AlignmentAttributes.WrapText)) 
                    {
                        // Wrap is set only when the element itself implements IWordWrapSupport;
                        // otherwise the attribute is skipped without error.
                        var wordWrapSupport = element as FarPoint.Win.Spread.CellType.IWordWrapSupport;
                        if( wordWrapSupport != null )
                        {
                            wordWrapSupport.WordWrap = alignment.WrapText;
                        }
                    }
                }
            }
            #endregion

            /// <summary>
            /// CommandsType to ActionsType Map
            /// </summary>
            [EditorBrowsable( EditorBrowsableState.Never )]
            public enum Actions
            {
                /// <summary>
                /// 'ShowFormatCellsDialog'
                /// </summary>
                ShowFormatCellsDialog,
                /// <summary>
                /// 'ShowHyperlinkDialog'
                /// </summary>
                ShowHyperlinkDialog,
                /// <summary>
                /// 'DisplayFormulas'
                /// </summary>
                DisplayFormulas,
                /// <summary>
                /// 'ShowCard'
                /// </summary>
                ShowCard,
                /// <summary>
                /// 'SelectEntireTableOrWorksheet'
                /// </summary>
                SelectEntireTableOrWorksheet,
                /// <summary>
                /// 'StartAddingCommentThreaded'
                /// </summary>
                StartAddingCommentThreaded,
                /// <summary>
                /// 'CancelCommentThreaded'
                /// </summary>
                CancelCommentThreaded,
                /// <summary>
                /// 'StartReplyingToCommentThreaded'
                /// </summary>
                StartReplyingToCommentThreaded,
                /// <summary>
                /// 'ToggleInsertFunction'
                /// </summary>
                ToggleInsertFunction,
                /// <summary>
                /// 'PasteName'
                /// </summary>
                PasteName,
                /// <summary>
                /// 'MergeCellsCenter'
                /// </summary>
                MergeCellsCenter,
                /// <summary>
                /// 'MergeCellsAcross'
                /// </summary>
                MergeCellsAcross,
                /// <summary>
                /// 'MergeCells'
                /// </summary>
                MergeCells,
                /// <summary>
                /// 'UnmergeCells'
                /// </summary>
                UnmergeCells,
                /// <summary>
                /// 'CreateCommentThreaded'
                /// </summary>
                CreateCommentThreaded,
                /// <summary>
                /// 'HideSheet'
                /// </summary>
                HideSheet,
                /// <summary>
                /// 'UnhideSheets'
                /// </summary>
                UnhideSheets,
                /// <summary>
                /// 'DeleteSheet'
                /// </summary>
                DeleteSheet,
                /// <summary>
                /// 'AutoFitRows'
                /// </summary>
                AutoFitRows,
                /// <summary>
                /// 'AutoFitColumns'
                /// </summary>
                AutoFitColumns,
                /// <summary>
                /// 'ZoomToSelections'
                /// </summary>
                ZoomToSelections,
                /// <summary>
                /// 'ToggleTableTotalRow'
                /// </summary>
                ToggleTableTotalRow,
                /// <summary>
                /// 'CalculateEntireWorkbook'
                /// </summary>
                CalculateEntireWorkbook,
                /// <summary>
                /// 'CalculateSheet'
                /// </summary>
                CalculateSheet,
                /// <summary>
                /// 'FormatCell'
                /// </summary>
                FormatCell,
                /// <summary>
                /// 'CreateTable'
                /// </summary>
                CreateTable,
                /// <summary>
                /// 'ShowNameManager'
                /// </summary>
                ShowNameManager,
                /// <summary>
                /// 'StartCommentEditing'
                /// </summary>
                StartCommentEditing,
                /// <summary>
                /// 'ShowActivateSheetDialog'
                /// </summary>
                ShowActivateSheetDialog
            }
        }
    }
}
namespace FarPoint.Win.Spread
{
  public partial class SpreadView
  {
    /// <summary>
    /// Ends the cell anchor through DeactivateCellAnchor instead of moving the active cell.
    /// </summary>
    private class MoveToLastCellAction : Action
    {
      /// <summary>
      /// Each Action subclass here passes false to the base constructor; the ActivatableAction
      /// subclasses further down take no constructor argument.
      /// </summary>
      public MoveToLastCellAction() : base(false)
      {}

      /// <summary>
      /// The sender is cast directly, so a sender that is not a SpreadView throws
      /// InvalidCastException; most actions below share this.
      /// </summary>
      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).DeactivateCellAnchor();
      }
    }

    /// <summary>
    /// Moves to the last non-empty cell through MoveToLastNonEmptyCell.
    /// </summary>
    private class MoveToLastCellWithDataAction : Action
    {
      public MoveToLastCellWithDataAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).MoveToLastNonEmptyCell();
      }
    }

    /// <summary>
    /// Switches to the previous sheet through NavigatePreviousSheet.
    /// </summary>
    private class MoveToPreviousSheetAction : Action
    {
      public MoveToPreviousSheetAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).NavigatePreviousSheet();
      }
    }

    /// <summary>
    /// Switches to the next sheet through NavigateNextSheet.
    /// </summary>
    private class MoveToNextSheetAction : Action
    {
      public MoveToNextSheetAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).NavigateNextSheet();
      }
    }

    /// <summary>
    /// Forwards to TryMoveUp on the view.
    /// </summary>
    private class ExtendToPreviousRowAction : Action
    {
      public ExtendToPreviousRowAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).TryMoveUp();
      }
    }

    /// <summary>
    /// Forwards to TryMoveDown on the view.
    /// </summary>
    private class ExtendToNextRowAction : Action
    {
      public ExtendToNextRowAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).TryMoveDown();
      }
    }

    /// <summary>
    /// Forwards to TryMoveLeft on the view.
    /// </summary>
    private class ExtendToPreviousColumnAction : Action
    {
      public ExtendToPreviousColumnAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).TryMoveLeft();
      }
    }

    /// <summary>
    /// Forwards to TryMoveRight on the view.
    /// </summary>
    private class ExtendToNextColumnAction : Action
    {
      public ExtendToNextColumnAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).TryMoveRight();
      }
    }

    /// <summary>
    /// Forwards to TryTabForward on the view.
    /// </summary>
    private class ExtendToPreviousColumnVisualAction : Action
    {
      public ExtendToPreviousColumnVisualAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).TryTabForward();
      }
    }

    /// <summary>
    /// Forwards to TryTabBackward on the view.
    /// </summary>
    private class ExtendToNextColumnVisualAction : Action
    {
      public ExtendToNextColumnVisualAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).TryTabBackward();
      }
    }

    /// <summary>
    /// Forwards to TryPageUp on the view.
    /// </summary>
    private class ExtendToPreviousPageOfRowsAction : Action
    {
      public ExtendToPreviousPageOfRowsAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).TryPageUp();
      }
    }

    /// <summary>
    /// Forwards to TryPageDown on the view.
    /// </summary>
    private class ExtendToNextPageOfRowsAction : Action
    {
      public ExtendToNextPageOfRowsAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).TryPageDown();
      }
    }

    /// <summary>
    /// Forwards to TryPageLeft on the view.
    /// </summary>
    private class ExtendToPreviousPageOfColumnsAction : Action
    {
      public ExtendToPreviousPageOfColumnsAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).TryPageLeft();
      }
    }

    /// <summary>
    /// Forwards to TryPageRight on the view.
    /// </summary>
    private class ExtendToNextPageOfColumnsAction : Action
    {
      public ExtendToNextPageOfColumnsAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).TryPageRight();
      }
    }

    /// <summary>
    /// Forwards to TryMoveToFirstRow on the view.
    /// </summary>
    private class ExtendToFirstRowAction : Action
    {
      public ExtendToFirstRowAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).TryMoveToFirstRow();
      }
    }

    /// <summary>
    /// Forwards to TryMoveToLastRow on the view.
    /// </summary>
    private class ExtendToLastRowAction : Action
    {
      public ExtendToLastRowAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).TryMoveToLastRow();
      }
    }

    /// <summary>
    /// Forwards to TryMoveToLastNonEmptyRow on the view.
    /// </summary>
    private class ExtendToLastRowWithDataAction : Action
    {
      public ExtendToLastRowWithDataAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).TryMoveToLastNonEmptyRow();
      }
    }

    /// <summary>
    /// Forwards to TryMoveToFirstColumn on the view.
    /// </summary>
    private class ExtendToFirstColumnAction : Action
    {
      public ExtendToFirstColumnAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).TryMoveToFirstColumn();
      }
    }

    /// <summary>
    /// Forwards to TryMoveToLastColumn on the view.
    /// </summary>
    private class ExtendToLastColumnAction : Action
    {
      public ExtendToLastColumnAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).TryMoveToLastColumn();
      }
    }

    /// <summary>
    /// Forwards to TryMoveToLastNonEmptyColumn on the view.
    /// </summary>
    private class ExtendToLastColumnWithDataAction : Action
    {
      public ExtendToLastColumnWithDataAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).TryMoveToLastNonEmptyColumn();
      }
    }

    /// <summary>
    /// Forwards to TryMoveToTopLeft on the view.
    /// </summary>
    private class ExtendToFirstCellAction : Action
    {
      public ExtendToFirstCellAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).TryMoveToTopLeft();
      }
    }

    /// <summary>
    /// Forwards to TryMoveToBottomRight on the view.
    /// </summary>
    private class ExtendToLastCellAction : Action
    {
      public ExtendToLastCellAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).TryMoveToBottomRight();
      }
    }

    /// <summary>
    /// Forwards to TryMoveToLastNonEmptyCell on the view.
    /// </summary>
    private class ExtendToLastCellWithDataAction : Action
    {
      public ExtendToLastCellWithDataAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).TryMoveToLastNonEmptyCell();
      }
    }

    /// <summary>
    /// Scrolls the viewport up one row through ScrollViewportUpRow.
    /// </summary>
    private class ScrollToPreviousRowAction : Action
    {
      public ScrollToPreviousRowAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ScrollViewportUpRow();
      }
    }

    /// <summary>
    /// Scrolls the viewport down one row through ScrollViewportDownRow.
    /// </summary>
    private class ScrollToNextRowAction : Action
    {
      public ScrollToNextRowAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ScrollViewportDownRow();
      }
    }

    /// <summary>
    /// Scrolls the viewport left one column through ScrollViewportLeftColumn.
    /// </summary>
    private class ScrollToPreviousColumnAction : Action
    {
      public ScrollToPreviousColumnAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ScrollViewportLeftColumn();
      }
    }

    /// <summary>
    /// Scrolls the viewport right one column through ScrollViewportRightColumn.
    /// </summary>
    private class ScrollToNextColumnAction : Action
    {
      public ScrollToNextColumnAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ScrollViewportRightColumn();
      }
    }

    /// <summary>
    /// Forwards to ScrollLeftToVisibleColumn on the view.
    /// </summary>
    private class ScrollToPreviousColumnVisualAction : Action
    {
      public ScrollToPreviousColumnVisualAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ScrollLeftToVisibleColumn();
      }
    }

    /// <summary>
    /// Forwards to ScrollRightToVisibleColumn on the view.
    /// </summary>
    private class ScrollToNextColumnVisualAction : Action
    {
      public ScrollToNextColumnVisualAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ScrollRightToVisibleColumn();
      }
    }

    /// <summary>
    /// Scrolls up by the viewport height through ScrollViewportUpByHeight.
    /// </summary>
    private class ScrollToPreviousPageOfRowsAction : Action
    {
      public ScrollToPreviousPageOfRowsAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ScrollViewportUpByHeight();
      }
    }

    /// <summary>
    /// Scrolls down by the viewport height through ScrollViewportDownByHeight.
    /// </summary>
    private class ScrollToNextPageOfRowsAction : Action
    {
      public ScrollToNextPageOfRowsAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ScrollViewportDownByHeight();
      }
    }

    /// <summary>
    /// Scrolls left by the viewport width through ScrollViewportLeftByWidth.
    /// </summary>
    private class ScrollToPreviousPageOfColumnsAction : Action
    {
      public ScrollToPreviousPageOfColumnsAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ScrollViewportLeftByWidth();
      }
    }

    /// <summary>
    /// Scrolls right by the viewport width through ScrollViewportRightByWidth.
    /// </summary>
    private class ScrollToNextPageOfColumnsAction : Action
    {
      public ScrollToNextPageOfColumnsAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ScrollViewportRightByWidth();
      }
    }

    /// <summary>
    /// Forwards to ScrollViewportToTop on the view.
    /// </summary>
    private class ScrollToFirstRowAction : Action
    {
      public ScrollToFirstRowAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ScrollViewportToTop();
      }
    }

    /// <summary>
    /// Forwards to ScrollViewportToBottom on the view.
    /// </summary>
    private class ScrollToLastRowAction : Action
    {
      public ScrollToLastRowAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ScrollViewportToBottom();
      }
    }

    /// <summary>
    /// Forwards to ScrollViewportToLastNonEmptyRow on the view.
    /// </summary>
    private class ScrollToLastRowWithDataAction : Action
    {
      public ScrollToLastRowWithDataAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ScrollViewportToLastNonEmptyRow();
      }
    }

    /// <summary>
    /// Forwards to ScrollViewportToLeft on the view.
    /// </summary>
    private class ScrollToFirstColumnAction : Action
    {
      public ScrollToFirstColumnAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ScrollViewportToLeft();
      }
    }

    /// <summary>
    /// Forwards to ScrollViewportToRight on the view.
    /// </summary>
    private class ScrollToLastColumnAction : Action
    {
      public ScrollToLastColumnAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ScrollViewportToRight();
      }
    }

    /// <summary>
    /// Forwards to ScrollViewportToLastNonEmptyColumn on the view.
    /// </summary>
    private class ScrollToLastColumnWithDataAction : Action
    {
      public ScrollToLastColumnWithDataAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ScrollViewportToLastNonEmptyColumn();
      }
    }

    /// <summary>
    /// Forwards to ScrollViewportToOrigin on the view.
    /// </summary>
    private class ScrollToFirstCellAction : Action
    {
      public ScrollToFirstCellAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ScrollViewportToOrigin();
      }
    }

    /// <summary>
    /// Forwards to ScrollViewportToLastCell on the view.
    /// </summary>
    private class ScrollToLastCellAction : Action
    {
      public ScrollToLastCellAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ScrollViewportToLastCell();
      }
    }

    /// <summary>
    /// Forwards to ScrollViewportToLastNonEmptyCell on the view.
    /// </summary>
    private class ScrollToLastCellWithDataAction : Action
    {
      public ScrollToLastCellWithDataAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ScrollViewportToLastNonEmptyCell();
      }
    }

    /// <summary>
    /// Moves the row up through MoveRowUp, after checking the sheet's insert lock.
    /// </summary>
    private class MoveToPreviousItemAction : Action
    {
      public MoveToPreviousItemAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        FarPoint.Win.Spread.SpreadView view = ( FarPoint.Win.Spread.SpreadView )sender;
        // The worksheet comes from the view's current sheet view and is read only for the
        // protection check.
        SpreadWorksheetAdapter worksheet = view.GetSheetView().Worksheet;
        // The insert-lock check runs only while this action is Enabled and the workbook's
        // effective legacy behaviors lack Protect. If IsEditAllowed denies Insert, the method
        // returns and the row stays put. When Enabled is false or the Protect flag is set,
        // MoveRowUp runs without any check.
        if (Enabled)
        {
          if ((worksheet.SpreadBook.EffectiveLegacyBehaviors & LegacyBehaviors.Protect) == 0)
          {
            if (!IsEditAllowed( worksheet, GrapeCity.Spreadsheet.WorksheetLocks.Insert ))
            {
              return;
            }
          }
        }
        ((FarPoint.Win.Spread.SpreadView)sender).MoveRowUp();
      }
    }

    /// <summary>
    /// Moves the row down through MoveRowDown, gated by the same insert-lock check as the
    /// previous-item action.
    /// </summary>
    private class MoveToNextItemAction : Action
    {
      public MoveToNextItemAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        FarPoint.Win.Spread.SpreadView view = ( FarPoint.Win.Spread.SpreadView )sender;
        SpreadWorksheetAdapter worksheet = view.GetSheetView().Worksheet;
        // The same gate as above: only an Enabled action without the Protect legacy flag consults
        // IsEditAllowed, and a denied Insert skips the move.
        if (Enabled)
        {
          if ((worksheet.SpreadBook.EffectiveLegacyBehaviors & LegacyBehaviors.Protect) == 0)
          {
            if (!IsEditAllowed( worksheet, GrapeCity.Spreadsheet.WorksheetLocks.Insert ))
            {
              return;
            }
          }
        }
        ((FarPoint.Win.Spread.SpreadView)sender).MoveRowDown();
      }
    }

    /// <summary>
    /// Forwards to PageUpRows on the view.
    /// </summary>
    private class MoveToPreviousPageOfItemsAction : Action
    {
      public MoveToPreviousPageOfItemsAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).PageUpRows();
      }
    }

    /// <summary>
    /// Forwards to PageDownRows on the view.
    /// </summary>
    private class MoveToNextPageOfItemsAction : Action
    {
      public MoveToNextPageOfItemsAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).PageDownRows();
      }
    }

    /// <summary>
    /// Moves to the first row of the selection through MoveToFirstRowInSelection.
    /// </summary>
    private class MoveToFirstItemAction : Action
    {
      public MoveToFirstItemAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).MoveToFirstRowInSelection();
      }
    }

    /// <summary>
    /// Moves to the last row of the selection through MoveToLastRowInSelection.
    /// </summary>
    private class MoveToLastItemAction : Action
    {
      public MoveToLastItemAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).MoveToLastRowInSelection();
      }
    }

    /// <summary>
    /// Moves to the last non-empty row of the selection through MoveToLastNonEmptyRowInSelection.
    /// </summary>
    private class MoveToLastItemWithDataAction : Action
    {
      public MoveToLastItemWithDataAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).MoveToLastNonEmptyRowInSelection();
      }
    }

    /// <summary>
    /// Forwards to ExtendRowUp on the view.
    /// </summary>
    private class ExtendToPreviousItemAction : Action
    {
      public ExtendToPreviousItemAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ExtendRowUp();
      }
    }

    /// <summary>
    /// Forwards to ExtendRowDown on the view.
    /// </summary>
    private class ExtendToNextItemAction : Action
    {
      public ExtendToNextItemAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ExtendRowDown();
      }
    }

    /// <summary>
    /// Forwards to ExtendPageUpRows on the view.
    /// </summary>
    private class ExtendToPreviousPageOfItemsAction : Action
    {
      public ExtendToPreviousPageOfItemsAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ExtendPageUpRows();
      }
    }

    /// <summary>
    /// Forwards to ExtendPageDownRows on the view.
    /// </summary>
    private class ExtendToNextPageOfItemsAction : Action
    {
      public ExtendToNextPageOfItemsAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ExtendPageDownRows();
      }
    }

    /// <summary>
    /// Forwards to ExtendToFirstRow on the view.
    /// </summary>
    private class ExtendToFirstItemAction : Action
    {
      public ExtendToFirstItemAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ExtendToFirstRow();
      }
    }

    /// <summary>
    /// Forwards to ExtendToLastRow on the view.
    /// </summary>
    private class ExtendToLastItemAction : Action
    {
      public ExtendToLastItemAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ExtendToLastRow();
      }
    }

    /// <summary>
    /// Forwards to ExtendToLastNonEmptyRow on the view.
    /// </summary>
    private class ExtendToLastItemWithDataAction : Action
    {
      public ExtendToLastItemWithDataAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ExtendToLastNonEmptyRow();
      }
    }

    /// <summary>
    /// Forwards to MoveUpRowAfterReset on the view.
    /// </summary>
    private class SelectPreviousItemAction : Action
    {
      public SelectPreviousItemAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).MoveUpRowAfterReset();
      }
    }

    /// <summary>
    /// Forwards to MoveDownRowAfterReset on the view.
    /// </summary>
    private class SelectNextItemAction : Action
    {
      public SelectNextItemAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).MoveDownRowAfterReset();
      }
    }

    /// <summary>
    /// Forwards to PageUpRows2 on the view.
    /// </summary>
    private class SelectPreviousPageOfItemsAction : Action
    {
      public SelectPreviousPageOfItemsAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).PageUpRows2();
      }
    }

    /// <summary>
    /// Forwards to PageDownRows2 on the view.
    /// </summary>
    private class SelectNextPageOfItemsAction : Action
    {
      public SelectNextPageOfItemsAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).PageDownRows2();
      }
    }

    /// <summary>
    /// Forwards to MoveToFirstRow on the view.
    /// </summary>
    private class SelectFirstItemAction : Action
    {
      public SelectFirstItemAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).MoveToFirstRow();
      }
    }

    /// <summary>
    /// Forwards to MoveToLastRow on the view.
    /// </summary>
    private class SelectLastItemAction : Action
    {
      public SelectLastItemAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).MoveToLastRow();
      }
    }

    /// <summary>
    /// Forwards to MoveToLastNonEmptyRow2 on the view.
    /// </summary>
    private class SelectLastItemWithDataAction : Action
    {
      public SelectLastItemWithDataAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).MoveToLastNonEmptyRow2();
      }
    }

    /// <summary>
    /// Runs ExtendToFirstRow2 behind the same insert-lock gate used by the item move actions.
    /// </summary>
    private class ProtectedSheetCommandCq : Action
    {
      public ProtectedSheetCommandCq() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        FarPoint.Win.Spread.SpreadView view = ( FarPoint.Win.Spread.SpreadView )sender;
        SpreadWorksheetAdapter worksheet = view.GetSheetView().Worksheet;
        // Only an Enabled action without the Protect legacy flag consults IsEditAllowed for
        // Insert; a denial returns before ExtendToFirstRow2 runs.
        if (Enabled)
        {
          if ((worksheet.SpreadBook.EffectiveLegacyBehaviors & LegacyBehaviors.Protect) == 0)
          {
            if (!IsEditAllowed( worksheet, GrapeCity.Spreadsheet.WorksheetLocks.Insert ))
            {
              return;
            }
          }
        }
        ((FarPoint.Win.Spread.SpreadView)sender).ExtendToFirstRow2();
      }
    }

    /// <summary>
    /// Selects the current row through SelectCurrentRow.
    /// </summary>
    private class SelectRowAction : Action
    {
      public SelectRowAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).SelectCurrentRow();
      }
    }

    /// <summary>
    /// Selects the current column through SelectCurrentColumn.
    /// </summary>
    private class SelectColumnAction : Action
    {
      public SelectColumnAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).SelectCurrentColumn();
      }
    }

    /// <summary>
    /// Selects every cell through SelectAllCells.
    /// </summary>
    private class SelectSheetAction : Action
    {
      public SelectSheetAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).SelectAllCells();
      }
    }

    /// <summary>
    /// Forwards to CutSelection; as an ActivatableAction it has no constructor of its own.
    /// </summary>
    private class SpreadViewCommandCu : ActivatableAction
    {
      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).CutSelection();
      }
    }

    /// <summary>
    /// Forwards to DeleteSelection on the view.
    /// </summary>
    private class SpreadViewCommandCv : ActivatableAction
    {
      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).DeleteSelection();
      }
    }

    /// <summary>
    /// Forwards to CopyToClipboard with no options.
    /// </summary>
    private class ClipboardCopyAction : Action
    {
      public ClipboardCopyAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).CopyToClipboard();
      }
    }

    private class ClipboardCopyAsStringAction : Action
    {
      public ClipboardCopyAsStringAction() : base(false)
      {}

      /// <summary>
      /// Returns true, as do the skip-hidden and active-sheet copy actions; the other copy actions
      /// here keep the base value.
      /// </summary>
      internal override bool IsExclusive
      {
        get
        {
          return true;
        }
      }

      /// <summary>
      /// Copies with the AsString option through CopyWithOptions.
      /// </summary>
      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).CopyWithOptions(ClipboardCopyOptions.AsString);
      }
    }

    private class ClipboardCopyAsStringSkipHiddenAction : Action
    {
      public ClipboardCopyAsStringSkipHiddenAction() : base(false)
      {}

      internal override bool IsExclusive
      {
        get
        {
          return true;
        }
      }

      /// <summary>
      /// Copies with the AsStringSkipHidden option through CopyWithOptions.
      /// </summary>
      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).CopyWithOptions(ClipboardCopyOptions.AsStringSkipHidden);
      }
    }

    /// <summary>
    /// Copies with the Formatting option through CopyWithOptions.
    /// </summary>
    private class ClipboardCopyFormattingAction : Action
    {
      public ClipboardCopyFormattingAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).CopyWithOptions(ClipboardCopyOptions.Formatting);
      }
    }

    /// <summary>
    /// Copies with the Formulas option through CopyWithOptions.
    /// </summary>
    private class ClipboardCopyFormulasAction : Action
    {
      public ClipboardCopyFormulasAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).CopyWithOptions(ClipboardCopyOptions.Formulas);
      }
    }

    /// <summary>
    /// Copies with the Values option through CopyWithOptions.
    /// </summary>
    private class ClipboardCopyValuesAction : Action
    {
      public ClipboardCopyValuesAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).CopyWithOptions(ClipboardCopyOptions.Values);
      }
    }

    /// <summary>
    /// Puts the whole active sheet on the clipboard, not just the selection.
    /// </summary>
    private class ClipboardCopyActiveSheetAction : Action
    {
      public ClipboardCopyActiveSheetAction() : base(false)
      {}

      internal override bool IsExclusive
      {
        get
        {
          return true;
        }
      }

      public override void PerformAction(object sender)
      {
        // Unlike most actions here, a non-SpreadView sender is ignored rather than throwing.
        var view = sender as FarPoint.Win.Spread.SpreadView;
        if( view != null )
        {
          var sheetView = view.GetSheetView();
          // One DataObject carries every format, so a single SetDataObject call publishes them
          // together.
          var dataObject = new System.Windows.Forms.DataObject();
          // The workbook-level copy stream is produced only when the owner's Style legacy flag is
          // clear; otherwise the clipboard gets only the SheetView entry.
          if ((view.Owner.LegacyBehaviors & LegacyBehaviors.Style) == 0)
          {
            GrapeCity.Spreadsheet.Worksheet worksheet = sheetView.Worksheet;
            GrapeCity.Spreadsheet.Commands.Command command;
            // The range always runs from cell 0,0 to the last row and column, so a 100 by 10 sheet
            // gives 0, 0, 99, 9. Options combine SheetView.ViewManipulationOption with All.
            command = new GrapeCity.Spreadsheet.Commands.LegacyClipboardCopyCommand(worksheet, 0, 0, sheetView.RowCount - 1, sheetView.ColumnCount - 1, SheetView.ViewManipulationOption | ManipulationOptions.All, false, true);

            GrapeCity.Spreadsheet.Workbook workbook = view.Owner.Workbook;
            // The command runs against the owner's workbook and returns its copied data in the
            // result's CustomData.
            CommandResult commandResult = command.Execute(workbook);
            // The stream is stored under the full type name of MemoryStream as the format key; if
            // CustomData is not a MemoryStream, the as cast stores null.
            dataObject.SetData( typeof( System.IO.MemoryStream ).FullName, commandResult.CustomData as System.IO.MemoryStream );

            // isPreviewing holds whether the worksheet contains a slicer for the duration of the
            // clipboard writes below.
            sheetView.isPreviewing = GrapeCity.Spreadsheet.SpreadsheetHelper.ContainsSlicer(worksheet);
          }
          // The SheetView is stored under its own full type name on both paths.
          dataObject.SetData( typeof( SheetView ).FullName, sheetView );
          // Passing true asks Windows Forms to keep the data on the clipboard after the
          // application exits.
          System.Windows.Forms.Clipboard.SetDataObject( dataObject, true );
          // Reset right after the clipboard write, so isPreviewing is true only while the data is
          // being set.
          sheetView.isPreviewing = false;
        }
      }
    }

    /// <summary>
    /// Pastes through PasteValues; a non-SpreadView sender is skipped.
    /// </summary>
    private class SpreadViewCommandDd : ActivatableAction
    {
      public override void PerformAction(object sender)
      {
        var view = sender as FarPoint.Win.Spread.SpreadView;

        if (view != null)
        {
          view.PasteValues();
        }
      }
    }

    /// <summary>
    /// Pastes through PasteAll; a non-SpreadView sender is skipped.
    /// </summary>
    private class SpreadViewCommandDe : ActivatableAction
    {
      public override void PerformAction(object sender)
      {
        var view = sender as FarPoint.Win.Spread.SpreadView;

        if (view != null)
        {
          view.PasteAll();
        }
      }
    }

    /// <summary>
    /// Pastes through PasteValuesOnly; a non-SpreadView sender is skipped.
    /// </summary>
    private class SpreadViewCommandDf : ActivatableAction
    {
      public override void PerformAction(object sender)
      {
        var view = sender as FarPoint.Win.Spread.SpreadView;

        if (view != null)
        {
          view.PasteValuesOnly();
        }
      }
    }

    /// <summary>
    /// Pastes through PasteFormatting; a non-SpreadView sender is skipped.
    /// </summary>
    private class SpreadViewCommandDg : ActivatableAction
    {
      public override void PerformAction(object sender)
      {
        var view = sender as FarPoint.Win.Spread.SpreadView;

        if (view != null)
        {
          view.PasteFormatting();
        }
      }
    }

    /// <summary>
    /// Pastes through PasteFormulas; a non-SpreadView sender is skipped.
    /// </summary>
    private class SpreadViewCommandDh : ActivatableAction
    {
      public override void PerformAction(object sender)
      {
        var view = sender as FarPoint.Win.Spread.SpreadView;

        if (view != null)
        {
          view.PasteFormulas();
        }
      }
    }

    /// <summary>
    /// Pastes through PasteAsLink; a non-SpreadView sender is skipped.
    /// </summary>
    private class SpreadViewCommandDi : ActivatableAction
    {
      public override void PerformAction(object sender)
      {
        var view = sender as FarPoint.Win.Spread.SpreadView;

        if (view != null)
        {
          view.PasteAsLink();
        }
      }
    }

    /// <summary>
    /// Pastes through PasteAsText; a non-SpreadView sender is skipped.
    /// </summary>
    private class SpreadViewCommandDj : ActivatableAction
    {
      public override void PerformAction(object sender)
      {
        var view = sender as FarPoint.Win.Spread.SpreadView;

        if (view != null)
        {
          view.PasteAsText();
        }
      }
    }

    /// <summary>
    /// Opens the editor by calling ActivateEditor with false.
    /// </summary>
    private class ShowSubEditorAction : Action
    {
      public ShowSubEditorAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ActivateEditor(false);
      }
    }

    /// <summary>
    /// Clears the content of the active cell through ClearCellContent.
    /// </summary>
    private class ClearCellAction : ActivatableAction
    {
      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ClearCellContent();
      }
    }

    /// <summary>
    /// Clears the content of the selection through ClearSelectionContent.
    /// </summary>
    private class ClearSelectedCellsAction : ActivatableAction
    {
      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ClearSelectionContent();
      }
    }

    /// <summary>
    /// Forwards to MoveUpToDataRow on the view.
    /// </summary>
    private class MoveToPreviousRowWithDataAction : Action
    {
      public MoveToPreviousRowWithDataAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).MoveUpToDataRow();
      }
    }

    /// <summary>
    /// Forwards to MoveDownToDataRow on the view.
    /// </summary>
    private class MoveToNextRowWithDataAction : Action
    {
      public MoveToNextRowWithDataAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).MoveDownToDataRow();
      }
    }

    /// <summary>
    /// Forwards to MoveLeft on the view.
    /// </summary>
    private class MoveToPreviousColumnWithDataAction : Action
    {
      public MoveToPreviousColumnWithDataAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).MoveLeft();
      }
    }

    /// <summary>
    /// Forwards to MoveRight on the view.
    /// </summary>
    private class MoveToNextColumnWithDataAction : Action
    {
      public MoveToNextColumnWithDataAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).MoveRight();
      }
    }

    /// <summary>
    /// Forwards to ExtendSelectionUp on the view.
    /// </summary>
    private class ExtendToPreviousRowWithDataAction : Action
    {
      public ExtendToPreviousRowWithDataAction() : base(false)
      {}

      public override void PerformAction(object sender)
      {
        ((FarPoint.Win.Spread.SpreadView)sender).ExtendSelectionUp();
      }
    }

    private partial class ExtendToNextRowWithDataAction : Action
    {
      /// <summary>
      /// Like its siblings, passes false to the Action base constructor.
      /// </summary>
      public ExtendToNextRowWithDataAction() : base(false)
      {}
    }
  }
}
