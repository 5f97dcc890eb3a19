/*
 * Each sheet-level change is held as three delegates: an action, its inverse and an optional
 * check. They are built by the public constructor or by a static factory, and any state they need
 * lives in their closures. BeforeExecute runs the check to decide success. ExecuteCore runs the
 * action and asks the UI to redraw the tab strip, and Undo runs the inverse. Values such as old
 * tab colours and old locks are read when the command is built, while the inserted sheet is
 * recorded when ExecuteCore runs.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>Sheet-level changes that can be undone: tab colours, protection, inserting a sheet.</summary>
    public class SheetActionsCommand : Command
    {
        private readonly Action execute;
        private readonly Action undo;
        /// <summary>
        /// When this is null there is no precondition, and BeforeExecute always succeeds.
        /// </summary>
        private readonly Func<bool> check;

        private SheetActionsCommand(Worksheet worksheet, Func<bool> check, Action execute, Action undo)
            : base(worksheet)
        {
            this.check = check;
            this.execute = execute;
            this.undo = undo;
        }

        /// <summary>Gives every sheet of <paramref name="sheets"/> the tab colour <paramref name="color"/>.</summary>
        public SheetActionsCommand(ISheets sheets, Color color)
            : base(null)
        {
            var list = new List<Worksheet>();
            // A null set and any sheets that are not Worksheet are skipped; if none are left,
            // Worksheet stays null, both delegates do nothing and no redraw is sent.
            if (sheets != null) foreach (var s in sheets) if (s is Worksheet w) list.Add(w);
            Worksheet = list.Count > 0 ? list[0] : null;
            // The colours are read here, at construction, so undo puts back the colours seen then,
            // matched by index to list.
            var old = list.ConvertAll(w => w.TabColor);
            execute = () => { foreach (var w in list) w.TabColor = color; };
            undo = () => { for (int i = 0; i < list.Count; i++) list[i].TabColor = old[i]; };
        }

        public override bool StopClipboardCopying => false;

        /// <summary>Protects a sheet, allowing what <paramref name="locks"/> names.</summary>
        public static SheetActionsCommand ProtectSheet(IWorksheet worksheet, WorksheetLocks locks, string password)
        {
            var sheet = (Worksheet)worksheet;
            return new SheetActionsCommand(sheet, () => !sheet.IsProtected, () => sheet.Protect(locks, password), () => sheet.Unprotect(password));
        }

        /// <summary>Protects the sheet of a chart, locking what <paramref name="locks"/> names (its objects stay editable unless named).</summary>
        public static SheetActionsCommand ProtectSheet(Charts.IChart chart, ChartLocks locks, string password)
        {
            var sheet = chart as Worksheet ?? (chart as Drawing.DrawingObject)?.WorksheetDrawing?.Worksheet;
            // When the chart locks include Objects, the sheet allows nothing
            // (WorksheetLocks.None); otherwise objects stay editable (WorksheetLocks.Objects).
            var allowed = (locks & ChartLocks.Objects) != 0 ? WorksheetLocks.None : WorksheetLocks.Objects;
            // The chart's sheet may be null, and then the check fails instead of the actions being
            // run on null.
            return new SheetActionsCommand(sheet, () => sheet != null && !sheet.IsProtected, () => sheet.Protect(allowed, password), () => sheet.Unprotect(password));
        }

        /// <summary>Removes a sheet's protection when the password matches (the command fails otherwise).</summary>
        public static SheetActionsCommand UnprotectSheet(ISheet sheet, string password)
        {
            var ws = (Worksheet)sheet;
            // The current locks are captured before unprotecting, so undo can protect the sheet
            // again with the same locks and password.
            var locks = ws.Locks;
            return new SheetActionsCommand(ws, () => ws.IsProtected && ws.CanUnprotect(password), () => ws.Unprotect(password), () => ws.Protect(locks, password));
        }

        /// <summary>Inserts a new sheet of <paramref name="type"/> before the active sheet and makes it active.</summary>
        public static SheetActionsCommand InsertSheet(IWorkbook workbook, WorksheetType type)
        {
            var book = (Workbook)workbook;
            Worksheet added = null;
            var previous = book.ActiveSheet;
            return new SheetActionsCommand(previous, () => !book.ProtectStructure,
                () =>
                {
                    // IndexOf gives -1 when the active sheet is not in the list, and Math.Max
                    // turns that into 0, so the new sheet goes at the front.
                    int index = Math.Max(0, book.Worksheets.IndexOf(book.ActiveSheet));
                    added = book.Worksheets.Insert(index, null, type, true, type != WorksheetType.ChartSheet);
                    book.ActiveSheet = added;
                },
                () =>
                {
                    // Nothing was added if the action never ran.
                    if (added == null) return;
                    book.Worksheets.Remove(added);
                    if (previous != null) book.ActiveSheet = previous;
                });
        }

        protected override CommandResult BeforeExecute(bool preCheck) => check == null || check() ? CommandResult.Succeed : CommandResult.Failed;

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            execute();
            result.Worksheet = Worksheet;
            Worksheet?.WorkbookSet?.UIManager?.NotifyInvalidate(Worksheet.Workbook, UI.ActionCategory.TabStrip);
        }

        public override CommandResult Undo(bool notify = true)
        {
            undo();
            if (notify) Worksheet?.WorkbookSet?.UIManager?.NotifyInvalidate(Worksheet.Workbook, UI.ActionCategory.TabStrip);
            // Undo reports success whatever the inverse did.
            return CommandResult.Succeed;
        }
    }
}
