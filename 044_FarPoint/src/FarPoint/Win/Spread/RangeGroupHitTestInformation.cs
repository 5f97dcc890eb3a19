namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Specifies the hit test information for range groups.
	/// </summary>
	public class RangeGroupHitTestInformation
	{
		//
		// * Fields
		//
		private bool _locationInRangeGroupButton;
		/// <summary>
		/// The four area flags are set by internal code. When all are false, InColumnPanel is true.
		/// </summary>
		internal bool inCorner = false;
        internal bool inRowBar = false;
        internal bool inColumnBar = false;
		internal bool inRowPanel = false;
		
        /// <summary>
        /// The value -1 means no level has been found yet. The row and column accessors also return
        /// -1 when the area does not match.
        /// </summary>
        internal int level = -1;
		internal int index = -1;
		
		
		//
		// * Constructors
		//
		
		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.RangeGroupHitTestInformation"/> class.
		/// </summary>
		public RangeGroupHitTestInformation()
		{
			// These assignments repeat the field initializers. The button flag is left at its
			// default of false.
			inCorner = false;
			inRowBar = false;
			inColumnBar = false;
			inRowPanel = false;
		
			level = -1;
			index = -1;
		}

		//
		// * Properties
		//

		/// <summary>
		/// Gets a value indicating whether the mouse is in a range group button.
		/// </summary>
		public bool InRangeGroupButton
		{
			// The setter is internal, so only assembly code can mark a button hit.
			get {return _locationInRangeGroupButton;}			
            internal set { _locationInRangeGroupButton = value; }
		}		
		
		/// <summary>
		/// Gets a value indicating whether the mouse is in the corner.
		/// </summary>
		public  bool InCorner
		{
			get {return inCorner;}
		}
		
		/// <summary>
		/// Gets a value indicating whether the mouse is in the row bar.
		/// </summary>
		public bool InRowBar
		{
			get {return inRowBar;}
		}

		/// <summary>
		/// Gets a value indicating whether the mouse is in the column bar.
		/// </summary>
		public bool InColumnBar
		{
			get {return inColumnBar;}
		}

		/// <summary>
		/// Gets a value indicating whether the mouse is in the row panel.
		/// </summary>
		public bool InRowPanel
		{
			get {return inRowPanel;}
		}

		/// <summary>
		/// Gets a value indicating whether the mouse is in the column panel.
		/// </summary>
		public bool InColumnPanel
		{
			// This value is derived, not stored. A new instance with all flags false reports
			// InColumnPanel as true.
			get {return !inCorner && !inRowBar && !inColumnBar && !inRowPanel;}
		}

		/// <summary>
		/// Gets the range group level for a location.
		/// </summary>
		public int RowLevel
		{
			// The shared level applies to rows only when the row bar or row panel flag is set.
			// Otherwise this returns -1.
			get	{return (inRowBar || inRowPanel)? level : -1;}
		}

		/// <summary>
		/// Gets the range group index for a location.
		/// </summary>
		public int RowIndex
		{
			// The shared index applies to rows only in the row bar or row panel. Otherwise this
			// returns -1.
			get	{return (inRowBar || inRowPanel)? index : -1;}
		}

		/// <summary>
		/// Gets the range group level for a location.
		/// </summary>
		public int ColumnLevel
		{
			// This uses the derived InColumnPanel, so on a new instance with level still at -1,
			// the result is -1.
			get	{return (inColumnBar ||InColumnPanel)? level : -1;}
		}

		/// <summary>
		/// Gets the range group index for a location.
		/// </summary>
		public int ColumnIndex
		{
			get
            {
                // The index and level fields are shared between rows and columns. The area flags
                // decide which axis they belong to.
                return (inColumnBar || InColumnPanel) ? index : -1;
			}
		}
	}
}
