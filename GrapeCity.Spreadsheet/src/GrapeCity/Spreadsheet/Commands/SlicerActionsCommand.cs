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
        private readonly List<object[]> saved = new List<object[]>();

        public SlicerActionsCommand(ISlicer[] slicers, string name, string caption, SlicerCrossFilterType crossFilterType, bool displayHeader, SlicerSort sortItems)
            : base(SheetOf(slicers))
        {
            this.slicers = slicers ?? new ISlicer[0];
            this.name = name;
            this.caption = caption;
            this.crossFilterType = crossFilterType;
            this.displayHeader = displayHeader;
            this.sortItems = sortItems;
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
            foreach (var s in slicers)
            {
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
