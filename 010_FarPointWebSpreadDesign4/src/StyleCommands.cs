/*
 * Style commands for the selected cell, row or column, plus a generic "Style" command that
 * forwards to the typed command matching the selection's kind. Most commands wrap Target in a
 * StyleWrapper and change one style property, either from their parameters or from a standard font
 * or colour dialog. After a change they call Util.UpdateSpread(Root) so the sheet reflects it; a
 * cancelled dialog changes nothing and skips the update. The span command also moves the
 * client-side selection through InvokeMember.
 */
using System;
using System.Drawing;

using System.Windows.Forms;
using System.Web.UI.WebControls;
using System.Threading;
using System.Globalization;
using HtmlHelper = System.Web.UI.HtmlTextWriter;

namespace FarPoint.Web.Spread.Design4
{
    [CommandAttribute("Style")]
    class StyleCommand : Command
    {
        public override bool CanExecute
        {
            get
            {
                // GetRange returns a nullable Range; with no selection the command is disabled.
                Range? retRange = Util.GetRange(Root);

                if (retRange == null)
                {
                    return false;
                }

                Range range = (Range)retRange;

                // Cell selections also need TargetAvailable, while row and column selections are
                // enabled on their own.
                return (TargetAvailable && range.Type == "Cell")
                    || range.Type == "Column"
                    || range.Type == "Row";
            }
        }

        public override void Execute(params object[] parameter)
        {
            Range range = (Range)Util.GetRange(Root);
            ICommandManager CommandManager = (ICommandManager)Root["Commands"].Value;
            object[] p = new object[parameter.Length - 1];
            Array.Copy(parameter, 1, p, 0, p.Length);
            CommandManager.Execute(range.Type + "." + parameter[0], p);
        }
    }

    [CommandAttribute("Cell.StyleEditor", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Column.StyleEditor", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Row.StyleEditor", NotifyTargetChangedToManager = true)]
    class StyleEditorCommand : Command
    {
        /// <summary>
        /// One editor form is shared by every instance; it is rebuilt only when it has never been
        /// created or has been disposed.
        /// </summary>
        static StyleEditor _EDITOR;
        public override void Execute(params object[] parameter)
        {

            // A non-string first parameter gives no start page; the remaining parameters always
            // become the editor's context.
            string startPage = parameter[0] as string;
            object[] context = new object[parameter.Length - 1];
            Array.Copy(parameter, 1, context, 0, context.Length);

            if (startPage != null)
            {
                Util.CreateNode(Root, "StyleEditor.StartPage", startPage);
            }
            Util.CreateNode(Root, "StyleEditor.Context", context);

            if (_EDITOR == null || _EDITOR.IsDisposed)
            {
                _EDITOR = new StyleEditor();
                _EDITOR.Owner = Util.GetMainForm(Root);
            }

            // Init runs on every call with a fresh wrapper around the current Target, so a reused
            // editor shows the current selection.
            _EDITOR.Init(new StyleWrapper(Target), Root);
            _EDITOR.ShowDialog();

            // Runs after the modal dialog closes. It clears the context node's value and removes
            // the start-page entry so neither carries over to the next call.
            Root["StyleEditor.Context"].Value = null;
            Root["StyleEditor.StartPage"] = null;
        }
    }

    [CommandAttribute("Row.Font", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Column.Font", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Cell.Font", NotifyTargetChangedToManager = true)]
    class FontCommand : Command
    {
        public override void Execute(params object[] parameter)
        {
            FontInfo fontInfo = new StyleWrapper(Target).Font;
            FontDialog fd = new FontDialog();
            
            // The dialog starts with the current font only when CreateFontByFontInfo returns one;
            // otherwise it opens with its default.
            Font font = Util.CreateFontByFontInfo(fontInfo);

            if (font != null)
            {
                fd.Font = font;
            }

            if (fd.ShowDialog() == DialogResult.OK)
            {
                // The chosen font is written back into the same FontInfo object that was read from
                // the wrapper.
                Util.SetFontInfoByFont(fd.Font, fontInfo);
                Util.UpdateSpread(Root);
            }
        }
    }

    [CommandAttribute("Cell.FontStyle", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Column.FontStyle", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Row.FontStyle", NotifyTargetChangedToManager = true)]
    class FontStyleCommand : Command
    {
        public override void Execute(params object[] parameter)
        {
            StyleWrapper style = new StyleWrapper(Target);
            FontInfo fontInfo = style.Font;

            // Three positional flags, for bold, italic and underline, and the array must hold all
            // three. A null entry leaves that attribute unchanged, so {true, null, false} turns
            // bold on, keeps italic and turns underline off.
            if (parameter[0] != null)
            {
                fontInfo.Bold = Convert.ToBoolean(parameter[0], CultureInfo.InvariantCulture);
            }

            if (parameter[1] != null)
            {
                fontInfo.Italic = Convert.ToBoolean(parameter[1], CultureInfo.InvariantCulture);
            }

            if (parameter[2] != null)
            {
                fontInfo.Underline = Convert.ToBoolean(parameter[2], CultureInfo.InvariantCulture);
            }

            // The edited FontInfo is assigned back through the wrapper before the sheet is
            // updated.
            style.Font = fontInfo;
            Util.UpdateSpread(Root);
        }
    }

