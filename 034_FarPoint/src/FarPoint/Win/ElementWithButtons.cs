using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FarPoint.Win
{
	/// <summary>
	/// An element showing its text between, or beside, buttons chosen by ButtonStyle: a scroll
	/// pair (scrollDown at the left for the previous value, scrollUp at the right for the next),
	/// a drop-down or pop-up button at the right. The buttons are square (as wide as the element
	/// is high) unless ButtonWidthInternal sets a width. Mouse actions on the buttons come to the
	/// OnScroll... and OnDrop... methods, which derived elements override.
	/// </summary>
	public class ElementWithButtons : ElementWindowless
	{
		protected ButtonElement scrollUp = CreateButton("ScrollUp", Glyph.Right);
		protected ButtonElement scrollDown = CreateButton("ScrollDown", Glyph.Left);
		protected ButtonElement dropDown = CreateButton("DropDown", Glyph.Down);
		protected ButtonElement popUp = CreateButton("PopUp", Glyph.Dots);

		private ElementWithButtonsStyle buttonStyle = ElementWithButtonsStyle.None;
		private int buttonWidth = -1;
		private VisualStyles visualStyles = VisualStyles.Auto;
		private bool wired;

		public ElementWithButtons()
		{
			WireButtons();
		}

		public ElementWithButtons(object cloneFrom) : base(cloneFrom)
		{
			WireButtons();
			ElementWithButtons from = cloneFrom as ElementWithButtons;
			if (from != null)
			{
				buttonWidth = from.buttonWidth;
				visualStyles = from.visualStyles;
				ButtonStyle = from.ButtonStyle;
			}
		}

		private enum Glyph
		{
			Left,
			Right,
			Down,
			Dots
		}

		private static ButtonElement CreateButton(string name, Glyph glyph)
		{
			ButtonElement button = new ButtonElement();
			button.Name = name;
			button.Visible = false;
			button.ForegroundImage = new Picture(DrawGlyph(glyph), RenderStyle.Normal, Color.Empty);
			return button;
		}

		private static Image DrawGlyph(Glyph glyph)
		{
			Bitmap bmp = new Bitmap(9, 9, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(Color.Transparent);
				Brush brush = SystemBrushes.ControlText;
				switch (glyph)
				{
					case Glyph.Left:
						g.FillPolygon(brush, new Point[] { new Point(6, 1), new Point(2, 4), new Point(6, 8) });
						break;
					case Glyph.Right:
						g.FillPolygon(brush, new Point[] { new Point(2, 1), new Point(6, 4), new Point(2, 8) });
						break;
					case Glyph.Down:
						g.FillPolygon(brush, new Point[] { new Point(1, 3), new Point(8, 3), new Point(4, 7) });
						break;
					default:
						for (int i = 0; i < 3; i++)
						{
							g.FillRectangle(brush, 1 + i * 3, 6, 2, 2);
						}
						break;
				}
			}
			return bmp;
		}

		private void WireButtons()
		{
			if (wired)
			{
				return;
			}
			wired = true;
			scrollUp.MouseDown += new MouseEventHandler(OnScrollMouseDown);
			scrollDown.MouseDown += new MouseEventHandler(OnScrollMouseDown);
			scrollUp.Click += new EventHandler(OnScrollClick);
			scrollDown.Click += new EventHandler(OnScrollClick);
			scrollUp.DoubleClick += new EventHandler(OnScrollDoubleClick);
			scrollDown.DoubleClick += new EventHandler(OnScrollDoubleClick);
			dropDown.MouseDown += new MouseEventHandler(OnDropMouseDown);
			popUp.MouseDown += new MouseEventHandler(OnDropMouseDown);
			dropDown.Click += new EventHandler(OnDropClick);
			popUp.Click += new EventHandler(OnDropClick);
			dropDown.DoubleClick += new EventHandler(OnDropDoubleClick);
			popUp.DoubleClick += new EventHandler(OnDropDoubleClick);
		}

		/// <summary>
		/// Resets the element; it has no visible border of its own (an empty one), since its
		/// buttons carry the bevels.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			Border = new EmptyBorder();
		}

		/// <summary>
		/// Puts the buttons back among the child elements whenever the children are reset.
		/// </summary>
		protected override void ResetElements()
		{
			base.ResetElements();
			Elements.Add(scrollDown);
			Elements.Add(scrollUp);
			Elements.Add(dropDown);
			Elements.Add(popUp);
		}

		public virtual ElementWithButtonsStyle ButtonStyle
		{
			get { return buttonStyle; }
			set
			{
				buttonStyle = value;
				LayoutButtons();
				Update();
			}
		}

		public ButtonElement ScrollUpButton
		{
			get { return scrollUp; }
		}

		public ButtonElement ScrollDownButton
		{
			get { return scrollDown; }
		}

		public ButtonElement DropDownButton
		{
			get { return dropDown; }
		}

		public ButtonElement PopUpButton
		{
			get { return popUp; }
		}

		/// <summary>
		/// Width of each button; -1 makes the buttons square.
		/// </summary>
		public int ButtonWidthInternal
		{
			get { return buttonWidth; }
			set
			{
				buttonWidth = value;
				LayoutButtons();
			}
		}

		/// <summary>
		/// Whether the press being handled came from a touch screen; set by the host before it
		/// passes the press on.
		/// </summary>
		public bool IsTouchStatus { get; set; }

		/// <summary>
		/// How much larger a drop-down list is drawn for touch input.
		/// </summary>
		public float TouchDropDownScale { get; set; } = 1f;

		public VisualStyles VisualStyles
		{
			get { return visualStyles; }
			set
			{
				visualStyles = value;
				Update();
			}
		}

		private int ButtonWidth(Rectangle r)
		{
			return buttonWidth >= 0 ? buttonWidth : r.Height;
		}

		public override void SetBounds(Rectangle rectInput)
		{
			base.SetBounds(rectInput);
			LayoutButtons();
		}

		/// <summary>
		/// Places the buttons of the current style in the element and hides the others.
		/// </summary>
		protected virtual void LayoutButtons()
		{
			Rectangle r = Rectangle;
			int w = Math.Min(ButtonWidth(r), r.Width / 2);
			bool scroll = buttonStyle == ElementWithButtonsStyle.Scroll;
			bool drop = buttonStyle == ElementWithButtonsStyle.DropDown || buttonStyle == ElementWithButtonsStyle.TriangleDown;
			bool pop = buttonStyle == ElementWithButtonsStyle.PopUp;
			scrollDown.Visible = scrollUp.Visible = scroll;
			dropDown.Visible = drop;
			popUp.Visible = pop;
			if (scroll)
			{
				scrollDown.SetBounds(new Rectangle(r.X, r.Y, w, r.Height));
				scrollUp.SetBounds(new Rectangle(r.Right - w, r.Y, w, r.Height));
			}
			if (drop)
			{
				dropDown.SetBounds(new Rectangle(r.Right - w, r.Y, w, r.Height));
			}
			if (pop)
			{
				popUp.SetBounds(new Rectangle(r.Right - w, r.Y, w, r.Height));
			}
		}

		/// <summary>
		/// The area left for the text once the visible buttons have their place.
		/// </summary>
		public override Rectangle GetClientRectangle(Rectangle rectInput)
		{
			Rectangle r = base.GetClientRectangle(rectInput);
			int w = Math.Min(ButtonWidth(rectInput), rectInput.Width / 2);
			switch (buttonStyle)
			{
				case ElementWithButtonsStyle.Scroll:
					r.X += w;
					r.Width -= 2 * w;
					break;
				case ElementWithButtonsStyle.DropDown:
				case ElementWithButtonsStyle.TriangleDown:
				case ElementWithButtonsStyle.PopUp:
					r.Width -= w;
					break;
			}
			return r;
		}

		protected virtual void OnScrollMouseDown(object sender, MouseEventArgs e)
		{
		}

		protected virtual void OnScrollClick(object sender, EventArgs e)
		{
		}

		protected virtual void OnScrollDoubleClick(object sender, EventArgs e)
		{
		}

		protected virtual void OnDropMouseDown(object sender, MouseEventArgs e)
		{
		}

		protected virtual void OnDropClick(object sender, EventArgs e)
		{
		}

		protected virtual void OnDropDoubleClick(object sender, EventArgs e)
		{
		}

		public override object Clone()
		{
			return new ElementWithButtons(this);
		}
	}
}
