using System.Windows.Forms;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A sub editor that is told which editor control opened it.
    /// </summary>
    public interface ISubEditorParentInfo
    {
        Control EditorControl { get; set; }
    }
}
