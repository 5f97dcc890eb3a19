using System;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Represents the child view event data, which is used with the CreateChildViewEvent event. For use with older Spread for ASP.NET releases.
    /// </summary>
    public class CreateChildViewEventArgs : EventArgs
    {
        /// <summary>
        /// Sheet is fixed at construction; only the pager can be swapped.
        /// </summary>
        private SheetView sheet;
        /// <summary>
        /// Null when the one-argument constructor is used, until a handler sets Pager.
        /// </summary>
        private PagerInfo pagerInfo;

        /// <summary>
        /// Initializes a new instance of the CreateChildViewEventArgs class.
        /// </summary>
        /// <param name="sheet">The sheet for the pagination.</param>
        public CreateChildViewEventArgs(SheetView sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>
        /// Initializes a new instance of the CreateChildViewEventArgs class.
        /// </summary>
        /// <param name="sheet">The sheet for the pagination.</param>
        /// <param name="info">The PagerInfo for interaction with the pagination.</param>
        public CreateChildViewEventArgs(SheetView sheet, PagerInfo info)
        {
            this.sheet = sheet;
            this.pagerInfo = info;
        }

        /// <summary>
        /// Gets the sheet for pagination.
        /// </summary>
        public SheetView SheetView
        {
            get
            {
                return sheet;
            }
        }

        /// <summary>
        /// Gets and sets the PagerInfo object for pagination.
        /// </summary>
        public PagerInfo Pager
        {
            get
            {
                return pagerInfo;
            }
            // Handlers may assign a PagerInfo to control pagination of the child view; null is
            // accepted.
            set
            {
                pagerInfo = value;
            }
        }
    }
}
