namespace FarPoint.Win.Spread.DrawingSpace
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Runtime.Serialization;
	using System.Windows.Forms;
	using System.Xml;
	
	/// <summary>
	/// Specifies a Text-shaped element. It can be resized to any size and rotated at any angle.
	/// </summary>
	[Serializable]
	public class TextShape : PSShape, ISerializable
	{
		/// <summary>
		/// Initializes a new instance of the TextShape class.
		/// </summary>
		public TextShape()
		{}
		
		#region ISerializable Member
		/// <summary>
		/// Constructs a TextShape from serialized data.
		/// </summary>
		/// <param name="info">A SerializationInfo object.</param>
		/// <param name="context">A StreamingContext object.</param>
		public TextShape(SerializationInfo info, StreamingContext context):base(info, context)
		{
		}
		
		/// <summary>
		/// This member is needed to implement the ISerializable interface if the object 
		/// needs to support custom serialization.
		/// </summary>
		/// <param name="info">A SerializationInfo object.</param>
		/// <param name="context">A StreamingContext object.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			//call the baseclass interface.
			base.GetObjectData(info, context);
		}
		#endregion

		//copy constructor
		/// <summary>
		/// Clones a TextShape object from an existing text shape.
		/// </summary>
		/// <param name="shape">The TextShape that needs to be cloned.</param>
		public TextShape(TextShape shape):base((PSShape)shape)
		{}
		
		/// <summary>
		/// Returns a copy of this shape.
		/// </summary>
		public override object Clone()
		{
			return new TextShape(this);
		}

		/// <summary>
		/// Called when the Font Property is changed.
		/// </summary>
		/// <param name="e">An EventArgs object.</param>
		public override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);

			// The region and path are cleared so that the outline is rebuilt from the text in the
			// new font.
			region = null;
			theShape = null;

			// The box is reset to 300 x 60 first, because SetShapeFromText stretches the glyph
			// outline to fill the current rectangle.
			SetBounds(Left, Top, 300, 60);
			SetShapeFromText(Text);

			// The box is set to 300 x 60 again in case rebuilding the outline changed the bounds.
			SetBounds(Left, Top, 300, 60);
		}
		
        /// <summary>
        /// Resets the text back to the default value ("abc");
        /// </summary>
		protected override void ResetText()
		{
			TextPriv = "abc";
		}

	    /// <summary>
	    /// Gets or sets the text to be displayed in a text element.
	    /// </summary>
		[Category("Appearance"), DefaultValue("abc")]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				// Null, empty and whitespace-only values are ignored and the previous text is
				// kept.
				if ((value != null) && (value.Length > 0) && (value.Trim().Length != 0))
				{
					base.Text = value;

					region = null;
					theShape = null;

					// The box is reset to 300 x 60 before the rebuild, which fills that box, so a
					// new text always starts at 300 x 60.
					SetBounds(Left, Top, 300, 60);
					SetShapeFromText(Text);

					SetBounds(Left, Top, 300, 60);
				}
			}
		}

	    /// <summary>
	    /// The font to be used for this object.
	    /// </summary>
	    public override Font Font 
		{
			set
			{
				/* Only if necessary, invoke PSShape.Font setter. */
				if (this.Font == null || value == null ||
					this.Font.Name != value.Name ||
					this.Font.Style != value.Style ||
					(this.Font.Name == value.Name && 
					this.Font.Style == value.Style && 
					this.Font.Size != value.Size))
				{
					/* 
						The only difference between this property and its PSShape equivilent is that the
						resize of the text object that is necessary when changing its font is done without
						changing the coordinates but keeping the size of a rectangle that bounds the old text.
					
						In text shape, both in design time and run time, the original height and width
						are bounding the text itself, so that the text will be resized to fill those two
						dimensions. 
					*/
					Rectangle old = new Rectangle(this.Rectangle.Location, this.Rectangle.Size);
					base.Font = value;
					SetBounds(old);
				}
			}

			get
			{
				return base.Font;
			}
		}

	    /// <summary>
	    /// The font to be used for this object.
	    /// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)] // Required to hide base class property
	    protected override Font FontPriv 
		{
			set
			{
				// Allow looser font resizing (when only size changes)
				if (this.Font == null || value == null ||
					this.Font.Name != value.Name ||
					this.Font.Style != value.Style ||
					(this.Font.Name == value.Name && 
					this.Font.Style == value.Style && 
					this.Font.Size != value.Size))
				{
					// The base setter is skipped when the name, style and size all match the
					// current font.
					base.FontPriv = value;
				}
			}

			get
			{
				return base.FontPriv;
			}
		}
		
		/// <summary>
		/// Sets the shape and region of this TextShape from a string.
		/// </summary>
		/// <param name="shapeString">A string.</param>
		protected virtual void SetShapeFromText(string shapeString)
		{
			// A null or empty string leaves the current path and region unchanged.
			if ((shapeString != null) && (shapeString.Length > 0))
			{
				Font fontToUse=GetFont();
				GraphicsPath path = new GraphicsPath();
				path.StartFigure();

				// The layout box is the working area of the screen that holds the shape, which is
				// wide enough that NoWrap and NoClip keep the text on one line.
				Rectangle workingArea = Screen.FromRectangle(this.Rectangle).WorkingArea;

				// The outline is always laid out at 24 units, because the scaling below sets the
				// final size. The font size therefore does not set how big the text appears.
				path.AddString(shapeString, fontToUse.FontFamily, (int)fontToUse.Style, 24f, workingArea,
					new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip));

				path.CloseFigure();

				// Resize the path to the current rectangle size...
				Matrix matrix = new Matrix();
				RectangleF boundRect = path.GetBounds();
				// The path is scaled separately on each axis so the glyph bounds exactly fill the
				// rectangle. For example, 120 x 30 bounds placed in a 300 x 60 box are scaled by
				// 2.5 and 2.
				matrix.Scale(this.RectangleF.Width / boundRect.Width, this.RectangleF.Height / boundRect.Height);
				matrix.Translate(this.RectangleF.X - boundRect.X, this.RectangleF.Y - boundRect.Y);
				path.Transform(matrix);
				matrix.Dispose();
				
				region = null;
				theShape = path;
				SizeRegion(-1, -1, this.Width, this.Height);
				
				// The path is rebuilt unrotated and unflipped, so the current rotation and flips
				// are applied again here.
				if (RotationAngle != 0f)
				{
					Rotate(RotationAngle);
				}
				if (FlipHorizontal)
				{
					FlipH(true);
				}
				if (FlipVertical)
				{
					FlipV(true);
				}
				// Only the area of the shape's rectangle in the parent is repainted.
				if (Parent != null)
					Parent.Invalidate(Rectangle, false);
			}
		}

		/// <summary>
		/// Sets the shape and region of this object to a predefined polygon.
		/// </summary>
		protected override void SetInitialShape()
		{
			SetBounds(0, 0, 300, 60);
			SetShapeFromText(Text);
		}

		/// <summary>
		/// Deserializes a shape.
		/// </summary>
		/// <param name="r">The XmlNodeReader to use for deserialization.</param>
		/// <returns>true if the shape is successfully deserialized; otherwise, false.</returns>
		public override bool Deserialize(XmlNodeReader r)
		{
			// The base result is ignored, and this method always returns true.
			base.Deserialize(r);
			if (theShape != null)
			{
				// After loading, the stored bounds are made to match the deserialized path's
				// extent, truncated to whole units for the comparison.
				RectangleF rf = ((GraphicsPath)theShape).GetBounds();
				if (Width != (int)rf.Width || Height != (int)rf.Height)
				{
					 
					SetBoundsFloat((float)Left, (float)Top, rf.Width, rf.Height, false, true);
				}
			}
			return true; 
		}

	}
}
