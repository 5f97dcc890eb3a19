using System;


namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Provides data for printing.
    /// </summary>
    public class PrintEventArgs : EventArgs
    {
        private int sheetIndex;
        /// <summary>
        /// Header and pageBreak start true, but both constructors overwrite them from their
        /// arguments.
        /// </summary>
        private bool header = true;
        private bool skip;
        private bool pageBreak = true;
        /// <summary>
        /// Stays null until a handler supplies HTML to render for this page.
        /// </summary>
        private string html;
        /// <summary>
        /// Stays -1 unless the row constructor is used, so -1 means no specific row was given.
        /// </summary>
        private int row = -1;

        /// <summary>
        /// Initializes a new instance of the PrintEventArgs class.
        /// </summary>
        /// <param name="sheetIndex"></param>
        /// <param name="header"></param>
        /// <param name="pageBreak"></param>
        /// <param name="skip"></param>
        public PrintEventArgs(int sheetIndex, bool header, bool pageBreak, bool skip)
        {
            this.sheetIndex = sheetIndex;
            this.header = header;
            this.pageBreak = pageBreak;
            this.skip = skip;
        }

        /// <summary>
        /// Same as the four-argument form but also records the row the event concerns.
        /// </summary>
        public PrintEventArgs(int sheetIndex, bool header, bool pageBreak, bool skip, int row)
        {
            this.sheetIndex = sheetIndex;
            this.header = header;
            this.pageBreak = pageBreak;
            this.skip = skip;
            this.row = row;
        }

        /// <summary>
        /// Gets the sheet index for pagination.
        /// </summary>
        public int SheetIndex
        {
            get
            {
                return sheetIndex;
            }
        }

        /// <summary>
        /// Gets the header information for pagination.
        /// </summary>
        public bool Header
        {
            get
            {
                return header;
            }
        }

        /// <summary>
        /// Gets and sets the skip information for pagination.
        /// </summary>
        public bool Skip
        {
            get
            {
                return skip;
            }
            set
            {
                skip = value;
            }
        }

        /// <summary>
        /// Gets the page break information for pagination.
        /// </summary>
        public bool PageBreak
        {
            get
            {
                return pageBreak;
            }
            set
            {
                pageBreak = value;
            }
        }

        /// <summary>
        /// Gets or sets the html that will be rendered for pagination.
        /// </summary>
        public string Content
        {
            get
            {
                return html;
            }
            set
            {
                html = value;
            }
        }


        public int Row
        {
            get
            {
                return row;
            }
        }
    }
}
