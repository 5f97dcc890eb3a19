namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Specifies the hit test information for the title bar.
    /// </summary>
    public class TitlebarHitTestInformation
    {
        /// <summary>
        /// Both flags are set only by internal code. Outside code sees them as read-only.
        /// </summary>
        internal bool inTitle;
        internal bool inSubtitle;

        /// <summary>
        /// Initializes a new instance of the <see cref="TitlebarHitTestInformation"/> class.
        /// </summary>
        public TitlebarHitTestInformation()
        {
            // These assignments repeat the bool defaults. A new instance reports that neither area
            // was hit.
            inTitle = false;
            inSubtitle = false;
        }

        /// <summary>
        /// Gets a value indicating whether the mouse is in the title area.
        /// </summary>
        public bool InTitle
        {
            get { return inTitle; }
        }

        /// <summary>
        /// Gets a value indicating whether the mouse is in the subTitle area.
        /// </summary>
        public bool InSubtitle
        {
            get { return inSubtitle; }
        }
    }
}
