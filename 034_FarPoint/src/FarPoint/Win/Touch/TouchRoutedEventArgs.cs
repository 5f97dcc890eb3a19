using System;
using System.Drawing;
using KnownColor = System.Drawing.KnownColor;
using ComponentModel = System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Touch
{
    /// <summary>
	/// Provides data for events which notify about a touch event.
	/// </summary>
	[ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
	[ComponentModel.Browsable(false)]
	public abstract class TouchRoutedEventArgs : EventArgs
	{
		/// <summary>
		/// Set internally by the code that raises the event.
		/// </summary>
		private System.Windows.Forms.Control _targetControl;
		private System.Windows.Forms.Control _originalSource;

		[ComponentModel.Browsable(false)]
		internal System.Windows.Forms.Control TargetControl
		{
			get { return _targetControl; }
			set { _targetControl = value; }
		}
		
		/// <summary>
		/// Gets the original reporting point for the event.
		/// </summary>
		[ComponentModel.Browsable(false)]
        public System.Windows.Forms.Control OriginalSource
		{
			get { return _originalSource; }
            internal set { _originalSource = value; }
		}
		
		/// <summary>
		/// Handlers set this to mark the event as handled.
		/// </summary>
		private bool _handled;
		
		/// <summary>
		/// Gets or sets a value that indicates whether the event has been handled.
		/// </summary>
		public bool Handled
		{
			get { return _handled; }
			set { _handled = value; }
		}
		
        /// <summary>
        /// Initializes a new instance of the <see cref="TouchRoutedEventArgs"/> class.
        /// </summary>
		protected TouchRoutedEventArgs(){}
	}
}
