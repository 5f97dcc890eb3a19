/*
 * Builds and positions text labels for chart layout. Each element measures its text inside a box
 * shrunk by padding, places the resulting content box relative to its own anchor geometry, and
 * packs both into a PaddedTextElement. The abstract base holds the string, font, direction,
 * alignment, depth and Graphics, and GetOwner runs the sequence: MeasureSize stores ContentSize,
 * GetLocation reads it to place the box, then CreateTextLayout copies the text extent and corner
 * points that measuring wrote. Subclasses keep their geometry in float properties that reuse base
 * member names, so inside subclass code those names read floats, while base-class code still sees
 * the original string, font and other values.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Drawing.Design;
using System.Drawing;
using FarPoint.Win.Chart;
using System.Drawing.Imaging;


namespace FarPoint.Win.Chart
{
	/// <summary>
	/// A Canvas must be set before Padding, Measure or GetOwner is used, because the default
	/// padding and the text measurement both depend on it.
	/// </summary>
	internal abstract class TextElement : ILayoutElement
	{
		//--------------------------------------------------
		// member variables
		//--------------------------------------------------
		string text;
		Font font;
		int alignment;
		TextDirection direction;
		int depth;
		Graphics canvas;
		SizeF size;
		SizeF contentSize;	// 処理後の要素サイズ
		PointF location;	// 処理後の要素座標
		PaddingF padding;
		/// <summary>
		/// Corners and textExtent are filled through out parameters by the measuring call and stay
		/// unset until one has run; CreateTextLayout passes on whatever they hold at that moment.
		/// </summary>
		protected PointF[] corners;
		protected SizeF textExtent;

		//--------------------------------------------------
		// Public properties
		//--------------------------------------------------
		public string Text
		{
			get { return this.text; }
			set { this.text = value; }
		}

		public Font Font
		{
			get { return this.font; }
			set { this.font = value; }
		}

		public int Alignment
		{
			get { return this.alignment; }
			set { this.alignment = value; }
		}

		public TextDirection Direction
		{
			get { return this.direction; }
			set { this.direction = value; }
		}

		public int Depth
		{
			get { return this.depth; }
			set { this.depth = value; }
		}

		public Graphics Canvas
		{
			get { return this.canvas; }
			set { this.canvas = value; }
		}

		public SizeF Size
		{
			get { return this.size; }
			set { this.size = value; }
		}
		
		public SizeF ContentSize
		{
			get { return this.contentSize; }
			set { this.contentSize = value; }
		}
		
		public PointF Location
		{
			get { return this.location; }
			set { this.location = value; }
		}

		public PaddingF Padding
		{
			get
			{
				// While the stored padding is empty, a default is built on every read from 0.75
				// converted per axis by ChartDrawingHelpers for the current Canvas, and it is not
				// cached; without a Canvas the getter throws ArgumentException.
				if (this.padding.IsEmpty)
				{
					if (this.Canvas == null) throw new ArgumentException("Graphics object is not found");
					float w = ChartDrawingHelpers.ToPointsX(this.Canvas, 0.75f);
					float h = ChartDrawingHelpers.ToPointsY(this.Canvas, 0.75f);
					return new PaddingF(w, h, w, h);
				}
				return this.padding;
			}
		}

		public PointF[] Corners	{	get { return this.corners; }	}

		public SizeF TextExtent { get { return this.textExtent; } }

		//--------------------------------------------------
		// Constructors
		//--------------------------------------------------
		public TextElement( Graphics graphics, SizeF size, string text, Font font, TextDirection direction, int alignment, int depth )
			: this( size, text, font, direction, alignment, depth )
		{
			this.Canvas = graphics;
		}

		public TextElement( SizeF size, string text, Font font, TextDirection direction, int alignment, int depth )
		{
			this.Size = size;
			this.Text = text;
			this.Font = font;
			this.Direction = direction;
			this.Alignment = alignment;
			this.Depth = depth;
		}

		//--------------------------------------------------
		// protected methods
		//--------------------------------------------------
		protected SizeF Measure( RectangleF bounds )
		{
			// The padding is taken off both sides before measuring, so a 100 x 30 box with 1 of
			// padding on each side is measured as 98 x 28; the returned size excludes padding, so
			// callers add it back.
			SeriesLabelRenderer renderer = new SeriesLabelRenderer( false );
			return renderer.MeasureTextLayout( this.Canvas, this.Text, this.Font, new RectangleF( bounds.X, bounds.Y, bounds.Width - (this.Padding.Left + this.Padding.Right),
				bounds.Height - (this.Padding.Top + this.Padding.Bottom) ), this.Direction, this.Alignment, out this.corners, out this.textExtent );
		}

		protected PaddedTextElement CreateTextLayout( float x, float y, float width, float height )
		{
			// The layout gets the far edges x + width and y + height rather than the width and
			// height themselves.
			return new PaddedTextElement( x, y, x + width, y + height, this.Padding,
				this.Direction, this.Alignment, this.TextExtent, this.Corners, this.Depth );
		}

		protected PaddedTextElement CreateShapeLayout( float x, float y, float width, float height )
		{
			// Passes exactly the same arguments as CreateTextLayout.
			return new PaddedTextElement( x, y, x + width, y + height, this.Padding,
				this.Direction, this.Alignment, this.TextExtent, this.Corners, this.Depth );
		}

		//--------------------------------------------------
		// Public methods
		//--------------------------------------------------
		public virtual PaddedTextElement GetOwner()
		{
			// The order matters: every GetLocation here reads ContentSize, so it must be stored
			// first, and measuring also fills TextExtent and Corners for CreateTextLayout.
			this.ContentSize = MeasureSize();
			this.Location = GetLocation();
			return CreateTextLayout( this.Location.X, this.Location.Y, this.ContentSize.Width, this.ContentSize.Height );
		}

		public virtual PaddedTextElement GetBounds()
		{
			// None of the element classes here override this, so calling it always throws.
			throw new NotSupportedException();
		}

		public abstract SizeF MeasureSize();

		public abstract PointF GetLocation();
	}


	internal class FixedTextElement : TextElement
	{
		float x;
		float y;

		/// <summary>
		/// In this class Text and Font hold the anchor's x and y as floats and hide the base string
		/// and font; the inherited Measure still reads the base string and font.
		/// </summary>
		public float Text
		{
			get { return this.x; }
			set { this.x = value; }
		}

		public float Font
		{
			get { return this.y; }
			set { this.y = value; }
		}

		public FixedTextElement( Graphics graphics, SizeF size, float x, float y, string text, Font font, TextDirection direction, int alignment, int depth )
			: base( graphics, size, text, font, direction, alignment, depth )
		{
			this.Text = x;
			this.Font = y;
		}

		public override SizeF MeasureSize()
		{
			// The text is measured in a box at the anchor with the element's Size, and padding is
			// added back: measuring 40 x 12 with 1 on each side gives 42 x 14.
			SizeF measured = Measure( new RectangleF( this.Text, this.Font, this.Size.Width, this.Size.Height ) );
			float width = measured.Width + this.Padding.Left + this.Padding.Right;
			float height = measured.Height + this.Padding.Top + this.Padding.Bottom;
			return new SizeF( width, height );
		}

		public override PointF GetLocation()
		{
			// Centres the box on the anchor, so x = 100 with a width of 42 gives left = 79.
			float left = this.Text - this.ContentSize.Width / 2;
			float top = this.Font - this.ContentSize.Height / 2;
			return new PointF( left, top );
		}
	}


	internal class RadialTextElement : TextElement
	{
		float x;
		float y;
        float radius;
        float angle;

		/// <summary>
		/// Here Text and Font hold the centre x and y, Alignment holds the radius and Direction the
		/// angle in degrees, hiding the base members of those names.
		/// </summary>
		public float Text
		{
			get { return this.x; }
			set { this.x = value; }
		}

		public float Font
		{
			get { return this.y; }
			set { this.y = value; }
		}

        public float Alignment
        {
            get { return this.radius; }
            set { this.radius = value; }
        }

        public float Direction
        {
            get { return this.angle; }
            set { this.angle = value; }
        }

        public RadialTextElement(Graphics graphics, SizeF size, float x, float y, float angle, float radius,
            string text, Font font, TextDirection direction, int alignment, int depth)
			: base( graphics, size, text, font, direction, alignment, depth )
		{
			this.Text = x;
			this.Font = y;
            this.Direction = angle;
			this.Alignment = radius;
		}

		public override SizeF MeasureSize()
		{
			SizeF measured = Measure( new RectangleF( this.Text, this.Font, this.Size.Width, this.Size.Height ) );
			float width = measured.Width + this.Padding.Left + this.Padding.Right;
			float height = measured.Height + this.Padding.Top + this.Padding.Bottom;
			return new SizeF( width, height );
		}

		public override PointF GetLocation()
		{	
			float left = this.Text;
			float top = this.Font;
			// Places the box on the inner side of the point at the given radius and angle, with y
			// decreasing as the sine grows. With centre (0,0), radius 50, a 20 x 10 box and angle
			// 0, left = 50 - 20 = 30 and top = -5, so the right edge touches the radius; at 90
			// degrees the top edge sits at y - 50.
			left += this.Alignment * (float) Math.Cos( this.Direction * Math.PI / 180 ) - this.ContentSize.Width
				* ( 1 + (float) Math.Cos( this.Direction * Math.PI / 180 ) ) / 2;
			top -= this.Alignment * (float) Math.Sin( this.Direction * Math.PI / 180 ) + this.ContentSize.Height
				* ( 1 - (float) Math.Sin( this.Direction * Math.PI / 180 ) ) / 2;
			return new PointF( left, top );
		}
	}


	internal class ArcTextElement : TextElement
	{
		float x;
		float y;
		float innerRadius;
		float outerRadius;
		float angle;
		float sweep;

		/// <summary>
		/// Text and Font hold the centre, Alignment the inner radius, Direction the outer radius,
		/// Depth the start angle and Canvas the sweep, all as floats hiding the base members.
		/// </summary>
		public float Text
		{
			get { return this.x; }
			set { this.x = value; }
		}

		public float Font
		{
			get { return this.y; }
			set { this.y = value; }
		}

		public float Alignment
		{
			get { return this.innerRadius; }
			set { this.innerRadius = value; }
		}

		public float Direction
		{
			get { return this.outerRadius; }
			set { this.outerRadius = value; }
		}

		public float Depth
		{
			get { return this.angle; }
			set { this.angle = value; }
		}

		public float Canvas
		{
			get { return this.sweep; }
			set { this.sweep = value; }
		}

		public ArcTextElement( Graphics graphics, SizeF size,
			float x, float y, float angle, float sweep, float innerRadius, float outerRadius,
			string text, Font font, TextDirection direction, int alignment, int depth )
			: base( graphics, size, text, font, direction, alignment, depth )
		{
			this.Text = x;
			this.Font = y;
			this.Depth = angle;
			this.Alignment = innerRadius;
			this.Direction = outerRadius;
			this.Canvas = sweep;
		}

		public override SizeF MeasureSize()
		{
			// The width is the radial thickness and the height is the arc length on the inner
			// circle: inner 40, outer 100 and sweep 90 give w = 60 and h = 40 × π / 2 ≈ 62.8.
			float w = this.Direction - this.Alignment;
			float h = this.Alignment * 2 * (float) ( this.Canvas * Math.PI / 360 );
			RectangleF bounds = new RectangleF( this.Text, this.Font, w, h );

			SeriesLabelRenderer renderer = new SeriesLabelRenderer( false );
			// The base members are reached through base because the same names resolve to floats
			// in this class; Padding is not hidden, so it still resolves to the base getter.
			renderer.MeasureTextLayoutCore( base.Canvas, base.Text, base.Font, new RectangleF( bounds.X, bounds.Y, bounds.Width - (this.Padding.Left + this.Padding.Right),
				bounds.Height - (this.Padding.Top + this.Padding.Bottom) ), base.Direction, base.Alignment,
				out this.corners, out this.textExtent, true );

			// Returns the band size, not the measured text size, and adds no padding back, so
			// ContentSize is the arc band itself.
			return new SizeF( w, h );
		}

		public override PointF GetLocation()
		{
			float left = this.Text;
			float top = this.Font;
			// Centres the box at the middle radius along the angle: with centre (0,0), inner 40,
			// outer 100, angle 0 and a 60-wide box, the midpoint is 70 and left = 70 - 30 = 40.
			left += ( this.Direction + this.Alignment ) / 2 * (float) Math.Cos( this.Depth * Math.PI / 180 ) - this.ContentSize.Width / 2;
			top -= ( this.Direction + this.Alignment ) / 2 * (float) Math.Sin( this.Depth * Math.PI / 180 ) + this.ContentSize.Height / 2;
			return new PointF( left, top );
		}
	}

	internal class BarLabelElement : TextElement
	{
		float x1;
		float x2;
		float y1;
		float y2;

		/// <summary>
		/// Text and Font hold x1 and x2, and Alignment and Direction hold y1 and y2, as floats
		/// hiding the base members.
		/// </summary>
		public float Text
		{
			get { return this.x1; }
			set { this.x1 = value; }
		}

		public float Font
		{
			get { return this.x2; }
			set { this.x2 = value; }
		}

		public float Alignment
		{
			get { return this.y1; }
			set { this.y1 = value; }
		}

		public float Direction
		{
			get { return this.y2; }
			set { this.y2 = value; }
		}

		public BarLabelElement( Graphics graphics, SizeF size, float x1, float y1, float x2, float y2, string text, Font font, TextDirection direction, int alignment, int depth )
			: base( graphics, size, text, font, direction, alignment, depth )
		{
			// The constructor receives x1, y1, x2, y2 in that order but stores them by axis, so
			// Font gets x2, not y1.
			this.Text = x1;
			this.Font = x2;
			this.Alignment = y1;
			this.Direction = y2;
		}

		/// <summary>
		/// Gap between the bar and its label, derived from 2.25 by ChartDrawingHelpers on each
		/// read, so it needs a Canvas; it hides the base int Depth.
		/// </summary>
		public float Depth
		{
			get { return ChartDrawingHelpers.ToPointsX( base.Canvas, 2.25f ); }
		}

		public override SizeF MeasureSize()
		{
			// Only the corner position from NormalizeRect is used; the measuring box keeps the
			// element's Size.
			RectangleF bounds = ChartDrawingHelpers.NormalizeRect( Text, Alignment, Font, Direction );
			SizeF measured = Measure( new RectangleF( bounds.X, bounds.Y, this.Size.Width, this.Size.Height ) );
			float width = measured.Width + this.Padding.Left + this.Padding.Right;
			float height = measured.Height + this.Padding.Top + this.Padding.Bottom;
			return new SizeF( width, height );
		}

		public override PointF GetLocation()
		{
			// Puts the label one gap to the right of the larger x, vertically centred between y1
			// and y2.
			float left = Math.Max( this.Text, this.Font ) + this.Depth;
			float top = ( this.Alignment + this.Direction ) / 2 - this.ContentSize.Height / 2;
			return new PointF( left, top );
		}
	}


	internal class EndLabelElement : BarLabelElement
	{
		public EndLabelElement( Graphics graphics, SizeF size, float x1, float y1, float x2, float y2, string text, Font font, TextDirection direction, int alignment, int depth )
			: base( graphics, size, x1, y1, x2, y2, text, font, direction, alignment, depth )
		{ }

		public override SizeF MeasureSize()
		{
			return base.MeasureSize();
		}

		public override PointF GetLocation()
		{	
			float x = 0;
			float y = 0;
			// The label sits past the x2 end, away from x1: with x1 = 10, x2 = 80 and a gap of 3,
			// x = 83; with x1 = 80, x2 = 10, a gap of 3 and a width of 30, x = 10 - 3 - 30 = -23.
			if ( this.Text <= this.Font )
			{
				x = this.Font + this.Depth;
				y = ( this.Alignment + this.Direction ) / 2 - this.ContentSize.Height / 2;
			}
			else
			{
				x = this.Font - this.Depth - this.ContentSize.Width;
				y = ( this.Alignment + this.Direction ) / 2 - this.ContentSize.Height / 2;
			}
			return new PointF( x, y );
		}
	}


	internal class TopLabelElement : BarLabelElement
	{
		public TopLabelElement( Graphics graphics, SizeF size, float x1, float y1, float x2, float y2, string text, Font font, TextDirection direction, int alignment, int depth )
			: base( graphics, size, x1, y1, x2, y2, text, font, direction, alignment, depth )
		{ }

		public override SizeF MeasureSize()
		{
			return base.MeasureSize();
		}

		public override PointF GetLocation()
		{	
			float x = 0;
			float y = 0;
			// When y1 < y2 the label starts one gap beyond y2; otherwise it ends one gap before
			// y2. It is centred between x1 and x2 in both cases.
			if ( this.Alignment < this.Direction )
			{
				x = ( this.Text + this.Font ) / 2 - this.ContentSize.Width / 2;
				y = this.Direction + this.Depth;
			}
			else
			{
				x = ( this.Text + this.Font ) / 2 - this.ContentSize.Width / 2;
				y = this.Direction - this.Depth - this.ContentSize.Height;
			}
			return new PointF( x, y );
		}
	}


	internal class BottomLabelElement : BarLabelElement
	{
		public BottomLabelElement( Graphics graphics, SizeF size, float x1, float y1, float x2, float y2, string text, Font font, TextDirection direction, int alignment, int depth )
			: base( graphics, size, x1, y1, x2, y2, text, font, direction, alignment, depth )
		{ }

		public override SizeF MeasureSize()
		{
			return base.MeasureSize();
		}

		public override PointF GetLocation()
		{	
			float x = 0;
			float y = 0;

			// The reverse of the top label: when y1 < y2 the label ends one gap before y2;
			// otherwise it starts one gap beyond it.
			if ( this.Alignment < this.Direction )
			{
				x = ( this.Text + this.Font ) / 2 - this.ContentSize.Width / 2;
				y = this.Direction - this.Depth - this.ContentSize.Height;
			}
			else
			{
				x = ( this.Text + this.Font ) / 2 - this.ContentSize.Width / 2;
				y = this.Direction + this.Depth;
			}
			return new PointF( x, y );
		}
	}

	internal class EmptyTextElement : TextElement
	{
		/// <summary>
		/// Alignment is always passed to the base as 0.
		/// </summary>
		public EmptyTextElement( Graphics graphics, SizeF size, string text, Font font, TextDirection direction, int depth )
			: base( graphics, size, text, font, direction, 0, depth )
		{ }

		public override PaddedTextElement GetOwner()
		{
			// Unlike the base GetOwner, this measures at the origin, adds no padding back and
			// leaves ContentSize and Location unchanged.
			SizeF measured = Measure( new RectangleF( 0, 0, this.Size.Width, this.Size.Height ) );
			return CreateTextLayout( 0, 0, measured.Width, measured.Height);
		}

		public override SizeF MeasureSize()
		{
			return Measure( new RectangleF( 0, 0, this.Size.Width, this.Size.Height ) );
		}

		public override PointF GetLocation()
		{
			return PointF.Empty;
		}
	}
}