    [CommandAttribute("Column.Alignment", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Row.Alignment", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Cell.Alignment", NotifyTargetChangedToManager = true)]
    class AlignmentCommand : Command
    {
        public override void Execute(params object[] parameter)
        {
            // Any other shape of arguments is ignored without updating the sheet.
            if (parameter == null || parameter.Length != 2) return;
            
            StyleWrapper style = new StyleWrapper(Target);
            // The first argument picks the axis: true sets vertical alignment, false sets
            // horizontal. The second argument must be a boxed value of the matching enum, or the
            // unboxing cast throws.
            bool flag = (Convert.ToBoolean(parameter[0], CultureInfo.InvariantCulture));
            if (flag)
            {
                style.VerticalAlign = (VerticalAlign)parameter[1];
            }
            else
            {
                style.HorizontalAlign = (HorizontalAlign)parameter[1];
            }

            Util.UpdateSpread(Root);
        } 
    }

    [CommandAttribute("Cell.BackColor", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Row.BackColor", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Column.BackColor", NotifyTargetChangedToManager = true)]
    class BackColorCommand : Command
    {
        public override void Execute(params object[] parameter)
        {
            ColorDialog cd = new ColorDialog();
            if (cd.ShowDialog() == DialogResult.OK)
            {
                new StyleWrapper(Target).BackColor = cd.Color;
                Util.UpdateSpread(Root);
            }
        } 
    }

    [CommandAttribute("Cell.ForeColor", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Row.ForeColor", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Column.ForeColor", NotifyTargetChangedToManager = true)]
    class ForeColorCommand : Command
    {
        public override void Execute(params object[] parameter)
        {
            ColorDialog cd = new ColorDialog();
            if (cd.ShowDialog() == DialogResult.OK)
            {
                new StyleWrapper(Target).ForeColor = cd.Color;
                Util.UpdateSpread(Root);
            }
        } 
    }

    [CommandAttribute("Cell.Span", NotifyTargetChangedToManager = true)]
    class CellSpanCommand : Command
    {
        public override void Execute(params object[] parameter)
        {
            // True removes the span at the target's top-left cell by resetting it to 1 by 1.
            // False, which is also the default when no argument is given, merges the target's
            // whole block into that cell.
            bool defaultSpanCell;

            if (parameter == null || parameter.Length == 0)
            {
                defaultSpanCell = false;
            }
            else
            {
                defaultSpanCell = Convert.ToBoolean(parameter[0], CultureInfo.InvariantCulture);
            }

            RalraNo spread = Util.GetSpread(Root);
            SheetView sheetView = spread.ActiveSheetView;
            Cell cell = (Cell)Target;
            Cell userCell = sheetView.Cells[cell.Row.Index, cell.Column.Index];

            // When merging, spans come from the target's inclusive bounds. Rows 2 to 4 and columns
            // 1 to 2 give a 3 by 2 span. When unmerging, the cell's existing spans are captured
            // before they are reset.
            int rowSpan = defaultSpanCell ? userCell.RowSpan : (cell.Row.Index2 - cell.Row.Index + 1);
            int columnSpan = defaultSpanCell ? userCell.ColumnSpan : (cell.Column.Index2 - cell.Column.Index + 1);

            userCell.RowSpan = defaultSpanCell ? 1 : rowSpan;
            userCell.ColumnSpan = defaultSpanCell ? 1 : columnSpan;

            Range range = (Range)Util.GetRange(Root);

            if (defaultSpanCell)
            {
                // After unmerging, the client selection is widened to the larger of the old span
                // and the selected range, so the formerly merged area stays selected.
                Util.GetClientSpread(Root).InvokeMember("SetSelectedRange",
                    range.ClientRow, range.ClientCol, Math.Max(rowSpan,range.RowCount), Math.Max(columnSpan,range.ColCount));
            }

            Util.UpdateSpread(Root);
            if (!defaultSpanCell)
            {
                // After merging and updating, the selection shrinks to the single anchor cell at
                // the range's client position.
                Util.GetClientSpread(Root).InvokeMember("SetSelectedRange",
                    range.ClientRow, range.ClientCol, 1, 1);
            }
        }
    }

    [CommandAttribute("Column.Lock", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Cell.Lock", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Row.Lock", NotifyTargetChangedToManager = true)]
    class LockCommand : Command
    {
        public override void Execute(params object[] parameter)
        {
            // Without a value there is nothing to set, so the command returns without updating the
            // sheet.
            if (parameter == null || parameter.Length < 1)
            {
                return;
            }

            StyleWrapper style = new StyleWrapper(Target);
            style.Locked = Convert.ToBoolean(parameter[0], CultureInfo.InvariantCulture);

            Util.UpdateSpread(Root);
        } 
    }

    [CommandAttribute("Cell.ClearCellType", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Row.ClearCellType", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Column.ClearCellType", NotifyTargetChangedToManager = true)]
    class ClearCellTypeCommand : Command
    {
        /// <summary>
        /// Enabled only when the base conditions hold and the target actually has a cell type to
        /// remove.
        /// </summary>
        public override bool CanExecute
        {
            get
            {
                return base.CanExecute && new StyleWrapper(Target).CellType != null;
            }
        }

        public override void Execute(params object[] parameter)
        {
            // Setting CellType to null is bracketed by the same OnlyPostData and DisablePostData
            // updates used by the structural commands.
            if (Target != null)
            {
                Util.UpdateSpread(Root, UpdateFlag.OnlyPostData);
                new StyleWrapper(Target).CellType = null;
                Util.UpdateSpread(Root, UpdateFlag.DisablePostData);
            }
        } 
    }

    [CommandAttribute("Row.CellType", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Cell.CellType", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Column.CellType", NotifyTargetChangedToManager = true)]
    class CellTypeCommand : Command
    {
        public override void Execute(params object[] parameter)
        {
        }
    }
}
