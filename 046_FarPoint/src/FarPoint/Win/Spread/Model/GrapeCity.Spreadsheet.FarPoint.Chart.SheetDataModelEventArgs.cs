/*
 * Event-argument types for sheet data model changes and property changes, plus an abstract data
 * model that stores nothing by default. BaseSheetDataModel gives empty defaults for size, values,
 * notes and tags, and builds non-empty-cell scanning on top of GetValue. It raises change
 * notifications in two stages: first the Changed subscribers, then the AfterChanged subscribers
 * reached through IChartSupport. Subclasses override the storage members and call a FireChanged
 * overload, which wraps the range in a SheetDataModelEventArgs and routes it through OnChanged.
 */
namespace FarPoint.Win.Spread.Model
{
    using System;

    /// <summary>
    /// Change data for a group footer aggregation. The base range is fixed at row -1 with a 1 by 1
    /// extent and type AggregationUpdate; only Column comes from the caller, and the footer object
    /// is kept alongside.
    /// </summary>
    public class SheetGroupDataModelEventArgs : SheetDataModelEventArgs
    {
        GroupFooter _groupFooter;

        public SheetGroupDataModelEventArgs(GroupFooter groupFooter, int column)
            : base(-1, column, 1, 1, SheetDataModelEventType.AggregationUpdate)
        {
            this._groupFooter = groupFooter;
        }

        /// <summary>
        /// Gets the group footer.
        /// </summary>
        /// <value>The group footer.</value>
        public GroupFooter GroupFooter
        {
            get
            {
                return this._groupFooter;
            }
        }
    }

    /// <summary>
    /// Immutable description of a changed block: a start cell, a row and column extent, and the
    /// kind of change. Values are stored as given with no range check, so negative or zero counts
    /// pass through unchanged.
    /// </summary>
    public class SheetDataModelEventArgs : System.EventArgs
    {
        private int _row;
        private int _column;
        private int _rowCount;
        private int _columnCount;
        private SheetDataModelEventType _type;

        public SheetDataModelEventArgs(int row, int column, int rowCount, int columnCount, SheetDataModelEventType type)
        {
            this._row = row;
            this._column = column;
            this._rowCount = rowCount;
            this._columnCount = columnCount;
            this._type = type;
        }

        public int Row
        {
            get
            {
                return _row;
            }
        }

        public int Column
        {
            get
            {
                return _column;
            }
        }

        public int RowCount
        {
            get
            {
                return _rowCount;
            }
        }

        public int ColumnCount
        {
            get
            {
                return _columnCount;
            }
        }

        public SheetDataModelEventType Type
        {
            get
            {
                return _type;
            }
        }
    }

    /// <summary>
    /// Provides the event parameter for a property value change event.
    /// </summary>
	public class PropertyChangingEventArgs : System.EventArgs
	{
		private bool _cancel;
		private string _propertyName;
		private object _newValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyChangingEventArgs"/> class.
		/// </summary>
		/// <param name="propName">The name of the property.</param>
		/// <param name="newValue">The new value.</param>
		public PropertyChangingEventArgs(string propName, object newValue)
		{
			this._propertyName = propName;
			this._newValue = newValue;
			// Cancel starts false for every new instance; only a handler setting it through the
			// Cancel property changes that.
			this._cancel = false;
		}
        /// <summary>
        /// Gets the name of the property that is changing.
        /// </summary>
        public string PropertyName
        {
            get
            {
                return this._propertyName;
            }
        }
        /// <summary>
        /// Gets the new value for the property being changed.
        /// </summary>
        public object NewValue
        {
            get
            {
                return this._newValue;
            }
        }
        /// <summary>
        /// Gets or sets whether the event is canceled.
        /// </summary>
        public bool Cancel
        {
            get
            {
                return this._cancel;
            }
            set
            {
                this._cancel = value;
            }
        }
	}
    
    /// <summary>
    /// Provides a common base implementation for the Model.ISheetDataModel interface.
    /// </summary>
	[Serializable]
    public abstract class BaseSheetDataModel : ISheetDataModel, INonEmptyCells, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IChartSupport
    {
        /// <summary>
        /// Both handler fields are left out of serialization, so a deserialized model has no
        /// Changed or AfterChanged subscribers until they are added again. This field is internal
        /// so that AddChangedHandler and CopyHandlersFrom can read and rebuild it directly.
        /// </summary>
        [NonSerialized]
        internal SheetDataModelEventHandler changedHandlers;
        [NonSerialized]
        private SheetDataModelEventHandler afterChangedHandlers;

        protected BaseSheetDataModel()
        {
        }

        /// <summary>
        /// Both counts report 0 and their setters ignore the value, so a subclass that holds data
        /// must override both.
        /// </summary>
        public virtual int ColumnCount
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public virtual int RowCount
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public virtual bool IsRowUsed(int row)
        {
            return false;
        }

        /// <summary>
        /// Takes over the source's subscribers by sharing its delegate instances. Delegates are
        /// immutable, so a later subscribe or unsubscribe on either model builds a new delegate and
        /// does not affect the other model.
        /// </summary>
        internal virtual void CopyHandlersFrom(DefaultSheetDataModel source)
        {
            this.changedHandlers = source.changedHandlers;
            this.afterChangedHandlers = source.afterChangedHandlers;
        }

