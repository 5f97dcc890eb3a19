using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Provides a common base implementation for the Model.ISheetStyleModel interface.
    /// </summary>
    [Serializable]
    public abstract class BaseSheetStyleModel : ISheetStyleModel, INonEmptyCells
    {
        /// <summary>
        /// Subscribers are not serialized, so after deserialization the handler field is null
        /// until handlers are added again.
        /// </summary>
        [NonSerialized]
        internal SheetStyleModelEventHandler changedHandlers;

        protected BaseSheetStyleModel()
        {
        }

        /// <summary>
        /// The default members describe a model that holds no styles: every cell composes to an
        /// empty style, nothing is used, and setters do nothing. Subclasses override what they
        /// support.
        /// </summary>
        public virtual int AltRowCount
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public virtual bool IsEmpty()
        {
            return true;
        }

        public virtual bool IsRowUsed(int row)
        {
            return false;
        }

        #region INonEmptyCells Member

        public virtual int NextNonEmptyColumnInRow(int row, int column)
        {
            return -1;
        }

        public virtual int NextNonEmptyRow(int row)
        {
            return -1;
        }

        public virtual int NonEmptyColumnCount
        {
            get
            {
                return 0;
            }
        }

        public virtual int NonEmptyRowCount
        {
            get
            {
                return 0;
            }
        }

        #endregion

        /// <summary>
        /// Composes the style of the cell into destInfo (a new style when null); with no styles of
        /// its own the result is the empty style.
        /// </summary>
        public virtual StyleInfo GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo)
        {
            return EmptyStyle(destInfo);
        }

        public virtual StyleInfo GetDirectInfo(int row, int column, StyleInfo destInfo)
        {
            return EmptyStyle(destInfo);
        }

        public virtual StyleInfo GetDirectAltRowInfo(int index, StyleInfo destInfo)
        {
            return EmptyStyle(destInfo);
        }

        public virtual void SetDirectInfo(int row, int column, StyleInfo info)
        {
        }

        public virtual void SetDirectAltRowInfo(int index, StyleInfo info)
        {
        }

        private static StyleInfo EmptyStyle(StyleInfo destInfo)
        {
            if (destInfo == null)
                return new StyleInfo();
            destInfo.Reset();
            return destInfo;
        }

        #region Changed

        public event SheetStyleModelEventHandler Changed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this.changedHandlers += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this.changedHandlers -= value; }
        }

        protected virtual void OnChanged(SheetStyleModelEventArgs e)
        {
            this.changedHandlers?.Invoke(this, e);
        }

        /// <summary>
        /// Raises Changed for the range; nothing happens when there is no subscriber.
        /// </summary>
        protected virtual void FireChanged(int row, int column, int rowCount, int columnCount, SheetStyleModelEventType type)
        {
            if (this.changedHandlers != null)
            {
                OnChanged(new SheetStyleModelEventArgs(row, column, rowCount, columnCount, type));
            }
        }

        #endregion
    }
}
