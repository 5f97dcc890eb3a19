using System.Windows.Forms;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A cell type whose editor control the spread keeps and hands out again for the next edit.
    /// </summary>
    public interface IReuseEditorControl
    {
        /// <summary>
        /// Gets the editor control for the parent, reusing the one kept there when possible.
        /// </summary>
        Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor);
        /// <summary>
        /// Sets a kept editor control up again for this cell type.
        /// </summary>
        void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor);
    }
}
