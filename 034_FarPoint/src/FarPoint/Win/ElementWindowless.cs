using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;
using System.Collections;

namespace FarPoint.Win
{
    // Element
    // the base class for the element hierarchy

	/// <summary>
	/// A class that represents an element and its functionality.
	/// </summary>
	/// <remarks>
	/// An element is similar to a control. Elements are not controls, per se, because they are not standalone objects -- 
	/// an element must be part of a control.
	/// </remarks>
	/// <seealso cref="IElement">IElement Interface</seealso>
	[Serializable]
    public partial class ElementWindowless : IElement, ISerializeSupport
    {
        protected const int PICTURE_MARGIN_DEFAULT = 2;
        protected static Color BACK_COLOR_DEFAULT = SystemColors.Control;
        protected static Color FORE_COLOR_DEFAULT = SystemColors.ControlText;
        public static readonly string DYNAMICNAME = "{Dynamic Name}";

        private IBorder borderPriv;
        private Image picture;
        private Color transpColor;
        private int tolPriv;
        private int pictMargin;
        private int marginRight;
        private int marginLeft;
        private int marginTop;
        private int marginBottom;
        private Picture foregroundImagePriv;
        private Picture backgroundImagePriv;
        private Font font;
        private Color backColor;
        private Color foreColor;
        private HorizontalAlignment halignPriv;
        private VerticalAlignment valignPriv;
        private TextAlign talignPriv;
        private TextOrientation textOrient;
        private PictureOrientation pictureOrient;
        private DrawFocusRectangle drawFocusRect;
        private string textPriv;
        private bool wrapPriv;
        private bool visiblePriv;
        private bool enabledPriv;
        private bool canFocusPriv;
        private bool selectablePriv;
        private object tag;
        private float angle;
        private string namePriv;
        private bool cancelMousePriv;
        private bool focused;
        private bool rightToLeft;
        private RectangleF r;
        [NonSerialized]
        private Control parentPriv;
        private bool redrawPriv;
        private bool paintingPriv;
        private ArrayList stateNotifyList;
        private Elements elements;
        private ElementState elemState;
        private bool handlersAdded;

        internal static System.Reflection.MethodInfo measureTextMethod;
        internal static System.Reflection.MethodInfo measureTextSizeMethod;
        internal static System.Reflection.MethodInfo drawTextMethod;
        internal static System.Reflection.MethodInfo drawTextColorMethod;

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsGrayscale { get; set; } = false;

        /// Gets a value indicating whether this system will use TextRenderer or Graphics routines to render text.
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static bool UsingTextRenderer
        {
            // True only when TextHelper has a draw method, which depends on the static constructor
            // having bound the helper assembly.
            get { return FarPoint.Win.Text.TextHelper.DrawMethod != null; }
        }

        static ElementWindowless()
        {
            // The TextRenderer lookup only checks that the Windows Forms assembly exposes the
            // type; the helper assembly is then loaded by a name built from this assembly's own
            // version and a fixed public key token.
            Type textRendererType = typeof(System.Windows.Forms.Form).Assembly.GetType("System.Windows.Forms.TextRenderer");
            if (textRendererType != null)
            {
                System.Reflection.Assembly rendererAssembly = null;
                try
                {
                    string publicKeyToken = "327c3516b1b18457";
                    string version = typeof(ElementWindowless).Assembly.GetName().Version.ToString();
                    string assemblyName = string.Format("FarPoint.Win.TextRenderer, Version={0}, Culture=neutral, PublicKeyToken={1}", version, publicKeyToken);
                    rendererAssembly = System.Reflection.Assembly.Load(assemblyName);
                }
                catch
                {
                }
                if (rendererAssembly != null)
                {
                    Type rendererType = rendererAssembly.GetType("FarPoint.Win.TextRenderer.TextRenderer");
                    System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod;
                    // Each GetMethod asks for an exact parameter list, so a signature mismatch in
                    // the helper leaves that slot null rather than throwing.
                    FarPoint.Win.Text.TextHelper.GdiMeasure = rendererType.GetMethod("MeasureText", flags, null, new Type[] { typeof(Graphics), typeof(string), typeof(Font) }, null);
                    FarPoint.Win.Text.TextHelper.GdiMeasureSize = rendererType.GetMethod("MeasureText", flags, null, new Type[] { typeof(Graphics), typeof(string), typeof(Font), typeof(Size), typeof(int) }, null);
                    FarPoint.Win.Text.TextHelper.GdiDraw = rendererType.GetMethod("DrawText", flags, null, new Type[] { typeof(Graphics), typeof(string), typeof(Font), typeof(Rectangle), typeof(Color), typeof(int) }, null);
                    FarPoint.Win.Text.TextHelper.GdiDrawBitmap = rendererType.GetMethod("DrawText", flags, null, new Type[] { typeof(Graphics), typeof(string), typeof(Font), typeof(Rectangle), typeof(Color), typeof(Color), typeof(int) }, null);
                }
            }
        }

        /// <summary>
        /// Constructs a ElementWindowless object with default properties. <see cref="Reset"/>
        /// </summary>
        public ElementWindowless()
        {
            Reset();
        }


        /// <summary>
        /// Constructor that copies properties from a 
        /// <see cref="IElement"/> object to a new ElementWindowless object.
        /// </summary>
        /// <param name="cloneFrom"></param>
        public ElementWindowless(object cloneFrom) : this()
        {
            // A null or non-IElement source leaves the defaults applied by this() in place, so the
            // result equals a fresh element.
            if (cloneFrom == null || !(cloneFrom is IElement))
            {
                return;
            }
            IElement c = (IElement)cloneFrom;

            if (c.Font != null)
            {
                // A new Font is built from family, size and style rather than shared, so disposing
                // the source font cannot affect this element.
                font = new Font(c.Font.FontFamily, c.Font.Size, c.Font.Style);
            }
            backColor = c.BackColor;
            foreColor = c.ForeColor;
            halignPriv = c.AlignHorz;
            valignPriv = c.AlignVert;
            talignPriv = c.AlignText;

            wrapPriv = c.TextWrap;
            textOrient = c.TextOrientation;
            pictureOrient = c.PictureOrientation;

            transpColor = c.PictureTransparencyColor;
            tolPriv = c.PictureTransparencyTolerance;
            pictMargin = c.PictureMargin;

            // State, redraw and the private fields are copied directly so no Changed or Refresh is
            // raised during construction; Visible and Enabled go through their setters and do
            // raise events.
            elemState = c.State;

            canFocusPriv = c.CanFocus;
            Visible = c.Visible;
            Enabled = c.Enabled;
            redrawPriv = c.Redraw;
            if (stateNotifyList == null)
            {
                stateNotifyList = new ArrayList();
            }
            foreach (IStateNotify f in c.StateNotifyList)
            {
                // Contains is used here only as a duplicate check before adding each notify target.
                if (!stateNotifyList.Contains(f))
                {
                    stateNotifyList.Add(f);
                }
            }
            // Border and Picture are shared by reference with the source, while foreground and
            // background images are wrapped in new Picture objects.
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
            if (c.Text != null)
            {
                textPriv = (string)c.Text.Clone();
            }
            if (c.Name != null)
            {
                Name = (string)c.Name.Clone();
            }
            tag = c.Tag;

            marginRight = c.MarginRight;
            marginLeft = c.MarginLeft;
            marginTop = c.MarginTop;
            marginBottom = c.MarginBottom;
            // The explicit cast takes the source's rounded integer Rectangle, so any fractional
            // bounds of the source are lost in the copy.
            r = (RectangleF)c.Rectangle;
        }


        /// <summary>
        /// Copies the properties of this ElementWindowless to target object.
        /// </summary>
        /// <param name="target"></param>
        public virtual void CopyTo(object target)
        {
            // Targets that are not ElementWindowless are ignored without error.
            if (target != null && target is ElementWindowless)
            {
                ElementWindowless e = (ElementWindowless)target;
                if (Font != null)
                {
                    // Unlike the copy constructor, a null Font is not copied, so the target keeps
                    // whatever font it already had.
                    e.Font = (Font)Font.Clone();
                }
                e.BackColor = BackColor;
                e.ForeColor = ForeColor;
                e.AlignHorz = AlignHorz;
                e.AlignVert = AlignVert;

                e.AlignText = AlignText;

                e.TextWrap = TextWrap;
                e.TextOrientation = TextOrientation;
                e.PictureOrientation = PictureOrientation;

                e.PictureTransparencyColor = PictureTransparencyColor;
                e.PictureTransparencyTolerance = PictureTransparencyTolerance;

                e.PictureMargin = PictureMargin;

                e.State = State;

                e.CanFocus = CanFocus;
                e.Visible = Visible;
                e.Enabled = Enabled;
                // Every assignment goes through the target's public setters, so each one can raise
                // Changed and PropertyChanged and trigger a repaint.
                e.Redraw = Redraw;

                e.Border = Border;

                e.Picture = Picture;
                if (ForegroundImage != null)
                {
                    e.ForegroundImage = new Picture(ForegroundImage);
                }
                if (BackgroundImage != null)
                {
                    e.BackgroundImage = new Picture(BackgroundImage);
                }
                if (Text != null)
                {
                    e.Text = (string)this.Text.Clone();
                }
                if (Name != null)
                {
                    e.Name = (string)Name.Clone();
                }
                e.Tag = Tag;

                e.MarginRight = MarginRight;
                e.MarginLeft = MarginLeft;
                e.MarginTop = MarginTop;
                e.MarginBottom = MarginBottom;
                // SetBounds takes the rounded Rectangle, so fractional positions become whole
                // pixels on the target.
                e.SetBounds(Rectangle);
            }
        }





        // Property Text Brush   ===========================================

