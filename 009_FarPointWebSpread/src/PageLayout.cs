namespace FarPoint.Web.Spread
{
    /// <summary>
    /// The PageLayout class is used to hold the row and column values for the start and end points
    /// of a page layout when printing.
    /// </summary>
    internal class PageLayout
    {

        /// <summary>
        /// Constructor for the PageLayout class.
        /// </summary>
        public PageLayout( int row1, int column1, int row2, int column2, float pageWidth, float pageHeight )
        {
            // Stores the start and end cells of one printed page together with the size of the
            // page.
            this.row1 = row1;
            this.column1 = column1;
            this.row2 = row2;
            this.column2 = column2;
            this.pageWidth = pageWidth;
            this.pageHeight = pageHeight;
        }

        /// <summary>
        /// Constructor for the PageLayout class.
        /// </summary>
        public PageLayout( int row1, int column1, int row2, int column2 )
        {
            // With this constructor, PageWidth and PageHeight stay 0.
            this.row1 = row1;
            this.column1 = column1;
            this.row2 = row2;
            this.column2 = column2;
        }

        /// <summary>
        /// The beginning row value
        /// </summary>
        public int RowStart
        {
            get
            {
                return row1;
            }
        }

        /// <summary>
        /// The beginning column value
        /// </summary>
        public int ColumnStart
        {
            get
            {
                return column1;
            }
        }

        /// <summary>
        /// The ending row value
        /// </summary>
        public int RowEnd
        {
            get
            {
                return row2;
            }
        }

        /// <summary>
        /// The ending column value
        /// </summary>
        public int ColumnEnd
        {
            get
            {
                return column2;
            }
        }

        /// <summary>
        /// The page width
        /// </summary>
        public float PageWidth
        {
            get
            {
                return pageWidth;
            }
        } 

        /// <summary>
        /// The page height
        /// </summary>
        public float PageHeight
        {
            get
            {
                return pageHeight;
            }
        }  
  
        
        /// <summary>
        /// Each value is set only by a constructor and never changes afterwards. No check is made
        /// that row1 is not greater than row2, or that column1 is not greater than column2.
        /// </summary>
        private int row1; 
        private int column1;
        private int row2;
        private int column2;
        private float pageWidth;
        private float pageHeight;
    }         
}
