using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using FarPoint.Win.Spread;

#nullable disable

/// <summary>
/// Provide the base scroll bar of the Spread.
/// </summary>
internal class SpreadScrollBar
{
    #region Fields

    /// <summary>
    /// Set while a mouse down is being processed.
    /// </summary>
    internal bool Busy;

    /// <summary>
    /// The min value of the scrollbar.
    /// </summary>
    int _minimum;

    /// <summary>
    /// Current position. The Value setter keeps it within Minimum..Maximum, while most input paths
    /// limit it further to GetMaxScrollValue so the thumb's page stays inside the range.
    /// </summary>
    int _value;

    /// <summary>
    /// Interval in milliseconds between repeated steps once the initial hold delay has passed;
    /// OnRepeatTick switches the timer to it on the first tick.
    /// </summary>
    const int _ScrollRepeatRate = 50;

    /// <summary>
    /// True from the moment a repeat starts with the long initial delay until the first tick, which
    /// clears it and drops the interval to _ScrollRepeatRate.
    /// </summary>
    bool _timerDelayFinished;

    /// <summary>
    /// Selects horizontal or vertical geometry in ThumbSize, the pixel and value conversions,
    /// drawing and the context menu; it is also passed into every ScrollEventArgs raised here.
    /// </summary>
    internal ScrollOrientation Orientation;

    /// <summary>
    /// Lazily created layout; null means SetupShapes must build a new one on next use. Assign
    /// through Layout so the old shapes are cleared first.
    /// </summary>
    ScrollBarLayout2 _shapes;

    /// <summary>
    /// Button the mouse was last found hovering over, used to move the Hot, Normal and Pressed
    /// states between buttons as the mouse moves.
    /// </summary>
    FpScrollBarButton _mouseOverButton;
    /// <summary>
    /// Button hit by the last left press; while it is non-null a press is in progress, and the
    /// repeat timer and drag code act on it until mouse up or mouse leave clears it.
    /// </summary>
    FpScrollBarButton _mouseDownButton;
    /// <summary>
    /// Button under the last right-button release, recorded together with _rightClickPoint.
    /// </summary>
    FpScrollBarButton _rightClickButton;

    /// <summary>
    /// Set when a left press lands on a thumb inside a combo thumb; HandleMouseMove drags the thumb
    /// only while it is set.
    /// </summary>
    internal bool ComboDragging;
    /// <summary>
    /// Set on the first drag move and cleared when the drag ends; while set, SetupShapes
    /// recalculates the layout on every call.
    /// </summary>
    internal bool ComboDragActive;

    /// <summary>
    /// The current position of the dragged thumb.
    /// </summary>
    internal double DragPosition;

    /// <summary>
    /// The value the thumb had when the drag started.
    /// </summary>
    double _dragOrigin;

    /// <summary>
    /// Renderer stored by the Renderer property; when null, DrawScrollBar falls back to
    /// DefaultScrollBarRenderer.Default.
    /// </summary>
    internal IScrollBarRenderer CustomRenderer;

    /// <summary>
    /// Becomes true on the first arrow key press, which only highlights the thumb; later key
    /// presses scroll. No member here resets it.
    /// </summary>
    bool _thumbFocused;
    /// <summary>
    /// Value at the last layout calculation; SetupShapes compares against it to know when the thumb
    /// moved and the shapes must be recalculated.
    /// </summary>
    int _lastLayoutValue;

    /// <summary>
    /// Set by the range and change setters; the next SetupShapes call recalculates the layout and
    /// clears it.
    /// </summary>
    internal bool LayoutDirty;

    /// <summary>
    /// Auto or On lets the default renderer use visual styles when drawing.
    /// </summary>
    internal FarPoint.Win.VisualStyles VisualStyle;

    /// <summary>
    /// Backing delegate lists for the three events; the accessors below update them lock-free, and
    /// the raisers read them once into a local before invoking.
    /// </summary>
    private ScrollEventHandler _scrollHandlerList;
    private EventHandler _valueChangedHandlerList;
    private FpScrollBarButtonClickEventHandler _buttonClickEventHandlerList;

    private RightToLeft _rightToLeft;

    /// <summary>
    /// Backing store for IsMouseDown; set on a left press that hits a button, cleared when a press
    /// without the left button arrives.
    /// </summary>
    private bool _mouseDown;

    /// <summary>
    /// Bounds returned by LayoutBounds and therefore passed to every layout calculation.
    /// </summary>
    internal Rectangle OverrideBounds;

    /// <summary>
    /// Specified the speed of largechange
    /// </summary>
    int _largeChange = 10;

    /// <summary>
    /// Specified the speed of smallchange
    /// </summary>
    int _smallChange = 1;

    /// <summary>
    /// The max value of the scrollbar.
    /// </summary>
    int _maximum = 100;

    /// <summary>
    /// Drives auto-repeat; its Tick is wired to OnRepeatTick in the constructor. A WinForms timer
    /// raises Tick on the UI thread, so ticks run between mouse messages rather than alongside
    /// them.
    /// </summary>
    readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();

    /// <summary>
    /// Replaced by the constructor and by the Buttons setter; most methods enumerate it in
    /// collection order.
    /// </summary>
    FpScrollBarButtonCollection _buttonsCollection = new FpScrollBarButtonCollection();
    /// <summary>
    /// Point of a track press; OnRepeatTick converts it into the value where repeating stops, and
    /// HandleMouseMove moves it while the mouse stays on the pressed track.
    /// </summary>
    Point _startPoint = new Point(0, 0);
    /// <summary>
    /// Mouse position when a thumb drag began; every drag move measures its distance from here.
    /// </summary>
    internal Point DragStartPoint = new Point(0, 0);
    /// <summary>
    /// Position of the last right-button release; On_here centers the thumb on it.
    /// </summary>
    Point _rightClickPoint = new Point(0, 0);

    /// <summary>
    /// Last mouse position seen by HandleMouseMove, used to ignore move messages that do not change
    /// position.
    /// </summary>
    private Point _lastMouseStatus = Point.Empty;

    private static readonly object EventScroll = new Object();
    private static readonly object EventValueChanged = new Object();
    private static readonly object EventButtonClick = new Object();

    /// <summary>
    /// The default height of the HorizontalScrollBar.
    /// </summary>
    static int _defThumbWidth = SystemInformation.HorizontalScrollBarThumbWidth;

    /// <summary>
    /// The default width of the VerticalScrollBar.
    /// </summary>
    static int _defThumbHeight = SystemInformation.VerticalScrollBarThumbHeight;

    #endregion

    private bool IsHorizontal
    {
        get { return Orientation == ScrollOrientation.HorizontalScroll; }
    }

    internal void EndBusy(EventArgs e)
    {
        // Clears Busy. When a Scroll or ButtonClick handler calls this during HandleMouseDown, the
        // checks that start auto-repeat see Busy false and no repeat starts; the finally block
        // there then restores the earlier value. The argument is not used.
        if (Busy)
        {
            Busy = false;
        }
    }

    #region constructor
    /// <summary>
    /// Create an instance of the scroll bar and its buttons.
    /// </summary>
    public SpreadScrollBar()
    {
        // The field initializer already created a collection; this replaces it with a new empty
        // one.
        _buttonsCollection = new FpScrollBarButtonCollection();
        // One subscription for the object's lifetime; every repeat, from tracks or buttons, runs
        // through OnRepeatTick.
        _timer.Tick += OnRepeatTick;
    }
    #endregion

    #region Events

    private event ScrollEventHandler ScrollCore
    {
        add
        {
            // Lock-free add: combine onto a snapshot, then publish with CompareExchange only if
            // the field still holds that snapshot; if another thread changed it meanwhile, retry
            // with the newer list so no subscription is lost. Delegates are immutable, so the
            // snapshot itself is never modified.
            ScrollEventHandler current = _scrollHandlerList;
            ScrollEventHandler previous;
            do
            {
                previous = current;
                ScrollEventHandler handler = (ScrollEventHandler)Delegate.Combine(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref _scrollHandlerList, handler, previous);
            }
            while (current != previous);
        }
        remove
        {
            // Same retry loop for removal; removing a handler that is not in the list leaves the
            // list unchanged.
            ScrollEventHandler current = _scrollHandlerList;
            ScrollEventHandler previous;
            do
            {
                previous = current;
                ScrollEventHandler handler = (ScrollEventHandler)Delegate.Remove(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref _scrollHandlerList, handler, previous);
            }
            while (current != previous);
        }
    }

    /// <summary>
    /// Occurs when the scroll bar scrolls.
    /// </summary>
    public event ScrollEventHandler Scroll
    {
        // Public accessors forward to the private lock-free accessors; ValueChanged and
        // ButtonClick below follow the same pattern.
        add { ScrollCore += value; }
        remove { ScrollCore -= value; }
    }

    private event EventHandler ValueChangedCore
    {
        add
        {
            EventHandler current = _valueChangedHandlerList;
            EventHandler previous;
            do
            {
                previous = current;
                EventHandler handler = (EventHandler)Delegate.Combine(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref _valueChangedHandlerList, handler, previous);
            }
            while (current != previous);
        }
        remove
        {
            EventHandler current = _valueChangedHandlerList;
            EventHandler previous;
            do
            {
                previous = current;
                EventHandler handler = (EventHandler)Delegate.Remove(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref _valueChangedHandlerList, handler, previous);
            }
            while (current != previous);
        }
    }

    /// <summary>
    /// Occurs when the value of the scroll bar changes.
    /// </summary>
    public event EventHandler ValueChanged
    {
        add { ValueChangedCore += value; }
        remove { ValueChangedCore -= value; }
    }

    private event FpScrollBarButtonClickEventHandler ButtonClickCore
    {
        add
        {
            FpScrollBarButtonClickEventHandler current = _buttonClickEventHandlerList;
            FpScrollBarButtonClickEventHandler previous;
            do
            {
                previous = current;
                FpScrollBarButtonClickEventHandler handler = (FpScrollBarButtonClickEventHandler)Delegate.Combine(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref _buttonClickEventHandlerList, handler, previous);
            }
            while (current != previous);
        }
        remove
        {
            FpScrollBarButtonClickEventHandler current = _buttonClickEventHandlerList;
            FpScrollBarButtonClickEventHandler previous;
            do
            {
                previous = current;
                FpScrollBarButtonClickEventHandler handler = (FpScrollBarButtonClickEventHandler)Delegate.Remove(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref _buttonClickEventHandlerList, handler, previous);
            }
            while (current != previous);
        }
    }

    /// <summary>
    /// Occurs when the user clicks a button or the track of the scroll bar.
    /// </summary>
    public event FpScrollBarButtonClickEventHandler ButtonClick
    {
        add { ButtonClickCore += value; }
        remove { ButtonClickCore -= value; }
    }

    #endregion

    #region properties

