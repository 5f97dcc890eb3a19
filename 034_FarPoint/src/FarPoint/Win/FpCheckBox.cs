/*
 * Implements a Windows Forms check box that draws itself and keeps its state in one CheckValue
 * field. Checked, CheckState and Value all read and write that field, while the key and mouse
 * handlers set pressed and hover flags and step the value forward on release. OnPaint passes every
 * setting to a chain of static DoPaint overloads, each filling in defaults, which ends in
 * PaintCheckBoxCore. Because the static painting and sizing methods take all their inputs as
 * arguments, they can draw or measure a check box without a control instance. PaintCheckBoxCore
 * picks the state's text and picture slot, lays out picture and text by alignment, draws a
 * supplied image, a themed glyph or a classic box, then the text and an optional focus rectangle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using FarPoint.Win;
using FarPoint.Win.EventBroker;
using FarPoint.Win.Text;
using System.ComponentModel.Design;
using System.Security.Permissions;

namespace FarPoint.Win {
    [ToolboxItem(false)]
    public class FpCheckBox : System.Windows.Forms.Control {

        #region Member Variables
            /// <summary>
            /// Set when Space goes down and cleared when it comes up or focus leaves. While the
            /// control has focus it selects the pushed picture slot, and it blocks key auto-repeat
            /// from re-entering OnKeyDown.
            /// </summary>
            private bool m_bKeyDown;
            /// <summary>
            /// True from a left-button press until its release. It gives the pushed look only
            /// together with m_bMouseOver, so dragging off the control shows the normal look again.
            /// </summary>
            private bool m_bMouseDown;
            /// <summary>
            /// Decides whether the click and Space cycle passes through Indeterminate, and whether
            /// the Value setter accepts Indeterminate at all.
            /// </summary>
            private bool m_bThreeState;
            /// <summary>
            /// Hover flag, set by mouse enter and leave and, while the mouse is captured, by the
            /// hit test in OnMouseMove. Mouse-up toggles the value only when it is true, and the
            /// themed glyph uses it to pick its hot variants.
            /// </summary>
            private bool m_bMouseOver;
            private ButtonTextAlign m_nAlign;
            private HorizontalAlignment m_nPictAlignH;
            private VerticalAlignment m_nPictAlignV;
            /// <summary>
            /// The only stored check state; Checked, CheckState and Value are views of it. The
            /// input handlers increment it directly rather than going through the property setters.
            /// </summary>
            private CheckValue m_nVal;
            /// <summary>
            /// When false, Space and clicks still show the pushed look and raise CheckStateChanged
            /// on press, but m_nVal is never changed by input.
            /// </summary>
            private bool m_bAutoCheck;
            /// <summary>
            /// Fallback text, used whenever the current state's own text is null or empty.
            /// </summary>
            private string m_sCaption;
            private string m_sTextTrue;
            private string m_sTextFalse;
            private string m_sTextGray;
            /// <summary>
            /// Per-state picture slots indexed 0 to 8. It is replaced by a fresh object rather than
            /// left null when Picture is set to null.
            /// </summary>
            private CheckBoxPicture m_picBox;
            /// <summary>
            /// Painted by OnPaintBackground; OnPaint also passes it to PaintCheckBoxCore.
            /// </summary>
            private Picture backPicture;
            private HotkeyPrefix m_prefixHot;
            private FocusRectangle m_focusRect;
            /// <summary>
            /// Used only when no image is found for the painted slot; zero or negative values are
            /// replaced by the defaults at paint time.
            /// </summary>
            private int m_nPictWidth = 14;
            private int m_nPictHeight = 14;
            private VisualStyles m_visualStyles;
            /// <summary>
            /// Together with m_zoomFactor, scales a supplied picture image when drawn; it has no
            /// effect on the default glyph.
            /// </summary>
            private bool m_bPictureZoomEffect;
            private float m_zoomFactor = 1F;
        #endregion

        #region Static Fields

        /// <summary>
        /// One theme object shared by every instance; the fallback themed path in PaintCheckBoxCore
        /// draws with its native handle.
        /// </summary>
        protected static VisualStyleTheme theme = new VisualStyleTheme("Button");
        /// <summary>
        /// Instance counter, incremented under m_lock in the constructor.
        /// </summary>
        private static int m_nRef = 0;
        private static object m_lock = new object();
        #endregion

        /// <summary>
        /// Picture size used by GetPreferredSize and whenever no image and no positive PictureWidth
        /// or PictureHeight is available.
        /// </summary>
        public const int DEFAULT_PICTURE_WIDTH = 14;
        public const int DEFAULT_PICTURE_HEIGHT = 14;

        #region Constructor/Destructor
        /// <summary>
        /// Passes false so only base.Dispose runs; the picture objects are managed and are not
        /// touched from the finalizer.
        /// </summary>
        ~FpCheckBox()
        {
            Dispose(false);
        }
        /// <summary>
        /// Releases both pictures only on an explicit Dispose and only once, since the IsDisposed
        /// guard skips a second call. The fields are nulled so a later paint treats them as absent.
        /// It also detaches OnThemeChanged from the shared theme and suppresses the finalizer
        /// before the base control releases its handle.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!IsDisposed)
                {
                    if (m_picBox != null)
                    {
                        m_picBox.Dispose();
                        m_picBox = null;
                    }
                    if (backPicture != null)
                    {
                        backPicture.Dispose();
                        backPicture = null;
                    }
                    theme.ThemeChanged -= new EventHandler(OnThemeChanged);
                    GC.SuppressFinalize(this);
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public FpCheckBox() : base()
        {
            // These start values match the DefaultValue attributes on the properties, so the
            // designer serializes only settings that differ from them.
            m_nVal = CheckValue.False;
            m_bKeyDown = false;
            m_bMouseDown = false;
            m_bMouseOver = false;
            m_bThreeState = false;
            m_sTextTrue = null;
            m_sTextFalse = null;
            m_sTextGray = null;
            m_sCaption = null;
            m_bAutoCheck = true;
            // Created here so the pict[...] lookups during painting always have an object to
            // index.
            m_picBox = new CheckBoxPicture();
            m_nAlign = ButtonTextAlign.TextRightPictLeft;
            m_nPictAlignH = HorizontalAlignment.Left;
            m_nPictAlignV = VerticalAlignment.Center;
            backPicture = null;
            m_prefixHot = HotkeyPrefix.None;
            m_focusRect = FocusRectangle.Inherit;
            m_visualStyles = VisualStyles.Auto;
            // Registers with the event broker, which calls OnThemeChanged because of its
            // Subscriber attribute.
            EventManager.Subscribe(this, "OnThemeChanged");
            lock (m_lock)
            {
                m_nRef++;
            }
            // DoubleBuffer with AllPaintingInWmPaint draws background and foreground into one
            // buffer to avoid flicker. UserPaint makes OnPaintBackground and OnPaint responsible
            // for everything shown, and SupportsTransparentBackColor allows a transparent
            // BackColor.
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.UserPaint, true);

        }
        #endregion
        #region BackgroundPicture
        /// <summary>
        /// Hides the base BackgroundImage with a Picture-typed property. When the reference
        /// changes, the new picture's PictureChanged is routed to OnBackgroundImageChanged, so
        /// edits inside the picture also repaint. Setting null makes OnPaintBackground fall back to
        /// the base background.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Picture BackgroundImage
        {
            get { return backPicture; }
            set
            {
                if (backPicture != value)
                {
                    backPicture = value;
                    if (backPicture != null)
                    {
                        backPicture.PictureChanged += new EventHandler(OnBackgroundImageChanged);
                    }
                    OnBackgroundImageChanged(this, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Raises the base background-image event for listeners, then Refresh repaints at once
        /// rather than waiting for the next paint message.
        /// </summary>
        protected virtual void OnBackgroundImageChanged(object sender, EventArgs e)
        {
            // Let base method do work.

            base.OnBackgroundImageChanged(e);

            Refresh();
        }
        #endregion
		#region PictureWidth
		//Tasks:     1) Sets/gets the width of picture
		//Parameters:   
		//        n   [in] width of picture
		//Returns:     -
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
               [PropertyKey("FpCheckBox.PictureWidth")]
		public virtual int PictureWidth
		{
			// No range check here; a value of 0 or less is replaced by DEFAULT_PICTURE_WIDTH
			// inside PaintCheckBoxCore. A picture image for the painted slot overrides it.
			set
			{
				m_nPictWidth = value;
				Invalidate();
			}
			get
			{
				return m_nPictWidth;
			}
		}
        #endregion

        #region FocusRectangle
        /// <summary>
        /// Hide never draws the dotted rectangle. Inherit draws it only when the glyph was not
        /// themed, and any other value draws it whenever the control has focus.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
                [PropertyKey("FpCheckBox.FocusRectangle")]
        public virtual FocusRectangle FocusRectangle
        {
            get { return m_focusRect; }
            set { m_focusRect = value; Invalidate(); }
        }
        #endregion
        #region PictureHeight
        //Tasks:     1) Sets/gets the height of picture
        //Parameters:   
        //        n   [in] height of picture
        //Returns:     -
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[PropertyKey("FpCheckBox.PictureHeight")]
		public virtual int PictureHeight
		{
			// Handled the same way as PictureWidth: values of 0 or less fall back to
			// DEFAULT_PICTURE_HEIGHT, and a slot image overrides it.
			set
			{
				m_nPictHeight = value;
				Invalidate();
			}
			get
			{
				return m_nPictHeight;
			}
		}
		#endregion

		#region PictureAlignH
		//Tasks:     1) Sets/gets the horizontal align of picture
		//Parameters:   
		//        n   [in] horizontal align of picture
		//Returns:     -
		[Category("Misc"), DefaultValue(HorizontalAlignment.Left)]
		[PropertyKey("FpCheckBox.PictureAlignH")]
		public virtual HorizontalAlignment PictureAlignH
		{
			// Positions both the picture and the text within the client area. With RightToLeft set
			// to Yes, Left and Right are swapped at paint time.
			set
			{
				m_nPictAlignH = value;
				Invalidate();
			}
			get
			{
				return m_nPictAlignH;
			}
		}
		#endregion
		#region PictureAlignV
		//Tasks:     1) Sets/gets the vertical align of picture
		//Parameters:   
		//        n   [in] vertical align of picture
		//Returns:     -
		[Category("Misc"), DefaultValue(VerticalAlignment.Center)]
		[PropertyKey("FpCheckBox.PictureAlignV")]
		public virtual VerticalAlignment PictureAlignV
		{
			// In the stacked layouts this places the picture-and-text block; in the side-by-side
			// layouts it places each of them on its own.
			set
			{
				m_nPictAlignV = value;
				Invalidate();
			}
			get
			{
				return m_nPictAlignV;
			}
		}
		#endregion
		#region Caption
		//Tasks:     1) reset the default value for the caption
		//Parameters:   null
		//Returns:     -
		public virtual void ResetCaption()
		{
			// Goes through the property so the reset also triggers a repaint.
			Caption = null;
		} 

		//Tasks:     1) Sets/gets the text of checkbox
		//Parameters:   
		//        s   [in] text of caption
		//Returns:     -
		[Category("Misc"), DefaultValue(null)]
		[PropertyKey("FpCheckBox.Caption")]
		public virtual string Caption
		{
			// Refresh rather than Invalidate, so the new text is painted before the setter
			// returns.
			set
			{
				m_sCaption = value;
				Refresh();
			}
			get
			{
				return m_sCaption;
			}
		}

        #endregion

        #region HotkeyPrefix
        /// <summary>
        /// Copied into the StringFormat in OnPaint and used there both to measure and to draw the
        /// text.
        /// </summary>
        public virtual HotkeyPrefix HotkeyPrefix
        {
            get
            {
                return m_prefixHot;
            }
            set
            {
                m_prefixHot = value;
                Refresh();
            }
        }
        #endregion

        #region VisualStyles
        /// <summary>
        /// Passed to the visual-style checks in PaintCheckBoxCore, which decide between the themed
        /// glyph and ControlPaint.DrawCheckBox.
        /// </summary>
        public VisualStyles VisualStyles
        {
            get { return m_visualStyles; }
            set { m_visualStyles = value; Invalidate(); }
        }
        #endregion

        #region EventHandlers
        /// <summary>
        /// Called by the event broker and not by the shared theme's event; it only schedules a
        /// repaint so the glyph is drawn with the current theme.
        /// </summary>
        [FarPoint.Win.EventBroker.Subscriber("{D09DACE8-68E3-4617-AD82-7A786195C4C0}")]
        protected virtual void OnThemeChanged(object sender, EventArgs e)
        {
            Invalidate();
        }
        #endregion

        #region TextFalse
        //Tasks:     1) reset the default value for the false text
        //Parameters:   null
        //Returns:     -
        public virtual void ResetTextFalse()
		{
			// Goes through the property so a repaint happens when the unchecked state is showing.
			TextFalse = null;
		}
        #endregion

        #region TextTrue
        //Tasks:     1) reset the default value for the true text
        //Parameters:   null
        //Returns:     -
        public virtual void ResetTextTrue()
		{
			TextTrue = null;
		}
        #endregion

        #region TextIndeterminate
        //Tasks:     1) reset the default value for the indeterminate text
        //Parameters:   null
        //Returns:     -
        public virtual void ResetTextIndeterminate()
		{
			TextIndeterminate = null;
		}

		//Tasks:     1) Sets/gets the text for true state
		//Parameters:   
		//        s   [in] text for true state
		//Returns:     -
		[Category("Misc"), DefaultValue(null)]
		[PropertyKey("FpCheckBox.TextTrue")]
		public virtual string TextTrue
		{
			// Repaints only when the control is checked, because that is the only state that shows
			// this text.
			set
			{
				m_sTextTrue = value;
				if (CheckState == CheckState.Checked) Refresh();
			}
			get
			{
				return m_sTextTrue;
			}
		}

		//Tasks:     1) Sets/gets the text for false state
		//Parameters:   
		//        s   [in] text for false state
		//Returns:     -
		[Category("Misc"), DefaultValue(null)]
		[PropertyKey("FpCheckBox.TextFalse")]
		public virtual string TextFalse
		{
			// Repaints only while unchecked; otherwise the new text appears with the next state
			// change.
			set
			{
				m_sTextFalse = value;
				if (CheckState == CheckState.Unchecked) Refresh();
			}
			get
			{
				return m_sTextFalse;
			}
		}

		//Tasks:     1) Sets/gets the text for indeterminate state
		//Parameters:   
		//        s   [in] text for indeterminate state
		//Returns:     -
		[Category("Misc"), DefaultValue(null)]
		[PropertyKey("FpCheckBox.TextIndeterminate")]
		public virtual string TextIndeterminate
		{
			// Repaints only while indeterminate, the only state that displays this text.
			set
			{
				m_sTextGray = value;
				if (CheckState == CheckState.Indeterminate) Refresh();
			}
			get
			{
				return m_sTextGray;
			}
		}
        #endregion

        #region Checked
        //Tasks:     1) Sets/gets checked
		//Parameters:   
		//        b   [in] checked or not
		//Returns:     -
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Checked
        {
            // Maps true to True and false to False, so setting false while Indeterminate moves to
            // False and raises both events. Events fire only on a real change, CheckStateChanged
            // before CheckChanged, but the control is invalidated every time.
            set
            {
                CheckValue oldStat = m_nVal;
                m_nVal = value ? CheckValue.True : CheckValue.False;
                if (oldStat != m_nVal)
                {
                    OnCheckStateChanged(System.EventArgs.Empty);
                    OnCheckedChanged(System.EventArgs.Empty);
                }
                Invalidate();
            }
            get
            {
                // Indeterminate reads as false here, the same as False.
                return m_nVal == CheckValue.True ? true : false;
            }
        }
        #endregion

		#region AutoCheck
		[Category("Behavior"), DefaultValue(true)]
        [PropertyKey("FpCheckBox.AutoCheck")]
		public virtual bool AutoCheck
		{
			// Only stored; the key-up and mouse-up handlers read the field directly.
			set
			{
				m_bAutoCheck = value;
			}
			get
			{
				return m_bAutoCheck;
			}
		}
		#endregion
        #region CheckState
        //Tasks:     1) Sets/gets the check state
        //Parameters:   
        //        n   [in] check state
        //Returns:     -
        [Category("Misc"), DefaultValue(CheckState.Unchecked)]
        [PropertyKey("FpCheckBox.CheckState")]
        public virtual CheckState CheckState
        {
            // Checked and Unchecked go through Value so its change detection and events apply.
            // Indeterminate is handled separately (see the comment below).
            set
            {
                switch (value)
                {
                    case CheckState.Checked:
                        Value = CheckValue.True;
                        break;
                    case CheckState.Unchecked:
                        Value = CheckValue.False;
                        break;
                    case CheckState.Indeterminate:
                        // Taken with ThreeState off too, as a designer sets CheckState before
                        // ThreeState; Value would ignore it then.
                        if (m_nVal != CheckValue.Indeterminate)
                        {
                            m_nVal = CheckValue.Indeterminate;
                            OnCheckStateChanged(System.EventArgs.Empty);
                            OnCheckedChanged(System.EventArgs.Empty);
                        }
                        Invalidate();
                        break;
                }
            }
            get
            {
                // Any value other than True or False reports Indeterminate.
                if (m_nVal == CheckValue.True)
                {
                    return CheckState.Checked;
                }
                if (m_nVal == CheckValue.False)
                {
                    return CheckState.Unchecked;
                }
                return CheckState.Indeterminate;
            }
        }
        #endregion

        #region TextAlign
        [Category("Misc"), DefaultValue(ButtonTextAlign.TextRightPictLeft)]
        [PropertyKey("FpCheckBox.TextAlign")]
        public virtual ButtonTextAlign TextAlign
        {
            // Values below TextLeftPictRight stack picture and text vertically in
            // PaintCheckBoxCore and GetPreferredSize; the rest place them side by side. With
            // RightToLeft, TextLeftPictRight and TextRightPictLeft are swapped at paint time.
            set
            {
                m_nAlign = value;
                Invalidate();
            }
            get
            {
                return m_nAlign;
            }
        }
        #endregion

        #region ThreeState
        [Category("Misc"), DefaultValue(false)]
        [PropertyKey("FpCheckBox.ThreeState")]
        public virtual bool ThreeState
        {
            // Changing it leaves the current value alone. An Indeterminate value stays shown after
            // ThreeState is turned off until the next toggle, which increments it past True and
            // wraps it to False.
            set
            {
                m_bThreeState = value;
            }
            get
            {
                return m_bThreeState;
            }
        }
        #endregion

        #region Value
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual CheckValue Value
        {
            // With ThreeState off an Indeterminate request returns early with no event and no
            // repaint. Any other value is stored, raises both events only if it differs, and
            // always invalidates.
            set
            {
                if (!ThreeState && value == CheckValue.Indeterminate)
                {
                    return;
                }
                else
                {
                    CheckValue oldStat = m_nVal;
                    m_nVal = value;
                    if (oldStat != m_nVal)
                    {
                        OnCheckStateChanged(System.EventArgs.Empty);
                        OnCheckedChanged(System.EventArgs.Empty);
                    }
                    Invalidate();
                }
            }
            get
            {
                return m_nVal;
            }
        }

        #endregion

        #region Picture
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual CheckBoxPicture Picture
        {
            // A null value is replaced by an empty CheckBoxPicture so m_picBox stays non-null,
            // then the control repaints at once.
            set
            {
                if (value == null)
                {
                    m_picBox = new CheckBoxPicture();
                }
                else
                {
                    m_picBox = value;
                }
                Refresh();
            }
            get
            {
                return m_picBox;
            }
        }
        #endregion

        #region AfterFocus event
        public event EventHandler AfterFocus;
		/// <summary>
		/// Raised from OnGotFocus after the control has repainted with focus.
		/// </summary>
		protected virtual void OnAfterFocus(System.EventArgs e)
		{
			if(AfterFocus!=null)
				AfterFocus(this, e);
		}
        #endregion

        #region PictureZoomEffect
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)]
        public bool PictureZoomEffect
        {
            // Acts only on a real change; Invalidate followed by Update repaints before the setter
            // returns.
            get
            {
                return m_bPictureZoomEffect;
            }
            set
            {
                if (m_bPictureZoomEffect != value)
                {
                    m_bPictureZoomEffect = value;
                    Invalidate();
                    Update();
                }
            }
        }
        #endregion

        #region ZoomFactor
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)]
        public float ZoomFactor
        {
            get
            {
                return m_zoomFactor;
            }
            // Stored without a repaint. It applies only when PictureZoomEffect is on and a slot
            // image exists; for example a 16x16 image with factor 1.5 is drawn at 24x24.
            set
            {
                m_zoomFactor = value;
            }
        }
        #endregion

        #region Overridables

        #region CheckChanged event
        [Category("Misc")]
        [PropertyKey("FpCheckBox.CheckChanged")]
        public event EventHandler CheckChanged;
        /// <summary>
        /// Raised after each value change, always after CheckStateChanged when both fire, and alone
        /// by the key-up and mouse-up toggles.
        /// </summary>
        protected virtual void OnCheckedChanged(System.EventArgs e)
        {
            if (CheckChanged != null)
                CheckChanged(this, e);
        }
        #endregion

        #region CheckStateChanged event
        [Category("Misc")]
        [PropertyKey("FpCheckBox.CheckStateChanged")]
        public event EventHandler CheckStateChanged;
        /// <summary>
        /// Raised on value changes and also on Space press, left-button press and each hover change
        /// during capture, so listeners see pressed-look changes as well as state changes.
        /// </summary>
        protected virtual void OnCheckStateChanged(System.EventArgs e)
        {
            if (CheckStateChanged != null)
                CheckStateChanged(this, e);
        }
        #endregion

        #region GetPreferredSize
        /// <summary>
        /// Measures every state text, falling back to the caption, with one line and no wrapping,
        /// adds room for the picture and a 4 px margin, and keeps the largest result. For example,
        /// in a side-by-side layout with no image and text measuring 40x13, one pass gives width
        /// 40+18=58 and height 13+4=17.
        /// </summary>
        public static Size GetPreferredSize(Graphics g, Size size, object value, Font f, string textTrue, string textFalse, string textGray, string caption, CheckBoxPicture pict, ButtonTextAlign align, bool bKeyDown, bool bMouseDown, HotkeyPrefix prefix)
        {
            string sTmp = null;
            Image imgPict = null;
            Size preferredSize = new Size(0, 0);
            Size downSize = size;

            // Slots 0 and 2 use the unchecked text, 1 and 3 the checked text, and 4 the
            // indeterminate text, matching the picture slots used in painting.
            for (int i = 0; i < 5; i++)
            {

                switch (i)
                {
                    case 0:
                    case 2:
                        sTmp = textFalse;
                        break;
                    case 1:
                    case 3:
                        sTmp = textTrue;
                        break;
                    case 4:
                    case 5:
                        sTmp = textGray;
                        break;
                    default:
                        break;
                }

                // An empty state text is measured as the caption, which is also what painting
                // shows.
                if (sTmp == null || sTmp.Length == 0)
                {
                    sTmp = caption;
                }

                StringFormat format = new StringFormat();
                format.HotkeyPrefix = prefix;
                // short.MaxValue as layout width keeps the measurement on one line, matching the
                // NoWrap flag used when painting.
                preferredSize.Width = short.MaxValue;
                preferredSize = g.MeasureString(sTmp, f, preferredSize.Width, format).ToSize();
                // imgPict is not cleared between passes, so a slot without its own image is
                // measured with the last image found.
                if (pict != null && pict[i] != null)
                {
                    imgPict = pict[i];
                }
                // Stacked layout: the picture sits above or below the text, so its height and a 4
                // px gap add to the height, or DEFAULT_PICTURE_WIDTH+4 when there is no image.
                if (align < ButtonTextAlign.TextLeftPictRight)
                {
                    preferredSize.Width = preferredSize.Width + 4;
                    if (sTmp == null)
                    {
                        preferredSize.Width = preferredSize.Width + DEFAULT_PICTURE_WIDTH;
                    }
                    if (imgPict != null)
                    {
                        preferredSize.Height = preferredSize.Height + imgPict.Height + 4;
                    }
                    else
                    {
                        preferredSize.Height = preferredSize.Height + (DEFAULT_PICTURE_WIDTH + 4);
                    }
                }
                else
                {
                    // Side-by-side layout: the picture's width plus 4 px, or 18 px with no image,
                    // is added to the text width, and the height gets a 4 px margin.
                    if (imgPict != null)
                    {
                        preferredSize.Width = preferredSize.Width + imgPict.Width + 4;
                    }
                    else
                    {
                        preferredSize.Width = preferredSize.Width + (DEFAULT_PICTURE_WIDTH + 4);
                    }
                    preferredSize.Height = preferredSize.Height + 4;
                    if (sTmp == null)
                    {
                        preferredSize.Height = preferredSize.Height + DEFAULT_PICTURE_HEIGHT;
                    }
                }
                if (preferredSize.Width == downSize.Width)
                {
                    size.Width--;
                    downSize.Width--;
                }
                if (preferredSize.Height == downSize.Width)
                {
                    size.Width--;
                    downSize.Width--;
                }

                // A size field still at short.MaxValue or equal to downSize counts as 0, so on the
                // first pass the caller's value gives way to the measurement. For example, caller
                // size 100x20 with every slot measuring 58x17: the first pass yields 58x17, later
                // passes keep the maximum, and 58x17 is returned.
                size.Width = Math.Max(size.Width == short.MaxValue ? 0 : size.Width == downSize.Width ? 0 : size.Width, preferredSize.Width);
                size.Height = Math.Max(size.Height == short.MaxValue ? 0 : size.Height == downSize.Height ? 0 : size.Height, preferredSize.Height);

                // A new StringFormat is made and disposed on each pass.
                if (format != null)
                {
                    format.Dispose();
                }
            }
            return size;
        }
        #endregion
        #region IsInputKey
       [EditorBrowsable(EditorBrowsableState.Never)]
       protected override bool IsInputKey(Keys keyData)
       {

           // KeyCode strips the modifier bits, so Shift+Space also counts. Only Space is claimed,
           // and other keys such as Tab and the arrows keep their usual dialog handling.
           Keys key1 = keyData & Keys.KeyCode;
           if (key1 == Keys.Space)
           {
               return true;
           }
           return false;
       }
        #endregion
        #region OnKeyDown
        protected override void OnKeyDown( System.Windows.Forms.KeyEventArgs e )
        {
            base.OnKeyDown( e );
            if ( !e.Handled )
            {
                // The m_bKeyDown guard ignores auto-repeat while Space is held. Alt+Space is left
                // alone, and CheckStateChanged is raised even though the value has not changed
                // yet.
                if ( !m_bKeyDown )
                {
                    Keys key = e.KeyCode;
                    switch ( key )
                    {
                        case Keys.Space:
                            if ( !e.Alt )
                            {
                                this.Invalidate();
                                m_bKeyDown = true;
                                OnCheckStateChanged( EventArgs.Empty );
                            }
                            break;
                    }
		        }
            }
        }
        #endregion
        #region OnKeyUp
        protected override void OnKeyUp( System.Windows.Forms.KeyEventArgs e )
        {
            base.OnKeyUp(e);

            if (!e.Handled)
            {
                Keys key = e.KeyCode;
                switch (key)
                {
                    case Keys.Space:
                        if (!e.Alt)
                        {
                            // The value steps forward on release: with ThreeState on, False to
                            // True, True to Indeterminate, and Indeterminate past the end back to
                            // False. With ThreeState off, True wraps to False. Only CheckChanged
                            // is raised here, and the pushed look ends whether or not AutoCheck is
                            // set.
                            if (m_bAutoCheck)
                            {
                                m_nVal++;
                                if (m_bThreeState && m_nVal > CheckValue.Indeterminate)
                                {
                                    m_nVal = CheckValue.False;
                                }
                                else if (!m_bThreeState && m_nVal > CheckValue.True)
                                {
                                    m_nVal = CheckValue.False;
                                }
                                OnCheckedChanged(EventArgs.Empty);
                            }
                            this.Invalidate();
                            m_bKeyDown = false;
                        }
                        break;
                }
            }
        }
        #endregion
        #region OnGotFocus
        /// <summary>
        /// Refresh paints the focus rectangle at once, so AfterFocus handlers run after the focused
        /// look is on screen.
        /// </summary>
        protected override void OnGotFocus( System.EventArgs e )
        {
            base.OnGotFocus( e );
            base.Focus();
            Refresh();
            this.OnAfterFocus( EventArgs.Empty );
        }
        #endregion
        #region OnLostFocus
        protected override void OnLostFocus( System.EventArgs e )
        {
            // Cleared first because the matching key-up will go to another control, which would
            // otherwise leave the pushed look showing.
            m_bKeyDown = false;
            base.OnLostFocus( e );
            Refresh();
        }
        #endregion
        #region OnMouseDown
        protected override void OnMouseDown( System.Windows.Forms.MouseEventArgs e )
        {
            base.OnMouseDown( e );
            // Any mouse button takes focus, but only the left button starts a press.
            if ( !Focused )
            {
                base.Focus();
            }
            if ( e.Button == System.Windows.Forms.MouseButtons.Left )
		    {
                m_bMouseDown = true;
                // Capture keeps MouseMove and MouseUp coming here after the pointer leaves the
                // bounds, so the hover flag can follow it and the release can be judged.
                m_bMouseOver = this.ClientRectangle.Contains( e.X, e.Y );
                this.Capture = true;
                Invalidate();
                OnCheckStateChanged( EventArgs.Empty );
            }
        }
        #endregion
        #region OnMouseMove
        protected override void OnMouseMove( System.Windows.Forms.MouseEventArgs e )
        {
            base.OnMouseMove( e );
            if ( this.Capture )
            {
                // If the left button is no longer reported as down during capture, the press is
                // abandoned without toggling.
                if ( e.Button != System.Windows.Forms.MouseButtons.Left)
                {
                    m_bMouseDown = false;
                    m_bMouseOver = false;
                    this.Capture = false;
                }
                else
                {
                    bool bNew = ClientRectangle.Contains(e.X, e.Y );
                    // The XOR detects a crossing of the client edge, so repaint and
                    // CheckStateChanged happen once per crossing and not on every move.
                    if (bNew ^ m_bMouseOver)
                    {
                        m_bMouseOver = bNew;
                        this.Invalidate();
                        OnCheckStateChanged( EventArgs.Empty );
                    }
                }
            }
        }
        #endregion
        #region OnMouseUp
        protected override void OnMouseUp( System.Windows.Forms.MouseEventArgs e )
        {
            base.OnMouseUp( e );

            if ( e.Button == System.Windows.Forms.MouseButtons.Left )
            {
                m_bMouseDown = false;
                this.Capture = false;
                // Toggles only when released over the control, so pressing, dragging out and
                // releasing changes nothing. The stepping and wrap match OnKeyUp.
                if (m_bAutoCheck && m_bMouseOver)
                {           
                    m_nVal++;
                    if (m_bThreeState && m_nVal > CheckValue.Indeterminate)
                    {
                        m_nVal = CheckValue.False;
                    }
                    else if (!m_bThreeState && m_nVal > CheckValue.True)
                    {
                        m_nVal = CheckValue.False;
                    }
                    OnCheckedChanged(System.EventArgs.Empty);
                }
                Invalidate();
            }
        }
        #endregion
        #region OnPaint


        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Draws the background picture over the client rectangle only when it has an image;
            // otherwise the base background is painted.
            if (backPicture == null || backPicture.Image == null)
            {
                base.OnPaintBackground(e);
                return;
            }

            backPicture.Paint(e.Graphics, ClientRectangle);
        }
        protected override void OnPaint( System.Windows.Forms.PaintEventArgs e )
        {
            base.OnPaint( e );
            // A new StringFormat is made for each paint. AdjustStringFormat runs before
            // HotkeyPrefix is assigned, so a subclass cannot change the prefix through it. A
            // disabled control paints in GrayText and is passed as locked.
            StringFormat fmt = new StringFormat();
            AdjustStringFormat(ref fmt);
            fmt.HotkeyPrefix = HotkeyPrefix;
            DoPaint(
                            e.Graphics,
                            ClientRectangle,
                            BackColor,
                            Enabled ? ForeColor : SystemColors.GrayText,
                            m_nPictAlignH,
                            m_nPictAlignV,
                            m_nVal,
                            Focused,
                            Font,
                            m_sTextTrue,
                            m_sTextFalse,
                            m_sTextGray,
                            m_sCaption,
                            m_nAlign,
                            m_picBox,
                            m_bKeyDown,
                            m_bMouseDown,
                            m_bMouseOver,
                            backPicture,
                            fmt,
                            !Enabled,
                            PictureWidth,
                            PictureHeight,
                            VisualStyles,
                            RightToLeft == RightToLeft.Yes ? true : false,
                            FocusRectangle,
                            m_zoomFactor,
                            m_bPictureZoomEffect
                            );
            fmt.Dispose();
        }
        /// <summary>
        /// Extension point for subclasses; the base version leaves the format unchanged.
        /// </summary>
        protected virtual void AdjustStringFormat(ref StringFormat fmt)
        { }
        #endregion
        #region DoPaint
        /// <summary>
        /// Convenience overload: it uses the default picture size, VisualStyles.Auto, left-to-right
        /// layout and no focus rectangle.
        /// </summary>
        public static void DoPaint(
            Graphics g,
            Rectangle r,
            Color backColor,
            Color foreColor,
            HorizontalAlignment pictAlignH,
            VerticalAlignment pictAlignV,
            CheckValue paintVal,
            bool bFocus,
            Font f,
            string textTrue,
            string textFalse,
            string textGray,
            string caption,
            ButtonTextAlign nAlign,
            CheckBoxPicture pict,
            bool bKeyDown,
            bool bMouseDown,
            bool bMouseOver,
            Picture backpict,
            StringFormat fmt,
            bool bLocked,
            float zoomFactor,
            bool pictureZoomEffect)
        {
            // These defaults are passed as explicit sizes, so a supplied slot image still
            // overrides them in PaintCheckBoxCore.
            int pictWidth = FpCheckBox.DEFAULT_PICTURE_WIDTH;
            int pictHeight = FpCheckBox.DEFAULT_PICTURE_HEIGHT;
            DoPaint(g, r, backColor, foreColor, pictAlignH, pictAlignV, paintVal, bFocus, f,
                textTrue, textFalse, textGray, caption, nAlign, pict, bKeyDown, bMouseDown,
                bMouseOver, backpict, fmt, bLocked, pictWidth, pictHeight, FarPoint.Win.VisualStyles.Auto,
                false, FocusRectangle.Hide, zoomFactor, pictureZoomEffect);

        }
        #endregion
        #region OnMouseLeave
        /// <summary>
        /// Clears hover so the themed glyph leaves its hot look.
        /// </summary>
        protected override void OnMouseLeave( System.EventArgs e )
		{
			base.OnMouseLeave( e );
            m_bMouseOver = false;
			Invalidate();
		}
        #endregion
        #region OnMouseEnter
        /// <summary>
        /// Sets hover so the themed glyph shows its hot look and a later mouse-up counts as over
        /// the control.
        /// </summary>
        protected override void OnMouseEnter( System.EventArgs e )
		{
			base.OnMouseEnter( e );
            m_bMouseOver = true;
			Invalidate();
		}
        #endregion
        /// <summary>
        /// Forwards with VisualStyles.Auto and FocusRectangle.Hide in place of a caller's choice,
        /// keeping the given picture size and direction.
        /// </summary>
        public static void DoPaint(
            Graphics g,
            Rectangle r,
            Color backColor,
            Color foreColor,
            HorizontalAlignment pictAlignH,
            VerticalAlignment pictAlignV,
            CheckValue paintVal,
            bool bFocus,
            Font f,
            string textTrue,
            string textFalse,
            string textGray,
            string caption,
            ButtonTextAlign nAlign,
            CheckBoxPicture pict,
            bool bKeyDown,
            bool bMouseDown,
            bool bMouseOver,
            Picture backpict,
            StringFormat fmt,
            bool bLocked,
            int pictWidth,
            int pictHeight,
            VisualStyles visualStyles,
            bool rightToLeft,
            float zoomFactor,
            bool pictureZoomEffect)
        {
            DoPaint(g, r, backColor, foreColor, pictAlignH, pictAlignV, paintVal, bFocus, f,
                textTrue, textFalse, textGray, caption, nAlign, pict, bKeyDown, bMouseDown,
                bMouseOver, backpict, fmt, bLocked, pictWidth, pictHeight, FarPoint.Win.VisualStyles.Auto, rightToLeft, FocusRectangle.Hide, zoomFactor, pictureZoomEffect);

        }

        /// <summary>
        /// Adds isGrayScale set to false, keeping every other argument.
        /// </summary>
        public static void DoPaint(
            Graphics g,
            Rectangle r,
            Color backColor,
            Color foreColor,
            HorizontalAlignment pictAlignH,
            VerticalAlignment pictAlignV,
            CheckValue paintVal,
            bool bFocus,
            Font f,
            string textTrue,
            string textFalse,
            string textGray,
            string caption,
            ButtonTextAlign nAlign,
            CheckBoxPicture pict,
            bool bKeyDown,
            bool bMouseDown,
            bool bMouseOver,
            Picture backpict,
            StringFormat fmt,
            bool bLocked,
            int pictWidth,
            int pictHeight,
            VisualStyles visualStyles,
            bool rightToLeft,
            FocusRectangle focusRect,
            float zoomFactor,
            bool pictureZoomEffect)
        {
            DoPaint(g, r, backColor, foreColor, pictAlignH, pictAlignV, paintVal, bFocus, f,
                textTrue, textFalse, textGray, caption, nAlign, pict, bKeyDown, bMouseDown,
                bMouseOver, backpict, fmt, bLocked, pictWidth, pictHeight, visualStyles, rightToLeft, focusRect, false, zoomFactor, pictureZoomEffect);
        }

        #region WndProc
                [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
                [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
                protected override void WndProc(ref System.Windows.Forms.Message m)
                {

            // An ObjectDisposedException raised while the base processes a message is caught and
            // dropped; any other exception propagates.
            try
            {
                base.WndProc(ref m);
            }
            catch (ObjectDisposedException)
            {
            }
        }
        #endregion

        #endregion

        #region Statics

        /// <summary>
        /// Public entry to the core painter with fpChgOnActivation set to true, which is passed on
        /// to the text measuring and drawing helpers.
        /// </summary>
        public static void DoPaint(
            Graphics g,
            Rectangle r,
            Color backColor,
            Color foreColor,
            HorizontalAlignment pictAlignH,
            VerticalAlignment pictAlignV,
            CheckValue paintVal,
            bool bFocus,
            Font f,
            string textTrue,
            string textFalse,
            string textGray,
            string caption,
            ButtonTextAlign nAlign,
            CheckBoxPicture pict,
            bool bKeyDown,
            bool bMouseDown,
            bool bMouseOver,
            Picture backpict,
            StringFormat fmt,
            bool bLocked,
            int pictWidth,
            int pictHeight,
            VisualStyles visualStyles,
            bool rightToLeft,
            FocusRectangle focusRect,
            bool isGrayScale,
            float zoomFactor,
            bool pictureZoomEffect)
        {
            PaintCheckBoxCore(g, r, backColor, foreColor, pictAlignH, pictAlignV, paintVal, bFocus, f,
                textTrue, textFalse, textGray, caption, nAlign, pict, bKeyDown, bMouseDown,
                bMouseOver, backpict, fmt, bLocked, pictWidth, pictHeight, visualStyles, rightToLeft, focusRect, isGrayScale, true, zoomFactor, pictureZoomEffect);
        }
        #region PaintCheckBoxCore
        /// <summary>
        /// Draws one check box into r using only its arguments: background, then the state's
        /// picture or glyph, then the text, then the focus rectangle. imagePos names the slot from
        /// state and press (0 to 5); nPaintVal is the same slot, moved to 6 to 8 when locked, and
        /// is used to index the picture.
        /// </summary>
        internal static void PaintCheckBoxCore(
            Graphics g,
            Rectangle r,
            Color backColor,
            Color foreColor,
            HorizontalAlignment pictAlignH,
            VerticalAlignment pictAlignV,
            CheckValue paintVal,
            bool bFocus,
            Font f,
            string textTrue,
            string textFalse,
            string textGray,
            string caption,
            ButtonTextAlign nAlign,
            CheckBoxPicture pict,
            bool bKeyDown,
            bool bMouseDown,
            bool bMouseOver,
            Picture backpict,
            StringFormat fmt,
            bool bLocked,
            int pictWidth,
            int pictHeight,
            VisualStyles visualStyles,
            bool rightToLeft,
            FocusRectangle focusRect,
            bool isGrayScale,
            bool fpChgOnActivation,
            float zoomFactor,
            bool pictureZoomEffect)
        {
            // Gap in pixels kept between the edge, the picture and the text in every layout.
            const int PICT_TEXT_SEPARATE = 2;
            ButtonState state = ButtonState.Normal;
            Image picture = null;
            int horizontalPictTextLength = 0;
            int verticalPictTextLength = 0;
            int horizontalEndPos = 0;
            int verticalEndPos = 0;
            int verticalHalf = 0;
            int imagePos = 0;
            string text = null;
            bool bThemed = false;

            // For right-to-left, the two side-by-side alignments and Left/Right picture alignment
            // are mirrored; stacked, Center and Justify settings are unchanged.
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
                if (pictAlignH == HorizontalAlignment.Left)
                {
                    pictAlignH = HorizontalAlignment.Right;
                }
                else if (pictAlignH == HorizontalAlignment.Right)
                {
                    pictAlignH = HorizontalAlignment.Left;
                }
            }
            // Calc. DPI ratio
            float dpiR_X = g.DpiX;
            float dpiR_Y = g.DpiY;
            // Grayscale output fixes both DPI ratios at 1, so the native-theme path below does not
            // scale, and converts the back color.
            if (isGrayScale) //FP2281
            {
                dpiR_Y = dpiR_X = 1f;
                if (!backColor.IsEmpty)
                    backColor = ElementWindowless.ToGrayscale(backColor);
            }

            // An empty back color skips the fill, leaving whatever is already drawn; the fill
            // rectangle goes through ClampRectangle first.
            if (!backColor.IsEmpty)
            {
                SolidBrush brushBack = new SolidBrush(backColor);
                g.FillRectangle(brushBack, RectangleBounds.ClampRectangle(r));
                brushBack.Dispose();
            }
            if (backpict != null)
            {
                backpict.Paint(g, r.X, r.Y, r.Width, r.Height, isGrayScale);
            }

            // Picks the ButtonState for ControlPaint, the text, and the base slot: 0 unchecked, 1
            // checked, 4 indeterminate.
            switch (paintVal)
            {
                case CheckValue.False:
                    state = ButtonState.Normal;
                    text = textFalse;
                    imagePos = 0;
                    break;
                case CheckValue.True:
                    state = ButtonState.Checked;
                    text = textTrue;
                    imagePos = 1;
                    break;
                case CheckValue.Indeterminate:
                    state = ButtonState.Checked | ButtonState.Inactive;
                    text = textGray;
                    imagePos = 4;
                    break;
            }
            // An empty or null state text is replaced by a non-empty caption; if both are empty,
            // text stays as it was.
            if (caption != null)
            {
                if (caption.Length > 0)
                {
                    if (text == null || text.Length == 0)
                    {
                        text = caption;
                    }
                }
            }
            // The pushed look needs focus and either Space held or the mouse pressed while over
            // the control; it moves slot 0 to 2, 1 to 3 and 4 to 5.
            if (bFocus)
            {
                if (bKeyDown || bMouseDown && bMouseOver)
                {
                    if (imagePos == 0)
                    {
                        imagePos = 2;
                    }
                    else if (imagePos == 1)
                    {
                        imagePos = 3;
                    }
                    else
                    {
                        imagePos = 5;
                    }
                    state |= ButtonState.Pushed;
                }
            }

            // One-line text, with right-to-left reading order when mirrored.
            fmt.FormatFlags |= (StringFormatFlags.NoWrap);
            if (rightToLeft)
                fmt.FormatFlags |= (StringFormatFlags.DirectionRightToLeft);
            SizeF s1;
            // A configured TextHelper measurer is preferred so measuring matches the GDI drawing
            // done by TextHelper.DrawTextCore; otherwise GDI+ measures within r.Width.
            if (TextHelper.MeasureSizeMethod != null)
                s1 = TextHelper.MeasureGdiString(g, text, f, r, TextOrientation.TextHorizontal, false, fmt.HotkeyPrefix, StringTrimming.None, 0, fpChgOnActivation);
            else
                s1 = g.MeasureString(text, f, r.Width, fmt);

            // Rounded up so the text box is never smaller than measured; for example a width of
            // 40.2 becomes 41.
            int textW = (int)Math.Ceiling(s1.Width);
            int textH = (int)Math.Ceiling(s1.Height);

            Point imgPt = new Point(r.X, r.Y);
            Point printPt = new Point(r.X, r.Y);

            // nPaintVal is only for picture lookup; the themed glyph below keeps using imagePos
            // together with bLocked.
            int nPaintVal = imagePos;

            // Locked drawing uses slot 6 for unchecked, 7 for checked and 8 for indeterminate,
            // whether pushed or not, and adds Inactive to the ControlPaint state.
            if (bLocked)
            {
                state |= ButtonState.Inactive;
                switch (nPaintVal)
                {
                    case 0:
                    case 2:
                        nPaintVal = 6;
                        break;
                    case 1:
                    case 3:
                        nPaintVal = 7;
                        break;
                    case 4:
                        nPaintVal = 8;
                        break;
                    case 5://bc0-8276
                        nPaintVal = 8;
                        break;
                }
            }

            // if width or height is zero, it causes exception.
            if (pictWidth <= 0)
            {
                pictWidth = FpCheckBox.DEFAULT_PICTURE_WIDTH;
            }

            if (pictHeight <= 0)
            {
                pictHeight = FpCheckBox.DEFAULT_PICTURE_HEIGHT;
            }

            // A slot image replaces the picture size with its own size, scaled by zoomFactor only
            // when the effect is on and the factor is not 1. For example a 20x20 image at 0.8 is
            // drawn at 16x16.
            if (pict != null && pict[nPaintVal] != null)
            {
                picture = pict[nPaintVal];
                //zoom effect FP3252
                bool flag1 = !zoomFactor.Equals(1) & pictureZoomEffect;
                if (flag1)
                {
                    pictWidth = (int)(picture.Width * zoomFactor);
                    pictHeight = (int)(picture.Height * zoomFactor);
                }
                else
                {
                    pictWidth = picture.Width;
                    pictHeight = picture.Height;
                }
            }
            else
            {
                picture = null;
            }
            // Stacked layout: verticalEndPos is the height of the whole block, 2*2 + textH +
            // pictHeight; for example 13 px of text and a 14 px picture give 31.
            if (nAlign < ButtonTextAlign.TextLeftPictRight)
            {   // vertical
                // pict info
                verticalEndPos = PICT_TEXT_SEPARATE * 2 + textH + pictHeight;
                // horizontal
                switch (pictAlignH)
                {
                    // Justify and Distributed widen the text box to the area not used by the
                    // picture, but only when that area is positive; both items start at the left
                    // margin.
                    case HorizontalAlignment.Justify:
                    case HorizontalAlignment.Distributed:
                        textH = (r.Height - PICT_TEXT_SEPARATE * 2 - pictHeight > 0) ? r.Height - PICT_TEXT_SEPARATE * 2 - pictHeight : textH;
                        textW = (r.Width - PICT_TEXT_SEPARATE * 2 > 0) ? r.Width - PICT_TEXT_SEPARATE * 2 : textW;
                        printPt.X = r.X + PICT_TEXT_SEPARATE;
                        imgPt.X = printPt.X;
                        break;
                    case HorizontalAlignment.Left:
                        printPt.X = r.X + PICT_TEXT_SEPARATE;
                        imgPt.X = printPt.X;
                        break;
                    // Text and picture are centered separately on the middle of r; for example
                    // r.Width 100 and textW 40 put the text at r.X+30. Anything wider than
                    // r.Width-2 starts at the left margin instead.
                    case HorizontalAlignment.Center:
                        if (textW > r.Width - PICT_TEXT_SEPARATE)
                        {
                            printPt.X = r.X + PICT_TEXT_SEPARATE;
                        }
                        else
                        {
                            horizontalPictTextLength = r.Width / 2;
                            printPt.X = r.X + horizontalPictTextLength - (textW / 2);
                        }
                        if (pictWidth > r.Width - PICT_TEXT_SEPARATE)
                        {
                            imgPt.X = r.X + PICT_TEXT_SEPARATE;
                        }
                        else
                        {
                            horizontalPictTextLength = r.Width / 2;
                            imgPt.X = r.X + horizontalPictTextLength - (pictWidth / 2);
                        }
                        break;
                    // Items are placed flush with the right edge, without the margin, unless they
                    // are too wide, in which case they start at the left margin.
                    case HorizontalAlignment.Right:
                        if (textW > r.Width - PICT_TEXT_SEPARATE)
                        {
                            printPt.X = r.X + PICT_TEXT_SEPARATE;
                        }
                        else
                        {
                            printPt.X = r.X + r.Width - textW;
                        }
                        if (pictWidth > r.Width - PICT_TEXT_SEPARATE)
                        {
                            imgPt.X = r.X + PICT_TEXT_SEPARATE;
                        }
                        else
                        {
                            imgPt.X = r.X + r.Width - pictWidth;;
                        }
                        break;
                }

                // vertical
                switch (pictAlignV)
                {

                    // Text box sized as in the horizontal Justify case, then the block is laid out
                    // from the top margin with a 2 px gap between picture and text.
                    case VerticalAlignment.Justify:
                    case VerticalAlignment.Distributed:
                        textH = (r.Height - PICT_TEXT_SEPARATE * 2 - pictHeight > 0) ? r.Height - PICT_TEXT_SEPARATE * 2 - pictHeight : textH;
                        textW = (r.Width - PICT_TEXT_SEPARATE * 2 > 0) ? r.Width - PICT_TEXT_SEPARATE * 2 : textW;
                        if (nAlign == ButtonTextAlign.TextTopPictBottom)
                        {
                            printPt.Y = r.Y + PICT_TEXT_SEPARATE;
                            imgPt.Y = printPt.Y + PICT_TEXT_SEPARATE + textH;
                        }
                        else
                        {
                            imgPt.Y = r.Y + PICT_TEXT_SEPARATE;
                            printPt.Y = imgPt.Y + PICT_TEXT_SEPARATE + pictHeight;
                        }
                        break;

                    // Block starts at the top margin; TextTopPictBottom puts the text first, and
                    // every other stacked value puts the picture first.
                    case VerticalAlignment.Top:
                        if (nAlign == ButtonTextAlign.TextTopPictBottom)
                        {
                            printPt.Y = r.Y + PICT_TEXT_SEPARATE;
                            imgPt.Y = printPt.Y + PICT_TEXT_SEPARATE + textH;
                        }
                        else
                        {
                            imgPt.Y = r.Y + PICT_TEXT_SEPARATE;
                            printPt.Y = imgPt.Y + PICT_TEXT_SEPARATE + pictHeight;
                        }
                        break;

                    // Centers the whole block. For example r.Height 50 and verticalEndPos 31 give
                    // a start of r.Y+25-15 = r.Y+10; picture first puts it at r.Y+10 and the text
                    // at r.Y+10+14+2 = r.Y+26.
                    case VerticalAlignment.Center:
                        if (verticalEndPos > r.Height - PICT_TEXT_SEPARATE)
                        {
                            verticalPictTextLength = r.Y + PICT_TEXT_SEPARATE;
                        }
                        else
                        {
                            verticalHalf = r.Height / 2;
                            verticalPictTextLength = r.Y + verticalHalf - (verticalEndPos / 2);
                        }
                        if (nAlign == ButtonTextAlign.TextTopPictBottom)
                        {
                            printPt.Y = verticalPictTextLength;
                            imgPt.Y = printPt.Y + textH + PICT_TEXT_SEPARATE;
                        }
                        else
                        {
                            imgPt.Y = verticalPictTextLength;
                            printPt.Y = imgPt.Y + pictHeight + PICT_TEXT_SEPARATE;
                        }
                        break;

                    // Block ends 2 px above the bottom edge; for example r.Height 50 and a 31 px
                    // block start at r.Y+17. A block too tall for r starts at the top margin.
                    case VerticalAlignment.Bottom:
                        if (verticalEndPos > r.Height - PICT_TEXT_SEPARATE)
                        {
                            verticalPictTextLength = r.Y + PICT_TEXT_SEPARATE;
                        }
                        else
                        {
                            verticalPictTextLength = r.Y + r.Height - verticalEndPos - PICT_TEXT_SEPARATE;
                        }
                        if (nAlign == ButtonTextAlign.TextTopPictBottom)
                        {
                            printPt.Y = verticalPictTextLength;
                            imgPt.Y = printPt.Y + textH + PICT_TEXT_SEPARATE;
                        }
                        else
                        {
                            imgPt.Y = verticalPictTextLength;
                            printPt.Y = imgPt.Y + pictHeight + PICT_TEXT_SEPARATE;
                        }
                        break;
                    default:
                        break;
                }

            }
            else    // horizontal
            {
                // pict info
                horizontalEndPos = PICT_TEXT_SEPARATE * 2 + textW + pictWidth;

                // vertical
                switch (pictAlignV)
                {
                    // Side-by-side layout: horizontalEndPos, 2*2 + textW + pictWidth, is the block
                    // width. Justify and Distributed stretch the text box to the free area and
                    // place both at the top margin.
                    case VerticalAlignment.Justify:
                    case VerticalAlignment.Distributed:
                        textH = (r.Height - PICT_TEXT_SEPARATE * 2 > 0) ? r.Height - PICT_TEXT_SEPARATE * 2 : textH;
                        textW = (r.Width - PICT_TEXT_SEPARATE * 2 - pictWidth > 0) ? r.Width - PICT_TEXT_SEPARATE * 2 - pictWidth : textW;
                        printPt.Y = r.Y + PICT_TEXT_SEPARATE;
                        imgPt.Y = printPt.Y;
                        break;

                    case VerticalAlignment.Top:
                        printPt.Y = r.Y + PICT_TEXT_SEPARATE;
                        imgPt.Y = printPt.Y;
                        break;

                    // Text and picture are centered vertically each on its own, so different
                    // heights still share a center line.
                    case VerticalAlignment.Center:
                        if (textH > r.Height - PICT_TEXT_SEPARATE)
                        {
                            printPt.Y = r.Y + PICT_TEXT_SEPARATE;
                        }
                        else
                        {
                            verticalPictTextLength = r.Height / 2;
                            printPt.Y = r.Y + verticalPictTextLength - (textH / 2);
                        }
                        if (pictHeight > r.Height - PICT_TEXT_SEPARATE)
                        {
                            imgPt.Y = r.Y + PICT_TEXT_SEPARATE;
                        }
                        else
                        {
                            verticalPictTextLength = r.Height / 2;
                            imgPt.Y = r.Y + verticalPictTextLength - (pictHeight / 2);
                        }
                        break;

                    // Each item sits flush with the bottom edge unless it is taller than
                    // r.Height-2, in which case it starts at the top margin.
                    case VerticalAlignment.Bottom:
                        if (textH > r.Height - PICT_TEXT_SEPARATE)
                        {
                            printPt.Y = r.Y + PICT_TEXT_SEPARATE;
                        }
                        else
                        {
                            printPt.Y = r.Y + r.Height - textH;
                        }
                        if (pictHeight > r.Height - PICT_TEXT_SEPARATE)
                        {
                            imgPt.Y = r.Y + PICT_TEXT_SEPARATE;
                        }
                        else
                        {
                            imgPt.Y = r.Y + r.Height - pictHeight;
                        }
                        break;

                }

                // horizontal
                switch (pictAlignH)
                {

                    // The text box is widened to fill the area next to the picture, and the order
                    // follows TextLeftPictRight versus the picture-first value.
                    case HorizontalAlignment.Justify:
                    case HorizontalAlignment.Distributed:
                        textH = (r.Height - PICT_TEXT_SEPARATE * 2 > 0) ? r.Height - PICT_TEXT_SEPARATE * 2 : textH;
                        textW = (r.Width - PICT_TEXT_SEPARATE * 2 - pictWidth > 0) ? r.Width - PICT_TEXT_SEPARATE * 2 - pictWidth : textW;
                        if (nAlign == ButtonTextAlign.TextLeftPictRight)
                        {
                            printPt.X = r.X + PICT_TEXT_SEPARATE;
                            imgPt.X = printPt.X + PICT_TEXT_SEPARATE + textW;
                        }
                        else
                        {
                            imgPt.X = r.X + PICT_TEXT_SEPARATE;
                            printPt.X = imgPt.X + PICT_TEXT_SEPARATE + pictWidth;
                        }
                        break;

                    case HorizontalAlignment.Left:
                        if (nAlign == ButtonTextAlign.TextLeftPictRight)
                        {
                            printPt.X = r.X + PICT_TEXT_SEPARATE;
                            imgPt.X = printPt.X + PICT_TEXT_SEPARATE + textW;
                        }
                        else
                        {
                            imgPt.X = r.X + PICT_TEXT_SEPARATE;
                            printPt.X = imgPt.X + PICT_TEXT_SEPARATE + pictWidth;
                        }
                        break;

                    // Centers the block. For example r.Width 100, textW 40 and pictWidth 14 give
                    // horizontalEndPos 58 and a start of r.X+50-29+2 = r.X+23; picture first puts
                    // the text at r.X+23+14+2 = r.X+39.
                    case HorizontalAlignment.Center:
                        if (horizontalEndPos > r.Width - PICT_TEXT_SEPARATE)
                        {
                            horizontalPictTextLength = r.X + PICT_TEXT_SEPARATE;
                        }
                        else
                        {
                            horizontalPictTextLength = r.X + r.Width / 2;
                            horizontalPictTextLength = horizontalPictTextLength - (horizontalEndPos / 2) + PICT_TEXT_SEPARATE;
                        }
                        if (nAlign == ButtonTextAlign.TextLeftPictRight)
                        {
                            printPt.X = horizontalPictTextLength;
                            imgPt.X = printPt.X + textW + PICT_TEXT_SEPARATE;
                        }
                        else
                        {
                            imgPt.X = horizontalPictTextLength;
                            printPt.X = imgPt.X + pictWidth + PICT_TEXT_SEPARATE;
                        }
                        break;

                    // Block ends 2 px inside the right edge; for example a 58 px block in 100 px
                    // starts at r.X+100-58-2 = r.X+40.
                    case HorizontalAlignment.Right:
                        if (horizontalEndPos > r.Width - PICT_TEXT_SEPARATE)
                        {
                            horizontalPictTextLength = r.X + PICT_TEXT_SEPARATE;
                        }
                        else
                        {
                            horizontalPictTextLength = r.X + r.Width - horizontalEndPos - PICT_TEXT_SEPARATE;
                        }
                        if (nAlign == ButtonTextAlign.TextLeftPictRight)
                        {
                            printPt.X = horizontalPictTextLength;
                            imgPt.X = printPt.X + textW + PICT_TEXT_SEPARATE;
                        }
                        else
                        {
                            imgPt.X = horizontalPictTextLength;
                            printPt.X = imgPt.X + pictWidth + PICT_TEXT_SEPARATE;
                        }
                        break;
                }
            }

            // A supplied image is drawn at the laid-out point with the chosen size, after the
            // background picture is painted again.
            if (picture != null)
            {
                if (backpict != null)
                {
                    backpict.Paint(g, r.X, r.Y, r.Width, r.Height, isGrayScale);
                }
                // Locking on the Image serializes its use among painters that draw the same
                // instance, since a slot image can be shared between check boxes.
                lock (picture)
                {
                    // The grayscale copy is made for this draw only and disposed right after.
                    if (isGrayScale)
                    {
                        Bitmap bmp = ElementWindowless.ToGrayscale(picture);
                        g.DrawImage(bmp, imgPt.X, imgPt.Y, pictWidth, pictHeight);
                        bmp.Dispose();
                    }
                    else
                        g.DrawImage(picture, imgPt.X, imgPt.Y, pictWidth, pictHeight);
                }
            }
            else // FP2280
            {
              // No image for this slot, so a glyph is drawn. The HDC is taken only for the raster
              // test and released before any more GDI+ calls on g, which cannot be used while the
              // handle is out.
              IntPtr hdcDest = g.GetHdc();

                // device technology is a raster display
                bool bIsRasterDisplay = VisualStyle.GetDeviceCaps(hdcDest, 2) == 1;

                g.ReleaseHdc(hdcDest);

                if (bIsRasterDisplay)
                {
                    // The framework renderer is considered only on a raster display; on other
                    // devices bThemed stays false and the native-theme path below is tried.
                    bThemed = VisualStyle.UseVisualStyles(Application.VisualStyleState, visualStyles);
                }

                // An empty area draws no glyph, which also keeps the grayscale Bitmap below from
                // being built with a zero size.
                if (r.Width > 0 && r.Height > 0)
                {
                    Image img = null;
                    Graphics graph = g;
                    Point pt = imgPt;
                    // For grayscale the glyph is drawn into an r-sized bitmap, with the point
                    // moved to the bitmap's origin; it is converted and copied back at the end.
                    if (isGrayScale) //FP58022
                    {
                        img = new Bitmap(r.Width, r.Height);
                        graph = Graphics.FromImage(img);
                        pt = new Point((imgPt.X-r.X), (imgPt.Y-r.Y));
                    }

                    if (bThemed && bIsRasterDisplay)
                    {
                        VisualStyleElement element = VisualStyleElement.Button.CheckBox.UncheckedNormal;
                        // The element comes from imagePos: locked wins over hot, and hot applies
                        // only to the unpushed slots. Both pushed slots 2 and 3 use CheckedPressed
                        // when enabled.
                        switch (imagePos)
                        {
                            case 0: // False, Normal
                                if (bLocked)
                                    element = VisualStyleElement.Button.CheckBox.UncheckedDisabled;
                                else if (bMouseOver)
                                    element = VisualStyleElement.Button.CheckBox.UncheckedHot;
                                else
                                    element = VisualStyleElement.Button.CheckBox.UncheckedNormal;
                                break;
                            case 1: // True, Normal
                                if (bLocked)
                                    element = VisualStyleElement.Button.CheckBox.CheckedDisabled;
                                else if (bMouseOver)
                                    element = VisualStyleElement.Button.CheckBox.CheckedHot;
                                else
                                    element = VisualStyleElement.Button.CheckBox.CheckedNormal;
                                break;
                            case 2: // False, Pushed
                                if (bLocked)
                                    element = VisualStyleElement.Button.CheckBox.UncheckedDisabled;
                                else
                                    element = VisualStyleElement.Button.CheckBox.CheckedPressed;
                                break;
                            case 3: // True, Pushed
                                if (bLocked)
                                    element = VisualStyleElement.Button.CheckBox.CheckedDisabled;
                                else
                                    element = VisualStyleElement.Button.CheckBox.CheckedPressed;
                                break;
                            case 4: // Indeterminate, Normal
                                if (bLocked)
                                    element = VisualStyleElement.Button.CheckBox.MixedDisabled;
                                else if (bMouseOver)
                                    element = VisualStyleElement.Button.CheckBox.MixedHot;
                                else
                                    element = VisualStyleElement.Button.CheckBox.MixedNormal;
                                break;
                            case 5: // Indeterminate, Pushed
                                if (bLocked)
                                    element = VisualStyleElement.Button.CheckBox.MixedDisabled;
                                else
                                    element = VisualStyleElement.Button.CheckBox.MixedPressed;
                                break;
                        }
                        // If the current theme lacks the element, bThemed is reset so the classic
                        // box is drawn below.
                        if (VisualStyleRenderer.IsElementDefined(element))
                        {
                            FpVisualStyleRenderer gfv = new FpVisualStyleRenderer(element);
                            gfv.DrawBackground(graph, new Rectangle(pt.X, pt.Y, pictWidth, pictHeight));
                        }
                        else
                        {
                            bThemed = false;
                        }

                    }
                    else
                    {
                        // This path draws with the shared theme's native handle when
                        // ElementWindowless reports visual styles active for this setting.
                        bThemed = ElementWindowless.IsVisualStyleActive(visualStyles, theme);
                        if (bThemed)
                        {
                            IntPtr hTheme = theme.hTheme;
                            VisualStyle.RECT rect;
                            rect.left = pt.X;
                            rect.top = pt.Y;
                            rect.bottom = pt.Y + pictHeight;
                            rect.right = pt.X + pictWidth;
                            VisualStyle.RECT clipRect;
                            // The current clip bounds become the clip passed to the native draw,
                            // converted to whole pixels.
                            clipRect.left = Convert.ToInt32(graph.ClipBounds.X);
                            clipRect.top = Convert.ToInt32(graph.ClipBounds.Y);
                            clipRect.bottom = Convert.ToInt32(graph.ClipBounds.Bottom);
                            clipRect.right = Convert.ToInt32(graph.ClipBounds.Right);
                            IntPtr dc = graph.GetHdc();
                            int iState = (int)CheckBoxState.UncheckedNormal;

                            switch (imagePos)
                            {
                                case 0: // False, Normal
                                    if (bLocked)
                                        iState = (int)CheckBoxState.UncheckedDisabled;
                                    else if (bMouseOver)
                                        iState = (int)CheckBoxState.UncheckedHot;
                                    else
                                        iState = (int)CheckBoxState.UncheckedNormal;
                                    break;
                                case 1: // True, Normal
                                    if (bLocked)
                                        iState = (int)CheckBoxState.CheckedDisabled;
                                    else if (bMouseOver)
                                        iState = (int)CheckBoxState.CheckedHot;
                                    else
                                        iState = (int)CheckBoxState.CheckedNormal;
                                    break;
                                case 2: // False, Pushed
                                    if (bLocked)
                                        iState = (int)CheckBoxState.UncheckedDisabled;
                                    else
                                        iState = (int)CheckBoxState.CheckedPressed;
                                    break;
                                case 3: // True, Pushed
                                    if (bLocked)
                                        iState = (int)CheckBoxState.CheckedDisabled;
                                    else
                                        iState = (int)CheckBoxState.CheckedPressed;
                                    break;
                                case 4: // Indeterminate, Normal
                                    if (bLocked)
                                        iState = (int)CheckBoxState.MixedDisabled;
                                    else if (bMouseOver)
                                        iState = (int)CheckBoxState.MixedHot;
                                    else
                                        iState = (int)CheckBoxState.MixedNormal;
                                    break;
                                case 5: // Indeterminate, Pushed
                                    if (bLocked)
                                        iState = (int)CheckBoxState.MixedDisabled;
                                    else
                                        iState = (int)CheckBoxState.MixedPressed;
                                    break;
                            }

                            // Turns device DPI into a scale for the native rectangles: divided by
                            // 96 on a raster display and by 100 otherwise, and fixed at 1 for
                            // grayscale. For example DpiX 144 gives 1.5, so rect.left 10 becomes
                            // 15.
                            dpiR_X = (isGrayScale) ? 1f : ((bIsRasterDisplay) ? dpiR_X / 96f : dpiR_X / 100f); //FP2331, FP2574, 167842
                            dpiR_Y = (isGrayScale) ? 1f : ((bIsRasterDisplay) ? dpiR_Y / 96f : dpiR_Y / 100f);

                            rect.left = (int)Math.Ceiling((double)(rect.left * dpiR_X));
                            rect.top = (int)Math.Ceiling((double)(rect.top * dpiR_Y));
                            rect.bottom = (int)Math.Ceiling((double)(rect.bottom * dpiR_Y));
                            rect.right = (int)Math.Ceiling((double)(rect.right * dpiR_X));
                            clipRect.left = (int)Math.Ceiling((double)(clipRect.left * dpiR_X));
                            clipRect.top = (int)Math.Ceiling((double)(clipRect.top * dpiR_Y));
                            clipRect.bottom = (int)Math.Ceiling((double)(clipRect.bottom * dpiR_Y));
                            clipRect.right = (int)Math.Ceiling((double)(clipRect.right * dpiR_X));

                            // After the native draw the HDC is released, then the clip is reset
                            // and narrowed to r, so any earlier clip on graph is replaced.
                            VisualStyle.DrawThemeBackground(hTheme, dc, 3, iState, ref rect, ref clipRect);
                            graph.ReleaseHdc(dc);

                            graph.ResetClip();
                            graph.IntersectClip(r);
                        }
                    }

                    // Classic fallback, drawn whenever neither themed path drew anything, using
                    // the ButtonState built above.
                    if (!bThemed)
                    {
                        ControlPaint.DrawCheckBox(graph, pt.X, pt.Y, pictWidth, pictHeight, state);
                    }

                    // The offscreen graphics is disposed first so the bitmap is complete, then its
                    // gray copy is drawn over all of r and both bitmaps are released.
                    if (isGrayScale)
                    {
                        graph.Dispose();
                        Bitmap bmp = ElementWindowless.ToGrayscale(img);
                        g.DrawImage(bmp, r.X, r.Y, r.Width, r.Height);
                        bmp.Dispose();
                        img.Dispose();
                    }
                }
            }

            // text is printed here
            SolidBrush b = new SolidBrush(isGrayScale ? ElementWindowless.ToGrayscale(foreColor) : foreColor);
            // Text is drawn only when some text resolved, inside the box at printPt, which Justify
            // may have widened; vertical placement is set by the layout above.
            if (text != null)
            {
                TextHelper.DrawTextCore(g, text, f, foreColor, new Rectangle(printPt.X, printPt.Y, textW, textH), pictAlignH, pictAlignV, TextOrientation.TextHorizontal, false, fmt.HotkeyPrefix, StringTrimming.None, textH, false, 0, 0, rightToLeft, fpChgOnActivation);
          
            }
            b.Dispose();

            // focus rectangle is printed
            if (bFocus && focusRect != FocusRectangle.Hide && !(focusRect == FocusRectangle.Inherit && bThemed))
        {
            // Focus is drawn when focused, not set to Hide, and not Inherit with a themed glyph;
            // grayscale output turns the black into its gray value.
            b = new SolidBrush(isGrayScale ? ElementWindowless.ToGrayscale(Color.Black) : Color.Black);
            Rectangle rcFocus;
            // The rectangle surrounds the text when there is any, otherwise the picture, and is
            // shrunk by 1 px on each side so it stays inside that box.
            if (text != null && text.Length != 0)
            {
                rcFocus = new Rectangle(printPt.X, printPt.Y, textW, textH);
            }
            else
            {
                rcFocus = new Rectangle(imgPt.X, imgPt.Y, pictWidth, pictHeight);
            }
            rcFocus.Inflate(-1, -1);
        // One-pixel dotted pen; both the pen and its brush are disposed after drawing.
        Pen p= new Pen(b, 1); 
            p.DashStyle = DashStyle.Dot;

            g.DrawRectangle(p, rcFocus);
            b.Dispose();
            p.Dispose();
        }
    }
        #endregion
        #endregion
   }
}
