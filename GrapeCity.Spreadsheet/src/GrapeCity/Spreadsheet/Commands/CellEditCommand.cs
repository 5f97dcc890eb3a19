/*
 * Writes what was typed either into one block (the value constructors) or into several blocks,
 * each with its own text. Targets yields the same block and value pairs for both forms, so
 * BeforeExecute, SaveUndoState and ExecuteCore all walk the same cells. BeforeExecute refuses when
 * a protected sheet has a locked cell in any block. SaveUndoState records each cell's formula or
 * value, ExecuteCore writes and may set a number format before picking the next active cell, and
 * Undo writes the records back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Puts what the user typed into cells: text starting with "=" as a formula (an array formula over the block when
    /// asked), other text read by the cell's number format, other values as they are. Undo puts back the cells' values
    /// and formulas.
    /// </summary>
    public class CellEditCommand : Command
    {
        /// <summary>
        /// Used only when ranges is null.
        /// </summary>
        private readonly object value;
        private readonly string[] texts;
        private readonly Reference[] ranges;
        private readonly bool? isArray;
        private readonly string numberFormat;
        /// <summary>
        /// Stays null until SaveUndoState runs; in that case Undo returns Failed.
        /// </summary>
        private List<KeyValuePair<long, object>> saved;

        public CellEditCommand(Worksheet worksheet, int row, int column, int row2, int column2, object value, bool forceText, int numberFormatId, bool? isArray, string numberFormat)
            : base(worksheet)
        {
            Row = row;
            Column = column;
            Row2 = row2;
            Column2 = column2;
            this.value = value;
            ForceText = forceText;
            NumberFormatId = numberFormatId;
            this.isArray = isArray;
            this.numberFormat = numberFormat;
        }

        /// <summary>
        /// The text form passes no format string and is the only constructor that sets
        /// MoveDirection.
        /// </summary>
        public CellEditCommand(Worksheet worksheet, int row, int column, int row2, int column2, string text, bool forceText, int numberFormatId, bool isArray, Direction moveDirection)
            : this(worksheet, row, column, row2, column2, (object)text, forceText, numberFormatId, isArray, null)
        {
            MoveDirection = moveDirection;
        }

        /// <summary>Puts texts[i] into the cells of ranges[i].</summary>
        public CellEditCommand(Worksheet worksheet, string[] texts, Reference[] ranges)
            : base(worksheet)
        {
            this.texts = texts;
            this.ranges = ranges;
            if (ranges != null && ranges.Length > 0)
            {
                // Row through Column2 take the first range, so NextCell and Undo's notification
                // follow that range only.
                Row = ranges[0].Row; Column = ranges[0].Column; Row2 = ranges[0].Row2; Column2 = ranges[0].Column2;
            }
        }

        public int Row { get; }

        public int Column { get; }

        public int Row2 { get; }

        public int Column2 { get; }

        /// <summary>Text is kept as text even when it reads as a number or formula.</summary>
        public bool ForceText { get; }

        /// <summary>The built-in number format to give the cells, or -1/0 to leave it.</summary>
        public int NumberFormatId { get; }

        public Direction MoveDirection { get; }

        /// <summary>
        /// A lone "=" is not a formula, and ForceText turns any "=" text into plain text.
        /// </summary>
        public bool IsFormula => value is string s && s.StartsWith("=", StringComparison.Ordinal) && s.Length > 1 && !ForceText;

        private IEnumerable<KeyValuePair<Reference, object>> Targets()
        {
            if (ranges != null)
            {
                // A range with no text of its own gets null, so its cells are cleared.
                for (int i = 0; i < ranges.Length; i++)
                    yield return new KeyValuePair<Reference, object>(ranges[i], texts != null && i < texts.Length ? texts[i] : null);
            }
            else
                yield return new KeyValuePair<Reference, object>(new Reference(Row, Column, Row2, Column2), value);
        }

        protected override CommandResult BeforeExecute(bool preCheck)
        {
            foreach (var t in Targets())
                if (Worksheet.IsProtected && Worksheet.ContainsLockedCell(t.Key.Row, t.Key.Column, t.Key.RowCount, t.Key.ColumnCount))
                    return CommandResult.Failed;
            return CommandResult.Succeed;
        }

        public override void SaveUndoState()
        {
            saved = new List<KeyValuePair<long, object>>();
            foreach (var t in Targets())
                for (int r = t.Key.Row; r <= t.Key.Row2; r++)
                    for (int c = t.Key.Column; c <= t.Key.Column2; c++)
                    {
                        // The formula is kept in preference to the value, so Undo can rebuild the
                        // formula.
                        object old = Worksheet.GetFormula(r, c) ?? Worksheet.GetValue(r, c);
                        // Row goes in the high bits and column in the low 20 bits: row 3, column 5
                        // gives 3<<20|5 = 3145733. The column must be below 1048576 for Undo's
                        // mask to recover it.
                        saved.Add(new KeyValuePair<long, object>(((long)r << 20) | (uint)c, old));
                    }
        }

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            foreach (var t in Targets())
            {
                var range = t.Key;
                object v = t.Value;
                if (v is string s && !ForceText && s.StartsWith("=", StringComparison.Ordinal) && s.Length > 1)
                {
                    // An array formula is written only when isArray is true and the block has more
                    // than one cell. The texts constructor leaves isArray null, so it never writes
                    // one.
                    if (isArray == true && !range.IsSingleCell)
                        Worksheet.SetFormulaArray(range.Row, range.Column, range.Row2, range.Column2, s, false);
                    else
                        Worksheet.SetFormula(range.Row, range.Column, range.Row2, range.Column2, s);
                }
                else
                {
                    for (int r = range.Row; r <= range.Row2; r++)
                        for (int c = range.Column; c <= range.Column2; c++)
                            Worksheet.SetValue(r, c, v is string text && !ForceText ? Worksheet.ParseInput(r, c, text) : v);
                }
                // An explicit format string wins over the id, and an id of 0 or below leaves the
                // format alone.
                if (NumberFormatId > 0 || !string.IsNullOrEmpty(numberFormat))
                {
                    var nf = !string.IsNullOrEmpty(numberFormat) ? new NumberFormat(numberFormat) : BuiltInNumberFormats.GetBuiltInNumberFormat(NumberFormatId);
                    Worksheet.ModifyStyle(range.Row, range.Column, range.RowCount, range.ColumnCount, (ref StyleFormat f) => f.NumberFormat = nf);
                }
                NotifyChanged(range.Row, range.Column, range.Row2, range.Column2, ActionCategory.Value);
            }
            result.ActionCategory = ActionCategory.Value;
            result.ActiveCell = NextCell();
        }

        private CellReference NextCell()
        {
            switch (MoveDirection)
            {
                // Moving clamps at the sheet's edges instead of leaving the sheet.
                case Direction.Down: return new CellReference(Math.Min(Row2 + 1, Worksheet.RowCount - 1), Column);
                case Direction.Up: return new CellReference(Math.Max(Row - 1, 0), Column);
                case Direction.Right: return new CellReference(Row, Math.Min(Column2 + 1, Worksheet.ColumnCount - 1));
                case Direction.Left: return new CellReference(Row, Math.Max(Column - 1, 0));
                default: return CellReference.Empty;
            }
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (saved == null) return CommandResult.Failed;
            foreach (var kv in saved)
            {
                int r = (int)(kv.Key >> 20), c = (int)(kv.Key & 0xFFFFF);
                // A saved string starting with "=" goes back through SetFormula; anything else,
                // null included, goes through SetValue.
                if (kv.Value is string f && f.StartsWith("=", StringComparison.Ordinal)) Worksheet.SetFormula(r, c, f);
                else Worksheet.SetValue(r, c, kv.Value);
            }
            if (notify) NotifyChanged(Row, Column, Row2, Column2, ActionCategory.Value);
            var result = CommandResult.Succeed;
            result.Worksheet = Worksheet;
            return result;
        }

        /// <summary>A command that puts a picture from <paramref name="stream"/> on the sheet at its active cell.</summary>
        public static Command InsertPicture(Worksheet worksheet, Stream stream) => new ShapeActionsCommand(worksheet, stream);
    }
}
