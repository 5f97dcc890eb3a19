using System.Windows.Forms;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A cell type that formats its own editor control from the cell appearance when editing
    /// starts, at the view's scale.
    /// </summary>
    public interface IEditorControlFormat
    {
        void SetStyleFormat(Control editorControl, Appearance appearance, float scaleFactor);
    }
}
