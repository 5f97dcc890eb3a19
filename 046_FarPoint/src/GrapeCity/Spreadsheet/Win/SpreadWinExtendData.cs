using System;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// Data that the grid keeps with a worksheet style format beside what the worksheet model holds
    /// itself (the grid's editors and renderers, lock colours, note settings, padding and the like).
    /// A stored instance may be shared by every cell of one style id, so it is changed only on a
    /// copy made by CloneInternal.
    /// </summary>
    [Serializable]
    public abstract class SpreadWinExtendData : ICompositeExtendData
    {
        /// <summary>
        /// A copy that can be changed without touching the stored instance.
        /// </summary>
        internal abstract SpreadWinExtendData CloneInternal();
    }
}
