/*
 * Groups HyperLink objects into one list, exposed through the Links property.
 */
using System.ComponentModel;

namespace FarPoint.Win.Spread.Dialogs
{
	[Category("HyperLinkEditor"), Browsable(false)]
    internal class HyperlinkEditor
    {
        #region Properties
        /// <summary>
        /// Starts as an empty array rather than null, but the setter stores any value, null
        /// included.
        /// </summary>
        HyperLink[] _links = new HyperLink[0];

        // Properties for HyperLink object. All begin with Link.

        [Category("HyperLinks")]
        public HyperLink[] Links
        {
            get { return _links; }
            set { _links = value; }
        }
        #endregion
    }
}