        ///
        /// <summary>
        /// Gets or sets a value that indicates whether the text string that is drawn within the control is wrapped to fit.
        /// </summary>
        /// <remarks><p>If true, the string is wrapped so all the text is displayed to fit the element.</p></remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool TextWrap
        {
            get { return wrapPriv; }
            set
            {
                if (wrapPriv != value)
                {
                    wrapPriv = value;
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("TextWrap"));
                    Refresh();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual bool TextWrapPriv
        {
            get { return wrapPriv; }
            set { wrapPriv = value; }
        }

        /// <summary>
        /// Returns true if this element has the focus; false otherwise.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Focused
        {
            // Reflects only this element's own focus flag; children are checked by ContainsFocus.
            get
            {
                if (focused)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns true if this element or one of its child elements has the focus;
        /// false otherwise.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ContainsFocus
        {
            get
            {
                if (Focused)
                {
                    return true;
                }
                // Recurses through the child tree, so a deeply nested focused child still counts.
                foreach (IElement ie in Elements)
                {
                    if (ie.ContainsFocus)
                    {
                        return true;
                    }
                }
                return false;
            }
        }



        /// <summary>
        /// Used to indicate whether the mouse event will be canceled.
        /// </summary>
        /// <remarks>
        /// <p>When CancelMouse is set to true, the next mouse button press or release over the element does not toggle its state.
        /// The flag is cleared after that mouse event has been processed.</p>
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool CancelMouse
        {
            // Write-only: ProcessMouseDown and ProcessMouseUp read and clear the flag through
            // cancelMousePriv.
            set { cancelMousePriv = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual bool CancelMousePriv
        {
            get { return cancelMousePriv; }
            set { cancelMousePriv = value; }
        }


        /// <summary>
        /// Gets or sets the amount, in pixels, the picture is set back from the ElementWindowless object edge.
        /// </summary>
        /// <remarks>
        /// <p>Use the PictureMargin property to set or return the distance, in pixels, between the Element object edge and the edge of 
        /// the picture to be displayed.</p>
        /// <p>The initial value is 2.</p>
        /// </remarks>
        [Category("Appearance"), DefaultValue(2)]
        [PropertyKey("ElementWindowless.PictureMargin")]
        public virtual int PictureMargin
        {
            get { return pictMargin; }
            set
            {
                // Negative values are silently ignored, keeping the margin at or above zero; the
                // same rule holds for the four side margins.
                if (pictMargin != value && value >= 0)
                {
                    pictMargin = value;
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("PictureMargin"));
                    Refresh();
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
        /// Resets without raising Changed or Refresh, so it is usable from Reset during
        /// construction.
        /// </summary>
        protected virtual void ResetPictureMargin()
        {
            pictMargin = PICTURE_MARGIN_DEFAULT;
        }


        /// <summary>
        /// Specifies the distance between the bottom of the ElementWindowless object and its children.
        /// </summary>
        /// <remarks>
        /// <p>To change the size of the ElementWindowless, use a set method to change the bottom bound by the margin.</p>
        /// </remarks>
        [Category("Appearance"), DefaultValue(0)]
        [PropertyKey("ElementWindowless.MarginBottom")]
        public virtual int MarginBottom
        {
            get { return marginBottom; }
            set
            {
                if (marginBottom != value && value >= 0)
                {
                    marginBottom = value;
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("MarginBottom"));
                    // A margin change alters the client area, so AdjustClientArea is called
                    // instead of a plain Refresh.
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

        protected virtual void ResetMarginBottom()
        {
            // Resets the field directly and skips the change events, unlike the MarginBottom
            // setter.
            marginBottom = 0;
            AdjustClientArea();
        }


        /// <summary>
        /// Specifies the distance between the top of the ElementWindowless object and its children.
        /// </summary>
        /// <remarks>
        /// <p>To change the top too, use a set method to change the top bound by the margin.</p>
        /// </remarks>
        [Category("Appearance"), DefaultValue(0)]
        [PropertyKey("ElementWindowless.MarginTop")]
        public virtual int MarginTop
        {
            get { return marginTop; }
            set
            {
                if (marginTop != value && value >= 0)
                {
                    marginTop = value;
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("MarginTop"));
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

        protected virtual void ResetMarginTop()
        {
            marginTop = 0;
            AdjustClientArea();
        }


        /// <summary>
        /// Specifies the distance between the left side of the ElementWindowless object and  its children.
        /// </summary>
        /// <remarks>
        /// <p>To change the left side of the element, use a set method to change the left bound by the margin.</p>
        /// </remarks>
        [Category("Appearance"), DefaultValue(0)]
        [PropertyKey("ElementWindowless.MarginLeft")]
        public virtual int MarginLeft
        {
            get { return marginLeft; }
            set
            {
                if (marginLeft != value && value >= 0)
                {
                    marginLeft = value;
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("MarginLeft"));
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

        protected virtual void ResetMarginLeft()
        {
            marginLeft = 0;
            AdjustClientArea();
        }


        /// <summary>
        /// Gets or sets the distance between the right side of the ElementWindowless object and its children.
        /// </summary>
        /// <remarks>
        /// <p>To change the right side of the element, use a set method to change the right bound by the margin.</p>
        /// </remarks>
        [Category("Appearance"), DefaultValue(0)]
        [PropertyKey("ElementWindowless.MarginRight")]
        public virtual int MarginRight
        {
            get { return marginRight; }
            set
            {
                if (marginRight != value && value >= 0)
                {
                    marginRight = value;
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("MarginRight"));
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

        protected virtual void ResetMarginRight()
        {
            marginRight = 0;
            AdjustClientArea();
        }


        /// <summary>
        /// Indicates whether the element will draw the element.
        /// </summary>
        /// <remarks>
        /// <p>If set to false, the element will not draw the element. The default setting is true.</p>
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Redraw
        {
            get { return redrawPriv; }
            set { SetRedraw(value, true); }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public virtual void SetRedraw(bool redraw, bool refresh)
        {
            // Turning redraw off never repaints; turning it on repaints only when refresh is true,
            // which lets callers batch several changes.
            redrawPriv = redraw;
            if (redrawPriv)
            {
                if (refresh)
                {
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Indicates whether the element is selectable.
        /// </summary>
        /// <remarks>
        /// <p>If set to true, which is the default, the ElementWindowless object is selectable and menu and other default 
        /// mouse and keyboard interactions are available.</p>
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Selectable
        {
            get { return selectablePriv; }
            set { selectablePriv = value; }
        }


        [Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual DrawFocusRectangle DrawFocusRectangle
        {
            get { return drawFocusRect; }
            set
            {
                if (drawFocusRect != value)
                {
                    drawFocusRect = value;
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("DrawFocusRectangle"));
                    Refresh();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual DrawFocusRectangle DrawFocusRectanglePriv
        {
            get { return drawFocusRect; }
            set { drawFocusRect = value; }
        }

        /// <summary>
        /// Gets or sets the parent Windows Forms control to this element.
        /// </summary>
        /// <remarks>
        /// <p>Setting a new parent control detaches the mouse listeners from the previous control, attaches them to the new one, 
        /// and passes the control on to all child elements.</p>
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Control Parent
        {
            get { return parentPriv; }

            set
            {
                // Listeners are detached from the old control before the field is replaced,
                // because DetachListeners works on parentPriv.
                if (parentPriv != null && parentPriv != value)
                {
                    DetachListeners();
                }
                if (parentPriv != value)
                {
                    parentPriv = value;
                    // AttachMouseListeners does nothing with a null parent, so setting Parent to
                    // null just leaves the element detached.
                    AttachMouseListeners();
                    OnParentChanged(EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("Parent"));
                }
                // Children are always given the new parent, even when this element's own parent is
                // unchanged.
                foreach (IElement ie in Elements)
                {
                    ie.Parent = value;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual Control ParentPriv
        {
            get { return parentPriv; }
            set
            {
                // Bypasses listener detach and attach, so mouse routing still points at whichever
                // control the handlers were added to.
                parentPriv = value;
                OnParentChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets the scale factor.
        /// </summary>
        protected float ScaleFactor
        {
            // Returns the shared DPI scale factor, so every element sees the same value.
            get { return FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor; }
        }

        /// <summary>
        /// Serializes this class with the provided XmlWriter.
        /// </summary>
        /// <param name="w"></param>
        /// <returns></returns>
        public virtual bool Serialize(XmlTextWriter w)
        {
            return true;
        }
        /// <summary>
        /// Deserializes this class with the provided XmlReader.
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            return true;
        }

        /// <summary>
        /// Reorders the element to the level of the provided child object.
        /// </summary>
        /// <param name="child"></param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public virtual void BringToFront(object child)
        {
            ElementWindowless c = child as ElementWindowless;
            if (c != null)
            {
                // An element that is not a child gives -1, which ReorderHelper treats as a no-op.
                int i = Elements.IndexOf(c);
                ReorderHelper(c, i, Elements.Count - 1, Elements.Count - 1);
            }
        }

        /// <summary>
        /// Reorders the element to the level of the provided child object.
        /// </summary>
        /// <param name="child"></param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public virtual void BringForward(ElementWindowless child)
        {
            int i = Elements.IndexOf(child);
            // Moving the last child forward is stopped by the maxLocation check, so i + 1 never
            // goes past the end of the list.
            ReorderHelper(child, i, i + 1, Elements.Count - 1);
        }

        private void ReorderHelper(ElementWindowless child, int oldLocation, int desiredLocation, int maxLocation)
        {
            // -1 means not a child; being at maxLocation already means there is nowhere further to
            // go in that direction.
            if (oldLocation == -1 || oldLocation == maxLocation)
            {
                return;
            }
            Elements.RemoveAt(oldLocation);
            // Remove then insert: after RemoveAt the list is one shorter, so inserting at Count -
            // 1 of the old count puts the child at the end.
            Elements.Insert(desiredLocation, child);
            if (child.Parent != null)
            {
                // Order changes only show after a repaint of the host control, so the whole
                // control is invalidated.
                child.Parent.Invalidate();
            }
        }

        /// <summary>
        /// Reorders the element to the level of the provided child object.
        /// </summary>
        /// <param name="child"></param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public virtual void SendToBack(object child)
        {
            ElementWindowless c = child as ElementWindowless;
            if (c != null)
            {
                int i = Elements.IndexOf(c);
                // For SendToBack, target and limit are both 0, so a child already at the front of
                // the list stays put.
                ReorderHelper(c, i, 0, 0);
            }
        }

        /// <summary>
        /// Reorders the element to the level of the provided child object.
        /// </summary>
        /// <param name="child"></param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public virtual void SendBackward(ElementWindowless child)
        {
            int i = Elements.IndexOf(child);
            // For index 0 the limit check returns early, so i - 1 never becomes -1.
            ReorderHelper(child, i, i - 1, 0);
        }


        /// <summary> 
        /// Gets or sets the Visible property. 
        /// </summary>
        /// <remarks>
        /// <p>By default, Visible is set to true. When set to true, the element and its child elements are 
        /// drawn according to the rectangle set. When Visible is set to false, nothing is drawn or repainted for this 
        /// element and mouse input is ignored.</p>
        /// </remarks>
        [Category("Behavior"), DefaultValue(true)]
        [PropertyKey("ElementWindowless.Visible")]
        public virtual bool Visible
        {
            get { return visiblePriv; }
            set
            {
                if (visiblePriv != value)
                {
                    visiblePriv = value;
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("Visible"));
                }
            }
        }

        protected virtual void ResetVisible()
        {
            visiblePriv = true;
        }

        /// <summary>
        /// Indicates whether the element is enabled for user interactions.
        /// </summary>
        /// <remarks>
        /// <p>If false, the element functions only to draw, thus acting in a read-only mode. To make an element mouse- and 
        /// keyboard-active, set its Enabled property to true.</p>
        /// </remarks>
        [Category("Behavior"), DefaultValue(true)]
        [PropertyKey("ElementWindowless.Enabled")]
        public virtual bool Enabled
        {
            get { return enabledPriv; }
            set
            {
                if (enabledPriv != value)
                {
                    enabledPriv = value;
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("Enabled"));
                }
            }
        }

        protected virtual void ResetEnabled()
        {
            enabledPriv = true;
        }

        /// <summary>
        /// Indicates whether the element can receive the focus.
        /// </summary>
        /// <remarks><p>When CanFocus is true, the ElementWindowless object can receive the focus. When CanFocus is false, the 
        /// element does not receive the focus.</p>
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool CanFocus
        {
            get { return canFocusPriv; }
            set { canFocusPriv = value; }
        }

        protected virtual void ResetCanFocus()
        {
            canFocusPriv = true;
        }

        ///
        /// <summary>
        /// Removes the element's Border object setting.
        /// </summary>
        /// <remarks>
        /// <p>Use the ResetBorder method to remove the element's Border setting and return the 
        /// element to normal.</p>
        /// </remarks>
        public virtual void ResetBorder()
        {
            borderPriv = null;
        }
        /// <summary>
        /// Gets or sets the border type.
        /// </summary>
        /// <remarks>
        /// <p>Use the Border property to change the element's border type. When set to null (the default), no border is drawn.</p>
        /// </remarks>
        [Browsable(false), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual IBorder Border
        {
            get { return borderPriv; }
            set
            {
                if (borderPriv != value)
                {
                    borderPriv = value;
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("Border"));
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the Picture should appear before or after the text or how they should be layered.
        /// </summary>
        /// <remarks>
        /// <p>Use the AlignText property to determine what order the text and picture appear in.</p>
        /// <p>Setting to TextRightPictLeft means the text will be placed to the right of the picture.</p>
        /// <p>Setting to TextLeftPictRight means the text will be placed to the left of the picture.</p>
        /// <p>Setting to TextTopPictBottom means the text will be above the picture.</p>
        /// <p>Setting to TextBottomPictTop means the text will be below the picture.</p>
        /// <p>The initial value is TextBottomPictTop.</p>
        /// </remarks>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Appearance"), DefaultValue(TextAlign.TextBottomPictTop)]
        [PropertyKey("ElementWindowless.AlignText")]
        public virtual TextAlign AlignText
        {
            get { return talignPriv; }
            set
            {
                if (talignPriv != value)
                {
                    talignPriv = value;
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("AlignText"));
                }
            }
        }

        protected virtual void ResetAlignText()
        {
            talignPriv = TextAlign.TextBottomPictTop;
        }

        /// <summary>
        /// Gets or sets the text orientation.
        /// </summary>
        /// <remarks>
        /// <p>Use the TextOrientation to change the orientation of the text that appears in the element.</p>
        /// <p>The initial value is TextHorizontal.</p>
        /// </remarks>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Appearance"), DefaultValue(TextOrientation.TextHorizontal)]
        [PropertyKey("ElementWindowless.TextOrientation")]
        public virtual TextOrientation TextOrientation
        {
            get { return textOrient; }
            set
            {
                if (textOrient != value)
                {
                    textOrient = value;
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("TextOrientation"));
                    Refresh();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual TextOrientation TextOrientationPriv
        {
            get { return textOrient; }
            set { textOrient = value; }
        }

        protected virtual void ResetTextOrientation()
        {
            textOrient = TextOrientation.TextHorizontal;
            Refresh();
        }

        /// <summary>
        /// Gets or sets the rotation angle of the text in the element.
        /// </summary>
        /// <value><p>The valid range of values is -359 through 359.</p></value>
        /// <remarks>
        /// <p>Use the TextRotationAngle to rotate the text of the element.</p>
        /// <p>This can be set to angles in a range from -359 to +359 degrees.</p>
        /// </remarks>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Appearance"), DefaultValue(0.0f)]
        [PropertyKey("ElementWindowless.TextRotationAngle")]
        public virtual float TextRotationAngle
        {
            get { return angle; }
            set
            {
                // Values outside the open range (-360, 360) are dropped silently; unlike most
                // setters this one raises no Changed or PropertyChanged.
                if (value > -360.0f && value < 360.0f)
                {
                    angle = value;
                    Refresh();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual float TextRotationAnglePriv
        {
            get { return angle; }
            set { angle = value; }
        }

        public virtual bool ShouldSerializeTextRotationAngle()
        {
            return angle != 0.0f;
        }
        public virtual void ResetTextRotationAngle()
        {
            angle = 0.0f;
            Refresh();
        }

        /// <summary>
        /// Gets or sets the orientation of the Picture.
        /// </summary>
        /// <remarks>
        /// <p>Use the PictureOrientation to change the orientation of the picture that appears in the element.</p>
        /// <p>This can be set to None (the default, picture is oriented with normal scaling), 
        /// Rotate90 (the picture is rotated 90 degrees), Rotate180 (the picture is rotated 180 
        /// degrees), or Rotate270 (the picture is rotated 270 degrees).</p>
        /// </remarks>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Appearance"), DefaultValue(PictureOrientation.PictureRotateNone)]
        [PropertyKey("ElementWindowless.PictureOrientation")]
        public virtual PictureOrientation PictureOrientation
        {
            get { return pictureOrient; }
            set
            {
                if (pictureOrient != value)
                {
                    pictureOrient = value;
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("PictureOrientation"));
                    Refresh();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual PictureOrientation PictureOrientationPriv
        {
            get { return pictureOrient; }
            set { pictureOrient = value; }
        }

        protected virtual void ResetPictureOrientation()
        {
            pictureOrient = PictureOrientation.PictureRotateNone;
        }

        public virtual bool ShouldSerializePictureTransparencyTolerance()
        {
            return tolPriv != 0;
        }
        public virtual void ResetPictureTransparencyTolerance()
        {
            tolPriv = 0;
            Refresh();
        }

        /// <summary>
        /// Indicates the color tolerance to be used to transparently draw an ElementWindowless object image.
        /// </summary>
        /// <remarks>
        /// <p>The transparency tolerance specifies the acceptable variation of 
        /// neighboring colors that should be counted as transparent as 
        /// determined by the setting of the PictureTransparencyColor property. 
        /// The valid range of this property is from 0 to 255.</p>
        /// </remarks>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Appearance"), DefaultValue(0)]
        [PropertyKey("ElementWindowless.PictureTransparencyTolerance")]
        public virtual int PictureTransparencyTolerance
        {
            get { return tolPriv; }
            set
            {
                // Out-of-range tolerances outside 0 to 255 are ignored, which keeps the colour-key
                // arithmetic in PaintPicture inside byte range.
                if (tolPriv != value && value >= 0 && value <= 255)
                {
                    tolPriv = value;
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("PictureTransparencyTolerance"));
                    Refresh();
                }
            }
        }

        public virtual bool ShouldSerializePictureTransparencyColor()
        {
            return transpColor != Color.Empty;
        }
        public virtual void ResetPictureTransparencyColor()
        {
            transpColor = Color.Empty;
            Refresh();
        }

        /// <summary>
        /// Indicates the color to make transparent for an ElementWindowless object image.
        /// </summary>
        [Category("Appearance")]
        [PropertyKey("ElementWindowless.PictureTransparencyColor")]
        public virtual Color PictureTransparencyColor
        {
            get { return transpColor; }
            set
            {
                if (transpColor != value)
                {
                    transpColor = value;
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("PictureTransparencyColor"));
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the picture to be displayed in the element.
        /// </summary>
        /// <remarks>
        /// <p>Use the Picture to change the image within the ElementWindowless object.</p>
        /// </remarks>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Appearance"), DefaultValue(null)]
        [Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [TypeConverter(typeof(FpImageConverter))]
        [PropertyKey("ElementWindowless.Picture")]
        public virtual Image Picture
        {
            get { return picture; }
            set
            {
                // Compares by reference, so assigning the same Image again raises no events even
                // if its pixels changed.
                if (picture != value)
                {
                    picture = value;
                    // OnPictureChanged and OnChanged each call Refresh, so one assignment repaints
                    // more than once.
                    OnPictureChanged(this, EventArgs.Empty);
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("Picture"));
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual Image PicturePriv
        {
            get { return picture; }
            set { picture = value; }
        }

        protected virtual void ResetPicture()
        {
            picture = null;
        }

        /// <summary>
        /// Gets or sets an image to be drawn on top of the ElementWindowless object.
        /// </summary>
        /// <remarks>
        /// <p>ForegroundImage provides a means to set a picture to be drawn on top of the ElementWindowless object.</p>
        /// </remarks>
        [Category("Appearance"), DefaultValue(null)]
        [PropertyKey("ElementWindowless.ForegroundImage")]
        public virtual Picture ForegroundImage
        {
            get { return foregroundImagePriv; }
            set
            {
                if (foregroundImagePriv != value)
                {
                    foregroundImagePriv = value;
                    OnForegroundImageChanged(this, EventArgs.Empty);
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("ForegroundImage"));
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual Picture ForegroundImagePriv
        {
            get { return foregroundImagePriv; }
            set { foregroundImagePriv = value; }
        }

        protected virtual void ResetForegroundImage()
        {
            foregroundImagePriv = null;
        }


        /// <summary>
        /// Returns a new bitmap that the caller owns and must dispose; null input gives null.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static Bitmap ToGrayscale(Image sourceImage)
        {
            if (sourceImage == null)
                return null;
           
            Bitmap newBitmap = new Bitmap(sourceImage);
            Graphics g = Graphics.FromImage(newBitmap);

            // Luminance weights 0.3, 0.59 and 0.11 sum to 1, so white stays white; the alpha row
            // and column pass transparency through unchanged.
            System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix(new float[][] { new float[] { 0.3f, 0.3f, 0.3f, 0, 0 },
                    new float[] { 0.59f, 0.59f, 0.59f, 0, 0 },
                    new float[] { 0.11f, 0.11f , 0.11f, 0, 0},
                    new float[] { 0, 0, 0, 1, 0},
                    new float[] { 0, 0, 0, 0, 1}});

            System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();
            attributes.SetColorMatrix(colorMatrix);
            g.DrawImage(sourceImage, new Rectangle(0, 0, sourceImage.Width, sourceImage.Height), 0, 0, sourceImage.Width, sourceImage.Height, GraphicsUnit.Pixel, attributes);

            g.Dispose();

            return newBitmap;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static Color ToGrayscale(Color color)
        {
            // Empty and Transparent are returned as they are, so "no colour" values keep their
            // meaning.
            if (color.IsEmpty || color == Color.Transparent)
                return color;

            int r = color.R;
            int g = color.G;
            int b = color.B;

            // Example: (200, 100, 50) gives 0.3*200 + 0.59*100 + 0.11*50 = 124.5, which rounds to
            // 124 under the default banker's rounding.
            int gray = (int)Math.Round(0.3 * r + 0.59 * g + 0.11 * b);

            return Color.FromArgb(color.A, gray, gray, gray);
        }

        internal static bool IsVisualStyleActive(VisualStyles visualStyles, VisualStyleTheme theme)
        {
            bool active = false;
            PlatformID platform = Environment.OSVersion.Platform;
            Version osVersion = Environment.OSVersion.Version;
            // Visual styles are considered only on Windows NT with at least this OS version and
            // styles not switched off.
            Version minimumVersion = new Version("5.1.2600.0");
            if (osVersion >= minimumVersion && platform == PlatformID.Win32NT && visualStyles != VisualStyles.Off)
            {
                active = theme.IsThemeActive;
                if (active)
                {
                    IntPtr hTheme = theme.hTheme;
                    // A theme reported as active but with no theme handle is treated as inactive,
                    // so nothing is drawn with a null handle.
                    if (hTheme.Equals(IntPtr.Zero))
                    {
                        active = false;
                    }
                }
            }
            return active;
        }

		/// <summary>
		/// Gets or sets an image to be drawn behind the ElementWindowless.
		/// </summary>
		/// <remarks>
		/// <p>BackgroundImage provides a means to set a picture to be drawn on underneath or "behind" the ElementWindowless 
		/// object. Since it is drawn behind the ElementWindowless object, it will only be visible where the ElementWindowless 
		/// object is not filled with a drawn object (the BackColor, Border, Picture, and Text properties).</p>
		/// </remarks>
		[Category("Appearance"), DefaultValue(null)]
		[PropertyKey("ElementWindowless.BackgroundImage")]
		public virtual Picture BackgroundImage
		{
			get { return backgroundImagePriv; }
			set
			{
				if (backgroundImagePriv != value)
				{
					backgroundImagePriv = value;
					OnBackgroundImageChanged(this, EventArgs.Empty);
					OnChanged(this, EventArgs.Empty);
					OnPropertyChanged(this, new PropertyChangedEventArgs("BackgroundImage"));
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual Picture BackgroundImagePriv
		{
			get { return backgroundImagePriv; }
			set { backgroundImagePriv = value; }
		}

		protected virtual void ResetBackgroundImage()
		{
			backgroundImagePriv = null;
		}


		/// <summary>
		/// Indicates whether the element is in an active state.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual ElementState State
		{
			get { return elemState; }
			set
			{
				if (elemState != value)
				{
					elemState = value;
					OnChanged(this, EventArgs.Empty);
					OnPropertyChanged(this, new PropertyChangedEventArgs("State"));
					Refresh();
				}
			}
		}


		public virtual bool ShouldSerializeFont()
		{
			// Serialized only when name, size or style differ from the default control font.
			return font != null && (font.Name != Control.DefaultFont.Name || font.Size != Control.DefaultFont.Size || font.Style != Control.DefaultFont.Style);
		}

		public virtual void ResetFont()
		{
			font = null;
		}

		/// <summary>
		/// Gets or sets the font for this element.
		/// </summary>
		[Category("Appearance")]
		[PropertyKey("ElementWindowless.Font")]
		public virtual Font Font
		{
			get { return font; }
			set
			{
				// No equality check here: every assignment, even the same font, raises
				// FontChanged, Changed and PropertyChanged.
				font = value;
				OnFontChanged(EventArgs.Empty);
				OnChanged(this, EventArgs.Empty);
				OnPropertyChanged(this, new PropertyChangedEventArgs("Font"));
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual Font FontPriv
		{
			get { return font; }
			set { font = value; }
		}

		/// <summary>
		/// Returns the font for this element.
		/// </summary>
		/// <returns></returns>
		public virtual Font GetFont()
		{
			if (font == null)
			{
				// A null font falls back to the default control font, so text is always measured
				// and drawn with some font.
				return Control.DefaultFont;
			}
			return font;
		}


		/// <summary>
		/// Gets or sets the user text associated with the ElementWindowless.
		/// </summary>
		/// <remarks>
		/// <p>Use the Text property to change the string that appears and the ElementWindowless object.</p>
		/// </remarks>
		[Category("Data"), DefaultValue(null)]
		[PropertyKey("ElementWindowless.Text")]
		public virtual string Text
		{
			get { return textPriv; }
			set
			{
				if (textPriv != value)
				{
					textPriv = value;
					OnChanged(this, EventArgs.Empty);
					OnPropertyChanged(this, new PropertyChangedEventArgs("Text"));
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual string TextPriv
		{
			get { return textPriv; }
			set { textPriv = value; }
		}

		protected virtual void ResetText()
		{
			textPriv = null;
		}


        /// <summary>
        /// Gets or sets the name of the element.
        /// </summary>
        [Category("Data"), DefaultValue(null)]
        [PropertyKey("ElementWindowless.Name")]
        public virtual string Name
        {
            get { return namePriv; }
            set
            {
                if (namePriv != value)
                {
                    // NameChanging fires while the old name is still stored, so handlers can
                    // compare the old name with the one in the event args.
                    OnNameChanging(this, new NameChangingEventArgs(value));
                    namePriv = value;
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("Name"));
                }
            }
        }

        public virtual bool ShouldSerializeTag()
		{
			return tag != null;
		}


		public virtual void ResetTag()
		{
			tag = null;
		}


		/// <summary>
		/// Gets or sets an object that contains data to associate with the element.
		/// </summary>
		public virtual object Tag
		{
			get { return tag; }
			set
			{
				if (tag != value)
				{
					tag = value;
					OnChanged(this, EventArgs.Empty);
					OnPropertyChanged(this, new PropertyChangedEventArgs("Tag"));
				}
			}
		}


		public virtual bool ShouldSerializeBackColor()
		{
			return backColor != BACK_COLOR_DEFAULT;
		}

		public virtual void ResetBackColor()
		{
			backColor = BACK_COLOR_DEFAULT;
		}

		/// <summary>
		/// Gets or sets the background color of this element.
		/// </summary>
		/// <remarks>
		/// <p>Use the BackColor to set the element background color.</p>
		/// <p>The default value of this property is SystemColors.Control.</p>
		/// </remarks>
		[Category("Appearance")]
		[PropertyKey("ElementWindowless.BackColor")]
		public virtual Color BackColor
		{
			get { return backColor; }
			set
			{
				if (backColor != value)
				{
					backColor = value;
					OnChanged(this, EventArgs.Empty);
					OnPropertyChanged(this, new PropertyChangedEventArgs("BackColor"));
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual Color BackColorPriv
		{
			get { return backColor; }
			set { backColor = value; }
		}


		public virtual bool ShouldSerializeForeColor()
		{
			return foreColor != FORE_COLOR_DEFAULT;
		}


		public virtual void ResetForeColor()
		{
			foreColor = FORE_COLOR_DEFAULT;
		}

		/// <summary>
		/// Gets or sets the foreground color of this element.
		/// </summary>
		[Category("Appearance")]
		[PropertyKey("ElementWindowless.ForeColor")]
		public virtual Color ForeColor
		{
			get { return foreColor; }
			set
			{
				if (foreColor != value)
				{
					foreColor = value;
					OnChanged(this, EventArgs.Empty);
					OnPropertyChanged(this, new PropertyChangedEventArgs("ForeColor"));
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual Color ForeColorPriv
		{
			get { return foreColor; }
			set { foreColor = value; }
		}



		/// <summary>
		/// Gets or sets the horizontal alignment.
		/// </summary>
		/// <seealso cref="FarPoint.Win.HorizontalAlignment">FarPoint.Win.HorizontalAlignment</seealso>
		[Category("Appearance"), DefaultValue(HorizontalAlignment.Center)]
		[PropertyKey("ElementWindowless.AlignHorz")]
		public virtual HorizontalAlignment AlignHorz
		{
			get { return halignPriv; }
			set
			{
				if (halignPriv != value)
				{
					halignPriv = value;
					OnChanged(this, EventArgs.Empty);
					OnPropertyChanged(this, new PropertyChangedEventArgs("AlignHorz"));
				}
			}
		}

		protected virtual void ResetAlignHorz()
		{
			halignPriv = HorizontalAlignment.Center;
		}


		/// <summary>
		/// Gets or sets the vertical alignment.
		/// </summary>
		/// <seealso cref="FarPoint.Win.VerticalAlignment">FarPoint.Win.VerticalAlignment</seealso>
		[Category("Appearance"), DefaultValue(VerticalAlignment.Center)]
		[PropertyKey("ElementWindowless.AlignVert")]
		public virtual VerticalAlignment AlignVert
		{
			get { return valignPriv; }
			set
			{
				if (valignPriv != value)
				{
					valignPriv = value;
					OnChanged(this, EventArgs.Empty);
					OnPropertyChanged(this, new PropertyChangedEventArgs("AlignVert"));
				}
			}
		}

		protected virtual void ResetAlignVert()
		{
			valignPriv = VerticalAlignment.Center;
		}


		/// <summary>
		/// Gets the System.Drawing.Rectangle that represents the dimensions of the element.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual Rectangle Rectangle
		{
			get
			{
                // Rounds each float edge away from zero, so 10.5 becomes 11 and -10.5 becomes -11,
                // rather than using banker's rounding.
                Rectangle retval = new Rectangle((int)Math.Round(r.X, MidpointRounding.AwayFromZero),
                                                (int)Math.Round(r.Y, MidpointRounding.AwayFromZero),
                                                (int)Math.Round(r.Width, MidpointRounding.AwayFromZero),
                                                (int)Math.Round(r.Height, MidpointRounding.AwayFromZero));

				return retval;
			}
		}

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected RectangleF RectangleF
        {
            get
            {
                return r;
            }
        }
		/// <summary>
		/// Gets the list of all objects to be notified when this element's state changes.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual ArrayList StateNotifyList
		{
			get { return stateNotifyList; }
		}

		/// <summary>
		/// Gets the list of elements (children) associated with this element.
		/// </summary>
		protected virtual Elements Elements
		{
			get { return elements; }
		}


		/// <summary>Called when this element receives the focus.</summary> 
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void OnGotFocus(EventArgs e)
		{
			if (canFocusPriv)
			{
				// NoFocusChangeException from Focus or Refresh is swallowed, so a refused focus
				// change leaves the element as it was.
				try
				{
					Focus(true);
					Refresh();
				}
				catch (NoFocusChangeException)
				{
				}
			}
		}


		/// <summary>Called when this element loses the focus.</summary> 
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void OnLostFocus(EventArgs e)
		{
			Refresh();
		}


		/// <summary> Called when this ElementWindowless is selected. </summary>
		/// <remarks>If the element is selectable, the registered elements are notified, the state is set to Inverted 
		/// (selected) or Normal, and the element receives the focus if CanFocus is true.</remarks>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void Select(bool selected)
		{
			if (selectablePriv)
			{
				// Registered elements are notified before this element's state changes, so they
				// see the old state.
				FireStateNotify();
				SetState(selected ? ElementState.Inverted : ElementState.Normal);
				if (canFocusPriv)
				{
					Focus(true);
				}
			}
		}

		public virtual object GetControl()
		{
			return null;
		}
		public virtual void OnFontChanged(EventArgs e)
		{
			// Copying the handler into a local is not done, so an unsubscribe on another thread
			// between the check and the call could race.
			if (FontChanged != null)
			{
				FontChanged(this, e);
			}
		}

		public virtual void Update()
		{
			// Update never paints directly; DrawRect with a null Graphics only invalidates the
			// element's area on the host.
			if (redrawPriv && Visible)
			{
				DrawRect(null);
			}
		}

		private void DrawRect(Graphics g)
		{
			try
			{
				if (Visible && redrawPriv)
				{
					if (g == null)
					{
						// paintingPriv guards against re-entry, such as a repaint triggered while
						// this element is already invalidating or painting.
						if (parentPriv != null && !paintingPriv)
						{
							paintingPriv = true;
							parentPriv.Invalidate(Rectangle);
							paintingPriv = false;
						}
					}
					else
					{
						if (!paintingPriv)
						{
							paintingPriv = true;
							try
							{
								// Background is painted before the foreground so that text and
								// pictures land on top of it.
								OnPaintBackground(g, Rectangle);
								OnPaint(g, Rectangle);
							}
							finally
							{
								paintingPriv = false;
							}
						}
					}
				}
			}
			catch{}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void AdjustClientArea()
		{
			Refresh();
		}

		/// <summary>
		/// Sets the bounds (location, width, height) of this element within its container.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		public virtual void SetBounds(int x, int y, int width, int height)
		{
			SetBoundsFloat(x, y, width, height);
		}

        protected virtual void SetBoundsFloat(float x, float y, float width, float height)
        {
            r.X = x;
            r.Y = y;
            // Position alone updates without a repaint; only a change in width or height calls
            // AdjustClientArea.
            bool sizeChanged = (r.Width != width) || (r.Height != height);
            if (sizeChanged)
            {
                r.Width = width;
                r.Height = height;
                AdjustClientArea();
            }
        }

        /// <summary>
        /// Sets the bounds (location, width, height) of this element within its container.
        /// </summary>
        /// <param name="rectInput"></param>
        public virtual void SetBounds(Rectangle rectInput)
		{
			SetBounds(rectInput.X, rectInput.Y, rectInput.Width, rectInput.Height);
		}

        public virtual void SetBounds(RectangleF rectInput)
        {
            SetBoundsFloat(rectInput.X, rectInput.Y, rectInput.Width, rectInput.Height);
        }

		/// <summary>
		/// Causes the element to acquire or lose focus within the application.
		/// </summary>
		/// <param name="giveFocus"></param>
		public virtual void Focus(bool giveFocus)
		{
			if (focused != giveFocus)
			{
				focused = giveFocus;
				Update();
			}
		}

		/// <summary>
		/// Causes the parent object of the element to add the appropriate event 
		/// handler to route the mouse events to the element.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual void AttachMouseListeners()
		{
			// handlersAdded stops the same handler being added twice, which would deliver each
			// mouse event twice.
			if (parentPriv != null && ! handlersAdded)
			{
				parentPriv.MouseDown += new MouseEventHandler(DoMouseDown);
				parentPriv.MouseUp += new MouseEventHandler(DoMouseUp);
				parentPriv.MouseMove += new MouseEventHandler(DoMouseMove);
				parentPriv.Click += new EventHandler(DoClick);

				parentPriv.DoubleClick += new EventHandler(DoDoubleClick);

				handlersAdded = true;
			}
		}

		/// <summary>
		/// Causes the parent object of this element to remove the 
		/// appropriate event handler for the mouse events.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual void DetachListeners()
		{
			if (parentPriv != null && handlersAdded)
			{
				// The -= calls create new delegates, but delegates that point at the same method
				// and target compare equal, so the earlier handlers are removed.
				parentPriv.MouseDown -= new MouseEventHandler(DoMouseDown);
				parentPriv.MouseUp -= new MouseEventHandler(DoMouseUp);
				parentPriv.MouseMove -= new MouseEventHandler(DoMouseMove);
				parentPriv.Click -= new EventHandler(DoClick);

				parentPriv.DoubleClick -= new EventHandler(DoDoubleClick);

				handlersAdded = false;
			}
		}

		protected virtual void OnBackgroundImageChanged(object sender, EventArgs e)
		{
			if (BackgroundImageChanged != null)
			{
				BackgroundImageChanged(sender, e);
			}
			Refresh();
		}

		protected virtual void OnForegroundImageChanged(object sender, EventArgs e)
		{
			if (ForegroundImageChanged != null)
			{
				ForegroundImageChanged(sender, e);
			}
			Refresh();
		}

		protected virtual void OnPictureChanged(object sender, EventArgs e)
		{
			if (PictureChanged != null)
			{
				PictureChanged(sender, e);
			}
			Refresh();
		}

		protected virtual void OnParentChanged(EventArgs e)
		{
			// Refresh runs only when ParentChanged has subscribers; with none, a new parent does
			// not repaint.
			if (ParentChanged != null)
			{
				ParentChanged(this, e);
				Refresh();
			}
		}

		protected virtual void OnChanged(object sender, EventArgs e)
		{
			if (Changed != null)
			{
				Changed(sender, e);
			}
			Refresh();
		}

		protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(sender, e);
			}
		}

        protected virtual void OnNameChanging(object sender, NameChangingEventArgs e)
        {
            if (NameChanging != null)
            {
                NameChanging(sender, e);
            }
        }

		protected virtual void ProcessMouseDown(MouseEventArgs e)
		{
			// Only the left button toggles; a cancelled event is skipped once and the flag is then
			// cleared for any button.
			if (!cancelMousePriv && e.Button == MouseButtons.Left)
			{
				ToggleState();
			}
			// Clearing after every press means CancelMouse suppresses exactly one event.
			cancelMousePriv = false;
		}

		protected virtual void OnMouseDown(MouseEventArgs e)
		{
			if (MouseDown != null)
			{
				MouseDown(this, e);
			}
			ProcessMouseDown(e);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual void DoMouseDown(object sender, MouseEventArgs e)
		{
			// Hit testing uses the float bounds and host-control coordinates, so the element's
			// rectangle must be in the host's client space.
			if (Visible && r.Contains(e.X, e.Y))
			{
				OnMouseDown(e);
			}
		}

		protected virtual void ProcessMouseUp(MouseEventArgs e)
		{
			if (!cancelMousePriv && e.Button == MouseButtons.Left)
			{
				ToggleState();
			}
			cancelMousePriv = false;
		}

		protected virtual void OnMouseUp(MouseEventArgs e)
		{
			if (MouseUp != null)
			{
				MouseUp(this, e);
			}
			ProcessMouseUp(e);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual void DoMouseUp(object sender, MouseEventArgs e)
		{
			if (Visible && r.Contains(e.X, e.Y))
			{
				OnMouseUp(e);
			}
		}

		protected virtual void OnMouseMove(MouseEventArgs e)
		{
			if (MouseMove != null)
			{
				MouseMove(this, e);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual void DoMouseMove(object sender, MouseEventArgs e)
		{
			if (Visible && r.Contains(e.X, e.Y))
			{
				OnMouseMove(e);
			}
		}

		protected virtual void OnClick(EventArgs e)
		{
			if (Click != null)
			{
				Click(this, e);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual void DoClick(object sender, EventArgs e)
		{
			// Click gives no position, so the current cursor position is mapped into the host's
			// coordinates; Parent must not be null here.
			if (Visible && Enabled && r.Contains(Parent.PointToClient(Control.MousePosition)))
			{
				OnClick(e);
			}
		}

		protected virtual void OnDoubleClick(EventArgs e)
		{
			if (DoubleClick != null)
			{
				DoubleClick(this, e);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual void DoDoubleClick(object sender, EventArgs e)
		{
			if (Visible && Enabled && r.Contains(Parent.PointToClient(Control.MousePosition)))
			{
				OnDoubleClick(e);
			}
		}


		public virtual void Refresh()
		{
			Update();
		}

		/// <summary>
		/// Resets the list of child elements.
		/// </summary>
		protected virtual void ResetElements()
		{
			elements = new Elements();
		}


		/// <summary>
		/// Resets the Parent property.
		/// </summary>
        [Browsable(false)]
        protected virtual void ResetParent()
		{
			DetachListeners();
			parentPriv = null;
		}

		/// <summary>
		/// Reinitializes the ElementWindowless properties to default values, including the parent control 
		/// and the list of child elements.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual void Reset()
		{
			// Reset runs from the constructor, so every step writes fields or calls virtuals that
			// must cope with an unparented, freshly built element.
			ResetPictureMargin();

			ResetBackColor();
			ResetForeColor();
			ResetAlignHorz();
			ResetAlignVert();

			ResetAlignText();
			// ResetTextOrientation and the margin resets call Refresh; this does no work while
			// parentPriv is still null.
			ResetTextOrientation();
			ResetPictureOrientation();

			ResetPictureTransparencyColor();

			ResetMarginRight();
			ResetMarginLeft();
			ResetMarginTop();
			ResetMarginBottom();

			ResetText();
			ResetFont();

			ResetBorder();
			ResetPicture();
			ResetForegroundImage();
			ResetBackgroundImage();

			ResetCanFocus();
			ResetEnabled();
			ResetVisible();
			ResetTag();

			cancelMousePriv = false;
			selectablePriv = true;
			focused = false;
			// ResetParent detaches the listeners from the old control before clearing the parent
			// field.
			ResetParent();
			drawFocusRect = DrawFocusRectangle.Default;

			wrapPriv = false;
			elemState = ElementState.Normal;
			redrawPriv = true;
			paintingPriv = false;

			// The notify list and the child list are replaced, not cleared, so anyone still
			// holding the old lists keeps its contents.
			stateNotifyList = new ArrayList();
			ResetElements();
		}

		/// <summary>
		/// Makes a copy of this ElementWindowless.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual System.Object Clone()
		{
			// A clone always has the base type ElementWindowless, even when called on a subclass.
			return new ElementWindowless(this);
		}

		/// <summary>
		/// Changes the state of this ElementWindowless.
		/// </summary>
		/// <param name="eState"></param>
		/// <remarks>
		/// <p>Use the SetState method to change the state of the ElementWindowless object, indicating whether the item has been selected.</p>
		/// </remarks>
		public virtual void SetState(ElementState eState)
		{
			State = eState;
		}

		/// <summary>
		/// Toggles the state of this element.
		/// </summary>
		/// <remarks>
		/// <p>Use the ToggleState method to switch the element between the Normal and Inverted states. An Inactive element is not changed.</p>
		/// </remarks>
		public virtual void ToggleState()
		{
			// Inactive is never changed; any state other than Normal or Inverted is written back
			// unchanged.
			if (elemState == ElementState.Inactive)
			{
				return;
			}
			ElementState eTemp;
			if (elemState == ElementState.Inverted)
			{
				eTemp = ElementState.Normal;
			}
			else if (elemState == ElementState.Normal)
			{
				eTemp = ElementState.Inverted;
			}
			else
			{
				eTemp = elemState;
			}
			SetState(eTemp);
		}

		/// <summary>
		/// Gets the client area of this element.
		/// </summary>
		/// <returns></returns>
		public virtual Rectangle GetClientRectangle()
		{
			// An empty element skips the border and margin inset, which would give a negative
			// size.
			if (r.IsEmpty)
			{
				// Truncates with a cast rather than rounding the way Rectangle does, so results
				// can differ by a pixel.
				return new Rectangle((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);
			}

			return GetClientRectangle(new Rectangle((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height));
		}

		/// <summary>
		/// Gets the client area of this element.
		/// </summary>
		/// <param name="rectInput"></param>
		/// <returns></returns>
		public virtual Rectangle GetClientRectangle(Rectangle rectInput)
		{
			Rectangle retval = new Rectangle(rectInput.Location, rectInput.Size);

			if (borderPriv != null)
			{
				retval.X += borderPriv.Inset.Left;
				retval.Y += borderPriv.Inset.Top;
				// Example: 100 wide with 2px border insets and 3px side margins gives X+5 and
				// width 90; large insets can make the width negative.
				retval.Width -= borderPriv.Inset.Left + borderPriv.Inset.Right;
				retval.Height -= borderPriv.Inset.Top + borderPriv.Inset.Bottom;
			}

			retval.X += marginLeft;
			retval.Y += marginTop;
			retval.Width -= (marginLeft + marginRight);
			retval.Height -= (marginTop + marginBottom);

			return retval;
		}

		protected virtual RectangleF GetClientRectangleF()
		{
			if (r.IsEmpty)
			{
				return new RectangleF(r.X, r.Y, r.Width, r.Height);
			}

			return GetClientRectangleF(new RectangleF(r.X, r.Y, r.Width, r.Height));
		}

		protected virtual RectangleF GetClientRectangleF(RectangleF rectInput)
		{
			RectangleF retval = new RectangleF(rectInput.Location, rectInput.Size);

			if (borderPriv != null)
			{
				retval.X += borderPriv.Inset.Left;
				retval.Y += borderPriv.Inset.Top;
				retval.Width -= borderPriv.Inset.Left + borderPriv.Inset.Right;
				retval.Height -= borderPriv.Inset.Top + borderPriv.Inset.Bottom;
			}

			retval.X += marginLeft;
			retval.Y += marginTop;
			retval.Width -= (marginLeft + marginRight);
			retval.Height -= (marginTop + marginBottom);

			return retval;
		}



		/// <summary>
		/// Paints an element on the given graphics context, within the bounds specified.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rectInput"></param>
		public virtual void OnPaint(Graphics g, Rectangle rectInput)
		{
			if (Visible && redrawPriv)
			{
				Rectangle rect = GetClientRectangle(rectInput);

				// Painting is skipped when insets leave no positive client area.
				if (!rect.IsEmpty && rect.Width > 0 && rect.Height > 0)
				{
					PaintTextAndPicture(g, rect);
					PaintForegroundImage(g, rect);
					PaintElements(g, rect);
					PaintFocusRectangle(g, rect);
					PaintSpecialForeground(g, rect);
				}
			}
		}

		public virtual void OnPaint(Graphics g, Rectangle rectInput, ElementStyle overrideStyle)
		{
			if (overrideStyle != null)
			{
				// The override style is applied with redraw off so that applying it does not
				// invalidate the host while painting.
				bool oldRedraw = Redraw;
				ElementStyle s = GetElementStyle();

				SetRedraw(false, false);
				SetElementStyle(overrideStyle);
				SetRedraw(oldRedraw, false);

				OnPaint(g, rectInput);

				SetRedraw(false, false);
				// Restores the saved style with clearUnsetProps true, so any property the override
				// set but the saved style lacked goes back to its default.
				SetElementStyle(s, true);
				SetRedraw(oldRedraw, false);
			}
			else
			{
				OnPaint(g, rectInput);
			}
		}

		protected virtual void GetTextAndPictureRectangles(Graphics g, Rectangle r, ref Rectangle rPict, ref Rectangle rText)
		{
			int pictWidth = 0;
			int pictHeight = 0;
			int textWidth = 0;
			int textHeight = 0;
			int offsetWidth = 0;
			int offsetHeight = 0;
			int marginSpace = 0;
			int combinedWidth = 0;
			int combinedHeight = 0;
			// The text-picture gap counts only when a picture exists, so text alone is never
			// offset by the margin.
			int textPictureMargin = (picture != null) ? pictMargin : 0;

            Rectangle rectCheck = new Rectangle(r.X, r.Y, r.Width, r.Height);

			Font fontUse = GetFont();

			if (textPriv != null)
			{
				StringFormat sf = new StringFormat();
				if (!(TextWrap))
				{
					sf.FormatFlags = sf.FormatFlags | StringFormatFlags.NoWrap;
				}
				// Text is measured inside the full client rectangle so wrapping follows the
				// available width.
				SizeF textSize = GetRotatedTextSize(g, textPriv, fontUse, rectCheck, textOrient, TextWrap, sf.HotkeyPrefix, StringTrimming.Character);
				textWidth = (int)Math.Ceiling(textSize.Width);
				textHeight = (int)Math.Ceiling(textSize.Height);
				sf.Dispose();
			}


			if (picture != null)
			{
				switch (pictureOrient)
				{
					case PictureOrientation.PictureRotateNone:
					case PictureOrientation.PictureRotate180:
						pictWidth = Math.Max(pictWidth, picture.Width);
						pictHeight = Math.Max(pictHeight, picture.Height);
						break;
					case PictureOrientation.PictureRotate90:
					case PictureOrientation.PictureRotate270:
						// For 90° and 270° the picture's width and height swap places, so the
						// layout reserves the rotated footprint.
						pictWidth = Math.Max(pictWidth, picture.Height);
						pictHeight = Math.Max(pictHeight, picture.Width);
						break;
				}
				
			}

			rPict = new Rectangle(0, 0, 0, 0);
			rText = new Rectangle(0, 0, 0, 0);

			switch (talignPriv)
			{
				case TextAlign.TextRightPictLeft:
					rPict.X = rectCheck.X;
					// Side by side: e.g. picture 16, margin 2 and text 40 give text X = X+18 and a
					// combined width of 58.
					rText.X = rPict.X + pictWidth + textPictureMargin;
					combinedHeight = Math.Max(pictHeight, textHeight);
					offsetHeight = combinedHeight - pictHeight;
					rPict.Y = rectCheck.Y + offsetHeight / 2;
					offsetHeight = combinedHeight - textHeight;
					rText.Y = rectCheck.Y + offsetHeight / 2;
					combinedWidth = textWidth + pictWidth + textPictureMargin;
					break;
				case TextAlign.TextLeftPictRight:
					rText.X = rectCheck.X;
					rPict.X = rText.X + textWidth + textPictureMargin;
					combinedHeight = Math.Max(pictHeight, textHeight);
					offsetHeight = combinedHeight - pictHeight;
					rPict.Y = rectCheck.Y + offsetHeight / 2;
					offsetHeight = combinedHeight - textHeight;
					rText.Y = rectCheck.Y + offsetHeight / 2;
					combinedWidth = textWidth + pictWidth + textPictureMargin;
					break;
				case TextAlign.TextTopPictBottom:
					rText.Y = rectCheck.Y;
					rPict.Y = rText.Y + textHeight + textPictureMargin;
					combinedWidth = Math.Max(pictWidth, textWidth);
					offsetWidth = combinedWidth - pictWidth;
					rPict.X = rectCheck.X + offsetWidth / 2;
					offsetWidth = combinedWidth - textWidth;
					rText.X = rectCheck.X + offsetWidth / 2;
					// Stacked layouts leave textPictureMargin out of combinedHeight even though
					// rPict or rText is offset by it, so vertical centring is off by the margin.
					combinedHeight = pictHeight + textHeight;
					combinedWidth = Math.Max(pictWidth, textWidth);
					break;
				case TextAlign.TextBottomPictTop:
					rPict.Y = rectCheck.Y;
					rText.Y = rPict.Y + pictHeight + textPictureMargin;
					combinedWidth = Math.Max(pictWidth, textWidth);
					offsetWidth = combinedWidth - pictWidth;
					rPict.X = rectCheck.X + offsetWidth / 2;
					offsetWidth = combinedWidth - textWidth;
					rText.X = rectCheck.X + offsetWidth / 2;
					combinedHeight = pictHeight + textHeight;
					combinedWidth = Math.Max(pictWidth, textWidth);
					break;
			}

			// rectCheck is updated after layout but not read again later.
			rectCheck.X = rectCheck.X + combinedWidth + textPictureMargin;
			rectCheck.Width = rectCheck.Width - combinedWidth;

			marginSpace = marginSpace + combinedWidth + textPictureMargin;

			rPict.Height = pictHeight;
			rPict.Width = pictWidth;
			rText.Height = textHeight;
			rText.Width = textWidth;

			if (halignPriv == HorizontalAlignment.Center)
			{
				// Centring uses integer halving: client width 100 and used width 60 shift both
				// parts right by 20.
				rPict.X = rPict.X + (r.Width - marginSpace) / 2;
				rText.X = rText.X + (r.Width - marginSpace) / 2;
			}
			else if (halignPriv == HorizontalAlignment.Right)
			{
				rPict.X = rPict.X + r.Width - marginSpace;
				rText.X = rText.X + r.Width - marginSpace;
			}

			if (valignPriv == VerticalAlignment.Center)
			{
				rPict.Y = rPict.Y + (r.Height - combinedHeight) / 2;
				rText.Y = rText.Y + (r.Height - combinedHeight) / 2;
			}
			else if (valignPriv == VerticalAlignment.Bottom)
			{
				rPict.Y = rPict.Y + r.Height - combinedHeight;
				rText.Y = rText.Y + r.Height - combinedHeight;
			}

			// Results are clipped to the client rectangle, so oversized text or pictures never
			// paint outside it.
			rPict = Rectangle.Intersect(r, rPict);
			rText = Rectangle.Intersect(r, rText);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void AdjustStringFormat(ref StringFormat fmt)
		{
		}

		protected virtual void PaintText(Graphics g, Rectangle rText)
		{
			if (textPriv != null)
			{
				Font fontUse = GetFont();
				StringFormat sf = new StringFormat();
				AdjustStringFormat(ref sf);

				Color cUse = IsGrayscale ? ToGrayscale(this.foreColor) : this.foreColor;
				// Inactive or disabled elements always draw in GrayText, which overrides both
				// ForeColor and grayscale.
				DrawRotatedText(g, textPriv, fontUse, State == ElementState.Inactive || !Enabled ? SystemColors.GrayText : cUse, rText, halignPriv, valignPriv, textOrient, wrapPriv, false, sf.HotkeyPrefix, sf.Trimming, rText.Height, true, angle, this.rightToLeft);
				sf.Dispose();
			}
		}

		protected virtual void PaintPicture(Graphics g, Rectangle rPict)
		{
			if (picture != null)
			{
				Rectangle rRotate = rPict;

				System.Drawing.Imaging.ImageAttributes ia = new System.Drawing.Imaging.ImageAttributes();
				if (transpColor != Color.Empty)
				{
                    // The colour key runs from colour - tolerance to colour + tolerance, clamped
                    // to 0 to 255 per channel; e.g. R 250 with tolerance 10 gives 240 to 255.
                    Color lowerColor = Color.FromArgb(Math.Max(transpColor.R - tolPriv, 0), Math.Max(transpColor.G - tolPriv, 0), Math.Max(transpColor.B - tolPriv, 0));
					Color upperColor = Color.FromArgb(Math.Min(transpColor.R + tolPriv, 255), Math.Min(transpColor.G + tolPriv, 255), Math.Min(transpColor.B + tolPriv, 255));
					ia.SetColorKey(lowerColor, upperColor);
				}

				// The graphics state is saved because the rotation cases change the transform;
				// Restore puts it back for later painting.
				System.Drawing.Drawing2D.GraphicsState saveState = g.Save();

                Image transformedPicture = null;
                // Locks on the picture so a shared image is not grayscaled or drawn from two
                // threads at once.
                lock (this.Picture)
                    transformedPicture = IsGrayscale ? ToGrayscale(this.Picture) : this.Picture;

                switch (pictureOrient)
				{
					case PictureOrientation.PictureRotateNone:
					case PictureOrientation.PictureRotateCustom:
						g.DrawImage(transformedPicture, rPict, 0, 0, picture.Width, picture.Height, GraphicsUnit.Pixel, ia);
						break;
					case PictureOrientation.PictureRotate90:
						// Translate then rotate about the origin: the destination is swapped and
						// negated so the rotated image lands back in rPict.
						g.TranslateTransform(rPict.Width, 0);
						g.RotateTransform(90);
						rRotate.X = rPict.Y;
						rRotate.Y = -rPict.X;
						lock (picture)
							g.DrawImage(transformedPicture, rRotate, 0, 0, rPict.Width, rPict.Height, GraphicsUnit.Pixel, ia);
						break;
					case PictureOrientation.PictureRotate180:
						g.TranslateTransform(rPict.Width, rPict.Height);
						g.RotateTransform(180);
						rRotate.X = -rPict.X;
						rRotate.Y = -rPict.Y;
						lock (picture)
							g.DrawImage(transformedPicture, rRotate, 0, 0, rPict.Width, rPict.Height, GraphicsUnit.Pixel, ia);
						break;
					case PictureOrientation.PictureRotate270:
						g.TranslateTransform(0, rPict.Height);
						g.RotateTransform(-90);
						rRotate.X = -rPict.Y;
						rRotate.Y = rPict.X;
						lock (picture)
							g.DrawImage(transformedPicture, rRotate, 0, 0, rPict.Width, rPict.Height, GraphicsUnit.Pixel, ia);
						break;
				}

				g.Restore(saveState);
				// Only the grayscale copy was created here; the original picture must not be
				// disposed.
				if (IsGrayscale)
				{
					transformedPicture.Dispose();
				}
				ia.Dispose();
			}
		}

		protected virtual void PaintTextAndPicture(Graphics g, Rectangle r)
		{
			Rectangle rPict = new Rectangle(0, 0, 0, 0);
			Rectangle rText = new Rectangle(0, 0, 0, 0);
			GetTextAndPictureRectangles(g, r, ref rPict, ref rText);
			PaintPicture(g, rPict);
			PaintText(g, rText);
		}


		protected virtual void PaintForegroundImage(Graphics g, Rectangle r)
		{
			if (foregroundImagePriv != null && foregroundImagePriv.Image != null)
			{
				foregroundImagePriv.Paint(g, r.X, r.Y, r.Width, r.Height, IsGrayscale);
			}
		}


		protected virtual void PaintFocusRectangle(Graphics g, Rectangle r)
		{
			if (canFocusPriv && Focused)
			{
				Rectangle rPict = Rectangle.Empty;
				Rectangle rText = Rectangle.Empty;
				GetTextAndPictureRectangles(g, r, ref rPict, ref rText);
				Pen p = new Pen(SystemColors.Highlight, 1);
				p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

				switch (drawFocusRect)
				{
					case DrawFocusRectangle.Default:
					case DrawFocusRectangle.AroundEdge:
						// Inset by one pixel so the dotted line stays inside the client area.
						r.Inflate(-1, -1);
						g.DrawRectangle(p, r.X, r.Y, r.Width, r.Height);
						break;
					case DrawFocusRectangle.AroundPicture:
						rPict.Inflate(1, 1);
						g.DrawRectangle(p, rPict.X, rPict.Y, rPict.Width, rPict.Height);
						break;
					case DrawFocusRectangle.AroundText:
						rText.Inflate(1, 1);
						g.DrawRectangle(p, rText.X, rText.Y, rText.Width, rText.Height);
						break;
					case DrawFocusRectangle.AroundTextAndPicture:
						// Union covers the picture, the text and the space between them in one
						// rectangle.
						rText = Rectangle.Union(rPict, rText);
						rText.Inflate(1, 1);
						g.DrawRectangle(p, rText.X, rText.Y, rText.Width, rText.Height);
						break;
				}
				p.Dispose();
			}
		}


		protected virtual void PaintElements(Graphics g, Rectangle faceRect)
		{
			foreach (IElement eChild in Elements)
			{
				if (eChild is ElementWindowless && eChild.Visible)
				{
					Rectangle rectChild = eChild.Rectangle;
					// Zero-sized children are skipped, but negative sizes are still painted.
					if (rectChild.Width != 0 && rectChild.Height != 0)
					{
						eChild.OnPaintBackground(g, rectChild);
						eChild.OnPaint(g, rectChild);
					}
				}
			}
		}


		protected virtual void PaintBorder(Graphics g, Rectangle r)
		{
			if (borderPriv != null)
			{
				// When inverted, a bevel border paints the opposite bevel so the element looks
				// pressed.
				if (elemState == ElementState.Inverted && borderPriv is BevelBorder)
				{
					if (((BevelBorder)borderPriv).Type == BevelBorderType.Lowered)
					{
						((BevelBorder)borderPriv).PaintRaised(g, r.X, r.Y, r.Width, r.Height);
					}
					else if (((BevelBorder)borderPriv).Type == BevelBorderType.Raised)
					{
						((BevelBorder)borderPriv).PaintLowered(g, r.X, r.Y, r.Width, r.Height);
					}
					else
					{
						borderPriv.Paint(g, r.X, r.Y, r.Width, r.Height);
					}
				}
				else
				{
					borderPriv.Paint(g, r.X, r.Y, r.Width, r.Height);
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

		protected virtual void PaintSpecialBackground(Graphics g, Rectangle r)
		{
		}

		protected virtual void PaintSpecialForeground(Graphics g, Rectangle r)
		{
		}

		protected virtual void PaintBackColor(Graphics g, Rectangle r)
		{
			Color cUse = IsGrayscale ? ToGrayscale(backColor) : backColor;

			if (elemState == ElementState.Inactive)
			{
                // The hatch colour falls back to Control when the back colour is already GrayText,
                // so the pattern stays visible.
                System.Drawing.Color checkerColor = cUse != SystemColors.GrayText ? SystemColors.GrayText : SystemColors.Control;
                System.Drawing.Drawing2D.HatchBrush brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.LightUpwardDiagonal, checkerColor, cUse);
				g.FillRectangle(brush, r);
				brush.Dispose();
			}
			else
			{
				SolidBrush brush = new SolidBrush(cUse);
				g.FillRectangle(brush, r);
				brush.Dispose();
			}
		}

		public virtual void OnPaintBackground(Graphics g, Rectangle rectInput)
		{
			if (Visible && redrawPriv)
			{
				PaintBackColor(g, rectInput);
				PaintBackgroundImage(g, rectInput);
				PaintBorder(g, rectInput);
				PaintSpecialBackground(g, rectInput);
			}
		}

		public virtual void OnPaintBackground(Graphics g, Rectangle rectInput, ElementStyle overrideStyle)
		{
			if (overrideStyle != null)
			{
				bool oldRedraw = Redraw;
				ElementStyle s = GetElementStyle();

				SetRedraw(false, false);
				SetElementStyle(overrideStyle);
				SetRedraw(oldRedraw, false);

				OnPaintBackground(g, rectInput);

				SetRedraw(false, false);
				SetElementStyle(s, true);
				SetRedraw(oldRedraw, false);
			}
			else
			{
				OnPaintBackground(g, rectInput);
			}
		}


		public virtual void SetElementStyle(ElementStyle style)
		{
			SetElementStyle(style, false);
		}


		/// <summary>
		/// Sets the style of this ElementWindowless to match with that of the provided ElementStyle.
		/// </summary>
		/// <param name="style"></param>
		/// <param name="clearUnsetProps"></param>
		/// <remarks>
		/// <p>Use the SetElementStyle method to apply ElementStyle settings to the ElementWindowless.</p>
		/// </remarks>
		public virtual void SetElementStyle(ElementStyle style, bool clearUnsetProps)
		{
			// Unset properties are left alone unless clearUnsetProps is true, which then resets
			// them; the property setters raise their change events.
			if (style.IsFontSet())
			{
				Font = (Font)style.Font.Clone();
			}
			else if (clearUnsetProps)
			{
				ResetFont();
			}

			if (style.IsBackColorSet())
			{
				BackColor = style.BackColor;
			}
			else if (clearUnsetProps)
			{
				ResetBackColor();
			}

			if (style.IsForeColorSet())
			{
				ForeColor = style.ForeColor;
			}
			else if (clearUnsetProps)
			{
				ResetForeColor();
			}

			if (style.IsAlignHorzSet())
			{
				AlignHorz = style.AlignHorz;
			}
			else if (clearUnsetProps)
			{
				ResetAlignHorz();
			}

			if (style.IsAlignVertSet())
			{
				AlignVert = style.AlignVert;
			}
			else if (clearUnsetProps)
			{
				ResetAlignVert();
			}

			if (style.IsAlignTextSet())
			{
				AlignText = style.AlignText;
			}
			else if (clearUnsetProps)
			{
				ResetAlignText();
			}

			if (style.IsTextOrientationSet())
			{
				TextOrientation = style.TextOrientation;
			}
			else if (clearUnsetProps)
			{
				ResetTextOrientation();
			}

			if (style.IsPictureOrientationSet())
			{
				PictureOrientation = style.PictureOrientation;
			}
			else if (clearUnsetProps)
			{
				ResetPictureOrientation();
			}

			if (style.IsPictureTransparencyColorSet())
			{
				PictureTransparencyColor = style.PictureTransparencyColor;
			}
			else if (clearUnsetProps)
			{
				ResetPictureTransparencyColor();
			}

			if (style.IsCanFocusSet())
			{
				CanFocus = style.CanFocus;
			}
			else if (clearUnsetProps)
			{
				ResetCanFocus();
			}

			if (style.IsVisibleSet())
			{
				Visible = style.Visible;
			}
			else if (clearUnsetProps)
			{
				ResetVisible();
			}

			if (style.IsEnabledSet())
			{
				Enabled = style.Enabled;
			}
			else if (clearUnsetProps)
			{
				ResetEnabled();
			}

			if (style.IsBorderSet())
			{
				Border = style.Border;
			}
			else if (clearUnsetProps)
			{
				ResetBorder();
			}

			if (style.IsPictureSet())
			{
				// Picture, images and text are cloned so the element does not share mutable
				// objects with the style; Border is shared.
				Picture = (Image)style.Picture.Clone();
			}
			else if (clearUnsetProps)
			{
				ResetPicture();
			}

			if (style.IsPictureMarginSet())
			{
				PictureMargin = style.PictureMargin;
			}
			else if (clearUnsetProps)
			{
				ResetPictureMargin();
			}

			if (style.IsForegroundImageSet())
			{
				ForegroundImage = (Picture)style.ForegroundImage.Clone();
			}
			else if (clearUnsetProps)
			{
				ResetForegroundImage();
			}

			if (style.IsBackgroundImageSet())
			{
				BackgroundImage = (Picture)style.BackgroundImage.Clone();
			}
			else if (clearUnsetProps)
			{
				ResetBackgroundImage();
			}

			if (style.IsTextSet())
			{
				Text = (string)style.Text.Clone();
			}
			else if (clearUnsetProps)
			{
				ResetText();
			}

			if (style.IsMarginRightSet())
			{
				MarginRight = style.MarginRight;
			}
			else if (clearUnsetProps)
			{
				ResetMarginRight();
			}

			if (style.IsMarginLeftSet())
			{
				MarginLeft = style.MarginLeft;
			}
			else if (clearUnsetProps)
			{
				ResetMarginLeft();
			}

			if (style.IsMarginTopSet())
			{
				MarginTop = style.MarginTop;
			}
			else if (clearUnsetProps)
			{
				ResetMarginTop();
			}

			if (style.IsMarginBottomSet())
			{
				MarginBottom = style.MarginBottom;
			}
			else if (clearUnsetProps)
			{
				ResetMarginBottom();
			}


			Refresh();
		}


		/// <summary>
		/// Gets the style of this ElementWindowless as an ElementStyle object.
		/// </summary>
		/// <returns></returns>
		public virtual ElementStyle GetElementStyle()
		{
			ElementStyle s = new ElementStyle();

			// Only values that differ from the defaults go into the style, so applying it with
			// clearUnsetProps gives back the same element.
			if (font != null)
			{
				s.Font = (Font)Font.Clone();
			}
			if (BackColor != BACK_COLOR_DEFAULT)
			{
				s.BackColor = BackColor;
			}
			if (ForeColor != FORE_COLOR_DEFAULT)
			{
				s.ForeColor = ForeColor;
			}
			if (AlignHorz != HorizontalAlignment.Center)
			{
				s.AlignHorz = AlignHorz;
			}
			if (AlignVert != VerticalAlignment.Center)
			{
				s.AlignVert = AlignVert;
			}

			if (AlignText != TextAlign.TextBottomPictTop)
			{
				s.AlignText = AlignText;
			}
			if (TextOrientation != TextOrientation.TextHorizontal)
			{
				s.TextOrientation = TextOrientation;
			}
			if (PictureOrientation != PictureOrientation.PictureRotateNone)
			{
				s.PictureOrientation = PictureOrientation;
			}

			if (PictureTransparencyColor != Color.Empty)
			{
				s.PictureTransparencyColor = PictureTransparencyColor;
			}

			if (MarginRight != 0)
			{
				s.MarginRight = MarginRight;
			}
			if (MarginLeft != 0)
			{
				s.MarginLeft = MarginLeft;
			}
			if (MarginTop != 0)
			{
				s.MarginTop = MarginTop;
			}
			if (MarginBottom != 0)
			{
				s.MarginBottom = MarginBottom;
			}

			if (!CanFocus)
			{
				s.CanFocus = CanFocus;
			}
			if (!Visible)
			{
				s.Visible = Visible;
			}
			if (!Enabled)
			{
				s.Enabled = Enabled;
			}

			if (Border != null)
			{
				s.Border = Border;
			}

			if (picture != null)
			{
				s.Picture = (Image)picture.Clone();
			}
			if (PictureMargin != PICTURE_MARGIN_DEFAULT)
			{
				s.PictureMargin = PictureMargin;
			}
			if (ForegroundImage != null)
			{
				s.ForegroundImage = (Picture)ForegroundImage.Clone();
			}
			if (BackgroundImage != null)
			{
				s.BackgroundImage = (Picture)BackgroundImage.Clone();
			}
			if (Text != null)
			{
				s.Text = (string)Text.Clone();
			}

			return s;
		}


		/// <summary>
		/// Adds an element to the list of elements to notify when the state of this element changes.
		/// </summary>
		/// <param name="target"></param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void AddStateNotify(IStateNotify target)
		{
			if (stateNotifyList == null)
			{
				stateNotifyList = new ArrayList();
			}
			// Duplicates are not checked here, so a target added twice is notified twice.
			stateNotifyList.Add(target);
		}

		/// <summary>
		/// Removes an element from the list of elements to notify when the state of this element changes.
		/// </summary>
		/// <param name="target"></param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void RemoveStateNotify(IStateNotify target)
		{
			stateNotifyList.Remove(target);
		}

		/// <summary>
		/// Notifies all registered elements that the state of this element has changed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void FireStateNotify()
		{
			// Changing the list from a StateNotify callback invalidates the enumerator and throws.
			foreach (IStateNotify s in stateNotifyList)
			{
				s.StateNotify(this);
			}
		}


		/// <summary>
		/// Returns the measurement of text if it were to be drawn, according to the rotation angle.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="s"></param>
		/// <param name="font"></param>
		/// <param name="r"></param>
		/// <param name="textOrientation"></param>
		/// <param name="wordWrap"></param>
		/// <param name="hotkeyPrefix"></param>
		/// <param name="stringTrim"></param>
		/// <returns></returns>
		public static System.Drawing.Size GetRotatedTextSize(System.Drawing.Graphics g, System.String s, System.Drawing.Font font, System.Drawing.Rectangle r, TextOrientation textOrientation, bool wordWrap, System.Drawing.Text.HotkeyPrefix hotkeyPrefix, System.Drawing.StringTrimming stringTrim)
		{
            SizeF retval = GetRotatedTextSize(g, s, font, new RectangleF(r.X, r.Y, r.Width, r.Height), textOrientation, wordWrap, hotkeyPrefix, stringTrim);
            // Measurements are rounded up to whole pixels so the text is never cut off.
            return new Size((int)Math.Ceiling(retval.Width), (int)Math.Ceiling(retval.Height));
		}

        public static System.Drawing.SizeF GetRotatedTextSize(System.Drawing.Graphics g, System.String s, System.Drawing.Font font, System.Drawing.RectangleF r, TextOrientation textOrientation, bool wordWrap, System.Drawing.Text.HotkeyPrefix hotkeyPrefix, System.Drawing.StringTrimming stringTrim)
        {
            SizeF retval = GetRotatedTextSize(g, s, font, new RectangleF(r.X, r.Y, r.Width, r.Height), textOrientation, wordWrap, false, hotkeyPrefix, stringTrim);
            return new Size((int)Math.Ceiling(retval.Width), (int)Math.Ceiling(retval.Height));
        }

        public static System.Drawing.SizeF GetRotatedTextSize(System.Drawing.Graphics g, System.String s, System.Drawing.Font font, System.Drawing.RectangleF r, TextOrientation textOrientation, bool wordWrap, Boolean multiline, System.Drawing.Text.HotkeyPrefix hotkeyPrefix, System.Drawing.StringTrimming stringTrim)
        {
            SizeF retval = FarPoint.Win.Text.TextHelper.Measure(
                                                        g, s, font,
                                                        Color.Empty,    
                                                        new RectangleF(r.X, r.Y, r.Width, r.Height),
                                                        HorizontalAlignment.Left,
                                                        VerticalAlignment.Top,
                                                        textOrientation, wordWrap, multiline,
                                                        hotkeyPrefix, stringTrim, 
                                                        0, 
                                                        false, 0d, 0);

            return new Size((int)Math.Ceiling(retval.Width), (int)Math.Ceiling(retval.Height));
        }

		public static System.Drawing.SizeF GetRotatedTextSize(System.Drawing.Graphics g, System.String s, System.Drawing.Font font, System.Drawing.RectangleF r, TextOrientation textOrientation, bool wordWrap, System.Drawing.Text.HotkeyPrefix hotkeyPrefix, System.Drawing.StringTrimming stringTrim, double angle)
		{
            SizeF retval = FarPoint.Win.Text.TextHelper.Measure(
                                                        g, s, font,
                                                        Color.Empty,
                                                        new RectangleF(r.X, r.Y, r.Width, r.Height),
                                                        HorizontalAlignment.Left,
                                                        VerticalAlignment.Top,
                                                        textOrientation, wordWrap, false,
                                                        hotkeyPrefix, stringTrim,
                                                        0,
                                                        false, angle, 0);

            // The values are already whole numbers but come back as SizeF for callers that expect
            // floats.
            return new SizeF((int)Math.Ceiling(retval.Width), (int)Math.Ceiling(retval.Height));
		}


		/// <summary>
		/// Renders the text, given the measurements resulting from the GetRotatedTextSize method.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="s"></param>
		/// <param name="font"></param>
		/// <param name="foreColor"></param>
		/// <param name="rectText"></param>
		/// <param name="halign"></param>
		/// <param name="textOrientation"></param>
		/// <param name="wordWrap"></param>
		/// <param name="hotkeyPrefix"></param>
		/// <param name="stringTrim"></param>
		/// <param name="drawRectHeight">NOTE: For some reason, when textOrientation is set to Vertical/VerticalFlip,
		/// DrawString occurs below the set drawRect. drawRectHeight is a fix for this issue.</param>
		public static void DrawRotatedText(System.Drawing.Graphics g, System.String s, System.Drawing.Font font, System.Drawing.Color foreColor, System.Drawing.Rectangle rectText, HorizontalAlignment halign, TextOrientation textOrientation, bool wordWrap, System.Drawing.Text.HotkeyPrefix hotkeyPrefix, System.Drawing.StringTrimming stringTrim, int drawRectHeight)
		{
			DrawRotatedText(g, s, font, foreColor, new RectangleF(rectText.X, rectText.Y, rectText.Width, rectText.Height), halign, VerticalAlignment.Top, textOrientation, wordWrap, hotkeyPrefix, stringTrim, drawRectHeight);
		}

		public static void DrawRotatedText(System.Drawing.Graphics g, System.String s, System.Drawing.Font font, System.Drawing.Color foreColor, System.Drawing.RectangleF rectText, HorizontalAlignment halign, TextOrientation textOrientation, bool wordWrap, System.Drawing.Text.HotkeyPrefix hotkeyPrefix, System.Drawing.StringTrimming stringTrim, int drawRectHeight)
		{
			DrawRotatedText(g, s, font, foreColor, rectText, halign, VerticalAlignment.Top, textOrientation, wordWrap, hotkeyPrefix, stringTrim, drawRectHeight);
		}

		public static void DrawRotatedText(System.Drawing.Graphics g, System.String s, System.Drawing.Font font, System.Drawing.Color foreColor, System.Drawing.RectangleF rectText, HorizontalAlignment halign, VerticalAlignment valign, TextOrientation textOrientation, bool wordWrap, System.Drawing.Text.HotkeyPrefix hotkeyPrefix, System.Drawing.StringTrimming stringTrim, int drawRectHeight)
		{
			DrawRotatedText(g, s, font, foreColor, rectText, halign, valign, textOrientation, wordWrap, hotkeyPrefix, stringTrim, drawRectHeight, true);
		}

		public static void DrawRotatedText(System.Drawing.Graphics g, System.String s, System.Drawing.Font font, System.Drawing.Color foreColor, System.Drawing.RectangleF rectText, HorizontalAlignment halign, VerticalAlignment valign, TextOrientation textOrientation, bool wordWrap, System.Drawing.Text.HotkeyPrefix hotkeyPrefix, System.Drawing.StringTrimming stringTrim, int drawRectHeight, bool adjust)
		{
			DrawRotatedText(g, s, font, foreColor, rectText, halign, valign, textOrientation, wordWrap, hotkeyPrefix, stringTrim, drawRectHeight, adjust, 0f);
		}

		public static void DrawRotatedText(System.Drawing.Graphics g, System.String s, System.Drawing.Font font, System.Drawing.Color foreColor, System.Drawing.RectangleF rectText, HorizontalAlignment halign, VerticalAlignment valign, TextOrientation textOrientation, bool wordWrap, System.Drawing.Text.HotkeyPrefix hotkeyPrefix, System.Drawing.StringTrimming stringTrim, int drawRectHeight, bool adjust, float rotationAngle)
		{
			// This overload ignores rotationAngle and always passes 0.
			DrawRotatedText(g, s, font, foreColor, rectText, halign, valign, textOrientation, wordWrap, false, hotkeyPrefix, stringTrim, drawRectHeight, adjust, 0d, false);
		}

		public static void DrawRotatedText(System.Drawing.Graphics g, System.String s, System.Drawing.Font font, System.Drawing.Color foreColor, System.Drawing.RectangleF rectText, HorizontalAlignment halign, VerticalAlignment valign, TextOrientation textOrientation, bool wordWrap, Boolean multiline, System.Drawing.Text.HotkeyPrefix hotkeyPrefix, System.Drawing.StringTrimming stringTrim, int drawRectHeight, bool adjust, float rotationAngle)
		{
            // rotationAngle is ignored here as well; only the double overloads forward it.
            DrawRotatedText(g, s, font, foreColor, rectText, halign, valign, textOrientation, wordWrap, multiline, hotkeyPrefix, stringTrim, drawRectHeight, adjust, 0d, false);
		}

        public static void DrawRotatedText(System.Drawing.Graphics g, System.String s, System.Drawing.Font font, System.Drawing.Color foreColor, System.Drawing.RectangleF rectText, HorizontalAlignment halign, VerticalAlignment valign, TextOrientation textOrientation, bool wordWrap, System.Drawing.Text.HotkeyPrefix hotkeyPrefix, System.Drawing.StringTrimming stringTrim, int drawRectHeight, bool adjust, double rotationAngle, bool rightToLeft)
        {
            DrawRotatedText(g, s, font, foreColor, rectText, halign, valign, textOrientation, wordWrap, false, hotkeyPrefix, stringTrim, drawRectHeight, adjust, rotationAngle, rightToLeft);
        }

        public static void DrawRotatedText(System.Drawing.Graphics g, System.String s, System.Drawing.Font font, System.Drawing.Color foreColor, System.Drawing.RectangleF rectText, HorizontalAlignment halign, VerticalAlignment valign, TextOrientation textOrientation, bool wordWrap, Boolean multiline, System.Drawing.Text.HotkeyPrefix hotkeyPrefix, System.Drawing.StringTrimming stringTrim, int drawRectHeight, bool adjust, double rotationAngle, bool rightToLeft)
        {
            // Passes 0 for the text indent; the next overload passes the caller's txtIndent.
            FarPoint.Win.Text.TextHelper.Draw(g, s, font, foreColor, rectText, halign, valign, textOrientation, wordWrap, multiline, hotkeyPrefix, stringTrim, drawRectHeight, adjust, (double)(rotationAngle), 0, rightToLeft);
        }

        public static void DrawRotatedText(System.Drawing.Graphics g, System.String s, System.Drawing.Font font, System.Drawing.Color foreColor, System.Drawing.RectangleF rectText, HorizontalAlignment halign, VerticalAlignment valign, TextOrientation textOrientation, bool wordWrap, Boolean multiline, System.Drawing.Text.HotkeyPrefix hotkeyPrefix, System.Drawing.StringTrimming stringTrim, int drawRectHeight, bool adjust, double rotationAngle, int txtIndent, bool rightToLeft)
        {
            FarPoint.Win.Text.TextHelper.Draw(g, s, font, foreColor, rectText, halign, valign, textOrientation, wordWrap, multiline, hotkeyPrefix, stringTrim, drawRectHeight, adjust, (double)(rotationAngle), txtIndent, rightToLeft);
        }

	}
}
