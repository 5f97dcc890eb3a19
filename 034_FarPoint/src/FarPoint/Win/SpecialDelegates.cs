using System;
namespace FarPoint.Win
{   
    /// <summary>
    /// Data associated with a spin up event.
    /// </summary>
	public class SpinUpEventArgs : EventArgs
	{
        private bool _cancel=false;
        /// <summary>
        /// Constructs a new instance of the SpinUpEventArgs class.
        /// </summary>
		public SpinUpEventArgs() : base()
		{
		}

        /// <summary>
        /// Determines whether the spin up event was cancelled.
        /// </summary>
		public bool Cancel
		{
			get
			{
				return _cancel;
			}
			set
			{
				_cancel=value;
			}
		}
	}

    /// <summary>
    /// Data associated with a spin down event.
    /// </summary>
	public class SpinDownEventArgs : EventArgs
	{
        private bool _cancel=false;
        /// <summary>
        /// Constructs a new instance of the SpinDownEventArgs class.
        /// </summary>
		public SpinDownEventArgs() : base()
		{
		}

        /// <summary>
        /// Determines whether the spin down event was cancelled.
        /// </summary>
		public bool Cancel
		{
			get
			{
				return _cancel;
			}
			set
			{
				_cancel=value;
			}
		}
	}

    /// <summary>
    /// Data associated with a pop up event.
    /// </summary>
	public class PopUpEventArgs : EventArgs
	{
        private bool _cancel=false;
        /// <summary>
        /// Constructs a new instance of the PopUpEventArgs class.
        /// </summary>
		public PopUpEventArgs() : base()
		{
		}

        /// <summary>
        /// Determines whether the pop up event was cancelled.
        /// </summary>
		public bool Cancel
		{
			get
			{
				return _cancel;
			}
			set
			{
				_cancel=value;
			}
		}
	}

	/// <summary>
    /// Data associated with a drop down event.
    /// </summary>
	public class DropDownEventArgs : EventArgs
	{
        private bool _cancel=false;
        /// <summary>
        /// Constructs a new instance of the DropDownEventArgs class.
        /// </summary>
		public DropDownEventArgs() : base()
		{
		}

        /// <summary>
        /// Determines whether the drop down event was cancelled.
        /// </summary>
		public bool Cancel
		{
			get
			{
				return _cancel;
			}
			set
			{
				_cancel=value;
			}
		}
	}

	/// <summary>
    /// Data associated with a slide left event.
    /// </summary>
	public class SlideLeftEventArgs : EventArgs
	{
        private bool _cancel=false;
        /// <summary>
        /// Constructs a new instance of the SlideLeftEventArgs class.
        /// </summary>
		public SlideLeftEventArgs() : base()
		{
		}

        /// <summary>
        /// Determines whether the slide left event was cancelled.
        /// </summary>
		public bool Cancel
		{
			get
			{
				return _cancel;
			}
			set
			{
				_cancel=value;
			}
		}
	}

    /// <summary>
    /// Data associated with a slide right event.
    /// </summary>
	public class SlideRightEventArgs : EventArgs
	{
        private bool _cancel=false;
        /// <summary>
        /// Constructs a new instance of the SlideRightEventArgs class.
        /// </summary>
		public SlideRightEventArgs() : base()
		{
		}

        /// <summary>
        /// Determines whether the slide right event was cancelled.
        /// </summary>
		public bool Cancel
		{
			get
			{
				return _cancel;
			}
			set
			{
				_cancel=value;
			}
		}
	}
}
