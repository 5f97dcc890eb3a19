namespace FarPoint.Win.Spread
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Provides data for the <see cref="Spread.Pasting"/> event.
	/// </summary>
	public class ClipboardPastingEventArgs : EventArgs
	{
		/// <summary>
		/// Defaults to not handled, so the control carries out its own paste unless a handler sets
		/// this to true.
		/// </summary>
		private bool _handled = false;
		/// <summary>
		/// With the parameterless constructor the behavior stays Unknown.
		/// </summary>
		private ClipboardBehavior _behavior = ClipboardBehavior.Unknown;

		/// <summary>
		/// Initializes a new instance of the <see cref="ClipboardPastingEventArgs"/> class.
		/// </summary>
		public ClipboardPastingEventArgs()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ClipboardPastingEventArgs"/> class with the specified <see cref="ClipboardBehavior"/>.
		/// </summary>
		/// <param name="behavior">The <see cref="ClipboardBehavior"/> to use.</param>
		public ClipboardPastingEventArgs(ClipboardBehavior behavior)
			: this()
		{
			// Chains to this() first, so the field defaults are in place before the behavior is
			// set.
			_behavior = behavior;
		}

		/// <summary>
		/// Gets the <see cref="ClipboardBehavior"/>.
		/// </summary>
		public ClipboardBehavior Behavior
		{
			get
			{
				return _behavior;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="Spread.Pasting"/> event is handled.
		/// </summary>
		public bool Handled
		{
			get
			{
				return _handled;
			}
			set
			{
				_handled = value;
			}
		}
	}
}
