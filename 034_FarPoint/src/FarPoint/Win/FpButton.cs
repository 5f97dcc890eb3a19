/*
 * Implements a self-painting Windows Forms push button with an optional toggle (two-state) mode,
 * alternate text and picture for the pressed state, a themed, flat or gradient background, and a
 * drawn shadow border. The mouse and Space-key handlers update the shared isDown, wasDown and
 * isKeyForButtonPressed flags, repaint, and raise ButtonClicked when a press completes. OnPaint
 * copies the properties into an FpButtonPaintArgs and passes it to the static DoPaint, which the
 * other DoPaint overloads also call, so a button can be drawn on any Graphics without a control
 * instance. The GetPreferredSize overloads measure text and pictures with the same size allowances
 * to report a fitting size. State can be written as XML through Serialize and Deserialize, which
 * expect the element order Serialize produces, or through ISerializable.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Drawing.Text;
using FarPoint.Win;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using FarPoint.Win.EventBroker;
using System.Xml;
using TextHelper = FarPoint.Win.Text.TextHelper;
using DrawTextArgs = FarPoint.Win.Text.DrawTextArgs;
using PreferredSizeDirection = FarPoint.Win.Text.PreferredSizeDirection;
using VisualStyleElement = System.Windows.Forms.VisualStyles.VisualStyleElement;
using VisualStyleRenderer = System.Windows.Forms.VisualStyles.VisualStyleRenderer;

namespace FarPoint.Win
{
    ///<include file='..\..\Doc\FpButton.xml' path='/doc/type[@name="FpButton"]/remarks/*' />
    [
    Serializable,
    ToolboxItem(false)
    ]
    public class FpButton : Control, IButtonControl, ISerializeSupport, ISerializable
    {
        /// <summary>
        /// Number of pixels trimmed from each side of the custom background fill when a theme has
        /// already painted the button and UseVisualStyleBackColor is false, so the themed edge
        /// stays visible around the fill.
        /// </summary>
        private const int BackgroundInset = 4;
        /// <summary>
        /// Gap in pixels that DoPaint puts between picture and text, used only when a picture is
        /// shown. GetPreferredSize adds a literal 4, which is twice this gap, to match.
        /// </summary>
        private const int ImageTextSpacing = 2;

        /// <summary>
        /// When true, each completed press flips isDown and the button stays latched. When false,
        /// the button springs back to up when the mouse or key is released.
        /// </summary>
        private bool twoState;
        /// <summary>
        /// The pressed state that is painted. Value reports it as 1 or 0, and DoPaint uses it to
        /// choose TextDown and PictureDown and to swap the border colours.
        /// </summary>
        private bool isDown;
        /// <summary>
        /// Holds isDown as it was when the current press started. Escape restores it, OnMouseMove
        /// returns to it when the pointer leaves the button, and OnKeyUp compares against it to
        /// decide whether a two-state press changed anything.
        /// </summary>
        private bool wasDown;
        /// <summary>
        /// Width in pixels of the drawn bevel border. The ShadowSize setter keeps it at zero or
        /// above.
        /// </summary>
        private int shadowSize;
        private Color lightColor;
        private Color darkColor;
        private Image picture;
        private Image pictureDown;
        private ButtonTextAlign textAlign;
        /// <summary>
        /// Set while a Space press that started on this button is still in progress. It blocks
        /// auto-repeated key events from toggling again, and OnKeyUp raises a click only when it is
        /// set.
        /// </summary>
        private bool isKeyForButtonPressed;
        private bool wordWrap;
        /// <summary>
        /// Text painted instead of Text while the button is pressed. When it is null, Text is
        /// painted in both states.
        /// </summary>
        private string m_szTextDown;
        private HotkeyPrefix prefix;
        private VisualStyles visualStyle;
        /// <summary>
        /// The visual style theme used to paint buttons.
        /// </summary>
        protected static VisualStyleTheme theme;
        /// <summary>
        /// Incremented under instanceLock by each instance constructor. It is shared by all buttons
        /// because it is static.
        /// </summary>
        private static int instanceCount;
        private static object instanceLock;
        /// <summary>
        /// Stored only for the IButtonControl DialogResult property and for serialization. Nothing
        /// in this class acts on it.
        /// </summary>
        private System.Windows.Forms.DialogResult dialogResult;
        /// <summary>
        /// Second colour of the gradient fill. It is used only when BackgroundStyle is Gradient,
        /// together with GradientMode.
        /// </summary>
        private Color backColor2;
        private BackStyle backStyle;
        private LinearGradientMode mode;
        private HorizontalAlignment hAlign;
        private VerticalAlignment vAlign;
        private TextOrientation textOrientation;
        private double textRotationAngle;
        private int textIndent;
        /// <summary>
        /// When true, a theme-painted background is left as it is. When false, DoPaint also paints
        /// the custom back fill on top of it.
        /// </summary>
        private bool useVSBackColor;
        /// <summary>
        /// Backing delegate for the AfterFocus event. It is updated only through the lock-free add
        /// and remove accessors.
        /// </summary>
        private EventHandler afterFocus = null;
        /// <summary>
        /// Gates use of zoomFactor in OnPaint. The pictures are scaled only when this is set and
        /// the factor is not 1.
        /// </summary>
        private bool bZoomEffect;

        /// <summary>
        /// Runs once per AppDomain, so every FpButton shares the same lock object, counter and
        /// Button theme instance.
        /// </summary>
        static FpButton()
        {
            instanceCount = 0;
            instanceLock = new object();
            theme = new VisualStyleTheme("Button");
        }

        /// <summary>
        /// Releases resources when the button is reclaimed by garbage collection.
        /// </summary>
        ~FpButton()
        {
            // The finalizer passes false, so the unsubscribe and handle teardown in Dispose are
            // skipped and only base cleanup runs.
            Dispose(false);
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="Dispose(bool)"]/*' />
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs only on an explicit Dispose call. The IsDisposed check keeps a
            // second call from unsubscribing or destroying the handle again.
            if (disposing)
            {
                if (!IsDisposed)
                {
                    // Detaches from the static theme and the event broker. Both live for the whole
                    // program, so leaving the handlers attached would keep this button reachable
                    // after disposal.
                    theme.ThemeChanged -= new System.EventHandler(this.OnThemeChanged);
                    // unsubscribe from the VisualStyle event broker
                    EventManager.UnSubscribe(this);
                    if (IsHandleCreated)
                    {
                        // The window handle must be destroyed on the thread that created it, so a
                        // call from another thread is marshalled with Invoke.
                        if (InvokeRequired)
                        {
                            Invoke(new DestroyHandleInvoker(DestroyHandle));
                        }
                        else 
                        {
                            DestroyHandle();
                        }
                    }
                }
            }
            // Base disposal runs in both the finalizer path and the explicit path, after this
            // class's own cleanup.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Scale applied to Picture and PictureDown in OnPaint when PictureZoomEffect is on. For
        /// example, 1.5 turns a 32×32 picture into a 48×48 thumbnail.
        /// </summary>
        float zoomFactor = 1.0f;

        /// <summary>
        /// Initializes a new instance of the <see cref="FpButton"/> class.
        /// </summary>
        public FpButton() :
            base()
        {
            twoState = false;
            isDown = false;
			wordWrap = false;

			wasDown = false;
			// The default shadow size of 1 matches the DefaultValue(1) on ShadowSize, so the
			// designer treats a new button as unchanged.
			shadowSize = 1; // default shadow size

			// Goes through the property setters so the initial colours and alignment match the
			// DefaultValue attributes on those properties.
			LightColor = SystemColors.ControlLightLight;
			DarkColor = SystemColors.ControlDark;
			TextAlign = ButtonTextAlign.TextBottomPictTop;

            isKeyForButtonPressed = false;
            HotkeyPrefix = HotkeyPrefix.None;

            this.VisualStyles = VisualStyles.Auto;

            // Registers with the event broker by method name. The broker calls OnThemeChanged,
            // which carries the Subscriber attribute, when the visual style changes.
            EventManager.Subscribe(this, "OnThemeChanged");

            // Constructors can run on more than one thread, so the shared counter is updated under
            // the static lock.
            lock (instanceLock)
            {
                instanceCount++;
            }
            backStyle = BackStyle.Default;
            backColor2 = SystemColors.ButtonFace;
            mode = LinearGradientMode.Horizontal;
            HorizontalAlignment = Win.HorizontalAlignment.Center;
            VerticalAlignment = Win.VerticalAlignment.Center;
            useVSBackColor = true;
            textOrientation = TextOrientation.TextHorizontal;

            // Double buffering with all painting done in WM_PAINT and user painting keeps the
            // custom drawing flicker-free. SupportsTransparentBackColor lets BackColor be
            // Color.Transparent, which OnPaintBackground then skips clearing.
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.UserPaint, true);
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/event[@name="ButtonClicked"]/*' />
        public event EventHandler ButtonClicked
        {
            // Lock-free add: it builds a combined delegate from a snapshot and stores it only if
            // the field still holds that snapshot. If another thread changed the field in between,
            // the loop retries with the newer value.
            add
            {
                EventHandler handler, comparand;

                handler = this.buttonClicked;
                do
                {
                    comparand = handler;
                    EventHandler d = (EventHandler)Delegate.Combine(comparand, value);
                    // CompareExchange returns the value it found. If that differs from comparand,
                    // another thread won the race and the loop runs again.
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.buttonClicked, d, comparand);
                }
                while (handler != comparand);
            }
            // The remove accessor uses the same compare-and-retry pattern. Removing a handler that
            // was never added leaves the delegate unchanged, and the loop ends after one pass.
            remove
            {
                EventHandler handler, comparand;

                handler = this.buttonClicked;
                do
                {
                    comparand = handler;
                    EventHandler d = (EventHandler)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.buttonClicked, d, comparand);
                }
                while (handler != comparand);
            }
        }
        /// <summary>
        /// Backing delegate for ButtonClicked. It is null until the first handler is added.
        /// </summary>
        EventHandler buttonClicked = null;
        /// <summary>
        /// Occurs after the control receives focus.
        /// </summary>
        public event EventHandler AfterFocus
        {
            // Same lock-free combine loop as ButtonClicked, applied to afterFocus.
            add
            {
                EventHandler handler, comparand;
                handler = afterFocus;
                do
                {
                    comparand = handler;
                    EventHandler d = (EventHandler)System.Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref afterFocus, d, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                EventHandler handler, comparand;

                handler = afterFocus;
                do
                {
                    comparand = handler;
                    EventHandler d = (EventHandler)System.Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref afterFocus, d, comparand);
                }
                while (handler != comparand);
            }
        }
        ///<include file='FpButton.xml' path='/doc/member[@name="OnAfterFocus(EventArgs)"]/*' />
        protected virtual void OnAfterFocus(EventArgs e)
        {
            // The event is raised only when at least one handler is attached. OnGotFocus calls
            // this after the focus repaint has completed.
            if (afterFocus != null)
            {
                afterFocus.Invoke(this, e);
            }
        }
        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="OnButtonClicked(EventArgs)"]/*' />
        protected virtual void OnButtonClicked(EventArgs e)
        {
            // This is the single path for raising ButtonClicked. Mouse release, Space release,
            // double-click and PerformClick all call it.
            if (this.buttonClicked != null)
            {
                this.buttonClicked(this, e);
            }
        }

        /// <include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="HotkeyPrefix"]/*' />
        [DefaultValue(HotkeyPrefix.None),
        PropertyKey("FpButton.HotkeyPrefix")]
        public HotkeyPrefix HotkeyPrefix
        {
            get { return prefix; }
            set { prefix = value; }
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="VisualStyles"]/*' />
        [DefaultValue(VisualStyles.Auto)]
        public VisualStyles VisualStyles
        {
            get { return this.visualStyle; }
            set { this.visualStyle = value; }
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="OnThemeChanged(object,System.EventArgs)"]/*' />
        [Subscriber("{D09DACE8-68E3-4617-AD82-7A786195C4C0}")]
        protected virtual void OnThemeChanged(object sender, System.EventArgs e)
        {
            // A theme change only invalidates the control. The next OnPaint looks up the current
            // theme state again through DoPaint.
            this.Invalidate();
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="BackColor2"]/*' />
        [DefaultValue(typeof(Color), "ButtonFace")]
        public Color BackColor2
        {
            get { return backColor2; }
            set { backColor2 = value; }
        }
        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="GradientMode"]/*' />
        [DefaultValue(LinearGradientMode.Horizontal)]
        public LinearGradientMode GradientMode
        {
            get { return mode; }
            set { mode = value; }
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="BackgroundStyle"]/*' />
        [DefaultValue(BackStyle.Default)]
        public BackStyle BackgroundStyle
        {
            get { return this.backStyle; }
            set { backStyle = value; }
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="UseVisualStyleBackColor"]/*' />
        [DefaultValue(true),
        PropertyKey("FpButton.UseVisualStyleBackColor")]
        public bool UseVisualStyleBackColor
        {
            get { return useVSBackColor; }
            set { useVSBackColor = value; }
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="TextRotationAngle"]/*' />
        [DefaultValue(0),
        PropertyKey("FpButton.TextRotationAngle")]
        public double TextRotationAngle
        {
            get { return this.textRotationAngle; }
            set
            {
                // Angles outside -90 to 90 degrees throw, and the stored value stays unchanged.
                // For example, 45 is accepted and 120 throws ArgumentException.
                if (value < -90 || value > 90)
                {
                    throw new System.ArgumentException();
                }
                this.textRotationAngle = value;
            }
        }
		///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="TextIndent"]/*' />
        [DefaultValue(0)]
        public int TextIndent
        {
            get { return textIndent; }
            set { textIndent = value; }
        }


        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="DarkColor"]/*' />
        [DefaultValue(typeof(Color), "ControlDark"),
        PropertyKey("FpButton.DarkColor")]
        public Color DarkColor
        {
            get { return darkColor; }
            set { darkColor = value; }
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="LightColor"]/*' />
        [DefaultValue(typeof(Color), "ControlLightLight"),
        PropertyKey("FpButton.LightColor")]
        public Color LightColor
        {
            get { return lightColor; }
            set { lightColor = value; }
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="WordWrap"]/*' />
        [DefaultValue(false),
        PropertyKey("FpButton.WordWrap")]
        public virtual bool WordWrap
        {
            get { return wordWrap;}
            set { wordWrap = value;}
        }
        
        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="ShadowSize"]/*' />
        [DefaultValue(1),
        PropertyKey("FpButton.ShadowSize")]
        public int ShadowSize
        {
            get { return shadowSize;}
            // Negative sizes are clamped rather than rejected. Setting -3 stores 0, and DoPaint
            // then draws no bevel.
            set { if (value < 0) value = 0; shadowSize = value; }
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="Picture"]/*' />
        [Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"),
        DefaultValue(null),
        TypeConverter(typeof(FpImageConverter)),
        PropertyKey("FpButton.Picture")]
        public Image Picture
        {
            get { return picture; }
            set { picture = value; }
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="PictureDown"]/*' />
        [Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"),
        DefaultValue(null),
        TypeConverter(typeof(FpImageConverter)),
        PropertyKey("FpButton.PictureDown")]
        public Image PictureDown
        {
            get { return pictureDown; }
            set { pictureDown = value; }
        }


		///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="PictureZoomEffect"]/*' />
        [EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false)]
		public bool PictureZoomEffect
		{
			get { return bZoomEffect;}
			// Repaints synchronously only when the flag actually changes, so setting the same
			// value again costs nothing.
			set { if (bZoomEffect != value) { bZoomEffect = value; Invalidate(); Update(); } }
		}

		///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="ZoomFactor"]/*' />
        [EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false)]
	    public float ZoomFactor 
		{
			get { return zoomFactor; }
			// Changing the factor does not repaint. The new factor shows at the next paint.
			set { zoomFactor = value; }
		}
        /// <summary>
        /// Indicates if the <see cref="FpButton"/> has two states (checked and unchecked)
        /// otherwise the button only has a single checked state.
        /// </summary>
        [DefaultValue(false)]
        public bool TwoState
        {
            get { return twoState; }
            set { twoState = value; }
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="Value"]/*' />
        [DefaultValue(0)]
        public int Value
        {
            // Reports the pressed state as an integer, 1 for pressed and 0 otherwise.
            get { return isDown ? 1 : 0; }
            set
            {
                // Values other than 0 or 1 are ignored without an error. For example, 2 leaves the
                // state as it was.
                if (value >= 0 && value <= 1)
                {
                    isDown = (value != 0);
                    // Setting wasDown as well makes the new value the baseline, so a following
                    // Escape or pointer drag-out returns to it rather than to an older state.
                    wasDown = isDown;
                    // A single-state button set to 1 is treated as if Space were being held. Key
                    // presses are then ignored until a Space key-up releases it through OnKeyUp.
                    isKeyForButtonPressed = isDown && !twoState;
                    Invalidate();
                    Update();
                }
            }
        }
        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="TextAlign"]/*' />
        [DefaultValue(ButtonTextAlign.TextBottomPictTop),
        PropertyKey("FpButton.TextAlign")]
        public ButtonTextAlign TextAlign
        {
            get { return textAlign; }
            set { textAlign = value; }
        }
        
        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="TextOrientation"]/*' />
        [DefaultValue(TextOrientation.TextHorizontal),
        PropertyKey("FpButton.TextOrientation")]
        public TextOrientation TextOrientation
        {
            get { return textOrientation; }
            set { textOrientation = value; }
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="TextDown"]/*' />
        [DefaultValue(null)]
        public string TextDown
        {
            get { return m_szTextDown; }
            set 
            {
                this.m_szTextDown = value;
                // Repaints only when the down text may be visible now, that is when the button is
                // pressed and is either two-state or focused.
                if (isDown && (twoState || Focused))
                {
                    Invalidate();
                    Update();
                }
            }
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="HorizontalAlignment"]/*' />
        [DefaultValue(Win.HorizontalAlignment.Center)]
        public HorizontalAlignment HorizontalAlignment
		{
			get { return hAlign;}
			set { hAlign = value; }
		}

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="VerticalAlignment"]/*' />
        [DefaultValue(Win.VerticalAlignment.Center)]
        public VerticalAlignment VerticalAlignment
		{
			get { return vAlign;}
			set { vAlign = value; }
		}
		
        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="OnGotFocus(EventArgs)"]/*' />
        protected override void OnGotFocus(EventArgs e)
        {
            // Repaints before raising AfterFocus, so handlers run after the focus rectangle is on
            // screen.
            base.OnGotFocus(e);
            Invalidate();
            Update();

            OnAfterFocus(EventArgs.Empty);
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="OnLostFocus(EventArgs)"]/*' />
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Repaints so the dotted focus rectangle that DoPaint draws around the text is
            // removed.
            Invalidate();
            Update();
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="IsInputKey(Keys)"]/*' />
        protected override bool IsInputKey(Keys keyData)
        {
            // Reports Space as an input key so it reaches OnKeyDown here instead of being taken by
            // dialog key handling. Other keys, including Enter, are not claimed.
            Keys dataCode = (keyData & Keys.KeyCode);
            if (dataCode == Keys.Space)
            {
                return true;
            }
            return false;
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="OnKeyPress(KeyPressEventArgs)"]/*' />
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // Does nothing while a Space press is already in progress, so auto-repeat cannot
            // toggle the button more than once.
            if (!e.Handled && !this.isKeyForButtonPressed)
            {
                char ch = e.KeyChar;
                // Any whitespace character without Ctrl or Alt is treated as Space. For example, a
                // tab character typed on its own becomes a Space press here.
                if (char.IsWhiteSpace(e.KeyChar) && (Control.ModifierKeys & Keys.Control) != Keys.Control && (Control.ModifierKeys & Keys.Alt) != Keys.Alt)
                {
                    ch = (char)Keys.Space;
                }
                // Escape cancels a press that is in progress. It restores the state from before
                // the press and releases mouse capture.
                if (ch == (char)Keys.Escape)
                {
                    isDown = wasDown;
                    Capture = false;
                    Invalidate();
                    Update();
                }
                // Starts a key press. It records the prior state, then shows the button as down,
                // or as up if it is a two-state button that was already latched down.
                if (ch == (char)Keys.Space)
                {
                    isKeyForButtonPressed = true;
                    wasDown = isDown;
                    if (isDown && twoState)
                        isDown = false;
                    else
                        isDown = true;
                    Invalidate();
                    Update();
                }
            }
        }
        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="OnKeyDown(KeyEventArgs)"]/*' />
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Repeats the same press logic as OnKeyPress. The isKeyForButtonPressed guard makes
            // sure only the first of the two handlers acts on a given Space press.
            if (!e.Handled && !this.isKeyForButtonPressed)
            {
                Keys keyCode = e.KeyCode;

                if (keyCode == Keys.Escape)
                {
                    isDown = wasDown;
                    Capture = false;
                    Invalidate();
                    Update();
                }

                if (keyCode == Keys.Space)
                {
                    // Alt+Space is left alone, so the window's system menu shortcut is not
                    // swallowed as a button press.
                    if (!e.Alt)
                    {
                        this.isKeyForButtonPressed = true;
                        wasDown = isDown;
                        if (isDown && twoState)
                            isDown = false;
                        else
                            isDown = true;
                        Invalidate();
                        Update();
                    }
                }
            }
        }

    
        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="OnKeyUp(KeyEventArgs)"]/*' />
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if (!e.Handled)
            {
                Keys keyCode = e.KeyCode;

                if (keyCode == Keys.Space)
                {
                    // Completes only presses that were started by the Space handlers. A key-up
                    // without a matching key-down is ignored.
                    if (this.isKeyForButtonPressed)
                    {
                        // A single-state button springs back to up on release.
                        if (isDown && !twoState)
                        {
                            isDown = false;
                        }
                        // Decides whether the press counts as a click. Two-state, up to down:
                        // wasDown false, isDown true, XOR is true, so it clicks. Single-state:
                        // isDown is now false and so is wasDown, but !twoState is true, so it
                        // still clicks.
                        if ((wasDown ^ isDown) || !twoState)
                        {
                            OnButtonClicked(EventArgs.Empty);
                        }
                        // Makes the released state the new baseline and clears the key flag so the
                        // next Space press is accepted.
                        wasDown = isDown;
                        Invalidate();
                        Update();
                        this.isKeyForButtonPressed = false;
                    }
                }
            }
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="OnDoubleClick(EventArgs)"]/*' />
        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            // Control.MouseButtons is the live button state, not the event's data. A double-click
            // made with the left button raises an extra ButtonClicked here on top of the click
            // from OnMouseUp.
            if (MouseButtons == MouseButtons.Left)
            {
                OnButtonClicked(EventArgs.Empty);
            }
        }
        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="OnMouseDown(MouseEventArgs)"]/*' />
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // A mouse press takes focus first, so keyboard handling and the focus rectangle follow
            // the mouse.
            if (!Focused)
            {
                Focus();
            }
            // Only the left button presses the button. Capture keeps mouse moves and the release
            // coming here even after the pointer leaves the control.
            if (e.Button == MouseButtons.Left)
            {
                Capture = true;
                wasDown = isDown;
                // Two-state, already down: shows the button as up, because releasing here will
                // unlatch it. In every other case it shows the button as down.
                if (isDown && twoState)
                    isDown = false;
                else
                    isDown = true;
                Invalidate();
                Update();
            }
        }
        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="OnMouseMove(MouseEventArgs)"]/*' />
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // While captured, the pressed look follows the pointer. Inside the button it shows the
            // opposite of wasDown, outside it shows wasDown, so dragging out previews a cancel.
            if (Capture && e.Button != MouseButtons.Right)
            {
                isDown = ClientRectangle.Contains(e.X, e.Y) ? !wasDown : wasDown;
                Invalidate();
                Update();
            }
        }
        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="OnMouseUp(MouseEventArgs)"]/*' />
        [
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // A single-state button returns to up. A two-state button keeps whatever
                // OnMouseMove last set, which becomes its latched value.
                if (isDown && !twoState)
                {
                    isDown = false;
                }
                // The click fires only if the release happens inside the client area. Releasing
                // outside raises no event.
                if (ClientRectangle.Contains(e.Location))
                {
                    OnButtonClicked(EventArgs.Empty);
                }
                Capture = false;
                Invalidate();
                Update();
            }
            // The base handler runs after the state update, so MouseUp subscribers see the final
            // pressed state.
            base.OnMouseUp(e);
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="OnPaintBackground(PaintEventArgs)"]/*' />
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Call Graphics.Clear() to draw background to support alpha channel
            if (BackColor != Color.Transparent)
            {
                // Clearing the surface to BackColor lets partly transparent colours replace the
                // old pixels instead of blending with them. A fully transparent BackColor skips
                // the clear, so the parent shows through.
                e.Graphics.Clear(BackColor);
            }

            base.OnPaintBackground(e);
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="OnMouseLeave(EventArgs)"]/*' />
        [
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            // Repaints so DoPaint, which works out mouseOver on every paint, drops the hot-tracked
            // look.
            Invalidate();
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="OnMouseEnter(EventArgs)"]/*' />
        [
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            // Repaints so the themed background can switch to its hot state.
            Invalidate();
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="OnPaint(PaintEventArgs)"]/*' />
        [
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        protected override void OnPaint(PaintEventArgs e)
        {
            bool bMouseOver = false;
            // Hover is worked out on every paint from the current cursor position, tested against
            // the clip rectangle rather than the full client area.
            bMouseOver = e.ClipRectangle.Contains(this.PointToClient(Control.MousePosition));

            System.Drawing.Image picUp = null;
            System.Drawing.Image picDown = null;
            // Zooming applies only when the effect is on and the factor is not 1. Scaled copies
            // are made so the original images stay untouched.
            bool ZoomIt = zoomFactor != 1f && PictureZoomEffect;
            if (ZoomIt)
            {
                if (this.Picture != null)
                {
                    // The thumbnail size is the original size times the factor, truncated. For
                    // example, 20 × 1.25 gives 25.
                    picUp = this.Picture.GetThumbnailImage((int)(this.Picture.Width * zoomFactor), (int)(this.Picture.Height * zoomFactor), null, IntPtr.Zero);
                }
                    
                if (this.PictureDown != null)
                {
                    picDown = this.PictureDown.GetThumbnailImage((int)(this.PictureDown.Width * zoomFactor), (int)(this.PictureDown.Height * zoomFactor), null, IntPtr.Zero);
                }
            } 
            else 
            {
                picUp = this.Picture;
                picDown = this.PictureDown;
            }
            // Copies every property that affects appearance into one argument object. The static
            // painter reads nothing from the control itself.
            FpButton.DoPaint(new FpButtonPaintArgs()
            {
                g = e.Graphics,
                r = ClientRectangle,
                rectTextIn = ClientRectangle,
                backColor = this.BackColor,
                foreColor = this.ForeColor,
                font = this.Font,
                halign = this.HorizontalAlignment,
                valign = this.VerticalAlignment,
                pressed = isDown,
                focus = Focused,
                text = this.Text,
                textDown = this.TextDown,
                nAlign = this.TextAlign,
                textOrientation = this.TextOrientation,
                wordWrap = this.WordWrap,
                shadowSize = this.ShadowSize,
                darkColor = this.DarkColor,
                lightColor = this.LightColor,
                pictUp = picUp,
                pictDown = picDown,
                bLocked = !Enabled,
                prefix = this.HotkeyPrefix,
                style = this.VisualStyles,
                mouseOver = bMouseOver,
                backcolor2 = this.BackColor2,
                backstyle = this.BackgroundStyle,
                mode = this.GradientMode,
                rightToLeft = RightToLeft == RightToLeft.Yes,
                txtRotationAngle = this.textRotationAngle,
                txtIndent = this.textIndent,
                useVSBackColor = this.useVSBackColor
            });
		    // The scaled thumbnails were created for this paint only and are disposed once drawing
		    // is done. Unscaled pictures are the caller's images and are not disposed here.
		    if (ZoomIt)
            {
                if (picUp != null)
                {
                    picUp.Dispose();
                }
                if (picDown != null)
                {
                    picDown.Dispose();
                }
		    }
        }

        /// <summary>
        /// Paints the specified button.
        /// </summary>
        /// <param name="g">The <see cref="Graphics">Graphics</see> object that is the drawing surface.</param>
        /// <param name="r">The client area of the control.</param>
        /// <param name="backColor">The background color.</param>
        /// <param name="foreColor">The foreground (text) color.</param>
        /// <param name="font">The text font.</param>
        /// <param name="halign">The horizontal text alignment.</param>
        /// <param name="valign">The vertical text alignment.</param>
        /// <param name="pressed">Whether the button has been pressed.</param>
        /// <param name="focus">Whether this control has focus.</param>
        /// <param name="text">The text displayed on the button.</param>
        /// <param name="textDown">An alternate text value to display when the button is pressed.</param>
        /// <param name="nAlign">One of the <see cref="ButtonTextAlign"></see> values representing the placement of the text and image on the button.</param>
        /// <param name="textOrientation">One of the <see cref="TextOrientation">TextOrientation</see> values representing the text orientation.</param>
        /// <param name="wordWrap">Whether <B>TRUE</B> the text will be wrapped on multiple lines as necessary within the button.</param>
        /// <param name="shadowSize">The size (in pixels) of the shadow border to draw around the button.</param>
        /// <param name="darkColor">The dark color used for the shadow border around the button.</param>
        /// <param name="lightColor">The light color used for the shadow border round the button.</param>
        /// <param name="pictUp">An <see cref="Image">Image</see> to display on the button when it is not pressed.</param>
        /// <param name="pictDown">An <see cref="Image">Image</see> to display on the button when it is pressed.</param>
        public static void DoPaint(
            Graphics g,
            Rectangle r,
            Color backColor,
            Color foreColor,
            Font font,
            HorizontalAlignment halign,
            VerticalAlignment valign,
            bool pressed,
            bool focus,
            string text,
            string textDown,
            ButtonTextAlign nAlign,
            TextOrientation textOrientation,
            bool wordWrap,
            int shadowSize,
            Color darkColor,
            Color lightColor,
            Image pictUp,
            Image pictDown,
            bool bLocked,
            bool rightToLeft
            )
        {
            // Older signature. It fills in the newer options with the same defaults as the
            // property DefaultValue attributes: no hotkey prefix, Auto visual style, solid
            // background, no rotation or indent, and themed back colour.
            DoPaint(
                new FpButtonPaintArgs()
                {
                    g = g,
                    r = r,
                    rectTextIn = r,
                    backColor = backColor,
                    foreColor = foreColor,
                    font = font,
                    halign = halign,
                    valign = valign,
                    pressed = pressed,
                    focus = focus,
                    text = text,
                    textDown = textDown,
                    nAlign = nAlign,
                    textOrientation = textOrientation,
                    wordWrap = wordWrap,
                    shadowSize = shadowSize,
                    darkColor = darkColor,
                    lightColor = lightColor,
                    pictUp = pictUp,
                    pictDown = pictDown,
                    bLocked = bLocked,
                    prefix = System.Drawing.Text.HotkeyPrefix.None,
                    style = VisualStyles.Auto,
                    mouseOver = false,
                    backcolor2 = SystemColors.ButtonFace,
                    backstyle = BackStyle.Default,
                    mode = LinearGradientMode.Horizontal,
                    rightToLeft = rightToLeft,
                    txtRotationAngle = 0,
                    txtIndent = 0,
                    useVSBackColor = true
                }
            );
        }


        /// <summary>
        /// Paints the specified button.
        /// </summary>
        /// <param name="g">The <see cref="Graphics">Graphics</see> object that is the drawing surface.</param>
        /// <param name="r">The client area of the control.</param>
        /// <param name="backColor">The background color.</param>
        /// <param name="foreColor">The foreground (text) color.</param>
        /// <param name="font">The text font.</param>
        /// <param name="halign">The horizontal text alignment.</param>
        /// <param name="valign">The vertical text alignment.</param>
        /// <param name="pressed">Whether the button has been pressed.</param>
        /// <param name="focus">Whether the control has focus.</param>
        /// <param name="text">The text displayed on the button.</param>
        /// <param name="textDown">An alternate text value to display when the button is pressed.</param>
        /// <param name="nAlign">One of the <see cref="ButtonTextAlign"></see> values representing the placement of the text and image on the button.</param>
        /// <param name="textOrientation">One of the <see cref="TextOrientation">TextOrientation</see> values representing the text orientation.</param>
        /// <param name="wordWrap">Whether <B>TRUE</B> the text will be wrapped on multiple lines as necessary within the button.</param>
        /// <param name="shadowSize">The size (in pixels) of the shadow border to draw around the button.</param>
        /// <param name="darkColor">The dark color used for the shadow border around the button.</param>
        /// <param name="lightColor">The light color used for the shadow border round the button.</param>
        /// <param name="pictUp">An <see cref="Image">Image</see> to display on the button when it is not pressed.</param>
        /// <param name="pictDown">An <see cref="Image">Image</see> to display on the button when it is pressed.</param>
        /// <param name="prefix">Specifies the style of prefix to appear at the beginning of the line.</param>
        /// <param name="style">Specifies the visual style.</param>
        /// <param name="mouseOver">Whether the mouse is over the button.</param>
        /// <param name="bLocked">Whether the button is locked.</param>
        public static void DoPaint(
            Graphics g,
            Rectangle r,
            Color backColor,
            Color foreColor,
            Font font,
            HorizontalAlignment halign,
            VerticalAlignment valign,
            bool pressed,
            bool focus,
            string text,
            string textDown,
            ButtonTextAlign nAlign,
            TextOrientation textOrientation,
            bool wordWrap,
            int shadowSize,
            Color darkColor,
            Color lightColor,
            Image pictUp,
            Image pictDown,
            bool bLocked,
            HotkeyPrefix prefix,
            VisualStyles style,
            bool mouseOver)
        {
            // Like the shorter overload, but it forwards prefix, style and mouseOver from the
            // caller. Right-to-left is fixed to false here.
            DoPaint(
                new FpButtonPaintArgs(){
                    g=g, r=r, rectTextIn=r, backColor=backColor, foreColor=foreColor, font=font, halign=halign, valign=valign,
                    pressed=pressed, focus=focus, text=text, textDown=textDown, nAlign=nAlign, textOrientation=textOrientation,
                    wordWrap=wordWrap, shadowSize=shadowSize, darkColor=darkColor, lightColor=lightColor,
                    pictUp=pictUp, pictDown=pictDown, bLocked=bLocked, prefix=prefix, style=style,
                    mouseOver=mouseOver, backcolor2=SystemColors.ButtonFace, backstyle=BackStyle.Default,
                    mode=LinearGradientMode.Horizontal, rightToLeft=false, txtRotationAngle=0,
                    txtIndent=0, useVSBackColor=true
                }
            );
        }


        /// <summary>
        /// Paints the specified button.
        /// </summary>
        public static void DoPaint(FpButtonPaintArgs args)
        {
            // Copies the arguments into locals. Several of them, such as halign, nAlign and the
            // colours, are changed below, and the caller's object is left unchanged.
            Graphics g =args.g;
            Rectangle r = args.r;
            Rectangle rectTextIn = args.rectTextIn;

            Color backColor = args.backColor;
            Color foreColor = args.foreColor; 

            Font font = args.font; 

            HorizontalAlignment halign = args.halign;
            VerticalAlignment valign = args.valign;
            bool pressed = args.pressed;
            bool focus = args.focus;
            string text = args.text;
            string textDown = args.textDown;
            ButtonTextAlign nAlign = args.nAlign;
            TextOrientation textOrientation = args.textOrientation;
            bool wordWrap = args.wordWrap;
            int shadowSize = args.shadowSize;
            Color darkColor = args.darkColor;
            Color lightColor = args.lightColor;
            Image pictUp = args.pictUp;
            Image pictDown = args.pictDown;
            bool bLocked = args.bLocked;
            HotkeyPrefix prefix = args.prefix;
            VisualStyles style = args.style;
            bool mouseOver = args.mouseOver;
            Color backcolor2 = args.backcolor2;
            BackStyle backstyle = args.backstyle;
            LinearGradientMode mode = args.mode;
            bool rightToLeft = args.rightToLeft;
            double txtRotationAngle = args.txtRotationAngle;
            int txtIndent = args.txtIndent;
            bool useVSBackColor = args.useVSBackColor;
            
            float imagergn_w = 0, imagergn_h = 0;
            float imagergn_x = 0;
            float imagergn_y = 0;

            float textrgn_x = 0;
            float textrgn_y = 0;
            float textrgn_w = 0;
            float textrgn_h = 0;

            float w = 0;
            float h = 0;

            Image Pict = null;

            #region isGrayScale

            // Grayscale mode converts every colour up front, so the fills, text and border all
            // come out grey without any further checks.
            if (args.isGrayScale)
            {
                backColor = ElementWindowless.ToGrayscale(backColor);
                foreColor = ElementWindowless.ToGrayscale(foreColor);
                darkColor = ElementWindowless.ToGrayscale(darkColor);
                lightColor = ElementWindowless.ToGrayscale(lightColor);
                backcolor2 = ElementWindowless.ToGrayscale(backcolor2);
            }

            #endregion

            // TextDown replaces Text only while pressed and only when it is not null. An empty
            // TextDown still replaces Text, which means no text is drawn while pressed.
            string draw_text = pressed && textDown != null ? textDown : text;

            const int defaultDpi = 96;

            // Integer DPI scale relative to 96. For example, 96 gives 1, 192 gives 2, and 144
            // gives 1 because the division is truncated. It multiplies the rectangles for the
            // native theme call below.
            var xGraphicsDpi = (int) (g.DpiX / defaultDpi);
            var yGraphicsDpi = (int) (g.DpiY / defaultDpi);

            // Right-to-left mirrors the layout. It swaps the side-by-side picture positions and
            // left and right alignment, while centre, justify and distributed stay as they are.
            if (rightToLeft)
            {
                if (nAlign == ButtonTextAlign.TextLeftPictRight)
                {
                    nAlign = ButtonTextAlign.TextRightPictLeft;
                }
                else if (nAlign == ButtonTextAlign.TextRightPictLeft)
                {
                    nAlign = ButtonTextAlign.TextLeftPictRight;
                }

                if (halign == Win.HorizontalAlignment.Left)
                {
                    halign = Win.HorizontalAlignment.Right;
                }
                else if (halign == Win.HorizontalAlignment.Right)
                {
                    halign = Win.HorizontalAlignment.Left;
                }
            }
            

            Rectangle field;

            #region Paint Background

            // styled records whether a theme painted the background. It later decides whether the
            // flat fill and the drawn bevel are needed.
            bool styled = false;
            // An empty or negative-size rectangle skips all background painting, including the
            // bitmap that grayscale mode would allocate.
            if (r.Width > 0 && r.Height > 0)
            {

                // In grayscale mode the themed background is drawn into a temporary bitmap at the
                // origin and converted afterwards. The DPI scale is reset to 1 because the bitmap
                // is addressed in plain pixels.
                Graphics g1 = g;
                Rectangle r1 = r;
                Bitmap tempImageTemp = null;
                if(args.isGrayScale)
                {
                    tempImageTemp = new Bitmap(r.Width, r.Height);
                    g1 = Graphics.FromImage(tempImageTemp);
                    r1 = new Rectangle(0, 0, r.Width, r.Height);
                    xGraphicsDpi = 1;
                    yGraphicsDpi = 1;
                }

                // Queries a device capability through the native DC. Visual styles are considered
                // only when the query returns 1. The DC must be released before GDI+ draws on g1
                // again.
                IntPtr hdc = g1.GetHdc();

                bool bDeviceAble = VisualStyle.GetDeviceCaps(hdc, 2) == 1;

                g1.ReleaseHdc(hdc);

                if (bDeviceAble)
                {
                    // Visual styles must be allowed both by the application's VisualStyleState and
                    // by the button's VisualStyles setting.
                    styled = VisualStyle.UseVisualStyles(Application.VisualStyleState, style);
                }
                // The element state is chosen in priority order: disabled first, then pressed,
                // then hot, then normal.
                if (styled && bDeviceAble)
                {
                    // Button's state is determined by Mouse and whether or not it is selected.
                    var eleState = bLocked ? VisualStyleElement.Button.PushButton.Disabled : pressed ? VisualStyleElement.Button.PushButton.Pressed : mouseOver ? VisualStyleElement.Button.PushButton.Hot : VisualStyleElement.Button.PushButton.Normal;

                    // If the current theme does not define the chosen part, styled is cleared and
                    // the flat background and bevel are drawn instead.
                    if (VisualStyleRenderer.IsElementDefined(eleState))
                    {
                        var vsr = new FpVisualStyleRenderer(eleState);
                        vsr.DrawBackground(g1, r1);
                    }
                    else
                    {
                        // Old style button
                        styled = false;
                    }
                }
                else
                {
                    // Fallback through the native theme handle, used when the managed path above
                    // did not apply. It requires an NT platform at or above the version given.
                    PlatformID platform = Environment.OSVersion.Platform;
                    Version osVersion = Environment.OSVersion.Version;
                    Version minVersion = new Version("5.1.2600.0");
                    if (osVersion >= minVersion && platform == PlatformID.Win32NT)
                    {
                        // visual styles for Windows XP or better
                        IntPtr hTheme = IntPtr.Zero;
                        // Needs an active theme and a style other than Off. A zero theme handle
                        // also leaves the button unstyled.
                        styled = theme.IsThemeActive && !(style == VisualStyles.Off);
                        if (styled)
                        {
                            hTheme = theme.hTheme;
                            if (hTheme.Equals(IntPtr.Zero))
                            {
                                styled = false;
                            }
                        }
                        if (styled)
                        {
                            // Converts the paint rectangle and the current clip bounds into native
                            // RECTs, which are used as the draw area and the clip for
                            // DrawThemeBackground.
                            VisualStyle.RECT rect1 = new VisualStyle.RECT();

                            rect1.left = r1.X;
                            rect1.top = r1.Y;
                            rect1.bottom = r1.Y + r1.Height;
                            rect1.right = r1.X + r1.Width;

                            VisualStyle.RECT rect2 = new VisualStyle.RECT();
                            rect2.left = Convert.ToInt32(g1.ClipBounds.X);
                            rect2.top = Convert.ToInt32(g1.ClipBounds.Y);
                            rect2.bottom = Convert.ToInt32(g1.ClipBounds.Bottom);
                            rect2.right = Convert.ToInt32(g1.ClipBounds.Right);

                            IntPtr themeHdc = g1.GetHdc();
                            // Maps the state to the numbers passed to the native call, with the
                            // same priority order as above: disabled 4, pressed 3, hot 2, normal
                            // 1.
                            int buttonState = (bLocked ? 4 : pressed ? 3 : mouseOver ? 2 : 1);
                            // Scales both rectangles by the integer DPI factors. At factor 2, a
                            // rectangle from 0,0 to 80,24 becomes 0,0 to 160,48.
                            rect1.left *= xGraphicsDpi;
                            rect1.top *= yGraphicsDpi;
                            rect1.bottom *= yGraphicsDpi;
                            rect1.right *= xGraphicsDpi;

                            rect2.left *= xGraphicsDpi;
                            rect2.top *= yGraphicsDpi;
                            rect2.bottom *= yGraphicsDpi;
                            rect2.right *= xGraphicsDpi;

                            VisualStyle.DrawThemeBackground(theme.hTheme, themeHdc, 1, buttonState, ref rect1, ref rect2);

                            g1.ReleaseHdc(themeHdc);
                        }
                    }
                }


                // Converts the temporary bitmap to grey, draws it into the real target rectangle,
                // and disposes both bitmaps and the temporary Graphics.
                if (args.isGrayScale)
                {
                    g1.Dispose();
                    Bitmap tempImageTemp2 = ElementWindowless.ToGrayscale(tempImageTemp);
                    g.DrawImage(tempImageTemp2, r.X, r.Y, r.Width, r.Height);
                    tempImageTemp2.Dispose();
                    tempImageTemp.Dispose();
                }
            }

            // Paint control backgound properly
            if (!styled || !useVSBackColor)
            {

                // The flat fill runs when no theme painted the button, or when a theme did but
                // UseVisualStyleBackColor is false. In that second case it is inset by
                // BackgroundInset on every side.
                Brush brush;
                Rectangle rectShrunk = r;
                if(!useVSBackColor & styled)
                {
                    rectShrunk.Inflate(-1*BackgroundInset, -1*BackgroundInset);
                }

                // The gradient runs from backColor to backcolor2 in GradientMode direction. An
                // empty BackColor with the solid style leaves the brush null, so nothing is
                // filled.
                if (backstyle == BackStyle.Gradient)
                {
                    brush = new LinearGradientBrush(rectShrunk, backColor, backcolor2, mode);
                }
                else if(backColor.IsEmpty)
                {
                    brush = null;
                }
                else
                {
                    brush = new SolidBrush(backColor);
                }

                if (brush != null)
                {
                    // The fill rectangle goes through RectangleBounds.ClampRectangle before
                    // drawing. The brush is disposed right after use.
                    g.FillRectangle(brush, RectangleBounds.ClampRectangle(rectShrunk));
                    brush.Dispose();
                }
            }

            #endregion

            RectangleF textrgn;

            #region Calculate Text RECT

            // field keeps the full button rectangle for the border drawn at the end. From here on,
            // r is the text layout area, which may differ when a caller passes a separate
            // rectTextIn.
            field = r;
            r = rectTextIn;

            Pict = null;
            // PictureDown is shown only while pressed. Otherwise Picture is shown, and with
            // neither set the picture size stays 0×0.
            if (pressed && pictDown != null)
            {
                imagergn_w = pictDown.Width;
                imagergn_h = pictDown.Height;
                Pict = pictDown;
            }
            else if (pictUp != null)
            {
                imagergn_w = pictUp.Width;
                imagergn_h = pictUp.Height;
                Pict = pictUp;
            }
            // The gap is only added when there is a picture, so text-only buttons centre their
            // text without a stray offset.
            int spacing = Pict != null ? ImageTextSpacing : 0;

            // Measures the text only when there is some. Side-by-side layouts reserve the picture
            // width plus two gaps, stacked layouts reserve the picture height plus two gaps, and
            // both reserve the shadow on every side.
            if (draw_text != null && draw_text.Length > 0)
            {
                RectangleF rectText;
                if (imagergn_w > 0 && nAlign == ButtonTextAlign.TextRightPictLeft || nAlign == ButtonTextAlign.TextLeftPictRight)
                {
                    rectText = new RectangleF(0, 0, r.Width - imagergn_w - 2 * spacing - 2 * shadowSize, (r.Height - 2 * shadowSize));
                }
                else if (imagergn_w > 0)
                {
                    rectText = new RectangleF(0, 0, r.Width - 2 * shadowSize, (r.Height - imagergn_h - 2 * spacing - 2 * shadowSize));
                }
                else
                {
                    rectText = new RectangleF(0, 0, r.Width - 2 * shadowSize, (r.Height - 2 * shadowSize));
                }
                DrawTextArgs args1
                    = new DrawTextArgs(g, draw_text, font, Color.Empty, rectText)
                    {
                        HorizontalAlignment = halign,
                        VerticalAlignment = valign,
                        TextOrientation = textOrientation,
                        WordWrap = wordWrap,
                        HotkeyPrefix = prefix,
                        RotationAngle = txtRotationAngle,
                        RightToLeft = rightToLeft
                    };
                // The measured size is rounded up to whole pixels. For example, 30.2×12.4 becomes
                // 31×13.
                SizeF m = Size.Ceiling(TextHelper.Measure(args1));
                textrgn_w = m.Width;
                textrgn_h = m.Height;
                // Justify, distributed and custom rotation need the whole available box rather
                // than the measured text. Without a picture the text area becomes rectText shrunk
                // by 4 pixels on each side.
                if (halign == Win.HorizontalAlignment.Distributed || halign == Win.HorizontalAlignment.Justify || valign == Win.VerticalAlignment.Distributed || valign == Win.VerticalAlignment.Justify || textOrientation == TextOrientation.TextRotateCustom)
                {
                    if (Pict == null)
                    {
                        textrgn_w = rectText.Width - 4 - 4;
                        textrgn_h = rectText.Height - 4 - 4;
                    }
                }
            }

            // With the default text rectangle, the layout area is shrunk by the shadow on each
            // side. For example, 100×40 with shadow 1 becomes 1,1,98,38. A caller-supplied text
            // rectangle instead gets a fixed 2-pixel left and top offset.
            if (field == rectTextIn)
            {
                r.Inflate((-1)*shadowSize, (-1)*shadowSize);
            }
            else
            {
                r.X = r.X + 2;
                r.Y = r.Y + 2;
                r.Width = r.Width - 2;
                r.Height = r.Height - 4;
            }
            // Places picture and text relative to each other and works out the combined block size
            // w×h. Example, TextBottomPictTop with no picture and 30×13 text: the text sits at 1,1
            // and w×h is 30×13.
            switch (nAlign)
            {
                case ButtonTextAlign.TextRightPictLeft:
                    imagergn_x = r.X;
                    textrgn_x = imagergn_x + imagergn_w + spacing;
                    h = Math.Max(imagergn_h, textrgn_h);

                    imagergn_y = r.Y + (h - imagergn_h) / 2;
                    textrgn_y = r.Y + (h - textrgn_h) / 2;

                    w = textrgn_w + imagergn_w + spacing;
                    break;
                case ButtonTextAlign.TextLeftPictRight:
                    textrgn_x = r.X;
                    imagergn_x = textrgn_x + textrgn_w + spacing;
                    h = Math.Max(imagergn_h, textrgn_h);

                    imagergn_y = r.Y + (h - imagergn_h) / 2;
                    textrgn_y = r.Y + (h - textrgn_h) / 2;

                    w = textrgn_w + imagergn_w + spacing;
                    break;
                case ButtonTextAlign.TextTopPictBottom:
                    textrgn_y = r.Y;
                    imagergn_y = textrgn_y + textrgn_h + spacing;
                    w = Math.Max(imagergn_w, textrgn_w);

                    imagergn_x = r.X + (w - imagergn_w) / 2;
                    textrgn_x = r.X + (w - textrgn_w) / 2;

                    h = imagergn_h + textrgn_h + spacing;
                    break;
                case ButtonTextAlign.TextBottomPictTop:
                    imagergn_y = r.Y;
                    textrgn_y = imagergn_y + imagergn_h + spacing;
                    w = Math.Max(imagergn_w, textrgn_w);

                    imagergn_x = r.X + (w - imagergn_w) / 2;
                    textrgn_x = r.X + (w - textrgn_w) / 2;

                    h = imagergn_h + textrgn_h + spacing;
                    break;
                default:
                    break;
            }
            // Shifts the whole block horizontally. Continuing the example, centre adds
            // round((98−30)/2) = 34, so the text x becomes 35. Right alignment adds the full 68,
            // and left adds nothing.
            switch (halign)
            {
                case Win.HorizontalAlignment.Center:
                    imagergn_x = imagergn_x + (int)Math.Round((double)((r.Width - w) / 2), MidpointRounding.AwayFromZero);
                    textrgn_x = textrgn_x + (int)Math.Round((double)((r.Width - w) / 2), MidpointRounding.AwayFromZero);
                    break;
                case Win.HorizontalAlignment.Right:
                    imagergn_x = imagergn_x + (r.Width - w);
                    textrgn_x = textrgn_x + (r.Width - w);
                    break;
                // Justify and distributed keep the full-width text box and only nudge it by 4
                // minus twice the shadow. With shadow 1 that is 2 pixels.
                case Win.HorizontalAlignment.Justify:
                case Win.HorizontalAlignment.Distributed:
                    textrgn_x += (4 - 2 * shadowSize);
                    break;
                default:
                    break;
            }
            // Vertical centring of the same block. round((38−13)/2) = round(12.5), which rounds
            // away from zero to 13, so the text y becomes 14.
            switch (valign)
            {
                case Win.VerticalAlignment.Center:
                    imagergn_y = imagergn_y + (int)Math.Round((double)((r.Height - h) / 2), MidpointRounding.AwayFromZero);
                    textrgn_y = textrgn_y + (int)Math.Round((double)((r.Height - h) / 2), MidpointRounding.AwayFromZero);
                    break;
                case Win.VerticalAlignment.Bottom:
                    imagergn_y = imagergn_y + (r.Height - h);
                    textrgn_y = textrgn_y + (r.Height - h);
                    break; 
                case Win.VerticalAlignment.Justify:
                case Win.VerticalAlignment.Distributed:
                    textrgn_y += (4 - 2 * shadowSize);
                    break;
                default:
                    break;
            }

            // Undoes the earlier shadow shrink. r is the layout area again and is used for
            // DrawRectHeight below.
            r.Inflate(shadowSize, shadowSize);

            #endregion

            #region Draw Image
            if (Pict != null)
            {
                // Coordinates and size are truncated to whole pixels, so the picture is drawn
                // unscaled at its natural size.
                RectangleF imageRect = new RectangleF((int)imagergn_x, (int)imagergn_y, (int)imagergn_w, (int)imagergn_h);

                // Locks on the image itself so two threads painting the same Image object do not
                // use it at the same time. GDI+ images do not allow concurrent use.
                lock (Pict)
                {
                    if (args.isGrayScale)
                    {
                        Bitmap tempPict = ElementWindowless.ToGrayscale(Pict);
                        g.DrawImage(tempPict, imageRect);
                        tempPict.Dispose();
                        tempPict = null;
                    }
                    else
                    {
                        g.DrawImage(Pict, imageRect);
                    }
                }
            }
            #endregion

            #region Draw Text
            if (draw_text != null && draw_text.Length > 0)
            {
                if (pressed)
                {
                    // Pressed text moves one pixel right and down, which gives a sunken look.
                    textrgn_x = textrgn_x + 1;
                    textrgn_y = textrgn_y + 1;
                }

                textrgn = new RectangleF((int)textrgn_x, (int)textrgn_y, (float)Math.Ceiling(textrgn_w), (float)Math.Ceiling(textrgn_h));

                // Multi-line text that does not already end in a newline gets one appended before
                // drawing.
                int newLineIndex = draw_text.IndexOf("\n");
                if (newLineIndex != -1 && !(draw_text.EndsWith("\n")))
                    draw_text = draw_text + "\n";

                // Uses the same options as the measuring call, plus the real colour and the full
                // layout height.
                DrawTextArgs drawArgs
                    = new DrawTextArgs(g, draw_text, font, foreColor, textrgn)
                    {
                        HorizontalAlignment = halign,
                        VerticalAlignment = valign,
                        TextOrientation = textOrientation,
                        WordWrap = wordWrap,
                        HotkeyPrefix = prefix,
                        DrawRectHeight = r.Height,
                        RotationAngle = txtRotationAngle,
                        RightToLeft = rightToLeft
                    };

                TextHelper.Draw(drawArgs);

                // The dotted focus rectangle is drawn around the text box, not the whole button,
                // and only when there is text and the button is enabled.
                if (focus && !bLocked)
                {
                    SolidBrush brush = new SolidBrush(Color.Black);
                    Pen pen = new Pen(brush, 1);
                    pen.DashStyle = DashStyle.Dot;
                    g.DrawRectangle(pen, textrgn.X, textrgn.Y, textrgn.Width, textrgn.Height);
                    pen.Dispose();
                    brush.Dispose();
                }

            }
            #endregion

            // Switches back to the full button rectangle so the bevel hugs the outer edge.
            r = field;

            // draw border
            if (shadowSize > 0 && !styled)
            {
                Pen whitePen = new Pen(lightColor);
                Pen darkPen = new Pen(darkColor);

                // Draws a bevel shadowSize pixels deep, with light on top and left and dark on
                // bottom and right, swapped while pressed. For 0,0,100,40 with size 2: j=1 draws
                // the top edge from 0,0 to 99,0, and j=2 draws it from 1,1 to 98,1.
                for (int j = 1; j <= shadowSize; j++)
                {
                    g.DrawLine(pressed ? darkPen : whitePen, r.X + j - 1, r.Y + j - 1,
                        r.X + r.Width - j, r.Y + j - 1);
                    g.DrawLine(pressed ? darkPen : whitePen, r.X + j - 1, r.Y + j - 1,
                        r.X + j - 1, r.Y + r.Height - j);
                    g.DrawLine(pressed ? whitePen : darkPen, r.X + j - 1, r.Y + r.Height - j,
                        r.X + r.Width - j, r.Y + r.Height - j);
                    g.DrawLine(pressed ? whitePen : darkPen, r.X + r.Width - j, r.Y + j - 1,
                        r.X + r.Width - j, r.Y + r.Height - j);
                }
                whitePen.Dispose();
                darkPen.Dispose();
            }
        }

        /// <summary>
        /// Gets the preferred size of the button.
        /// </summary>
        /// <param name="g">The <see cref="Graphics">Graphics</see> object that is the drawing surface.</param>
        /// <param name="size">The <see cref="Size"/> of the button.</param>
        /// <param name="font">The text <see cref="Font"/>.</param>
        /// <param name="text">The text displayed on the button.</param>
        /// <param name="textDown">The text displayed when the button is pressed.</param>
        /// <param name="nAlign">One of the <see cref="ButtonTextAlign"></see> values representing the placement of the text and image on the button.</param>
        /// <param name="wordWrap">Whether <B>TRUE</B> the text will be wrapped on multiple lines as necessary within the button.</param>
        /// <param name="shadowSize">The size (in pixels) of the shadow border to draw around the button.</param>
        /// <param name="pictUp">An <see cref="Image">Image</see> to display on the button when it is not pressed.</param>
        /// <param name="pictDown">An <see cref="Image">Image</see> to display on the button when it is pressed.</param>
        public static System.Drawing.Size GetPreferredSize(
            Graphics g, 
            System.Drawing.Size size, 
            Font font, 
            string text,  
            string textDown, 
            ButtonTextAlign nAlign,
            bool wordWrap, 
            int shadowSize, 
            Image pictUp, 
            Image pictDown)
        {
            // Convenience overload: horizontal text and no hotkey prefix.
            return GetPreferredSize(g, size, font, text, textDown, nAlign, TextOrientation.TextHorizontal, wordWrap, shadowSize, pictUp, pictDown, System.Drawing.Text.HotkeyPrefix.None);
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="GetPreferredSize(Graphics,Size,Font,String,String,ButtonTextAlign,TextOrientation,Boolean,Int32,Image,Image)"]/*' />
        public static Size GetPreferredSize(
            Graphics g, 
            Size size, 
            Font font, 
            string text, 
            string textDown, 
            ButtonTextAlign nAlign, 
            TextOrientation textOrientation, 
            bool wordWrap, 
            int shadowSize, 
            Image pictUp, 
            Image pictDown, 
            HotkeyPrefix prefix)
        {

            // Adds the prefix and delegates with a rotation angle of 0.
            return GetPreferredSize(g, size, font, text, textDown, nAlign, textOrientation, wordWrap, shadowSize,
                pictUp, pictDown, prefix, 0);
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="GetPreferredSize(Graphics,Size,Font,String,String,ButtonTextAlign,TextOrientation,Boolean,Int32,Image,Image,Double)"]/*' />
        public static Size GetPreferredSize(
            Graphics g,
            Size size,
            Font font,
            string text,
            string textDown,
            ButtonTextAlign nAlign,
            TextOrientation textOrientation,
            bool wordWrap,
            int shadowSize,
            Image pictUp,
            Image pictDown,
            HotkeyPrefix prefix,
            double angle)
        {
            // Measures with left and top alignment, no indent, left-to-right, not pressed, and no
            // preferred-size direction, so only the text extent matters.
            return FpButton.GetPreferredSize(
                g,
                size,
                font,
                text,
                textDown,
                nAlign,
                Win.HorizontalAlignment.Left,
                Win.VerticalAlignment.Top,
                textOrientation,
                wordWrap,
                shadowSize,
                pictUp,
                pictDown,
                prefix,
                angle,
                0,
                false,
                false,
                PreferredSizeDirection.NotSet);
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="GetPreferredSize(FpButtonPaintArgs)"]/*' />
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Size GetPreferredSize(FpButtonPaintArgs args)
        {
            // Unpacks the paint arguments. The available size comes from args.r, and the pressed
            // flag and size direction are passed through.
            return FpButton.GetPreferredSize(
                args.g,
                args.r.Size,
                args.font,
                args.text,
                args.textDown,
                args.nAlign,
                args.halign,
                args.valign,
                args.textOrientation,
                args.wordWrap,
                args.shadowSize,
                args.pictUp,
                args.pictDown,
                args.prefix,
                args.txtRotationAngle,
                args.txtIndent,
                args.rightToLeft,
                args.pressed,
                args.getPreferredSizeDirection);
        }

        /// <summary>
        /// Shared worker. It takes the shadow and the picture allowance off the given size,
        /// measures Text and TextDown in what remains, then adds the same allowances back around
        /// the larger text.
        /// </summary>
        private static Size GetPreferredSize(
            Graphics g,
            Size size,
            Font font,
            string text,
            string textDown,
            ButtonTextAlign nAlign,
            HorizontalAlignment halign,
            VerticalAlignment valign,
            TextOrientation textOrientation,
            bool wordWrap,
            int shadowSize,
            Image pictUp,
            Image pictDown,
            HotkeyPrefix prefix,
            double angle,
            int indent,
            bool rightToLeft,
            bool bPressed,
            PreferredSizeDirection direction
            )
        {
            // With no Text and no TextDown the result is 0×0, even when a picture is set.
            if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(textDown))
            {
                return new Size(0, 0);
            }
            SizeF textSize = new SizeF(0, 0);
            SizeF textdownSize = new SizeF(0, 0);
            int imageWidth = 0;
            int imageHeight = 0;
            int textWidth = 0;
            int textHeight = 0;

            // The bevel takes shadowSize pixels from each side of the available area.
            size.Width -= 2 * shadowSize;
            size.Height -= 2 * shadowSize;

            // Uses the larger of the two pictures in each dimension, so the size fits whichever
            // picture is shown.
            if (pictUp != null)
            {
                imageWidth = pictUp.Width;
                imageHeight = pictUp.Height;
            }

            if (pictDown != null)
            {
                imageWidth = Math.Max(imageWidth, pictDown.Width);
                imageHeight = Math.Max(imageHeight, pictDown.Height);
            }
            // Side-by-side: width loses the picture plus 4 (two gaps), and height grows to at
            // least the picture height. Stacked: width grows to at least the picture width, and
            // height loses the picture plus 4.
            if (nAlign == ButtonTextAlign.TextLeftPictRight || nAlign == ButtonTextAlign.TextRightPictLeft)
            {
                if (imageWidth > 0)
                {
                    if (nAlign == ButtonTextAlign.TextLeftPictRight || nAlign == ButtonTextAlign.TextRightPictLeft)
                    {
                        size.Width -= imageWidth + 4;
                    }
                }
                size.Height = Math.Max(size.Height, imageHeight);
            }
            else
            {
                size.Width = Math.Max(size.Width, imageWidth);
                if (imageHeight > 0)
                {
                    if (nAlign == ButtonTextAlign.TextBottomPictTop || nAlign == ButtonTextAlign.TextTopPictBottom)
                    {
                        size.Height -= imageHeight + 4;
                    }
                }
            }

            // Counts PictureDown only when measuring the pressed state. The justify allowance
            // below is used only when no picture counts.
            bool hasImage = (pictUp != null || (bPressed && pictDown != null));

            int w = size.Width;
            int h = size.Height;
            // Mirrors DoPaint's 4-pixel inset on each side for justify and distributed text, so
            // the measured box matches the drawn one.
            if (!hasImage)
            {
                if (halign == Win.HorizontalAlignment.Distributed || halign == Win.HorizontalAlignment.Justify)
                {
                    w -= 8;
                    h -= 8;
                }
            }
            // Clamps the measuring box at zero so small buttons do not pass a negative width or
            // height.
            w = Math.Max(0, w);
            h = Math.Max(0, h);

            DrawTextArgs args1
                = new DrawTextArgs(g, text, font, Color.Empty, new RectangleF(0, 0, w, h))
                {
                    HorizontalAlignment = halign,
                    VerticalAlignment = valign,
                    TextOrientation = textOrientation,
                    WordWrap = wordWrap,
                    HotkeyPrefix = prefix,
                    RotationAngle = angle,
                    TextIndent = indent,
                    RightToLeft = rightToLeft,
                    GetPreferredSizeDirection = direction
                };

            // Measures each non-empty text in the same box, reusing the argument object, and keeps
            // the larger extent of the two.
            if (!string.IsNullOrEmpty(text))
            {
                textSize = TextHelper.Measure(args1);
            }
            if (!string.IsNullOrEmpty( textDown))
            {
                args1.Text = textDown;
                textdownSize = TextHelper.Measure(args1);
            }
            // Rounds up, so a 40.1-pixel text width reserves 41 pixels.
            textWidth = (int)Math.Ceiling(Math.Max(textSize.Width, textdownSize.Width));
            textHeight = (int)Math.Ceiling(Math.Max(textSize.Height, textdownSize.Height));

            // If nothing measured and there is no picture, the result is 0×0 rather than just the
            // shadow border.
            if ((textWidth == 0) && (imageWidth == 0) && (textHeight == 0) && (imageHeight == 0))
            {
                return new Size(0, 0);
            }

            // Side-by-side result. Text 40×13 with a 16×16 picture and shadow 1 gives width
            // 40+16+2+4 = 62 and height max(13,16)+2 = 18.
            if (nAlign == ButtonTextAlign.TextLeftPictRight || nAlign == ButtonTextAlign.TextRightPictLeft)
            {
                // The result is built from scratch in size. The remaining area computed above was
                // only used for measuring.
                size.Width = textWidth + imageWidth + 2 * shadowSize;
                if (imageWidth > 0)
                {
                    size.Width += 4;
                }
                size.Height = Math.Max(textHeight, imageHeight) + 2 * shadowSize;
            }
            else
            {
                size.Width = Math.Max(textWidth, imageWidth) + 2 * shadowSize;
                size.Height = textHeight + imageHeight + 2 * shadowSize;
                if (imageHeight > 0)
                {
                    size.Height += 4;
                }
            }

            // Adds back the 8 pixels removed for justify and distributed measurement.
            if (!hasImage)
            {
                if (halign == Win.HorizontalAlignment.Distributed || halign == Win.HorizontalAlignment.Justify)
                {
                    size.Width += 8;
                    size.Height += 8;
                }
            }

            return size;
        }
        #region Compatibility
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode =true)]
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode=true)]
        protected override void WndProc(ref Message m)
        {
            // Messages that arrive after the control is disposed can throw ObjectDisposedException
            // from the base window procedure. This handler drops that exception.
            try
            {
                base.WndProc(ref m);
            }
            catch (ObjectDisposedException)
            {
            }
        }
        /// <summary>
        /// This property is ignored.
        /// </summary>
        [DefaultValue(System.Windows.Forms.DialogResult.None)]
        public System.Windows.Forms.DialogResult DialogResult
        {
            get { return dialogResult; }
            set
            {
                // Values that are not defined members of DialogResult are ignored, and the
                // previous value is kept.
                if (Enum.IsDefined(typeof(System.Windows.Forms.DialogResult), value))
                {
                    dialogResult = value;
                }
            }
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="PerformClick()"]/*' />
        public void PerformClick()
        {
            // Raises ButtonClicked only when the control can be selected, so a hidden or disabled
            // button does not click. The pressed state does not change.
            if (CanSelect)
            {
                OnButtonClicked(EventArgs.Empty);
            }
        }
        
        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="NotifyDefault(Boolean)"]/*' />
        public void NotifyDefault(bool value)
        {
        }
        #endregion

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="Serialize(XmlTextWriter)"]/*' />
        public virtual bool Serialize(XmlTextWriter w)
        {
            // Writes the base Control properties first, then this class's properties in
            // alphabetical order. Deserialize and ReconstructControlBaseData stop at the last
            // element of each group, Size and then WordWrap, so this order must be kept.
            SaveControlBaseData(w);

            Serializer.SerializeColor(this.BackColor2, "BackColor2", w);
            Serializer.SerializeEnum(this.BackgroundStyle, "BackgroundStyle", w);
            Serializer.SerializeColor(this.DarkColor, "DarkColor", w);
            Serializer.SerializeEnum(this.DialogResult, "DialogResult", w);
            Serializer.SerializeEnum(this.GradientMode, "GradientMode", w);
            Serializer.SerializeEnum(this.HorizontalAlignment, "HorizontalAlignment", w);
            Serializer.SerializeEnum(this.HotkeyPrefix, "HotkeyPrefix", w);
            Serializer.SerializeColor(this.LightColor, "LightColor", w);
            Serializer.SerializeImage(this.Picture, "Picture", w);
            Serializer.SerializeImage(this.PictureDown, "PictureDown", w);
            Serializer.SerializeObject(this.ShadowSize, "ShadowSize", w);
            Serializer.SerializeEnum(this.TextAlign, "TextAlign", w);
            Serializer.SerializeString(this.TextDown, "TextDown", w);
            Serializer.SerializeObject(this.TextIndent, "TextIndent", w);
            Serializer.SerializeEnum(this.TextOrientation, "TextOrientation", w);
            Serializer.SerializeObject(this.TextRotationAngle, "TextRotationAngle", w);
            Serializer.SerializeObject(this.TwoState, "TwoState", w);
            Serializer.SerializeObject(this.UseVisualStyleBackColor, "UseVisualStyleBackColor", w);
            Serializer.SerializeObject(this.Value, "Value", w);
            Serializer.SerializeEnum(this.VerticalAlignment, "VerticalAlignment", w);
            Serializer.SerializeEnum(this.VisualStyles, "VisualStyles", w);
            Serializer.SerializeObject(this.WordWrap, "WordWrap", w);

            return true; // ok
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="Deserialize(XmlNodeReader)"]/*' />
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool Deserialize(XmlNodeReader r)
        {    
            // Reads the base Control group first. That reader returns right after Size, leaving
            // this loop to start on the next node.
            ReconstructControlBaseData(r);

            bool read = true;
            bool backColor2 = false;
            bool backgroundStyle = false;
            bool darkColor = false;
            bool dialogResult = false;
            bool gradientMode = false;
            bool horizontalAlignment = false;
            bool hotkeyPrefix = false;
            bool lightColor = false;
            bool picture = false;
            bool pictureDown = false;
            bool shadowSize = false;
            bool textAlign = false;
            bool textIndent = false;
            bool textOrientation = false;
            bool textRotationAngle = false;
            bool twoState = false;
            bool useVisualStyleBackColor = false;
            bool value = false;
            bool verticalAlignment = false;
            bool visualStyles = false;
            bool wordWrap = false;
            // Element, text and end-element nodes drive a flag for each property. An element sets
            // its flag, the text node is parsed into the property whose flag is set, and the
            // matching end element clears it.
            while (true)
            {
                if (read)
                {
                    if (!r.Read())
                        break;
                }
                else
                    read = true;

                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("BackColor2"))
                        {
                            backColor2 = true;
                        }
                        else if (r.Name.Equals("BackgroundStyle"))
                        {
                            backgroundStyle = true;
                        }
                        else if (r.Name.Equals("DarkColor"))
                        {
                            darkColor = true;
                        }
                        else if (r.Name.Equals("DialogResult"))
                        {
                            dialogResult = true;
                        }
                        else if (r.Name.Equals("GradientMode"))
                        {
                            gradientMode = true;
                        }
                        else if (r.Name.Equals("HorizontalAlignment"))
                        {
                            horizontalAlignment = true;
                        }
                        else if (r.Name.Equals("HotkeyPrefix"))
                        {
                            hotkeyPrefix = true;
                        }
                        else if (r.Name.Equals("LightColor"))
                        {
                            lightColor = true;
                        }
                        else if (r.Name.Equals("Picture"))
                        {
                            // An empty picture element has no text node, so its flag is not set.
                            // That leaves the picture as it is rather than leaving a flag set for
                            // the next text node.
                            if (!r.IsEmptyElement) picture = true;
                        }
                        else if (r.Name.Equals("PictureDown"))
                        {
                            if (!r.IsEmptyElement) pictureDown = true;
                        }
                        else if (r.Name.Equals("ShadowSize"))
                        {
                            shadowSize = true;
                        }
                        else if (r.Name.Equals("TextAlign"))
                        {
                            textAlign = true;
                        }
                        else if (r.Name.Equals("TextDown"))
                        {
                            // TextDown is read in one step through Serializer.DeserializeString
                            // instead of through a flag.
                            TextDown = Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("TextIndent"))
                        {
                            textIndent = true;
                        }
                        else if (r.Name.Equals("TextOrientation"))
                        {
                            textOrientation = true;
                        }
                        else if (r.Name.Equals("TextRotationAngle"))
                        {
                            textRotationAngle = true;
                        }
                        else if (r.Name.Equals("TwoState"))
                        {
                            twoState = true;
                        }
                        else if (r.Name.Equals("UseVisualStyleBackColor"))
                        {
                            useVisualStyleBackColor = true;
                        }
                        else if (r.Name.Equals("Value"))
                        {
                            value = true;
                        }
                        else if (r.Name.Equals("VerticalAlignment"))
                        {
                            verticalAlignment = true;
                        }
                        else if (r.Name.Equals("VisualStyles"))
                        {
                            visualStyles = true;
                        }
                        else if (r.Name.Equals("WordWrap"))
                        {
                            wordWrap = true;
                        }
                        break;

                    // The else-if chain means only the first set flag takes a text node. This
                    // works because each property element closes before the next one opens.
                    case XmlNodeType.Text:
                        if (backColor2)
                        {
                            BackColor2 = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (backgroundStyle)
                        {
                            BackgroundStyle = (BackStyle)Serializer.DeserializeEnumValue(r.Value, typeof(BackStyle));
                        }
                        else if (darkColor)
                        {
                            DarkColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (dialogResult)
                        {
                            DialogResult = (System.Windows.Forms.DialogResult)Serializer.DeserializeEnumValue(r.Value, typeof(System.Windows.Forms.DialogResult));
                        }
                        else if (gradientMode)
                        {
                            GradientMode = (LinearGradientMode)Serializer.DeserializeEnumValue(r.Value, typeof(LinearGradientMode));
                        }
                        else if (horizontalAlignment)
                        {
                            HorizontalAlignment = (Win.HorizontalAlignment)Serializer.DeserializeEnumValue(r.Value, typeof(Win.HorizontalAlignment));
                        }
                        else if (hotkeyPrefix)
                        {
                            HotkeyPrefix = (System.Drawing.Text.HotkeyPrefix)Serializer.DeserializeEnumValue(r.Value, typeof(System.Drawing.Text.HotkeyPrefix));
                        }
                        else if (lightColor)
                        {
                            LightColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (picture)
                        {
                            Picture = Serializer.DeserializeImage(r.Value);
                        }
                        else if (pictureDown)
                        {
                            PictureDown = Serializer.DeserializeImage(r.Value);
                        }
                        else if (shadowSize)
                        {
                            // Goes through the ShadowSize setter, so a negative stored value
                            // becomes 0.
                            ShadowSize = XmlConvert.ToInt32(r.Value);
                        }
                        else if (textAlign)
                        {
                            TextAlign = (ButtonTextAlign)Serializer.DeserializeEnumValue(r.Value, typeof(ButtonTextAlign));
                        }
                        else if (textIndent)
                        {
                            TextIndent = XmlConvert.ToInt32(r.Value);
                        }
                        else if (textOrientation)
                        {
                            TextOrientation = (TextOrientation)Serializer.DeserializeEnumValue(r.Value, typeof(TextOrientation));
                        }
                        else if (textRotationAngle)
                        {
                            TextRotationAngle = XmlConvert.ToDouble(r.Value);
                        }
                        else if (twoState)
                        {
                            // The value is lowercased first because XmlConvert.ToBoolean accepts
                            // only lowercase true/false or 1/0. "True" would otherwise throw.
                            TwoState = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (useVisualStyleBackColor)
                        {
                            UseVisualStyleBackColor = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (value)
                        {
                            // Goes through the Value setter, which ignores numbers other than 0
                            // and 1 and also resets wasDown and the key flag.
                            Value = XmlConvert.ToInt32(r.Value);
                        }
                        else if (verticalAlignment)
                        {
                            VerticalAlignment = (Win.VerticalAlignment)Serializer.DeserializeEnumValue(r.Value, typeof(Win.VerticalAlignment));
                        }
                        else if (visualStyles)
                        {
                            VisualStyles = (VisualStyles)Serializer.DeserializeEnumValue(r.Value, typeof(VisualStyles));
                        }
                        else if (wordWrap)
                        {
                            WordWrap = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        break;

                    // An end element clears the flag only when its name matches, so end tags of
                    // unrelated nested elements leave the flags alone.
                    case XmlNodeType.EndElement:
                        if (backColor2 && r.Name.Equals("BackColor2"))
                        {
                            backColor2 = false;
                        }
                        else if (backgroundStyle && r.Name.Equals("BackgroundStyle"))
                        {
                            backgroundStyle = false;
                        }
                        else if (darkColor && r.Name.Equals("DarkColor"))
                        {
                            darkColor = false;
                        }
                        else if (dialogResult && r.Name.Equals("DialogResult"))
                        {
                            dialogResult = false;
                        }
                        else if (gradientMode && r.Name.Equals("GradientMode"))
                        {
                            gradientMode = false;
                        }
                        else if (horizontalAlignment && r.Name.Equals("HorizontalAlignment"))
                        {
                            horizontalAlignment = false;
                        }
                        else if (hotkeyPrefix && r.Name.Equals("HotkeyPrefix"))
                        {
                            hotkeyPrefix = false;
                        }
                        else if (lightColor && r.Name.Equals("LightColor"))
                        {
                            lightColor = false;
                        }
                        else if (picture && r.Name.Equals("Picture"))
                        {
                            picture = false;
                        }
                        else if (pictureDown && r.Name.Equals("PictureDown"))
                        {
                            pictureDown = false;
                        }
                        else if (shadowSize && r.Name.Equals("ShadowSize"))
                        {
                            shadowSize = false;
                        }
                        else if (textAlign && r.Name.Equals("TextAlign"))
                        {
                            textAlign = false;
                        }
                        else if (textIndent && r.Name.Equals("TextIndent"))
                        {
                            textIndent = false;
                        }
                        else if (textOrientation && r.Name.Equals("TextOrientation"))
                        {
                            textOrientation = false;
                        }
                        else if (textRotationAngle && r.Name.Equals("TextRotationAngle"))
                        {
                            textRotationAngle = false;
                        }
                        else if (twoState && r.Name.Equals("TwoState"))
                        {
                            twoState = false;
                        }
                        else if (useVisualStyleBackColor && r.Name.Equals("UseVisualStyleBackColor"))
                        {
                            useVisualStyleBackColor = false;
                        }
                        else if (value && r.Name.Equals("Value"))
                        {
                            value = false;
                        }
                        else if (verticalAlignment && r.Name.Equals("VerticalAlignment"))
                        {
                            verticalAlignment = false;
                        }
                        else if (visualStyles && r.Name.Equals("VisualStyles"))
                        {
                            visualStyles = false;
                        }
                        else if (wordWrap && r.Name.Equals("WordWrap"))
                        {
                            wordWrap = false;
                            // WordWrap is the last element Serialize writes, so reading stops as
                            // soon as it closes and the reader is left after this control's data.
                            return true;
                        }
                        break;
                }
            }
            return true;
        }
        #region Serialization
        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="SaveControlData(XmlTextWriter)1"]/*' />
        protected void SaveControlBaseData(System.Xml.XmlTextWriter w)
        {
            // Writes the base Control state. The order matters because ReconstructControlBaseData
            // returns right after reading Size, which is written last.
            Serializer.SerializeString(this.AccessibleDescription, "AccessibleDescription", w);
            Serializer.SerializeString(this.AccessibleName, "AccessibleName", w);
            Serializer.SerializeEnum(this.AccessibleRole, "AccessibleRole", w);
            Serializer.SerializeColor(this.BackColor, "BackColor", w);
            Serializer.SerializeImage(this.BackgroundImage, "BackgroundImage", w);
            Serializer.SerializeEnum(this.BackgroundImageLayout, "BackgroundImageLayout", w);
            Serializer.SerializeFont(this.Font, "Font", w);
            Serializer.SerializeColor(this.ForeColor, "ForeColor", w);
            Serializer.SerializeEnum(this.RightToLeft, "RightToLeft", w);
            Serializer.SerializeString(this.Text, "Text", w);
            Serializer.SerializeObject(this.AllowDrop, "AllowDrop", w);
            Serializer.SerializeObject(this.Enabled, "Enabled", w);
            Serializer.SerializeEnum(this.ImeMode, "ImeMode", w);
            Serializer.SerializeObject(this.TabIndex, "TabIndex", w);
            Serializer.SerializeObject(this.TabStop, "TabStop", w);
            Serializer.SerializeObject(this.Visible, "Visible", w);
            Serializer.SerializeObject(this.CausesValidation, "CausesValidation", w);
            Serializer.SerializeEnum(this.Anchor, "Anchor", w);
            Serializer.SerializeEnum(this.Dock, "Dock", w);
            // Compound values are written as integer arrays: Location and the sizes as two values,
            // Margin and Padding as four in left, top, right, bottom order.
            Serializer.SerializeIntArray(new int[] { this.Location.X, this.Location.Y }, "Location", w);
            Serializer.SerializeIntArray(new int[] { this.Margin.Left, this.Margin.Top, this.Margin.Right, this.Margin.Bottom }, "Margin", w);
            Serializer.SerializeIntArray(new int[] { this.MaximumSize.Width, this.MaximumSize.Height }, "MaximumSize", w);
            Serializer.SerializeIntArray(new int[] { this.MinimumSize.Width, this.MinimumSize.Height }, "MinimumSize", w);
            Serializer.SerializeIntArray(new int[] { this.Padding.Left, this.Padding.Top, this.Padding.Right, this.Padding.Bottom }, "Padding", w);
            Serializer.SerializeIntArray(new int[] { this.Size.Width, this.Size.Height }, "Size", w);
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="ReconstructControlData(TabStrip,XmlNodeReader)"]/*' />
        protected void ReconstructControlBaseData(XmlNodeReader r)
        {
            // read=true means advance the reader before the next pass. Branches that use a helper
            // to consume an element set it to false, so the node the reader ends on is processed
            // without another Read first.
            bool read = true;
            bool accessibleRole = false;
            bool backColor = false;
            bool backgroundImage = false;
            bool backgroundImageLayout = false;
            bool foreColor = false;
            bool rightToLeft = false;
            bool useWaitCursor = false;
            bool allowDrop = false;  
            bool enabled = false;  
            bool imeMode = false;  
            bool tabIndex = false;  
            bool tabStop = false;  
            bool visible = false;  
            bool causesValidation = false;  
            bool anchor = false;  
            bool dock = false;  

            // Uses the same flag-based element, text and end-element scheme as Deserialize, for
            // the base Control properties.
            while (true)
            {
                if (read)
                {
                    if (!r.Read())
                        break;
                }
                else
                {
                    read = true;
                }

                XmlNodeType nType = r.NodeType;
                switch (nType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("AccessibleDescription"))
                        {
                            this.AccessibleDescription = Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("AccessibleName"))
                        {
                            this.AccessibleName = Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("AccessibleRole"))
                        {
                            accessibleRole = true;
                        }
                        else if (r.Name.Equals("BackColor"))
                        {
                            backColor = true;
                        }
                        else if (r.Name.Equals("BackgroundImage"))
                        {
                            if (!r.IsEmptyElement) backgroundImage = true;
                        }
                        else if (r.Name.Equals("BackgroundImageLayout"))
                        {
                            backgroundImageLayout = true;
                        }
                        else if (r.Name.Equals("Font"))
                        {
                            // The font element is handed to the serializer whole. Clearing read
                            // makes the next pass process the node the reader is on now, without
                            // calling Read first.
                            this.Font = Serializer.DeserializeFont(Serializer.ExtractNode(r));
                            read = false;
                        }
                        else if (r.Name.Equals("ForeColor"))
                        {
                            foreColor = true;
                        }
                        else if (r.Name.Equals("RightToLeft"))
                        {
                            rightToLeft = true;
                        }
                        else if (r.Name.Equals("Text"))
                        {
                            this.Text = Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("AllowDrop"))
                        {
                            allowDrop = true;
                        }
                        else if (r.Name.Equals("Enabled"))
                        {
                            enabled = true;
                        }
                        else if (r.Name.Equals("ImeMode"))  
                        {
                            imeMode = true;
                        }
                        else if (r.Name.Equals("TabIndex"))
                        {
                            tabIndex = true;
                        }
                        else if (r.Name.Equals("TabStop"))
                        {
                            tabStop = true;
                        }
                        else if (r.Name.Equals("Visible"))
                        {
                            visible = true;
                        }
                        else if (r.Name.Equals("CausesValidation"))
                        {
                            causesValidation = true;
                        }
                        else if (r.Name.Equals("Anchor"))
                        {
                            anchor = true;
                        }
                        else if (r.Name.Equals("Dock"))
                        {
                            dock = true;
                        }
                        else if (r.Name.Equals("Location"))
                        {
                            int[] val = Serializer.DeserializeIntArray(r);
                            // A null array leaves Location unchanged. A non-null array is indexed
                            // directly at 0 and 1.
                            if (val != null) this.Location = new System.Drawing.Point(val[0], val[1]);
                            read = false;
                        }
                        else if (r.Name.Equals("Margin"))
                        {
                            int[] val = Serializer.DeserializeIntArray(r);
                            // Margin expects four values in left, top, right, bottom order,
                            // matching SaveControlBaseData.
                            if (val != null) this.Margin = new System.Windows.Forms.Padding(val[0], val[1], val[2], val[3]);
                            read = false;
                        }
                        else if (r.Name.Equals("MaximumSize"))
                        {
                            int[] val = Serializer.DeserializeIntArray(r);
                            if (val != null) this.MaximumSize = new System.Drawing.Size(val[0], val[1]);
                            read = false;
                        }
                        else if (r.Name.Equals("MinimumSize"))
                        {
                            int[] val = Serializer.DeserializeIntArray(r);
                            if (val != null) this.MinimumSize = new System.Drawing.Size(val[0], val[1]);
                            read = false;
                        }
                        else if (r.Name.Equals("Padding"))
                        {
                            int[] val = Serializer.DeserializeIntArray(r);
                            if (val != null) this.Padding = new System.Windows.Forms.Padding(val[0], val[1], val[2], val[3]);
                            read = false;
                        }
                        else if (r.Name.Equals("Size"))
                        {
                            int[] val = Serializer.DeserializeIntArray(r);
                            if (val != null) this.Size = new System.Drawing.Size(val[0], val[1]);
                            // Size is the last base element written, so this method returns here
                            // and leaves the reader for Deserialize to continue with this class's
                            // elements.
                            return;
                        }
                        break;

                    case XmlNodeType.Text:
                        if (accessibleRole)
                        {
                            // Enum and colour text is parsed through the Serializer helpers. The
                            // booleans below are lowercased for XmlConvert.
                            this.AccessibleRole = (AccessibleRole)Serializer.DeserializeEnumValue(r.Value, typeof(AccessibleRole));
                        }
                        else if (backColor)
                        {
                            this.BackColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (backgroundImage)
                        {
                            this.BackgroundImage = Serializer.DeserializeImage(r.Value);
                        }
                        else if (backgroundImageLayout)
                        {
                            this.BackgroundImageLayout = (System.Windows.Forms.ImageLayout)Serializer.DeserializeEnumValue(r.Value, typeof(System.Windows.Forms.ImageLayout));
                        }
                        else if (foreColor)
                        {
                            this.ForeColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (rightToLeft)
                        {
                            this.RightToLeft = (System.Windows.Forms.RightToLeft)Serializer.DeserializeEnumValue(r.Value, typeof(System.Windows.Forms.RightToLeft));
                        }
                        else if (useWaitCursor)
                        {
                            this.UseWaitCursor = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (allowDrop)
                        {
                            this.AllowDrop = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (enabled)
                        {
                            this.Enabled = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (imeMode)  
                        {
                            this.ImeMode = (ImeMode)Serializer.DeserializeEnumValue(r.Value, typeof(ImeMode));
                        }
                        else if (tabIndex)
                        {
                            this.TabIndex = XmlConvert.ToInt32(r.Value);
                        }
                        else if (tabStop)
                        {
                            this.TabStop = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (visible)
                        {
                            this.Visible = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (causesValidation)
                        {
                            this.CausesValidation = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (anchor)
                        {
                            this.Anchor = (AnchorStyles)Serializer.DeserializeEnumValue(r.Value, typeof(AnchorStyles));
                        }
                        else if (dock)
                        {
                            this.Dock = (DockStyle)Serializer.DeserializeEnumValue(r.Value, typeof(DockStyle));
                        }
                        break;

                    case XmlNodeType.EndElement:
                        // Clears a flag only when the end element has the same name, as in
                        // Deserialize.
                        if (accessibleRole && r.Name.Equals("AccessibleRole"))
                        {
                            accessibleRole = false;
                        }
                        else if (backColor && r.Name.Equals("BackColor"))
                        {
                            backColor = false;
                        }
                        else if (backgroundImage && r.Name.Equals("BackgroundImage"))
                        {
                            backgroundImage = false;
                        }
                        else if (backgroundImageLayout && r.Name.Equals("BackgroundImageLayout"))
                        {
                            backgroundImageLayout = false;
                        }
                        else if (foreColor && r.Name.Equals("ForeColor"))
                        {
                            foreColor = false;
                        }
                        else if (rightToLeft && r.Name.Equals("RightToLeft"))
                        {
                            rightToLeft = false;
                        }
                        else if (useWaitCursor && r.Name.Equals("UseWaitCursor"))
                        {
                            useWaitCursor = false;
                        }
                        else if (allowDrop && r.Name.Equals("AllowDrop"))
                        {
                            allowDrop = false;
                        }
                        else if (enabled && r.Name.Equals("Enabled"))
                        {
                            enabled = false;
                        }
                        else if (imeMode && r.Name.Equals("ImeMode"))
                        {
                            imeMode = false;
                        }
                        else if (tabIndex && r.Name.Equals("TabIndex"))
                        {
                            tabIndex = false;
                        }
                        else if (tabStop && r.Name.Equals("TabStop"))
                        {
                            tabStop = false;
                        }
                        else if (visible && r.Name.Equals("Visible"))
                        {
                            visible = false;
                        }
                        else if (causesValidation && r.Name.Equals("CausesValidation"))
                        {
                            causesValidation = false;
                        }
                        else if (anchor && r.Name.Equals("Anchor"))
                        {
                            anchor = false;
                        }
                        else if (dock && r.Name.Equals("Dock"))
                        {
                            dock = false;
                        }
                        break;

                    default:
                        break;
                }
            }
        }
        #endregion

        #region ISerializable serialization method

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="GetObjectData(SerializationInfo,StreamingContext)1"]/*' />
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Adds each property under its property name and declared type. The constructor below
            // reads the same names back.
            SaveControlBaseData(info, context);
            info.AddValue("BackColor2", this.BackColor2, typeof(Color));
            info.AddValue("BackgroundStyle", this.BackgroundStyle, typeof(BackStyle));
            info.AddValue("DarkColor", this.DarkColor, typeof(Color));
            info.AddValue("DialogResult", this.DialogResult, typeof(System.Windows.Forms.DialogResult));
            info.AddValue("GradientMode", this.GradientMode, typeof(LinearGradientMode));
            info.AddValue("HorizontalAlignment", this.HorizontalAlignment, typeof(Win.HorizontalAlignment));
            info.AddValue("HotkeyPrefix", this.HotkeyPrefix, typeof(System.Drawing.Text.HotkeyPrefix));
            info.AddValue("LightColor", this.LightColor, typeof(Color));
            info.AddValue("Picture", this.Picture, typeof(Image));
            info.AddValue("PictureDown", this.PictureDown, typeof(Image));
            info.AddValue("ShadowSize", this.ShadowSize, typeof(int));
            info.AddValue("TextAlign", this.TextAlign, typeof(ButtonTextAlign));
            info.AddValue("TextDown", this.TextDown, typeof(string));
            info.AddValue("TextIndent", this.TextIndent, typeof(int));
            info.AddValue("TextOrientation", this.TextOrientation, typeof(TextOrientation));
            info.AddValue("TextRotationAngle", this.TextRotationAngle, typeof(double));
            info.AddValue("TwoState", this.TwoState, typeof(bool));
            info.AddValue("UseVisualStyleBackColor", this.UseVisualStyleBackColor, typeof(bool));
            info.AddValue("Value", this.Value, typeof(int));
            info.AddValue("VerticalAlignment", this.VerticalAlignment, typeof(Win.VerticalAlignment));
            info.AddValue("VisualStyles", this.VisualStyles, typeof(VisualStyles));
            info.AddValue("WordWrap", this.WordWrap, typeof(bool));
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="ISerializable#ctor(SerializationInfo,StreamingContext)1"]/*' />
        protected FpButton(SerializationInfo info, StreamingContext context)
        {
            // This constructor does not run the parameterless one, so fields it does not read keep
            // their language defaults (0, false, null) rather than the usual property defaults. It
            // also does not subscribe to the theme broker.
            ReconstructControlBaseData(info, context);
            this.BackColor2 = (Color)info.GetValue("BackColor2", typeof(Color));
            this.BackgroundStyle = (BackStyle)info.GetValue("BackgroundStyle", typeof(BackStyle));
            this.DarkColor = (Color)info.GetValue("DarkColor", typeof(Color));
            this.DialogResult = (System.Windows.Forms.DialogResult)info.GetValue("DialogResult", typeof(System.Windows.Forms.DialogResult));
            this.GradientMode = (LinearGradientMode)info.GetValue("GradientMode", typeof(LinearGradientMode));
            this.HorizontalAlignment = (Win.HorizontalAlignment)info.GetValue("HorizontalAlignment", typeof(Win.HorizontalAlignment));
            this.HotkeyPrefix = (System.Drawing.Text.HotkeyPrefix)info.GetValue("HotkeyPrefix", typeof(System.Drawing.Text.HotkeyPrefix));
            this.LightColor = (Color)info.GetValue("LightColor", typeof(Color));
            this.Picture = (Image)info.GetValue("Picture", typeof(Image));
            this.PictureDown = (Image)info.GetValue("PictureDown", typeof(Image));
            // Restored through the property setters, so the same clamping and range checks apply
            // as for direct assignment.
            this.ShadowSize = (int)info.GetValue("ShadowSize", typeof(int));
            this.TextAlign = (ButtonTextAlign)info.GetValue("TextAlign", typeof(ButtonTextAlign));
            this.TextDown = (string)info.GetValue("TextDown", typeof(string));
            // SerializationInfo.GetValue throws when a name is absent. Wrapping TextIndent,
            // TextRotationAngle and UseVisualStyleBackColor lets data without these entries load,
            // with the field left at its default.
            try
            {
                this.TextIndent = (int)info.GetValue("TextIndent", typeof(int));
            }
            catch (Exception)
            { }
            this.TextOrientation = (TextOrientation)info.GetValue("TextOrientation", typeof(TextOrientation));
            try
            {
                // An angle outside -90 to 90 also throws from the setter. The catch absorbs that
                // as well, leaving the angle at 0.
                this.TextRotationAngle = (double)info.GetValue("TextRotationAngle", typeof(double));
            }
            catch (Exception)
            { }
            this.TwoState = (bool)info.GetValue("TwoState", typeof(bool));
            try
            {
                this.UseVisualStyleBackColor = (bool)info.GetValue("UseVisualStyleBackColor", typeof(bool));
            }
            catch (Exception)
            { }
            // Restores the pressed state through the Value setter, which updates wasDown and the
            // key flag together.
            this.Value = (int)info.GetValue("Value", typeof(int));
            this.VerticalAlignment = (Win.VerticalAlignment)info.GetValue("VerticalAlignment", typeof(Win.VerticalAlignment));
            this.VisualStyles = (VisualStyles)info.GetValue("VisualStyles", typeof(VisualStyles));
            this.WordWrap = (bool)info.GetValue("WordWrap", typeof(bool));
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="ISerializable.ctor(SerializationInfo,StreamingContext)2"]/*' />
        protected void SaveControlBaseData(SerializationInfo info, StreamingContext context)
        {
        }

        ///<include file='..\..\Doc\FpButton.xml' path='/doc/member[@name="ReconstructControlBaseData(SerializationInfo,StreamingContext)"]/*' />
        protected void ReconstructControlBaseData(SerializationInfo info, StreamingContext context)
        {
        }

        #endregion

        /// <summary>
        /// Delegate type used by Dispose to marshal DestroyHandle onto the thread that owns the
        /// window handle.
        /// </summary>
        private delegate void DestroyHandleInvoker();
    }
}
