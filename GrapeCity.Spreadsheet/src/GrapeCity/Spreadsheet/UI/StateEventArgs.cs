using System;

namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// Tells the UI what changed, so it updates only what it shows of that (the active cell's font and alignment
    /// buttons, the selection, the sheet tabs...). Changes of one kind combine into one notification.
    /// </summary>
    public abstract class StateEventArgs : EventArgs
    {
        protected StateEventArgs(StateType type)
        {
            Type = type;
        }

        public StateType Type { get; }

        /// <summary>True when everything of this kind changed.</summary>
        public bool FullUpdate { get; protected set; }

        /// <summary>Adds what <paramref name="other"/> tells (of the same kind) to this; gives this.</summary>
        public StateEventArgs Combine(StateEventArgs other)
        {
            if (other == null || other.Type != Type) return this;
            FullUpdate |= other.FullUpdate;
            CombineCore(other);
            return this;
        }

        protected abstract void CombineCore(StateEventArgs other);

        /// <summary>A notification that everything of a kind changed.</summary>
        public static StateEventArgs GetFullUpdateEventArgs(StateType type)
        {
            switch (type)
            {
                case StateType.Cell: return CellStateEventArgs.FullUpdateEventArgs;
                case StateType.Workbook: return new WorkbookStateEventArgs { DocumentProperties = true, FullUpdate = true };
                case StateType.System: return new SystemStateEventArgs { Clipboard = true, FullUpdate = true };
                case StateType.User: return new UserStateEventArgs { EditChange = true, FullUpdate = true };
                case StateType.Chart: return new ChartStateEventArgs { Data = true, FullUpdate = true };
                default: return WorksheetStateEventArgs.FullUpdateEventArgs;
            }
        }
    }
}