        #region INonEmptyCells Member

        /// <summary>
        /// Scans the row left to right from column + 1 and returns the first column whose GetValue
        /// is not null, or -1. Passing -1 starts at column 0, and Math.Max turns any lower value
        /// into 0 as well. Each call reads every column up to the hit, so a full-sheet scan costs
        /// rows times columns reads.
        /// </summary>
        public virtual int NextNonEmptyColumnInRow(int row, int column)
        {
            int colCnt = ColumnCount;
            column = Math.Max(0, column + 1);

            for (; column < colCnt; column++)
            {
                if (GetValue(row, column) != null)
                {
                    return column;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the first row after row that has any non-null cell, or -1. Values below -1 are
        /// clamped so the search starts at row 0. With the base GetValue, which always returns
        /// null, every call yields -1.
        /// </summary>
        public virtual int NextNonEmptyRow(int row)
        {
            int result = -1;
            int rowCnt = RowCount;

            if (row < -1) row = -1;

            row++;
            for (; row < rowCnt; row++)
            {
                if (NextNonEmptyColumnInRow(row, -1) != -1)
                {
                    result = row;
                    break;
                }
            }
            return result;
        }

        public virtual bool IsEmpty()
        {
            return false;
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
        /// No cell is editable, every read returns null and every write is dropped, so the scanning
        /// methods above find nothing until a subclass overrides GetValue.
        /// </summary>
        public virtual bool IsEditable(int row, int column)
        {
            return false;
        }

        public virtual object GetValue(int row, int column)
        {
            return null;
        }

        public virtual void SetValue(int row, int column, object value)
        {
        }

        public virtual string GetNote(int row, int column)
        {
            return null;
        }

        public virtual void SetNote(int row, int column, string value)
        {
        }

        public virtual object GetTag(int row, int column)
        {
            return null;
        }

        public virtual void SetTag(int row, int column, object value)
        {
        }

        /// <summary>
        /// Add and remove are marked Synchronized, so the runtime locks the model instance around
        /// each change to the handler list; raising the event in OnChanged takes no lock.
        /// </summary>
        public event SheetDataModelEventHandler Changed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this.changedHandlers += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this.changedHandlers -= value; }
        }

        /// <summary>
        /// Puts handler at the front of the invocation list, so it runs before every handler
        /// already subscribed, whereas Changed += appends. With no subscribers it falls back to the
        /// event. This path does not take the instance lock that the event accessors use.
        /// </summary>
        internal void AddChangedHandler(SheetDataModelEventHandler handler)
        {
            if (this.changedHandlers == null)
            {
                Changed += handler;
                return;
            }
            var deles = this.changedHandlers.GetInvocationList();
            this.changedHandlers = (SheetDataModelEventHandler)Delegate.Combine(handler, Delegate.Combine(deles));
        }
        /// <summary>
        /// Fires the Changed event handler.
        /// </summary>
        /// <param name="e">The event parameter.</param>
        protected virtual void OnChanged(SheetDataModelEventArgs e)
        {
            // Changed subscribers run first, and AfterChanged subscribers run only after all of
            // them return. An exception from a Changed handler stops the chain before AfterChanged
            // is reached.
            if (this.changedHandlers != null)
            {
                this.changedHandlers(this, e);
            }
            InvokeAfterChanged(e);
        }

        /// <summary>
        /// Does nothing, not even raising AfterChanged, when Changed has no subscribers, because
        /// this check comes before OnChanged. A single cell is reported as a 1 by 1 CellsUpdated
        /// block.
        /// </summary>
        protected virtual void FireChanged(int row, int column)
        {
            if (this.changedHandlers != null)
            {
                OnChanged(new SheetDataModelEventArgs(row, column, 1, 1, SheetDataModelEventType.CellsUpdated));
            }
        }

        /// <summary>
        /// Explicit interface event: it can be subscribed only through an IChartSupport reference,
        /// and OnChanged invokes its handlers after the Changed handlers.
        /// </summary>
        event SheetDataModelEventHandler IChartSupport.AfterChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this.afterChangedHandlers += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this.afterChangedHandlers -= value; }
        }

        private void InvokeAfterChanged(SheetDataModelEventArgs e)
        {
            this.afterChangedHandlers?.Invoke(this, e);
        }

        protected virtual void FireChanged(int row, int column, int rowCount, int columnCount)
        {
            if (this.changedHandlers != null)
            {
                OnChanged(new SheetDataModelEventArgs(row, column, rowCount, columnCount, SheetDataModelEventType.CellsUpdated));
            }
        }

        /// <summary>
        /// Overload for other change kinds. Like the other overloads, it raises nothing when
        /// Changed has no subscribers.
        /// </summary>
        protected virtual void FireChanged(int row, int column, int rowCount, int columnCount, SheetDataModelEventType type)
        {
            if (this.changedHandlers != null)
            {
                OnChanged(new SheetDataModelEventArgs(row, column, rowCount, columnCount, type));
            }
        }
    }
}
