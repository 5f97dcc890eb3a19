using GrapeCity.Spreadsheet.Drawing;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Specifies the hit test information for the viewport.
	/// </summary>
	public class ViewportHitTestInformation
	{
        /// <summary>
        /// The area kind is set by internal code. Exactly one of the In properties compares equal
        /// to it.
        /// </summary>
        internal ColumnKind area;
        internal int row;
        internal int column;
        internal object hitData;
        /// <summary>
        /// This is set only through the internal setter of EnhancedShapeInfo. It stays null until
        /// assigned.
        /// </summary>
        private HitTestInfo _hitTestInfo; // shapes

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.ViewportHitTestInformation"/> class.
		/// </summary>
		public ViewportHitTestInformation()
		{
			// ColumnKind.Kind0 matches none of the In properties, so a new instance reports no
			// area hit.
			area = ColumnKind.Kind0;
			row = -1;
			column = -1;
		}

		/// <summary>
		/// Gets a value indicating whether the mouse is in the drag fill button.
		/// </summary>
		public bool InDragFillButton
		{
			get { return area == ColumnKind.Kind1; }
		}
		
		/// <summary>
		/// Gets a value indicating whether the mouse is in the drag fill.
		/// </summary>
		public bool InDragFill
		{
			get {return area == ColumnKind.Kind2;}
		}

		/// <summary>
		/// Gets a value indicating whether the mouse is in the drag drop.
		/// </summary>
		public bool InDragDrop
		{
			get {return area == ColumnKind.Kind3;}
		}

		/// <summary>
		/// Gets a value indicating whether the mouse is in the note indicator area.
		/// </summary>
		public bool InNoteIndicator
		{
			get {return area == ColumnKind.Kind5;}
		}

		/// <summary>
		/// Gets a value indicating whether the mouse is in the note area.
		/// </summary>
		public bool InNote
		{
			// Kind4 is the note body and Kind5 is the note indicator. They are separate areas.
			get {return area == ColumnKind.Kind4;}
		}

        public bool InShape
        {
            get { return area == ColumnKind.Kind6; }
        }

        public bool InReservedLocation
        {
            get { return area == ColumnKind.Kind7; }
        }

		/// <summary>
		/// Gets the row of the viewport.
		/// </summary>
		public int Row
		{
			get 
			{
				return row;
			}
		}

		/// <summary>
		/// Gets the column of the viewport.
		/// </summary>
		public int Column
		{
			get
			{			 
				return column;
			}	 
		}

        /// <summary>
        /// This is null unless internal code assigns it.
        /// </summary>
        public HitTestInfo EnhancedShapeInfo
        {
            get { return _hitTestInfo; }
            internal set { _hitTestInfo = value; }
        }
        
    }
}
