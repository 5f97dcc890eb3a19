using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win
{
	/// <summary>
	/// The button area beside an edit control's text. It holds a spin pair (up over down), a
	/// drop-down button, a pop-up button and a slide pair (left beside right), one at a time:
	/// switching one on switches the others off. Pressing a part tells the host control through the matching
	/// notification interface (ISpinUpNotify, IDropDownNotify, IPopUpNotify, ISlideLeftNotify...).
	/// </summary>
	public class SEditButton : ElementWindowless, IDisposable
	{
		/// <summary>
		/// The drop-down part; its state gives the pressed look while a list is open.
		/// </summary>
		public SEditButtonElement dropDown;

		private readonly Part spinUp;
		private readonly Part spinDown;
		private readonly Part popUp;
		private readonly Part slideLeft;
		private readonly Part slideRight;
		private bool spinVisible;
		private bool dropdownVisible;
		private bool popupVisible;
		private bool slideVisible;
		private VisualStyles visualStyles = VisualStyles.Auto;

		public SEditButton()
		{
			spinUp = new Part(PartKind.SpinUp);
			spinDown = new Part(PartKind.SpinDown);
			popUp = new Part(PartKind.PopUp);
			slideLeft = new Part(PartKind.SlideLeft);
			slideRight = new Part(PartKind.SlideRight);
			dropDown = new SEditButtonElement();
			dropDown.Name = "DropDown";
			Elements.Add(spinUp);
			Elements.Add(spinDown);
			Elements.Add(dropDown);
			Elements.Add(popUp);
			Elements.Add(slideLeft);
			Elements.Add(slideRight);
			LayoutParts();
		}

		public bool SpinVisible
		{
			get { return spinVisible; }
			set { spinVisible = value; if (value) dropdownVisible = popupVisible = slideVisible = false; LayoutParts(); }
		}

		public bool DropdownVisible
		{
			get { return dropdownVisible; }
			set { dropdownVisible = value; if (value) spinVisible = popupVisible = slideVisible = false; LayoutParts(); }
		}

		public bool PopupVisible
		{
			get { return popupVisible; }
			set { popupVisible = value; if (value) spinVisible = dropdownVisible = slideVisible = false; LayoutParts(); }
		}

		public bool SlideVisible
		{
			get { return slideVisible; }
			set { slideVisible = value; if (value) spinVisible = dropdownVisible = popupVisible = false; LayoutParts(); }
		}

		/// <summary>
		/// Whether the parts draw with the system's visual style.
		/// </summary>
		public VisualStyles VisualStyles
		{
			get { return visualStyles; }
			set
			{
				visualStyles = value;
				foreach (object o in Elements)
				{
					Part part = o as Part;
					if (part != null)
					{
						part.Styles = value;
					}
				}
				Update();
			}
		}

		/// <summary>
		/// Lays the switched-on parts out in the button area, side by side in the order spin,
		/// drop-down, pop-up, slide; parts switched off are hidden.
		/// </summary>
		internal void LayoutParts()
		{
			Rectangle r = Rectangle;
			int groups = (spinVisible ? 1 : 0) + (dropdownVisible ? 1 : 0) + (popupVisible ? 1 : 0) + (slideVisible ? 1 : 0);
			spinUp.Visible = spinDown.Visible = spinVisible;
			dropDown.Visible = dropdownVisible;
			popUp.Visible = popupVisible;
			slideLeft.Visible = slideRight.Visible = slideVisible;
			if (groups == 0)
			{
				return;
			}
			int x = r.X;
			int index = 0;
			Func<Rectangle> next = delegate
			{
				index++;
				int right = r.X + r.Width * index / groups;
				Rectangle slot = new Rectangle(x, r.Y, right - x, r.Height);
				x = right;
				return slot;
			};
			if (spinVisible)
			{
				Rectangle slot = next();
				int half = slot.Height / 2;
				spinUp.SetBounds(new Rectangle(slot.X, slot.Y, slot.Width, half));
				spinDown.SetBounds(new Rectangle(slot.X, slot.Y + half, slot.Width, slot.Height - half));
			}
			if (dropdownVisible)
			{
				dropDown.SetBounds(next());
			}
			if (popupVisible)
			{
				popUp.SetBounds(next());
			}
			if (slideVisible)
			{
				Rectangle slot = next();
				int half = slot.Width / 2;
				slideLeft.SetBounds(new Rectangle(slot.X, slot.Y, half, slot.Height));
				slideRight.SetBounds(new Rectangle(slot.X + half, slot.Y, slot.Width - half, slot.Height));
			}
		}

		public override void SetBounds(Rectangle rectInput)
		{
			base.SetBounds(rectInput);
			LayoutParts();
		}

		/// <summary>
		/// Takes the pressed look off every part.
		/// </summary>
		public void SpecialResetState()
		{
			foreach (object o in Elements)
			{
				ElementWindowless part = o as ElementWindowless;
				if (part != null && part.State != ElementState.Normal)
				{
					part.State = ElementState.Normal;
				}
			}
			Update();
		}

		/// <summary>
		/// Takes the mouse handlers of the area and its parts off the host control.
		/// </summary>
		public void Dispose()
		{
			foreach (object o in Elements)
			{
				ElementWindowless part = o as ElementWindowless;
				if (part != null)
				{
					part.DetachListeners();
				}
			}
			DetachListeners();
		}

		private enum PartKind
		{
			SpinUp,
			SpinDown,
			PopUp,
			SlideLeft,
			SlideRight
		}

		/// <summary>
		/// One push button of the area: pressed while the left button is held on it, and
		/// reporting the press to the host control.
		/// </summary>
		private sealed class Part : ElementWindowless
		{
			private readonly PartKind kind;

			public VisualStyles Styles = VisualStyles.Auto;

			public Part(PartKind kind)
			{
				this.kind = kind;
				Name = kind.ToString();
			}

			protected override void ProcessMouseDown(MouseEventArgs e)
			{
				base.ProcessMouseDown(e);
				if (e.Button != MouseButtons.Left || !Enabled)
				{
					return;
				}
				Control host = Parent;
				switch (kind)
				{
					case PartKind.SpinUp:
						if (host is ISpinUpNotify)
						{
							((ISpinUpNotify)host).SpinUpNotify(this);
						}
						break;
					case PartKind.SpinDown:
						if (host is ISpinDownNotify)
						{
							((ISpinDownNotify)host).SpinDownNotify(this);
						}
						break;
					case PartKind.PopUp:
						if (host is IPopUpNotify)
						{
							((IPopUpNotify)host).PopUpNotify(this);
						}
						break;
					case PartKind.SlideLeft:
						if (host is ISlideLeftNotify)
						{
							((ISlideLeftNotify)host).SlideLeftNotify(this);
						}
						break;
					case PartKind.SlideRight:
						if (host is ISlideRightNotify)
						{
							((ISlideRightNotify)host).SlideRightNotify(this);
						}
						break;
				}
			}

			protected override void PaintSpecialBackground(Graphics g, Rectangle r)
			{
				if (r.Width <= 0 || r.Height <= 0)
				{
					return;
				}
				ButtonState look = State == ElementState.Inverted ? ButtonState.Pushed : ButtonState.Normal;
				if (!Enabled)
				{
					look |= ButtonState.Inactive;
				}
				switch (kind)
				{
					case PartKind.SpinUp:
						ControlPaint.DrawScrollButton(g, r, ScrollButton.Up, look);
						break;
					case PartKind.SpinDown:
						ControlPaint.DrawScrollButton(g, r, ScrollButton.Down, look);
						break;
					case PartKind.SlideLeft:
						ControlPaint.DrawScrollButton(g, r, ScrollButton.Left, look);
						break;
					case PartKind.SlideRight:
						ControlPaint.DrawScrollButton(g, r, ScrollButton.Right, look);
						break;
					default:
						ControlPaint.DrawButton(g, r, look);
						int dot = Math.Max(1, r.Height / 8);
						int cy = r.Y + r.Height / 2;
						int cx = r.X + r.Width / 2;
						using (Brush b = new SolidBrush(Enabled ? SystemColors.ControlText : SystemColors.GrayText))
						{
							for (int i = -1; i <= 1; i++)
							{
								g.FillRectangle(b, cx + i * dot * 2 - dot / 2, cy, dot, dot);
							}
						}
						break;
				}
			}
		}
	}
}
