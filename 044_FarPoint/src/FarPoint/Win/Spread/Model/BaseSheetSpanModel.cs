/*
 * Defines event data for span model changes and an abstract span model base that acts as an
 * always-empty model: it reports no spans, Add returns false, Find returns null, and Remove and
 * Clear do nothing. Derived models override these members and call FireChanged to raise Changed
 * with the affected rectangle and event type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace FarPoint.Win.Spread.Model
{
	/// <summary>
	/// Read-only record of the rectangle and kind of a span change, handed to Changed handlers.
	/// </summary>
	public class SheetSpanModelEventArgs : EventArgs
	{
		private int _row;
		private int _column;
		private int _rowCount;
		private int _columnCount;
		private SheetSpanModelEventType _type;
		public SheetSpanModelEventArgs (int row, int column, int rowCount, int columnCount, SheetSpanModelEventType type) : base ()
		{
		    _row = row;
		    _column = column;
		    _rowCount = rowCount;
		    _columnCount = columnCount;
		    _type = type;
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
		public SheetSpanModelEventType Type
		{
		    get
		    {
		        return _type;
		    }
		}
	}
	/// <summary>
	/// Same shape as SheetSpanModelEventArgs, but it carries a SheetSpanModelChangingEventType.
	/// </summary>
	public class SheetSpanModelChangingEventArgs : EventArgs
	{
		private int _row;
		private int _column;
		private int _rowCount;
		private int _columnCount;
		private SheetSpanModelChangingEventType _type;
		public SheetSpanModelChangingEventArgs (int row, int column, int rowCount, int columnCount, SheetSpanModelChangingEventType type) : base ()
		{
		    _row = row;
		    _column = column;
		    _rowCount = rowCount;
		    _columnCount = columnCount;
		    _type = type;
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
		public SheetSpanModelChangingEventType Type
		{
		    get
		    {
		        return _type;
		    }
		}
	}
	[Serializable]
	public abstract class BaseSheetSpanModel : ISheetSpanModel
	{
		/// <summary>
		/// NonSerialized keeps subscribers out of serialized data, so a deserialized model starts
		/// with no handlers.
		/// </summary>
		[NonSerialized]
		private SheetSpanModelEventHandler _changed;
		protected BaseSheetSpanModel ()
		{
		}
		public virtual bool IsEmpty ()
		{
		    return true;
		}
		public virtual IEnumerator GetEnumerator (int row, int column, int rowCount, int columnCount)
		{
		    return new EmptyEnumerator ();
		}
		public virtual bool Add (int row, int column, int rowCount, int columnCount)
		{
		    return false;
		}
		public virtual void Remove (int row, int column)
		{
		}
		public virtual CellRange Find (int row, int column)
		{
		    return null;
		}
		public virtual void Clear ()
		{
		}
		public event SheetSpanModelEventHandler Changed
		{
		    // Synchronized accessors lock on the instance, so concurrent subscribe and unsubscribe
		    // calls do not lose handlers.
		    [MethodImpl (MethodImplOptions.Synchronized)]
		    add
		    {
		        _changed += value;
		    }
		    [MethodImpl (MethodImplOptions.Synchronized)]
		    remove
		    {
		        _changed -= value;
		    }
		}
		/// <summary>
		/// Invokes handlers only when at least one is attached; an override sees every change
		/// raised through FireChanged.
		/// </summary>
		protected virtual void OnChanged (SheetSpanModelEventArgs e)
		{
		    if (_changed != null)
		        _changed (this, e);
		}
		protected virtual void FireChanged (int row, int column, int rowCount, int columnCount, SheetSpanModelEventType type)
		{
		    OnChanged (new SheetSpanModelEventArgs (row, column, rowCount, columnCount, type));
		}
		private class EmptyEnumerator : IEnumerator
		{
		    public EmptyEnumerator ()
		    {
		    }
		    public object Current
		    {
		        get
		        {
		            // MoveNext never succeeds, so any read of Current throws, as IEnumerator
		            // requires with no current element.
		            throw new InvalidOperationException ();
		        }
		    }
		    public bool MoveNext ()
		    {
		        return false;
		    }
		    public void Reset ()
		    {
		    }
		}
	}
}
