using System;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>A scroll bar form control (or the scroll bar of a list): a value between Min and Max kept in the linked cell.</summary>
    public class ScrollBar : Control, IScrollBar
    {
        private int value;

        public ScrollBar(ControlShape shape)
            : base(shape, FormControl.ScrollBar)
        {
        }

        internal ScrollBar(ControlShape shape, FormControl kind)
            : base(shape, kind)
        {
        }

        public int Min
        {
            get => (int)(Shape?.ControlFormat.Min ?? 0);
            set { if (Shape != null) Shape.ControlFormat.Min = value; }
        }

        public int Max
        {
            get => (int)(Shape?.ControlFormat.Max ?? 100);
            set { if (Shape != null) Shape.ControlFormat.Max = value; }
        }

        public int SmallChange
        {
            get => (int)(Shape?.ControlFormat.SmallChange ?? 1);
            set { if (Shape != null) Shape.ControlFormat.SmallChange = value; }
        }

        public int LargeChange
        {
            get => (int)(Shape?.ControlFormat.LargeChange ?? 10);
            set { if (Shape != null) Shape.ControlFormat.LargeChange = value; }
        }

        /// <summary>The value, kept between <see cref="Min"/> and <see cref="Max"/> (in the linked cell when there is one).</summary>
        public override int Value
        {
            get => GetLinkedValue() is double d ? (int)d : value;
            set
            {
                this.value = Math.Max(Min, Math.Min(Max, value));
                if (Shape != null) Shape.ControlFormat.Value = this.value;
                SetLinkedValue((double)this.value);
            }
        }

        /// <summary>The largest value the bar reaches (the top a list can scroll to).</summary>
        public int TopMax => Max;

        public void Increment() => Value += SmallChange;

        public void Decrement() => Value -= SmallChange;
    }
}
