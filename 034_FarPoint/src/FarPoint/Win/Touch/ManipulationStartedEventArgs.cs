using System.Drawing;
using KnownColor = System.Drawing.KnownColor;
using ComponentModel = System.ComponentModel;

namespace FarPoint.Win.Touch
{
    /// <summary>
    /// Provides data for the <see cref="FarPoint.Win.Touch.ITouchEvents.ManipulationStarted"/> event.
    /// </summary>
    [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
    [ComponentModel.Browsable(false)]
    public class ManipulationStartedEventArgs : TouchRoutedEventArgs
    {
        /// <summary>
        /// The fields are set once by the internal constructor; only the completion flag below
        /// changes afterwards.
        /// </summary>
        private ManipulationDelta _cumulative;
        private Point _position;
        private PointerDeviceType _deviceType;
        private int _pointerCount;
        private bool _complete;

        internal ManipulationStartedEventArgs(int pointerCount, ManipulationDelta cumulative,
            Point position, PointerDeviceType deviceType)
        {
            this._pointerCount = pointerCount;
            this._cumulative = cumulative;
            this._position = position;
            this._deviceType = deviceType;
        }

		/// <summary>
		/// Gets the cumulative transformation from the start of the manipulation.
		/// 采用从操作开始起的累积转换。
		/// </summary>
		/// <value>A <see cref="ManipulationDelta"/> representing the cumulative transformation.</value>
        public ManipulationDelta Cumulative
        {
            get { return _cumulative; }
        }

		/// <summary>
		/// Gets the location of the pointers on the screen coordinate space.
		/// </summary>
		/// <value>The location as a <see cref="Point"/> structure or a <see cref="PointF"/> structure.</value>
		public Point Position
		{
			get { return _position; }
		}

		/// <summary>
		/// Gets the device type that the user is using.
		/// 获取用户正在使用的设备类型。
		/// </summary>
		/// <value>One of the value from the <see cref="PointerDeviceType"/> class.</value>
        public PointerDeviceType PointerDeviceType
        {
            get { return _deviceType; }
        }

		/// <summary>
		/// Gets the number of pointers (touches) that the user made.
		/// </summary>
		/// <value>The number of pointers (touches).</value>
        public int PointerCount
        {
            get { return _pointerCount; }
        }

        /// <summary>
        /// This hides the base Control-typed TargetControl with a bool completion flag. Code that
        /// reaches these args through a TouchRoutedEventArgs reference sees the base Control
        /// property, not this flag.
        /// </summary>
        internal new bool TargetControl
        {
            get { return _complete; }
            set { _complete = value; }
        }

		/// <summary>
		/// Completes the manipulation.
		/// </summary>
		public void Complete()
		{
			// Only sets the flag. Whatever reads TargetControl on this type decides whether the
			// manipulation goes on.
			TargetControl = true;
		}
    }
}
