using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win;
using ElementWindowless=FarPoint.Win.ElementWindowless;
using System.Drawing.Design;
using FarPoint.Win.EventBroker;
using VisualStyleElement=System.Windows.Forms.VisualStyles.VisualStyleElement;


namespace FarPoint.Win
{
	/// <summary>
	/// Implements a slider control that lets the user pick an integer value within a range.
	/// </summary>
	[ToolboxItem(false)] 
	public class FpSlider : Control
	{
		// -------------------------------------------------------------------------------- class attribute
		private static int TrackBarCount = 0;
		private static object g_counterLock = new object();

        /// <summary>
        /// Occurs after the slider gets the focus.
        /// </summary>
		public event System.EventHandler AfterFocus;

        /// <summary>
        /// Occurs when the Value property changes.
        /// </summary>
		public event System.EventHandler ValueChanged;
        /// <summary>
        /// Occurs when the value of <see cref="FarPoint.Win.FpSlider.Value"/> is changed such that it cannot be increased or decreased anymore. If the value of <see cref="FarPoint.Win.FpSlider.Value"/> is set to its maximum and it is then increased, this event will appear.
        /// <br />
        /// Note that this event will only appear if it is already at its maximum or minimum and more adjustments are attempted. This is unlike the <see cref="FarPoint.Win.FpSlider.ValueChanged"/> event, which appears every time the value actually changes.
        /// </summary>
        public event System.EventHandler Error;
		// --------------------------------------------------------------------------------

		// -------------------------------------------------------------------------------- Class Constructor/Destructor
		static FpSlider()
		{
			theme = new VisualStyleTheme("Trackbar");
		}

		/// <summary>
		/// Disposes the contol.
		/// </summary>
		~FpSlider()
		{
			// Finalizer path: only unmanaged cleanup is requested.
			Dispose(false);
		}

		/// <summary>
		/// Releases the unmanaged resources used by the Control and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// Unsubscribes only on the first dispose. Because the theme is static, a live handler
			// would keep this control reachable.
			if(!IsDisposed)
			{
				theme.ThemeChanged -= new System.EventHandler(this.OnThemeChanged);
				GC.SuppressFinalize(this);
			}
			base.Dispose(disposing);
		}
		// --------------------------------------------------------------------------------

			
		// -------------------------------------------------------------------------------- class variables
        #region Fields
		private int m_value			    = 0;
		private int m_minimum		    = 0;
		private int m_maximum		    = 10;
		private int m_tickFrequency	    = 1;
		private int m_tickLength	    = 2;
		private int m_trackWidth	    = 4;
		private int m_knobWidth		    = 7;
		private Rectangle m_barRect	    = new Rectangle(0, 0, 0, 0);
		private Rectangle m_knobRect	= new Rectangle(0, 0, 0, 0);
		private Rectangle m_tickRect	= new Rectangle(0, 0, 0, 0);
		private SliderOrientation m_orientation	= SliderOrientation.Horizontal;
		private bool m_valueIsAdjusting	= false;
		private Color m_knobColor;
		private Picture m_knobPicture = null;
		private bool m_changeOnFocus = false;
		private Color m_trackColor;
		private Picture m_trackPicture = null;
		private Picture mBackgroundImage = null;
		protected static VisualStyleTheme theme;
        private VisualStyles m_visualStyles;
        private Color m_tickColor;
        #endregion

        #region Ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="FarPoint.Win.FpSlider"/> class.
        /// </summary>
		public FpSlider()
		{
			BackColor = SystemColors.Control;
			ForeColor = SystemColors.ControlText;

			m_knobColor = SystemColors.Control;
			m_trackColor = SystemColors.Window;
			m_tickColor = Color.Black;

			mBackgroundImage = null;

			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.UserPaint, true);

            // set default visualStyle property value
			m_visualStyles = VisualStyles.Auto;

