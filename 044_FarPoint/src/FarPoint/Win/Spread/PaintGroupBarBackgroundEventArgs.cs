using System;
using System.Drawing;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the PaintGroupBarBackground event arguments.
	/// </summary>
	public class PaintGroupBarBackgroundEventArgs : EventArgs
	{
		// Fields
		private  bool handled;
		/// <summary>
		/// The graphics object belongs to the painting code. These event args only hold a reference
		/// to it and never dispose it.
		/// </summary>
		private Graphics g;
		/// <summary>
		/// Rectangle is a value type, so a handler that changes a copy does not change these bounds
		/// unless it assigns Bounds.
		/// </summary>
		private Rectangle rect;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.PaintGroupBarBackgroundEventArgs"/> class
		/// using the specified graphics area and bounds.
		/// </summary>
		/// <param name="g">The <see cref="System.Drawing.Graphics"/> for the event area.</param>
		/// <param name="bounds">The <see cref="System.Drawing.Rectangle"/> that contains
		/// the starting and ending points of the group bar.</param>
		public PaintGroupBarBackgroundEventArgs(Graphics g,Rectangle bounds)
		{
			// Handled is not set here, so it starts as false, meaning the background has not been
			// painted yet.
			this.g=g;
			this.rect=bounds;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the background area was painted.
		/// </summary>
		public bool Handled 
		{
			// Handlers set this to true to tell the raiser they painted the background themselves.
			get {return this.handled;}
			set {this.handled=value;}
		}

		/// <summary>
		/// Gets or sets the graphics area.
		/// </summary>
		public Graphics Graphics
		{
			get{return g;}
			// Both Graphics and Bounds can be replaced by a handler. The raiser reads back
			// whatever is stored here.
			set{g=value;}
		}

		/// <summary>
		/// Gets or sets the graphics area to draw the background.
		/// </summary>
		public Rectangle Bounds
		{
			get{return rect;}
			set{rect=value;}
		}
	}
}
