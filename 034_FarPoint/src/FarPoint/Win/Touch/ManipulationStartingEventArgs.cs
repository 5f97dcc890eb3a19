using System.Drawing;
using KnownColor = System.Drawing.KnownColor;
using ComponentModel = System.ComponentModel;

namespace FarPoint.Win.Touch
{
    /// <summary>
    /// Provides data for the <see cref="FarPoint.Win.Touch.ITouchEvents.ManipulationStarting"/> event.
    /// </summary>
    [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
    [ComponentModel.Browsable(false)]
    public class ManipulationStartingEventArgs : TouchRoutedEventArgs
    {
		/// <summary>
		/// Mode and Pivot are writable so handlers of the starting event can change them before the
		/// manipulation begins. Position and device type stay fixed.
		/// </summary>
		private ManipulationModes _mode;
		private ManipulationPivot _pivot;
		private Point _position;
        /// <summary>
        /// Readonly, unlike the other fields, because the device cannot change between construction
        /// and handling.
        /// </summary>
        private readonly PointerDeviceType _deviceType;

        internal ManipulationStartingEventArgs(ManipulationModes mode, ManipulationPivot pivot,
            Point position, PointerDeviceType deviceType)
        {
            this._mode = mode;
            this._pivot = pivot;
            this._position = position;
            this._deviceType = deviceType;
        }

		/// <summary>
		/// Gets or sets the manipulation modes supported by the element raising this event.
		/// 获取或设置引发此事件的元素支持的操作模式。
		/// </summary>
		/// <value>The supported manipulation modes.</value>
		/// <seealso cref="FarPoint.Win.Touch.ManipulationModes"/>
		public ManipulationModes Mode
		{
			get { return _mode; }
			// No validation: any combination of ManipulationModes flags is stored as given.
			set { _mode = value; }
		}
		
		/// <summary>
		/// Gets or sets the pivot when performing rotation or scaling.
		/// </summary>
		/// <value>The pivot to use when performing rotation or scaling.</value>
		public ManipulationPivot Pivot
		{
			get { return _pivot; }
			// Null is accepted and stored as is.
			set { _pivot = value; }
		}
		
		/// <summary>
		/// Gets the position of the contact when the user first touches the screen.
		/// </summary>
		/// <value>The location as a <see cref="Point"/> structure or a <see cref="PointF"/> structure.</value>
		public Point Position
		{
			get { return _position; }
		}

		/// <summary>
		/// Gets the device type that the user is using.
		/// </summary>
		/// <value>One of the value from the <see cref="FarPoint.Win.Touch.PointerDeviceType"/> class.</value>
		public PointerDeviceType PointerDeviceType
		{
			get { return _deviceType; }
		}
    }

}
