using System;

namespace FarPoint.Win
{
	/// <summary>
	/// Provides data for the <see cref="SheetView.ApplyBorder"/> event.
	/// </summary>
	public class ApplyBorderEventArgs : EventArgs
    {
        readonly IBorder _border;
        
		/// <summary>
		/// The border is stored as given, and a null value is accepted.
		/// </summary>
		public ApplyBorderEventArgs(IBorder newBorder)
        {
            _border = newBorder;
        }

        /// <summary>Gets the border being applied to the cell.</summary>
        /// <value>The <see cref="IBorder"/> object.</value>
        public IBorder Border
        {
            get { return _border; }
        }
	}
}
