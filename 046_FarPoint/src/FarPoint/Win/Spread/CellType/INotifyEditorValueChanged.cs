using System;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// An editor that reports changes of its value while editing.
    /// </summary>
    public interface INotifyEditorValueChanged
    {
        event EventHandler EditorValueChanged;
    }
}
