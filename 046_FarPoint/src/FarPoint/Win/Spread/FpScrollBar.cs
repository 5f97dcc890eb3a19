using System;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml;
using FarPoint.Win.Spread;
using System.Diagnostics.CodeAnalysis;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Creates a scroll bar control.
    /// </summary>
    [
    DefaultEvent("Scroll"),
    DefaultProperty("Value"),
    Serializable,
    DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"),
    TypeConverter(typeof(ScrollBarTypeConverter))
    ]
    public abstract class FpScrollBar : Control, ISerializeSupport, ISerializable, IDeserializationCallback
    {
        #region Fields
        /// <summary>
        /// These are private keys for the Events list. Each public event stores its handlers under
        /// its own key, so the add/remove accessors and the raisers must use the same object.
        /// </summary>
        static readonly private Object scroll = new Object();
        static readonly private Object valueChanged = new Object();
        static readonly private Object buttonClick = new Object();
        /// <summary>
        /// This is true only while the deserializing constructor assigns properties. It stops the
        /// Buttons setter from attaching buttons or touching the parent view before the control is
        /// complete.
        /// </summary>
        bool bInit;
        [NonSerialized]
        SpreadScrollBar _impl;
        internal bool mouseInside = false;
        #endregion


        /// <summary>
        /// 
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            // Losing mouse capture, for example to another window or a message box, ends any press
            // or drag in progress. Without this call, the adapter could keep a busy state that no
            // mouse-up will ever clear.
            _impl.EndBusy(e);
            base.OnMouseCaptureChanged(e);
        }

        private Point ptMouseMove = Point.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="FpScrollBar"/> class.
        /// </summary>
        public FpScrollBar()
        {
            // Double buffering keeps the custom-drawn bar from flickering. The adapter's events
            // are re-raised through this control's event list so that subscribers receive this
            // control as the sender.
            this.DoubleBuffered = true;
            _impl = new ScrollBarAdapter(this);
            _impl.Scroll += new ScrollEventHandler(OnScrollImpl);
            _impl.ValueChanged += new EventHandler(OnThumbTrack_ValueChanged);
            _impl.ButtonClick += new FpScrollBarButtonClickEventHandler(impl_ButtonClick);
        }

        private void impl_ButtonClick(object sender, FpScrollBarButtonClickEventArgs e)
        {
            FpScrollBarButtonClickEventHandler eh = (FpScrollBarButtonClickEventHandler)Events[FpScrollBar.buttonClick];
            if (eh != null) { eh(this, e); }
        }

        private void OnThumbTrack_ValueChanged(object sender, System.EventArgs e)
        {
            EventHandler eh = (EventHandler)Events[FpScrollBar.valueChanged];
            if (eh != null) { eh(this, e); }
        }

        private void OnScrollImpl(object sender, ScrollEventArgs e)
        {
            ScrollEventHandler eh = (ScrollEventHandler)Events[FpScrollBar.scroll];
            if (eh != null) { eh(this, e); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FpScrollBar"/> class with the given parameters.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected FpScrollBar(SerializationInfo info, StreamingContext context) : this()
        {
            // The default constructor creates the adapter and hooks its events first, because
            // Buttons and VisualStyles read and write through _impl.
            // With bInit set, the Buttons setter only stores the collection. Button parents are
            // set later by OnDeserialization calling AttachButtons.
            bInit = true;
            Buttons = (FpScrollBarButtonCollection)info.GetValue("Buttons", typeof(FpScrollBarButtonCollection));
            this.VisualStyles = (VisualStyles)info.GetValue("VisualStyles", typeof(VisualStyles));
            bInit = false;
        }
        #region Properties


        /// <summary>
        /// This is the point where the current thumb drag started, as kept by the adapter.
        /// </summary>
        internal Point thumbMouseMoveOldPoint { get => _impl.DragStartPoint;}

        internal ScrollOrientation scrollOrientation {get => _impl.Orientation; set => _impl.Orientation = value; }


        #region Events
        // Summary:
        //     Occurs when the Scrollbar's TabIndex property value changes.
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler TabIndexChanged {
            add {
                base.TabIndexChanged += value;
            }
            remove {
                base.TabIndexChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the Scrollbar's TabStop property value changes.
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler TabStopChanged {
            add {
                base.TabStopChanged += value;
            }
            remove {
                base.TabStopChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the Scrollbar's AutoSize property value changes. Hides the base
        //     class event from the Visual Designer.
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler AutoSizeChanged {
            add {
                base.AutoSizeChanged += value;
            }
            remove {
                base.AutoSizeChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the Scrollbar's BackColor property value changes. Hides the base
        //     class event from the Visual Designer.
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler BackColorChanged {
            add {
                base.BackColorChanged += value;
            }
            remove {
                base.BackColorChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the Scrollbar's BackgroundImage property value changes. Hides
        //     the base class event from the Visual Designer.
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler BackgroundImageChanged {
            add {
                base.BackgroundImageChanged += value;
            }
            remove {
                base.BackgroundImageChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the Scrollbar's BackgroundImageLayout property value changes.
        //     Hides the base class event from the Visual Designer.
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler BackgroundImageLayoutChanged {
            add {
                base.BackgroundImageLayoutChanged += value;
            }
            remove {
                base.BackgroundImageLayoutChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the Scrollbar is left-clicked. Hides the base class event from
        //     the Visual Designer.
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler Click {
            add {
                base.Click += value;
            }
            remove {
                base.Click -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the Scrollbar is double-clicked. Hides the base class event from
        //     the Visual Designer.
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler DoubleClick {
            add {
                base.DoubleClick += value;
            }
            remove {
                base.DoubleClick -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the Scrollbar's Font property value changes. Hides the base class
        //     event from the Visual Designer.
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler FontChanged {
            add {
                base.FontChanged += value;
            }
            remove {
                base.FontChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the Scrollbar's ForeColor property value changes. Hides the base
        //     class event from the Visual Designer.
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler ForeColorChanged {
            add {
                base.ForeColorChanged += value;
            }
            remove {
                base.ForeColorChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the Scrollbar's ImeMode property value changes. Hides the base
        //     class event from the Visual Designer.
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler ImeModeChanged {
            add {
                base.ImeModeChanged += value;
            }
            remove {
                base.ImeModeChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the Scrollbar is left-clicked by the mouse. Hides the base class
        //     event from the Visual Designer.
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event MouseEventHandler MouseClick {
            add {
                base.MouseClick += value;
            }
            remove {
                base.MouseClick -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the Scrollbar is double-clicked by the mouse. Hides the base class
        //     event from the Visual Designer.
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseEventHandler MouseDoubleClick {
            add {
                base.MouseDoubleClick += value;
            }
            remove {
                base.MouseDoubleClick -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the Scrollbar is pressed down by the mouse. Hides the base class
        //     event from the Visual Designer.
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event MouseEventHandler MouseDown {
            add {
                base.MouseDown += value;
            }
            remove {
                base.MouseDown -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the Scrollbar is moved by the mouse. Hides the base class event
        //     from the Visual Designer.
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event MouseEventHandler MouseMove {
            add {
                base.MouseMove += value;
            }
            remove {
                base.MouseMove -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the Scrollbar is released by the mouse. Hides the base class event
        //     from the Visual Designer.
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event MouseEventHandler MouseUp {
            add {
                base.MouseUp += value;
            }
            remove {
                base.MouseUp -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the Scrollbar is redrawn. Hides the base class event from the Visual
        //     Designer.
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event PaintEventHandler Paint {
            add {
                base.Paint += value;
            }
            remove {
                base.Paint -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the Scrollbar's Text property value changes. Hides the base class
        //     event from the Visual Designer.
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler TextChanged {
            add {
                base.TextChanged += value;
            }
            remove {
                base.TextChanged -= value;
            }
        }




        /// <summary>
        /// Occurs when the scroll box location is changed.
        /// </summary>
        [Category("Action")]
        [FpDescription("FpScrollBar.Scroll")]
        public event ScrollEventHandler Scroll {
            add { this.Events.AddHandler(scroll, value); }
            remove { this.Events.RemoveHandler (scroll, value); }
        }
        /// <summary>
        /// Occurs when the value of the Value property has changed.

        /// </summary>
        [Category("Action")]
        [FpDescription("FpScrollBar.ValueChanged")]
        public event EventHandler ValueChanged {
            add { this.Events.AddHandler(valueChanged, value); }
            remove { this.Events.RemoveHandler (valueChanged, value); }
        }

        /// <summary>
        /// Occurs when button is clicked.
        /// </summary>
        [Category("Action")]
        [FpDescription("FpScrollBar.ButtonClick")]
        public event FpScrollBarButtonClickEventHandler ButtonClick {
            // Adding or removing a handler updates the scroll bars of the parent's active view, so
            // the view redraws with the current handler set.
            add {
                Events.AddHandler(buttonClick, value);
                InvalidateParentView();
            }
            remove {
                Events.RemoveHandler(buttonClick, value);
                InvalidateParentView();
            }
        }
        #endregion



        #region Public Properties

        /// <summary>
        /// Indicates whether the user can give the focus to this control.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool TabStop
        {
            get
            {
                return base.TabStop;
            }
            set
            {
                base.TabStop = value;
            }
        }

        /// <summary>
        /// Gets or sets the tab order of the control within its container.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new int TabIndex
        {
            get
            {
                return base.TabIndex;
            }
            set
            {
                base.TabIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets the coordinates of the upper-left corner of the control relative to the upper-left corner of its container.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Point Location
        {
            get
            {
                return base.Location;
            }
            set
            {
                base.Location = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control is automatically resized to display its entire contents.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool AutoSize
        {
            get
            {
                return base.AutoSize;
            }
            set
            {
                base.AutoSize = value;
            }
        }
        /// <summary>
        /// Gets or sets the background color for the control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the background image displayed in the control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public override Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
                base.BackgroundImage = value;
            }
        }

        /// <summary>
        /// Gets or sets the background image layout as defined in the <see cref="T:System.Windows.Forms.ImageLayout"/> enumeration.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public override ImageLayout BackgroundImageLayout
        {
            get
            {
                return base.BackgroundImageLayout;
            }
            set
            {
                base.BackgroundImageLayout = value;
            }
        }

        /// <summary>
        /// Gets or sets the font of the text displayed by the control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the IME (Input Method Editor) mode of the control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new ImeMode ImeMode
        {
            get
            {
                return base.ImeMode;
            }
            set
            {
                base.ImeMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the control.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new int Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                // Layout is reset only on a real change, which avoids a full view relayout when
                // the same width is assigned again. The parent is assumed to be an RalraNo.
                if (base.Width != value)
                {
                    base.Width = value;
                    if (this.Parent != null)
                    {
                        ((RalraNo)Parent).ActiveView.ResetLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of the control.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                // Same rule as Width: the active view's layout is reset only when the height
                // actually changes.
                if (base.Height != value)
                {
                    base.Height = value;
                    if (this.Parent != null)
                    {
                        ((RalraNo)Parent).ActiveView.ResetLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the buttons that appear on the control.
        /// </summary>
        [FpDescription("ScrollBar.Buttons")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [TypeConverter(typeof(ButtonCollectionConverter))]
        [Editor(typeof(ScrollBarButtonsEditor), typeof(UITypeEditor))]
        public FpScrollBarButtonCollection Buttons
        {
            get { return _impl.Buttons; }
            set
            {
                // A null value is ignored, and so is a collection equal to the current one.
                // Outside deserialization, the new buttons are given this control as their parent,
                // and the parent view is updated because button space changes the bar layout.
                if (!(_impl.Buttons.Equals(value)) && value != null)
                {
                    _impl.Buttons = value;
                    if (!bInit)
                    {
                        AttachButtons();
                        InvalidateParentView();
                    }
                }
            }
        }

        internal IScrollBarRenderer GetRenderer() { return _impl.CustomRenderer; }
        /// <summary>
        /// Gets or sets the classes that draw elements for this scroll bar.
        /// </summary>
        [FpDescription("ScrollBar.Renderer")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [TypeConverter(typeof(ScrollBarRendererConverter))]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        public IScrollBarRenderer Renderer
        {
            get
            {
                // Without an explicit renderer, the active skin of the parent spread supplies one.
                // With no parent, the result is null.
                if (_impl.Renderer == null)
                    return ((RalraNo)Parent)?.ActiveSkin.ScrollBarRenderer;
                else
                    return _impl.Renderer;
            }
            set
            {
                // Assignment happens only when the value differs from the stored renderer.
                // Assigning null over a set renderer clears it, which brings back the skin
                // fallback in the getter.
                if (_impl.Renderer != null && !((_impl.Renderer).Equals(value)) ||
                    _impl.Renderer == null && value != null)
                {
                    _impl.Renderer = value;
                    InvalidateParentView();
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the size of the control.
        /// </summary>
        public new Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                // Same rule as Width and Height, applied to both dimensions at once.
                if (base.Size != value)
                {
                    base.Size = value;
                    if (this.Parent != null)
                    {
                        ((RalraNo)(Parent)).ActiveView.ResetLayout();
                    }
                }
            }
        }
        #endregion

        #region Protected Properties
        /// <summary>
        /// Gets the required creation parameters when the control handle is created.
        /// </summary>
        protected override CreateParams CreateParams
        {
            [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
            get
            {
                return base.CreateParams;
            }
        }

        /// <summary>
        /// Gets or sets the default Input Method Editor (IME) mode supported by the control.
        /// </summary>
        protected override ImeMode DefaultImeMode
        {
            get
            {
                // IME is disabled because a scroll bar takes no text input.
                return ImeMode.Disable;
            }
        }

        /// <summary>
        /// Gets or sets the space between controls.
        /// </summary>
        protected override Padding DefaultMargin
        {
            get
            {
                return Padding.Empty;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the scrollbar should be displayed at maximum width.
        /// </summary>
        protected internal bool ScrollBarShowMax
        {
            // With no spread parent, the bar is shown at maximum. Otherwise the spread's setting
            // decides.
            get
            {
                RalraNo ralraNo = Parent as RalraNo;
                if (ralraNo == null)
                {
                    return true;
                }
                else
                {
                    return ralraNo.ScrollBarShowMax;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value to be added or subtracted to the <see cref="T:FarPoint.Win.Spread.FpScrollBar"/> Value property when the scroll box is moved a large distance. 
        /// </summary>
        /// <remarks>
        /// This property allows you to manage the amount that the vertical or horizontal scroll bar changes its <see cref="T:FarPoint.Win.Spread.FpScrollBar"/> when you click in the scroll bar area around the scroll box using the mouse.
        /// </remarks>
        [
        Category("Behavior"),
        DefaultValue(10),
        FpDescription("FpScrollBar.LargeChange"),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        internal int LargeChange
        {
            get
            {
                return _impl.LargeChange;
            }
            set
            {
                if (_impl.LargeChange != value)
                {
                    _impl.LargeChange = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the upper limit of values of the scrollable range.
        /// </summary>
        [
        Category("Behavior"),
        DefaultValue(100),
        FpDescription("FpScrollBar.Maximum"),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        internal int Maximum
        {
            get
            {
                return _impl.Maximum;
            }
            set
            {
                if (_impl.Maximum != value)
                {
                    _impl.Maximum = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the lower limit of values of the scrollable range.
        /// </summary>
        [
        Category("Behavior"),
        DefaultValue(0),
        FpDescription("FpScrollBar.Minimum"),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        internal int Minimum
        {
            get
            {
                return _impl.Minimum;
            }
            set
            {
                if (_impl.Minimum != value)
                {
                    _impl.Minimum = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value to be added or subtracted to the <see cref="T:FarPoint.Win.Spread.FpScrollBar"/> value when the scroll box is moved a small distance.
        /// </summary>
        /// <remarks>
        /// This property allows you to manage the amount that the vertical or horizontal scroll bar changes its <see cref="T:FarPoint.Win.Spread.FpScrollBar"/> when you click an arrow button on the scroll bar up using the mouse.
        /// </remarks>
        [
        Category("Behavior"),
        DefaultValue(1),
        FpDescription("FpScrollBar.SmallChange")
        ]
        internal int SmallChange
        {
            get
            {
                return _impl.SmallChange;
            }
            set
            {
                if (_impl.SmallChange != value)
                {
                    _impl.SmallChange = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a numeric value representing the current position of the scroll box on the <see cref="T:FarPoint.Win.Spread.FpScrollBar"/>.
        /// </summary>
        [
        DefaultValue(0),
        FpDescription("FpScrollBar.Value"),
        Bindable(true),
        Category("Behavior")
        ]
        internal int Value
        {
            get
            {
                return _impl.Value;
            }
            set
            {
                if (_impl.Value != value)
                {
                    _impl.Value = value;
                    // Only the track area is redrawn, because a value change moves just the thumb
                    // and leaves the buttons as they are.
                    Invalidate(TrackRectangle);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the scroll bar is enabled for user interaction.
        /// </summary>
        [
        Localizable(true),
        DefaultValue(true),
        ]
        internal bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                if (value != base.Enabled)
                {
                    base.Enabled = value;
                    // Every button state follows the new enabled state. The parent view is then
                    // updated so the change is drawn.
                    _impl.SetAllButtonStates(base.Enabled);
                    InvalidateParentView();
                }
            }
        }
        /// <summary>
        /// The given position is clamped into the scrollable range by the adapter.
        /// </summary>
        internal int ValueToPosition(int nAlignPosition)
        {
            return _impl.ClampValue(nAlignPosition);
        }
        /// <summary>
        /// Updates the scroll bars of the parent's active view.
        /// </summary>
        internal void InvalidateParentView()
        {
            // Only the scroll bar set matching this control's orientation is updated in the active
            // view. Nothing happens without a parent, or when the active view is null.
            if (this.Parent != null)
            {
                SpreadView v = ((RalraNo)Parent).ActiveView;
                if (this is SpreadHScrollBar && v != null)
                    v.UpdateHorizontalScrollBars(true);
                else if (this is SpreadVScrollBar && v != null)
                    v.UpdateVerticalScrollBars(true);
            }
        }
        internal ScrollBarLayout2 ScrollBarLayout
        {
            get { return _impl.Layout; }
            set
            {
                // Assigning a layout always repaints, even when the same layout is assigned again.
                _impl.Layout = value;
                Invalidate();
            }
        }

        internal virtual Rectangle TrackRectangle
        {
            get { return _impl.ScrollArea; }
        }
        internal virtual Size ThumbSize
        {
            get { return _impl.ThumbSize; }
        }

        internal FpScrollBarComboThumb ThumbTrack
        {
            get { return _impl.ComboThumb; }
        }

        internal VisualStyles VisualStyles
        {
            get { return _impl.VisualStyleSetting; }
            set 
            { 
                _impl.VisualStyleSetting = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Refers to the associated context menu for a specific object.
        /// </summary>
        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                // The menu is built lazily from the parent spread and then cached in the base
                // property. A menu assigned through the setter is never replaced.
                if (base.ContextMenuStrip == null)
                    base.ContextMenuStrip = _impl.BuildContextMenu((RalraNo)Parent);
                return base.ContextMenuStrip;
            }
            set
            {
                if (base.ContextMenuStrip != value)
                    base.ContextMenuStrip = value;
            }
        }
        #endregion
        #endregion

        #region Methods

        #region Protected Methods
        /// <summary>
        /// Raises the EnabledChanged event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);

            FpScrollBarButtonCollection buttons = Buttons;
            if (buttons != null)
            {
                foreach (FpScrollBarButton b in buttons)
                {
                    // Buttons are drawn from their own State, so it has to follow Enabled: Normal
                    // when enabled, Disabled otherwise.
                    b.State = this.Enabled ? System.Windows.Forms.VisualStyles.ScrollBarState.Normal : System.Windows.Forms.VisualStyles.ScrollBarState.Disabled;
                }
                Invalidate();
            }
        }
        /// <summary>
        /// Raises the HandleCreated event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
        }

        /// <summary>
        /// Raises the <see cref="E:FarPoint.Win.Spread.FpScrollBar.Scroll"></see> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.ScrollEventArgs"></see>.</param>
        protected virtual void OnScroll(ScrollEventArgs e)
        {
            _impl.OnScroll(e);
        }

        /// <summary>
        /// Raises the <see cref="E:FarPoint.Win.Spread.FpScrollBar.ValueChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnValueChanged(EventArgs e)
        {
            EventHandler eh = (EventHandler)Events[valueChanged];
            if (eh != null) { eh(this, e); }
        }
        /// <summary>
        /// Raises the RightToLeftChanged event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            // Layout depends on reading direction. Clearing it makes the adapter rebuild it before
            // the next use.
            _impl.Layout = null;
            base.OnRightToLeftChanged(e);
        }

        /// <summary>
        /// Raises the Paint event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The adapter draws after the base Paint handlers, so its drawing ends up on top.
            _impl.DrawScrollBar(e);
        }

        /// <summary>
        /// Raises the SizeChanged event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // A null layout marks the cached geometry as out of date, so it is worked out again
            // for the new size.
            _impl.Layout = null;
            base.OnSizeChanged(e);
        }
        /// <summary>
        /// Raises the MouseEnter event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnMouseEnter(EventArgs e)
        {
            // mouseInside is set before the buttons refresh, so the hover state they read is
            // already current.
            mouseInside = true;
            _impl.RefreshButtons(e);
            base.OnMouseEnter(e);

        }

        /// <summary>
        /// Raises the MouseMove event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            _impl.HandleMouseMove(e);
            base.OnMouseMove(e);

        }
        /// <summary>
        /// Raises the MouseLeave event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            // The flag is cleared before the adapter handles the leave, so hover drawing sees the
            // mouse as outside.
            mouseInside = false;
            _impl.HandleMouseLeave(e);
            base.OnMouseLeave(e);
        }
        /// <summary>
        /// Raises the MouseDown event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            _impl.HandleMouseDown(e);
            base.OnMouseDown(e);
        }
        /// <summary>
        /// Raises the MouseUp event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A right-click shows the context menu at the click point, in client coordinates. The
            // getter builds the menu the first time it is read.
            if (e.Button == MouseButtons.Right)
            {
                ContextMenuStrip.Show(this, new Point(e.X, e.Y));
            }
            _impl.HandleMouseUp(e);
            base.OnMouseUp(e);
            // Capture is released after the adapter has finished the press, so a drag or
            // auto-repeat that began in OnMouseDown ends here.
            Capture = false;
            
            // A scroll click moves activation to this control. If the active view has a modeless
            // form open, that form is activated again so it stays in front.
            if (this.Parent is RalraNo)
            {
                SpreadView sv = ((RalraNo)Parent).ActiveView;
                if (sv.IsModelessFormShowing)
                {
                    Form f = sv.FindModelessForm(null);
                    if (f != null) f.Activate();
                }
            }

        }

        /// <summary>
        /// Processes Windows messages.
        /// </summary>
        /// <param name="m">The window message to process.</param>
        protected override void WndProc(ref Message m)
        {
            // WM_CONTEXTMENU is stopped here unless it came from the keyboard. A right-click
            // already opens the menu in OnMouseUp, so letting the mouse-sourced message through
            // would open it a second time.
            const int WM_CONTEXTMENU = 0x7B;
            if (m.Msg == WM_CONTEXTMENU)
            {
                // For a keyboard request such as Shift+F10, LParam is -1; for a mouse request it
                // holds the screen point. The cast goes through Int64 because casting an IntPtr
                // straight to int throws on 64-bit when the value does not fit. Truncating still
                // leaves -1 as -1.
                var position = (int)(Int64)m.LParam;
                if (position != -1)
                {
                    return;
                }
            }
            base.WndProc(ref m);
        }


        /// <summary>
        /// Determines whether a keyboard key is an input key.
        /// </summary>
        /// <param name="keyData">One of the <see cref="T:System.Windows.Forms.Keys"/> values.</param>
        /// <returns>
        /// <c>true</c> if the key should be processed in <see cref="M:System.Windows.Forms.Control.OnKeyDown(System.Windows.Forms.KeyEventArgs)"/>; <c>false</c> if the key should not.
        /// </returns>
        protected override bool IsInputKey(Keys keyData)
        {
            // 0x40000 is the Keys.Alt modifier bit. Alt combinations are never claimed as input
            // keys, so they still reach menu and mnemonic processing.
            if (((int)keyData & 0x40000) == 0x40000)
            {
                return false;
            }
            // Masking with 0xffff keeps only the key code, so Shift or Ctrl with a navigation key
            // is still treated as an input key. For example, Ctrl+End becomes End.
            switch ((Keys)((int)keyData & 0xffff))
            {
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Home:
                case Keys.End:
                case Keys.Up:
                case Keys.Left:
                case Keys.Right:
                case Keys.Down:
                    return true;
            }
            return base.IsInputKey(keyData);
        }
        
        /// <summary>
        /// The owning grid forwards keys here. The adapter scrolls only when this control is not
        /// focused, because a focused control gets the key through its own key path. OnKeyDown is
        /// raised in both cases.
        /// </summary>
        internal void HandleKeyDown(KeyEventArgs e) 
        {
            if (!Focused)
            {
                _impl.HandleKeyDown(e);
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Raises the <see cref="E:FarPoint.Win.Spread.FpScrollBar.ButtonClick"/> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="FarPoint.Win.Spread.FpScrollBarButtonClickEventArgs"/> that contains the event data.</param>
        protected virtual void OnButtonClick(Object sender, FpScrollBarButtonClickEventArgs e)
        {
            FpScrollBarButtonClickEventHandler eh = (FpScrollBarButtonClickEventHandler)Events[buttonClick];
            if (eh != null) { eh(this, e); }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Adds an event handler for the ButtonClick event.
        /// </summary>
        /// <param name="handler">The FpScrollBarButtonClickEventHandler to use for event handling.</param>
        internal void AddButtonClickHandler(FpScrollBarButtonClickEventHandler handler)
        {
            Events.AddHandler(buttonClick, handler);
        }

        /// <summary>
        /// Gets the event handler for the ButtonClick event.
        /// </summary>
        /// <returns>
        /// The FpScrollBarButtonClickEventHandler that handles the ButtonClick event.
        /// </returns>
        internal FpScrollBarButtonClickEventHandler GetButtonClickHandler()
        {
            return Events[buttonClick] as FpScrollBarButtonClickEventHandler;
        }

        /// <summary>
        /// Removes an event handler for the ButtonClick event.
        /// </summary>
        /// <param name="handler">The FpScrollBarButtonClickEventHandler to remove.</param>
        internal void RemoveButtonClickHandler(FpScrollBarButtonClickEventHandler handler)
        {
            Events.RemoveHandler(buttonClick, handler);
        }

        /// <summary>
        /// Gets the method that will handle the scroll event.
        /// </summary>
        /// <returns>The ScrollEventHandler that handles the scroll event.</returns>
        internal ScrollEventHandler GetScrollHandler()
        {
            return Events[scroll] as ScrollEventHandler;
        }

        /// <summary>
        /// Gets the method that will handle the value changed event.
        /// </summary>
        /// <returns>The EventHandler that handles the value changed event.</returns>
        internal EventHandler GetValueChangedHandler()
        {
            return Events[valueChanged] as EventHandler;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Returning false keeps these values out of designer-generated code. Placement and range
        /// come from the owning view, not from saved values.
        /// </summary>
        private bool ShouldSerializeCursor()
        {
            return false;
        }

        private bool ShouldSerializeLargeChange()
        {
            return false;
        }

        private bool ShouldSerializeLocation()
        {
            return false;
        }

        private bool ShouldSerializeMaximum()
        {
            return false;
        }

        private bool ShouldSerializeName()
        {
            return false;
        }

        private bool ShouldSerializeSize()
        {
            return false;
        }

        private bool ShouldSerializeTabIndex()
        {
            return false;
        }

        private bool ShouldSerializeTabStop()
        {
            return false;
        }

        /// <summary>
        /// Buttons are written by the designer whenever a collection exists, even when it is empty.
        /// </summary>
        private bool ShouldSerializeButtons()
        {
            return Buttons != null;
        }

        private bool ShouldSerializeRenderer()
        {
            // A renderer equal to the default skin's is not written. A renderer that differs,
            // including null when the default is not null, is written. The first test also covers
            // the case where both are null.
            if (DefaultSpreadSkins.Default.ScrollBarRenderer == Renderer ||
               (DefaultSpreadSkins.Default.ScrollBarRenderer != null && (DefaultSpreadSkins.Default.ScrollBarRenderer).Equals(Renderer)))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// This returns true when the default action should go ahead, meaning no handler set
        /// Handled. It returns false once a handler has taken the click.
        /// </summary>
        private bool OnButtonClick(FpScrollBarButton button)
        {

            FpScrollBarButtonClickEventArgs args = new FpScrollBarButtonClickEventArgs(button);
            OnButtonClick(button, args);
            if (args.Handled)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Attaches the buttons to this scroll bar.
        /// </summary>
        internal void AttachButtons()
        {
            // The collection's owner is set first, then every button gets this control as its
            // parent. This runs after every new or deserialized collection.
            _impl.Buttons.owner = this;
            foreach (FpScrollBarButton button in Buttons)
            {
                button.Parent = this;
            }
        }
        /// <summary>
        /// A rectangle counts as usable only with a positive width and height and a top-left corner
        /// at or right of, and at or below, the origin. For example, (0,0,1,1) passes, and
        /// (-1,0,5,5) fails.
        /// </summary>
        private bool CheckRect(Rectangle r)
        {
            if (r.Width <= 0 || r.Height <= 0 || r.X < 0 || r.Y < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Serializes this object to the XmlTextWriter instance.
        /// </summary>
        /// <param name="w">The XmlTextWriter instance to write to.</param>
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            Serializer.SerializeObject(this.Buttons, "Buttons", w);
            Serializer.SerializeEnum(this.VisualStyles, "VisualStyles", w);

            // Only an explicitly set renderer is written, wrapped in a Renderer element. The skin
            // fallback returned by the getter is not saved.
            if (_impl.Renderer != null)
            {
                w.WriteStartElement("Renderer");
                Serializer.SerializeObject(_impl.Renderer, "IScrollBarRenderer", w);
                w.WriteEndElement();
            }

            return true;
        }

        /// <summary>
        /// Deserializes the XML instance to this object.
        /// </summary>
        /// <param name="r">The XML instance to create the object from.</param>
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // When afterEndElement is false, the reader has already moved past a subtree that
            // ExtractNode consumed, so the next Read is skipped. Skipping it keeps the following
            // sibling from being lost.
            bool afterEndElement = true;
            while (true)
            {
                if (afterEndElement)
                {
                    if (r.Read() == false) break;
                }
                else afterEndElement = true;
                object obj;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("Buttons"))
                        {
                            obj = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(FpScrollBarButtonCollection));
                            if (obj is FpScrollBarButtonCollection)
                            {
                                this.Buttons = (FpScrollBarButtonCollection)obj;
                                // Buttons read from XML need their owner and parents set just as
                                // after binary deserialization.
                                OnDeserialization(null);
                            }
                            afterEndElement = false;
                        }
                        else if (r.Name.Equals("VisualStyles") && r.Read())
                        {
                            // The preceding Read moved onto the element's text node, which holds
                            // the enum name.
                            this.VisualStyles = (VisualStyles)Serializer.DeserializeEnumValue(r.Value, typeof(VisualStyles));
                        }
                        else if(r.Name.Equals("Renderer"))
                        {
                            // An empty Renderer element clears the renderer, so the getter falls
                            // back to the skin again.
                            if(r.IsEmptyElement)
                            {
                                Renderer = null;
                                break;
                            }
                            if(r.Read())
                            {
                                if(r.Name.Equals("IScrollBarRenderer"))
                                {
                                    obj = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(IScrollBarRenderer));
                                    if (obj is IScrollBarRenderer)
                                    {
                                        this.Renderer = (IScrollBarRenderer)obj;
                                        OnDeserialization(null);
                                    }
                                    afterEndElement = false;
                                }
                            }
                        }
                        break;
                }
            }
            return true;
        }
        #endregion

        #region ISerializable implementation
        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> instance with the data needed to serialize the target <see cref="FpScrollBar"/>.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>  
        public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Only Buttons and VisualStyles go into binary serialization. The renderer is not
            // carried this way.
            info.AddValue("Buttons", this.Buttons);
            info.AddValue("VisualStyles", this.VisualStyles);        
        }

        /// <summary>
        /// Provides notification that this instance is deserialized. 
        /// </summary>
        /// <param name="sender">An <see cref="T:System.Object"/> that contains the event data. </param>
        public void OnDeserialization(object sender)
        {
            // This runs after binary deserialization and after each XML collection or renderer is
            // read. It connects the current buttons back to this control.
            AttachButtons();
        }
        #endregion
        /// <summary>
        /// creates accessibilty instance
        /// </summary>
        /// <returns>AccessibleObject</returns>
        [SuppressMessage("Microsoft.Security", "CA2103:ReviewImperativeSecurity")]
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            // The parent spread may provide the accessible object for this bar. The default one is
            // used only when there is no spread parent or the spread returns null.
            RalraNo spread = this.Parent as RalraNo;
            if (spread != null)
            {
                AccessibleObject ao = spread.QueryAccessibleObject(this);
                if (ao != null)
                {
                    return ao;
                }
            }
            return base.CreateAccessibilityInstance();
        }

        internal Rectangle GetThumbBounds()
        {
            return _impl.GetThumbBounds();
        }
        #endregion
    }
}
