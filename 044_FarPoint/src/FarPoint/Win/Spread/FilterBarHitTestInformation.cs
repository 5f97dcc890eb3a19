namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Specifies the hit test information for the filter bar.
	/// </summary>
	public class FilterBarHitTestInformation
	{

		//
		// * Fields
		//
		internal int column;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.FilterBarHitTestInformation"/> class.
		/// </summary>

		public FilterBarHitTestInformation()
		{
		}
		 
		//
		// * Properties
		//

		/// <summary>
		/// Gets the column of the filter bar.
		/// </summary>
		public int Column
		{
			// The column field has no initializer and is not set in the constructor, so a new
			// instance reports 0, not -1.
			get{return column;}
		}
	}
}
