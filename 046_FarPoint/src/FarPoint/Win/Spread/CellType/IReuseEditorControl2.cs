using System.Windows.Forms;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A cell type that tells whether a kept editor control can serve it again.
    /// </summary>
    public interface IReuseEditorControl2
    {
        /// <summary>
        /// Gets whether the control can be reused as this cell type's editor.
        /// </summary>
        bool IsReusable(Control control);
    }
}
