using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>A form control showing a list it scrolls (a list box, a drop-down): its items come from the list fill range.</summary>
    public abstract class ScrollableControl : Control
    {
        private ScrollBar scrollBar;

        protected ScrollableControl(ControlShape shape, FormControl kind)
            : base(shape, kind)
        {
        }

        /// <summary>The items: the texts of the cells of the list fill range, row by row.</summary>
        public IList<string> Items
        {
            get
            {
                var list = new List<string>();
                var link = Shape?.ControlFormat.ListFillRange;
                var sheet = Shape?.WorksheetDrawing?.Worksheet;
                if (string.IsNullOrEmpty(link) || sheet == null) return list;
                var place = UI.UIHelper.GetWorksheetPlace(link, sheet, 0, 0, true, true);
                if (place.IsEmpty) return list;
                var source = (Worksheet)place.Worksheet;
                for (int r = place.Range.Row; r <= place.Range.Row2; r++)
                    for (int c = place.Range.Column; c <= place.Range.Column2; c++)
                        list.Add(source.GetText(r, c));
                return list;
            }
        }

        /// <summary>The first item shown.</summary>
        public int TopIndex { get; set; }

        /// <summary>The value of a list: the first item shown (what its scroll bar steps).</summary>
        public override int Value
        {
            get => TopIndex;
            set => TopIndex = value;
        }

        /// <summary>The list's scroll bar (vertical; a list has no horizontal one, so null is given for it).</summary>
        public ScrollBar GetScrollBar(bool vertical)
        {
            if (!vertical) return null;
            if (scrollBar == null) scrollBar = new ScrollBar(Shape, FormControl.ScrollBar);
            return scrollBar;
        }

        /// <summary>Scrolls the list one item down.</summary>
        public void Increment() => TopIndex = Math.Min(Math.Max(0, Items.Count - 1), TopIndex + 1);

        /// <summary>Scrolls the list one item up.</summary>
        public void Decrement() => TopIndex = Math.Max(0, TopIndex - 1);

        protected override void CopyState() => scrollBar = null;
    }
}
