using System.Drawing;
using KnownColor = System.Drawing.KnownColor;
using ComponentModel = System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Touch
{
    /// <summary>
    /// Provides data for the events that occur when a touch or digitizer pointer (pen, stylus) device is used.
    /// </summary>
    [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
    [ComponentModel.Browsable(false)]
    public class PointerEventArgs : TouchRoutedEventArgs
    {
		private Message _message;

        /// <summary>
        /// Hides the base Control-typed TargetControl with the raw window message. Position below
        /// reads base.TargetControl for the control and this one for the message.
        /// </summary>
        internal new Message TargetControl
        {
            get { return _message; }
            private set { _message = value; }
        }
		private NativeTouchMethods.PointerInfo _interopInfo;
        /// <summary>
        /// Reads pointer info through the native call using ID.
        /// </summary>
        internal NativeTouchMethods.PointerInfo PointInfo
		{
			get { 
				if( !_interopInfoReady ) {
                    NativeTouchMethods.GetPointerInfo(ID, out _interopInfo);
				}
				return _interopInfo;
			}
		}
		private bool _interopInfoReady;

		/// <summary>
		/// Initializes a new instance of the <see cref="PointerEventArgs"/> class.
		/// </summary>
		/// <param name="m">The window message of the pointer input.</param>
        public PointerEventArgs(Message m)
        {
            TargetControl = m;
        }

        private bool _coalesced;
        
		internal bool IsCaptured
		{
			get { return _coalesced; }
            set { _coalesced = value;  }
		}

        /// <summary>
		/// Gets a unique identifier assigned by the application or framework for this pointer input event.
		/// </summary>
		public uint ID
		{
			// The pointer id is the low word of WParam, so only 16 bits are kept.
			get { return (uint)NativeTouchMethods.LOWORD(TargetControl.WParam); }
		}
				
		/// <summary>
		/// Gets the device type for the pointer input event.
		/// 获取指针输入事件的设备类型。
		/// </summary>
		/// <value>One of the value from the <see cref="PointerDeviceType"/> class.</value>
		public PointerDeviceType DeviceType
		{
			// Queried natively on every access. Anything that is not a pen, mouse included, is
			// reported as Touch.
			get
			{
                NativeTouchMethods.PointerInputKind type;
				NativeTouchMethods.GetPointerType(this.ID, out type);
				if ( type == NativeTouchMethods.PointerInputKind.Pen2)
				{
					return PointerDeviceType.Pen;
				}
				else
				{
					return PointerDeviceType.Touch;
				}
			}
		}
		
		/// <summary>
		/// Gets the position of the contact.
		/// </summary>
		/// <value>The location as a <see cref="Point"/> structure or a <see cref="PointF"/> structure.</value>
		public Point Position
		{
            get
            {
                // Uses the control from the base class together with the LParam of this message.
                return NativeTouchMethods.LOPOINT(base.TargetControl, TargetControl.LParam);
            }
        }
		
		/// <summary>
		/// Gets a value that indicates whether the pointer is in contact.
		/// </summary>
		/// <value>If true, the pointer is in contact; if not, then false.</value>
		public bool IsInContact
		{
			get { return NativeTouchMethods.IS_POINTER_INCONTACT_WPARAM(TargetControl.WParam); }
		}

        /// <summary>
        /// Gets a value that indicates whether the pointer is in range.
        /// </summary>
        /// <value>If true, the pointer is in range; if not, then false.</value>
        public bool IsInRange
        {
            get { return NativeTouchMethods.IS_POINTER_INRANGE_WPARAM(TargetControl.WParam); }
        }


        private PointerPointProperties _properties;
        /// <summary>
        /// Gets the state details of a pen or touch pointer input event.
        /// </summary>
        public PointerPointProperties Properties
        {
            get
            {
                // Created once on first access. Native pen or touch data is read at that moment
                // and not refreshed afterwards.
                if (_properties == null)
                    _properties = new PointerPointProperties(this);
                return _properties;
            }
        }


        private int _flags;

        internal int Sequence
        {
            get { return _flags; }
            set { _flags = value;  }
        }
    }
}
