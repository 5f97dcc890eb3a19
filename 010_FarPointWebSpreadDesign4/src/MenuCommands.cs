/*
 * Menu commands that edit the active sheet's structure and content: clearing, inserting and
 * deleting rows and columns, notifying every command of a target change, and showing help. The
 * sheet-editing commands share one order. They call Util.UpdateSpread with OnlyPostData, read the
 * selection from Util.GetRange(Root) or use Target, change the RalraNo's ActiveSheetView, then
 * call UpdateSpread with DisablePostData. Each command is found by the names in its
 * CommandAttribute.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Web.Spread.Design4
{
    [CommandAttribute("Row.Clear", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Cell.Clear", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Column.Clear", NotifyTargetChangedToManager = true)]
    class ClearCommand : Command
    {
        /// <summary>
        /// Resets every property of obj through reflection. For each property it looks for a
        /// parameterless Reset&lt;Name&gt; method (public or not, static or instance) and invokes
        /// it, otherwise it falls back to PropertyDescriptor.ResetValue. Because the try wraps the
        /// whole loop, the first exception ends the reset of that object silently and leaves the
        /// later properties as they were.
        /// </summary>
        void ResetObject(object obj)
        {
            try
            {
                foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(obj))
                {
                    MethodInfo resetMethod = obj.GetType().GetMethod("Reset" + descriptor.Name,
                        BindingFlags.Static | BindingFlags.Public |
                        BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
                    if (resetMethod != null)
                    {
                        resetMethod.Invoke(obj, null);
                    }
                    else
                    {
                        descriptor.ResetValue(obj);
                    }
                }

                // A Cell also gets ResetText, so its text is cleared along with its style
                // properties.
                if (obj is Cell)
                {
                    ((Cell)obj).ResetText();
                }
            }
            catch
            {

            }

        }

        public override void Execute(params object[] parameter)
        {

            Util.UpdateSpread(Root, UpdateFlag.OnlyPostData); 
            RalraNo spread = Util.GetSpread(Root);
            
            // The target (a cell, row or column object) is reset first; for rows and columns the
            // cells they contain are then reset one by one.
            ResetObject(Target);

            if (Target is Row)
            {
                Row row = (Row)Target;

                // Index to Index2 is inclusive, for example Index 2 and Index2 4 reset rows 2, 3
                // and 4 across every column of the active sheet.
                for (int i = row.Index; i <= row.Index2; i++)
                {
                    for (int j = 0; j < spread.ActiveSheetView.ColumnCount; j++)
                    {
                        ResetObject(spread.Cells[i, j]);
                    }
                }
            }
            else if (Target is Column)
            {
                Column column = (Column)Target;

                // Same as the row case with the axes swapped: every row, for the columns from
                // Index to Index2 inclusive.
                for (int i = 0; i < spread.ActiveSheetView.RowCount; i++)
                {
                    for (int j = column.Index; j <= column.Index2; j++)
                    {
                        ResetObject(spread.Cells[i, j]);
                    }
                }
            }

            Util.UpdateSpread(Root, UpdateFlag.DisablePostData); 
        }
    }

    [CommandAttribute("Column.Insert", NotifyTargetChangedToManager = true)]
    class ColumnInsertCommand : Command
    {
        public override void Execute(params object[] parameter)
        {
            Util.UpdateSpread(Root, UpdateFlag.OnlyPostData);
            // The cast assumes a selection exists; a null range makes it throw
            // InvalidOperationException.
            Range range = (Range)Util.GetRange(Root);
            RalraNo spread = Util.GetSpread(Root);
            SheetView sheetView = spread.ActiveSheetView;

            // Exactly one column is inserted at the selected column, which shifts it right. A Col
            // equal to ColumnCount fails the check, so no column can be appended after the last
            // one.
            if (range.Col >= 0 && range.Col < sheetView.ColumnCount)
            {
                sheetView.Columns.Add(range.Col, 1);
            }

            Util.UpdateSpread(Root, UpdateFlag.DisablePostData); 
        }
    }

    [CommandAttribute("Column.Delete", NotifyTargetChangedToManager = true)]
    class ColumnDeleteCommand : Command
    {
        public override void Execute(params object[] parameter)
        {
            Util.UpdateSpread(Root, UpdateFlag.OnlyPostData);
            Range range = (Range)Util.GetRange(Root);
            RalraNo spread = Util.GetSpread(Root);
            SheetView sheetView = spread.ActiveSheetView;

            // The whole block must lie inside the sheet. With 5 columns, Col 3 and ColCount 2 end
            // at 4 and are removed; Col 4 and ColCount 2 end at 5 and nothing is removed.
            if (range.Col >= 0 && range.Col < sheetView.ColumnCount && range.Col + range.ColCount - 1 < sheetView.ColumnCount)
            {
                sheetView.Columns.Remove(range.Col, range.ColCount);
            }

            Util.UpdateSpread(Root, UpdateFlag.DisablePostData); 
        } 
    }

    [CommandAttribute("Row.Insert", NotifyTargetChangedToManager = true)]
    class RowInsertCommand : Command
    {
        public override void Execute(params object[] parameter)
        {
            Util.UpdateSpread(Root, UpdateFlag.OnlyPostData); 
            Range range = (Range)Util.GetRange(Root);
            RalraNo spread = Util.GetSpread(Root);
            SheetView sheetView = spread.ActiveSheetView;

            // Inserts one row above the selected row and follows the same bounds rule as column
            // insertion.
            if (range.Row >= 0 && range.Row < sheetView.RowCount)
            {
                sheetView.Rows.Add(range.Row, 1);
            }

            Util.UpdateSpread(Root, UpdateFlag.DisablePostData); 
        }
    }

    [CommandAttribute("Row.Delete", NotifyTargetChangedToManager = true)]
    class RowDeleteCommand : Command
    {
        public override void Execute(params object[] parameter)
        {
            Util.UpdateSpread(Root, UpdateFlag.OnlyPostData); 
            Range range = (Range)Util.GetRange(Root);
            RalraNo spread = Util.GetSpread(Root);
            SheetView sheetView = spread.ActiveSheetView;

            // The whole selected row block must fit before any row is removed, as in column
            // deletion.
            if (range.Row >= 0 && range.Row < sheetView.RowCount && range.Row + range.RowCount - 1 < sheetView.RowCount)
            {
                sheetView.Rows.Remove(range.Row, range.RowCount);
            }

            Util.UpdateSpread(Root, UpdateFlag.DisablePostData); 
        } 
    }

    [CommandAttribute("NotifyAllCommands")]
    class NotifyAllCommandsCommand : Command
    {
        /// <summary>
        /// Always enabled, whatever the current selection.
        /// </summary>
        public override bool CanExecute
        {
            get
            {
                return true;
            }
        }

        public override void Execute(params object[] parameter)
        {
            // Calls OnTargetChanged on every Command value stored under Root["Commands"], so each
            // one can refresh its own state.
            Node.ForEachValue<Command>(Root["Commands"], delegate(Command cmd)
            {
                cmd.OnTargetChanged();
            });
        }
    }

    [CommandAttribute("Help")]
    class HelpCommand : Command
    {
        public override bool CanExecute
        {
            get
            {
                return true;
            }
        }

        public override void Execute(params object[] parameter)
        {
            // Missing arguments leave the form null and the path empty; a first argument that is
            // not a Form also gives null.
            Form target = null;
            string path = string.Empty;

            if (parameter.Length > 1)
            {
                path = Convert.ToString(parameter[1]);
            }

            if (parameter.Length > 0)
            {
                target = parameter[0] as Form;
            }
            
            Util.DisplayHelp(target, path);
        }
    }
}
