using System;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// This is the event data for the <see cref="SpreadView.PrintPageBackground"/> event.
    /// </summary>
    public class PrintBackgroundEventArgs : EventArgs
    {
        private SpreadView _view;
        private Graphics _g;
        /// <summary>
        /// This is the area the worksheet occupies on the printed page. Handlers paint the
        /// background relative to it.
        /// </summary>
        private Rectangle _sheetRectangle;
        private int _pageNumber;

        /// <summary>
        /// Creates a new instance of the PrintBackgroundEventArgs class.
        /// </summary>
        /// <param name="view">The SpreadView object for this event.</param>
        /// <param name="g">The Graphics object used to print.</param>
        /// <param name="sheetRectangle">The Rectangle object containing the worksheet.</param>
        /// <param name="pageNum">The page number of the page being printed.</param>
        public PrintBackgroundEventArgs(SpreadView view, Graphics g, Rectangle sheetRectangle, int pageNum)
        {
            this._view = view;
            this._g = g;
            this._sheetRectangle = sheetRectangle;
            this._pageNumber = pageNum;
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
        /// Gets a Rectangle that contains the size of the printing area of the worksheet.
        /// </summary>
        /// <value>A Rectangle.</value>
        public Rectangle SheetRectangle
        {
            get
            {
                return this._sheetRectangle;
            }
        }

        /// <summary>
        /// Gets or sets the page number of the page being printed.
        /// </summary>
        /// <value>The page number of the page being printed.</value>
        public int PageNumber
        {
            get
            {
                return this._pageNumber;
            }
            set
            {
                this._pageNumber = value;
            }
        }
    }
}
