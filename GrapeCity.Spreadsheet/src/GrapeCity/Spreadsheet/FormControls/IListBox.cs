/*
 * The selection operations of a list box form control, which ListBox implements.
 */
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>A list box form control.</summary>
    public interface IListBox
    {
        SelectionMode MultiSelect { get; set; }

        int[] SelectedItems { get; }

        void SetSelected(int index, bool selected);
    }
}
