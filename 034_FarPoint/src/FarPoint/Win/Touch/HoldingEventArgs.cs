using System.Drawing;
using ComponentModel = System.ComponentModel;
using KnownColor = System.Drawing.KnownColor;

namespace FarPoint.Win.Touch
{
	/// <summary>
	/// Provides data for the <see cref="ITouchEvents.Holding"/> event.
	/// </summary>
	[ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
	[ComponentModel.Browsable(false)]
	public class HoldingEventArgs : TouchRoutedEventArgs
	{
		internal HoldingEventArgs(PointerDeviceType deviceType, Point position, HoldingState state)
		{
            this.PointerDeviceType = deviceType;
            this.Position = position;
            this.HoldingState = state;
        }
		
		/// <summary>
		/// Gets the device type that the user is using.
		/// </summary>
		/// <value>One of the value from the <see cref="PointerDeviceType"/> class.</value>
		public PointerDeviceType PointerDeviceType
		{
			get; private set;
		}
		
		/// <summary>
		/// Gets the position of the contact.
		/// </summary>
		/// <value>The location as a <see cref="Point"/> structure or a <see cref="PointF"/> structure.</value>
		public Point Position
		{
			get; private set;
		}
		
		/// <summary>
		/// Gets a value that describes the state of the holding gesture that raised HoldingEvent.
		/// </summary>
		/// <value>One of the value from the <see cref="FarPoint.Win.Touch.HoldingState"/> class.</value>
		public HoldingState HoldingState
		{
			get; private set;
		}
	}
}
