using System;
using System.Drawing;
using KnownColor = System.Drawing.KnownColor;
using ComponentModel = System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Touch
{
    /// <summary>
    /// Represents the state details of a pen or touch pointer input event.
    /// </summary>
    [ComponentModel.TypeConverter(typeof(ComponentModel.ExpandableObjectConverter))]
    [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
    [ComponentModel.Browsable(false)]
    public class PointerPointProperties
    {
        private PointerEventArgs _sender;
        private PointerEventArgs Sender
        {
            get { return _sender; }
            set { _sender = value;  }
        }

        NativeTouchMethods.PenInfo _penInfo;
        NativeTouchMethods.TouchInfo  _touchInfo;
        NativeTouchMethods.PointerInfo _info;

        internal PointerPointProperties(PointerEventArgs sender)
        {
            // DeviceType is queried natively here. Only the matching pen or touch structure is
            // filled, and the others stay zeroed.
            Sender = sender;
            if (sender.DeviceType == PointerDeviceType.Pen)
            {
                NativeTouchMethods.GetPointerPenInfo(sender.ID, out _penInfo);
                // Common flags are taken from the embedded pointer info so that the flag
                // properties work for both device kinds.
                _info = _penInfo.pointerInfo;
            }
            else if (sender.DeviceType == PointerDeviceType.Touch)
            {
                NativeTouchMethods.GetPointerTouchInfo(sender.ID, out _touchInfo);
                _info = _touchInfo.pointerInfo;
            }
            else
            {
                NativeTouchMethods.GetPointerInfo(sender.ID, out _info);
            }
        }
		
		/// <summary>
		/// Gets the bounding rectangle, in screen coordinates, that is the target of the touch contact.
		/// </summary>
		/// <value>The rectangle that is the target of the touch contact.</value>
		public Rectangle ContactRect
		{
			get
			{
				// Only touch input has a contact rectangle. Other devices get a zero-size
				// rectangle at the event position.
				if (this.Sender.DeviceType == PointerDeviceType.Touch)
				{
					NativeTouchMethods.ContactBounds r = this._touchInfo._rcContact;
                    return NativeTouchMethods.ScreenToClient(null, Rectangle.FromLTRB(r.left, r.top, r.right, r.bottom));
				}
				else
				{
                    return NativeTouchMethods.ScreenToClient(null, new Rectangle(Sender.Position, Size.Empty));
				}
            }
        }
		
		/// <summary>
		/// Gets the bounding rectangle, in screen coordinates, that is the target of the touch contact before it was mapped to screen coordinates; 
		/// in other words, the same as the ContactRect property.
		/// </summary>
		/// <value>The rectangle that is the target of the touch contact before it was mapped to screen coordinates.</value>
		public Rectangle ContactRectRaw
		{
			get
			{ 
				// The raw rectangle comes from the touch data as well. Non-touch input falls back
				// to the event position in the same way as ContactRect.
				if (this.Sender.DeviceType == PointerDeviceType.Touch)
				{
					NativeTouchMethods.ContactBounds r = this._touchInfo._rcContactRaw;
					return NativeTouchMethods.ScreenToClient(null, Rectangle.FromLTRB(r.left, r.top, r.right, r.bottom));
				}
				else
				{
                    return NativeTouchMethods.ScreenToClient(null, new Rectangle(Sender.Position, Size.Empty));
				}
            }
        }

		/// <summary>
		/// Gets a value that indicates whether the barrel button of the pen was pressed during a pen input action.
		/// </summary>
		public bool IsBarrelButtonPressed
		{
			get { 
				// Pen flags are read only for pens, because the pen structure is zeroed for other
				// devices.
				if (this.Sender.DeviceType == PointerDeviceType.Pen)
				{
					var v = _penInfo._pen;
					return (v & NativeTouchMethods.PenFlags.BarrelButton) != 0;
				}
				return false;
			}
		}
		
		/// <summary>
		/// Gets a value that indicates whether the pointer input is canceled. This property is true if the input is canceled, and false if not.
		/// </summary>
		public bool IsCanceled
		{
            // Reported only for touch input. Pen input always returns false, whatever its flags
            // say.
            get { return this.Sender.DeviceType == PointerDeviceType.Touch && (_info._pointerFlags & NativeTouchMethods.PointerFlags.Canceled) != 0; }
        }

		/// <summary>
		/// Gets a value that indicates whether the eraser button of the pen was pressed upon pointer input. This property is true if the button is pressed, and false if not.
		/// </summary>
		/// <value>If true, the eraser button is pressed; if not, false.</value>
		public bool IsEraser
		{
			get
			{
				if (this.Sender.DeviceType == PointerDeviceType.Pen)
				{
					var v = _penInfo._pen;
					return (v & NativeTouchMethods.PenFlags.Eraser) != 0;
				}
				return false;
			}
        }

		/// <summary>
		/// Gets a value that indicates whether the pointer input is in range.
		/// </summary>
		/// <value>If true, the pointer input is in range; if not, false.</value>
        public bool IsInRange
        {
            get { return (_info._pointerFlags & NativeTouchMethods.PointerFlags.InRange) != 0; }
		}

		/// <summary>
		/// Gets a value that indicates whether the pointer input is from an inverted pen.
		/// </summary>
		/// <value>If true, the pointer input is from an inverted pen; if not, false.</value>
		public bool IsInverted
		{
			get { 
				if (this.Sender.DeviceType == PointerDeviceType.Pen)
				{
					var v = _penInfo._pen;
					return (v & NativeTouchMethods.PenFlags.Inverted2) != 0;
				}
				return false;
			}
        }

		/// <summary>
        /// Gets a value that indicates whether the pointer represents a primary action. 
        /// </summary>
        public bool IsPrimary
        {
            get { return (_info._pointerFlags & NativeTouchMethods.PointerFlags.Primary) != 0; }
        }

        /// <summary>
		/// Gets a value between 0 and 359, in degrees from 12 o'clock, indicating either the twist of the pen around its own axis, 
		/// or the orientation of the contact and counterclockwise rotation of the contact region.
		/// </summary>
		/// <value>The rotation angle, in degrees.</value>
        public float Orientation
        {
			get
			{
				// Contact orientation exists only for touch. Pens report twist through Twist
				// instead.
				if (this.Sender.DeviceType == PointerDeviceType.Touch)
					return _touchInfo._orientation;
				return 0;
			}
        }
		/// <summary>
        /// Gets the normalized pressure application value of the pointer input.
        /// </summary>
		public float Pressure
		{
			get { 
				if ( this.Sender.DeviceType == PointerDeviceType.Touch ) 
				{
					// Native pressure runs from 0 to 1024, so dividing by 1024 normalizes it to
					// 0..1. Example: 512 gives 0.5.
					return ((float)_touchInfo._pressure) / 1024;
                }
                if (this.Sender.DeviceType == PointerDeviceType.Pen)
                {
					return ((float)_penInfo._pressure) / 1024;
                }
				return 0;
			}
		}
		
		/// <summary>
		/// Gets a Boolean value that indicates the confidence level related to the simulated contact geometry. 
		/// </summary>
		/// <value>If true, this indicates high confidence; if not, presence of bias, usually caused by echoing back of the thumb.</value>
		public bool TouchConfidence
		{
			get { return (_info._pointerFlags & NativeTouchMethods.PointerFlags.TouchConfidence) != 0; }
        }
		
		/// <summary>
		/// Gets a value from 0 to 359, indicating the clockwise rotation of the pen (stylus) around its long axis.
		/// </summary>
		/// <value>The angle relative to a zero-angle pen property, in degrees in the range of 0 to 359.</value>
        public float Twist
        {
			get
			{
				// Pen rotation only. Touch and other input read 0.
				if (this.Sender.DeviceType == PointerDeviceType.Pen)
					return _penInfo._rotation;

				return 0;
			}
        }
		
		/// <summary>
		/// Gets the tilt of the pen along the x-axis.
		/// </summary>
		public float XTilt
		{
			get
			{
				// Tilt values are passed through unscaled, and for non-pen input they are 0.
				if (this.Sender.DeviceType == PointerDeviceType.Pen)
					return _penInfo._tiltX;
				
				return 0;
			}
		}
		
		/// <summary>
		/// Gets the tilt of the pen along the y-axis.
		/// </summary>
		public float YTilt
		{
			get
			{
				if (this.Sender.DeviceType == PointerDeviceType.Pen)
					return _penInfo._tiltY;
				
				return 0;
			}
		}
		
		
        internal bool IsHovering
        {
            get
            {
                return (_info._pointerFlags & NativeTouchMethods.PointerFlags.InRange) != 0;
            }
        }
    }
}
