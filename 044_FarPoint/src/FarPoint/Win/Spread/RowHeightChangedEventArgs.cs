using System;
using System.Collections;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the RowHeightChanged event arguments.
	/// </summary>
	public class RowHeightChangedEventArgs : EventArgs
	{
		// Fields
		private SpreadView spreadView;
		/// <summary>
		/// This holds the list of rows that already changed, as given by the caller and not copied.
		/// </summary>
		private ArrayList rowList;
		private bool rowHeader;
		/// <summary>
		/// The three-argument constructor always sets this to false.
		/// </summary>
		private bool footer;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.RowHeightChangedEventArgs"/>
		/// class using the specified<see cref="FarPoint.Win.Spread.SpreadView"/>, list of changed rows,
		/// and whether the height of the row header has been changed.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		/// <param name="rowList">The list of rows that had the height changed.</param>
		/// <param name="header">A value indicating whether the height of the row header has been changed.</param>
		public RowHeightChangedEventArgs(SpreadView view, ArrayList rowList, bool header)
		{
			// This overload has no footer flag, so Footer reports false.
			this.spreadView = view;
			this.rowList = rowList;
			this.rowHeader = header;
      // This explicit assignment repeats the bool default of false.
      this.footer = false;
		}

      /// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.RowHeightChangedEventArgs"/>
		/// class using the specified<see cref="FarPoint.Win.Spread.SpreadView"/>, list of changed rows,
		/// and whether the height of the row header has been changed.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		/// <param name="rowList">The list of rows that had the height changed.</param>
		/// <param name="header">A value indicating whether the height of the row header has been changed.</param>
      public RowHeightChangedEventArgs(SpreadView view, ArrayList rowList, bool header, bool footer)
      {
          // Use this overload when the change is in the footer. Header and Footer are stored
          // independently.
          this.spreadView = view;
          this.rowList = rowList;
          this.rowHeader = header;
          this.footer = footer;
      }


		/// <summary>
		/// Gets the <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the RowHeightChanged event.
		/// </summary>
		public SpreadView View
		{
			get {return spreadView;}
		}

		/// <summary> 
		/// Gets the list of rows that had the height changed.
		/// </summary>
		public ArrayList RowList
		{
			// This can be null if the caller passed null.
			get{return rowList;}
		}

		/// <summary>
		/// Gets a value indicating whether the height of the row header has been changed.
		/// </summary>
		public bool Header
		{
			get{return this.rowHeader;}
		}

      /// <summary>
      /// Gets a value indicating whether the height of the row footer has been changed.
      /// </summary>
      public bool Footer
      {
          // This is false unless the four-argument overload was given true.
          get { return footer; }
      }
	}
}
