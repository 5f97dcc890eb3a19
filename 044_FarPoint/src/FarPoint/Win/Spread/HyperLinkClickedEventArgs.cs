using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the HyperLinkClicked event arguments.
	/// </summary>
	public class HyperLinkClickedEventArgs : EventArgs
	{
		// Fields
		private SpreadView spreadView;
	    /// <summary>
	    /// This is the editing control, held by reference.
	    /// </summary>
	    private Control editingControl;
		/// <summary>
		/// The index and link are writable, so a handler can change which link is used.
		/// </summary>
		private int linkIndex;
		private string link;
		/// <summary>
		/// Row and column cannot be changed after construction.
		/// </summary>
		private int row;
		private int column;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.HyperLinkClickedEventArgs"/> class using the
		/// specified <see cref="FarPoint.Win.Spread.SpreadView"/>, the editing cell control, row and column indexes,
		/// link string and the hyperlink index.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		/// <param name="editingControl">A <see cref="System.Windows.Forms.Control"/>.</param>
		/// <param name="row">The row of the editing cell.</param>
		/// <param name="column">The column of the editing cell.</param>
		/// <param name="linkIndex">The index number of this <see cref="FarPoint.Win.Spread.HyperLink"/>.</param>
		/// <param name="link">The URL for the <see cref="FarPoint.Win.Spread.HyperLink"/> this is to be substituted.</param>
		public HyperLinkClickedEventArgs(SpreadView view, Control editingControl, int row, int column, int linkIndex, string link)
		{
			// None of the values are checked. A null link or a negative index is stored as given.
			this.spreadView = view;
            this.editingControl = editingControl;
			this.row = row;
			this.column = column;
			this.linkIndex = linkIndex;
			this.link = link;
  
		}
		
		/// <summary>
		/// Gets the <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the HyperLinkClicked event.
		/// </summary>
		public SpreadView View
		{
			get{return spreadView;}

		}

		/// <summary>
		/// Gets a <see cref="System.Windows.Forms.Control"/>.
		/// </summary>
		public Control EditingControl
		{
			get { return editingControl; }

		}

		/// <summary>
		/// Gets the row of the editing cell.
		/// </summary>
		public int Row
		{
			get{return row;}

		}

		/// <summary>
		/// Gets the column of the editing cell.
		/// </summary>
		public int Column
		{
			get{return column;}
		}
		

		/// <summary>
		/// Gets or sets the index number of this <see cref="FarPoint.Win.Spread.HyperLink"/>.
		/// </summary>
		public int LinkIndex
		{
			get{return linkIndex;}
			// The new index is not checked against the number of links in the cell.
			set{linkIndex = value;}
		}
		
		/// <summary>
		/// Gets or sets the URL for the <see cref="FarPoint.Win.Spread.HyperLink"/> to be substituted.
		/// </summary>
		public string Link
		{
			get{return link;}
			// Setting this replaces the link. The raiser reads the value back after the handlers
			// run.
			set{link = value;}
		}
	}
}
