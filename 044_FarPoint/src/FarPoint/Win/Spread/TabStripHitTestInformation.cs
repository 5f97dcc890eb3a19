namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Holds the location information for the mouse cursor's position within the <see cref="FarPoint.Win.Spread.SheetTabStrip"/>.
	/// </summary>
	public class TabStripHitTestInformation
	{
		/// <summary>
		/// This is set by internal code. A value of -1 means no sheet tab was hit.
		/// </summary>
		internal int sheet;
		/// <summary>
		/// This is set by internal code. TabStripButton.None means no tab-strip button was hit.
		/// </summary>
		internal TabStripButton button;
		 
		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.TabStripHitTestInformation"/> class
		/// with the default index and button type.
		/// </summary>
		public TabStripHitTestInformation()
		{
			// The default of -1 means no sheet until a hit test fills this in.
			sheet = -1;
			button = TabStripButton.None;
		}	

		/// <summary>
		/// Gets the index of the spreadsheet selected in the <see cref="FarPoint.Win.Spread.SheetTabStrip"/>.
		/// </summary>
		public int Sheet
		{
			get {return sheet;}
		}

		/// <summary>
		/// Gets which button in the tab bar was selected.
		/// </summary>
		public TabStripButton Button
		{
			get {return button;}
		}
	}
}
