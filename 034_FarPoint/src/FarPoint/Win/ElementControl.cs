/*
 * Paints an element in a real window and reacts to it as one: the properties IElement carries, a
 * Normal/Inverted/Inactive state that a left press and release toggle, and windowless child
 * elements it paints. Public setters store a value and repaint only when it changed, or re-lay out
 * for border and margins; the protected Priv twins store without either. Each paint pass runs
 * virtual steps a derived control overrides, and the overrideStyle overloads swap a style's
 * settings in for one paint and put the old values back afterwards.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace FarPoint.Win
{
	/// <summary>
	/// A window that looks and behaves like an element: it has a border, margins, text and a
	/// picture laid out by AlignText, background and foreground pictures, a state (normal,
	/// inverted, inactive) and child elements it paints and hosts. Painting runs in steps that
	/// derived controls override: back color, background image, border, special background, then
	/// text and picture, foreground image, child elements, focus rectangle and special foreground.
	/// </summary>
	[ToolboxItem(false)]
	public class ElementControl : Control, IElement
	{
		private IBorder borderPriv;
		private Image picture;
		private Color transpColor;
		/// <summary>
		/// Per-channel tolerance around PictureTransparencyColor used by PaintPicture when keying
		/// out pixels.
		/// </summary>
		private int tolPriv;
		private int pictMargin;
		private int marginRight;
		private int marginLeft;
		private int marginTop;
		private int marginBottom;
		private Picture foregroundImagePriv;
		private Picture backgroundImagePriv;
		/// <summary>
		/// Null means no font of its own; Font then returns base.Font.
		/// </summary>
		private Font fontPriv;
		/// <summary>
		/// Back and fore colors read by painting and by ShouldSerialize; the public setters also
		/// push them to the base control.
		/// </summary>
		private Color backColorPriv;
		private Color foreColorPriv;
		private HorizontalAlignment halignPriv;
		private VerticalAlignment valignPriv;
		private TextAlign talignPriv;
		private TextOrientation textOrient;
		/// <summary>
		/// Text angle in degrees, handed to DrawRotatedText; 0 after Reset.
		/// </summary>
		private float angle;
		private PictureOrientation pictureOrient;
		private DrawFocusRectangle drawFocusRect;
		private bool wrapPriv;
		private bool canFocusPriv;
		private bool selectablePriv;
		/// <summary>
		/// One-shot flag: when set, the next press or release does not toggle, and each press or
		/// release clears it.
		/// </summary>
		private bool cancelMousePriv;
		private bool redrawPriv = true;
		/// <summary>
		/// Targets told on each State change; CopyFrom merges a source's targets into it without
		/// duplicates.
		/// </summary>
		private ArrayList stateNotifyList = new ArrayList();
		/// <summary>
		/// Child elements drawn by PaintElements; Reset replaces them with an empty collection.
		/// </summary>
		private Elements elements;
		private ElementState elemState;

		/// <summary>
		/// Builds a control with the default element appearance (see Reset).
		/// </summary>
		public ElementControl()
		{
			// Double-buffered user painting done in WM_PAINT only, repainted whole on each resize.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			// Reset is virtual and runs here, before a derived constructor body, so an override
			// must not rely on fields that body sets.
			Reset();
		}

		/// <summary>
		/// Builds a control with the element properties of cloneFrom (an element or element
		/// control); with noParent false it is also put into the same parent.
		/// </summary>
		public ElementControl(object cloneFrom) : this(cloneFrom, false)
		{
		}

		public ElementControl(object cloneFrom, bool noParent) : this()
		{
			// Anything that is not an IElement keeps the defaults from this().
			IElement c = cloneFrom as IElement;
			if (c == null)
			{
				return;
			}
			CopyFrom(c);
			// Placed in the source's parent only when noParent is false and a parent exists; done
			// after CopyFrom so the control arrives with its final bounds.
			if (!noParent && c.Parent != null)
			{
				Parent = c.Parent;
			}
		}

		private void CopyFrom(IElement c)
		{
			// The font is cloned so this control owns its own Font; a null font leaves fontPriv
			// null, so Font follows the ambient font.
			if (c.Font != null)
			{
				fontPriv = (Font)c.Font.Clone();
			}
			backColorPriv = c.BackColor;
			foreColorPriv = c.ForeColor;
			halignPriv = c.AlignHorz;
			valignPriv = c.AlignVert;
			talignPriv = c.AlignText;
			wrapPriv = c.TextWrap;
			textOrient = c.TextOrientation;
			pictureOrient = c.PictureOrientation;
			transpColor = c.PictureTransparencyColor;
			tolPriv = c.PictureTransparencyTolerance;
			pictMargin = c.PictureMargin;
			elemState = c.State;
			canFocusPriv = c.CanFocus;
			Visible = c.Visible;
			base.Enabled = c.Enabled;
			redrawPriv = c.Redraw;
			// Border and picture are assigned as they are, while the foreground and background
			// pictures are wrapped in new Picture objects.
			borderPriv = c.Border;
			picture = c.Picture;
			if (c.ForegroundImage != null)
			{
				foregroundImagePriv = new Picture(c.ForegroundImage);
			}
			if (c.BackgroundImage != null)
			{
				backgroundImagePriv = new Picture(c.BackgroundImage);
			}
			// Merges the source's notify targets, skipping ones already listed, so the copy tells
			// the same targets on its state changes.
			if (c.StateNotifyList != null)
			{
				foreach (object o in c.StateNotifyList)
				{
					if (!stateNotifyList.Contains(o))
					{
						stateNotifyList.Add(o);
					}
				}
			}
			Text = c.Text;
			Name = c.Name;
			Tag = c.Tag;
			marginLeft = c.MarginLeft;
			marginTop = c.MarginTop;
			marginRight = c.MarginRight;
			marginBottom = c.MarginBottom;
			// Bounds comes last; a size change here reaches OnSizeChanged, which repaints.
			Bounds = c.Rectangle;
		}

		/// <summary>
		/// Returns a new control of the same type with the same element properties, not placed in
		/// any parent.
		/// </summary>
		public virtual object Clone()
		{
			// Activator.CreateInstance needs a public parameterless constructor on the runtime
			// type, so derived controls must keep one; that constructor's Reset runs first and
			// CopyFrom then overwrites its values.
			ElementControl clone = (ElementControl)Activator.CreateInstance(GetType());
			clone.CopyFrom(this);
			return clone;
		}

		#region Reset

		/// <summary>
		/// Sets every element property back to its default: control colors and font, centered
		/// text left of the picture, no border, picture or images, normal state, selectable but not
		/// focusable, redraw on.
		/// </summary>
		public virtual void Reset()
		{
			borderPriv = null;
			picture = null;
			transpColor = Color.Empty;
			tolPriv = 0;
			pictMargin = 2;
			marginLeft = marginTop = marginRight = marginBottom = 0;
			foregroundImagePriv = null;
			backgroundImagePriv = null;
			fontPriv = null;
			backColorPriv = SystemColors.Control;
			foreColorPriv = SystemColors.ControlText;
			halignPriv = HorizontalAlignment.Center;
			valignPriv = VerticalAlignment.Center;
			talignPriv = TextAlign.TextRightPictLeft;
			textOrient = TextOrientation.TextHorizontal;
			angle = 0f;
			pictureOrient = PictureOrientation.PictureRotateNone;
			drawFocusRect = DrawFocusRectangle.Default;
			wrapPriv = false;
			selectablePriv = true;
			canFocusPriv = false;
			cancelMousePriv = false;
			redrawPriv = true;
			elemState = ElementState.Normal;
			IsGrayscale = false;
			// Drops the child elements along with everything else; virtual, so a derived control
			// can start with a collection of its own.
			ResetElements();
			// The fields above are set directly and trigger nothing, so one repaint covers them
			// all.
			Invalidate();
		}

		/// <summary>
		/// Replaces the child elements with an empty collection.
		/// </summary>
		protected virtual void ResetElements()
		{
			elements = new Elements();
		}

		public virtual void ResetBorder()
		{
			borderPriv = null;
			// AdjustClientArea repaints, so no Invalidate of its own is needed.
			AdjustClientArea();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual bool ShouldSerializeBorder()
		{
			// The designer writes Border only when one is set, and BackColor and ForeColor only
			// when they differ from the Reset defaults.
			return borderPriv != null;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual bool ShouldSerializeBackColor()
		{
			return backColorPriv != SystemColors.Control;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual bool ShouldSerializeForeColor()
		{
			return foreColorPriv != SystemColors.ControlText;
		}

		public override void ResetBackColor()
		{
			// Goes through the BackColor setter, so the base control and the repaint follow.
			BackColor = SystemColors.Control;
		}

		public override void ResetForeColor()
		{
			ForeColor = SystemColors.ControlText;
		}

		public override void ResetFont()
		{
			// FontPriv also clears base.Font, so Font falls back to the ambient font; FontPriv
			// does not repaint, hence the Invalidate.
			FontPriv = null;
			Invalidate();
		}

		#endregion

		#region Appearance

		/// <summary>
		/// When set, the back color, text color and picture pass through
		/// ElementWindowless.ToGrayscale, and the background and foreground pictures get the flag
		/// when painted.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool IsGrayscale { get; set; }

		[Category("Appearance")]
		[PropertyKey("ElementControl.Border")]
		[TypeConverter(typeof(BorderConverter))]
		public virtual IBorder Border
		{
			get { return borderPriv; }
			set
			{
				// The same border again does nothing; a new one changes the inner area, so
				// AdjustClientArea runs before the repaint.
				if (borderPriv != value)
				{
					borderPriv = value;
					AdjustClientArea();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Stores the border without AdjustClientArea or a repaint, so the caller decides when
		/// those happen; the other Priv properties below work the same way.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual IBorder BorderPriv
		{
			get { return borderPriv; }
			set { borderPriv = value; }
		}

		public override Color BackColor
		{
			get { return backColorPriv; }
			set
			{
				if (backColorPriv != value)
				{
					// The base control gets the color too, so base members and its change event
					// see it; an equal color neither sets nor repaints.
					backColorPriv = value;
					base.BackColor = value;
					Invalidate();
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual Color BackColorPriv
		{
			get { return backColorPriv; }
			set { backColorPriv = value; }
		}

		public override Color ForeColor
		{
			get { return foreColorPriv; }
			set
			{
				if (foreColorPriv != value)
				{
					foreColorPriv = value;
					base.ForeColor = value;
					Invalidate();
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual Color ForeColorPriv
		{
			get { return foreColorPriv; }
			set { foreColorPriv = value; }
		}

		/// <summary>
		/// The font of the element; an unset font follows the control's (ambient) font.
		/// </summary>
		public override Font Font
		{
			// With no font of its own the control shows base.Font, which follows the parent's
			// font.
			get { return fontPriv ?? base.Font; }
			set
			{
				// Unlike the other setters there is no change check, so the same font still
				// repaints; base.Font is kept in step.
				fontPriv = value;
				base.Font = value;
				Invalidate();
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual Font FontPriv
		{
			get { return fontPriv; }
			set
			{
				// Also sets base.Font, without a repaint.
				fontPriv = value;
				base.Font = value;
			}
		}

		/// <summary>
		/// The font text is measured and drawn with.
		/// </summary>
		public virtual Font GetFont()
		{
			Font f = Font;
			// Control.DefaultFont when Font yields null.
			return f ?? Control.DefaultFont;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual string TextPriv
		{
			// The text lives in the base control; SetElementStyle and the layout and paint steps
			// go through this property.
			get { return base.Text; }
			set { base.Text = value; }
		}

		[Category("Appearance"), DefaultValue(HorizontalAlignment.Center)]
		[PropertyKey("ElementControl.AlignHorz")]
		public virtual HorizontalAlignment AlignHorz
		{
			get { return halignPriv; }
			set
			{
				if (halignPriv != value)
				{
					halignPriv = value;
					Invalidate();
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual HorizontalAlignment AlignHorzPriv
		{
			get { return halignPriv; }
			set { halignPriv = value; }
		}

		[Category("Appearance"), DefaultValue(VerticalAlignment.Center)]
		[PropertyKey("ElementControl.AlignVert")]
		public virtual VerticalAlignment AlignVert
		{
			get { return valignPriv; }
			set
			{
				if (valignPriv != value)
				{
					valignPriv = value;
					Invalidate();
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual VerticalAlignment AlignVertPriv
		{
			get { return valignPriv; }
			set { valignPriv = value; }
		}

		[Category("Appearance")]
		[PropertyKey("ElementControl.AlignText")]
		public virtual TextAlign AlignText
		{
			get { return talignPriv; }
			set
			{
				if (talignPriv != value)
				{
					talignPriv = value;
					Invalidate();
				}
			}
		}

		[Category("Appearance"), DefaultValue(false)]
		[PropertyKey("ElementControl.TextWrap")]
		public virtual bool TextWrap
		{
			get { return wrapPriv; }
			set
			{
				if (wrapPriv != value)
				{
					wrapPriv = value;
					Invalidate();
				}
			}
		}

		[Category("Appearance")]
		[PropertyKey("ElementControl.TextOrientation")]
		public virtual TextOrientation TextOrientation
		{
			get { return textOrient; }
			set
			{
				if (textOrient != value)
				{
					textOrient = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Angle of the text in degrees, used with TextOrientation.TextRotateCustom.
		/// </summary>
		[Category("Appearance"), DefaultValue(0f)]
		public virtual float TextRotationAngle
		{
			get { return angle; }
			set
			{
				// Compared exactly as floats, so any different value repaints.
				if (angle != value)
				{
					angle = value;
					Invalidate();
				}
			}
		}

		[Category("Appearance")]
		[PropertyKey("ElementControl.Picture")]
		public virtual Image Picture
		{
			get { return picture; }
			set
			{
				if (picture != value)
				{
					picture = value;
					Invalidate();
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual Image PicturePriv
		{
			get { return picture; }
			set { picture = value; }
		}

		[Category("Appearance")]
		[PropertyKey("ElementControl.PictureOrientation")]
		public virtual PictureOrientation PictureOrientation
		{
			get { return pictureOrient; }
			set
			{
				if (pictureOrient != value)
				{
					pictureOrient = value;
					Invalidate();
				}
			}
		}

		[Category("Appearance")]
		[PropertyKey("ElementControl.PictureTransparencyColor")]
		public virtual Color PictureTransparencyColor
		{
			get { return transpColor; }
			set
			{
				if (transpColor != value)
				{
					transpColor = value;
					Invalidate();
				}
			}
		}

		[Category("Appearance"), DefaultValue(0)]
		public virtual int PictureTransparencyTolerance
		{
			get { return tolPriv; }
			set
			{
				if (tolPriv != value)
				{
					tolPriv = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gap between the picture and the text.
		/// </summary>
		[Category("Appearance"), DefaultValue(2)]
		[PropertyKey("ElementControl.PictureMargin")]
		public virtual int PictureMargin
		{
			get { return pictMargin; }
			set
			{
				if (pictMargin != value)
				{
					pictMargin = value;
					Invalidate();
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual int PictureMarginPriv
		{
			get { return pictMargin; }
			set { pictMargin = value; }
		}

		/// <summary>
		/// A picture drawn over the text and picture.
		/// </summary>
		[Category("Appearance")]
		[TypeConverter(typeof(FpImageConverter))]
		public virtual Picture ForegroundImage
		{
			get { return foregroundImagePriv; }
			set
			{
				if (foregroundImagePriv != value)
				{
					foregroundImagePriv = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// A picture drawn under the text and picture, over the back color.
		/// </summary>
		[Category("Appearance")]
		[TypeConverter(typeof(FpImageConverter))]
		public new virtual Picture BackgroundImage
		{
			get { return backgroundImagePriv; }
			set
			{
				if (backgroundImagePriv != value)
				{
					backgroundImagePriv = value;
					Invalidate();
				}
			}
		}

		[Category("Layout"), DefaultValue(0)]
		public virtual int MarginLeft
		{
			get { return marginLeft; }
			set
			{
				// A margin change alters the inner area, so it goes through AdjustClientArea,
				// which repaints.
				if (marginLeft != value)
				{
					marginLeft = value;
					AdjustClientArea();
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual int MarginLeftPriv
		{
			get { return marginLeft; }
			set { marginLeft = value; }
		}

		[Category("Layout"), DefaultValue(0)]
		public virtual int MarginTop
		{
			get { return marginTop; }
			set
			{
				if (marginTop != value)
				{
					marginTop = value;
					AdjustClientArea();
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual int MarginTopPriv
		{
			get { return marginTop; }
			set { marginTop = value; }
		}

		[Category("Layout"), DefaultValue(0)]
		public virtual int MarginRight
		{
			get { return marginRight; }
			set
			{
				if (marginRight != value)
				{
					marginRight = value;
					AdjustClientArea();
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual int MarginRightPriv
		{
			get { return marginRight; }
			set { marginRight = value; }
		}

		[Category("Layout"), DefaultValue(0)]
		public virtual int MarginBottom
		{
			get { return marginBottom; }
			set
			{
				if (marginBottom != value)
				{
					marginBottom = value;
					AdjustClientArea();
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual int MarginBottomPriv
		{
			get { return marginBottom; }
			set { marginBottom = value; }
		}

		[Category("Appearance"), DefaultValue(DrawFocusRectangle.Default)]
		public virtual DrawFocusRectangle DrawFocusRectangle
		{
			get { return drawFocusRect; }
			set
			{
				if (drawFocusRect != value)
				{
					drawFocusRect = value;
					Invalidate();
				}
			}
		}

		#endregion

		#region Behavior and state

		/// <summary>
		/// Whether the control reacts to the mouse (toggling its state).
		/// </summary>
		[Category("Behavior"), DefaultValue(true)]
		public virtual bool Selectable
		{
			get { return selectablePriv; }
			set
			{
				selectablePriv = value;
				// Windows Forms treats the control as selectable only while both Selectable and
				// CanFocus are true; for example Selectable true with CanFocus false clears
				// ControlStyles.Selectable.
				SetStyle(ControlStyles.Selectable, selectablePriv && canFocusPriv);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual bool SelectablePriv
		{
			get { return selectablePriv; }
			// Stores the flag without updating ControlStyles.Selectable.
			set { selectablePriv = value; }
		}

		/// <summary>
		/// Whether the control takes the focus.
		/// </summary>
		[Category("Behavior"), DefaultValue(false)]
		public new virtual bool CanFocus
		{
			get { return canFocusPriv; }
			set
			{
				canFocusPriv = value;
				// Same rule as Selectable: the style is on only when both flags are true.
				SetStyle(ControlStyles.Selectable, selectablePriv && canFocusPriv);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual bool CanFocusPriv
		{
			get { return canFocusPriv; }
			// Stores the flag without updating ControlStyles.Selectable.
			set { canFocusPriv = value; }
		}

		public new virtual bool Enabled
		{
			get { return base.Enabled; }
			set { base.Enabled = value; }
		}

		/// <summary>
		/// When set, the next mouse press or release does not toggle the state.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool CancelMouse
		{
			get { return cancelMousePriv; }
			set { cancelMousePriv = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual ElementState State
		{
			get { return elemState; }
			set
			{
				if (elemState != value)
				{
					// Assigned before notifying, so each target reads the new State; the same
					// state again does nothing.
					elemState = value;
					NotifyState();
					Invalidate();
				}
			}
		}

		public virtual void SetState(ElementState eState)
		{
			State = eState;
		}

		/// <summary>
		/// Switches between Normal and Inverted; an Inactive control is not changed.
		/// </summary>
		public virtual void ToggleState()
		{
			// Normal becomes Inverted and Inverted becomes Normal, each through SetState so
			// targets are told; Inactive stays as it is.
			if (elemState == ElementState.Inverted)
			{
				SetState(ElementState.Normal);
			}
			else if (elemState == ElementState.Normal)
			{
				SetState(ElementState.Inverted);
			}
		}

		private void NotifyState()
		{
			// Walks a copy, so a target may add or remove entries while being told; entries that
			// are not IStateNotify are skipped.
			foreach (object o in new ArrayList(stateNotifyList))
			{
				IStateNotify notify = o as IStateNotify;
				if (notify != null)
				{
					notify.StateNotify(this);
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual ArrayList StateNotifyList
		{
			get { return stateNotifyList; }
		}

		public virtual void AddStateNotify(IStateNotify target)
		{
			// Adding the same target twice keeps one entry, so it is told once per change.
			if (!stateNotifyList.Contains(target))
			{
				stateNotifyList.Add(target);
			}
		}

		public virtual void RemoveStateNotify(IStateNotify target)
		{
			// Removing a target that is not listed does nothing.
			stateNotifyList.Remove(target);
		}

		/// <summary>
		/// Whether the control paints; turning it back on repaints.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool Redraw
		{
			get { return redrawPriv; }
			// Always refreshes, so turning Redraw on repaints the control and its children, and
			// turning it off repaints nothing.
			set { SetRedraw(value, true); }
		}

		public virtual void SetRedraw(bool redraw, bool refresh)
		{
			redrawPriv = redraw;
			// refresh false turns drawing back on without a repaint; Invalidate(true) includes
			// child controls.
			if (redraw && refresh)
			{
				Invalidate(true);
			}
		}

		/// <summary>
		/// The child elements hosted and painted by this control.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual Elements Elements
		{
			get { return elements; }
			// The setter replaces the collection without a repaint.
			set { elements = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual Elements ElementsPriv
		{
			get { return elements; }
			set { elements = value; }
		}

		/// <summary>
		/// The bounds of the control in its parent.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual Rectangle Rectangle
		{
			get { return Bounds; }
		}

		#endregion

		#region Layout

		/// <summary>
		/// The area inside the border and the margins.
		/// </summary>
		public virtual Rectangle GetClientRectangle()
		{
			return GetClientRectangle(ClientRectangle);
		}

		public virtual Rectangle GetClientRectangle(Rectangle rectInput)
		{
			// Example: rectInput (0, 0, 100, 40), a border inset of 2 on each side and margins of
			// 3 left and right, 1 top and bottom give (5, 3, 90, 34); insets and margins larger
			// than the size give zero or negative width or height, and OnPaint then skips its
			// steps.
			Rectangle retval = rectInput;
			if (borderPriv != null)
			{
				Inset inset = borderPriv.Inset;
				retval.X += inset.Left;
				retval.Y += inset.Top;
				retval.Width -= inset.Left + inset.Right;
				retval.Height -= inset.Top + inset.Bottom;
			}
			retval.X += marginLeft;
			retval.Y += marginTop;
			retval.Width -= marginLeft + marginRight;
			retval.Height -= marginTop + marginBottom;
			return retval;
		}

		/// <summary>
		/// Lays out what the control holds after its size, border or margins changed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void AdjustClientArea()
		{
			// Only repaints here.
			Invalidate();
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void AdjustStringFormat(ref StringFormat fmt)
		{
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			Invalidate();
		}

		#endregion

		#region Painting

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// The base background runs only for a back color below full alpha (Transparent has
			// alpha 0), so something lies under it; an opaque color is filled wholly by
			// PaintBackColor.
			if (BackColorPriv == Color.Transparent || BackColorPriv.A < 255)
			{
				base.OnPaintBackground(e);
			}
			OnPaintBackground(e.Graphics, ClientRectangle);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			OnPaint(e.Graphics, ClientRectangle);
			// The element steps paint before base.OnPaint raises Paint, so handlers draw on top.
			base.OnPaint(e);
		}

		/// <summary>
		/// Paints back color, background image, border and special background in rectInput.
		/// </summary>
		public virtual void OnPaintBackground(Graphics g, Rectangle rectInput)
		{
			if (Visible && redrawPriv)
			{
				// Each later step draws over the earlier ones, and all use the full rectInput, the
				// border area included.
				PaintBackColor(g, rectInput);
				PaintBackgroundImage(g, rectInput);
				PaintBorder(g, rectInput);
				PaintSpecialBackground(g, rectInput);
			}
		}

		/// <summary>
		/// Paints text and picture, foreground image, child elements, focus rectangle and special
		/// foreground inside the border and margins of rectInput.
		/// </summary>
		public virtual void OnPaint(Graphics g, Rectangle rectInput)
		{
			if (Visible && redrawPriv)
			{
				Rectangle rect = GetClientRectangle(rectInput);
				// Nothing in front is drawn when the border and margins leave no area.
				if (rect.Width > 0 && rect.Height > 0)
				{
					// Picture and text first, then the foreground image over them, the child
					// elements, the focus rectangle and last the special foreground.
					PaintTextAndPicture(g, rect);
					PaintForegroundImage(g, rect);
					PaintElements(g, rect);
					PaintFocusRectangle(g, rect);
					PaintSpecialForeground(g, rect);
				}
			}
		}

		/// <summary>
		/// Paints the background with the set properties of overrideStyle applied for the
		/// painting only.
		/// </summary>
		public virtual void OnPaintBackground(Graphics g, Rectangle rectInput, ElementStyle overrideStyle)
		{
			// The anonymous method captures g and rectInput and runs once the style's values are
			// in place.
			WithStyle(overrideStyle, delegate { OnPaintBackground(g, rectInput); });
		}

		public virtual void OnPaint(Graphics g, Rectangle rectInput, ElementStyle overrideStyle)
		{
			WithStyle(overrideStyle, delegate { OnPaint(g, rectInput); });
		}

		private void WithStyle(ElementStyle style, Action paint)
		{
			// A null style paints with the control's own values.
			if (style == null)
			{
				paint();
				return;
			}
			// Shallow copy taken only to remember the field values the style may change.
			object saved = MemberwiseClone();
			bool redraw = redrawPriv;
			// Redraw is off while the style is taken, so SetElementStyle skips its Invalidate; it
			// is back on before painting, so the paint steps do not skip.
			redrawPriv = false;
			try
			{
				SetElementStyle(style);
				redrawPriv = redraw;
				paint();
			}
			finally
			{
				// Runs even if painting throws, putting the remembered values back so the style
				// lasts for this paint only; Redraw gets the value it had before the call.
				ElementControl before = (ElementControl)saved;
				borderPriv = before.borderPriv;
				picture = before.picture;
				transpColor = before.transpColor;
				pictMargin = before.pictMargin;
				marginLeft = before.marginLeft;
				marginTop = before.marginTop;
				marginRight = before.marginRight;
				marginBottom = before.marginBottom;
				foregroundImagePriv = before.foregroundImagePriv;
				backgroundImagePriv = before.backgroundImagePriv;
				fontPriv = before.fontPriv;
				backColorPriv = before.backColorPriv;
				foreColorPriv = before.foreColorPriv;
				halignPriv = before.halignPriv;
				valignPriv = before.valignPriv;
				talignPriv = before.talignPriv;
				textOrient = before.textOrient;
				pictureOrient = before.pictureOrient;
				canFocusPriv = before.canFocusPriv;
				redrawPriv = redraw;
			}
		}

		/// <summary>
		/// Takes the properties the style sets (font, colors, alignments, orientations, picture
		/// settings, border, images, text, margins, focus, visibility, enabling).
		/// </summary>
		public virtual void SetElementStyle(ElementStyle style)
		{
			// Only properties the style marks as set are taken, the rest keep the control's
			// values; font, picture and both images are cloned, so the control owns its copies.
			if (style.IsFontSet())
			{
				FontPriv = (Font)style.Font.Clone();
			}
			if (style.IsBackColorSet())
			{
				backColorPriv = style.BackColor;
			}
			if (style.IsForeColorSet())
			{
				foreColorPriv = style.ForeColor;
			}
			if (style.IsAlignHorzSet())
			{
				halignPriv = style.AlignHorz;
			}
			if (style.IsAlignVertSet())
			{
				valignPriv = style.AlignVert;
			}
			if (style.IsAlignTextSet())
			{
				talignPriv = style.AlignText;
			}
			if (style.IsTextOrientationSet())
			{
				textOrient = style.TextOrientation;
			}
			if (style.IsPictureOrientationSet())
			{
				pictureOrient = style.PictureOrientation;
			}
			if (style.IsPictureTransparencyColorSet())
			{
				transpColor = style.PictureTransparencyColor;
			}
			if (style.IsCanFocusSet())
			{
				canFocusPriv = style.CanFocus;
			}
			if (style.IsVisibleSet())
			{
				// Visible and Enabled go through the base control.
				Visible = style.Visible;
			}
			if (style.IsEnabledSet())
			{
				base.Enabled = style.Enabled;
			}
			if (style.IsBorderSet())
			{
				borderPriv = style.Border;
			}
			if (style.IsPictureSet())
			{
				picture = (Image)style.Picture.Clone();
			}
			if (style.IsPictureMarginSet())
			{
				pictMargin = style.PictureMargin;
			}
			if (style.IsForegroundImageSet())
			{
				foregroundImagePriv = (Picture)style.ForegroundImage.Clone();
			}
			if (style.IsBackgroundImageSet())
			{
				backgroundImagePriv = (Picture)style.BackgroundImage.Clone();
			}
			if (style.IsTextSet())
			{
				// Text goes through TextPriv, that is base.Text.
				TextPriv = style.Text;
			}
			if (style.IsMarginRightSet())
			{
				marginRight = style.MarginRight;
			}
			if (style.IsMarginLeftSet())
			{
				marginLeft = style.MarginLeft;
			}
			if (style.IsMarginTopSet())
			{
				marginTop = style.MarginTop;
			}
			if (style.IsMarginBottomSet())
			{
				marginBottom = style.MarginBottom;
			}
			// No repaint while Redraw is off, as during WithStyle.
			if (redrawPriv)
			{
				Invalidate();
			}
		}

		/// <summary>
		/// The control itself, as the window of this element.
		/// </summary>
		public virtual object GetControl()
		{
			return this;
		}

		protected virtual void PaintBackColor(Graphics g, Rectangle r)
		{
			Color cUse = IsGrayscale ? ElementWindowless.ToGrayscale(backColorPriv) : backColorPriv;
			// Alpha 0 paints nothing, leaving whatever the base background step drew.
			if (cUse.A == 0)
			{
				return;
			}
			if (elemState == ElementState.Inactive)
			{
				// Inactive paints a diagonal hatch of GrayText lines over the back color; when the
				// back color is GrayText itself the lines use the control color so they stay
				// visible.
				Color checkerColor = cUse != SystemColors.GrayText ? SystemColors.GrayText : SystemColors.Control;
				using (HatchBrush brush = new HatchBrush(HatchStyle.LightUpwardDiagonal, checkerColor, cUse))
				{
					g.FillRectangle(brush, r);
				}
			}
			else
			{
				using (SolidBrush brush = new SolidBrush(cUse))
				{
					g.FillRectangle(brush, r);
				}
			}
		}

		protected virtual void PaintBackgroundImage(Graphics g, Rectangle r)
		{
			if (backgroundImagePriv != null && backgroundImagePriv.Image != null)
			{
				backgroundImagePriv.Paint(g, r.X, r.Y, r.Width, r.Height, IsGrayscale);
			}
		}

		/// <summary>
		/// Paints the border; an inverted control with a bevel border paints the opposite bevel,
		/// so it looks pressed.
		/// </summary>
		protected virtual void PaintBorder(Graphics g, Rectangle r)
		{
			if (borderPriv == null)
			{
				return;
			}
			// An Inverted control with a Lowered bevel paints it raised, and any other bevel type
			// lowered, so it looks pressed; other borders and other states paint as they are.
			BevelBorder bevel = borderPriv as BevelBorder;
			if (elemState == ElementState.Inverted && bevel != null)
			{
				if (bevel.Type == BevelBorderType.Lowered)
				{
					bevel.PaintRaised(g, r.X, r.Y, r.Width, r.Height);
				}
				else
				{
					bevel.PaintLowered(g, r.X, r.Y, r.Width, r.Height);
				}
			}
			else
			{
				borderPriv.Paint(g, r.X, r.Y, r.Width, r.Height);
			}
		}

		protected virtual void PaintSpecialBackground(Graphics g, Rectangle r)
		{
		}

		protected virtual void PaintSpecialForeground(Graphics g, Rectangle r)
		{
		}

		protected virtual void PaintForegroundImage(Graphics g, Rectangle r)
		{
			if (foregroundImagePriv != null && foregroundImagePriv.Image != null)
			{
				foregroundImagePriv.Paint(g, r.X, r.Y, r.Width, r.Height, IsGrayscale);
			}
		}

		/// <summary>
		/// Paints the visible windowless child elements in their own rectangles.
		/// </summary>
		protected virtual void PaintElements(Graphics g, Rectangle r)
		{
			if (elements == null)
			{
				return;
			}
			// Only ElementWindowless children that are visible and have non-zero width and height
			// are painted, in list order, background then foreground, each at its own Rectangle
			// rather than within r.
			foreach (object o in elements)
			{
				ElementWindowless child = o as ElementWindowless;
				if (child != null && child.Visible)
				{
					Rectangle rectChild = child.Rectangle;
					if (rectChild.Width != 0 && rectChild.Height != 0)
					{
						child.OnPaintBackground(g, rectChild);
						child.OnPaint(g, rectChild);
					}
				}
			}
		}

		/// <summary>
		/// Draws a dotted rectangle where DrawFocusRectangle says while the control has the focus.
		/// </summary>
		protected virtual void PaintFocusRectangle(Graphics g, Rectangle r)
		{
			// Drawn only when CanFocus is on, the control has the focus and the setting is not
			// None.
			if (!canFocusPriv || !Focused || drawFocusRect == DrawFocusRectangle.None)
			{
				return;
			}
			Rectangle rPict = Rectangle.Empty;
			Rectangle rText = Rectangle.Empty;
			// Lays out text and picture again to find where they are.
			GetTextAndPictureRectangles(g, r, ref rPict, ref rText);
			// A one-pixel dotted pen in the highlight color.
			using (Pen p = new Pen(SystemColors.Highlight, 1))
			{
				p.DashStyle = DashStyle.Dot;
				Rectangle focus;
				switch (drawFocusRect)
				{
					case DrawFocusRectangle.AroundPicture:
						focus = rPict;
						focus.Inflate(1, 1);
						break;
					case DrawFocusRectangle.AroundText:
						focus = rText;
						focus.Inflate(1, 1);
						break;
					case DrawFocusRectangle.AroundTextAndPicture:
						focus = Rectangle.Union(rPict, rText);
						focus.Inflate(1, 1);
						break;
					// Default and AroundEdge both draw r shrunk by one pixel on each side; the
					// other cases grow their area by one pixel on each side.
					default:
						focus = r;
						focus.Inflate(-1, -1);
						break;
				}
				g.DrawRectangle(p, focus.X, focus.Y, focus.Width, focus.Height);
			}
		}

		/// <summary>
		/// Layout first, then the picture, then the text over it.
		/// </summary>
		protected virtual void PaintTextAndPicture(Graphics g, Rectangle r)
		{
			Rectangle rPict = Rectangle.Empty;
			Rectangle rText = Rectangle.Empty;
			GetTextAndPictureRectangles(g, r, ref rPict, ref rText);
			PaintPicture(g, rPict);
			PaintText(g, rText);
		}

		/// <summary>
		/// Places text and picture side by side or stacked as AlignText says, then aligns the
		/// pair in r by AlignHorz and AlignVert; both results are clipped to r.
		/// </summary>
		protected virtual void GetTextAndPictureRectangles(Graphics g, Rectangle r, ref Rectangle rPict, ref Rectangle rText)
		{
			// Uses the control's own text, base.Text.
			GetTextAndPictureRectangles(g, r, ref rPict, ref rText, TextPriv);
		}

		/// <summary>
		/// Lays out as the four-argument form does, for the given text instead of the control's.
		/// </summary>
		protected virtual void GetTextAndPictureRectangles(Graphics g, Rectangle r, ref Rectangle rPict, ref Rectangle rText, string text)
		{
			int pictWidth = 0;
			int pictHeight = 0;
			int textWidth = 0;
			int textHeight = 0;
			// The gap counts only when there is a picture, so text alone is not pushed aside.
			int gap = (picture != null) ? pictMargin : 0;

			if (!string.IsNullOrEmpty(text))
			{
				StringFormat sf = new StringFormat();
				AdjustStringFormat(ref sf);
				// Text is measured rotated and wrapped as it will be drawn, with the hotkey prefix
				// from AdjustStringFormat, and rounded up to whole pixels.
				SizeF textSize = ElementWindowless.GetRotatedTextSize(g, text, GetFont(), r, textOrient, wrapPriv, sf.HotkeyPrefix, StringTrimming.Character);
				textWidth = (int)Math.Ceiling(textSize.Width);
				textHeight = (int)Math.Ceiling(textSize.Height);
				sf.Dispose();
			}
			if (picture != null)
			{
				// A quarter turn swaps the picture's width and height.
				bool quarterTurn = pictureOrient == PictureOrientation.PictureRotate90 || pictureOrient == PictureOrientation.PictureRotate270;
				pictWidth = quarterTurn ? picture.Height : picture.Width;
				pictHeight = quarterTurn ? picture.Width : picture.Height;
			}

			rPict = new Rectangle(r.X, r.Y, pictWidth, pictHeight);
			rText = new Rectangle(r.X, r.Y, textWidth, textHeight);
			int combinedWidth;
			int combinedHeight;
			// Default (TextRightPictLeft) example: r (0, 0, 100, 40), a 16x16 picture, gap 2 and
			// text 50x13 give rPict (0, 0, 16, 16) and rText (18, 1, 50, 13) before alignment, the
			// pair being 68x16.
			switch (talignPriv)
			{
				case TextAlign.TextLeftPictRight:
					rPict.X = rText.X + textWidth + gap;
					combinedWidth = textWidth + pictWidth + gap;
					combinedHeight = Math.Max(pictHeight, textHeight);
					rPict.Y += (combinedHeight - pictHeight) / 2;
					rText.Y += (combinedHeight - textHeight) / 2;
					break;
				case TextAlign.TextTopPictBottom:
					rPict.Y = rText.Y + textHeight + gap;
					combinedWidth = Math.Max(pictWidth, textWidth);
					combinedHeight = textHeight + pictHeight + gap;
					rPict.X += (combinedWidth - pictWidth) / 2;
					rText.X += (combinedWidth - textWidth) / 2;
					break;
				case TextAlign.TextBottomPictTop:
					rText.Y = rPict.Y + pictHeight + gap;
					combinedWidth = Math.Max(pictWidth, textWidth);
					combinedHeight = textHeight + pictHeight + gap;
					rPict.X += (combinedWidth - pictWidth) / 2;
					rText.X += (combinedWidth - textWidth) / 2;
					break;
				default:
					rText.X = rPict.X + pictWidth + gap;
					combinedWidth = textWidth + pictWidth + gap;
					combinedHeight = Math.Max(pictHeight, textHeight);
					rPict.Y += (combinedHeight - pictHeight) / 2;
					rText.Y += (combinedHeight - textHeight) / 2;
					break;
			}

			int dx = 0;
			// Centering the example gives dx = (100 - 68) / 2 = 16 and dy = (40 - 16) / 2 = 12, so
			// rPict (16, 12, 16, 16) and rText (34, 13, 50, 13); Left and Top keep an offset of 0,
			// and a pair larger than r gets a negative offset.
			if (halignPriv == HorizontalAlignment.Center)
			{
				dx = (r.Width - combinedWidth) / 2;
			}
			else if (halignPriv == HorizontalAlignment.Right)
			{
				dx = r.Width - combinedWidth;
			}
			int dy = 0;
			if (valignPriv == VerticalAlignment.Center)
			{
				dy = (r.Height - combinedHeight) / 2;
			}
			else if (valignPriv == VerticalAlignment.Bottom)
			{
				dy = r.Height - combinedHeight;
			}
			rPict.Offset(dx, dy);
			rText.Offset(dx, dy);
			// Clipping keeps both inside r; a part wholly outside becomes an empty rectangle,
			// which the paint steps skip.
			rPict = Rectangle.Intersect(r, rPict);
			rText = Rectangle.Intersect(r, rText);
		}

		protected virtual void PaintText(Graphics g, Rectangle rText)
		{
			string text = TextPriv;
			if (string.IsNullOrEmpty(text) || rText.Width <= 0 || rText.Height <= 0)
			{
				return;
			}
			StringFormat sf = new StringFormat();
			AdjustStringFormat(ref sf);
			Color cUse = IsGrayscale ? ElementWindowless.ToGrayscale(foreColorPriv) : foreColorPriv;
			// Inactive or disabled text is always GrayText, whatever ForeColor and IsGrayscale
			// say.
			if (elemState == ElementState.Inactive || !Enabled)
			{
				cUse = SystemColors.GrayText;
			}
			// The hotkey prefix and trimming come from AdjustStringFormat, and right-to-left
			// follows the control's RightToLeft.
			ElementWindowless.DrawRotatedText(g, text, GetFont(), cUse, rText, halignPriv, valignPriv, textOrient, wrapPriv, false, sf.HotkeyPrefix, sf.Trimming, rText.Height, true, angle, RightToLeft == RightToLeft.Yes);
			sf.Dispose();
		}

		/// <summary>
		/// Draws the picture turned by PictureOrientation, keying out PictureTransparencyColor
		/// (with the tolerance on each channel).
		/// </summary>
		protected virtual void PaintPicture(Graphics g, Rectangle rPict)
		{
			// No picture, or a rectangle clipped away by layout, draws nothing.
			if (picture == null || rPict.Width <= 0 || rPict.Height <= 0)
			{
				return;
			}
			using (ImageAttributes ia = new ImageAttributes())
			{
				// Color.Empty means no keying.
				if (transpColor != Color.Empty)
				{
					// Example: color (250, 0, 0) with tolerance 10 keys out (240, 0, 0) through
					// (255, 10, 10); each bound is clamped to 0..255.
					Color lower = Color.FromArgb(Math.Max(transpColor.R - tolPriv, 0), Math.Max(transpColor.G - tolPriv, 0), Math.Max(transpColor.B - tolPriv, 0));
					Color upper = Color.FromArgb(Math.Min(transpColor.R + tolPriv, 255), Math.Min(transpColor.G + tolPriv, 255), Math.Min(transpColor.B + tolPriv, 255));
					ia.SetColorKey(lower, upper);
				}
				Image image = IsGrayscale ? ElementWindowless.ToGrayscale(picture) : picture;
				// The graphics state is saved so the rotation does not carry into later paint
				// steps.
				GraphicsState saved = g.Save();
				try
				{
					float turn = 0f;
					switch (pictureOrient)
					{
						case PictureOrientation.PictureRotate90:
							turn = 90f;
							break;
						case PictureOrientation.PictureRotate180:
							turn = 180f;
							break;
						case PictureOrientation.PictureRotate270:
							turn = 270f;
							break;
					}
					Rectangle dest = rPict;
					if (turn != 0f)
					{
						// Rotates about the centre of rPict.
						g.TranslateTransform(rPict.X + rPict.Width / 2f, rPict.Y + rPict.Height / 2f);
						g.RotateTransform(turn);
						// rPict already has the turned size, so for 90 and 270 the destination
						// swaps sides: a 16x32 rPict gives dest (-16, -8, 32, 16), which after the
						// turn covers the 16x32 area.
						bool quarterTurn = turn != 180f;
						int w = quarterTurn ? rPict.Height : rPict.Width;
						int h = quarterTurn ? rPict.Width : rPict.Height;
						dest = new Rectangle(-w / 2, -h / 2, w, h);
					}
					// The whole image is drawn scaled to dest, with the color key applied.
					g.DrawImage(image, dest, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, ia);
				}
				finally
				{
					g.Restore(saved);
					// A grayscale copy made for this paint is disposed; the control's own picture
					// is not.
					if (!ReferenceEquals(image, picture))
					{
						image.Dispose();
					}
				}
			}
		}

		#endregion

		#region Mouse and focus

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			ProcessMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			ProcessMouseUp(e);
		}

		/// <summary>
		/// A left press toggles the state of a selectable control unless CancelMouse was set;
		/// CancelMouse holds for one press or release only.
		/// </summary>
		protected virtual void ProcessMouseDown(MouseEventArgs e)
		{
			// With both press and release toggling, a left click goes Normal, then Inverted while
			// held, then Normal on release.
			if (!cancelMousePriv && selectablePriv && e.Button == MouseButtons.Left)
			{
				ToggleState();
			}
			// Cleared after any press, whichever button, so CancelMouse covers only the next one.
			cancelMousePriv = false;
		}

		protected virtual void ProcessMouseUp(MouseEventArgs e)
		{
			if (!cancelMousePriv && selectablePriv && e.Button == MouseButtons.Left)
			{
				ToggleState();
			}
			cancelMousePriv = false;
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			// Repaints so the focus rectangle appears or goes.
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		/// <summary>
		/// Takes the focus when giveFocus is set; a window cannot give its focus away, so false
		/// does nothing.
		/// </summary>
		public virtual void Focus(bool giveFocus)
		{
			if (giveFocus)
			{
				Focus();
			}
		}

		/// <summary>
		/// Raises GotFocus without repainting.
		/// </summary>
		protected virtual void OnGotFocusNoRefresh(EventArgs e)
		{
			// Skips this class's override and its Invalidate; base.OnGotFocus still raises
			// GotFocus.
			base.OnGotFocus(e);
		}

		/// <summary>
		/// Raises LostFocus without repainting.
		/// </summary>
		protected virtual void OnLostFocusNoRefresh(EventArgs e)
		{
			base.OnLostFocus(e);
		}

		#endregion
	}
}
