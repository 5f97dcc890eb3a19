namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Specifies the hit test information for headers.
	/// </summary>
	public class HeaderHitTestInformation
	{
		//
		// * Fields
		//
		internal bool inColumnResize = false;
		/// <summary>
		/// All flags and indices are set by internal code during a hit test. Outside code gets
		/// read-only access.
		/// </summary>
		internal bool inRowResize = false;
		internal bool inFilter = false;
		internal bool inSort = false;

		// these are variables for the new row expansion indicator
		internal bool inRowExpansion = false;
		/// <summary>
		/// The value -1 means no header row was found.
		/// </summary>
		internal int row = -1;
		internal int column = -1;
		/// <summary>
		/// Kept apart from row, because the row under the mouse can differ from the row being
		/// resized. A value of -1 means no resize.
		/// </summary>
		internal int resizingRow = -1;
		internal int resizingColumn = -1;
		
		// these are variables for the new note indicator
		internal bool inNote = false;
		/// <summary>
		/// This is separate from inNote. The indicator and the note body are reported
		/// independently.
		/// </summary>
		internal bool inNoteIndicator = false;
		
		//
		// * Constructors
		//
		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.HeaderHitTestInformation"/> class.
		/// </summary>
		public HeaderHitTestInformation()
		{
			// These assignments repeat the field initializers. They cover every field the class
			// declares.
			inColumnResize = false;
			inRowResize = false;
			inFilter = false;
			inSort = false;
            inRowExpansion = false;
            inNoteIndicator = false;
            inNote = false;
			row = -1;
			column = -1;
			resizingRow = -1;
			resizingColumn = -1;
        }

		//
		// * Properties
		//
		
		/// <summary>
		/// Gets a value indicating whether the mouse is in the row resize area.
		/// </summary>
		public bool InRowResize
		{
			get {return inRowResize;}
		}

		/// <summary>
		/// Gets a value indicating whether the mouse is in the column resize area.
		/// </summary>
		public bool InColumnResize
		{
			get {return inColumnResize;}
		}
		
		/// <summary>
		/// Gets a value indicating whether the mouse is in the filter area.
		/// </summary>
		public bool InFilter
		{
			get {return inFilter;}
		}

		/// <summary>
		/// Gets a value indicating whether the mouse is in the sort area.
		/// </summary>
		public bool InSort
		{
			get {return inSort;}
		}

		//
		// * properties of the new row expansion indicator
		//
		/// <summary>
		/// Gets a value indicating whether the mouse is in the row expansion area.
		/// </summary>
		public bool InRowExpansion
		{
			get {return inRowExpansion;}
		}
		
		//
		// * properties of the new note indicator
		//

		/// <summary>
		/// Gets a value indicating whether the mouse is in the note indicator area.
		/// </summary>

		public bool InNoteIndicator
		{
			get {return inNoteIndicator;}
		}

		/// <summary>
		/// Gets a value indicating whether the mouse is in the note area.
		/// </summary>

		public bool InNote
		{
			get {return inNote;}
		}

		/// <summary>
		/// Gets the row of the header.
		/// </summary>
		public int Row
		{
			get {return row;}
		}

		/// <summary>
		/// Gets the column of the header.
		/// </summary>
		public int Column
		{
			get {return column;}
		}

		/// <summary>
		/// Gets the row being resized.
		/// </summary>
		public int ResizingRow
		{
			// This is -1 unless the hit landed on a row resize area.
			get {return resizingRow;}
		}

		/// <summary>
		/// Gets the column being resized.
		/// </summary>
		public int ResizingColumn
		{
			// This is -1 unless the hit landed on a column resize area.
			get {return resizingColumn;}
		}
	}
}
