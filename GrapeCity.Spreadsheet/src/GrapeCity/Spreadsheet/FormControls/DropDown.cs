using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>A drop-down (combo box) form control: the chosen item's 1-based number is kept in the linked cell.</summary>
    public class DropDown : ScrollableControl
    {
        private int listIndex;

        public DropDown(ControlShape shape)
            : base(shape, FormControl.ComboBox)
        {
        }

        /// <summary>The chosen item (1-based), 0 when none.</summary>
        public int ListIndex => GetLinkedValue() is double d ? (int)d : listIndex;

        /// <summary>True while the list is open.</summary>
        public bool IsDroppedDown { get; private set; }

        /// <summary>Chooses an item (writing the linked cell when <paramref name="updateLinkedCell"/>), closing the list.</summary>
        public void SetListIndex(int index, bool updateLinkedCell)
        {
            listIndex = index;
            IsDroppedDown = false;
            if (updateLinkedCell) SetLinkedValue(index <= 0 ? null : (object)(double)index);
        }

        /// <summary>Opens or closes the list.</summary>
        public override void PerformAction() => IsDroppedDown = !IsDroppedDown;
    }
}
