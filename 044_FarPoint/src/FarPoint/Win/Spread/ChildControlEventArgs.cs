using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the ChildControlAddChanged event arguments.
	/// </summary>
	public class ChildControlEventArgs : EventArgs
	{
		/// <summary>
		/// This holds the child control passed in and is read-only.
		/// </summary>
		private Control _childControl;
        /// <summary>
        /// This is never assigned in the constructor, so it starts as false.
        /// </summary>
        private bool _cancel;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.ChildControlEventArgs"/> class using
		/// the specified child control.
		/// </summary>
		/// <param name="childControl">The child control.</param>
		public ChildControlEventArgs( Control childControl)
		{
			// A null control is accepted and stored as given.
			_childControl = childControl;
		}
		
		/// <summary>
		/// Gets the child control.
		/// </summary>
        public Control ChildControl
        {
			get{return _childControl;}
		}

        /// <summary>
        /// A handler sets this to true to veto the child-control action.
        /// </summary>
        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }
	}
}
