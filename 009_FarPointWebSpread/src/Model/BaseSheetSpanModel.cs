using System;
using System.Collections;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// Base Sheet span Model
	/// </summary>
	[Serializable]
	public abstract class BaseSheetSpanModel : ISheetSpanModel
	{
		/// <summary>
		/// Lets GetEnumerator hand back a usable empty sequence instead of null, so callers can
		/// loop over it without a null check.
		/// </summary>
		private sealed class NullEnumerator : IEnumerator 
		{
        public NullEnumerator()
        {
        }

        object IEnumerator.Current 
        {
			get 
			{
				// Throws because there is never a current element; MoveNext always returns false.
				throw new InvalidOperationException();
			}
        }

        bool IEnumerator.MoveNext() 
        {
			return false;
        }

        void IEnumerator.Reset() 
        {
        }
    }

		/// <summary>
		/// Returns whether the span model is empty.
		/// </summary>
		public virtual bool IsEmpty() 
		{
			// Returns true, which agrees with GetEnumerator producing no spans.
			return true;
		}

		/// <summary>
		/// Returns an enumerator over the spans in the specified cell range.
		/// </summary>
		/// <param name="row">The row index.</param>
		/// <param name="column">The column index.</param>
		/// <param name="rowCount">The number of row.</param>
		/// <param name="columnCount">The number of column.</param>
		/// <returns>An IEnumerator object that can be used to iterate the spans in the range.</returns>
		public virtual IEnumerator GetEnumerator(int row, int column, int rowCount, int columnCount)
		{
			// Returns a new empty enumerator on every call, whatever range is asked for.
			return new NullEnumerator();
		}

		/// <summary>
		/// Adds a span at the specified cell.
		/// </summary>
		/// <param name="row">The row index.</param>
		/// <param name="column">The column index.</param>
		/// <param name="rowCount">The row count.</param>
		/// <param name="columnCount">The column count.</param>
		/// <returns>Whether the span was added.</returns>
		public virtual bool Add(int row, int column, int rowCount, int columnCount) 
		{
			// False reports that no span was stored, since this base model keeps none.
			return false;
		}

		/// <summary>
		/// Removes a span at the specified cell.
		/// </summary>
		/// <param name="row">The row index.</param>
		/// <param name="column">The column index.</param>
		public virtual void Remove(int row, int column)	
		{
		}

		/// <summary>
		/// Finds a span at the specified lication.
		/// </summary>
		/// <param name="row">The row index.</param>
		/// <param name="column">The column index.</param>
		/// <returns>A CellRange of the span.</returns>
		public virtual CellRange Find(int row, int column) 
		{
			// Null means that no span covers the cell.
			return null;
		}

		/// <summary>
		/// Clears all spans.
		/// </summary>
		public virtual void Clear() 
		{
		}
	}
}
