using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the PrintPreviewShowing event arguments.
	/// </summary>
    public class PrintPreviewShowingEventArgs : EventArgs
    {
        /// <summary>
        /// The view is stored but no property exposes it.
        /// </summary>
        private SpreadView _aView;
        /// <summary>
        /// The dialog and control are references to the live objects, so a handler can configure
        /// them before they are shown.
        /// </summary>
        private PrintPreviewDialog _aPPD;
        private PrintPreviewControl _aPPC;
		/// <summary>
		/// This is never set in the constructor, so it starts as false.
		/// </summary>
		private bool _aCancel;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.PrintPreviewShowingEventArgs"/> class
		/// using the specfied <see cref="FarPoint.Win.Spread.SpreadView"/>,
		/// <see cref="System.Windows.Forms.PrintPreviewDialog"/> and <see cref="System.Windows.Forms.PrintPreviewControl"/>.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		/// <param name="ppd">A <see cref="System.Windows.Forms.PrintPreviewDialog"/>.</param>
		/// <param name="ppc">A <see cref="System.Windows.Forms.PrintPreviewControl"/>.</param>
        public PrintPreviewShowingEventArgs(SpreadView view, PrintPreviewDialog ppd, PrintPreviewControl ppc)
        {
            // Null dialog or control arguments are accepted and stored as given.
            _aView = view;
            _aPPD = ppd;
            _aPPC = ppc;
        }

		/// <summary>
		/// Gets the <see cref="System.Windows.Forms.PrintPreviewDialog"/>.
		/// </summary>
        public PrintPreviewDialog PreviewDialog
        {
            get {return _aPPD;}
        }

		/// <summary>
		/// Gets the <see cref="System.Windows.Forms.PrintPreviewControl"/>.
		/// </summary>
		public PrintPreviewControl PreviewControl
        {
            get {return _aPPC;}
		}

		/// <summary>
		/// Gets of sets a value indicating whether the event should be cancelled.
		/// </summary>
		public bool Cancel 
		{
			get{return _aCancel;}
			// A handler sets this to true to stop the preview from being shown.
			set{_aCancel = value;}
		}
    }
}
