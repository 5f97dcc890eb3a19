using System;
using System.Drawing;
using FarPoint.Win.Spread.Model;


namespace FarPoint.Win.Spread
{
    /// <summary>
    /// This is the event data for the <see cref="SpreadView.PrintHeaderFooterArea"/> event.
    /// </summary>
    public class PrintHeaderFooterAreaEventArgs : EventArgs
    {
        private SpreadView _view;
        private Graphics _g;
        /// <summary>
        /// A single args type serves both areas. IsHeader tells a handler whether it is drawing the
        /// header or the footer.
        /// </summary>
        private bool _isHeader;
        private Rectangle _rectangle;
        private int _pageNumber;
        /// <summary>
        /// These are the cells laid out in the header or footer area on this page.
        /// </summary>
        private CellRange _cells;
        /// <summary>
        /// Starts false, so printing continues unless a handler sets Cancel.
        /// </summary>
        private bool _cancel;

        /// <summary>
        /// Creates a new instance of the PrintHeaderFooterAreaEventArgs class.
        /// </summary>
        /// <param name="view">The SpreadView object for this event.</param>
        /// <param name="g">The Graphics object used to print.</param>
        /// <param name="isHeader">Whether the object should be printed as a header or footer.</param>
        /// <param name="rectangle">The <see cref="System.Drawing.Rectangle"/> object in which the header or footer prints.</param>
        /// <param name="pageNum">The page number of the page being printed.</param>
        /// <param name="cells">A <see cref="CellRange"/> that contains the cells in the header or footer.</param>
        public PrintHeaderFooterAreaEventArgs(SpreadView view, Graphics g, bool isHeader, Rectangle rectangle, int pageNum, CellRange cells)
        {
            this._view = view;
            this._g = g;
            this._isHeader = isHeader;
            this._rectangle = rectangle;
            this._pageNumber = pageNum;
            this._cells = cells;
        }

        /// <summary>
        /// Gets or sets whether to stop the printing or previewing.
        /// </summary>
        /// <value>Whether to stop the printing or previewing.</value>
        public bool Cancel
        {
            get
            {
                return this._cancel;
            }
            set
            {
                this._cancel = value;
            }
        }

        /// <summary>
        /// Gets the Graphics object used in printing.
        /// </summary>
        /// <value>The Graphics object used in printing.</value>
        public Graphics Graphics
        {
            get
            {
                return this._g;
            }
        }

        /// <summary>
        /// Gets a Rectangle that contains the printing area of the header or footer.
        /// </summary>
        /// <value>A Rectangle.</value>
        public Rectangle Rectangle
        {
            get
            {
                return this._rectangle;
            }
        }

        /// <summary>
        /// Gets the page number of the page being printed.
        /// </summary>
        /// <value>The page number of the page being printed.</value>
        public int PageNumber
        {
            get
            {
                return this._pageNumber;
            }
        }

        /// <summary>
        /// Gets the CellRange in the header or footer area.
        /// </summary>
        /// <value>The CellRange in the header or footer area.</value>
        public CellRange Cells
        {
            get
            {
                return this._cells;
            }
        }

        /// <summary>
        /// Gets whether this header or footer is printed as a header.
        /// </summary>
        /// <value>Whether this header or footer is printed as a header.</value>
        public bool IsHeader
        {
            get
            {
                return this._isHeader;
            }
        }
    }
}
