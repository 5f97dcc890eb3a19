/*
 * Gives a container of child controls the element properties an IElement carries, so it can be
 * copied from any element and painted in the same two passes as one. The constructor resets every
 * property, and CopyFrom reads them off an IElement for both the copying constructor and Clone.
 * Border and margin setters go through AdjustClientArea, other look setters repaint, and the State
 * setter tells each registered IStateNotify before repainting. Painting draws back color,
 * background picture and border over the whole client area, then the foreground picture inside the
 * border and margins; both passes do nothing while hidden or while Redraw is off.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win
{
	/// <summary>
	/// A container control (it holds child controls and passes the focus among them) with the
	/// appearance of an element: back color, background picture, border and margins around its
	/// client area, and the element properties a copy or an Elements collection reads.
	/// </summary>
	[ToolboxItem(false)]
	public class ElementContainerControl : ContainerControl, IElement
	{
		/// <summary>
		/// Border drawn around the edge; its Inset, together with the four margins, shrinks the
		/// area GetClientRectangle returns.
		/// </summary>
		private IBorder border;
		private Image picture;
		private Color transpColor;
		private int tolerance;
		/// <summary>
		/// Picture gap, 2 after Reset; this class's own painting does not draw Picture, so here it
		/// is only stored and copied.
		/// </summary>
		private int pictMargin;
		private int marginLeft;
		private int marginTop;
		private int marginRight;
		private int marginBottom;
		/// <summary>
		/// Foreground and background pictures; CopyFrom wraps the source's ones in new Picture
		/// objects rather than taking the same objects.
		/// </summary>
		private Picture foregroundImage;
		private Picture backgroundImage;
		private HorizontalAlignment halign;
		private VerticalAlignment valign;
		private TextAlign talign;
		private TextOrientation textOrient;
		private PictureOrientation pictureOrient;
		private bool wrap;
		/// <summary>
		/// Read and written only through CanFocus and CanFocusPriv; no SetStyle call here uses it.
		/// </summary>
		private bool canFocusPriv;
		private bool selectable;
		/// <summary>
		/// While false, both paint passes return at once; the setter repaints the control and its
		/// children when it turns back on.
		/// </summary>
		private bool redraw = true;
		private ElementState state;
		/// <summary>
		/// IStateNotify targets told on each State change; readonly, so callers edit this one list
		/// through StateNotifyList.
		/// </summary>
		private readonly ArrayList stateNotifyList = new ArrayList();

		public ElementContainerControl()
		{
			// Double-buffered user painting done in WM_PAINT only, repainted whole on each resize.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			// Reset is virtual and runs here, before a derived constructor body, so an override
			// must not rely on fields that body sets.
			Reset();
		}

		/// <summary>
		/// Builds a container with the element properties of cloneFrom; with noParent false it is
		/// also put into the same parent.
		/// </summary>
		public ElementContainerControl(object cloneFrom, bool noParent) : this()
		{
			// Anything that is not an IElement leaves the new container at its defaults.
			IElement c = cloneFrom as IElement;
			if (c == null)
			{
				return;
			}
			CopyFrom(c);
			// Parenting comes last, after the copied properties and bounds are in place, and only
			// when the source has a parent.
			if (!noParent && c.Parent != null)
			{
				Parent = c.Parent;
			}
		}

		/// <summary>
		/// Font, border and picture objects are assigned as they are; the state is written to the
		/// field directly, so no IStateNotify is told, and Bounds is taken from the source's
		/// Rectangle.
		/// </summary>
		private void CopyFrom(IElement c)
		{
			Font = c.Font;
			BackColor = c.BackColor;
			ForeColor = c.ForeColor;
			halign = c.AlignHorz;
			valign = c.AlignVert;
			talign = c.AlignText;
			wrap = c.TextWrap;
			textOrient = c.TextOrientation;
			picture = c.Picture;
			pictureOrient = c.PictureOrientation;
			transpColor = c.PictureTransparencyColor;
			tolerance = c.PictureTransparencyTolerance;
			pictMargin = c.PictureMargin;
			foregroundImage = c.ForegroundImage == null ? null : new Picture(c.ForegroundImage);
			backgroundImage = c.BackgroundImage == null ? null : new Picture(c.BackgroundImage);
			border = c.Border;
			marginLeft = c.MarginLeft;
			marginTop = c.MarginTop;
			marginRight = c.MarginRight;
			marginBottom = c.MarginBottom;
			state = c.State;
			canFocusPriv = c.CanFocus;
			Visible = c.Visible;
			Enabled = c.Enabled;
			redraw = c.Redraw;
			Text = c.Text;
			Name = c.Name;
			Tag = c.Tag;
			Bounds = c.Rectangle;
		}

		/// <summary>
		/// Activator.CreateInstance needs a public parameterless constructor on the runtime type,
		/// so derived containers must keep one; the clone gets no parent, since CopyFrom never sets
		/// one.
		/// </summary>
		public virtual object Clone()
		{
			ElementContainerControl clone = (ElementContainerControl)Activator.CreateInstance(GetType());
			clone.CopyFrom(this);
			return clone;
		}

		/// <summary>
		/// Sets the element properties back to their defaults.
		/// </summary>
		public virtual void Reset()
		{
			border = null;
			picture = null;
			transpColor = Color.Empty;
			tolerance = 0;
			pictMargin = 2;
			marginLeft = marginTop = marginRight = marginBottom = 0;
			foregroundImage = null;
			backgroundImage = null;
			halign = HorizontalAlignment.Center;
			valign = VerticalAlignment.Center;
			talign = TextAlign.TextRightPictLeft;
			textOrient = TextOrientation.TextHorizontal;
			pictureOrient = PictureOrientation.PictureRotateNone;
			wrap = false;
			selectable = true;
			canFocusPriv = false;
			redraw = true;
			state = ElementState.Normal;
			// The fields above are set directly and trigger nothing, so one repaint covers them
			// all.
			Invalidate();
		}

		public virtual IBorder Border
		{
			get { return border; }
			set
			{
				border = value;
				// The inset changes the inner area, so AdjustClientArea runs rather than a plain
				// repaint.
				AdjustClientArea();
			}
		}

		public virtual HorizontalAlignment AlignHorz
		{
			get { return halign; }
			set { halign = value; Invalidate(); }
		}

		public virtual VerticalAlignment AlignVert
		{
			get { return valign; }
			set { valign = value; Invalidate(); }
		}

		public virtual TextAlign AlignText
		{
			get { return talign; }
			set { talign = value; Invalidate(); }
		}

		public virtual bool TextWrap
		{
			get { return wrap; }
			set { wrap = value; Invalidate(); }
		}

		public virtual TextOrientation TextOrientation
		{
			get { return textOrient; }
			set { textOrient = value; Invalidate(); }
		}

		public virtual Image Picture
		{
			get { return picture; }
			set { picture = value; Invalidate(); }
		}

		public virtual PictureOrientation PictureOrientation
		{
			get { return pictureOrient; }
			set { pictureOrient = value; Invalidate(); }
		}

		public virtual Color PictureTransparencyColor
		{
			get { return transpColor; }
			set { transpColor = value; Invalidate(); }
		}

		public virtual int PictureTransparencyTolerance
		{
			get { return tolerance; }
			set { tolerance = value; Invalidate(); }
		}

		public virtual int PictureMargin
		{
			get { return pictMargin; }
			set { pictMargin = value; Invalidate(); }
		}

		public virtual Picture ForegroundImage
		{
			get { return foregroundImage; }
			set { foregroundImage = value; Invalidate(); }
		}

		public new virtual Picture BackgroundImage
		{
			get { return backgroundImage; }
			set { backgroundImage = value; Invalidate(); }
		}

		public virtual int MarginLeft
		{
			get { return marginLeft; }
			set { marginLeft = value; AdjustClientArea(); }
		}

		public virtual int MarginTop
		{
			get { return marginTop; }
			set { marginTop = value; AdjustClientArea(); }
		}

		public virtual int MarginRight
		{
			get { return marginRight; }
			set { marginRight = value; AdjustClientArea(); }
		}

		public virtual int MarginBottom
		{
			get { return marginBottom; }
			set { marginBottom = value; AdjustClientArea(); }
		}

		public virtual ElementState State
		{
			get { return state; }
			set
			{
				// Setting the same state again neither notifies nor repaints.
				if (state != value)
				{
					state = value;
					// Iterates a copy, so a target may add or remove entries while being told;
					// entries that are not IStateNotify are skipped.
					foreach (object o in new ArrayList(stateNotifyList))
					{
						IStateNotify notify = o as IStateNotify;
						if (notify != null)
						{
							notify.StateNotify(this);
						}
					}
					Invalidate();
				}
			}
		}

		public virtual ArrayList StateNotifyList
		{
			get { return stateNotifyList; }
		}

		public virtual bool Selectable
		{
			get { return selectable; }
			set { selectable = value; }
		}

		/// <summary>
		/// Whether the container itself takes the focus.
		/// </summary>
		public new virtual bool CanFocus
		{
			get { return canFocusPriv; }
			set { canFocusPriv = value; }
		}

		/// <summary>
		/// Same field as CanFocus, for derived classes.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual bool CanFocusPriv
		{
			get { return canFocusPriv; }
			set { canFocusPriv = value; }
		}

		public virtual bool Redraw
		{
			get { return redraw; }
			set
			{
				redraw = value;
				if (redraw)
				{
					// Invalidate(true) repaints the child controls as well as the container;
					// turning Redraw off repaints nothing.
					Invalidate(true);
				}
			}
		}

		public virtual Rectangle Rectangle
		{
			get { return Bounds; }
		}

		/// <summary>
		/// The area inside the border and the margins.
		/// </summary>
		public virtual Rectangle GetClientRectangle()
		{
			// Example: a 100x40 client area, a border inset of 2 on each side and margins of 3
			// left and right, 1 top and bottom give (5, 3, 90, 34); insets and margins larger than
			// the size give zero or negative width or height.
			Rectangle r = ClientRectangle;
			if (border != null)
			{
				Inset inset = border.Inset;
				r.X += inset.Left;
				r.Y += inset.Top;
				r.Width -= inset.Left + inset.Right;
				r.Height -= inset.Top + inset.Bottom;
			}
			r.X += marginLeft;
			r.Y += marginTop;
			r.Width -= marginLeft + marginRight;
			r.Height -= marginTop + marginBottom;
			return r;
		}

		/// <summary>
		/// Lays out the children after the size, border or margins changed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void AdjustClientArea()
		{
			// Invalidate(true) includes the child controls.
			Invalidate(true);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void AdjustStringFormat(ref StringFormat fmt)
		{
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			// The base fills with the back color first; the background picture and then the border
			// are drawn over the full client area.
			OnPaintBackground(e.Graphics, ClientRectangle);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The foreground is painted before base.OnPaint raises the Paint event, so handlers
			// draw on top.
			OnPaint(e.Graphics, ClientRectangle);
			base.OnPaint(e);
		}

		/// <summary>
		/// Paints the background picture and the border.
		/// </summary>
		public virtual void OnPaintBackground(Graphics g, Rectangle rectInput)
		{
			// Hidden or with Redraw off, nothing is painted, not even the border.
			if (!Visible || !redraw)
			{
				return;
			}
			if (backgroundImage != null && backgroundImage.Image != null)
			{
				backgroundImage.Paint(g, rectInput.X, rectInput.Y, rectInput.Width, rectInput.Height, false);
			}
			if (border != null)
			{
				border.Paint(g, rectInput.X, rectInput.Y, rectInput.Width, rectInput.Height);
			}
		}

		/// <summary>
		/// overrideStyle is not applied here; the container paints with its own properties, as the
		/// two-argument form does.
		/// </summary>
		public virtual void OnPaintBackground(Graphics g, Rectangle rectInput, ElementStyle overrideStyle)
		{
			OnPaintBackground(g, rectInput);
		}

		public virtual void OnPaint(Graphics g, Rectangle rectInput, ElementStyle overrideStyle)
		{
			OnPaint(g, rectInput);
		}

		/// <summary>
		/// The container itself, as the window of this element.
		/// </summary>
		public virtual object GetControl()
		{
			return this;
		}

		/// <summary>
		/// Paints the foreground picture inside the border and margins.
		/// </summary>
		public virtual void OnPaint(Graphics g, Rectangle rectInput)
		{
			if (!Visible || !redraw)
			{
				return;
			}
			// The inner area comes from the control's own ClientRectangle, whatever rectInput is.
			Rectangle r = GetClientRectangle();
			// An inner area with no width or height draws nothing.
			if (foregroundImage != null && foregroundImage.Image != null && r.Width > 0 && r.Height > 0)
			{
				foregroundImage.Paint(g, r.X, r.Y, r.Width, r.Height, false);
			}
		}
	}
}
