using System;
using System.Drawing;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Event data for painting the background of a printed page.
    /// </summary>
    public class PrintBackgroundEventArgs : EventArgs
    {
        /// <summary>
        /// Stored only; no member reads it.
        /// </summary>
        private RalraNo spread;
        private Graphics g;
        private Rectangle sheetRectangle;
        private int pageNum;

        public PrintBackgroundEventArgs(RalraNo spread, Graphics g, Rectangle sheetRectangle, int pageNum)
        {
            this.spread = spread;
            this.g = g;
            this.sheetRectangle = sheetRectangle;
            this.pageNum = pageNum;
        }

        /// <summary>
        /// Gets the graphics to paint on.
        /// </summary>
        public Graphics Graphics
        {
            get
            {
                return g;
            }
        }

        /// <summary>
        /// Gets the rectangle of the sheet on the page.
        /// </summary>
        public Rectangle SheetRectangle
        {
            get
            {
                return sheetRectangle;
            }
        }

        /// <summary>
        /// Gets or sets the page number.
        /// </summary>
        public int PageNumber
        {
            get
            {
                return pageNum;
            }
            // Handlers may change the page number.
            set
            {
                pageNum = value;
            }
        }
    }

    /// <summary>
    /// Event data for aborting a print job.
    /// </summary>
    public class PrintAbortEventArgs : EventArgs
    {
        private RalraNo spread;
        private bool abort;

        public PrintAbortEventArgs(RalraNo spread, bool abort)
        {
            this.spread = spread;
            this.abort = abort;
        }

        /// <summary>
        /// Gets or sets whether printing is aborted.
        /// </summary>
        public bool Abort
        {
            get
            {
                return abort;
            }
            // Handlers set this to true to request abort; the constructor value is only the
            // starting state.
            set
            {
                abort = value;
            }
        }
    }

    /// <summary>
    /// Event data for supplying an image that cannot be loaded from the file system.
    /// </summary>
    public class PrintExternalImageEventArgs : EventArgs
    {
        private RalraNo spread;
        private Image image;
        private Rectangle imageRectangle;
        private string uri = string.Empty;

        public PrintExternalImageEventArgs(RalraNo spread, Rectangle imageRectangle, string uri)
        {
            this.spread = spread;
            this.imageRectangle = imageRectangle;
            this.uri = uri;
        }

        /// <summary>
        /// Gets or sets the image to print.
        /// </summary>
        public Image Image
        {
            get
            {
                return image;
            }
            // Left null when no handler supplies an image, and the background is then reported as
            // not painted.
            set
            {
                image = value;
            }
        }

        /// <summary>
        /// Gets the rectangle the image fills.
        /// </summary>
        public Rectangle ImageRectangle
        {
            // Always starts at 0, 0 with the cell's size; the caller chooses where it is drawn.
            get
            {
                return imageRectangle;
            }
        }

        /// <summary>
        /// Gets the address of the image.
        /// </summary>
        public string Uri
        {
            get
            {
                return uri;
            }
        }
    }
}