            // Theme change notifications are delivered through the event broker to OnThemeChanged.
            FarPoint.Win.EventBroker.EventManager.Subscribe(this, nameof(OnThemeChanged));
			lock(g_counterLock)
			{
				// Instance count is shared across threads, hence the lock.
				TrackBarCount ++;
			}
		}
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the background image drawn in the control's background.
        /// </summary>
        [Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual Picture BackgroundImage
		{
			get
			{
				return mBackgroundImage;
			}
			set
			{
				if (mBackgroundImage != value) 
				{
					mBackgroundImage = value;
					if (mBackgroundImage != null)
				    {
						// The handler is added on each new picture, and a replaced picture keeps
						// its handler.
						mBackgroundImage.PictureChanged += new System.EventHandler(this.OnBackgroundImageChanged);
					}					
					OnBackgroundImageChanged(this, System.EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="Control.BackgroundImageChanged"/> event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		protected virtual void OnBackgroundImageChanged(object sender, System.EventArgs e)
		{
			base.OnBackgroundImageChanged(e);
			Refresh();			
		}

		/// <summary>
		/// Gets or sets visual styles property.
		/// </summary>
		public VisualStyles VisualStyles
		{
			get{ return m_visualStyles;}

			set{ m_visualStyles = value;}
		}
        /// <summary>
        /// Handles the ThemeChanged event of the VisualStyleTheme class.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        [Subscriber("{D09DACE8-68E3-4617-AD82-7A786195C4C0}")]
		protected virtual void OnThemeChanged(object sender, EventArgs e)
		{
			Invalidate();
		}

        /// <summary>
        /// Raises the <see cref="FarPoint.Win.FpSlider.AfterFocus"/> event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnAfterFocus(EventArgs e)
		{
			if (AfterFocus != null)
			{
				AfterFocus(this, e);
			}
		}

		/// <summary>
		/// Gets or sets the picture that will be painted in the track bar. 
		/// </summary>
		public Picture TrackPicture
		{
			get
			{
				return m_trackPicture;
			}
			set
			{
				m_trackPicture = value;
				Refresh();
			}
		}
		
		/// <summary>
        /// Gets or sets the color of the track bar.
		/// </summary>
		public Color TrackColor
		{
			get
			{
				return m_trackColor;
			}
			set
			{
				m_trackColor = value;
				Refresh();
			}
		}
		
		/// <summary>
        /// Gets or sets the picture that will be painted in the knob.
		/// </summary>
		public Picture KnobPicture
		{
			get
			{
				return m_knobPicture;
			}
			set
			{
				m_knobPicture = value;
				Refresh();
			}
		}
		
		/// <summary>
        /// Gets or sets the number of pixels that the ticks are away from the tracker.
		/// </summary>
		public int TickLength
		{
			get
			{
				return m_tickLength;
			}

			set
			{
				m_tickLength = value;
				Refresh();
			}			
		}
		
		/// <summary>
        /// Gets or sets the width of the knob in pixels.
		/// </summary>
		public int KnobWidth
		{
			get
			{
				return m_knobWidth;
			}
			set
			{
				// Values above 255 are ignored without notice; the old width stays.
				if (value > 255)
				{
					return;
				}
				m_knobWidth = value;
				Refresh();
			}
		}
		
		/// <summary>
        /// Gets or sets the thickness of the track in pixels.
		/// </summary>
		public int TrackWidth
		{
			get
			{
				return m_trackWidth;
			}
			set
			{
				if (value > 255)
				{
					return;
				}
				m_trackWidth = value;
				Refresh();
			}
		}

		/// <summary>
        /// Gets or sets the color of the knob.
		/// </summary>
		public Color KnobColor
		{
			get
			{
				return m_knobColor;
			}
			set
			{
				m_knobColor = value;
				Refresh();
			}
		}

        /// <summary>
        /// Gets or sets the color of the ticks.
        /// </summary>
		public Color TickColor
		{
			get
			{
				return m_tickColor;
			}
			set
			{
				m_tickColor = value;
				Refresh();
			}
		}

        /// <summary>
        /// Gets or sets a numeric value that represents the current position of the knob in the track control.
        /// </summary>
		public int Value
		{
			get
			{
				return m_value;
			}

			set
			{
				// Out-of-range and unchanged values are ignored without an exception or event.
				// Callers clamp first when they need the value to stick.
				if ((value != m_value) && (m_minimum <= value) && (value <= m_maximum))
				{
					m_value = value;							
					Refresh();
					OnValueChanged(EventArgs.Empty);
				}
			}
		}

        /// <summary>
        /// Gets or sets a numeric value that represents the lower bound of the range of the track bar.
        /// </summary>
		public int Minimum
		{
			get
			{
				return m_minimum;
			}
			set
			{
				m_minimum = value;
				// Keeps Maximum at least one above Minimum, so the range is never empty and the
				// divisions in RecalculateRectangles stay non-zero. Minimum wins when the two
				// conflict.
				m_maximum = Math.Max(m_minimum + 1, m_maximum);	// Minimum is better than Maximum
				// Clamps the current value into the new range. This goes through the Value setter,
				// so ValueChanged is raised only if the value actually moves.
				Value = Math.Min(m_maximum, Math.Max(m_minimum, m_value));

				Refresh();
			}
		}
        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
		public override string Text
		{
			set
			{
				int value1 = 0;
				try 
				{
					// A string that does not parse, or a value Value rejected, leaves Text showing
					// the current Value instead.
					value1 = int.Parse(value);
					Value = value1;
					base.Text = value;
				}
				catch
				{
					base.Text = Value.ToString();
				}
				
			}
			get{ return base.Text;}

		}

        /// <summary>
        /// Gets or sets a numeric value that represents the upper bound of the range of the track control.
        /// </summary>
		public int Maximum
		{
			get
			{
				return m_maximum;
			}
			set
			{
				m_maximum = value;
				// Mirror of Minimum: Maximum wins and Minimum is pushed below it when needed.
				m_minimum = Math.Min(m_minimum, m_maximum - 1);	// Maximum is better than Minimum
				Value = Math.Max(m_minimum, Math.Min(m_value, m_maximum));

				Refresh();
			}
		}

        /// <summary>
        /// Gets or sets the orientation.
        /// </summary>
		public SliderOrientation Orientation
		{
			get
			{
				return m_orientation;
			}
			set
			{
				m_orientation = value;
				Refresh();
			}
		}

        /// <summary>
        /// Gets or sets the spacing between ticks.
        /// </summary>
		public int TickSpacing
		{
			get
			{
				return m_tickFrequency;
			}
			set
			{
				// Values above 255, and zero or negative values, are ignored, since the tick loops
				// in DoPaint need a positive spacing.
				if (value > 255 || value <= 0)
				{
					return;
				}
				m_tickFrequency = value;
				Refresh();
			}
		}

        /// <summary>
        /// Gets or sets a Boolean that indicates whether to enable dragging over other part of the knob.
        /// </summary>
		public bool ChangeOnFocus
		{
			get{return m_changeOnFocus;}
			set{m_changeOnFocus = value;}
		}
        #endregion

        #region Events
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override bool IsInputKey(Keys keyData)
		{
			Keys keyCode = (keyData & Keys.KeyCode);
			switch (keyCode)
			{
					//---- Cursor keys
				case (Keys.Up):
				case (Keys.Down):
				case (Keys.Left):
				case (Keys.Right):
					return true;
			}
			return false;
		}
       

        /// <summary>
        /// Raises the <see cref="FarPoint.Win.FpSlider.ValueChanged"/> event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual  void OnValueChanged(EventArgs e)
		{
			if (ValueChanged != null)
			{
				ValueChanged(this, e);
			}
		}

		/// <summary>
		/// Raises the <see cref="FarPoint.Win.FpSlider.Error"/> event.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnError(EventArgs e)
		{
			if (this.Error != null)
			{
				this.Error(this, e);
			}
		}

		/// <summary>
		/// Raises the KeyDown event.
		/// </summary>
		/// <param name="e">The event data.</param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			if (e.Handled)
			{
				return;
			}
			
			// Keys are ignored while the mouse is dragging the knob, so keyboard and mouse never
			// fight over the value.
			if (m_valueIsAdjusting)
			{
				return;
			}

			int newValue = m_value;
			bool horizontalIsReversed = false,
				verticalIsReversed = false;
			
			// Determine if the orientations should be reversed, due to
			// right-toleft layout and the orientation being horizontal or vertical.
			if (this.RightToLeft == RightToLeft.Yes)
			{
				if (m_orientation == SliderOrientation.Vertical || m_orientation == SliderOrientation.Horizontal)
				{
					horizontalIsReversed = true;
					verticalIsReversed = true;
				}
				else if (m_orientation == SliderOrientation.HorizontalRightToLeft)
				{
					horizontalIsReversed = true;
				}
				else if (m_orientation == SliderOrientation.VerticalBottomToTop)
				{
					verticalIsReversed = true;
				}
			}
			else
			{
				// Left to right layout
				if (m_orientation == SliderOrientation.HorizontalRightToLeft)
				{
					horizontalIsReversed = true;
				}
				if (m_orientation == SliderOrientation.VerticalBottomToTop)
				{
					verticalIsReversed = true;
				}
			}

			// Calculate new value based on the key that was pressed.
			if (horizontalIsReversed && verticalIsReversed)
			{
				// Both horizontal and vertical orientation are reversed
				switch (e.KeyCode)
				{
					case (Keys.Up):
					case (Keys.Left):
						// Error is raised when a step is attempted at the limit. The value is then
						// clamped and left unchanged.
						if (m_value == m_maximum)
						{
							OnError(EventArgs.Empty);
						}
						newValue = Math.Min(m_value+1, m_maximum);
						break;
						
					case (Keys.Down):
					case (Keys.Right):
						if (m_value == m_minimum)
						{
							OnError(EventArgs.Empty);
						}
						newValue = Math.Max(m_minimum, m_value-1);
						break;

					default:
						break;
				}
			}
			else if (horizontalIsReversed)
			{
				// Horizontal orientation is reversed
				switch (e.KeyCode)
				{
					case (Keys.Up):
					case (Keys.Right):
						if (m_value == m_minimum)
						{
							OnError(EventArgs.Empty);
						}
						newValue = Math.Max(m_minimum, m_value-1);
						break;
						
					case (Keys.Down):
					case (Keys.Left):
						if (m_value == m_maximum)
						{
							OnError(EventArgs.Empty);

						}
						newValue = Math.Min(m_value+1, m_maximum);
						break;

					default:
						break;
				}
			}
			else if (verticalIsReversed)
			{
				// Vertical orientation is reversed
				switch (e.KeyCode)
				{
					case (Keys.Left):
					case (Keys.Down):
						if (m_value == m_minimum)
						{
							OnError(EventArgs.Empty);
						}
						newValue = Math.Max(m_minimum, m_value-1);
						break;
						
					case (Keys.Up):
					case (Keys.Right):
						if (m_value == m_maximum)
						{
							OnError(EventArgs.Empty);
						}
						newValue = Math.Min(m_value+1, m_maximum);
						break;

					default:
						break;
				}
			}
			else
			{
				// Neither horizontal nor vertical orientation is reversed
				switch (e.KeyCode)
				{
					case (Keys.Up):
					case (Keys.Left):
						if (m_value == m_minimum)
						{
							OnError(EventArgs.Empty);
						}
						newValue = Math.Max(m_minimum, m_value-1);
						break;
						
					case (Keys.Down):
					case (Keys.Right):
						if (m_value == m_maximum)
						{
							OnError(EventArgs.Empty);
						}
						newValue = Math.Min(m_value+1, m_maximum);
						break;

					default:
						break;
				}
			}
								
			// Finally, set the new value
			if (newValue != m_value)
			{
				Value = newValue;
			}
		}

		/// <summary>
		/// Raises the <see cref="FarPoint.Win.FpSlider.MouseEnter"/> event.
		/// </summary>
		/// <param name="e">The event data.</param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			Invalidate();
		}

		/// <summary>
		/// Raises the GotFocus event.
		/// </summary>
		/// <param name="e">The event data.</param>
        protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			OnAfterFocus(EventArgs.Empty);
		}
        
        /// <summary>
        /// Raises the <see cref="FarPoint.Win.FpSlider.MouseLeave"/> event.
        /// </summary>
        /// <param name="e">The event data.</param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			Invalidate();
		}
		
        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Control.MouseDown"/> event.
        /// </summary>
        /// <param name="e">The event data.</param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnMouseDown(MouseEventArgs e)
		{
			SliderOrientation orientation = m_orientation;
			if (this.RightToLeft == RightToLeft.Yes)
			{
				if (orientation == SliderOrientation.Horizontal)
				{
					orientation = SliderOrientation.HorizontalRightToLeft;
				}
				else if(orientation == SliderOrientation.HorizontalRightToLeft)
				{
					orientation = SliderOrientation.Horizontal;
				}
			}

			base.OnMouseDown(e);

			bool focus = Focused;
			if (!focus)
			{
				Focus();
			}

			// recalculate rectangle
			setRectangleFromValue();

			// check mouse left button
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				// if control already had focus, m_changeOnFocus is true, or pointer is on knob
				if (focus || m_changeOnFocus || IsPointInKnob(e.X, e.Y, ClientRectangle, m_value, orientation, m_minimum, m_maximum, m_knobWidth, m_trackWidth, m_tickLength))
				{
					// capture mouse
					Capture = true;

					// set adjusting
					m_valueIsAdjusting = true;

					// evaluate new value
					int newValue = 0;
					switch (orientation)
					{
						case SliderOrientation.Horizontal:
							// Maps the pointer to a value with rounding: half the bar length is
							// added before the integer divide. Example: min 0, max 10, bar width
							// 101, pointer 35 px past bar start gives (35*10+51)/100 = 4. A bar of
							// width 1 would divide by zero, so the divisor falls back to 1.
							newValue = m_minimum + ((e.X - m_barRect.X) * (m_maximum - m_minimum) + (m_barRect.Width + 1)/ 2)/((m_barRect.Width - 1)==0?1:(m_barRect.Width - 1));
							break;

						case SliderOrientation.Vertical:
							newValue = m_minimum + ((e.Y - m_barRect.Y) * (m_maximum - m_minimum) + (m_barRect.Height + 1)/ 2)/((m_barRect.Height - 1)==0?1:(m_barRect.Height - 1));
							break;

						case SliderOrientation.HorizontalRightToLeft:
							// Reversed axis: the same offset is subtracted from Maximum, so the
							// left end of the bar maps to Maximum.
							newValue = m_maximum - ((e.X - m_barRect.X) * (m_maximum - m_minimum) + (m_barRect.Width + 1)/ 2)/((m_barRect.Width - 1)==0?1:(m_barRect.Width - 1));
							break;

						case SliderOrientation.VerticalBottomToTop:
							newValue = m_maximum - ((e.Y - m_barRect.Y) * (m_maximum - m_minimum) + (m_barRect.Height + 1)/ 2)/((m_barRect.Height - 1)==0?1:(m_barRect.Height - 1));
							break;
						
						default:
							break;
					}
					// Pointer positions outside the bar yield values beyond the range; they are
					// clamped here because the Value setter silently ignores out-of-range values.
					newValue = Math.Max(m_minimum, Math.Min(newValue, m_maximum));
					if (newValue != m_value)
					{
						Value = newValue;
					}

					Invalidate();
				}
			}	
		}
        
        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Control.MouseMove"/> event.
        /// </summary>
        /// <param name="e">The event data.</param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnMouseMove(MouseEventArgs e)
		{
			SliderOrientation orientation = m_orientation;
			if (this.RightToLeft == RightToLeft.Yes)
			{
				if (orientation == SliderOrientation.Horizontal)
				{
					orientation = SliderOrientation.HorizontalRightToLeft;
				}
				else if(orientation == SliderOrientation.HorizontalRightToLeft)
				{
					orientation = SliderOrientation.Horizontal;
				}
			}

			base.OnMouseMove(e);

			// if user is adjusting it
			if (m_valueIsAdjusting)
			{
				// set rectangle from value
				setRectangleFromValue();

				// calculate a new value
				int newValue = 0;
				switch (orientation)
				{
					case SliderOrientation.Horizontal:
						// Same rounding mapping as in OnMouseDown. Keep the two in step, or a drag
						// and a click would land on different values.
						newValue = m_minimum + ((e.X - m_barRect.X ) * (m_maximum - m_minimum) + (m_barRect.Width + 1)/ 2)/((m_barRect.Width - 1)==0?1:(m_barRect.Width - 1));
						break;

					case SliderOrientation.Vertical:
						newValue = m_minimum + ((e.Y - m_barRect.Y) * (m_maximum - m_minimum) + (m_barRect.Height + 1)/ 2)/((m_barRect.Height - 1)==0?1:(m_barRect.Height - 1));
						break;

					case SliderOrientation.HorizontalRightToLeft:
						newValue = m_maximum - ((e.X - m_barRect.X) * (m_maximum - m_minimum) + (m_barRect.Width + 1)/ 2)/((m_barRect.Width - 1)==0?1:(m_barRect.Width - 1));
						break;

					case SliderOrientation.VerticalBottomToTop:
						newValue = m_maximum - ((e.Y - m_barRect.Y) * (m_maximum - m_minimum) + (m_barRect.Height + 1)/ 2)/((m_barRect.Height - 1)==0?1:(m_barRect.Height - 1));
						break;
						
					default:
						break;
				}
				newValue = Math.Max(m_minimum, Math.Min(newValue, m_maximum));
				if (newValue != m_value)
				{

					Value = newValue;


				}
			}

			Invalidate();
		}

		/// <summary>
		/// Raises the <see cref="System.Windows.Forms.Control.MouseUp"/> event.
		/// </summary>
		/// <param name="e">The event data.</param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			
			// release mouse capture
			Capture = false;
			// Ends the drag started in OnMouseDown, so keyboard input is accepted again.
			m_valueIsAdjusting = false;
		}
        #endregion

		// -------------------------------------------------------------------------------- 
        #region Layout

		/// <summary>
		/// Recalculate tick, knob & bar rectangles.
		/// </summary>
        private static void RecalculateRectangles(System.Drawing.Rectangle x, int value, SliderOrientation orientation, int minimum, int maximum, int knobWidth, int trackWidth, int tickLength, ref Rectangle knobRect, ref Rectangle barRect, ref Rectangle tickRect)
		{
			// With an empty range the rectangles keep their previous contents. For the fields this
			// means stale geometry; for locals in DoPaint and IsPointInKnob it means all-zero
			// rectangles.
			if (maximum - minimum	== 0)
			{
				// if minimum equals maximum, cannot calculate anything
				return;
			}
			switch (orientation)
			{
				case SliderOrientation.Horizontal:
					knobRect.Width  = knobWidth;
					knobRect.Height = Math.Max(trackWidth, x.Height - tickLength);
					tickRect.Width  = Math.Max(knobWidth, x.Width);
					tickRect.Height = trackWidth;
					// The bar spans the knob's possible centre positions, so its length is width -
					// knobWidth + 1, at least 1 so the mouse mapping never divides by zero or
					// less.
					barRect.Width   = Math.Max(1, x.Width - knobRect.Width + 1);
					barRect.Height  = tickLength;
					// Knob offset grows linearly from 0 at Minimum to (width - knobWidth) at
					// Maximum. Example: width 107, knob 7, range 0..10, value 5 gives X = 50.
					knobRect.X		= x.X + (x.Width - knobRect.Width)*(value - minimum)/(maximum - minimum);
					knobRect.Y		= x.Y;
					tickRect.X		= x.X;
					tickRect.Y		= knobRect.Y + (knobRect.Height - tickRect.Height) / 2;
					barRect.X		= tickRect.X + knobRect.Width / 2;
					barRect.Y		= knobRect.Y + knobRect.Height;
					break;

				case SliderOrientation.Vertical:
					knobRect.Height = knobWidth;
					knobRect.Width	= Math.Max(trackWidth, x.Width - tickLength);
					tickRect.Height	= Math.Max(knobWidth, x.Height);
					tickRect.Width	= trackWidth;
					barRect.Height  = Math.Max(1, x.Height - knobRect.Height + 1);
					barRect.Width	= tickLength;
					knobRect.Y		= x.Y + (x.Height - knobRect.Height)*(value - minimum)/(maximum - minimum);
					knobRect.X		= x.X;
					tickRect.Y		= x.Y;
					tickRect.X		= knobRect.X + (knobRect.Width - tickRect.Width) / 2;
					barRect.Y		= tickRect.Y + knobRect.Height / 2;
					barRect.X		= knobRect.X + knobRect.Width;
					break;

				case SliderOrientation.HorizontalRightToLeft:
					knobRect.Width  = knobWidth;
					knobRect.Height = Math.Max(trackWidth, x.Height - tickLength);
					tickRect.Width  = Math.Max(knobWidth, x.Width);
					tickRect.Height = trackWidth;
					barRect.Width   = Math.Max(1, x.Width - knobRect.Width + 1);
					barRect.Height  = tickLength;
					// Mirror of the horizontal case: Minimum sits at the right edge and Maximum at
					// the left.
					knobRect.X		= x.X + x.Width - knobRect.Width - (x.Width - knobRect.Width)*(value - minimum)/(maximum - minimum);
					knobRect.Y		= x.Y;
					tickRect.X		= x.X;
					tickRect.Y		= knobRect.Y + (knobRect.Height - tickRect.Height) / 2;
					barRect.X		= tickRect.X + knobRect.Width / 2;
					barRect.Y		= knobRect.Y + knobRect.Height;
					break;

				case SliderOrientation.VerticalBottomToTop:
					knobRect.Height = knobWidth;
					knobRect.Width	= Math.Max(trackWidth, x.Width - tickLength);
					tickRect.Height	= Math.Max(knobWidth, x.Height);
					tickRect.Width	= trackWidth;
					barRect.Height  = Math.Max(1, x.Height - knobRect.Height + 1);
					barRect.Width	= tickLength;
					knobRect.Y		= x.Y + x.Height - knobRect.Height - (x.Height - knobRect.Height)*(value - minimum)/(maximum - minimum);
					knobRect.X		= x.X;
					tickRect.Y		= x.Y;
					tickRect.X		= knobRect.X + (knobRect.Width - tickRect.Width) / 2;
					barRect.Y		= tickRect.Y + knobRect.Height / 2;
					barRect.X		= knobRect.X + knobRect.Width;
					break;
			}
		}

		/// <summary>
		/// Recalculate tick, knob & bar rectangles using current objects.
		/// </summary>
		private void setRectangleFromValue(Rectangle x)
		{
			// Only Horizontal is flipped here, while DoPaint and the mouse handlers also flip
			// HorizontalRightToLeft back to Horizontal. That means the stored rectangles can
			// differ from the painted ones under right-to-left layout.
			SliderOrientation orientation = m_orientation;
			if (this.RightToLeft == RightToLeft.Yes)
			{
				if (orientation == SliderOrientation.Horizontal)
				{
					orientation = SliderOrientation.HorizontalRightToLeft;
				}
			}
			RecalculateRectangles(x, m_value, orientation, m_minimum, m_maximum, m_knobWidth, m_trackWidth, m_tickLength, ref m_knobRect, ref m_barRect, ref m_tickRect);
		}

		private void setRectangleFromValue(Rectangle x, int _value)
		{
			SliderOrientation orientation = m_orientation;
			if (this.RightToLeft == RightToLeft.Yes)
			{
				if (orientation == SliderOrientation.Horizontal)
				{
					orientation = SliderOrientation.HorizontalRightToLeft;
				}
			}
			RecalculateRectangles(x, _value, orientation, m_minimum, m_maximum, m_knobWidth, m_trackWidth, m_tickLength, ref m_knobRect, ref m_barRect, ref m_tickRect);
		}

		private void setRectangleFromValue()
		{
			setRectangleFromValue(ClientRectangle);
		}
        #endregion

        #region protected		
		/// <summary>
		/// OnPaintBackground
		/// </summary>
		/// <param name="e">The event data.</param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if ((mBackgroundImage == null) || (mBackgroundImage.Image == null))
			{
				base.OnPaintBackground(e);
				if (BackColor != Color.Transparent) 
				{
					e.Graphics.Clear(BackColor);
				}			
			} 
			else 
			{
				mBackgroundImage.Paint(e.Graphics, ClientRectangle);
			}
		}

		/// <summary>
		/// Raises the Paint event.
		/// </summary>
		/// <param name="e">The event data.</param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnPaint(PaintEventArgs e)
		{
			// Hover state is read from the current cursor position, because paint can happen
			// without a mouse event.
			Point x = PointToClient(Control.MousePosition);
			bool ptInKnob = IsPointInKnob(x.X, x.Y, ClientRectangle, m_value, this.m_orientation, this.m_minimum, this.m_maximum, m_knobWidth, m_trackWidth, m_tickLength);
			DoPaint(e.Graphics, ClientRectangle, BackColor, ForeColor, this.m_value, this.Focused, this.m_knobColor, this.m_orientation, this.m_minimum, this.m_maximum, this.m_tickFrequency, this.mBackgroundImage, this.m_knobWidth, this.m_trackWidth, this.m_knobPicture, this.m_trackColor, this.m_trackPicture, !Enabled, this.m_valueIsAdjusting, ptInKnob, this.m_visualStyles, this.m_tickColor, this.RightToLeft == RightToLeft.Yes, this.m_tickLength);
		}

		/// <summary>
		/// Paints a slider with the given settings.
		/// </summary>
        public static void DoPaint(Graphics g, Rectangle r, Color backColor, Color foreColor, int value, bool focus,
			Color knobColor, SliderOrientation orient, int minimum, int maximum,
			int tickSpacing, Picture backpict, int knobWidth, int trackWidth, Picture knobPicture, Color trackColor, Picture trackPicture,
			bool bLocked, bool valueIsAdjusting, bool ptInKnob, VisualStyles visualStyles, Color tickColor, bool rightToLeft, int tickLength)
        {
		SliderOrientation orientation = orient;
            

            // DPI scrub
            const float BASE_DPI = 96f;
                // Integer scale factor of the device DPI over 96. Fractional scaling truncates, so
                // 144 DPI gives 1, not 1.5.
                int widthDpi = (int)(g.DpiX / BASE_DPI);
            int heightDpi = (int)(g.DpiY / BASE_DPI);
            
			// Nothing is drawn for an empty or inverted range, an out-of-range value or an empty
			// area. This also guards the divisions by (maximum - minimum) below.
			if (minimum >= maximum)
			{
				return; // minimum & maximum not valid
            }    

			if (value < minimum || value > maximum)
			{
				return; // value shoud be within minimum & maximum
			}

			if (r.Width <= 0 || r.Height <= 0)
			{
				return; // size is not valid
			}

			Rectangle knobRect = new Rectangle(0, 0, 0, 0);
			Rectangle barRect = new Rectangle(0, 0, 0, 0);
			Rectangle tickRect = new Rectangle(0, 0, 0, 0);
			SolidBrush backBrush = new SolidBrush(backColor);
			SolidBrush knobBrush = new SolidBrush(knobColor);
			Pen tickPen = new Pen(tickColor, 1);

			if (rightToLeft)
			{
				if (orientation == SliderOrientation.Horizontal)
				{
					orientation = SliderOrientation.HorizontalRightToLeft;
				}
				else if (orientation == SliderOrientation.HorizontalRightToLeft)
				{
					orientation = SliderOrientation.Horizontal;
				}
			}
			RecalculateRectangles(r, value, orientation, minimum, maximum, knobWidth, trackWidth, tickLength, ref knobRect, ref barRect, ref tickRect);
			g.FillRectangle(backBrush, r);

			if (backpict != null)
			{
				backpict.Paint(g, r.X, r.Y, r.Width, r.Height);
			}

			bool CanDrawVisualStyle = false;
            // The HDC must be released before any further Graphics drawing; GDI+ calls fail while
            // it is held.
            IntPtr dc = g.GetHdc();
			// Device capability index 2 is compared with 1 to choose between the
			// VisualStyleRenderer path and the raw theme API path.
			bool _IsWindowsXP = VisualStyle.GetDeviceCaps(dc, 2) == 1 ? (true) : (false);
			g.ReleaseHdc(dc);
			if (_IsWindowsXP)
			{
				CanDrawVisualStyle = VisualStyle.UseVisualStyles(Application.VisualStyleState, visualStyles);
			}

			// ------------------------------------------------ Windows XP: Use VisualStyle Rendering
			if (_IsWindowsXP && CanDrawVisualStyle)
			{
				// ++++++++++++++++++++++++++++++++ Draw Tracks
				VisualStyleElement element = orientation ==SliderOrientation.Horizontal || orientation ==SliderOrientation.HorizontalRightToLeft ?
					VisualStyleElement.TrackBar.Track.Normal : VisualStyleElement.TrackBar.TrackVertical.Normal;
				if (System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsElementDefined(element))
				{
					FpVisualStyleRenderer render = new FpVisualStyleRenderer(element);
                    render.DrawBackground(g, tickRect);

				}else
				{
					CanDrawVisualStyle = false;
				}

				// ++++++++++++++++++++++++++++++++ Draw Ticks
				if (CanDrawVisualStyle)
				{				
					element = orientation ==SliderOrientation.Horizontal || orientation ==SliderOrientation.HorizontalRightToLeft ?
						VisualStyleElement.TrackBar.Ticks.Normal : VisualStyleElement.TrackBar.TicksVertical.Normal;
					// Ticks run from Minimum in steps of tickSpacing. A tickSpacing of zero or
					// less never advances i, so this loop needs a positive spacing.
					for (int i = minimum; i <= maximum; i += tickSpacing)
					{
						if (orientation ==SliderOrientation.Horizontal || orientation ==SliderOrientation.HorizontalRightToLeft)
						{
							// Tick offset uses the same linear mapping as the knob, so each tick
							// lines up with the knob position for that value.
							int tickX = (r.Width - knobRect.Width) * (i - minimum) / (maximum - minimum);
							FpVisualStyleRenderer render = new FpVisualStyleRenderer(element);
                            render.DrawBackground(g, new Rectangle(barRect.X + tickX, barRect.Top - 1, 1, 1));
						}else
						{
							int tickY = (r.Height - knobRect.Height) * (i - minimum) / (maximum - minimum);
							FpVisualStyleRenderer render = new FpVisualStyleRenderer(element);
                            render.DrawBackground(g, new Rectangle(barRect.Left - 1, barRect.Top + tickY, 1, 1));
						}
					}
				}

				// ++++++++++++++++++++++++++++++++ Draw Thumb
				if (CanDrawVisualStyle)
				{
					switch (orientation)
					{
						case SliderOrientation.Horizontal:
						case SliderOrientation.HorizontalRightToLeft:
							if (valueIsAdjusting)
							{
								element = VisualStyleElement.TrackBar.Thumb.Pressed;
							}
							else if (ptInKnob)
							{
								element = VisualStyleElement.TrackBar.Thumb.Hot;
							}
							else
							{
								element = VisualStyleElement.TrackBar.Thumb.Normal;
							}
							break;

						case SliderOrientation.Vertical:
						case SliderOrientation.VerticalBottomToTop:
							if (valueIsAdjusting)
							{
								element = VisualStyleElement.TrackBar.ThumbVertical.Pressed;
							}
							else if (ptInKnob)
							{
								element = VisualStyleElement.TrackBar.ThumbVertical.Hot;
							}
							else
							{
								element = VisualStyleElement.TrackBar.ThumbVertical.Normal;
							}
							break;

					}
					FpVisualStyleRenderer render = new FpVisualStyleRenderer(element);
                    render.DrawBackground(g, knobRect);
				}
			}else 
			{
				CanDrawVisualStyle = ElementWindowless.IsVisualStyleActive(visualStyles, theme);

				if(CanDrawVisualStyle)
				{
					IntPtr hlTheme = theme.hTheme;

					// Create VisualStyle RECTS
					VisualStyle.RECT trc;
					VisualStyle.RECT crc;
					crc.left = Convert.ToInt32(g.ClipBounds.X); //get the clip in X axis
					crc.top = Convert.ToInt32(g.ClipBounds.Y); //get the clip info in Y axis
					crc.bottom = Convert.ToInt32(g.ClipBounds.Bottom); //get the clip height info
					crc.right = Convert.ToInt32(g.ClipBounds.Right); // get clip width info
					trc.left = tickRect.Left;
					trc.top = tickRect.Top;
					trc.bottom = tickRect.Bottom;
					trc.right = tickRect.Right;

					// Held until after the thumb is drawn; no Graphics drawing may happen between
					// GetHdc and ReleaseHdc.
					IntPtr handle = g.GetHdc();

					// Theme rectangles are given in device pixels, so logical coordinates are
					// scaled by the integer DPI factor.
					trc.left *= widthDpi;
					trc.top *= heightDpi;
					trc.bottom *= heightDpi;
					trc.right *= widthDpi;

					crc.left *= widthDpi;
					crc.top *= heightDpi;
					crc.bottom *= heightDpi;
					crc.right *= widthDpi;
					
					int partID = orientation == SliderOrientation.Horizontal || orientation == SliderOrientation.HorizontalRightToLeft ? 1 : 2;
					int stateID = orientation == SliderOrientation.Horizontal || orientation == SliderOrientation.HorizontalRightToLeft ? 1 : 1;

					// 1. Draw Background
					VisualStyle.DrawThemeBackground(hlTheme, handle, partID, stateID, ref trc, ref crc);

					// ++++++++++++++++++++++++++++++++ Draw Ticks
					int tickPartId = orientation == SliderOrientation.Horizontal || orientation == SliderOrientation.HorizontalRightToLeft ? 9 : 10;
					int tickStateId = orientation == SliderOrientation.Horizontal || orientation == SliderOrientation.HorizontalRightToLeft ? 
						1 : 1;
					for (int i = minimum; i <= maximum; i += tickSpacing)
					{
						if (orientation == SliderOrientation.Horizontal || orientation == SliderOrientation.HorizontalRightToLeft)
						{
							int tickX = (r.Width- knobRect.Width) * (i - minimum) / (maximum - minimum);
							trc.left = barRect.X + tickX;
							trc.top = barRect.Top - 1;
							trc.bottom = barRect.Bottom - 1;
							trc.right = barRect.X + tickX + 1;

							trc.left *= widthDpi;
							trc.top *= heightDpi;
							trc.bottom *= heightDpi;
							trc.right *= widthDpi;

							VisualStyle.DrawThemeBackground(hlTheme, handle, tickPartId, tickStateId, ref trc, ref crc);
						}else
						{
							int tickY = (r.Height- knobRect.Height) * (i - minimum) / (maximum - minimum);
							trc.left = barRect.Left - 1;
							trc.top = barRect.Top + tickY;
							trc.bottom = barRect.Top + tickY + 1;
							trc.right = barRect.Right - 1;

							trc.left *= widthDpi;
							trc.top *= heightDpi;
							trc.bottom *= heightDpi;
							trc.right *= widthDpi;

							VisualStyle.DrawThemeBackground(hlTheme, handle, tickPartId, tickStateId, ref trc, ref crc);
						}
					}

					// ++++++++++++++++++++++++++++++++ Draw Knobs / Thumps
					partID = 3;
					stateID = 0;
					switch (orientation)
					{
						case SliderOrientation.Horizontal:
						case SliderOrientation.HorizontalRightToLeft:
							if (valueIsAdjusting)
							{
								stateID = 3;
							}
							else if (ptInKnob)
							{
								stateID = 2;
							}
							else
							{
								stateID = 1;
							}
							break;

						case SliderOrientation.Vertical:
						case SliderOrientation.VerticalBottomToTop:
							if (valueIsAdjusting)
							{
								stateID = 3;
							}
							else if (ptInKnob)
							{
								stateID = 2;
							}
							else
							{
								stateID = 1;
							}
							break;

					}
					trc.left = knobRect.Left;
					trc.top = knobRect.Top;
					trc.bottom = knobRect.Bottom;
					trc.right = knobRect.Right;

					trc.left *= widthDpi;
					trc.top *= heightDpi;
					trc.bottom *= heightDpi;
					trc.right *= widthDpi;

					VisualStyle.DrawThemeBackground(hlTheme, handle, partID, stateID, ref trc, ref crc);

					g.ReleaseHdc(handle);

					// Restores a clip limited to this slider after the raw theme calls.
					g.ResetClip();
					g.IntersectClip(r);
				}
			}
			// ------------------------------------------------ Windows XP: Use VisualStyle Rendering End

			// ------------------------------------------------ ELSE: Use System Predefined Rendering
			if (!CanDrawVisualStyle)
			{
				// +++++++++++++++++++++++++++++++++ Draw Tracks
				Rectangle fr = new Rectangle(tickRect.X + 1, tickRect.Y + 1, tickRect.Width - 2, tickRect.Height - 2);
				g.DrawLine(SystemPens.ControlDark, tickRect.X, tickRect.Y, tickRect.X + tickRect.Width - 1, tickRect.Y);
				g.DrawLine(SystemPens.ControlDark, tickRect.X, tickRect.Y, tickRect.X, tickRect.Y + tickRect.Height - 1);
				g.DrawLine(SystemPens.ControlLightLight, tickRect.X, tickRect.Y + tickRect.Height - 1, tickRect.X + tickRect.Width - 1, tickRect.Y + tickRect.Height - 1);
				g.DrawLine(SystemPens.ControlLightLight, tickRect.X + tickRect.Width - 1, tickRect.Y, tickRect.X + tickRect.Width - 1, tickRect.Y + tickRect.Height - 1);

				SolidBrush trackBrush = new SolidBrush(trackColor);
				g.FillRectangle(trackBrush, fr);
				trackBrush.Dispose();
				if (trackPicture != null)
				{
					trackPicture.Paint(g, fr.X, fr.Y, fr.Width, fr.Height);
				}

				// ++++++++++++++++++++++++++++++++ Draw Ticks
				for (int i = minimum; i <= maximum; i += tickSpacing)
				{
					if (orientation ==SliderOrientation.Horizontal || orientation ==SliderOrientation.HorizontalRightToLeft)
					{
						int tickX = (r.Width- knobRect.Width) * (i - minimum) / (maximum - minimum);
						g.DrawLine(tickPen, barRect.X + tickX, barRect.Y, barRect.X + tickX, barRect.Y + barRect.Height - 1);
					}else
					{
						int tickY = (r.Height- knobRect.Height) * (i - minimum) / (maximum - minimum);
						g.DrawLine(tickPen, barRect.X, barRect.Y + tickY, barRect.X + barRect.Width - 1, barRect.Y + tickY);
					}
				}

				// ++++++++++++++++++++++++++++++++ Draw Knobs / Thumps
				g.FillRectangle(knobBrush, knobRect.X, knobRect.Y, knobRect.Width, knobRect.Height);
				if (knobPicture != null)
				{
					knobPicture.Paint(g, knobRect.X, knobRect.Y, knobRect.Width, knobRect.Height);
				}
				g.DrawLine(SystemPens.ControlLightLight, knobRect.X, knobRect.Y, knobRect.X + knobRect.Width - 1, knobRect.Y);
				g.DrawLine(SystemPens.ControlLightLight, knobRect.X, knobRect.Y, knobRect.X, knobRect.Y + knobRect.Height - 1);
				g.DrawLine(SystemPens.ControlDark, knobRect.X, knobRect.Y + knobRect.Height - 1, knobRect.X + knobRect.Width - 1, knobRect.Y + knobRect.Height - 1);
				g.DrawLine(SystemPens.ControlDark, knobRect.X + knobRect.Width - 1, knobRect.Y, knobRect.X + knobRect.Width - 1, knobRect.Y + knobRect.Height - 1);
				// The focus outline sits one pixel inside the knob border.
				if (focus && r.Width > 2 && r.Height > 2)
				{
					g.DrawLine(SystemPens.Highlight, knobRect.X + 1, knobRect.Y + 1, knobRect.X + knobRect.Width - 2, knobRect.Y + 1);
					g.DrawLine(SystemPens.Highlight, knobRect.X + 1, knobRect.Y + 1, knobRect.X + 1, knobRect.Y + knobRect.Height - 2);
					g.DrawLine(SystemPens.Highlight, knobRect.X + 1, knobRect.Y + knobRect.Height - 2, knobRect.X + knobRect.Width - 2, knobRect.Y + knobRect.Height - 2);
					g.DrawLine(SystemPens.Highlight, knobRect.X + knobRect.Width - 2, knobRect.Y + 1, knobRect.X + knobRect.Width - 2, knobRect.Y + knobRect.Height - 2);
				}
			}
			// ------------------------------------------------ ELSE: Use System Predefined Rendering

			// Release objects
			tickPen.Dispose();
			knobBrush.Dispose();
			backBrush.Dispose();
		}

		/// <summary>
		/// Returns preferred size.
		/// </summary>
        public static Size GetPreferredSize(SliderOrientation orientation,
			int minimum, int maximum, int tickSpacing)
		{
			Size s = new Size(0, 0);
			if (minimum > maximum)
			{
				return s;
			}
			// Preferred length is 4 pixels per unit of range with a fixed 20-pixel thickness.
			// Equal bounds give 0 x 0.
			if (minimum < maximum)
			{	
				if (orientation == SliderOrientation.Horizontal || orientation == SliderOrientation.HorizontalRightToLeft)
				{
					s.Width = (maximum - minimum) * 4;
					s.Height = 20;
				}
			}
			if (minimum < maximum)
			{
				if (orientation == SliderOrientation.Vertical || orientation == SliderOrientation.VerticalBottomToTop)
				{
					s.Width = 20;
					s.Height = (maximum - minimum) * 4;
				}
			}
			return s;			
		}

		/// <summary>
		/// Returns whether a point is inside knob.
		/// </summary>
        /// <returns>The value is true if the point is inside the knob; otherwise false.</returns>
        public static bool IsPointInKnob(int x, int y, Rectangle r, int value,
			SliderOrientation orientation, int minimum, int maximum, int knobWidth, int trackWidth, int tickLength)
		{
			if (minimum > maximum)
			{
				return false;
			}

			Rectangle knobRect = new Rectangle(0, 0, 0, 0);
			Rectangle barRect = new Rectangle(0, 0, 0, 0);
			Rectangle tickRect = new Rectangle(0, 0, 0, 0);
			RecalculateRectangles(r, value, orientation, minimum, maximum, knobWidth, trackWidth, tickLength, ref knobRect, ref barRect, ref tickRect);
			return knobRect.Contains(x,y);
		}
        #endregion

        #region private
        /// <summary>
        /// WndProc
        /// </summary>
        /// <param name="m">The Windows message to process.</param>
        [EditorBrowsable(EditorBrowsableState.Advanced), System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode=true), System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, UnmanagedCode=true)]
        protected override void WndProc(ref Message m)
        {
            try
            {
                // Messages that arrive after disposal are swallowed instead of surfacing
                // ObjectDisposedException.
                base.WndProc(ref m);
            }
            catch (ObjectDisposedException)
            { }
        }
        #endregion
    }

}
