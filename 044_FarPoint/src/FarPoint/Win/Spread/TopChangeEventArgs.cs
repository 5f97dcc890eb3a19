using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Provides data for the <see cref="SpreadView.TopChange"/> event.
	/// </summary>
	public class TopChangeEventArgs : EventArgs
	{
		/// <summary>
		/// The view is stored but has no public getter here. Handlers see only the row indexes and
		/// the viewport.
		/// </summary>
		SpreadView _view;
		int _oldTop;
		int _newTop;
		int _rowViewportIndex;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.TopChangeEventArgs" /> class.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="oldTop">The old top.</param>
		/// <param name="newTop">The new top.</param>
		/// <param name="rowViewportIndex">Index of the row viewport.</param>
		public TopChangeEventArgs(SpreadView view, int oldTop, int newTop, int rowViewportIndex)
		{
			_view = view;
			// NewTop minus OldTop gives the scroll distance in rows. For example, 5 and 2 give -3,
			// which is three rows up.
			_oldTop = oldTop;
			_newTop = newTop;
			_rowViewportIndex = rowViewportIndex;
		}

		/// <summary>
		/// Gets the old top.
		/// </summary>
		/// <value>The old top.</value>
		public int OldTop
		{
			get
			{
				return _oldTop;
			}
		}

		/// <summary>
		/// Gets the new top.
		/// </summary>
		/// <value>The new top.</value>
		public int NewTop
		{
			get
			{
				return _newTop;
			}
		}

		/// <summary>
		/// Gets the index of the viewport.
		/// </summary>
		/// <value>The index of the viewport.</value>
		public int RowViewportIndex{
			get
			{
				return _rowViewportIndex;
			}
		}
		}
		}
