using System;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.DrawingSpace
{
	/// <summary>
	/// Contains the event arguments for the ObjectChanged event.
	/// </summary>
	public class ObjectChangedEventArgs : EventArgs
	{
        /// <summary>
        /// Typed as object, so any value is accepted.
        /// </summary>
        private object activeObject;
        private CellRange oldLocator;
        private CellRange newLocator;

        /// <summary>
        /// Gets or sets a reference to the ActiveObject.
        /// </summary>
		public object ActiveObject
		{
			get { return this.activeObject; }
			set { this.activeObject = value; }
		}

        /// <summary>
        /// Internal, so only code in this assembly can read or replace the range the object covered
        /// before the change. The setter lets that code adjust the range after construction.
        /// </summary>
        internal CellRange OldLocator
        {
            get { return this.oldLocator; }
            set { this.oldLocator = value; }
        }

        /// <summary>
        /// Internal like OldLocator; holds the range the object covers after the change.
        /// </summary>
        internal CellRange NewLocator
        {
            get { return this.newLocator; }
            set { this.newLocator = value; }
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectChangedEventArgs"/> class with the specified old locator, new locator, and active object.
		/// </summary>
		/// <param name="oldLocator">The old locator</param>
		/// <param name="newLocator">The new locator</param>
		/// <param name="activeObject">The active object</param>
        public ObjectChangedEventArgs(CellRange oldLocator, CellRange newLocator, object activeObject)
        {
            // Arguments are stored as passed, with no null checks, so any of them may be null.
            this.oldLocator = oldLocator;
            this.newLocator = newLocator;
			this.activeObject = activeObject;   
        }
	}
}
