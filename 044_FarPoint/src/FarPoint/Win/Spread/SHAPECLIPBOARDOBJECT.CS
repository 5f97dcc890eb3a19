using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// This is the class used for clipboard cut, copy, and paste.  
	/// Don't use it if you don't know what you are doing.
	/// </summary>
	[Serializable()]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class ShapeClipboardObject
	{
		/// <summary>
		/// Top position.
		/// </summary>
		public virtual int Top
		{
			get { return top; }
			set { top = value; }
		}
		/// <summary>
		/// Left position.
		/// </summary>
		public virtual int Left
		{
			get { return left; }
			set { left = value; }
		}
		/// <summary>
		/// Height of the shape.
		/// </summary>
		public virtual int Height
		{
			get { return height; }
			set { height = value; }
		}
		/// <summary>
		/// Width of the shape.
		/// </summary>
		public virtual int Width
		{
			get { return width; }
			set { width = value; }
		}
		/// <summary>
		/// The shape object.
		/// </summary>
		public virtual FarPoint.Win.Spread.DrawingSpace.PSShape Shape
		{
			get { return shape; }
			set { shape = value; }
		}

		private int top;
		private int left;
		private int height;
		private int width;
		private FarPoint.Win.Spread.DrawingSpace.PSShape shape;
	}
}
