using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Adds a table (or pivot table) style to a workbook from the formats of its parts, or changes one (and renames it); the
    /// style may become the workbook's default. Undone by removing the style or putting back its parts, name and default.
    /// </summary>
    public class TableStyleCommand : Command
    {
        private readonly Workbook workbook;
        private readonly Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> formats;
        private readonly string name, newName;
        private readonly bool isDefault, modify, pivot;
        private TableStyle added, changed;
        private string oldName, oldDefault;
        private Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> oldFormats;

        /// <param name="formats">The format and stripe size of each part the style defines (the parts not named are cleared).</param>
        /// <param name="modify">Change the style <paramref name="name"/> (renamed to <paramref name="newName"/> when given) rather than add it.</param>
        /// <param name="pivot">A pivot table style rather than a table style.</param>
        internal TableStyleCommand(Workbook workbook, Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> formats, string name, bool isDefault, string newName, bool modify, bool pivot)
            : base(workbook?.ActiveSheet)
        {
            this.workbook = workbook;
            this.formats = formats ?? new Dictionary<TableStyleElementType, Tuple<StyleFormat, int>>();
            this.name = name;
            this.isDefault = isDefault;
            this.newName = newName;
            this.modify = modify;
            this.pivot = pivot;
        }

        /// <summary>Adds the table style <paramref name="name"/> made of <paramref name="formats"/>.</summary>
        public static TableStyleCommand Add(Workbook workbook, Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> formats, string name, bool isDefault)
            => new TableStyleCommand(workbook, formats, name, isDefault, null, false, false);

        /// <summary>Gives the table style <paramref name="name"/> the parts <paramref name="formats"/> and the name <paramref name="newName"/>.</summary>
        public static TableStyleCommand Modify(Workbook workbook, Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> formats, string name, bool isDefault, string newName)
            => new TableStyleCommand(workbook, formats, name, isDefault, newName, true, false);

        public override bool StopClipboardCopying => false;

        private string Default
        {
            get => pivot ? workbook.TableStyles.DefaultPivotStyle : workbook.TableStyles.DefaultTableStyle;
            set
            {
                if (pivot) workbook.TableStyles.DefaultPivotStyle = value;
                else workbook.TableStyles.DefaultTableStyle = value;
            }
        }

        protected override CommandResult BeforeExecute(bool preCheck)
        {
            if (workbook == null || string.IsNullOrEmpty(name)) return CommandResult.Failed;
            var existing = workbook.TableStyles[name] as TableStyle;
            if (!modify) return existing == null ? CommandResult.Succeed : CommandResult.Failed;
            if (existing == null || existing.IsBuiltIn) return CommandResult.Failed;
            // A new name must not be another style's.
            if (!string.IsNullOrEmpty(newName) && !string.Equals(newName, name, StringComparison.OrdinalIgnoreCase) && workbook.TableStyles[newName] != null)
                return CommandResult.Failed;
            return CommandResult.Succeed;
        }

        public override void SaveUndoState()
        {
            oldDefault = Default;
            if (!modify) return;
            changed = workbook.TableStyles[name] as TableStyle;
            if (changed == null) return;
            oldName = changed.Name;
            oldFormats = Read(changed);
        }

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            TableStyle style;
            if (modify)
            {
                style = (TableStyle)workbook.TableStyles[name];
                if (!string.IsNullOrEmpty(newName)) style.Name = newName;
            }
            else
            {
                style = new TableStyle(name, pivot, !pivot);
                workbook.TableStyles.Add(style);
                added = style;
            }
            Write(style, formats);
            if (isDefault) Default = style.Name;
            else if (string.Equals(Default, name, StringComparison.OrdinalIgnoreCase)) Default = null;
            workbook.WorkbookSet?.UIManager?.NotifyInvalidate(workbook, UI.ActionCategory.Value);
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (added != null)
            {
                workbook.TableStyles.Remove(added);
                added = null;
            }
            else if (changed != null)
            {
                changed.Name = oldName;
                Write(changed, oldFormats);
            }
            else return CommandResult.Failed;
            Default = oldDefault;
            if (notify) workbook.WorkbookSet?.UIManager?.NotifyInvalidate(workbook, UI.ActionCategory.Value);
            var result = CommandResult.Succeed;
            result.Worksheet = Worksheet;
            return result;
        }

        private static Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> Read(TableStyle style)
        {
            var d = new Dictionary<TableStyleElementType, Tuple<StyleFormat, int>>();
            foreach (TableStyleElementType t in Enum.GetValues(typeof(TableStyleElementType)))
                if (style.IsDefined(t)) d[t] = Tuple.Create(style[t].Formatting.StyleFormat, style[t].StripeSize);
            return d;
        }

        private static void Write(TableStyle style, Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> parts)
        {
            foreach (TableStyleElementType t in Enum.GetValues(typeof(TableStyleElementType)))
                if (style.IsDefined(t)) style[t].Clear();
            foreach (var kv in parts)
            {
                var e = style[kv.Key];
                e.Formatting.StyleFormat = kv.Value.Item1;
                e.StripeSize = kv.Value.Item2;
            }
        }
    }
}
