using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Specifies the hit test information.
    /// </summary>
    public class HitTestInformation
    {
        //
        // * Fields
        //
        internal int rowViewport = -1;
        /// <summary>
        /// The value -1 means no viewport was hit along that axis.
        /// </summary>
        internal int columnViewport = -1;
        /// <summary>
        /// HitTestType.Empty is the starting value until a hit test sets the type.
        /// </summary>
        internal HitTestType hitType = HitTestType.Empty;

        internal TabStripHitTestInformation tabStripInfo = null;
        internal ViewportHitTestInformation viewportInfo = null;
        internal HeaderHitTestInformation headerInfo = null;
        internal FilterBarHitTestInformation filterBarInfo = null;
        /// <summary>
        /// This has no initializer but is still null by default. The constructor assigns null
        /// explicitly.
        /// </summary>
        internal RangeGroupHitTestInformation rangeGroupInfo;
        internal TitlebarHitTestInformation titleBarInfo = null;


        /// <summary>
        /// Initializes a new instance of the <see cref="FarPoint.Win.Spread.HitTestInformation"/> class.
        /// </summary>
        public HitTestInformation()
        {
            // These assignments repeat the field initializers. Every sub-info starts as null.
            rowViewport = -1;
            columnViewport = -1;
            hitType = HitTestType.Empty;

            tabStripInfo = null;
            headerInfo = null;
            filterBarInfo = null;
            viewportInfo = null;
            rangeGroupInfo = null;
            titleBarInfo = null;
        }

        //
        // * Properties
        //

        /// <summary>
        /// Gets the index of the vertical viewport.
        /// </summary>
        public int RowViewport
        {
            get { return rowViewport; }
        }

        /// <summary>
        /// Gets the index of the horizontal viewport.
        /// </summary>
        public int ColumnViewport
        {
            get { return columnViewport; }
        }

        /// <summary>
        /// Gets what part of the spreadsheet the mouse is over.
        /// </summary>
        public HitTestType Type
        {
            // Callers should check this before using a sub-info. The others stay null unless
            // internal code fills them.
            get{return hitType;}
        }

        /// <summary>
        /// Gets whether the mouse is over the <see cref="FarPoint.Win.Spread.SheetTabStrip"/>.
        /// </summary>
        public TabStripHitTestInformation TabStripInfo
        {
            // This returns null unless the hit was on the tab strip.
            get { return tabStripInfo; }
        }

        /// <summary>
        /// Gets whether the mouse is over a header area.
        /// </summary>
        public HeaderHitTestInformation HeaderInfo
        {
            // This returns null unless header information was filled in.
            get { return headerInfo; }
        }
        
        /// <summary>
        /// Gets whether the mouse is over the filter bar.
        /// </summary>
        public FilterBarHitTestInformation FilterBarInfo
        {
            get { return filterBarInfo; }
        }

        /// <summary>
        /// Gets whether the mouse is over the viewport.
        /// </summary>
        public ViewportHitTestInformation ViewportInfo
        {
            // This returns null unless viewport information was filled in.
            get { return viewportInfo; }
        }
 
        /// <summary>
        /// Gets whether the mouse is over the range group.
        /// </summary>
        public RangeGroupHitTestInformation RangeGroupInfo
        {
            // This returns null unless range group information was filled in.
            get  { return rangeGroupInfo; }
        }

        /// <summary>
        /// Gets whether the mouse is over the title bar.
        /// </summary>
        public TitlebarHitTestInformation TitleBarInfo
        {
            get { return titleBarInfo; }
        }
    }
}
