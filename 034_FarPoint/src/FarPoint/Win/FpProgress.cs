/*
 * Implements a Windows Forms progress bar whose drawing lives in static DoPaint overloads that
 * need no control instance, only the values passed in. The instance OnPaint gathers the fields and
 * hands them to the full DoPaint. DoPaint fills the background and derives a 0–100 percent and
 * fill factor through GetValueString. It then draws the bar with the managed visual style
 * renderer, with raw theme calls on a device context, or with classic rectangles placed by
 * GetProgressFillRectangle. Last it draws the text, once in the fore color and once in the fill
 * text color clipped to the filled area. The Minimum and Maximum setters keep the range ordered,
 * and GetPreferredSize and MeasureProgressSize size a bar from its range and text.
 */
namespace FarPoint.Win
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using FarPoint.Win;

	[ToolboxItem(false)]
	public class FpProgress : ControlBase
	{
		/// <summary>
		/// The Minimum and Maximum setters keep _minimum &lt;= _maximum by swapping rather than
		/// throwing; defaults are 0 and 100.
		/// </summary>
		private int _maximum;
		private int _minimum;
		/// <summary>
		/// Kept inside [_minimum, _maximum] by the Value setter, which ignores out-of-range values;
		/// starts at 0.
		/// </summary>
		private int _value;
		private ProgressOrientation _orientation;
		private Color _fillColor;
		private Color _fillTextColor;
		private bool _showText;
		/// <summary>
		/// When set and holding an image, OnPaintBackground paints it over the whole client area
		/// instead of BackColor.
		/// </summary>
		private Picture _backgroundImage;
		private ProgressStyle _style;
		private VisualStyles _visualStyles;

		/// <summary>
		/// Static, so every instance and the static painting helpers share one theme object;
		/// instances detach OnThemeChanged from its ThemeChanged event in Dispose.
		/// </summary>
		protected static VisualStyleTheme theme = new VisualStyleTheme("Progress");
		/// <summary>
		/// Incremented under _syncRoot in each constructor call so concurrent constructions on
		/// several threads cannot lose a count.
		/// </summary>
		private static int s_controlsCreated = 0;
		private static object _syncRoot = new object();

		/// <summary>
		/// Default to Center, Center and Percent in the constructor; DoPaint mirrors Left and Right
		/// when right-to-left is on.
		/// </summary>
		HorizontalAlignment horizontalAlignment;
		VerticalAlignment verticalAlignment;
		ProgressTextStyle textStyle;
		/// <summary>
		/// Second gradient color and gradient mode, used only when Style is Gradient in the classic
		/// drawing path.
		/// </summary>
		private Color _fillColor2;
		private System.Drawing.Drawing2D.LinearGradientMode _gradMode;
		/// <summary>
		/// Image painted into the fill rectangle when Style is Picture in the classic drawing path.
		/// </summary>
		private Picture _picture;

		static FpProgress()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		~FpProgress()
		{
			// Runs only if Dispose did not already call GC.SuppressFinalize for this object.
			Dispose(false);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void Dispose(bool disposing)
		{
			// The IsDisposed guard keeps the unsubscription and SuppressFinalize to a single run;
			// base.Dispose is still called every time.
			if(!IsDisposed)
			{
				theme.ThemeChanged -= OnThemeChanged;
				GC.SuppressFinalize(this);
			}
			base.Dispose (disposing);
		}

		public FpProgress()
		{
			// Fill colors default to the system highlight pair so the filled part and its text
			// contrast like a selection.
			this.BackColor = SystemColors.Window;
			this.ForeColor = SystemColors.WindowText;
			this._fillColor = SystemColors.Highlight;
			this._fillTextColor = SystemColors.HighlightText;
			this._showText = true;
			this._maximum = 100;
			this._minimum = 0;
			this._orientation = ProgressOrientation.LeftToRight;
			this._style = ProgressStyle.Default;
			_visualStyles= VisualStyles.Auto;
			// The string matches the OnThemeChanged method, which carries the Subscriber
			// attribute.
			EventBroker.EventManager.Subscribe(this, "OnThemeChanged");
			lock(_syncRoot)
			{
				s_controlsCreated++;
			}
			// additional attribute set
			this.horizontalAlignment = HorizontalAlignment.Center;
			this.verticalAlignment = VerticalAlignment.Center;
			this.textStyle = ProgressTextStyle.Percent;
			this._fillColor2 = SystemColors.Highlight;
			this._gradMode = 0;
			this._picture = null;

            this._backgroundImage = null;
            // Double buffering with all painting done in WM_PAINT avoids flicker,
            // SupportsTransparentBackColor allows the Transparent BackColor that OnPaintBackground
            // tests, and UserPaint routes drawing through OnPaint.
            SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.UserPaint, true);
		}
		
		/// <summary>
		/// Gets or sets the Background Image Settings
		/// </summary>
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual Picture BackgroundImage
		{
			get 
			{ 
				return _backgroundImage;
			}
			set 
			{ 
				// Reacts only when the reference changes; the new picture's PictureChanged event
				// is wired to the same handler, and the handler is called here even for null so
				// the control repaints at once.
				if(_backgroundImage != value)
				{
					_backgroundImage = value;

					if(_backgroundImage != null)
					{
						_backgroundImage.PictureChanged += new EventHandler(OnBackgroundImageChanged);
					}
                    OnBackgroundImageChanged(this, EventArgs.Empty);

				}
			}
		}

		/// <summary>
		/// Forwards to Control.OnBackgroundImageChanged, then Refresh repaints synchronously rather
		/// than just invalidating.
		/// </summary>
		protected virtual void OnBackgroundImageChanged(object sender, EventArgs e)
		{
			base.OnBackgroundImageChanged (e);

            Refresh();
		}

        /// <summary>
        /// Like most setters below, this one only stores the value without invalidating; the change
        /// appears at the next repaint.
        /// </summary>
        public ProgressTextStyle TextStyle
        {
            set { textStyle = value; }
            get { return textStyle; }
        }

		public ProgressOrientation Orientation
		{
			get
			{
				return _orientation;
			}
			set
			{
				_orientation = value;
			}
		}

		public ProgressStyle Style
		{
			get
			{
				return _style;
			}
			set
			{
				_style = value;
			}
		}


		/// <summary>
		/// Gets or sets a value determining how the control will display windows xp styles.
		/// </summary>
		public VisualStyles VisualStyles
		{
			get
			{
				return _visualStyles;
			}
			set
			{
				_visualStyles=value;
			}
		}

		/// <summary>
		/// Invalidates so the next paint reads the current state of the shared theme.
		/// </summary>
		[EventBroker.Subscriber("{D09DACE8-68E3-4617-AD82-7A786195C4C0}")]
		protected virtual void OnThemeChanged(object sender, EventArgs e)
		{
			Invalidate();
		}

		public int Maximum
		{
			get
			{
				return this._maximum;
			}
			// Setting below the minimum swaps the bounds: with 0..100, Maximum = -10 gives Minimum
			// -10 and Maximum 0. Value is not adjusted.
			set
			{
				if (value < this._minimum)
				{
					this._maximum = this._minimum;
					this._minimum = value;
				}
				else
				{ 
					this._maximum = value;
				}
			}
		}

		public int Minimum
		{
			get
			{
				return this._minimum;
			}
			// Setting above the maximum swaps the bounds: with 0..100, Minimum = 150 gives Minimum
			// 100 and Maximum 150.
			set
			{
				if (value > this._maximum)
				{
					this._minimum = this._maximum;
					this._maximum = value;
				}
				else
				{
					this._minimum = value;
				}
			}
		}

		public override string Text
		{
			get
			{ 
				return base.Text;
			}
			// The text must parse as an integer. With Maximum 100, "500" parses, Value silently
			// keeps its old number, but base.Text still becomes "500". "abc" or null makes
			// int.Parse throw, and the catch resets Text to the current Value.
			set
			{
				int val = 0;

				try 
				{
					val = int.Parse(value);
					Value = val;
					base.Text = value;
				}
				catch
				{
					base.Text = Value.ToString();
				}
			}
		}

		public int Value
		{
			get
			{
				return this._value;
			}
			set
			{
				// Out-of-range values are dropped without an exception; only an accepted value
				// invalidates the control.
				if ((this._minimum <= value) && (value <= this._maximum)) 
				{
					this._value = value;
					Invalidate();

				}
			}
		}

		public System.Drawing.Color FillColor
		{
			get
			{
				return this._fillColor;
			}
			set
			{
				this._fillColor = value;
			}
		}

		public System.Drawing.Color FillColor2
		{
			get
			{
				return this._fillColor2;
			}
			set
			{
				this._fillColor2 = value;
			}
		}

		public System.Drawing.Drawing2D.LinearGradientMode GradientMode
		{
			get
			{
				return this._gradMode;
			}
			set
			{
				this._gradMode = value;
			}
		}

		public Picture Picture
		{
			get
			{
				return _picture;
			}
			set
			{
				_picture = value;
			}
		}

		public System.Drawing.Color FillTextColor
		{
			get
			{
				return this._fillTextColor;
			}
			set
			{
				this._fillTextColor = value;
			}
		}

		public bool ShowText
		{
			get
			{
				return _showText;
			}
			set
			{ 				
				_showText = value;
			}
		}

		public HorizontalAlignment HorizontalAlignment
		{
			get
			{
				return this.horizontalAlignment;
			}
			set
			{
				this.horizontalAlignment = value;
			}
		}

		public VerticalAlignment VerticalAlignment
		{
			get
			{
				return this.verticalAlignment;
			}
			set
			{
				this.verticalAlignment = value;
			}
		}

		/// <summary>
		/// Without an image, the base background is drawn and then cleared to BackColor unless it
		/// is Transparent. With an image, only the picture paints the client rectangle and the base
		/// method is skipped.
		/// </summary>
		protected override void OnPaintBackground (PaintEventArgs pe)
		{
            if(this._backgroundImage == null || this._backgroundImage.Image == null)
			{
				base.OnPaintBackground (pe);

				if(BackColor != Color.Transparent)
				{
					pe.Graphics.Clear(BackColor);
				}
			}
			else
			{
                this._backgroundImage.Paint(pe.Graphics, ClientRectangle);
			}
		}

		// paint
		protected override void OnPaint(PaintEventArgs e, object val)
		{
			// A non-null val overrides the stored value for this paint: an int is used as is, and
			// anything else goes through Convert.ToInt32, so "42" gives 42 and a failed conversion
			// gives 0.
			int value = this._value;

			if(val != null)
			{
				if(val is int )
				{
					value = (int)val;
				}
				else
				{
					try
					{
						value = Convert.ToInt32(val);
					}
					catch(Exception )
					{
						value  = 0;
					}
				}
			}


			// The control's disabled state is passed as the locked flag, and RightToLeft.Yes turns
			// on mirroring.
			DoPaint(e.Graphics, ClientRectangle,
				base.BackColor,
				base.ForeColor,
				base.Font,
				value,
				_minimum, _maximum, _orientation, 
				horizontalAlignment, verticalAlignment, _fillColor, 
				_fillTextColor, _showText, _backgroundImage, 
				!Enabled, _style, _visualStyles, textStyle, Text, _fillColor2, _gradMode, _picture, RightToLeft == RightToLeft.Yes);
		}

		
		public static void DoPaint(Graphics g, Rectangle r, Color backColor, Color foreColor, Font font, int value, int minimum, int maximum, ProgressOrientation orientation, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, Color fillColor, Color fillTextColor, bool showText, Picture backgroundImage, bool locked, ProgressStyle style, VisualStyles visualStyles, ProgressTextStyle textStyle, string textStr, Color fillColor2, System.Drawing.Drawing2D.LinearGradientMode gradMode, Picture picture, bool rightToLeft)
		{
			// Convenience overload that treats the value as valid.
			DoPaint(g, r, backColor, foreColor, font, value, minimum, maximum, orientation, horizontalAlignment, verticalAlignment, fillColor, fillTextColor, showText, backgroundImage, locked, style, visualStyles, textStyle, textStr, fillColor2, gradMode, picture, rightToLeft, true);
		}

		public static void DoPaint(Graphics g, Rectangle r, Color backColor, Color foreColor, Font font, int value, int minimum, int maximum, ProgressOrientation orientation, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment,
			Color fillColor, Color fillTextColor, bool showText, Picture backgroundImage, bool locked, ProgressStyle style, VisualStyles visualStyles,
			ProgressTextStyle textStyle, string textStr, Color fillColor2, System.Drawing.Drawing2D.LinearGradientMode gradMode, Picture picture, bool rightToLeft, bool validValue)
		{
			// Convenience overload that paints in color, not grayscale.
			DoPaint(g, r, backColor, foreColor, font, value, minimum, maximum, orientation, horizontalAlignment,verticalAlignment,fillColor, fillTextColor, showText, backgroundImage, locked, style, visualStyles, textStyle, textStr, fillColor2, gradMode, picture, rightToLeft, validValue, false);
		}

		public static void DoPaint(Graphics g, Rectangle r, Color backColor, Color foreColor, Font font, int value, int minimum, int maximum, ProgressOrientation orientation, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment,
			Color fillColor, Color fillTextColor, bool showText, Picture backgroundImage, bool locked, ProgressStyle style, VisualStyles visualStyles,
			ProgressTextStyle textStyle, string textStr, Color fillColor2, System.Drawing.Drawing2D.LinearGradientMode gradMode, Picture picture, bool rightToLeft, bool validValue, bool isGrayScale)
		{
            int localVal = value;
            double factor;

            // The DPI scale is truncated to a whole number: 96 and 144 dpi give 1, 192 dpi gives
            // 2. Only the raw theme path uses it.
            int dpiImageX = (int)(g.DpiX / 96F);
            int dpiImageY = (int)(g.DpiY / 96F);

			// Right-to-left mirrors horizontal orientation, left/right alignment and the diagonal
			// gradient modes; vertical orientations and vertical alignment are unchanged.
			if(rightToLeft)
			{
				if(orientation == ProgressOrientation.LeftToRight)
				{
					orientation = ProgressOrientation.RightToLeft;
				}
				else if(orientation == ProgressOrientation.RightToLeft)
				{
					orientation = ProgressOrientation.LeftToRight;
				}
				if(horizontalAlignment == HorizontalAlignment.Left)
				{
					horizontalAlignment = HorizontalAlignment.Right;
				}
				else if(horizontalAlignment == HorizontalAlignment.Right)
				{
					horizontalAlignment = HorizontalAlignment.Left;
				}
				if(gradMode == System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal)
				{
					gradMode = System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal;
				}
				else if(gradMode == System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal)
				{
					gradMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
				}
			}

			//convert to gray scale if needed
			if (isGrayScale)
			{
                //keep the control size as it is: single pixel if not as 96dpi
                dpiImageX = 1;
                // Grayscale drawing targets a bitmap at its own pixel size, so the DPI scale is
                // forced to 1 before every color is converted.
                dpiImageY = 1;

                backColor = ElementWindowless.ToGrayscale(backColor);
				fillColor = ElementWindowless.ToGrayscale(fillColor);
				fillColor2 = ElementWindowless.ToGrayscale(fillColor2);
				fillTextColor = ElementWindowless.ToGrayscale(fillTextColor);
				foreColor = ElementWindowless.ToGrayscale(foreColor);
			}

			// The background is filled before the early returns, so an empty range or an invalid
			// value still leaves a cleared rectangle.
			SolidBrush brush = new SolidBrush(backColor);
			g.FillRectangle(brush, r);
			brush.Dispose();
            
            // An empty or inverted range stops here, which also keeps the ratio divisions below
            // from dividing by zero.
            if (minimum >= maximum)
			{
                return;
			}

			if (! validValue)
			{
                return;
			}

			Rectangle progRect = new Rectangle(0,0,0,0);			
			Rectangle textRect = new Rectangle(0,0,0,0);			
			string valueString = null;

			// Produces the fill factor, the rounded percent in localVal and the display string;
			// the later steps test localVal and draw valueString.
			GetValueString(value,minimum,maximum,textStr,textStyle,out localVal,out valueString,out factor);

			//for drawing background image pass the flagGrayscale to converts to gray scale if needed
			if(backgroundImage != null)
			{
				// The background image goes over the back color and under the bar.
				backgroundImage.Paint(g, r.X, r.Y, r.Width, r.Height, isGrayScale);
			}


			bool bXpStyle=false;
			// The bar is skipped when the rounded percent is 0: value 4 in 0..1000 gives factor
			// 0.004, which rounds to 0, so no fill is drawn.
			if(localVal != 0)
			{
				Brush barBrush = new SolidBrush(fillColor);
				int ImageOffset=0;
				int ImageSize=0;
				// The HDC is released at once because the Graphics object cannot draw while its
				// HDC is held.
				IntPtr dc = g.GetHdc();
				// TECHNOLOGY == DT_RASDISPLAY
				bool supportsNonClient = VisualStyle.GetDeviceCaps(dc, 2)==1;
				g.ReleaseHdc(dc);

				//check that the process is actually running in a visual styles environment and not fallback to old style.
				if(supportsNonClient)
				{
					// Managed visual styles are considered only on a raster display.
					bXpStyle=VisualStyle.UseVisualStyles(Application.VisualStyleState, visualStyles);
				}
				//if windows xp style is strongly supported or detected, bXpStyle will be true
				if(bXpStyle && supportsNonClient)
				{					
					// A zero-size rectangle draws nothing, and the grayscale bitmap would need a
					// positive size anyway.
					if (r.Width>0 && r.Height>0)
					{
						Graphics gXp=g;
						Rectangle rXp=r;
						System.Drawing.Image tmpGrayScaleBitmap=null;
						// In grayscale the themed bar is drawn into a temporary bitmap at origin
						// 0,0, then converted and copied back onto g.
						if(isGrayScale)
						{
							//create a temporary bitmap and draw into it the Windows Xp Style
							tmpGrayScaleBitmap = new Bitmap(r.Width,r.Height);
							gXp = Graphics.FromImage(tmpGrayScaleBitmap);
							rXp = new Rectangle(0,0,r.Width,r.Height);
						}
						System.Windows.Forms.VisualStyles.VisualStyleElement element 
							=System.Windows.Forms.VisualStyles.VisualStyleElement.ProgressBar.Bar.Normal;
						FpVisualStyleRenderer renderer =new FpVisualStyleRenderer(element);
						// If the bar element is not defined, bXpStyle becomes false and this
						// branch draws no bar; the text step then runs its second pass clipped to
						// textRect, which is still the empty rectangle.
						if(!System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsElementDefined(element))
						{
							bXpStyle=false;
						}
						if(bXpStyle)
						{
							switch (orientation)
							{
								case ProgressOrientation.LeftToRight :
								case ProgressOrientation.RightToLeft :
									element 
										=System.Windows.Forms.VisualStyles.VisualStyleElement.ProgressBar.Bar.Normal;
									renderer =new FpVisualStyleRenderer(element);
									renderer.DrawBackground(gXp,rXp);
									break;
								case ProgressOrientation.BottomToTop :
								case ProgressOrientation.TopToBottom :
									element 
										=System.Windows.Forms.VisualStyles.VisualStyleElement.ProgressBar.BarVertical.Normal;
									renderer =new FpVisualStyleRenderer(element);
									renderer.DrawBackground(gXp,rXp);
									break;
							}

							#region Draw Progress Value
							// The ratio uses the raw value, not the clamped one, so it is clamped
							// to 0..1 here: value 30 in 0..60 gives 0.5.
							double ratio=(Convert.ToDouble(value-minimum))/(Convert.ToDouble(maximum-minimum));
							if (ratio > 1)
								ratio = 1;
							if (ratio < 0)
								ratio = 0;

							// Only ImageSize, the theme's space size, insets the chunk area: with
							// ImageSize 2, a 100x20 rectangle at 0,0 gives r2 of 2,2,96,16.
							ImageOffset=renderer.GetInteger(System.Windows.Forms.VisualStyles.IntegerProperty.ProgressChunkSize);
							ImageSize=renderer.GetInteger(System.Windows.Forms.VisualStyles.IntegerProperty.ProgressSpaceSize);

							Rectangle r2=new Rectangle(rXp.Left+ImageSize,rXp.Top+ImageSize,
								rXp.Width-ImageSize-ImageSize,
								rXp.Height-ImageSize-ImageSize);
							
							switch (orientation)
							{
								case ProgressOrientation.LeftToRight :									
								// Left-anchored chunk: with ratio 0.5 and r2 width 96, the chunk
								// is 48 wide starting at X 2.
								r2=new Rectangle(r2.Left,r2.Top,Convert.ToInt32(r2.Width*ratio),r2.Height);
								element=System.Windows.Forms.VisualStyles.VisualStyleElement.ProgressBar.Chunk.Normal;
								renderer =new FpVisualStyleRenderer(element);
								renderer.DrawBackground(gXp,r2);

								break;
								case ProgressOrientation.RightToLeft :									
								// Right-anchored chunk: with r2.Right 98 and a 48-wide chunk, X is
								// 50.
								r2=new Rectangle(r2.Right-Convert.ToInt32(r2.Width*ratio),r2.Top,Convert.ToInt32(r2.Width*ratio),r2.Height);
								element=System.Windows.Forms.VisualStyles.VisualStyleElement.ProgressBar.Chunk.Normal;
								renderer =new FpVisualStyleRenderer(element);
								renderer.DrawBackground(gXp,r2);	
								break;
								case ProgressOrientation.TopToBottom :
								r2=new Rectangle(r2.Left,r2.Top,r2.Width,Convert.ToInt32(r2.Height*ratio));
								element=System.Windows.Forms.VisualStyles.VisualStyleElement.ProgressBar.ChunkVertical.Normal;
								renderer =new FpVisualStyleRenderer(element);
								renderer.DrawBackground(gXp,r2);	
									break;
								case ProgressOrientation.BottomToTop :
								// Bottom-anchored chunk grows upward from r2.Bottom.
								r2=new Rectangle(r2.Left,r2.Bottom-Convert.ToInt32(r2.Height*ratio),r2.Width,Convert.ToInt32(r2.Height*ratio));
								element=System.Windows.Forms.VisualStyles.VisualStyleElement.ProgressBar.ChunkVertical.Normal;
								renderer =new FpVisualStyleRenderer(element);
								renderer.DrawBackground(gXp,r2);	
									break;
							}
							#endregion

						}
						//for grayscale, draw back the bitmap into the main graphics object.
						if(isGrayScale)
						{
							//clean the graphics object used to draw into bitmap
							gXp.Dispose();
							//convert down (don't apply colors tone)
							Bitmap grayScaleBitmap = ElementWindowless.ToGrayscale(tmpGrayScaleBitmap);
							// The Graphics on the bitmap was disposed first so the bitmap is
							// complete before conversion; both bitmaps are disposed after being
							// copied onto g.
							g.DrawImage(grayScaleBitmap, r.X, r.Y, r.Width, r.Height);
							grayScaleBitmap.Dispose();
							tmpGrayScaleBitmap.Dispose();
						}

					}

				}
				else
				{
					// Reached when the device is not a raster display or managed styles were not
					// chosen. If the shared theme is active, this path draws with the raw theme
					// handle on the HDC; otherwise it falls through to classic drawing.
					bXpStyle = ElementWindowless.IsVisualStyleActive(visualStyles,theme);

					if(bXpStyle)
					{
						if(r.Width>0 && r.Height>0)
						{
							Graphics gXp=g;
							Rectangle rXp=r;
							System.Drawing.Image tmpGrayScaleBitmap=null;
							if(isGrayScale)
							{
								//create a temporary bitmap and draw into it the Windows Xp Style
								tmpGrayScaleBitmap = new Bitmap(r.Width,r.Height);
								gXp = Graphics.FromImage(tmpGrayScaleBitmap);
								rXp = new Rectangle(0,0,r.Width,r.Height);
							}
							IntPtr hTheme=theme.hTheme;

							//get the image size.
							VisualStyle.GetThemeInt(hTheme,0,0,(int)System.Windows.Forms.VisualStyles.IntegerProperty.ProgressChunkSize,ref ImageOffset);
							VisualStyle.GetThemeInt(hTheme,0,0,(int)System.Windows.Forms.VisualStyles.IntegerProperty.ProgressSpaceSize,ref ImageSize);
							ImageOffset+=ImageSize;


							IntPtr printDC;
							VisualStyle.RECT rc,clip;
							clip=new VisualStyle.RECT();
							
							// The clip comes from the Graphics clip bounds and, like rc below, is
							// multiplied by the truncated DPI factor: at 192 dpi a rectangle
							// 0,0,100,20 becomes 0,0,200,40.
							clip.left=Convert.ToInt32(gXp.ClipBounds.X);
							clip.top=Convert.ToInt32(gXp.ClipBounds.Y);
							clip.bottom=Convert.ToInt32(gXp.ClipBounds.Bottom);
							clip.right=Convert.ToInt32(gXp.ClipBounds.Right);
							printDC=gXp.GetHdc(); //printer DC

							//Draw the Bar
							rc.left=rXp.Left;
							rc.top=rXp.Top;
							rc.bottom=rXp.Bottom;
							rc.right=rXp.Right;
							rc.left = Convert.ToInt32(rc.left*dpiImageX);
							rc.top = Convert.ToInt32(rc.top*dpiImageY);
							rc.bottom = Convert.ToInt32(rc.bottom*dpiImageY);
							rc.right = Convert.ToInt32(rc.right*dpiImageX);
							clip.left = Convert.ToInt32(clip.left*dpiImageX);
							clip.top = Convert.ToInt32(clip.top*dpiImageY);
							clip.bottom = Convert.ToInt32(clip.bottom*dpiImageY);
							clip.right = Convert.ToInt32(clip.right*dpiImageX);

							switch (orientation)
							{
								case ProgressOrientation.LeftToRight :
								case ProgressOrientation.RightToLeft :
									// PP_BAR
									VisualStyle.DrawThemeBackground(hTheme,printDC,1,0,ref rc,ref clip);	
									break;
								case ProgressOrientation.BottomToTop :
								case ProgressOrientation.TopToBottom :
									// PP_BARVERT
									VisualStyle.DrawThemeBackground(hTheme,printDC,2,0,ref rc,ref clip);	
									break;
							}

							//Draw the Progress Value
							double ratio=(Convert.ToDouble(value-minimum))/(Convert.ToDouble(maximum-minimum));
							if (ratio > 1)
								ratio = 1;
							if (ratio < 0)
								ratio = 0;

							// Insets the chunk area by the theme's space size on all four sides.
							rc.top+=ImageSize;
							rc.bottom-=ImageSize;
							rc.left+=ImageSize;
							rc.right-=ImageSize;


							switch (orientation)
							{
								case ProgressOrientation.LeftToRight :
									// With left 2, right 98 and ratio 0.5, right becomes 2 + 96 *
									// 0.5 = 50.
									rc.right=Convert.ToInt32(rc.left+(rc.right-rc.left)*ratio);
									// PP_CHUNK
									VisualStyle.DrawThemeBackground(hTheme,printDC,3,0,ref rc,ref clip);	
									break;
								case ProgressOrientation.RightToLeft :
									// Keeps the right edge and moves left inward by the filled
									// length.
									rc.left=Convert.ToInt32(rc.right-(rc.right-rc.left)*ratio);
									// PP_CHUNK
									VisualStyle.DrawThemeBackground(hTheme,printDC,3,0,ref rc,ref clip);
									break;
								case ProgressOrientation.TopToBottom :
									// Vertical cases invert the ratio and move one edge by the
									// unfilled part. With top 0, bottom 40 and ratio 0.25,
									// TopToBottom sets bottom to 40 - 40 * 0.75 = 10, and
									// BottomToTop sets top to 0 + 40 * 0.75 = 30.
									ratio=1-ratio;
									rc.bottom=Convert.ToInt32(rc.bottom-(rc.bottom-rc.top)*ratio);
									// PP_CHUNKVERT
									VisualStyle.DrawThemeBackground(hTheme,printDC,4,0,ref rc,ref clip);	
									break;
								case ProgressOrientation.BottomToTop :
									ratio=1-ratio;
									rc.top=Convert.ToInt32(rc.top+(rc.bottom-rc.top)*ratio);
									// PP_CHUNKVERT
									VisualStyle.DrawThemeBackground(hTheme,printDC,4,0,ref rc,ref clip);	
									break;
							}
							// The HDC must be released before gXp is disposed or g draws the
							// grayscale bitmap.
							gXp.ReleaseHdc(printDC);
							//for grayscale, draw back the bitmap into the main graphics object.
							if(isGrayScale)
							{
								//clean the graphics object used to draw into bitmap
								gXp.Dispose();
								//convert down (don't apply colors tone)
								Bitmap grayScaleBitmap = ElementWindowless.ToGrayscale(tmpGrayScaleBitmap);
								g.DrawImage(grayScaleBitmap, r.X, r.Y, r.Width, r.Height);
								grayScaleBitmap.Dispose();
								tmpGrayScaleBitmap.Dispose();
							}
						}

					}
					else
					{
						//old style drawing

						switch (orientation)
						{
							case ProgressOrientation.LeftToRight  :
								// The classic path places the fill with GetProgressFillRectangle
								// and records it as textRect, which later clips the second text
								// pass.
								progRect = GetProgressFillRectangle(r,orientation,factor);
								textRect = progRect;

								if (style == ProgressStyle.Gradient)
								{
									// A LinearGradientBrush cannot be built from a zero-width
									// rectangle, so the solid brush stays in that case.
									if(progRect.Width!=0)
									{
										barBrush.Dispose();
										barBrush=new System.Drawing.Drawing2D.LinearGradientBrush(progRect,fillColor,fillColor2,gradMode);
									}
								}
								// Draws 10-pixel segments with 2-pixel gaps while a full segment
								// fits, then a shorter last piece. For X 2 and width 30 (end 32),
								// segments go at 2 and 14; the next at 26 would end at 36, so a
								// 6-pixel piece fills 26..32.
								if(style == ProgressStyle.Bars)
								{
									int endX = progRect.X+progRect.Width;
									progRect.Width = 10;
									while(progRect.X+progRect.Width < endX)
									{
										g.FillRectangle(barBrush,progRect);
										progRect.X+=progRect.Width+2;
									}
									progRect.Width = endX - progRect.X;
									if(progRect.Width > 0)
										g.FillRectangle(barBrush,progRect);
								}
								else if(style == ProgressStyle.Picture) //Draw image
								{
									if(picture != null)
									{
										picture.Paint(g,progRect.X,progRect.Y,progRect.Width,progRect.Height, isGrayScale);
									}
								}
								else
								{
					
									g.FillRectangle(barBrush,progRect);
								}

							break;


							case ProgressOrientation.RightToLeft  :
								progRect = GetProgressFillRectangle(r,orientation,factor);
								textRect = progRect;

								if (style == ProgressStyle.Gradient)
								{
									if(progRect.Width!=0)
									{
										barBrush.Dispose();
										barBrush=new System.Drawing.Drawing2D.LinearGradientBrush(progRect,fillColor,fillColor2,gradMode);
									}
								}
								if(style == ProgressStyle.Bars)
								{
									// Starts at the right edge of r and steps left by 12 while X
									// is past the fill's left edge. For r 0..100 and fill left 50,
									// segments go at 90, 78, 66 and 54; X reaches 42, so the last
									// piece is 10 - 8 = 2 pixels at 50.
									int endX = progRect.X;
									progRect.Width = 10;
									progRect.X = r.X+r.Width-progRect.Width;
									while(progRect.X > endX)
									{
										g.FillRectangle(barBrush,progRect);
										progRect.X-=progRect.Width+2;
									}
									progRect.Width = 10 - Math.Abs(progRect.X-endX);
									progRect.X = endX;
									if(progRect.Width > 0)
									{
										g.FillRectangle(barBrush,progRect);
									}
								}
								else if(style == ProgressStyle.Picture) //Draw image
								{
									if(picture != null)
									{
										picture.Paint(g,progRect.X,progRect.Y,progRect.Width,progRect.Height, isGrayScale);
									}
								} 
								else
								{					
									g.FillRectangle(barBrush,progRect);
								}

						
							break;

							case ProgressOrientation.TopToBottom   :
								progRect = GetProgressFillRectangle(r,orientation,factor);
								textRect = progRect;

								if (style == ProgressStyle.Gradient)
								{
									if(progRect.Height!=0)
									{
										barBrush.Dispose();
										barBrush=new System.Drawing.Drawing2D.LinearGradientBrush(progRect,fillColor,fillColor2,gradMode);
									}
								}
										
								if(style == ProgressStyle.Bars)
								{
									// Vertical form of the left-to-right segment loop, stepping
									// down from the fill's top.
									int endY = progRect.Y + progRect.Height;
									progRect.Height = 10;
									while(progRect.Y+progRect.Height < endY)
									{
										g.FillRectangle(barBrush,progRect);
										progRect.Y += progRect.Height+2;											
									}
									progRect.Height = endY - progRect.Y;
									if(progRect.Height > 0)
									{
										g.FillRectangle(barBrush,progRect);
									}
								}
								else if(style == ProgressStyle.Picture) //Draw image
								{
									if(picture != null)
									{
										picture.Paint(g,progRect.X,progRect.Y,progRect.Width,progRect.Height, isGrayScale);
									}
								} 
								else
								{								
									g.FillRectangle(barBrush,progRect);
								}

							break;


							case ProgressOrientation.BottomToTop  :
								progRect = GetProgressFillRectangle(r,orientation,factor);
								textRect = progRect;

								if (style == ProgressStyle.Gradient)
								{
									if(progRect.Height!=0)
									{
										barBrush.Dispose();
										barBrush=new System.Drawing.Drawing2D.LinearGradientBrush(progRect,fillColor,fillColor2,gradMode);
									}
								}
										
								if(style == ProgressStyle.Bars)
								{
									// Vertical form of the right-to-left loop, stepping up from
									// the bottom of r.
									int endY = progRect.Y;
									progRect.Height = 10;
									progRect.Y = r.Y+r.Height-progRect.Height;
									while(progRect.Y > endY)
									{
										g.FillRectangle(barBrush,progRect);
										progRect.Y -= progRect.Height+2;		
									}
									progRect.Height = 10 - Math.Abs(progRect.Y-endY);
									progRect.Y = endY; 
									if(progRect.Height > 0)
									{
										g.FillRectangle(barBrush,progRect);
									}
								}
								else if(style == ProgressStyle.Picture) //Draw image
								{
									if(picture != null)
									{
										picture.Paint(g,progRect.X,progRect.Y,progRect.Width,progRect.Height, isGrayScale);
									}
								} 
								else
								{					
									g.FillRectangle(barBrush,progRect);
								}
								
						
							break;
						}
					}
				}
				// The solid or gradient brush is disposed here on every path, including the themed
				// ones that never used it.
				barBrush.Dispose();
			}

			// Text is drawn first over the whole rectangle in the fore color, then redrawn in the
			// fill text color clipped to the filled area, so the part over the bar contrasts with
			// it.
			if(showText)
			{
				SolidBrush textBrush = new SolidBrush(foreColor);
				StringFormat fmt = new StringFormat(StringFormatFlags.NoWrap);

				if(rightToLeft)
				{
					fmt.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				}

				FarPoint.Win.Text.DrawTextArgs dtArgs = new FarPoint.Win.Text.DrawTextArgs(g, valueString, font, foreColor, r);
				dtArgs.HorizontalAlignment = horizontalAlignment;
				dtArgs.VerticalAlignment =verticalAlignment;
				dtArgs.Multiline = true;
				dtArgs.RightToLeft = rightToLeft;

				// The measured size is rounded up to whole pixels before it is used for alignment.
				SizeF pixelSize = Size.Ceiling(FarPoint.Win.Text.TextHelper.Measure(dtArgs));
				float textW = pixelSize.Width;
				float textH = pixelSize.Height;
				// Justify and Distributed spread the text over the full rectangle, so the measured
				// size is replaced by r's size.
				if (horizontalAlignment == HorizontalAlignment.Justify || horizontalAlignment == HorizontalAlignment.Distributed ||
					verticalAlignment == VerticalAlignment.Justify || verticalAlignment == VerticalAlignment.Distributed)
				{
					textW = r.Width;
					textH = r.Height;
				}


				float textX = r.X;
				float textY = r.Y;

				switch (horizontalAlignment)
				{
					case HorizontalAlignment.Center :
						// Centering rounds half away from zero: a width of 100 with text 35 wide
						// gives an offset of 32.5, which becomes 33.
						textX += (int)System.Math.Round((double)((r.Width - textW) / 2f), MidpointRounding.AwayFromZero);
						break;
					case HorizontalAlignment.Right :
						textX += r.Width - textW;
						break;
				}

				switch (verticalAlignment)
				{
					case VerticalAlignment.Center :
						textY += (int)System.Math.Round((double)((r.Height - textH) / 2f), MidpointRounding.AwayFromZero);
						break;
					case VerticalAlignment.Bottom :
						textY += r.Height - textH;
						break;
				}
					
				// The origin is truncated and the size rounded up so the drawing box covers every
				// pixel the text needs.
				RectangleF rect = new RectangleF(
					(int)textX, //round down
					(int)textY, //round down
					(float)Math.Ceiling(textW), //round up
					(float)Math.Ceiling(textH)); //round up

				dtArgs.Rectangle = rect;
				dtArgs.DrawRectHeight = (int)rect.Height; 

				FarPoint.Win.Text.TextHelper.Draw(dtArgs);

				// Limits the second pass to the filled area; in the themed paths textRect stays
				// empty.
				g.SetClip(textRect);

				//if xp styles are used, then you already draw the text in the bars colors, so do not redraw
				if(!bXpStyle)
				{
					dtArgs.ForeColor = fillTextColor;
					FarPoint.Win.Text.TextHelper.Draw(dtArgs);
				}

				textBrush.Dispose();
				fmt.Dispose();
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static bool IsPrintUseXpStyles(VisualStyles visualStyle)
		{
			return ElementWindowless.IsVisualStyleActive(visualStyle, theme);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Rectangle GetProgressFillRectangle(Rectangle r, ProgressOrientation orientation, double factor)
		{
			Rectangle progRect = new Rectangle(0,0,0,0);			

			switch (orientation)
			{
				case ProgressOrientation.LeftToRight :
					progRect.X = r.X+2;
					progRect.Height = r.Height - 4;
					progRect.Y = r.Y+2;
					progRect.Width = (int)(r.Width*factor);
					break;
				case ProgressOrientation.RightToLeft :
					progRect.Height = r.Height - 4;
					progRect.Y = r.Y + 2;
					progRect.Width = (int)(r.Width*factor);
					progRect.X = r.X + r.Width-progRect.Width - 2;
					break;
				case ProgressOrientation.TopToBottom   :
					progRect.X = r.X+2;
					progRect.Height = (int)(r.Height*factor);
					progRect.Y = r.Y+2;
					progRect.Width = r.Width - 4;
					break;
				case ProgressOrientation.BottomToTop  :
					progRect.X = r.X+2;
					progRect.Height = (int)(r.Height*factor);
					progRect.Y = r.Y+r.Height-progRect.Height - 2;
					progRect.Width = r.Width - 4;
					break;
			}

			return progRect;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void GetValueString(int value,int minimum,int maximum, string textStr, ProgressTextStyle textStyle, out int localVal, out string valueString, out double factor) 
		{
			//Factor of value
			localVal = value;
			if (value < minimum)
			{
				localVal = minimum;
			}
			if ( value > maximum)
			{
				localVal = maximum;
			}
			
			// A 0..0 range gives a factor of 0 instead of dividing zero by zero.
			if (minimum == 0 && maximum == 0)
			{
				factor = 0;
			}
			else
			{
				factor = (localVal - minimum) / (double)(maximum-minimum);
			}
			// The factor is rounded to two decimals before scaling: 0.456 becomes 0.46 and then
			// 46, so Percent shows "46%" and PercentRemaining "54%".
			localVal = Convert.ToInt32(Math.Round(factor,2)*100);
			valueString = null; 
			switch (textStyle)
			{
				case ProgressTextStyle.Value  :
					valueString = value.ToString();
					break;
				case ProgressTextStyle.Percent  :
					valueString = localVal.ToString()+"%";
					break;
				case ProgressTextStyle.PercentRemaining  :
					valueString = (100-localVal).ToString()+"%";
					break;
				case ProgressTextStyle.Custom  :
					// Custom shows the caller's text; any other style leaves valueString null.
					valueString = textStr;
					break;
			}

		}

		/// <summary>
		/// Sizes the bar with one pixel per range unit along its length and 20 pixels across; with
		/// 0..100 horizontal that is 100x20. Measured text can only widen the width, even for
		/// vertical bars, and an inverted range gives 0x0.
		/// </summary>
		internal static Size MeasureProgressSize(Graphics g, System.Drawing.Font f, string s, int minimum, int maximum, ProgressOrientation orientation)
		{
			Size sz = new Size(0,0); //local variable;
			if(maximum < minimum)
			{
				return sz;
			}

			switch (orientation)
			{
				case ProgressOrientation.LeftToRight  :
				case ProgressOrientation.RightToLeft  :
					sz.Width = maximum-minimum;
					sz.Height = 20;
					break; 
				case ProgressOrientation.BottomToTop  :
				case ProgressOrientation.TopToBottom   :
					sz.Width = 20;
					sz.Height = maximum-minimum;
					break;
			}

			if(s != null)
			{
				StringFormat fmt = new StringFormat();
				SizeF sf = g.MeasureString(s,f,new Point(0,0),fmt);
				sz.Width = Math.Max(sz.Width,(int)Math.Ceiling(sf.Width));

				fmt.Dispose();
			}

			return sz;
		}

		public static Size GetPreferredSize(Graphics g, System.Drawing.Font font, int value, int minimum, int maximum, ProgressOrientation orientation)
		{
			Size sz = new Size(0,0); //returning a zero size
			int val = value;
			if(maximum < minimum)
			{
				return sz; 
			}

			// The percent here divides by minimum + maximum and truncates: value 25 in 0..100
			// gives "25%", and value 60 in 10..110 gives 60/120, or "50%".
			double factor = val / (double)(minimum+maximum);
			val = (int)(factor*100);
			string s = val.ToString()+"%";
			return MeasureProgressSize(g,font,s,minimum,maximum,orientation);
		}

		public static Size GetPreferredSize(Graphics g, System.Drawing.Font font, int value, int minimum, int maximum, ProgressOrientation orientation, ProgressTextStyle textStyle, string textStr)
		{
			Size sz = new Size(0,0); //local variable;
			int val = value;
			if(maximum < minimum)
			{
				return sz;
			}

			// Same percent formula as the shorter overload; the text style then picks which string
			// is measured, and Custom measures textStr as given.
			double factor = val / (double)(minimum+maximum);
			val = (int)(factor*100);

			string s = null;
			switch (textStyle)
			{
				case ProgressTextStyle.Value  :
					s = value.ToString();
					break;
				case ProgressTextStyle.Percent  :
					s = val.ToString()+"%";
					break;
				case ProgressTextStyle.PercentRemaining  :
					s = (100-val).ToString()+"%";
					break;
				case ProgressTextStyle.Custom  :
					s = textStr;
					break;
			}

			return MeasureProgressSize(g,font,s,minimum,maximum,orientation);
		}
	}
}
