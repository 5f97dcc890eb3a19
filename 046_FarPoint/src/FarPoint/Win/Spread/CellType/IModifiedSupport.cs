using System.Windows.Forms;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A cell type that tells whether the editor control it created was changed by the user.
    /// </summary>
    public interface IModifiedSupport
    {
        /// <summary>
        /// Gets whether <paramref name="editor"/> holds a value the user changed.
        /// </summary>
        bool IsModified(Control editor);
    }
}