    /// <summary>
    /// Gets or sets the buttons of the scroll bar.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Editor(typeof(ScrollBarButtonsEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(ButtonCollectionConverter))]
    [FpDescription("ScrollBar.Buttons")]
    public FpScrollBarButtonCollection Buttons
    {
        get
        {
            return _buttonsCollection;
        }
        set
        {
            // A null collection or one equal to the current one is ignored. Replacing it calls
            // ClearShapes on the current layout so the next layout is built from the new buttons;
            // the layout object itself is kept.
            if (!_buttonsCollection.Equals(value) && value != null)
            {
                _buttonsCollection = value;
                if (_shapes != null)
                {
                    _shapes.ClearShapes();
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the renderer that draws the scroll bar.
    /// </summary>
    [FpDescription("ScrollBar.Renderer")]
    [TypeConverter(typeof(ScrollBarRendererConverter))]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [NotifyParentProperty(true)]
    [RefreshProperties(RefreshProperties.All)]
    public virtual IScrollBarRenderer Renderer
    {
        get
        {
            return CustomRenderer;
        }
        set
        {
            // Stores the value when the current renderer is set and does not report Equals with
            // it, or when no renderer was set and the value is not null.
            if (CustomRenderer != null && !CustomRenderer.Equals(value) || CustomRenderer == null && value != null)
            {
                CustomRenderer = value;
            }
        }
    }

    /// <summary>
    /// Gets or sets the value to be added to or subtracted from the value when the user pages the scroll bar.
    /// </summary>
    internal int LargeChange
    {
        get
        {
            // The stored value may exceed the range, so the getter caps it at the number of values
            // in the range. For example, with Minimum 0 and Maximum 5 a stored 10 reads as 6.
            return Math.Min(_largeChange, _maximum - _minimum + 1);
        }
        set
        {
            if (_largeChange != value)
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("LargeChange", SpreadResources.ResourceStrings2.GetString("ScrollBar.LargeChange.InvalidLowValue"));
                }
                // Capped at Maximum - Minimum + 1 when stored, so ClampValue and
                // GetMaxScrollValue, which read the field directly, never produce a bound below
                // Minimum.
                _largeChange = FixUpLargeChange(value);
                LayoutDirty = true;
            }
        }
    }

    private int FixUpLargeChange(int value)
    {
        // Range size in values, counting both ends: 0..99 gives 100.
        return Math.Min(value, Maximum - Minimum + 1);
    }

    /// <summary>
    /// Gets or sets the upper limit of values of the scrollable range.
    /// </summary>
    internal int Maximum
    {
        get
        {
            return _maximum;
        }
        set
        {
            if (_maximum != value)
            {
                // Lowers Minimum first so Minimum never exceeds Maximum, and pulls Value down
                // before _maximum changes; the Value setter then checks against the new minimum
                // and the old, larger maximum, so it accepts the value and raises ValueChanged.
                if (_minimum > value)
                {
                    _minimum = value;
                }
                if (value < Value)
                {
                    Value = value;
                }
                _maximum = value;
                // The stored large change is clipped permanently: with Minimum 0, shrinking
                // Maximum to 3 stores 4, and raising Maximum back to 100 afterwards leaves it at 4
                // until LargeChange is set again.
                LayoutDirty = true;

                //fix large change
                _largeChange = FixUpLargeChange(_largeChange);
            }
        }
    }

    /// <summary>
    /// Gets or sets the lower limit of values of the scrollable range.
    /// </summary>
    internal int Minimum
    {
        get
        {
            return _minimum;
        }
        set
        {
            if (_minimum != value)
            {
                // Mirror of the Maximum setter: raises Maximum first and pushes Value up before
                // _minimum changes, so the Value setter's range check passes.
                if (_maximum < value)
                {
                    _maximum = value;
                }
                if (value > Value)
                {
                    Value = value;
                }
                _minimum = value;
                LayoutDirty = true;

                //fix largeChange
                _largeChange = FixUpLargeChange(_largeChange);
            }
        }
    }

    /// <summary>
    /// Gets or sets the value to be added to or subtracted from the value when the user clicks the scroll arrows.
    /// </summary>
    internal int SmallChange
    {
        get
        {
            // Never reports more than LargeChange, so a line step is at most a page step.
            return Math.Min(_smallChange, LargeChange);
        }
        set
        {
            if (_smallChange != value)
            {
                // Zero is accepted; only negative values throw.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("SmallChange", SpreadResources.ResourceStrings2.GetString("ScrollBar.SmallChange.InvalidLowValue"));
                }
                _smallChange = value;
                LayoutDirty = true;
            }
        }
    }

    /// <summary>
    /// Gets or sets a numeric value that represents the current position of the scroll box on the scroll bar.
    /// </summary>
    internal int Value
    {
        get
        {
            return _value;
        }
        set
        {
            // Assigning the current value does nothing and raises no event. Values outside
            // Minimum..Maximum throw, so callers clamp before assigning; this range is wider than
            // the GetMaxScrollValue limit most input paths use.
            if (_value != value)
            {
                if (value < _minimum || value > _maximum)
                {
                    throw new ArgumentOutOfRangeException("Value", value, SpreadResources.ResourceStrings2.GetString("ScrollBar.Value.Overflow"));
                }
                _value = value;
                // Raised after the field is stored, so handlers read the new Value.
                OnValueChanged(EventArgs.Empty);
            }
        }
    }

    #endregion

    internal void SetAllButtonStates(bool states)
    {
        // Same effect as SetAllButtonStatesFromFlag, which additionally tolerates a null
        // collection.
        if (states)
        {
            foreach (FpScrollBarButton button in this.Buttons)
                button.State = ScrollBarState.Normal;
        }
        else
        {
            foreach (FpScrollBarButton button in this.Buttons)
                button.State = ScrollBarState.Disabled;
        }
    }

    internal ScrollBarLayout2 Layout {
        get { return _shapes; }
        set {
            // Clears the old shapes before dropping them; assigning null is how callers force
            // SetupShapes to build a fresh layout.
            if (_shapes != null) _shapes.ClearShapes();
            _shapes = value;
        }
    }

    internal virtual Rectangle ScrollArea {
        get {
            // Building the layout on demand means reading ScrollArea never meets a null layout,
            // though a read may trigger a full layout calculation.
            if (_shapes == null) SetupShapes();
            return _shapes.Bounds;
        }
    }

    internal Size ThumbSize {
        get {
            Rectangle rect = this.ScrollArea;
            Size size = rect.Size;
            // An empty range, Minimum equal to Maximum, makes the thumb fill the whole area.
            if (Minimum == Maximum) return size;

            if (IsHorizontal) {
                // Thumb length is the page fraction of the track: LargeChange / (Maximum - Minimum
                // + 1) times the track length, rounded. For example, 10 / 100 of a 200-pixel track
                // gives 20 pixels. A LargeChange of 0 counts as 1.
                size.Width = (int)((((LargeChange > 1) ? LargeChange : 1) * 1.0 / (Maximum - Minimum + 1) * rect.Width) + 0.5);
                // Raised to the system thumb minimum; if the track is no longer than that minimum
                // the thumb gets length 0, which IsPointInScrollRect then skips when drawing, and
                // it never exceeds the track.
                if (size.Width < _defThumbWidth) size.Width = _defThumbWidth;
                if (rect.Width <= _defThumbWidth) size.Width = 0;
                if (rect.Width <= size.Width)
                    size.Width = rect.Width;
            }
            else {
                // Vertical counterpart, using the track height and the system vertical thumb
                // minimum.
                size.Height = (int)((((LargeChange > 1) ? LargeChange : 1) * 1.0 / (Maximum - Minimum + 1) * rect.Height) + 0.5);
                if (size.Height < _defThumbHeight) size.Height = _defThumbHeight;
                if (rect.Height <= _defThumbHeight) size.Height = 0;
                if (rect.Height <= size.Height)
                    size.Height = rect.Height;
            }
            return size;
        }
    }

    /// <summary>
    /// Get the combo thumb in the scroll buttons of this instance.
    /// </summary>
    internal FpScrollBarComboThumb ComboThumb {
        get {
            // Null when the collection is null or its combo thumb is null; any other type in that
            // slot makes the cast throw.
            if (_buttonsCollection != null)
                return (FpScrollBarComboThumb)this._buttonsCollection.ComboThumb;
            return null;
        }
    }

    /// <summary>
    /// Gets or sets the visual style of the scroll bar.
    /// </summary>
    internal FarPoint.Win.VisualStyles VisualStyleSetting
    {
        get
        {
            return VisualStyle;
        }
        set
        {
            VisualStyle = value;
        }
    }

    internal void SetAllButtonStatesFromFlag(bool b)
    {
        if (_buttonsCollection != null)
        {
            foreach (FpScrollBarButton btn in _buttonsCollection) {
                btn.State = b ? ScrollBarState.Normal : ScrollBarState.Disabled;
            }
        }
    }

    #region Scroll event raising

    /// <summary>
    ///     Raises the Scroll event.
    /// </summary>
    /// <param name='se'>
    ///     The ScrollEventArgs that contains the event data.
    /// </param>
    internal virtual void OnScroll(ScrollEventArgs se)
    {
        // Clamping runs only while ClampToRange is true; with it false NewValue may leave
        // Minimum..Maximum, and the Value setter still throws on such values.
        if (se.NewValue < _minimum && ClampToRange)
        {
            se.NewValue = _minimum;
        }
        if (se.NewValue > _maximum && ClampToRange)
        {
            se.NewValue = _maximum;
        }
        // Handlers may rewrite se.NewValue; callers copy it into Value afterwards. Reading the
        // list once into a local keeps a concurrent unsubscribe from nulling it between the check
        // and the call.
        ScrollEventHandler Scrollhandler = _scrollHandlerList;
        if (Scrollhandler != null)
        {
            Scrollhandler(this, se);
            // A NewValue lowered below Minimum by a handler is raised back to it.
            if (se.NewValue < _minimum && ClampToRange)
            {
                se.NewValue = _minimum;
            }
        }
    }

    protected virtual void OnValueChanged(EventArgs e)
    {
        EventHandler Valuehandler = _valueChangedHandlerList;
        if (Valuehandler != null)
        {
            Valuehandler(this, e);
        }
    }
    #endregion

    /// <summary>
    /// Get the bounds of the thumb.
    /// </summary>
    internal Rectangle GetThumbBounds()
    {
        // Returns the rectangle of the first thumb found in collection order: for a combo thumb
        // its inner ScrollThumb, otherwise a plain FpScrollBarThumb. Empty when the collection
        // holds neither; the layout is brought up to date only when a thumb is found.
        foreach (FpScrollBarButton button in _buttonsCollection)
        {
            FpScrollBarComboThumb comboBtn = button as FpScrollBarComboThumb;
            if (comboBtn != null)
            {
                SetupShapes();
                return _shapes.GetButtonRect(comboBtn.ScrollThumb);
            }
            if (button is FpScrollBarThumb)
            {
                SetupShapes();
                return _shapes.GetButtonRect(button);
            }
        }
        return Rectangle.Empty;
    }

    #region UI relative
    /// <summary>
    /// Draw the buttons, tracks and thumb of the scroll bar.
    /// </summary>
    internal void DrawScrollBar(PaintEventArgs e)
    {
        // Without a custom renderer the shared default renderer is used; its VisualStylesSupported
        // flag is set from VisualStyle on every paint, so each scroll bar drawing with it applies
        // its own setting just before drawing.
        IScrollBarRenderer renderer = Renderer;
        if (renderer == null)
        {
            renderer = DefaultScrollBarRenderer.Default;
        }
        if (renderer is DefaultScrollBarRenderer)
        {
            ((DefaultScrollBarRenderer)renderer).VisualStylesSupported = VisualStyle == FarPoint.Win.VisualStyles.Auto || VisualStyle == FarPoint.Win.VisualStyles.On;
        }
        // The Graphics state is saved here and restored at the end so a clip or transform left by
        // a renderer does not reach later painting.
        GraphicsState state = e.Graphics.Save();
        SetupShapes();
        if (_shapes != null)
        {
            // Buttons are drawn in collection order, so a later button paints over an earlier one.
            // The type tests run in the order below and a button is drawn by the first branch it
            // matches; anything unmatched goes to DrawCustomButton.
            foreach (FpScrollBarButton button in this._buttonsCollection)
            {
                if (button is FpScrollBarButtonBackwardLine ||
                    button is FpScrollBarButtonForwardLine ||
                    button is FpScrollBarButtonBackwardPage ||
                    button is FpScrollBarButtonForwardPage ||
                    button is FpScrollBarButtonBackwardHome ||
                    button is FpScrollBarButtonForwardEnd)
                {
                    Rectangle rect = this._shapes.GetButtonRect(button);
                    // IsPointInScrollRect skips parts with no area or with negative coordinates,
                    // such as a thumb whose length ThumbSize set to 0.
                    if (IsPointInScrollRect(rect))
                        renderer.DrawArrowButton(e.Graphics, rect, button);
                }
                else if (button is FpScrollBarComboThumb)
                {
                    FpScrollBarComboThumb comboBtn = button as FpScrollBarComboThumb;
                    Rectangle rect = Rectangle.Empty;
                    switch (Orientation)
                    {
                        case ScrollOrientation.HorizontalScroll:

                            // Both track halves are painted before the thumb so the thumb sits on
                            // top; the gripper is drawn last, inside the thumb rectangle.
                            rect = this._shapes.GetButtonRect(comboBtn.ScrollTrackBackward);
                            if (IsPointInScrollRect(rect))
                                renderer.DrawLeftHorizontalTrack(e.Graphics, rect, comboBtn.ScrollTrackBackward);

                            rect = this._shapes.GetButtonRect(comboBtn.ScrollTrackForward);
                            if (IsPointInScrollRect(rect))
                                renderer.DrawRightHorizontalTrack(e.Graphics, rect, comboBtn.ScrollTrackForward);

                            rect = this._shapes.GetButtonRect(comboBtn.ScrollThumb);
                            // A thumb that cannot be drawn ends this case, so its gripper is
                            // skipped too.
                            if (!IsPointInScrollRect(rect))
                                break;
                            renderer.DrawHorizontalThumb(e.Graphics, rect, comboBtn.ScrollThumb);

                            if (comboBtn.ScrollThumb.ScrollGripper != null)
                                renderer.DrawHorizontalThumbGrip(e.Graphics, rect, comboBtn.ScrollThumb.ScrollGripper);
                            break;

                        case ScrollOrientation.VerticalScroll:
                            rect = this._shapes.GetButtonRect(comboBtn.ScrollTrackBackward);
                            if (IsPointInScrollRect(rect))
                                renderer.DrawUpperVerticalTrack(e.Graphics, rect, comboBtn.ScrollTrackBackward);

                            rect = this._shapes.GetButtonRect(comboBtn.ScrollTrackForward);
                            if (IsPointInScrollRect(rect))
                                renderer.DrawLowerVerticalTrack(e.Graphics, rect, comboBtn.ScrollTrackForward);

                            rect = this._shapes.GetButtonRect(comboBtn.ScrollThumb);
                            if (!IsPointInScrollRect(rect))
                                break;
                            renderer.DrawVerticalThumb(e.Graphics, rect, comboBtn.ScrollThumb);

                            if (comboBtn.ScrollThumb.ScrollGripper != null)
                                renderer.DrawVerticalThumbGrip(e.Graphics, rect, comboBtn.ScrollThumb.ScrollGripper);
                            break;
                    }
                }
                else if (button is FpScrollBarTrackBackward)
                {
                    // A standalone backward track uses the left or upper track method depending on
                    // Orientation; the forward case below mirrors it with the right or lower
                    // method.
                    Rectangle rect = _shapes.GetButtonRect(button);

                    if (IsPointInScrollRect(rect))
                    {
                        if (Orientation == ScrollOrientation.HorizontalScroll)
                            renderer.DrawLeftHorizontalTrack(e.Graphics, rect, button);
                        else
                            renderer.DrawUpperVerticalTrack(e.Graphics, rect, button);
                    }
                }
                else if (button is FpScrollBarTrackForward)
                {
                    Rectangle rect = _shapes.GetButtonRect(button);

                    if (IsPointInScrollRect(rect))
                    {
                        if (Orientation == ScrollOrientation.HorizontalScroll)
                            renderer.DrawRightHorizontalTrack(e.Graphics, rect, button);
                        else
                            renderer.DrawLowerVerticalTrack(e.Graphics, rect, button);
                    }
                }
                else if (button is FpScrollBarThumb)
                {
                    FpScrollBarThumb thumb = button as FpScrollBarThumb;
                    Rectangle rect = _shapes.GetButtonRect(thumb);
                    if (IsPointInScrollRect(rect))
                    {
                        if (Orientation == ScrollOrientation.HorizontalScroll)
                        {
                            renderer.DrawHorizontalThumb(e.Graphics, rect, thumb);
                            // The gripper is drawn into the same rectangle as its thumb.
                            if (thumb.ScrollGripper != null)
                                renderer.DrawHorizontalThumbGrip(e.Graphics, rect, thumb.ScrollGripper);
                        }
                        else
                        {
                            renderer.DrawVerticalThumb(e.Graphics, rect, thumb);
                            if (thumb.ScrollGripper != null)
                                renderer.DrawVerticalThumbGrip(e.Graphics, rect, thumb.ScrollGripper);
                        }
                    }
                }
                else if (button is FpScrollBarGripper)
                {
                    Rectangle rect = _shapes.GetButtonRect(button);
                    if (IsPointInScrollRect(rect))
                    {
                        if (Orientation == ScrollOrientation.HorizontalScroll)
                            renderer.DrawHorizontalThumbGrip(e.Graphics, rect, button);
                        else
                            renderer.DrawVerticalThumbGrip(e.Graphics, rect, button);
                    }
                }
                else
                {
                    Rectangle rect = _shapes.GetButtonRect(button);
                    if (IsPointInScrollRect(rect))
                        renderer.DrawCustomButton(e.Graphics, rect, button);
                }
            }
        }
        e.Graphics.Restore(state);
    }
    #endregion

    /// <summary>
    /// Drop the current layout so that it is calculated again.
    /// </summary>
    internal void ResetLayout(EventArgs e)
    {
        // Setting Layout to null clears the current shapes; the next hit test, paint or
        // invalidation builds a new layout from LayoutBounds.
        Layout = null;
    }

    internal virtual bool IsNormalDirection {
        // When an override returns false, button and track steps, key steps and Home/End are
        // inverted, and horizontal drags and horizontal PointToValue measure from the right;
        // vertical drags and vertical PointToValue do not consult it.
        get { return true; }
    }

    internal virtual bool IsMouseDown {
        get { return _mouseDown; }
        set { _mouseDown = value; }
    }

    internal void RefreshButtons(EventArgs e)
    {
        // Requests a repaint of each button rectangle in the collection; nothing is redrawn unless
        // InvalidateArea is overridden.
        foreach (FpScrollBarButton b in this._buttonsCollection)
        {
            InvalidateButton(b);
        }
    }

    #region Mouse Status
    /// <summary>
    /// When the mouse moves, process the state changes of scroll buttons and thumb.
    /// </summary>
    /// <param name="args">Parameter of the mouse event</param>
    internal void HandleMouseMove(MouseEventArgs args)
    {

        // Move messages at an unchanged position are ignored, so the state changes and drag step
        // below run once per actual movement.
        if (this._lastMouseStatus.X == args.X && this._lastMouseStatus.Y == args.Y) return;
        this._lastMouseStatus.X = args.X;
        this._lastMouseStatus.Y = args.Y;

        //Find current state's button
        FpScrollBarButton currentStates = HitTest(args.X, args.Y);

        // Three exclusive cases follow. First: a button is held and the mouse is no longer on the
        // hovered button. The hovered button returns to Normal, a pressed thumb is shown Pressed
        // and the repeat timer stops; _mouseOverButton is not updated, so coming back onto it
        // takes the second case.
        if ((this._mouseOverButton != currentStates) && (this.IsMouseDown))
        {
            //Shift source to normal 
            if ((this._mouseOverButton != null) && (this._mouseOverButton.State != ScrollBarState.Normal))
            {
                this._mouseOverButton.State = ScrollBarState.Normal;
                InvalidateButton(this._mouseOverButton);
            }

            if ((this._mouseDownButton is FpScrollBarThumb) && (this._mouseDownButton.State != ScrollBarState.Pressed))
            {
                this._mouseDownButton.State = ScrollBarState.Pressed;
                InvalidateButton(this._mouseDownButton);
            }

            //stop timer, kill repeating-scroll behavior
            this._timer.Stop();
        }

            //Mouse over the same instance
        else if ((currentStates != null) && (currentStates == this._mouseOverButton) && (this.IsMouseDown))
        {
            // Second case: a button is held and the mouse is on the hovered button. On a track the
            // stop point follows the mouse, so repeating now ends at the new position.
            if (currentStates is FpScrollBarTrack)
            {
                this._startPoint.X = args.X;
                this._startPoint.Y = args.Y;
            }

            if (currentStates.State != ScrollBarState.Pressed)
            {
                currentStates.State = ScrollBarState.Pressed;
                InvalidateButton(currentStates);
            }

            // Returning onto an arrow or track resumes repeating at the timer's current interval;
            // a thumb does not repeat, it drags.
            if (!(currentStates is FpScrollBarThumb))
            {
                this._timer.Start();
            }
        }

        //Mouse over different instance and not pressed
        else if ((this._mouseOverButton != currentStates) && (currentStates != null) && (!this.IsMouseDown))
        {

            // Third case: no button is held and the mouse enters a different button. Tracks are
            // not highlighted; other buttons become Hot and the previous one Normal. Moving onto
            // empty space matches no case, so the last hovered button keeps its state until mouse
            // leave or another button.
            if (!(currentStates is FpScrollBarTrack))
            {
                currentStates.State = ScrollBarState.Hot;
                InvalidateButton(currentStates);
            }

            if (this._mouseOverButton != null)
            {
                this._mouseOverButton.State = ScrollBarState.Normal;
                InvalidateButton(this._mouseOverButton);
            }
            this._mouseOverButton = currentStates;
        }


        // Move the thumb while it is dragged.
        if (ComboDragging &&
            (ComboThumb.ScrollTrackBackward != null) &&
            (ComboThumb.ScrollTrackForward != null) &&
            (this._mouseDownButton != null) &&
            (this._mouseDownButton.Parent is FpScrollBarComboThumb))
        {
            // Dragging requires both track halves of the combo thumb and a pressed part belonging
            // to it. From the first drag move on, SetupShapes recalculates the layout on every
            // call.
            this.ComboDragActive = true;
            // The value before this move; a Scroll event is raised only if the rounded position
            // ends up different from it.
            int lastOffsetX = this.Value;
            int newOffsetX = this.Value;

            // old location of the thumb
            double lastOffsetPos = DragPosition;

            if (this.IsHorizontal)
            {
                if (IsNormalDirection)
                {
                    // The new position is the value at drag start plus the whole pixel distance
                    // converted to value units, so rounding errors do not accumulate across moves.
                    // For example, with 0..99, a large change of 10, a 200-pixel track and a
                    // 20-pixel thumb, 45 pixels convert to 90 * 45 / 180 = 22.5; from an origin of
                    // 30 the position is 52.5.
                    DragPosition = this._dragOrigin + this.PixelToValueDelta(args.X - this.DragStartPoint.X);
                }
                else
                {
                    // In reversed direction a move to the left increases the value.
                    DragPosition = this._dragOrigin + this.PixelToValueDelta(this.DragStartPoint.X - args.X);
                }
            }
            else
            {
                // Vertical drags always increase the value downward; IsNormalDirection is not
                // consulted.
                DragPosition = this._dragOrigin + this.PixelToValueDelta(args.Y - this.DragStartPoint.Y);
            }
            // The fractional position is kept within Minimum and GetMaxScrollValue, so the thumb
            // cannot be dragged past either end.
            if (DragPosition < _minimum)
            {
                DragPosition = _minimum;
            }
            else if (DragPosition > this.GetMaxScrollValue())
            {
                DragPosition = this.GetMaxScrollValue();
            }
            // The whole scroll area is repainted whenever the fractional position changed, even if
            // the integer value did not.
            if (lastOffsetPos != DragPosition)
            {
                InvalidateArea(this.ScrollArea);
            }

            // Rounded to the nearest integer: 52.5 + 0.5 truncates to 53. If the result equals the
            // current Value, newOffsetX keeps that value and no event is raised.
            if ((int)(DragPosition + 0.5) != Value)
            {
                newOffsetX = (int)(DragPosition + 0.5);
            }

            //fix the last value
            if (newOffsetX >= this.GetMaxScrollValue())
            {
                // Reaching or passing the last thumb position snaps to Maximum - LargeChange + 1,
                // the same number as GetMaxScrollValue, since the stored large change never
                // exceeds the range size.
                newOffsetX = Maximum - this.LargeChange + 1;
            }
            newOffsetX = ClampValue(newOffsetX);

            if (lastOffsetX != newOffsetX)
            {
                ScrollEventArgs se = new ScrollEventArgs
                    (ScrollEventType.ThumbTrack, lastOffsetX, newOffsetX, Orientation);
                // ThumbTrack events carry the value before this move as OldValue; the assignment
                // raises ValueChanged only if the handlers left NewValue different from Value.
                if (se.NewValue >= Minimum)
                {
                    OnScroll(se);
                    Value = se.NewValue;
                }
            }
        }
    }

    /// <summary>
    /// Ensure the given value is between the Minimum and the highest value the thumb can take.
    /// </summary>
    /// <param name="value">The value waits to fixing up.</param>
    /// <returns>a fine value ralated with the Maximum and the Minimum.</returns>
    internal int ClampValue(int value)
    {
        // The upper bound is the last thumb position, not Maximum: with 0..99 and a large change
        // of 10, 120 becomes 90 and -5 becomes 0. Because the stored large change is at most
        // Maximum - Minimum + 1, that bound is never below Minimum.
        return Math.Min(Math.Max(value, _minimum), (_maximum - _largeChange + 1));
    }
    #endregion

    #region MouseLeave
    /// <summary>
    /// When the mouse leaves, reset the button states and stop repeating.
    /// </summary>
    /// <param name="args">Parameter of the event</param>
    internal void HandleMouseLeave(EventArgs args)
    {
        // Mouse leave ends hover and any press: the hovered button returns to Normal,
        // ReleaseMouseDownButton stops repeating or ends a thumb drag, and all buttons are
        // repainted. Unlike mouse up, no EndScroll or ThumbPosition event is raised.
        if (this._mouseOverButton != null)
        {
            this._mouseOverButton.State = ScrollBarState.Normal;
            InvalidateButton(this._mouseOverButton);
            this._mouseOverButton = null;
        }

        ReleaseMouseDownButton();

        //Repaint all the buttons and thumb.
        foreach (FpScrollBarButton b in this._buttonsCollection)
        {
            InvalidateButton(b);
        }
    }

    #endregion

    internal virtual bool IsOverscrollAllowed()
    {
        // Base policy: a forward button step that reaches the last thumb position is reported as a
        // jump to Maximum. An override returning true keeps the ordinary step instead.
        return false;
    }

    #region MouseDown
    /// <summary>
    /// Process when the mouse click on the scroll bar.
    /// </summary>
    /// <param name="args">Parameter of the mouse event</param>
    internal void HandleMouseDown(MouseEventArgs args)
    {
        // Only the left button starts a press; any press without it clears IsMouseDown and leaves
        // the previous pressed button untouched.
        if ((args.Button & MouseButtons.Left) == 0)
        {
            this.IsMouseDown = false;
            return;
        }

        //Find current mouse down button
        this._mouseDownButton = HitTest(args.X, args.Y);

        // A press on empty space does nothing, and IsMouseDown keeps its previous value.
        if (this._mouseDownButton == null)
            return;

        int oldValue = Value;
        int newValue = Value;

        // A thumb is not shown as Pressed here; HandleMouseMove marks it once the mouse leaves the
        // hovered button while held.
        if (!(this._mouseDownButton is FpScrollBarThumb))
        {
            this._mouseDownButton.State = ScrollBarState.Pressed;
            InvalidateButton(this._mouseDownButton);
        }

        this.IsMouseDown = true;
        // Busy is true for the rest of this method and restored in the finally block, so nested
        // calls can tell a press is being processed. A handler that calls EndBusy clears it, which
        // keeps auto-repeat from starting for this press.
        bool save = this.Busy;
        this.Busy = true;
        try
        {
            //Process mouse down on the thumb.
            if (this._mouseDownButton is FpScrollBarThumb && this._mouseDownButton.Parent is FpScrollBarComboThumb)
            {
                // Begins a thumb drag. The origin is capped at GetMaxScrollValue because Value may
                // sit above it, for example after the End key set it to Maximum; the drag then
                // starts from the last thumb position.
                ComboDragging = true;
                _dragOrigin = (Value > this.GetMaxScrollValue()) ? this.GetMaxScrollValue() : Value;

                this.DragStartPoint.X = args.X;
                this.DragStartPoint.Y = args.Y;

                // Raise the begin scroll event
                ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.ThumbTrack, Value, Value, Orientation);
                // A ThumbTrack event with equal old and new values announces the start of the
                // drag; NewValue changes made by handlers here are not applied.
                OnScroll(se);

                return;
            }

            //Process MouseDown on the TackBarBackward and TackBarForward.
            if (this._mouseDownButton is FpScrollBarTrack)
            {
                // Raises ButtonClick; a handler that sets Handled cancels the built-in step and
                // the repeat.
                if (!ChangeState(this._mouseDownButton))
                    return;

                this._startPoint.X = args.X;
                this._startPoint.Y = args.Y;

                // The value at the pressed point, mapping the full track onto Minimum..Maximum. It
                // decides below whether holding the track should repeat, and OnRepeatTick uses the
                // same point as its stop target.
                double value = PointToValue(new Point(this._startPoint.X, this._startPoint.Y));
                bool hit = false;

                FpScrollBarTrack button = this._mouseDownButton as FpScrollBarTrack;
                int num = 0, offset = 0;
                ScrollEventArgs se = null;
                switch (button.ChangeType)
                {
                    case ChangeType.SmallChange:
                    case ChangeType.LargeChange:
                        // The track's ChangeType picks a line or page step and its ChangeValue
                        // multiplies it; a ChangeValue of 1 is reported as an increment, any other
                        // value as a decrement.
                        num = button.ChangeType == ChangeType.SmallChange ? SmallChange : LargeChange;
                        offset = num * button.ChangeValue;
                        if (IsNormalDirection)
                        {
                            newValue = ClampValue(oldValue + offset);

                            if (button.ChangeType == ChangeType.SmallChange)
                                se = new ScrollEventArgs((button.ChangeValue == 1) ? ScrollEventType.SmallIncrement : ScrollEventType.SmallDecrement, oldValue, newValue, Orientation);
                            else
                                se = new ScrollEventArgs((button.ChangeValue == 1) ? ScrollEventType.LargeIncrement : ScrollEventType.LargeDecrement, oldValue, newValue, Orientation);

                            // Repeating is armed only while the thumb lies on the side away from
                            // the pressed point: for a ChangeValue of 1, Value below the pressed
                            // value; otherwise Value above it. When a combo thumb part is missing
                            // or the track's parent is an FpScrollBar, the test always passes.
                            if (button.ChangeValue == 1 ? (Value < value || ComboThumb.ScrollTrackBackward == null || ComboThumb.ScrollThumb == null || button.Parent is FpScrollBar) : (Value > value || ComboThumb.ScrollTrackForward == null || ComboThumb.ScrollThumb == null || button.Parent is FpScrollBar))
                            {
                                hit = true;
                            }
                        }
                        else
                        {
                            // Reversed direction subtracts the offset, swaps the increment and
                            // decrement event types and mirrors the repeat test.
                            newValue = ClampValue(oldValue - offset);

                            if (button.ChangeType == ChangeType.SmallChange)
                                se = new ScrollEventArgs((button.ChangeValue == 1) ? ScrollEventType.SmallDecrement : ScrollEventType.SmallIncrement, oldValue, newValue, Orientation);
                            else
                                se = new ScrollEventArgs((button.ChangeValue == 1) ? ScrollEventType.LargeDecrement : ScrollEventType.LargeIncrement, oldValue, newValue, Orientation);

                            if (button.ChangeValue == 1 ? (Value > value || ComboThumb.ScrollTrackBackward == null || ComboThumb.ScrollThumb == null || button.Parent is FpScrollBar) : (Value < value || ComboThumb.ScrollTrackForward == null || ComboThumb.ScrollThumb == null || button.Parent is FpScrollBar))
                            {
                                hit = true;
                            }
                        }
                        break;

                    // Home and End jump to Minimum and Maximum, swapped in reversed direction; End
                    // is not held to GetMaxScrollValue here, only to Maximum by OnScroll while
                    // clamping is on.
                    case ChangeType.MoveToHome:
                        if (IsNormalDirection)
                        {
                            newValue = _minimum;
                            se = new ScrollEventArgs(ScrollEventType.First, oldValue, newValue, Orientation);
                        }
                        else
                        {
                            newValue = Maximum;
                            se = new ScrollEventArgs(ScrollEventType.Last, oldValue, newValue, Orientation);
                        }
                        break;

                    case ChangeType.MoveToEnd:
                        if (IsNormalDirection)
                        {
                            newValue = _maximum;
                            se = new ScrollEventArgs(ScrollEventType.Last, oldValue, newValue, Orientation);
                        }
                        else
                        {
                            newValue = Minimum;
                            se = new ScrollEventArgs(ScrollEventType.First, oldValue, newValue, Orientation);
                        }
                        break;
                }

                // raise the scroll event if neccessory
                if (se != null)
                {
                    // Scroll is raised before Value changes, and whatever NewValue the handlers
                    // leave is applied.
                    OnScroll(se);
                    Value = se.NewValue;
                }

                // keep scrolling while the track is held down
                if (hit && this.Busy)
                {
                    // The first repeat waits the system double-click time, or 500 ms if that reads
                    // as zero or less; _timerDelayFinished tells the first tick to switch to the
                    // fast rate.
                    this._timer.Interval = SystemInformation.DoubleClickTime > 0 ? SystemInformation.DoubleClickTime : 500;
                    _timerDelayFinished = true;
                    this._timer.Start();
                    return;
                }
                if (this._mouseDownButton != null)
                {
                    // With no repeat armed, the track returns to Normal at once.
                    this._mouseDownButton.State = ScrollBarState.Normal;
                    InvalidateButton(this._mouseDownButton);
                    return;
                }
            }
            else if (this._mouseDownButton != null)
            {
                // Buttons other than tracks: ButtonClick may cancel, then the step uses the stored
                // _largeChange and _smallChange fields rather than the LargeChange and SmallChange
                // properties.
                if (!ChangeState(this._mouseDownButton))
                    return;

                FpScrollBarButton button = this._mouseDownButton;
                int num = 0, offset = 0;
                ScrollEventArgs newValueArg = null;
                switch (button.ChangeType)
                {
                    case ChangeType.LargeChange:

                        num = _largeChange;
                        offset = num * button.ChangeValue;
                        if (IsNormalDirection)
                        {
                            newValue = ClampValue(oldValue + offset);
                            newValueArg = new ScrollEventArgs(button.ChangeValue == 1 ? ScrollEventType.LargeIncrement : ScrollEventType.LargeDecrement, oldValue, newValue, Orientation);
                        }
                        else
                        {
                            newValue = ClampValue(oldValue - offset);
                            newValueArg = new ScrollEventArgs(button.ChangeValue == 1 ? ScrollEventType.LargeDecrement : ScrollEventType.LargeIncrement, oldValue, newValue, Orientation);
                        }
                        break;

                    case ChangeType.SmallChange:

                        num = _smallChange;
                        offset = num * button.ChangeValue;

                        if (IsNormalDirection)
                        {
                            newValue = ClampValue(oldValue + offset);
                            newValueArg = new ScrollEventArgs(button.ChangeValue == 1 ? ScrollEventType.SmallIncrement : ScrollEventType.SmallDecrement, oldValue, newValue, Orientation);
                        }
                        else
                        {
                            newValue = ClampValue(oldValue - offset);
                            newValueArg = new ScrollEventArgs(button.ChangeValue == 1 ? ScrollEventType.SmallDecrement : ScrollEventType.SmallIncrement, oldValue, newValue, Orientation);
                        }
                        break;

                    case ChangeType.MoveToHome:
                        offset = _minimum;

                        if (IsNormalDirection)
                        {
                            // ClampValue(Minimum) is Minimum itself; MoveToEnd below clamps
                            // Maximum to GetMaxScrollValue, while the reversed branches jump to
                            // Maximum or Minimum unclamped.
                            newValue = ClampValue(offset);
                            newValueArg = new ScrollEventArgs(ScrollEventType.First, oldValue, newValue, Orientation);
                        }
                        else
                        {
                            newValue = Maximum;
                            newValueArg = new ScrollEventArgs(ScrollEventType.Last, oldValue, newValue, Orientation);
                        }
                        break;
                    case ChangeType.MoveToEnd:
                        offset = _maximum;

                        if (IsNormalDirection)
                        {
                            newValue = ClampValue(offset);
                            newValueArg = new ScrollEventArgs(ScrollEventType.Last, oldValue, newValue, Orientation);
                        }
                        else
                        {
                            newValue = Minimum;
                            newValueArg = new ScrollEventArgs(ScrollEventType.First, oldValue, newValue, Orientation);
                        }
                        break;
                }

                if (newValueArg != null)
                {
                    // A forward step that lands on or beyond the last thumb position is replaced
                    // by a Last event with Maximum as NewValue, unless overscroll is allowed or
                    // clamping is off. For example, with 0..99 and a large change of 10, a line
                    // step from 89 lands on 90, is reported as Last with 99, and Value becomes 99.
                    if (newValueArg.NewValue >= GetMaxScrollValue()
                        && newValueArg.NewValue > newValueArg.OldValue)
                    {
                        if ((!this.IsOverscrollAllowed()) && ClampToRange)
                        {
                            ScrollEventArgs tempEventArgs = new ScrollEventArgs(ScrollEventType.Last, oldValue, _maximum, Orientation);
                            OnScroll(tempEventArgs);
                            Value = tempEventArgs.NewValue;
                        }
                        else
                        {
                            OnScroll(newValueArg);
                            Value = newValueArg.NewValue;
                        }
                    }
                    else
                    {
                        OnScroll(newValueArg);
                        Value = newValueArg.NewValue;
                    }
                }

                // keep scrolling while the button is held down
                if (this.Busy)
                {
                    // Any non-track button repeats while held, provided no handler cleared Busy;
                    // the delay logic matches the track case.
                    this._timer.Interval = SystemInformation.DoubleClickTime > 0 ? SystemInformation.DoubleClickTime : 500;
                    _timerDelayFinished = true;
                    this._timer.Start();
                    return;
                }
            }
            else
            {
                ChangeState(this._mouseDownButton);
            }
        }
        finally
        {
            // Restores the caller's Busy value on every exit path, including the early returns
            // above and exceptions from handlers or the Value setter.
            this.Busy = save;
        }
    }
    #endregion

