namespace FarPoint.Win
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Drawing.Drawing2D;
	using System.Diagnostics;
	using System.ComponentModel;

	/// <summary>
	/// Implements a Windows Forms hyperlink control that can render text. Provides a text-based hyperlink within an application or Web page on the Internet.
	/// </summary>
	[ToolboxItem(false)]
	public class FpHyperlink: ControlBase
	{
		LinkArea[] _areas;
		private bool[] _bVisited;
		private string[] _strLink;
		private HorizontalAlignment _hAlign;
		private VerticalAlignment _vAlign;
		private Color _linkColor, _visitedLinkColor;
		private Picture _pict;
		private int _currentLink;
		private StringTrimming _stringTrim;

		private event EventHandler e_afterFocus;
		private event EventHandler e_linkClicked;
		private event EventHandler e_ehHyperLinkClicked;
		private bool _paintThreadRunning = false;
		private System.Collections.Generic.List<EventHandler> _removehl = new System.Collections.Generic.List<EventHandler>();

		/// <summary>
		/// Occurs when gets the focus.
		/// </summary>
		public event EventHandler AfterFocus
		{
			add { e_afterFocus += value; }
			remove { e_afterFocus -= value; }
		}

		/// <summary>
		/// Occurs when a link is clicked.
		/// </summary>
		public event EventHandler LinkClicked
		{
			add { e_linkClicked += value; }
			remove { e_linkClicked -= value; }
		}

		/// <summary>
		/// Private backing event for InvalidLink. OnInvalidLink raises it, and the public accessors
		/// wrap it so removal can be deferred.
		/// </summary>
		private event EventHandler InvalidLinkInternal {
						 add { e_ehHyperLinkClicked += value; }
						 remove { e_ehHyperLinkClicked -= value; } }

		/// <summary>
		/// Occurs when a link is invalid.
		/// </summary>
		public event EventHandler InvalidLink {
		    // Both accessors lock the instance. While a click is being handled, removal is queued
		    // in _removehl rather than applied, so a handler can unsubscribe during the
		    // InvalidLink callback. The queued removals are applied in EndLinkClick.
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		    add { InvalidLinkInternal += value; }
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		    remove {
			if (_paintThreadRunning)
			    _removehl.Add(value);
			else
			    InvalidLinkInternal -= value;
		    }
		}

		private void BeginLinkClick()
		{
			_paintThreadRunning = true;
		}

		private void EndLinkClick()
		{
			// The flag must be cleared before the loop. Otherwise each InvalidLink -= h would be
			// queued again into _removehl while that list is being enumerated, which makes foreach
			// throw.
			_paintThreadRunning = false;
			foreach (EventHandler h in _removehl) {
			    InvalidLink -= h;
			}
			_removehl.Clear();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FpHyperlink"/> class.
		/// </summary>
		public FpHyperlink(): base()
		{
			_stringTrim = StringTrimming.None;
			_areas = new LinkArea[0];
			_bVisited = new bool[0];
			_strLink = new string[0];
			// -1 means no link has been clicked yet. ActiveLink reports this value until the first
			// click.
			_currentLink = -1;
			this._hAlign = HorizontalAlignment.Left;
			this._vAlign = VerticalAlignment.Top;
			// Both colors start equal, so visited links look the same as unvisited ones unless
			// VisitedLinkColor is changed.
			this._linkColor = SystemColors.Highlight;
			this._visitedLinkColor = SystemColors.Highlight;
			this._pict = null;
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			// Allows BackColor to be Color.Transparent. OnPaintBackground then skips the Clear
			// call.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.UserPaint, true);
		}
		/// <summary>
		/// Gets or sets a picture to display on the hyperlink.
		/// </summary>
		public Picture Picture
		{
			get { return this._pict; }
			set { this._pict = value; }
		}

		/// <summary>
		/// Gets or sets the type of string trimming.
		/// </summary>
		public StringTrimming StringTrim
		{
			get {return _stringTrim;}
			set {_stringTrim = value;}
		}

		/// <summary>
		/// Gets or sets the color used for visited links.
		/// </summary>
		public Color VisitedLinkColor
		{
			get { return _visitedLinkColor; }
			set { _visitedLinkColor = value; }
		}

		/// <summary>
		/// Gets or sets the color used for unvisited links.
		/// </summary>
		public Color LinkColor
		{
			get { return this._linkColor; }
			set { this._linkColor = value; }
		}

		/// <summary>
		/// Gets the index of the active link.
		/// </summary>
		public int ActiveLink
		{
			get { return this._currentLink;}
		}

		/// <summary>
		/// Gets or sets all the links on the control.
		/// </summary>
		public string[] Links
		{
			get { return this._strLink; }
			set { this._strLink = value; }
		}

		/// <summary>
		/// Gets or sets all the link areas defined on the control.
		/// </summary>
		public LinkArea[] LinkAreas
		{
			get { return this._areas; }
			set
			{
				this._areas = value;
				// Replacing the areas discards every visited state. The new array has one false
				// entry per area.
				this._bVisited = new bool[this._areas.Length];
				this._bVisited.Initialize();
			}
		}

		/// <summary>
		/// Gets or sets all links' visited status.
		/// </summary>
		public bool[] LinksVisited
		{
			get { return this._bVisited; }
			set { this._bVisited = value; }
		}

		/// <summary>
		/// Gets or sets the link.
		/// </summary>
		public string Link
		{
			// Precondition: at least one link must exist, or indexing [0] throws. The setter
			// creates a one-element array only when the array is empty.
			get { return this._strLink[0]; }
			set
			{
				if (this._strLink.Length == 0)
					this._strLink = new string[1];
				this._strLink[0] = value;
			}
		}

		/// <summary>
		/// Gets or sets the link area.
		/// </summary>
		public LinkArea LinkArea
		{
			get { return this._areas[0]; }
			set
			{
				if (this._areas.Length == 0)
					this.LinkAreas = new LinkArea[1];
				this._areas[0] = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the link is in the <b>Visited</b> state.
		/// </summary>
		public bool Visited
		{
			get { return this._bVisited[0]; }
			set
			{
				if (this._bVisited.Length == 0)
					this._bVisited = new bool[1];
				this._bVisited[0] = value;
			}
		}

		/// <summary>
		/// Gets or sets the horizontal alignment.
		/// </summary>
		public HorizontalAlignment HorizontalAlignment
		{
			get { return this._hAlign; }
			set { this._hAlign = value; }
		}

		/// <summary>
		/// Gets or sets the vertical alignment.
		/// </summary>
		public VerticalAlignment VerticalAlignment
		{
			get { return this._vAlign; }
			set { this._vAlign = value; }
		}

		/// <summary>
		/// Raises the PaintBackground event.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		protected override void OnPaintBackground(PaintEventArgs e) 
		{
			// A picture with an image replaces the back color and fills the whole client
			// rectangle.
			if (this._pict == null || this._pict.Image == null)
			{
				base.OnPaintBackground (e);
				if (this.BackColor != Color.Transparent)
				{
					e.Graphics.Clear (this.BackColor);
				}
			}
			else
			{
				this._pict.Paint (e.Graphics, this.ClientRectangle);
			}
		}

		/// <summary>
		/// Raises the Paint event.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		/// <param name="val">visited link</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnPaint(PaintEventArgs e, object val)
		{
			// The paint argument can override visited state. A bool[] replaces the whole array,
			// and a single bool sets entry 0, which requires a non-empty array.
			if ((val != null) && (val is bool[]))
			{
				this._bVisited = ((bool[])(val));
			}
			else if ((val != null) && (val is bool))
			{
				this._bVisited[0] = ((bool)(val));
			}

			// Text takes precedence. With no Text, the first link string is drawn only when there
			// is no picture image. With a picture, nothing is drawn as text and the picture itself
			// is the link.
			string strToDraw = null;
			if ((this.Text == null) || (this.Text.Length == 0))
			{
				if ((this.Picture == null) || (this.Picture.Image == null))
				{
					strToDraw = (((this._strLink != null) && (this._strLink.Length != 0))? this._strLink[0]:null);
				}
			}
			else
			{
				strToDraw = this.Text;
			}
			DoPaint (e.Graphics, this.ClientRectangle, strToDraw, this.BackColor, this.ForeColor, this.Font, this._hAlign, this._vAlign, this._areas, this._linkColor, this._visitedLinkColor, this._pict, this._bVisited, !this.Enabled, this.RightToLeft == RightToLeft.Yes, this._stringTrim);
		}
		
		/// <summary>
		/// Raises the MouseDown event.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		protected override void OnMouseDown(MouseEventArgs e)
		{		
			base.OnMouseDown(e);
				
			// Focus is taken before the hit test. OnGotFocus raises AfterFocus.
			if (!Focused)
				Focus();

			Graphics cg = CreateGraphics();
		
			string strToDraw = null;
			if ((this.Text == null) || (this.Text.Length == 0))
			{
				if ((this.Picture == null) || (this.Picture.Image == null))
				{
					strToDraw = (((this._strLink != null) && (this._strLink.Length != 0))? this._strLink[0]:null);
				}
			}
			else
			{
				strToDraw = this.Text;
			}
			// The hit test must use the same string, font and alignment as OnPaint so that
			// clickable regions match the drawn ones.
			int linkNum = IsPointInLink(cg, e.X, e.Y, this.ClientRectangle, strToDraw, this.Font, this.HorizontalAlignment, this.VerticalAlignment, this.LinkAreas, this.Picture, RightToLeft==RightToLeft.Yes);
    
			if ((e.Button == MouseButtons.Left) && (linkNum > -1))
			{
				string strLink = String.Empty;
				// If linkNum has no matching entry in _strLink, the launch is attempted with an
				// empty string and the visited flag is left unchanged.
				if (_strLink != null && _strLink.Length > linkNum)
				{
					strLink = _strLink[linkNum];
					if (this.LinksVisited != null && this.LinksVisited.Length > linkNum)
						this.LinksVisited[linkNum] = true;
				}
				_currentLink = linkNum;
				BeginLinkClick ();//defer removal of InvalidLink handlers while the click is handled
				try {
				    // LinkClicked is raised before the process is started, so handlers can read
				    // ActiveLink and LinksVisited already updated for this click.
				    OnLinkClicked(EventArgs.Empty);
				    try {
					ProcessStartInfo psi = new ProcessStartInfo(strLink);
					// Shell execution is needed so that a URL or document opens in its associated
					// application instead of being started as an executable.
					psi.UseShellExecute = true;
					Process.Start(psi);
				    } catch {
					InvalidHyperLinkEventArgs e2 = new InvalidHyperLinkEventArgs();
					OnInvalidLink(e2);
					if (!e2.Cancel) {
					    try {
						Process.Start(@"http://" + strLink);
					    } catch {	}//ignore bad link specified
					}
				    }
				} finally {
				    EndLinkClick (); //remove the InvalidLink handlers deferred during the click
				}
				// Repaint immediately so the visited color shows before the handler returns.
				Invalidate();
				Update();
			}
			cg.Dispose();
		}

		protected override void OnGotFocus(EventArgs e) 
		{
			base.OnGotFocus (e);
			this.OnAfterFocus (EventArgs.Empty);
		}
		/// <summary>
		/// Raises the MouseMove event.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Graphics cg = CreateGraphics();
		
			string strToDraw = null;
			if ((this.Text == null) || (this.Text.Length == 0))
			{
				if ((this.Picture == null) || (this.Picture.Image == null))
				{
					strToDraw = (((this._strLink != null) && (this._strLink.Length != 0))? this._strLink[0]:null);
				}
			}
			else
			{
				strToDraw = this.Text;
			}
			if (IsPointInLink(cg, e.X, e.Y, this.ClientRectangle, strToDraw, this.Font, this.HorizontalAlignment, this.VerticalAlignment, this.LinkAreas, this.Picture, RightToLeft == RightToLeft.Yes) != -1) {
				// The hand cursor appears only over a hit link or picture region, using the same
				// hit test as clicks.
				Cursor = Cursors.Hand;
			}
			else
			{
				Cursor = Cursors.Arrow;
			}
			cg.Dispose();
		}

		/// <summary>
		/// Determines whether the specified mouse coordinates are over the <see cref="Picture"/>.
		/// </summary>
		/// <param name="g">The parent control's graphics area.</param>
		/// <param name="x">The mouse X-coordinate.</param>
		/// <param name="y">The mouse Y-coordinate.</param>
		/// <param name="faceRect">The button's display rectangle.</param>
		/// <param name="pic">The picture to check against.</param>
		/// <returns> true if the mouse coordinates are within the <see cref="Picture"/>; otherwise, false.</returns>
		public static bool IsPointInPicture(Graphics g, int x, int y, Rectangle faceRect, Picture pic)
		{
			if (pic != null && pic.Image != null)
			{
				// Scale to the width first and fall back to the height if the result is too tall.
				// Example: rect 200x100 with image 400x100 gives dy = 200*100/400 = 50 <= 100, so
				// the hit box is 200x50. Centered vertically, Y moves by 50 - 25 = 25.
				if(pic.Style == RenderStyle.StretchAndScale)
				{
					int dx;
					int dy = (int)((double)faceRect.Width * pic.Image.Size.Height / pic.Image.Size.Width);

					if(dy <= faceRect.Height)
					{
						dx = faceRect.Width;
					}
					else
					{
						// Example: rect 200x100 with image 100x400 gives dy = 800 > 100, so dx =
						// 100*100/400 = 25 and dy = 100.
						dx = (int)((double)faceRect.Height * pic.Image.Size.Width / pic.Image.Size.Height);
						dy = faceRect.Height;
					}

					switch(pic.AlignHorz)
					{
						case HorizontalAlignment.Center:
							faceRect.X += faceRect.Width / 2 - dx / 2;
							break;
						case HorizontalAlignment.Right:
							faceRect.X += (faceRect.Width - dx);
							break;
					}
					switch(pic.AlignVert)
					{
						case VerticalAlignment.Center:
							faceRect.Y += faceRect.Height / 2 - dy / 2;
							break;
						case VerticalAlignment.Bottom:
							faceRect.Y += (faceRect.Height - dy);
							break;
					}
					
					faceRect.Width = dx;
					faceRect.Height = dy;
					return (faceRect.Contains(new Point(x, y)));
				}
				else if(pic.Style == RenderStyle.Stretch)
				{
					return faceRect.Contains(new Point(x, y));
				}
				else if(pic.Style == RenderStyle.Tile)
				{
					// A tiled picture covers everything, so every point counts as inside, even
					// outside faceRect.
					return true;
				}
				else
				{
					// Other styles keep the image at its natural size, placed by AlignHorz and
					// AlignVert.
					switch (pic.AlignHorz)
					{
						case HorizontalAlignment.Center:
							faceRect.X += ((faceRect.Width / 2) - (pic.Image.Size.Width / 2));
							break;
						case HorizontalAlignment.Right:
							faceRect.X += (faceRect.Width - pic.Image.Size.Width);
							break;
					}
					switch (pic.AlignVert)
					{
						case VerticalAlignment.Center:
							faceRect.Y += ((faceRect.Height / 2) - (pic.Image.Size.Height / 2));
							break;
						case VerticalAlignment.Bottom:
							faceRect.Y += (faceRect.Height - pic.Image.Size.Height);
							break;
					}
					faceRect.Width = pic.Image.Size.Width;
					faceRect.Height = pic.Image.Size.Height;
					return (faceRect.Contains(new Point(x, y)));
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Determines whether the specified mouse coordinates are over a link.
		/// </summary>
		/// <remarks>
		/// The <see cref="IsPointInLink"/> method deteremines whether the mouse coordinates given are over a link.
		/// </remarks>
		/// <param name="g">The parent control's graphics area.</param>
		/// <param name="x">The mouse X-coordinate.</param>
		/// <param name="y">The mouse Y-coordinate.</param>
		/// <param name="r">The button's display rectangle.</param>
		/// <param name="text">The button text.</param>
		/// <param name="f">The button's font.</param>
		/// <param name="horizontalAlignment">The button's <see cref="HorizontalAlignment"/>.</param>
		/// <param name="verticalAlignment">The button's <see cref="VerticalAlignment"/>.</param>
		/// <param name="areas">The link area.</param>
		/// <returns> -1 if the mouse coordinates are not over any link; otherwise, returns the link number.</returns>
		public static int IsPointInLink(Graphics g, int x, int y, Rectangle r, string text, Font f, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, LinkArea[] areas, Picture pict)
		{
			return IsPointInLink(g, x, y, r, text, f, horizontalAlignment, verticalAlignment, areas, pict, false);
		}

		/// <summary>
		/// Determines whether the specified mouse coordinates are over a link.
		/// </summary>
		/// <remarks>
		/// The <see cref="IsPointInLink"/> method deteremines whether the mouse coordinates given are over a link.
		/// </remarks>
		/// <param name="g">The parent control's graphics area.</param>
		/// <param name="x">The mouse X-coordinate.</param>
		/// <param name="y">The mouse Y-coordinate.</param>
		/// <param name="r">The button's display rectangle.</param>
		/// <param name="text">The button text.</param>
		/// <param name="f">The button's font.</param>
		/// <param name="horizontalAlignment">The button's <see cref="HorizontalAlignment"/>.</param>
		/// <param name="verticalAlignment">The button's <see cref="VerticalAlignment"/>.</param>
		/// <param name="areas">The link area.</param>
		/// <param name="rightToLeft">if set to <c>true</c> reading order is right-to-left.</param>
		/// <returns> -1 if the mouse coordinates are not over any link; otherwise, returns the link number.</returns>
		public static int IsPointInLink(Graphics g, int x, int y, Rectangle r, string text, Font f, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, LinkArea[] areas, Picture pict, bool rightToLeft)
		{
			int result = -1;

			if (text != null && text.Length > 0)
			{
				// With no areas, one synthetic area (start 0, length 0) is used. Length 0 is
				// expanded to the rest of the text, so the whole string becomes one link with
				// index 0.
				LinkArea[] la = new LinkArea[Math.Max(areas.Length, 1)];
				if (rightToLeft)
				{
					// Right-to-left mirrors Left and Right alignment, the same way DoPaint does,
					// so hit regions follow the drawn text.
					if (horizontalAlignment == HorizontalAlignment.Left)
					{
						horizontalAlignment = HorizontalAlignment.Right;
					}
					else if (horizontalAlignment == HorizontalAlignment.Right)
					{
						horizontalAlignment = HorizontalAlignment.Left;
					}
				}
				if (areas.Length == 0)
				{
					la[0].Start = 0;
					la[0].Length = 0;
				}
				else
				{
					la = areas;
				}
				for (int i = 0; i < la.Length; i++)
				{
					LinkArea area = la[i];
					// The scan stops at the first area that starts past the end of the text. Later
					// areas are never tested and -1 is returned.
					if (area.Start > text.Length)
					{
						return result;
					}
					area.Start = Math.Max(area.Start, 0);
					// Length 0 means up to the end, and other lengths are clipped to the text.
					// Example: text of 10 chars with Start 6 gives length 4 both for Length 0 and
					// for Length 10.
					area.Length = area.Length == 0 ? text.Length - area.Start : Math.Min(area.Length, text.Length - area.Start);
					StringFormat sf = StringFormat.GenericTypographic;
					sf.FormatFlags = StringFormatFlags.NoClip | StringFormatFlags.NoWrap;
					if (rightToLeft)
					{
						sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
					}
					float x1 = r.Left;
					float y1 = r.Top;
					float w = r.Width;
					float h = r.Height;
					SizeF s = new SizeF(r.Width, r.Height);
					s = GetPreferredSize(g, f, text);
					if (horizontalAlignment == HorizontalAlignment.Left)
					{
						x1 += 1;
						w = Math.Min(w, s.Width);
					}
					else if (horizontalAlignment == HorizontalAlignment.Center)
					{
						x1 += (w - s.Width) / 2;
						w = s.Width;
					}
					else if (horizontalAlignment == HorizontalAlignment.Right)
					{
						x1 += (w - s.Width);
						w = s.Width;
					}
					if (verticalAlignment == VerticalAlignment.Center)
					{
						y1 += (h - s.Height) / 2;
						h = s.Height;
					}
					else if (verticalAlignment == VerticalAlignment.Bottom)
					{
						y1 += (h - s.Height);
						h = s.Height;
					}

					// Measuring uses the underlined font.
					System.Drawing.Font tmpFont = new Font(f, f.Style | FontStyle.Underline);
					CharacterRange[] characterRanges = {
								   new CharacterRange(area.Start, area.Length)
								   };

					Region[] r2 = new Region[characterRanges.Length];
					sf.SetMeasurableCharacterRanges(characterRanges);
					r2 = g.MeasureCharacterRanges(text, tmpFont, new RectangleF(x1, y1, w, h), sf);
					// The first area whose measured bounds contain the point wins. The returned
					// value is its index into areas.
					if (r2[0].GetBounds(g).Contains(x, y))
					{
						result = i;
						break;
					}
				}
			}
			else if (pict != null && IsPointInPicture(g, x, y, r, pict))
			{
				// Without text, a hit on the picture counts as link 0.
				return 0;
			}
			return result;
		}

		/// <summary>
		/// Paints a hyperlink onto the specified surface, using the specified graphics drawing object, dimensions, color, font, alignment, area, style, and link visited state.
		/// </summary>
		/// <param name="g">The parent control's graphics area.</param>
		/// <param name="r">The button's display rectangle.</param>
		/// <param name="text">The button text.</param>
		/// <param name="backColor">The button's <see cref="BackColor"/>.</param>
		/// <param name="foreColor">The button's <see cref="ForeColor"/></param>
		/// <param name="font">The button's <see cref="Font"/></param>
		/// <param name="horizontalAlignment">The button's <see cref="HorizontalAlignment"/>.</param>
		/// <param name="verticalAlignment">The button's <see cref="VerticalAlignment"/>.</param>
		/// <param name="areas">The link area.</param>
		/// <param name="linkColor">The link color.</param>
		/// <param name="visitedColor">The visited link color.</param>
		/// <param name="pict">The button's background <see cref="Picture"/>.</param>
		/// <param name="visited">An array of Boolean visited states, one entry representing each available hyperlink.</param>
		/// <param name="bLocked"> true if the hyperlink is locked; otherwise, false. </param>
		/// <param name="rightToLeft"> true if reading order is right to left. </param>
		public static void DoPaint(Graphics g, Rectangle r, string text, Color backColor, Color foreColor, Font font, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, LinkArea[] areas, Color linkColor, Color visitedColor, Picture pict, bool[] visited, bool bLocked, bool rightToLeft)
		{
			DoPaint(g, r, text, backColor, foreColor, font, horizontalAlignment, verticalAlignment, areas, linkColor, visitedColor, pict, visited, bLocked, rightToLeft, StringTrimming.None);
		}

		/// <summary>
		/// Paints a hyperlink onto the specified surface, using the specified graphics drawing object, dimensions, color, font, alignment, area, style, and link visited state.
		/// </summary>
		/// <param name="g">The parent control's graphics area.</param>
		/// <param name="r">The button's display rectangle.</param>
		/// <param name="text">The button text.</param>
		/// <param name="backColor">The button's <see cref="BackColor"/>.</param>
		/// <param name="foreColor">The button's <see cref="ForeColor"/></param>
		/// <param name="font">The button's <see cref="Font"/></param>
		/// <param name="horizontalAlignment">The button's <see cref="HorizontalAlignment"/>.</param>
		/// <param name="verticalAlignment">The button's <see cref="VerticalAlignment"/>.</param>
		/// <param name="areas">The link area.</param>
		/// <param name="linkColor">The link color.</param>
		/// <param name="visitedColor">The visited link color.</param>
		/// <param name="pict">The button's background <see cref="Picture"/>.</param>
		/// <param name="visited">An array of Boolean visited states, one entry representing each available hyperlink.</param>
		/// <param name="bLocked"> true if the hyperlink is locked; otherwise, false. </param>
		/// <param name="rightToLeft"> true if reading order is right to left. </param>
		/// <param name="trim"> <see cref="StringTrimming"/>. </param>
		public static void DoPaint(Graphics g, Rectangle r, string text, Color backColor, Color foreColor, Font font, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, LinkArea[] areas, Color linkColor, Color visitedColor, Picture pict, bool[] visited, bool bLocked, bool rightToLeft, StringTrimming trim)
		{
			DoPaint(g, r, text, backColor, foreColor, font, horizontalAlignment, verticalAlignment, areas, linkColor, visitedColor, pict, visited, bLocked, rightToLeft, trim, false);
		}

		/// <summary>
		/// Paints a hyperlink onto the specified surface, using the specified graphics drawing object, dimensions, color, font, alignment, area, style, and link visited state.
		/// </summary>
		/// <param name="g">The parent control's graphics area.</param>
		/// <param name="r">The button's display rectangle.</param>
		/// <param name="text">The button text.</param>
		/// <param name="backColor">The button's <see cref="BackColor"/>.</param>
		/// <param name="foreColor">The button's <see cref="ForeColor"/></param>
		/// <param name="font">The button's <see cref="Font"/></param>
		/// <param name="horizontalAlignment">The button's <see cref="HorizontalAlignment"/>.</param>
		/// <param name="verticalAlignment">The button's <see cref="VerticalAlignment"/>.</param>
		/// <param name="areas">The link area.</param>
		/// <param name="linkColor">The link color.</param>
		/// <param name="visitedColor">The visited link color.</param>
		/// <param name="pict">The button's background <see cref="Picture"/>.</param>
		/// <param name="visited">An array of Boolean visited states, one entry representing each available hyperlink.</param>
		/// <param name="bLocked"> true if the hyperlink is locked; otherwise, false. </param>
		/// <param name="rightToLeft"> true if reading order is right to left. </param>
		/// <param name="trim"> <see cref="StringTrimming"/>. </param>
		/// <param name="isGrayscale">allows grayscaling of the image to give disabled effect</param>
		public static void DoPaint(Graphics g, Rectangle r, string text, Color backColor, Color foreColor, Font font, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, LinkArea[] areas, Color linkColor, Color visitedColor, Picture pict, bool[] visited, bool bLocked, bool rightToLeft, StringTrimming trim, bool isGrayscale)
		{
			System.Drawing.StringFormat sf;
			// System fonts get a default StringFormat. Other fonts use the typographic format,
			// which drops the extra padding. In both cases Trimming is later overwritten by trim.
			if(font.IsSystemFont)
			{
				sf = new StringFormat();
				sf.Trimming = StringTrimming.None;
			}
			else
			{
				sf = StringFormat.GenericTypographic;
			}
			sf.FormatFlags = StringFormatFlags.NoWrap;

			if (rightToLeft)
			{
				sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				if (horizontalAlignment == HorizontalAlignment.Left)
				{
					horizontalAlignment = HorizontalAlignment.Right;
				}
				else if (horizontalAlignment == HorizontalAlignment.Right)
				{
					horizontalAlignment = HorizontalAlignment.Left;
				}
			}
			sf.Trimming = trim;
			SizeF s = new SizeF(r.Width, r.Height);
			float x1 = r.Left;
			float y1 = r.Top;
			float w = r.Width;
			float h = r.Height;
			s = GetPreferredSize(g, font, text);
			// An empty color skips the fill, leaving what is underneath visible.
			if (!backColor.IsEmpty)
			{
				Brush brBrush = new SolidBrush(backColor);
				g.FillRectangle(brBrush, r);
				brBrush.Dispose();
			}
			if (pict != null)
			{
				// The picture is drawn after the background fill and before the text, so the text
				// stays on top.
				pict.Paint(g, r.X, r.Y, r.Width, r.Height, isGrayscale);
			}
			w = Math.Min(r.Width, s.Width);
			// Left keeps a 3-pixel inset and Right keeps 3 pixels from the right edge. Example for
			// Center: r.Width 200 and s.Width 80 give x1 += 60 and w = r.Right - x1 = 140 past
			// r.Left.
			if (horizontalAlignment == HorizontalAlignment.Left)
				x1 += 3;
			else if (horizontalAlignment == HorizontalAlignment.Center)
			{
				x1 += ((r.Width - s.Width) / 2);
				w = r.Right - x1;
			}
			else if (horizontalAlignment == HorizontalAlignment.Right)
			{
				w = s.Width;
				x1 = r.Right - (s.Width + 3);
			}

			if (verticalAlignment == VerticalAlignment.Center)
			{
				y1 += (h - s.Height) / 2;
				h = s.Height;
			}
			else if (verticalAlignment == VerticalAlignment.Bottom)
			{
				y1 += h - s.Height;
				h = s.Height;
			}

			if (text != null && text.Length > 0)
			{
				bool isTrueColorSupported = true;
				// The HDC must be released before g is used again for drawing. Link colors are
				// used only when GetDeviceCaps(hdc, 2) returns 1. Otherwise the text is drawn
				// plain in the foreground color.
				IntPtr hdc = g.GetHdc();
				isTrueColorSupported = (VisualStyle.GetDeviceCaps(hdc, 2) == 1);
				g.ReleaseHdc(hdc);
				// The layout rectangle keeps the full r.Height. Vertical placement comes only from
				// y1.
				RectangleF rf = new RectangleF(x1, y1, w, r.Height);
				if (isTrueColorSupported)
				{
					// draw hyperlink in color
					Font tmpFont = new Font(font, font.Style | FontStyle.Underline);

					// With no areas, the whole text is drawn underlined in one link color chosen
					// by visited[0].
					if (areas.Length == 0)
					{
						bool v = (visited != null && visited.Length != 0)? visited[0]:false;
						Brush br = new SolidBrush(v?visitedColor:linkColor);
						g.DrawString(text, tmpFont, br, rf, sf);
						br.Dispose();
						return; // If no link areas are defined, then draw if hotlinks and return
					}
					bool bLinks = false;
					// Draw each link (Composite hyperlink)
					for(int i = 0; i < Math.Max(areas.Length, 1); i++)
					{
						int start = Math.Max(areas[i].Start, 0);	
						// Areas starting past the end of the text are skipped, and the loop goes
						// on to later areas.
						if( start <= text.Length)
						{
							int end = 0;
							// For the first area, Length 0 means up to the end of the text. For
							// later areas, Length 0 gives an empty range that is not drawn as a
							// link.
							if (i == 0)
							{
								end = (areas[i].Length ==0) ? (text.Length - areas[i].Start) : Math.Min(areas[i].Length, text.Length - areas[i].Start);
							}
							else
							{
								end = (areas[i].Length ==0) ? 0 : Math.Min(areas[i].Length, text.Length - areas[i].Start);
							}
							if(end > 0)
							{
								bLinks = true;
							}
							CharacterRange[] cr = new CharacterRange[1];
							cr[0].First = start;
							cr[0].Length = end;

							Region[] r1 = new Region[cr.Length];
							sf.SetMeasurableCharacterRanges(cr);
							// Ranges are measured with the plain font, which is the font used for
							// the base pass.
							r1 = g.MeasureCharacterRanges(text, font, rf, sf);
							// The whole string is drawn once in the foreground color. Each link is
							// then redrawn over it with the underlined font, clipped to its
							// measured range.
							if (i == 0)//first loop, draw entire string in foreground first
							{
								Brush br = new SolidBrush(foreColor);
								g.DrawString(text, font, br, rf, sf);
								br.Dispose();
							}
							// The clip is saved and restored per area, so one link's clip does not
							// restrict the next.
							GraphicsState gs = g.Save();
							g.SetClip(r1[0], CombineMode.Intersect);
							bool v = (visited != null && visited.Length > i)? visited[i]:false;
							Brush br2 = new SolidBrush(v?visitedColor:linkColor);
							g.DrawString(text, tmpFont, br2, rf, sf);
							g.Restore(gs);
							br2.Dispose();
							foreach (Region re in r1)
								re.Dispose();
						}
					}
					// No area produced a positive length, so the text is drawn again in the
					// foreground color at (x1, y1).
					if (!bLinks)//if no composite links are found, draw string in foreground
					{
						Brush br3 = new SolidBrush(foreColor);
						g.DrawString(text, font, br3, x1, y1, sf);
						br3.Dispose();
					}
				}
				else
				{
					// draw hyperlink in foreground color
					Brush br = new SolidBrush(foreColor);
					g.DrawString(text, font, br, x1, y1, sf);
					br.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns a pair of floating-point values that represent the preferred dimensions for the Link renderer on the surface, given the specified font and specified string value.
		/// </summary>
		/// <param name="g">The parent control's graphics area.</param>
		/// <param name="font">The button's <see cref="Font"/>.</param>
		/// <param name="value">The string to paint.</param>
		/// <returns>A pair of floating-point values that represent the preferred dimensions for the specified button renderer.</returns>
		public static SizeF GetPreferredSize(Graphics g, Font font, object value)
		{
			string s;
			if (value != null && value is string)
			{
				s =(string)value;
			}
			else
			{
				s = "";
			}
			// A null font falls back to a 10-point "System" font. Values that are null or not
			// strings are measured as an empty string.
			Font f = font != null ? font : new Font("System", 10);
			return g.MeasureString(s, f);
		}

		protected virtual void OnAfterFocus(EventArgs e)
		{
			if (this.e_afterFocus != null)
			{
				this.e_afterFocus(this, e);
			}
		}

		/// <summary>
		/// Raises the LinkClicked event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		protected virtual void OnLinkClicked(EventArgs e)
		{
			if (this.e_linkClicked != null)
			{
				this.e_linkClicked(this, e);
			}
		}
	   
		/// <summary>
		/// Raises the InvalidLink event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		protected virtual void OnInvalidLink(EventArgs e)
		{
			if (this.e_ehHyperLinkClicked != null)
			{
				this.e_ehHyperLinkClicked(this, e);
			}
		}
	}

	/// <summary>
	/// Describes the insets that surround the control.
	/// </summary>
	[Serializable]
	public class Inset
	{
		private int _left;
		private int _top;
		private int _right;
		private int _bottom;

		/// <summary>
		/// Initializes a new instance of the <see cref="Inset"/> class.
		/// </summary>
		/// <param name="leftInset">The inset width on the left side of the control.</param>
		/// <param name="topInset">The inset height on the top side of the control.</param>
		/// <param name="rightInset">The inset width on the right side of the control.</param>
		/// <param name="bottomInset">The inset height on the bottom side of the control.</param>
		public Inset(int leftInset, int topInset, int rightInset, int bottomInset)
		{
			_left = leftInset;
			_top = topInset;
			_right = rightInset;
			_bottom = bottomInset;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Inset"/> class. 
		/// </summary>
		/// <param name="xInset">The inset width on the left and right side of the control.</param>
		/// <param name="yInset">The inset height on the top and bottom side of the control.</param>
		public Inset(int xInset, int yInset):this(xInset, yInset, xInset, yInset)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Inset"/> class. 
		/// </summary>
		/// <param name="sideInset">The inset width/height on the upper-left and lower-right side of the control.</param>
		public Inset(int sideInset):this(sideInset, sideInset)
		{
		}
	
		/// <summary>
		/// Gets the inset width on the left side of the control.
		/// </summary>
		/// <returns>The inset width on the left side of the control.</returns>
		public int Left
		{
			get {return _left;}
		}

		/// <summary>
		/// Gets the inset height on the top side of the control.
		/// </summary>
		/// <returns>The inset height on the top side of the control.</returns>
		public int Top
		{
			get {return _top;}
		}

		/// <summary>
		/// Gets the inset width on the right side of the control.
		/// </summary>
		/// <returns>The inset width on the right side of the control.</returns>
		public int Right
		{
			get {return _right;}
		}

		/// <summary>
		/// Gets the inset height on the bottom side of the control.
		/// </summary>
		/// <returns>The inset width on the bottom side of the control.</returns>
		public int Bottom
		{
			get {return _bottom;}
		}
	}
}
