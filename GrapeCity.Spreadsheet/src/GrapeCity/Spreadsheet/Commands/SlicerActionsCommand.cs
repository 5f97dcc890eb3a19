/*
 * The command works in one of two modes, chosen by the constructor that built it: editing the
 * settings of existing slicers, or placing new slicers for the columns of a table. In edit mode,
 * SaveUndoState records each slicer's name, caption, header flag and its cache's cross filtering
 * and sort order, and Undo writes them back by index. In insert mode, ExecuteCore creates a cache,
 * a slicer and a graphic frame for each column and keeps the frames in inserted. Undo walks that
 * list to take each slicer and its cache away.
 */
using System.Collections.Generic;
using GrapeCity.Spreadsheet.Slicers;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Changes the settings of slicers at once (their dialog's OK): the name (of a single slicer), caption, header,
    /// and their caches' item order and cross filtering. Undo puts every setting back.
    /// </summary>
    public class SlicerActionsCommand : Command
    {
        private readonly ISlicer[] slicers;
        private readonly string name, caption;
        private readonly SlicerCrossFilterType crossFilterType;
        private readonly bool displayHeader;
        private readonly SlicerSort sortItems;
        /// <summary>
        /// Holds one entry per slicer, in the order of slicers: name, caption, display header,
        /// cross filter type and sort order.
        /// </summary>
        private readonly List<object[]> saved = new List<object[]>();
        private readonly ITable table;
        private readonly int x, y;
        private readonly string[] columns;
        private readonly List<Drawing.GraphicFrame> inserted = new List<Drawing.GraphicFrame>();

        /// <summary>The size (pixels) of a slicer put on a sheet, as the grid centres it in the view.</summary>
        private const double SlicerWidth = 195, SlicerHeight = 265;

        public SlicerActionsCommand(ISlicer[] slicers, string name, string caption, SlicerCrossFilterType crossFilterType, bool displayHeader, SlicerSort sortItems)
            : base(SheetOf(slicers))
        {
            // A null array becomes empty, so the loops over it run zero times.
            this.slicers = slicers ?? new ISlicer[0];
            this.name = name;
            this.caption = caption;
            this.crossFilterType = crossFilterType;
            this.displayHeader = displayHeader;
            this.sortItems = sortItems;
        }

        private SlicerActionsCommand(ITable table, int x, int y, string[] columns)
            : base(table?.Worksheet as Worksheet)
        {
            // The array is empty, so SaveUndoState records nothing in insert mode.
            slicers = new ISlicer[0];
            this.table = table;
            this.x = x;
            this.y = y;
            this.columns = columns ?? new string[0];
        }

        /// <summary>
        /// Puts a slicer for each of the named columns of a table on its sheet, each with its own cache of the column, the first
        /// with its top-left at (<paramref name="x"/>, <paramref name="y"/>) pixels and each next one a little lower and to the right.
        /// Undo takes them and their caches away.
        /// </summary>
        public static SlicerActionsCommand FromTable(ITable table, int x, int y, string[] columns) => new SlicerActionsCommand(table, x, y, columns);

        private void InsertSlicers(ref CommandResult result)
        {
            var workbook = Worksheet.Workbook;
            var drawing = Worksheet.Drawing;
            // The list is cleared first, so running the command again does not keep frames from an
            // earlier run.
            inserted.Clear();
            for (int i = 0; i < columns.Length; i++)
            {
                string column = columns[i];
                // For example, the column "Unit Price" gives the cache name "Slicer_Unit_Price",
                // or "Slicer_Unit_Price1" if that name is already taken.
                var cache = new SlicerCache(UniqueCacheName(workbook, "Slicer_" + Sanitize(column)), table.Name) { FieldName = column };
                workbook.SlicerCacheList.Add(cache);
                var slicer = new Slicer(cache, UniqueSlicerName(drawing, column)) { Caption = column };
                var frame = new Drawing.GraphicFrame(drawing, slicer) { Name = slicer.Name };
                // Each slicer sits 20 pixels lower and further right than the one before; with
                // x=100 and y=50, the third (i=2) spans 140,90 to 335,355.
                double left = x + 20 * i, top = y + 20 * i;
                frame.StartAnchorPoint = drawing.GetAnchorPoint(left, top);
                frame.EndAnchorPoint = drawing.GetAnchorPoint(left + SlicerWidth, top + SlicerHeight);
                drawing.Add(frame);
                inserted.Add(frame);
                // This is overwritten on each pass, so the last frame placed ends up as the active
                // object.
                result.ActiveObject = frame;
            }
            result.ActionCategory = UI.ActionCategory.Drawing;
        }

        private static string Sanitize(string name)
        {
            // Null becomes an empty string.
            var chars = (name ?? string.Empty).ToCharArray();
            for (int i = 0; i < chars.Length; i++)
                if (!char.IsLetterOrDigit(chars[i])) chars[i] = '_';
            return new string(chars);
        }

        private static string UniqueCacheName(Workbook workbook, string name)
        {
            string candidate = name;
            // Tries name, then name1, name2 and so on until no cache has that name.
            for (int n = 1; workbook.SlicerCaches[candidate] != null; n++) candidate = name + n;
            return candidate;
        }

        private static string UniqueSlicerName(Drawing.WorksheetDrawing drawing, string name)
        {
            string candidate = name;
            // For example, "Region", then "Region 1", "Region 2" and so on, until the drawing
            // finds no object with that name.
            for (int n = 1; drawing.Find(candidate) != null; n++) candidate = name + " " + n;
            return candidate;
        }

        private static Worksheet SheetOf(ISlicer[] slicers)
        {
            if (slicers == null) return null;
            foreach (var s in slicers)
                if ((s as Slicer)?.Root?.WorksheetDrawing?.Worksheet is Worksheet w) return w;
            return null;
        }

        public override void SaveUndoState()
        {
            saved.Clear();
            foreach (var s in slicers)
                saved.Add(new object[] { s.Name, s.Caption, s.DisplayHeader, s.SlicerCache?.CrossFilterType, s.SlicerCache?.SortItems });
        }

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            if (table != null)
            {
                InsertSlicers(ref result);
                return;
            }
            foreach (var s in slicers)
            {
                // The name is set only when exactly one slicer is edited and the new name is not
                // empty; a null caption leaves each slicer's caption as it is.
                if (slicers.Length == 1 && !string.IsNullOrEmpty(name)) s.Name = name;
                if (caption != null) s.Caption = caption;
                s.DisplayHeader = displayHeader;
                if (s.SlicerCache != null)
                {
                    s.SlicerCache.CrossFilterType = crossFilterType;
                    s.SlicerCache.SortItems = sortItems;
                }
            }
            result.ActionCategory = UI.ActionCategory.Drawing;
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (table != null)
            {
                foreach (var frame in inserted)
                {
                    var slicer = (Slicer)frame.GraphicObject;
                    Worksheet.Drawing.Remove(frame);
                    Worksheet.Workbook.SlicerCacheList.Remove(slicer.SlicerCache);
                    // Besides the drawing and the workbook's cache list, the slicer is also
                    // removed from its cache's own slicer list.
                    slicer.SlicerCache.Slicers.Remove(slicer);
                }
                inserted.Clear();
                return CommandResult.Succeed;
            }
            // The loop stops at the shorter of the two lists, so when no state was saved nothing
            // is restored.
            for (int i = 0; i < slicers.Length && i < saved.Count; i++)
            {
                var s = slicers[i];
                var v = saved[i];
                s.Name = (string)v[0];
                s.Caption = (string)v[1];
                s.DisplayHeader = (bool)v[2];
                if (s.SlicerCache != null)
                {
                    s.SlicerCache.CrossFilterType = (SlicerCrossFilterType)v[3];
                    s.SlicerCache.SortItems = (SlicerSort)v[4];
                }
            }
            return CommandResult.Succeed;
        }
    }
}