    private void ReleaseMouseDownButton()
    {
        // Used by mouse leave; does nothing when no press is active and raises no events.
        if (this._mouseDownButton != null)
        {
            // Arrows and tracks stop repeating; a combo thumb drag ends and its layout is
            // discarded so the thumb is laid out again from Value.
            if (!(this._mouseDownButton is FpScrollBarThumb))
            {
                this._timer.Stop();
            }
            else if (this._mouseDownButton.Parent is FpScrollBarComboThumb)
            {
                Layout = null;
                ComboDragging = false;
                this.ComboDragActive = false;
            }
            this._mouseDownButton = null;
        }
    }

    #region MouseUp
    /// <summary>
    /// When the mouse is released, reset the pressed button and finish the scroll.
    /// </summary>
    /// <param name="args">Parameter of the mouse event</param>
    internal void HandleMouseUp(MouseEventArgs args)
    {
        // A right-button release records its point and the button under it for the context menu,
        // then falls through to the common release logic below.
        if (args.Button == MouseButtons.Right)
        {
            this._rightClickPoint.X = args.X;
            this._rightClickPoint.Y = args.Y;
            this._rightClickButton = HitTest(args.X, args.Y);
        }
        if (this._mouseDownButton != null)
        {
            // Arrows and tracks return to Normal and stop repeating.
            if (!(this._mouseDownButton is FpScrollBarThumb))
            {
                this._mouseDownButton.State = ScrollBarState.Normal;
                InvalidateButton(this._mouseDownButton);
                this._timer.Stop();
            }
            else
            {
                // A released thumb becomes Hot rather than Normal.
                this._mouseDownButton.State = ScrollBarState.Hot;
                if (this._mouseDownButton.Parent is FpScrollBarComboThumb)
                {
                    // Ends a combo thumb drag: the fractional position snaps to the integer Value,
                    // the layout is rebuilt and repainted, and a ThumbPosition event with OldValue
                    // -1 reports the final value. A handler may change NewValue; a negative result
                    // is ignored and Value is kept.
                    DragPosition = Value;
                    Layout = null;
                    InvalidateArea(ScrollArea);
                    ComboDragging = false;
                    this.ComboDragActive = false;
                    ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.ThumbPosition, -1, Value, Orientation);
                    OnScroll(se);
                    if (se.NewValue >= 0)
                    {
                        Value = se.NewValue;
                    }
                }
            }
            this._mouseDownButton = null;
            // Every release of a pressed button ends with an EndScroll event carrying the final
            // Value as both old and new value.
            OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, Value, Value, Orientation));
        }
    }
    #endregion

    /// <summary>
    /// Does nothing in this class; every repaint request here funnels into it, so an override
    /// decides how a rectangle is actually redrawn.
    /// </summary>
    internal virtual void InvalidateArea(Rectangle rectangle) {
    }

    internal virtual bool IsRepeatDisabled {
        // When an override returns true, the next repeat tick stops the timer without scrolling.
        get { return false; }
    }

    /// <summary>
    /// Repeat the scroll while a button or the track is held down.
    /// </summary>
    /// <param name="sender">Object that generates the timer event</param>
    /// <param name="args">Parameter of the timer event</param>
    protected void OnRepeatTick(Object sender, EventArgs args)
    {

        if (IsRepeatDisabled)
        {
            this._timer.Stop();
            return;
        }

        // A tick arriving after the press ended just stops the timer.
        if (this._mouseDownButton == null)
        {
            this._timer.Stop();
            return;
        }

        // First tick after the initial hold delay: restarting applies the fast interval to the
        // following ticks, and this tick still scrolls.
        if (_timerDelayFinished)
        {
            _timerDelayFinished = false;
            this._timer.Stop();
            this._timer.Interval = _ScrollRepeatRate;
            this._timer.Start();
        }

        int oldValue = Value;
        int newValue = Value;

        if (this._mouseDownButton is FpScrollBarTrack)
        {
            // Target value at the pressed point, or the last point where the mouse moved on the
            // pressed track; the track repeats until the thumb reaches it.
            double value = PointToValue(new Point(this._startPoint.X, this._startPoint.Y));

            FpScrollBarTrack button = this._mouseDownButton as FpScrollBarTrack;
            int newLarge = 0, offset = 0;

            // Only page-stepping tracks repeat; a track with any other ChangeType does nothing on
            // ticks.
            if (button.ChangeType == ChangeType.LargeChange)
            {
                if (IsNormalDirection)
                {
                    newLarge = LargeChange;
                    offset = newLarge * button.ChangeValue;

                    // Normal direction, backward track: the step is applied first, then the timer
                    // stops once the new value is no longer above the target. With a ChangeValue
                    // of -1 and LargeChange 10, from 90 with the target at 35 the values are 80,
                    // 70, 60, 50, 40 and finally 30, which ends the repeat, so the last step
                    // passes the target.
                    if (button is FpScrollBarTrackBackward)
                    {
                        newValue = ClampValue(oldValue + offset);
                        ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.LargeDecrement, oldValue, newValue, Orientation);
                        OnScroll(se);

                        if (se.NewValue > value || ComboThumb.ScrollTrackForward == null || ComboThumb.ScrollThumb == null || button.Parent is FpScrollBar)
                        {
                            Value = se.NewValue;
                        }
                        else
                        {
                            this._mouseDownButton.State = ScrollBarState.Normal;
                            InvalidateButton(this._mouseDownButton);
                            Value = se.NewValue;
                            this._timer.Stop();
                        }
                    }
                    else if (button is FpScrollBarTrackForward)
                    {
                        // Forward track: a step is taken only while it stays below the target.
                        // With a ChangeValue of 1, LargeChange 10 and the target at 35, from 0 the
                        // values are 10, 20, 30; the step to 40 is not taken and the repeat ends
                        // short of the target.
                        if (oldValue + offset < value || ComboThumb.ScrollTrackBackward == null || ComboThumb.ScrollThumb == null || button.Parent is FpScrollBar)
                        {
                            newValue = ClampValue(oldValue + offset);

                            ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.LargeIncrement, oldValue, newValue, Orientation);
                            OnScroll(se);
                            Value = se.NewValue;
                        }
                        else
                        {
                            this._mouseDownButton.State = ScrollBarState.Normal;
                            // Stopping here repaints the whole scroll area instead of just the
                            // track.
                            InvalidateArea(this.ScrollArea);
                            this._timer.Stop();
                        }
                    }
                }
                else
                {
                    // Reversed direction negates the offset, so the forward track takes the
                    // decrementing role and the backward track the incrementing one, with the same
                    // stop tests.
                    newLarge = LargeChange;
                    offset = -(newLarge * button.ChangeValue);

                    if (button is FpScrollBarTrackForward)
                    {
                        newValue = ClampValue(oldValue + offset);
                        ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.LargeDecrement, oldValue, newValue, Orientation);
                        OnScroll(se);

                        if (se.NewValue > value || ComboThumb.ScrollTrackBackward == null || ComboThumb.ScrollThumb == null || button.Parent is FpScrollBar)
                        {
                            Value = se.NewValue;
                        }
                        else
                        {
                            this._mouseDownButton.State = ScrollBarState.Normal;
                            InvalidateButton(this._mouseDownButton);
                            Value = se.NewValue;
                            this._timer.Stop();
                        }
                    }
                    else if (button is FpScrollBarTrackBackward)
                    {
                        if (oldValue + offset < value || ComboThumb.ScrollTrackForward == null || ComboThumb.ScrollThumb == null || button.Parent is FpScrollBar)
                        {
                            newValue = ClampValue(oldValue + offset);

                            ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.LargeIncrement, oldValue, newValue, Orientation);
                            OnScroll(se);
                            Value = se.NewValue;
                        }
                        else
                        {
                            this._mouseDownButton.State = ScrollBarState.Normal;
                            InvalidateButton(this._mouseDownButton);
                            InvalidateArea(this.ScrollArea);
                            this._timer.Stop();
                        }
                    }
                }
            }
        }
        else
        {
            // Non-track buttons repeat their step on every tick with the same rules as the first
            // step in HandleMouseDown, except that reaching the last thumb position is not turned
            // into a jump to Maximum.
            if (this._mouseDownButton != null)
            {
                FpScrollBarButton button = this._mouseDownButton;
                int num = 0, offset = 0;
                ScrollEventArgs se;

                switch (button.ChangeType)
                {
                    case ChangeType.LargeChange:
                        num = _largeChange;
                        offset = num * button.ChangeValue;

                        if (IsNormalDirection)
                        {
                            newValue = ClampValue(oldValue + offset);
                            se = new ScrollEventArgs(button.ChangeValue == 1 ? ScrollEventType.LargeIncrement : ScrollEventType.LargeDecrement, oldValue, newValue, Orientation);
                            OnScroll(se);
                            Value = se.NewValue;
                        }
                        else
                        {
                            newValue = ClampValue(oldValue - offset);
                            se = new ScrollEventArgs(button.ChangeValue == 1 ? ScrollEventType.LargeDecrement : ScrollEventType.LargeIncrement, oldValue, newValue, Orientation);
                            OnScroll(se);
                            Value = se.NewValue;
                        }
                        break;

                    case ChangeType.SmallChange:

                        num = _smallChange;
                        offset = num * button.ChangeValue;
                        if (IsNormalDirection)
                        {
                            // ClampValue applies the same upper limit anyway, so the value stays
                            // within Minimum..GetMaxScrollValue in both directions.
                            newValue = oldValue + offset;
                            if (ClampToRange)
                                newValue = Math.Min(newValue, (_maximum - _largeChange + 1));
                            newValue = ClampValue(newValue);

                            se = new ScrollEventArgs(button.ChangeValue == 1 ? ScrollEventType.SmallIncrement : ScrollEventType.SmallDecrement, oldValue, newValue, Orientation);
                            OnScroll(se);
                            Value = se.NewValue;
                        }
                        else
                        {
                            newValue = oldValue - offset;
                            newValue = Math.Min(newValue, (_maximum - _largeChange + 1));
                            newValue = ClampValue(newValue);

                            se = new ScrollEventArgs(button.ChangeValue == 1 ? ScrollEventType.SmallDecrement : ScrollEventType.SmallIncrement, oldValue, newValue, Orientation);
                            OnScroll(se);
                            Value = se.NewValue;
                        }
                        break;

                    case ChangeType.MoveToHome:
                        offset = _minimum;
                        if (IsNormalDirection)
                        {
                            newValue = ClampValue(offset);

                            se = new ScrollEventArgs(ScrollEventType.First, oldValue, newValue, Orientation);
                            OnScroll(se);
                            Value = se.NewValue;
                        }
                        else
                        {
                            newValue = Maximum;
                            se = new ScrollEventArgs(ScrollEventType.Last, oldValue, newValue, Orientation);
                            OnScroll(se);
                            Value = se.NewValue;
                        }
                        break;

                    case ChangeType.MoveToEnd:
                        offset = _maximum;
                        if (IsNormalDirection)
                        {
                            newValue = ClampValue(offset);
                            se = new ScrollEventArgs(ScrollEventType.Last, oldValue, newValue, Orientation);
                            OnScroll(se);
                            Value = se.NewValue;
                        }
                        else
                        {
                            newValue = Minimum;
                            se = new ScrollEventArgs(ScrollEventType.First, oldValue, newValue, Orientation);
                            OnScroll(se);
                            Value = se.NewValue;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Whether scrolled values are kept within the Minimum and the Maximum.
    /// </summary>
    internal virtual bool ClampToRange {
        // Base policy clamps; OnScroll and the overscroll test in HandleMouseDown read this.
        get { return true; }
    }

    #region Key Down

    /// <summary>
    /// Determine whether the key is a navigation key of the scroll bar.
    /// </summary>
    /// <param name="keyCode">KeyCode of the pressed key</param>
    /// <param name="isInputKey">True when the key is handled by the scroll bar</param>
    /// <returns>Return true when the key is a navigation key.</returns>
    internal bool IsNavigationKey(System.Windows.Forms.Keys keyCode, out bool isInputKey)
    {
        isInputKey = false;

        // Any key combined with Control is claimed as input but is not treated as navigation.
        if ((keyCode & Keys.Control) == Keys.Control)
        {
            isInputKey = true;
            return false;
        }
        Keys simpleKeyCode = keyCode & Keys.KeyCode;
        // Keys values from PageUp through Down are contiguous: PageUp, PageDown, End, Home, Left,
        // Up, Right and Down. Shift and Alt are stripped by the KeyCode mask, so Shift+Down still
        // counts.
        if (simpleKeyCode >= Keys.PageUp && simpleKeyCode <= Keys.Down)
        {
            isInputKey = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Move the value of the scroll bar with the pressed key.
    /// </summary>
    /// <param name="args">The key event args of the current key pressed.</param>
    internal void HandleKeyDown(KeyEventArgs args)
    {
        // The first arrow key press only highlights the first FpScrollBarThumb in the collection
        // and marks it focused; it does not scroll. Page, Home and End keys do nothing until that
        // has happened, and without such a thumb no key ever scrolls.
        if (!_thumbFocused)
        {
            if (args.KeyCode == Keys.Left || args.KeyCode == Keys.Up || args.KeyCode == Keys.Right || args.KeyCode == Keys.Down)
            {
                foreach (FpScrollBarButton b in _buttonsCollection)
                {
                    if (b is FpScrollBarThumb)
                    {
                        b.State = ScrollBarState.Hot;
                        InvalidateButton(b);
                        this._thumbFocused = true;
                        return;
                    }
                }
            }
        }
        if (!_thumbFocused)
            return;

        int oldValue = Value;
        int newValue = Value;

        // Each key raises one step event, applies NewValue, then raises EndScroll. Arrows use
        // SmallChange and page keys LargeChange, both clamped to Minimum..GetMaxScrollValue; Home
        // and End go to Minimum and Maximum without that clamp.
        if (IsNormalDirection)
        {
            if (args.KeyCode == Keys.Left || args.KeyCode == Keys.Up)
            {
                newValue = ClampValue(oldValue - SmallChange);
                ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.SmallDecrement, oldValue, newValue, Orientation);
                OnScroll(se);
                Value = se.NewValue;
                OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, Value, Value, Orientation));
            }
            else if (args.KeyCode == Keys.Right || args.KeyCode == Keys.Down)
            {
                newValue = ClampValue(oldValue + SmallChange);
                ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.SmallIncrement, oldValue, newValue, Orientation);
                OnScroll(se);
                Value = se.NewValue;
                OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, Value, Value, Orientation));
            }
            else if (args.KeyCode == Keys.PageUp)
            {
                newValue = ClampValue(oldValue - LargeChange);
                ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.LargeDecrement, oldValue, newValue, Orientation);
                OnScroll(se);
                Value = se.NewValue;
                OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, Value, Value, Orientation));
            }
            else if (args.KeyCode == Keys.PageDown)
            {
                newValue = ClampValue(oldValue + LargeChange);
                ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.LargeIncrement, oldValue, newValue, Orientation);
                OnScroll(se);
                Value = se.NewValue;
                OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, Value, Value, Orientation));
            }
            else if (args.KeyCode == Keys.Home)
            {
                newValue = Minimum;
                ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.First, oldValue, newValue, Orientation);
                OnScroll(se);
                Value = se.NewValue;
                OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, Value, Value, Orientation));
            }
            else if (args.KeyCode == Keys.End)
            {
                newValue = Maximum;
                ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.Last, oldValue, newValue, Orientation);
                OnScroll(se);
                Value = se.NewValue;
                OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, Value, Value, Orientation));
            }
        }
        else
        {
            // Reversed direction swaps every key: Left and Up increase, PageDown decreases, Home
            // goes to Maximum and End to Minimum.
            if (args.KeyCode == Keys.Left || args.KeyCode == Keys.Up)
            {
                newValue = ClampValue(oldValue + SmallChange);
                ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.SmallIncrement, oldValue, newValue, Orientation);
                OnScroll(se);
                Value = se.NewValue;
                OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, Value, Value, Orientation));
            }
            else if (args.KeyCode == Keys.Right || args.KeyCode == Keys.Down)
            {
                newValue = ClampValue(oldValue - SmallChange);
                ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.SmallDecrement, oldValue, newValue, Orientation);
                OnScroll(se);
                Value = se.NewValue;
                OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, Value, Value, Orientation));
            }
            else if (args.KeyCode == Keys.PageUp)
            {
                newValue = ClampValue(oldValue + LargeChange);
                ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.LargeIncrement, oldValue, newValue, Orientation);
                OnScroll(se);
                Value = se.NewValue;
                OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, Value, Value, Orientation));
            }
            else if (args.KeyCode == Keys.PageDown)
            {
                newValue = ClampValue(oldValue - LargeChange);
                ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.LargeDecrement, oldValue, newValue, Orientation);
                OnScroll(se);
                Value = se.NewValue;
                OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, Value, Value, Orientation));
            }
            else if (args.KeyCode == Keys.Home)
            {
                newValue = Maximum;
                ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.Last, oldValue, newValue, Orientation);
                OnScroll(se);
                Value = se.NewValue;
                OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, Value, Value, Orientation));
            }
            else if (args.KeyCode == Keys.End)
            {
                newValue = Minimum;
                ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.First, oldValue, newValue, Orientation);
                OnScroll(se);
                Value = se.NewValue;
                OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, Value, Value, Orientation));
            }
        }
    }

    #endregion

    #region fields and methods for ButtonClick event

    /// <summary>
    /// Raise the ButtonClick event.
    /// </summary>
    /// <param name="s">The clicked button.</param>
    /// <param name="e">Parameter of the button click event</param>
    public virtual void OnButtonClick(object s, FpScrollBarButtonClickEventArgs e)
    {
        // Same snapshot-then-invoke pattern as OnScroll; handlers see this scroll bar as sender,
        // not the s argument.
        FpScrollBarButtonClickEventHandler handler = _buttonClickEventHandlerList;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    /// <summary>
    /// Add a handler of the ButtonClick event.
    /// </summary>
    /// <param name="btnClickEvt">The handler.</param>
    internal void AddButtonClick(FpScrollBarButtonClickEventHandler btnClickEvt)
    {
        // Goes through the public accessor, so it uses the same lock-free update as outside
        // subscriptions.
        ButtonClick += btnClickEvt;
    }

    /// <summary>
    /// Get the handlers of the ButtonClick event.
    /// </summary>
    /// <returns>The handlers.</returns>
    internal FpScrollBarButtonClickEventHandler GetButtonClickHandler()
    {
        // Returns the current invocation list, or null with no subscribers; the two getters below
        // do the same for Scroll and ValueChanged.
        return _buttonClickEventHandlerList;
    }

    /// <summary>
    /// Remove a handler of the ButtonClick event.
    /// </summary>
    /// <param name="btnClickEvt">The handler.</param>
    internal void RemoveButtonClick(FpScrollBarButtonClickEventHandler btnClickEvt)
    {
        ButtonClick -= btnClickEvt;
    }

    internal ScrollEventHandler GetScrollHandler()
    {
        return _scrollHandlerList;
    }
    internal EventHandler GetValueChangedHandler()
    {
        return _valueChangedHandlerList;
    }

    #endregion

    #region Functions

    /// <summary>
    /// Calculate the pixel offset of the thumb for the given value.
    /// </summary>
    /// <param name="ptX">The value.</param>
    /// <returns>The offset of the thumb in pixels.</returns>
    internal double ValueToPixel(double ptX)
    {
        if (this.IsHorizontal)
        {
            // The denominator is the number of thumb positions minus one; zero means the large
            // change covers the whole range, and the thumb is placed at the far end.
            if (_maximum - _largeChange + 1 - _minimum == 0)
            {
                return ScrollArea.Width - this.ThumbSize.Width;
            }
            // The offset is the free track length scaled by the value's share of
            // Minimum..GetMaxScrollValue. For example, a 200-pixel track with a 20-pixel thumb and
            // 0..99 with a large change of 10 maps value 45 to 180 * 45 / 90 = 90 pixels.
            return (ScrollArea.Width - this.ThumbSize.Width) *
                   (ptX - _minimum) / (_maximum - _largeChange + 1 - _minimum);
        }

        if (_maximum - _largeChange + 1 - _minimum == 0)
        {
            return ScrollArea.Height - this.ThumbSize.Height;
        }
        return (ScrollArea.Height - this.ThumbSize.Height) *
               (ptX - _minimum) / (_maximum - _largeChange + 1 - _minimum);
    }

    /// <summary>
    /// Convert a mouse move in pixels into a change of the value.
    /// </summary>
    /// <param name="ptX">The distance the mouse moved in pixels.</param>
    /// <returns>The change of the value.</returns>
    internal double PixelToValueDelta(int ptX)
    {
        if (this.IsHorizontal)
        {
            // An empty track yields no change.
            if (ScrollArea.Width == 0)
            {
                return 0;
            }
            // Inverse of the ValueToPixel scaling, in single precision: with the numbers above, 45
            // pixels become 90 * 45 / 180 = 22.5 values.
            return ((float)(_maximum - _largeChange + 1 - _minimum) * (float)ptX) / (ScrollArea.Width - this.ThumbSize.Width);
        }
        else {
            if (ScrollArea.Height == 0) {
                return 0;
            }
            return ((float)(_maximum - _largeChange + 1 - _minimum) * (float)ptX) / (ScrollArea.Height - this.ThumbSize.Height);
        }

    }

    /// <summary>
    /// Convert a point on the scroll bar into a value.
    /// </summary>
    internal double PointToValue(Point ptX)
    {
        if (IsHorizontal)
        {
            if (IsNormalDirection)
            {
                // Maps the point across the whole track width, thumb included, onto
                // Minimum..Maximum rather than the thumb range. With Left 0, width 200 and 0..99,
                // x = 70 gives 70 / 200 * 99 = 34.65.
                return ((ptX.X - ScrollArea.Left) * 1.0 / ScrollArea.Width) * (_maximum - _minimum) + _minimum;
            }
            // Reversed direction measures from the right edge.
            return ((ScrollArea.Right - ptX.X) * 1.0 / ScrollArea.Width) * (_maximum - _minimum) + _minimum;
        }
        // Vertical mapping always measures from the top.
        return ((ptX.Y - ScrollArea.Top) * 1.0 / ScrollArea.Height) * (_maximum - _minimum) + _minimum;
    }
    #endregion

    #region WhetherSerializeProperty

    /// <summary>
    /// When the DesignerSerializer try to serialize the target object, determine whether serialize the object or not.
    /// </summary>
    /// <returns>Always return false.</returns>
    private bool ShouldSerializeCursor()
    {
        // A ShouldSerialize method returning false tells the design-time serializer to leave the
        // matching property out; the fixed false results here keep these properties out of
        // generated code.
        return false;
    }

    /// <summary>
    /// When the DesignerSerializer try to serialize the target object, determine whether serialize the object or not.
    /// </summary>
    /// <returns>Always return false.</returns>
    private bool ShouldSerializeLargeChange()
    {
        return false;
    }

    /// <summary>
    /// When the DesignerSerializer try to serialize the target object, determine whether serialize the object or not.
    /// </summary>
    /// <returns>Always return false.</returns>
    private bool ShouldSerializeLocation()
    {
        return false;
    }

    /// <summary>
    /// When the DesignerSerializer try to serialize the target object, determine whether serialize the object or not.
    /// </summary>
    /// <returns>Always return false.</returns>
    private bool ShouldSerializeMaximum()
    {
        return false;
    }

    /// <summary>
    /// When the DesignerSerializer try to serialize the target object, determine whether serialize the object or not.
    /// </summary>
    /// <returns>Always return false.</returns>
    private bool ShouldSerializeName()
    {
        return false;
    }

    /// <summary>
    /// When the DesignerSerializer try to serialize the target object, determine whether serialize the object or not.
    /// </summary>
    /// <returns>Always return false.</returns>
    private bool ShouldSerializeSize()
    {
        return false;
    }

    /// <summary>
    /// When the DesignerSerializer try to serialize the target object, determine whether serialize the object or not.
    /// </summary>
    /// <returns>Always return false.</returns>
    private bool ShouldSerializeTabIndex()
    {
        return false;
    }

    /// <summary>
    /// When the DesignerSerializer try to serialize the target object, determine whether serialize the object or not.
    /// </summary>
    /// <returns>Always return false.</returns>
    private bool ShouldSerializeTabStop()
    {
        return false;
    }

    /// <summary>
    /// When the DesignerSerializer try to serialize the target object, determine whether serialize the object or not.
    /// </summary>
    /// <returns>True when there is a button collection.</returns>
    private bool ShouldSerializeButtons()
    {
        // The button collection is written whenever it exists.
        return _buttonsCollection != null;
    }

    /// <summary>
    /// When the DesignerSerializer try to serialize the target object, determine whether serialize the object or not.
    /// </summary>
    /// <returns>If the renderer is the default one, Return false.
    /// Or return true.</returns>
    private bool ShouldSerializeRenderer()
    {
        // The renderer is written only when it differs from the default skin's renderer, both by
        // reference and by Equals.
        if (ReferenceEquals(DefaultSpreadSkins.Default.ScrollBarRenderer, CustomRenderer) ||
            DefaultSpreadSkins.Default.ScrollBarRenderer != null && DefaultSpreadSkins.Default.ScrollBarRenderer.Equals(CustomRenderer))
            return false;
        return true;
    }

    #endregion

    #region Start scroll

    /// <summary>
    /// Raise the ButtonClick event for the button.
    /// </summary>
    /// <param name="button">The selected button.</param>
    /// <returns>False when the click was handled.</returns>
    private bool ChangeState(FpScrollBarButton button)
    {
        // Handlers receive the clicked button and may set Handled; a true Handled makes this
        // return false, and both mouse-down paths then stop without scrolling or repeating.
        FpScrollBarButtonClickEventArgs e = new FpScrollBarButtonClickEventArgs(button);

        OnButtonClick(button, e);

        return !e.Handled;
    }
    #endregion

    #region Current States & Offset Location

    /// <summary>
    /// Find the scroll bar button at the specified location.
    /// </summary>
    /// <param name="ptX">The x-coordinate of the position.</param>
    /// <param name="ptY">The y-coordinate of the position.</param>
    /// <returns>The selected button's instance or null reference</returns>
    internal FpScrollBarButton HitTest(int ptX, int ptY)
    {
        if (_buttonsCollection == null)
            return null;

        SetupShapes();

        if (_shapes == null) return null;
        // The first match in collection order wins. A combo thumb is tested thumb first, then
        // backward and forward track, so the thumb takes precedence where rectangles overlap, and
        // its parts rather than the combo itself are returned.
        foreach (FpScrollBarButton button in _buttonsCollection)
        {
            if (button is FpScrollBarComboThumb)
            {
                Rectangle rect;
                rect = _shapes.GetButtonRect(((FpScrollBarComboThumb)button).ScrollThumb);
                if (rect.Contains(ptX, ptY))
                    return ((FpScrollBarComboThumb)button).ScrollThumb;

                rect = _shapes.GetButtonRect(((FpScrollBarComboThumb)button).ScrollTrackBackward);
                if (rect.Contains(ptX, ptY))
                    return ((FpScrollBarComboThumb)button).ScrollTrackBackward;

                rect = _shapes.GetButtonRect(((FpScrollBarComboThumb)button).ScrollTrackForward);
                if (rect.Contains(ptX, ptY))
                    return ((FpScrollBarComboThumb)button).ScrollTrackForward;
            }
            else {
                if (_shapes.GetButtonRect(button).Contains(ptX, ptY))
                    return button;
            }
        }

        return null;
    }

    #endregion

    /// <summary>
    /// Repaint the area of the given button.
    /// </summary>
    /// <param name="fpScrollBarButton">the designate button.</param>
    internal virtual void InvalidateButton(FpScrollBarButton fpScrollBarButton)
    {
        // Brings the layout up to date first so the rectangle matches the current Value.
        SetupShapes();
        if (_shapes == null) {
            return;
        }
        Rectangle bounds = _shapes.GetButtonRect(fpScrollBarButton);

        InvalidateArea(bounds);
    }

    internal virtual Rectangle LayoutBounds {
        // Bounds given to the layout calculation; an override can supply a different area.
        get { return OverrideBounds; }
    }

    private void SetupShapes()
    {
        if (_shapes == null)
        {
            // A new layout is calculated with the third argument true; every later recalculation
            // passes false.
            _shapes = new ScrollBarLayout2(this);
            _shapes.CalculateShapes(_buttonsCollection, LayoutBounds, true);
        }
        // Recalculates when the value moved since the last layout, on every call during an active
        // drag, or after a range or change setter marked it dirty. A freshly created layout is
        // calculated a second time in the same call when Value differs from the last recorded one.
        if (_lastLayoutValue != Value || ComboDragActive || LayoutDirty)
        {
            _lastLayoutValue = Value;
            LayoutDirty = false;
            _shapes.CalculateShapes(_buttonsCollection, LayoutBounds, false);
        }
    }

    /// <summary>
    /// The upper limit for the Value.
    /// </summary>
    internal int GetMaxScrollValue()
    {
        // Highest value the thumb can reach with its page inside the range: 99 - 10 + 1 = 90 for
        // 0..99 with a large change of 10. Reads the stored field, not the LargeChange property.
        return _maximum - _largeChange + 1;
    }

    #region contextmenu

    internal ContextMenuStrip BuildContextMenu(RalraNo spreadContainer)
    {
        // Starts from the general context menu obtained for spreadContainer and appends the scroll
        // items to it.
        ContextMenuStrip ss1 = FarPoint.Win.Spread.Dialogs.BuiltInDialogs.GetContextMenuStrip(spreadContainer, ContextMenuType.General);
        FarPoint.Win.Spread.Controls.ContextMenuStripEx mnu = ss1 as FarPoint.Win.Spread.Controls.ContextMenuStripEx;
        if (mnu != null)
        {
            // The Here item uses AddTallMenuItem when the strip is a ContextMenuStripEx and a
            // plain menu item otherwise.
            _ = mnu.AddTallMenuItem(SpreadResources.ResourceStrings2.GetString("ScrollBar.ContextMenu.Here"), null, On_here, null, null);
        }
        else
        {
            _ = ss1.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ScrollBar.ContextMenu.Here"), null, On_here));
        }
        _ = ss1.Items.Add(new ToolStripSeparator());

        // Vertical and horizontal menus differ only in captions; both wire the same handlers,
        // which decide direction from IsNormalDirection.
        if (!this.IsHorizontal)
        {
            _ = ss1.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ScrollBar.ContextMenu.Top"), null, On_head));
            _ = ss1.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ScrollBar.ContextMenu.Bottom"), null, On_bottom));
            _ = ss1.Items.Add(new ToolStripSeparator());

            _ = ss1.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ScrollBar.ContextMenu.PageUp"), null, On_PageUp));
            _ = ss1.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ScrollBar.ContextMenu.PageDown"), null, On_PageDown));
            _ = ss1.Items.Add(new ToolStripSeparator());

            _ = ss1.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ScrollBar.ContextMenu.ScrollUp"), null, On_Up));
            _ = ss1.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ScrollBar.ContextMenu.ScrollDown"), null, On_Down));
        }
        else
        {
            _ = ss1.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ScrollBar.ContextMenu.Left"), null, On_head));
            _ = ss1.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ScrollBar.ContextMenu.Right"), null, On_bottom));
            _ = ss1.Items.Add(new ToolStripSeparator());

            _ = ss1.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ScrollBar.ContextMenu.PageLeft"), null, On_PageUp));
            _ = ss1.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ScrollBar.ContextMenu.PageRight"), null, On_PageDown));
            _ = ss1.Items.Add(new ToolStripSeparator());

            _ = ss1.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ScrollBar.ContextMenu.ScrollLeft"), null, On_Up));
            _ = ss1.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ScrollBar.ContextMenu.ScrollRight"), null, On_Down));
        }

        return ss1;
    }


    private void On_here(object sender, EventArgs e)
    {
        int prev = Value;
        int value = Value;
        // Centers the thumb on the right-click point by measuring from half a thumb before it. For
        // example, a click at x = 110 with a 20-pixel thumb, Left 0, width 200 and 0..99 gives
        // PointToValue(100) = 49.5, rounded to 50.
        if (IsNormalDirection) {
            value = (int)(PointToValue(new Point(_rightClickPoint.X - ThumbSize.Width / 2, _rightClickPoint.Y - ThumbSize.Height / 2)) + 0.5);
        } else {
            value = (int)(PointToValue(new Point(_rightClickPoint.X + ThumbSize.Width / 2, _rightClickPoint.Y + ThumbSize.Height / 2)) + 0.5);
        }
        // Capped at the last thumb position and raised to Minimum before being reported as
        // ThumbPosition.
        value = Math.Min(value, _maximum - _largeChange + 1);
        value = ClampValue(value);

        ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.ThumbPosition, prev, value, Orientation);
        OnScroll(se);
        Value = se.NewValue;
        ContextMenu.Dispose();
    }
    private void On_head(object sender, EventArgs e)
    {
        if (IsNormalDirection)
        {
            // Goes to Minimum, or Maximum in reversed direction. Value is set to that target
            // directly, so a handler changing NewValue does not change the result.
            ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.First, Value, Minimum, Orientation);
            OnScroll(se);
            Value = Minimum;
        }
        else
        {
            ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.Last, Value, Maximum, Orientation);
            OnScroll(se);
            Value = Maximum;
        }
        OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, Value, Value, Orientation));
        ContextMenu.Dispose();
    }

    private void On_bottom(object sender, EventArgs e)
    {
        if (IsNormalDirection)
        {
            // Normal direction goes to the last thumb position rather than Maximum, unlike the End
            // key; the reversed branch goes to Minimum.
            int tempValueMost = ClampValue(_maximum - _largeChange + 1);
            ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.Last, Value, tempValueMost, Orientation);
            OnScroll(se);
            Value = se.NewValue;
        }
        else
        {
            ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.First, Value, Minimum, Orientation);
            OnScroll(se);
            Value = Minimum;
        }
        OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, Value, Value, Orientation));
        ContextMenu.Dispose();
    }

    private void On_PageUp(object sender, EventArgs e)
    {
        if (IsNormalDirection)
        {
            int tempValueMost = ClampValue(Value - LargeChange);
            ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.LargeDecrement, Value, tempValueMost, Orientation);
            OnScroll(se);
            Value = se.NewValue;
        }
        else
        {
            int tempValueMost = ClampValue(Value + LargeChange);
            ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.LargeIncrement, Value, tempValueMost, Orientation);
            OnScroll(se);
            Value = se.NewValue;
        }
        OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, Value, Value, Orientation));
        ContextMenu.Dispose();
    }

    private void On_PageDown(object sender, EventArgs e)
    {
        if (IsNormalDirection)
        {
            // Page down in normal direction is held to GetMaxScrollValue; page up reaches the same
            // bounds through ClampValue.
            int tempValueMost = Value + LargeChange;
            tempValueMost = Math.Min(tempValueMost, _maximum - _largeChange + 1);
            tempValueMost = ClampValue(tempValueMost);
            ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.LargeIncrement, Value, tempValueMost, Orientation);
            OnScroll(se);
            Value = se.NewValue;
        }
        else
        {
            int tempValueMost = ClampValue(Value - LargeChange);
            ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.LargeDecrement, Value, tempValueMost, Orientation);
            OnScroll(se);
            Value = se.NewValue;
        }
        OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, Value, Value, Orientation));
        ContextMenu.Dispose();
    }

    private void On_Up(object sender, EventArgs e)
    {
        if (IsNormalDirection)
        {
            int tempValueMost = ClampValue(Value - SmallChange);
            ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.SmallDecrement, Value, tempValueMost, Orientation);
            OnScroll(se);
            Value = se.NewValue;
        }
        else
        {
            int tempValueMost = ClampValue(Value + SmallChange);
            ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.SmallIncrement, Value, tempValueMost, Orientation);
            OnScroll(se);
            Value = se.NewValue;
        }
        OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, Value, Value, Orientation));
        // ContextMenu returns null in this class, so a menu is disposed here only when an override
        // supplies one.
        if (ContextMenu != null)
            ContextMenu.Dispose();
    }

    internal virtual System.Windows.Forms.ContextMenuStrip ContextMenu {
        get {
            // The base implementation has no menu of its own.
            return null;
        }
    }

    private void On_Down(object sender, EventArgs e)
    {
        if (IsNormalDirection)
        {
            int tempValueMost = Value + SmallChange;
            tempValueMost = Math.Min(tempValueMost, _maximum - _largeChange + 1);
            tempValueMost = ClampValue(tempValueMost);
            ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.SmallIncrement, Value, tempValueMost, Orientation);
            OnScroll(se);
            Value = se.NewValue;
        }
        else
        {
            int tempValueMost = ClampValue(Value - SmallChange);
            ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.SmallDecrement, Value, tempValueMost, Orientation);
            OnScroll(se);
            Value = se.NewValue;
        }
        OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, Value, Value, Orientation));
        if (ContextMenu != null)
            ContextMenu.Dispose();
    }

    private bool IsPointInScrollRect(Rectangle rectangle)
    {
        // Drawable only with positive width and height and a top-left corner at non-negative
        // coordinates.
        return rectangle.Width > 0 && rectangle.Height > 0 && rectangle.X >= 0 && rectangle.Y >= 0;
    }

    #endregion

}
