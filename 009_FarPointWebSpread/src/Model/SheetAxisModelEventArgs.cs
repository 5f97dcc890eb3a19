using System;

namespace FarPoint.Web.Spread.Model
{
    public enum SheetAxisOrientation
    {
        Horizontal,
        Vertical
    }
    
    /// <summary>
    /// Kinds of change an axis model can report.
    /// </summary>
    public enum SheetAxisModelEventType
    {
        LayoutItemsUpdated,
        AppearanceItemsUpdated,
        ItemsAdded,
        ItemsRemoved,
        ModelUpdated
    }

    /// <summary>
    /// Describes a change of an axis model: the first index, the number of entries and the kind of change.
    /// </summary>
    public class SheetAxisModelEventArgs : EventArgs
    {
        private int index;
        private int count;
        private SheetAxisModelEventType type;

        public SheetAxisModelEventArgs(int index, int count, SheetAxisModelEventType type)
        {
            this.index = index;
            this.count = count;
            this.type = type;
        }

        public int Index
        {
            get { return index; }
        }

        public int Count
        {
            get { return count; }
        }

        public SheetAxisModelEventType Type
        {
            get { return type; }
        }
    }
}
