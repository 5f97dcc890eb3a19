/*
 * Draws a dial that lets the user pick an integer value by clicking or dragging around an arc of
 * graduation marks, with Text drawn along the hand. Setters that change the value range, the angle
 * range (MinimumScale/MaximumScale) or the direction call PerformLayout. OnLayout then picks a
 * center and radius from the angle range, rebuilds the tick list and caches the center and radius.
 * OnPaint reads that cached state through DrawTicks and DrawHand, and MouseSelect hit-tests the
 * same ticks or maps the pointer angle back to a value. Angles grow clockwise on screen because
 * the y axis points down, unless Counterclockwise negates them.
 */
namespace FarPoint.Win.Spread.CellType
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    /// <summary>
    /// Specifies how text in a cell is angled.
    /// </summary>
    [ToolboxItem(false), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    public class RotationAngle : Control
    {
        /// <summary>
        /// Values that are exact multiples of this are drawn as major (diamond) ticks in DrawTicks;
        /// all other tick values are drawn as minor squares.
        /// </summary>
        private const int MAX_INTERVAL = 45;
        /// <summary>
        /// Tick spacing in value units that OnLayout uses when the value range is wide relative to
        /// the arc length; narrow ranges get one tick per value instead.
        /// </summary>
        private const int SCALE_INTERVAL = 15;
        /// <summary>
        /// Half-width of the square hit box around each tick in MouseSelect: 4 pixels on each side
        /// plus the center pixel gives a 9x9 box.
        /// </summary>
        private const int MOUSE_OFFSET = 4;
        /// <summary>
        /// Edge length in pixels of the square drawn for a minor tick.
        /// </summary>
        private const int MINOR_LENGTH = 2;
        /// <summary>
        /// Distance in pixels from a major tick's position to each vertex of its diamond.
        /// </summary>
        private const int MAJOR_RADIUS = 3;

        private const int TICK_SIZE = 7;
        private const int TWO_SIZE = 2;
        /// <summary>
        /// Inset applied on every side of the client rectangle before the dial is fitted, and also
        /// subtracted from the radius so the hand ends short of the ticks.
        /// </summary>
        private const int MARGIN_SIZE = 9;
        /// <summary>
        /// Angle bounds in degrees. QUARTER_MAX and HALF_MIN mark axis boundaries in
        /// DegreeToCoordinate, and HALF_MAX (360) is the full turn used to wrap angles there and in
        /// MouseSelect.
        /// </summary>
        private const int QUARTER_MIN = 0;
        private const int QUARTER_MAX = 90;
        private const int HALF_MIN = 180;
        private const int HALF_MAX = 360;

        /// <summary>
        /// Specifies the position coordinate of the cell value text.
        /// </summary>
        protected enum Coordinate
        {
            /// <summary>
            /// The x-coordinate is horizontal with the east on the right, and the y-coordinate is negative.
            /// </summary>
            PositiveXAxis,
            /// <summary>
            /// The x-coordinate is horizontal with the east on the right, and the y-coordinate is negative.
            /// </summary>
            FirstQuadrant,
            /// <summary>
            /// The x-coordinate is vertical with the north at the top, and the y-coordinate is negative.
            /// </summary>
            PositiveYAxis,
            /// <summary>
            /// The x-coordinate is horizontal with the west at the top, and the y-coordinate is negative.
            /// </summary>
            SecondQuadrant,
            /// <summary>
            /// The x-coordinate is horizontal with the west at the top, and the y-coordinate is negative.
            /// </summary>
            NegativeXAxis,
            /// <summary>
            /// The x-coordinate is horizontal with the west at the bottom, and the y-coordinate is positive.
            /// </summary>
            ThirdQuadrant,
            /// <summary>
            /// The x-coordinate is vertical with the south at the bottom, and the y-coordinate is positive.
            /// </summary>
            NegativeYAxis,
            /// <summary>
            /// The x-coordinate is horizontal with the east at the bottom, and the y-coordinate is positive.
            /// </summary>
            FourthQuadrant
        }

        /// <summary>
        /// Gets the coordinate type of the specified degree.
        /// </summary>
        protected static Coordinate DegreeToCoordinate(int degree)
        {
            // Negative angles are wrapped by adding a full turn to the C# remainder, which keeps
            // the sign: -30 gives 360 + (-30) = 330, and -400 gives 360 + (-40) = 320.
            if (0 > degree) degree = HALF_MAX + degree % HALF_MAX;
            // Only angles above a full turn are reduced, e.g. 400 becomes 40 and 720 becomes 0.
            if (HALF_MAX < degree) degree %= HALF_MAX;

            // Exact multiples of 90 return an axis value, and angles strictly between two axes
            // return the quadrant, e.g. 40 gives FirstQuadrant and 90 gives PositiveYAxis.
            if (0 == degree) return Coordinate.PositiveXAxis;

            if (QUARTER_MAX > degree) return Coordinate.FirstQuadrant;
            else if (QUARTER_MAX == degree) return Coordinate.PositiveYAxis;

            if (HALF_MIN > degree) return Coordinate.SecondQuadrant;
            else if (HALF_MIN == degree) return Coordinate.NegativeXAxis;

            // Angles above 270 fall through to FourthQuadrant.
            if (270 > degree) return Coordinate.ThirdQuadrant;
            else if (270 == degree) return Coordinate.NegativeYAxis;

            return Coordinate.FourthQuadrant;
        }

        /// <summary>
        /// Specifies the graduation.
        /// </summary>
        protected class Mark
        {
            /// <summary>
            /// Position is the pixel location of the tick on the arc and Value is the dial value it
            /// stands for; OnLayout creates these and DrawTicks and MouseSelect read them.
            /// </summary>
            public Point Position;
            public int Value;

            public Mark(Point position, int value)
            {
                Position = position;
                Value = value;
            }
        }

        /// <summary>
        /// Range of selectable values. The setters keep MinimumValue &lt;= MaximumValue, and the
        /// defaults 0..360 match the default scale 0..360, so one value equals one degree.
        /// </summary>
        private int _maximumValue = 360;
        private int _minimumValue;
        /// <summary>
        /// Current value, validated against the range by the Value setter.
        /// </summary>
        private int _value;

        /// <summary>
        /// Backing delegate for the ValueChanged event, invoked by OnValueChanged.
        /// </summary>
        private EventHandler _valueChanged;

        private bool _counterclockwise;
        private Color _tickcolor = SystemColors.WindowText;
        private Color _selectedtickcolor = Color.Red;

        /// <summary>
        /// Angle range in degrees onto which the value range is mapped: MinimumValue sits at
        /// MinimumScale and MaximumValue at MaximumScale.
        /// </summary>
        private int _minimumScale;
        private int _maximumScale = 360;

        /// <summary>
        /// Marks built by OnLayout in increasing value order; the list is cleared and refilled on
        /// every layout pass.
        /// </summary>
        private ArrayList _ticks = new ArrayList();
        /// <summary>
        /// Center and radius cached by OnLayout so that DrawHand and MouseSelect use the same
        /// geometry as the ticks.
        /// </summary>
        private Point _centerPoint = Point.Empty;
        private int _radius;

        public RotationAngle()
        {
            // The dial's center and radius depend on the client size, so a resize must repaint the
            // whole control; double buffering reduces flicker while dragging.
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = SystemColors.Window;
        }

        public virtual int MinimumValue
        {
            get { return this._minimumValue; }
            set
            {
                // Setting the current minimum again returns early, with no layout or repaint.
                if (this._minimumValue != value)
                {
                    // Checked against the current maximum, so when raising both bounds above the
                    // old maximum, set MaximumValue first.
                    if (value > this._maximumValue)
                        throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.MinimumValueExceedMaximumValue"));

                    this._minimumValue = value;
                    // Tick positions depend on the value range, so the tick list is rebuilt before
                    // repainting.
                    this.PerformLayout();
                    Refresh();
                }
            }
        }

        public virtual int MaximumValue
        {
            get { return this._maximumValue; }
            set
            {
                if (this._maximumValue != value)
                {
                    // Mirror of the MinimumValue rule: when lowering both bounds below the old
                    // minimum, set MinimumValue first.
                    if (value < this._minimumValue)
                        throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.MaximumValueSmallerThanMinimumValue"));
                    this._maximumValue = value;
                    this.PerformLayout();
                    Refresh();

                }
            }
        }

        public virtual int Value
        {
            get { return _value; }
            set
            {
                // Setting the current value again returns early, without repainting or raising
                // ValueChanged.
                if (_value != value)
                {
                    // Make sure that value is between minimum value and maximum value.
                    if (value < _minimumValue || value > _maximumValue)
                        throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.ValueOutOfMaxMinRange"));
                    else
                    {
                        // The field is set before the repaint and the event, so DrawTicks'
                        // selected-tick test, DrawHand and ValueChanged handlers all read the new
                        // value.
                        _value = value;
                        Refresh();
                        OnValueChanged(EventArgs.Empty);
                    }
                }
            }
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            if (_valueChanged != null) _valueChanged(this, e);
        }

        public event EventHandler ValueChanged
        {
            add { _valueChanged += value; }
            remove { _valueChanged -= value; }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the hand goes around counterclockwise.
        /// </summary>
        public bool Counterclockwise
        {
            get { return this._counterclockwise; }
            set
            {
                // The direction negates every angle and changes the alignment chosen by
                // GetContentAlignment, so layout is redone and not just painting.
                if (this._counterclockwise != value)
                {
                    this._counterclockwise = value;
                    this.PerformLayout();
                    Refresh();
                }
            }
        }

        public virtual Color TickColor
        {
            get { return _tickcolor; }
            set
            {
                // Colors do not move ticks, so only a repaint is needed; OnParentEnabledChanged
                // relies on this setter to redraw.
                _tickcolor = value;
                Refresh();
            }
        }

        public virtual Color SelectedTickColor
        {
            get { return _selectedtickcolor; }
            set
            {
                _selectedtickcolor = value;
                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // DrawHand draws Text along the hand and starts the hand at the text's width, so a
                // text change needs a repaint.
                base.Text = value;
                Refresh();
            }
        }

        public int MinimumScale
        {
            get { return this._minimumScale; }
            set
            {
                // Throws when the new minimum angle exceeds MaximumScale; when moving both ends
                // up, set MaximumScale first.
                if (value > this._maximumScale)
                    throw new ArgumentException();
                else
                    if (this._minimumScale != value)
                {
                    this._minimumScale = value;
                    // The angle range decides the center, radius and tick positions, so layout is
                    // rebuilt.
                    this.PerformLayout();
                    Refresh();
                }
            }
        }

        public int MaximumScale
        {
            get { return this._maximumScale; }
            set
            {
                // Throws when the new maximum angle is below MinimumScale; when moving both ends
                // down, set MinimumScale first.
                if (value < this._minimumScale)
                    throw new ArgumentException();
                else
                    if (this._maximumScale != value)
                {
                    this._maximumScale = value;
                    this.PerformLayout();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Chooses where the dial's center sits in the layout rectangle from the quadrants of
        /// MinimumScale and MaximumScale. An arc that stays on one side of the center can put the
        /// center on a corner or edge and gain a larger radius. Example: scale 0 to 90 runs
        /// right-then-down on screen, so TopLeft is returned, or BottomLeft when counterclockwise.
        /// Scale 0 to 360 ends in FourthQuadrant and gives MiddleCenter.
        /// </summary>
        private ContentAlignment GetContentAlignment()
        {
            // The sweep matters when both ends share a quadrant. A sweep under 90 is a short arc
            // that fits a corner or edge, while 10 to 370 (sweep 360, both ends in FirstQuadrant)
            // is a full circle and must be centered.
            int sweep = MaximumScale - MinimumScale;
            // MiddleCenter is the result for any combination not assigned below.
            ContentAlignment alignment = ContentAlignment.MiddleCenter;

            switch (DegreeToCoordinate(MinimumScale))
            {
                case Coordinate.PositiveXAxis:
                case Coordinate.FirstQuadrant:
                    switch (DegreeToCoordinate(MaximumScale))
                    {
                        case Coordinate.PositiveXAxis:
                        case Coordinate.FirstQuadrant:
                            if (DegreeToCoordinate(sweep) == Coordinate.PositiveXAxis || DegreeToCoordinate(sweep) == Coordinate.FirstQuadrant)
                                alignment = Counterclockwise ? ContentAlignment.BottomLeft : ContentAlignment.TopLeft;
                            else
                                alignment = ContentAlignment.MiddleCenter;
                            break;
                        // An arc from the right axis down to the bottom axis fills one quarter, so
                        // the center goes to the opposite corner.
                        case Coordinate.PositiveYAxis:
                            alignment = Counterclockwise ? ContentAlignment.BottomLeft : ContentAlignment.TopLeft;
                            break;
                        case Coordinate.SecondQuadrant:
                        case Coordinate.NegativeXAxis:
                            // Ending between 90 and 180 spans the lower half on screen, so the
                            // center sits mid-way along the top edge, or the bottom edge when
                            // counterclockwise.
                            alignment = Counterclockwise ? ContentAlignment.BottomCenter : ContentAlignment.TopCenter;
                            break;
                        case Coordinate.ThirdQuadrant:
                        case Coordinate.NegativeYAxis:
                        case Coordinate.FourthQuadrant:
                            // Arcs reaching past 180 need more than half the circle, so the center
                            // stays in the middle.
                            alignment = ContentAlignment.MiddleCenter;
                            break;
                    }
                    break;
                case Coordinate.PositiveYAxis:
                case Coordinate.SecondQuadrant:
                    switch (DegreeToCoordinate(MaximumScale))
                    {
                        case Coordinate.PositiveXAxis:
                        case Coordinate.FirstQuadrant:
                            alignment = ContentAlignment.MiddleCenter;
                            break;
                        case Coordinate.PositiveYAxis:
                        case Coordinate.SecondQuadrant:
                            if (DegreeToCoordinate(sweep) == Coordinate.PositiveXAxis || DegreeToCoordinate(sweep) == Coordinate.FirstQuadrant)
                                alignment = Counterclockwise ? ContentAlignment.BottomRight : ContentAlignment.TopRight;
                            else
                                alignment = ContentAlignment.MiddleCenter;
                            break;
                        case Coordinate.NegativeXAxis:
                            alignment = Counterclockwise ? ContentAlignment.BottomRight : ContentAlignment.TopRight;
                            break;
                        case Coordinate.ThirdQuadrant:
                        case Coordinate.NegativeYAxis:
                            // Here the arc runs from the bottom through the left to the top.
                            // Negating the angles mirrors it top-to-bottom but keeps it on the
                            // left, so the direction is not tested and the center goes to the
                            // right edge.
                            alignment = ContentAlignment.MiddleRight;
                            break;
                        case Coordinate.FourthQuadrant:
                            alignment = ContentAlignment.MiddleCenter;
                            break;
                    }
                    break;
                case Coordinate.NegativeXAxis:
                case Coordinate.ThirdQuadrant:
                    switch (DegreeToCoordinate(MaximumScale))
                    {
                        case Coordinate.PositiveXAxis:
                            alignment = Counterclockwise ? ContentAlignment.TopCenter : ContentAlignment.BottomCenter;
                            break;
                        case Coordinate.FirstQuadrant:
                        case Coordinate.PositiveYAxis:
                        case Coordinate.SecondQuadrant:
                            alignment = ContentAlignment.MiddleCenter;
                            break;
                        case Coordinate.NegativeXAxis:
                        case Coordinate.ThirdQuadrant:
                            if (DegreeToCoordinate(sweep) == Coordinate.PositiveXAxis || DegreeToCoordinate(sweep) == Coordinate.FirstQuadrant)
                                alignment = Counterclockwise ? ContentAlignment.TopRight : ContentAlignment.BottomRight;
                            else
                                alignment = ContentAlignment.MiddleCenter;
                            break;
                        case Coordinate.NegativeYAxis:
                            alignment = Counterclockwise ? ContentAlignment.TopRight : ContentAlignment.BottomRight;
                            break;
                        case Coordinate.FourthQuadrant:
                            alignment = Counterclockwise ? ContentAlignment.TopCenter : ContentAlignment.BottomCenter;
                            break;
                    }
                    break;
                case Coordinate.NegativeYAxis:
                case Coordinate.FourthQuadrant:
                    switch (DegreeToCoordinate(MaximumScale))
                    {
                        case Coordinate.PositiveXAxis:
                            alignment = Counterclockwise ? ContentAlignment.TopLeft : ContentAlignment.BottomLeft;
                            break;
                        case Coordinate.FirstQuadrant:
                        case Coordinate.PositiveYAxis:
                            // Same reasoning mirrored: an arc from the top through the right to
                            // the bottom puts the center on the left edge in either direction.
                            alignment = ContentAlignment.MiddleLeft;
                            break;
                        case Coordinate.SecondQuadrant:
                        case Coordinate.NegativeXAxis:
                        case Coordinate.ThirdQuadrant:
                            alignment = ContentAlignment.MiddleCenter;
                            break;
                        case Coordinate.NegativeYAxis:
                        case Coordinate.FourthQuadrant:
                            if (DegreeToCoordinate(sweep) == Coordinate.PositiveXAxis || DegreeToCoordinate(sweep) == Coordinate.FirstQuadrant)
                                alignment = Counterclockwise ? ContentAlignment.TopLeft : ContentAlignment.BottomLeft;
                            else
                                alignment = ContentAlignment.MiddleCenter;
                            break;
                    }
                    break;

            }
            return alignment;
        }

        /// <summary>
        /// Calculate center point and radius
        /// </summary>
        private void GetCoordinate(Rectangle rect, out Point centerpoint, out int radius)
        {
            // Corner alignments allow a radius equal to the shorter side. Edge-center ones allow
            // the shorter of half the edge's length and the full perpendicular size, and
            // MiddleCenter allows half the shorter side. Example: a 100x60 rectangle gives 60 at
            // TopLeft, 50 at TopCenter and 30 at MiddleCenter.
            ContentAlignment alignment = GetContentAlignment();

            // All nine ContentAlignment values are handled below, so these starting values are
            // always replaced.
            centerpoint = rect.Location;
            radius = 0;

            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                    centerpoint.X = rect.Left;
                    centerpoint.Y = rect.Top;
                    radius = (rect.Width < rect.Height) ? rect.Width : rect.Height;
                    break;
                case ContentAlignment.TopRight:
                    centerpoint.X = rect.Right;
                    centerpoint.Y = rect.Top;
                    radius = (rect.Width < rect.Height) ? rect.Width : rect.Height;
                    break;
                case ContentAlignment.BottomLeft:
                    centerpoint.X = rect.Left;
                    centerpoint.Y = rect.Bottom;
                    radius = (rect.Width < rect.Height) ? rect.Width : rect.Height;
                    break;
                case ContentAlignment.BottomRight:
                    centerpoint.X = rect.Right;
                    centerpoint.Y = rect.Bottom;
                    radius = (rect.Width < rect.Height) ? rect.Width : rect.Height;
                    break;
                case ContentAlignment.TopCenter:
                    centerpoint.X = rect.Left + rect.Width / 2;
                    centerpoint.Y = rect.Top;
                    radius = (rect.Width / 2 < rect.Height) ? rect.Width / 2 : rect.Height;
                    break;
                case ContentAlignment.MiddleLeft:
                    centerpoint.X = rect.Left;
                    centerpoint.Y = rect.Top + rect.Height / 2;
                    radius = (rect.Width < rect.Height / 2) ? rect.Width : rect.Height / 2;
                    break;
                case ContentAlignment.MiddleRight:
                    centerpoint.X = rect.Right;
                    centerpoint.Y = rect.Top + rect.Height / 2;
                    radius = (rect.Width < rect.Height / 2) ? rect.Width : rect.Height / 2;
                    break;
                case ContentAlignment.BottomCenter:
                    centerpoint.X = rect.Left + rect.Width / 2;
                    centerpoint.Y = rect.Bottom;
                    radius = (rect.Width / 2 < rect.Height) ? rect.Width / 2 : rect.Height;
                    break;
                case ContentAlignment.MiddleCenter:
                    centerpoint.X = rect.Left + rect.Width / 2;
                    centerpoint.Y = rect.Top + rect.Height / 2;
                    radius = (rect.Width < rect.Height ? rect.Width : rect.Height) / 2;
                    break;
            }
        }

        /// <summary>
        /// Fits the dial into the client area inset by MARGIN_SIZE and picks a tick interval. It
        /// then converts each tick value to a point on the arc and caches the center and radius for
        /// painting and mouse hit-testing.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            Rectangle rc = ClientRectangle;

            rc.Inflate(-MARGIN_SIZE, -MARGIN_SIZE);

            Point centerpoint;
            int radius;
            GetCoordinate(rc, out centerpoint, out radius);

            // The interval test compares the value sweep with the full circle's pixel length. With
            // radius 100 the circumference is 628, so a 0..360 range gives (int)(360 / 628 * 20) =
            // 11 and interval 15. A 0..30 range gives (int)0.95 = 0 and one tick per value.
            int circumference = (int)(2.0 * Math.PI * radius);
            int sweep = MaximumValue - MinimumValue;

            int interval = (int)((double)sweep / (double)circumference * 20);

            if (interval == 0)
                interval = 1;
            else
                interval = SCALE_INTERVAL;

            // For a non-negative minimum this rounds MinimumValue up to the next multiple of
            // interval, so ticks fall on round values. Minimum 10 with interval 15 gives mod 1 and
            // a first tick at 15; a minimum that is already a multiple starts exactly there.
            int mod = MinimumValue / interval + ((MinimumValue % interval != 0) ? 1 : 0);

            _ticks.Clear();
            Mark m;
            for (int i = mod * interval; i <= MaximumValue; i += interval)
            {
                // Linear map from value to degrees. With values 0..360 on scale 90..270, value 180
                // gives 180 / 360 * 180 + 90 = 180 degrees.
                double degree = (double)(i - MinimumValue) / (double)sweep * (MaximumScale - MinimumScale) + MinimumScale;
                degree = degree * Math.PI / 180.0;
                // Negating the angle mirrors the arc about the horizontal axis, which reverses the
                // on-screen direction.
                if (Counterclockwise)
                    degree = -degree;

                // Because screen y grows downward, positive angles run clockwise: 90 degrees lands
                // directly below the center at (X, Y + radius). Coordinates are truncated to whole
                // pixels.
                m = new Mark(new Point(
                    centerpoint.X + (int)(radius * Math.Cos(degree)),
                    centerpoint.Y + (int)(radius * Math.Sin(degree))), i);
                _ticks.Add(m);
            }
            // Stored for DrawHand and MouseSelect, which run later and need the same center and
            // radius as the ticks.
            _centerPoint = centerpoint;
            _radius = radius;
            base.OnLayout(levent);
        }

        /// <summary>
        /// Paints this control.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Ticks are painted before the hand and text, so the hand draws over any tick it
            // crosses; the frame is drawn last, after the base painting.
            DrawTicks(e.Graphics);
            DrawHand(e.Graphics);
            base.OnPaint(e);

            Rectangle rect = e.ClipRectangle;
            rect.Inflate(-1, -1);
            e.Graphics.DrawRectangle(SystemPens.WindowFrame, rect);
        }

        protected override void OnParentEnabledChanged(EventArgs e)
        {
            // Enabled is also false when the parent is disabled, so these colors follow the
            // control's effective state; the TickColor setter performs the repaint.
            if (this.Enabled)
            {
                BackColor = SystemColors.Window;
                ForeColor = SystemColors.WindowText;
                TickColor = SystemColors.WindowText;
            }
            else
            {
                BackColor = SystemColors.Control;
                ForeColor = SystemColors.GrayText;
                TickColor = SystemColors.GrayText;
            }
            base.OnParentEnabledChanged(e);
        }

        /// <summary>
        /// Draws every cached Mark. Values divisible by MAX_INTERVAL are drawn as diamonds and
        /// others as small squares. The mark whose value equals Value is filled with
        /// SelectedTickColor.
        /// </summary>
        protected virtual void DrawTicks(Graphics g)
        {
            for (int index = _ticks.Count - 1; index >= 0; index--)
            {
                Mark m = _ticks[index] as Mark;

                Point[] points = new Point[4];
                bool isMinor = false;

                if (m.Value % MAX_INTERVAL == 0)
                {
                    // major ticks
                    points[0] = new Point(m.Position.X, m.Position.Y - MAJOR_RADIUS);
                    // Vertices go top, right, bottom, left around the position, giving a diamond
                    // MAJOR_RADIUS pixels from center to each corner.
                    points[1] = new Point(m.Position.X + MAJOR_RADIUS, m.Position.Y);
                    points[2] = new Point(m.Position.X, m.Position.Y + MAJOR_RADIUS);
                    points[3] = new Point(m.Position.X - MAJOR_RADIUS, m.Position.Y);
                }
                else
                {
                    // minor ticks
                    isMinor = true;
                    // With MINOR_LENGTH 2 the corners are the position offset by -1 and +1, a
                    // small square centered on the mark.
                    points[0] = new Point(m.Position.X - 1, m.Position.Y - 1);
                    points[1] = new Point(m.Position.X + MINOR_LENGTH - 1, m.Position.Y - 1);
                    points[2] = new Point(m.Position.X + MINOR_LENGTH - 1, m.Position.Y + MINOR_LENGTH - 1);
                    points[3] = new Point(m.Position.X - 1, m.Position.Y + MINOR_LENGTH - 1);
                }

                // Fill tick
                if (m.Value == Value)
                {
                    // Brushes and pens are created and disposed for each tick, so color changes
                    // show on the next paint without any cached drawing objects.
                    using (Brush _seltickbr = new SolidBrush(SelectedTickColor))
                    {
                        g.FillPolygon(_seltickbr, points);
                    }
                }
                else
                {
                    using (Brush _tickbr = new SolidBrush(TickColor))
                    {
                        g.FillPolygon(_tickbr, points);
                    }
                }

                // Border of tick with pen for major tick
                if (!isMinor)
                {
                    // Major ticks get a TickColor outline even when selected, so a selected
                    // diamond shows the selected fill inside a normal border.
                    using (Pen _borderpen = new Pen(TickColor))
                    {
                        g.DrawPolygon(_borderpen, points);
                    }
                }

            }
        }

        /// <summary>
        /// Draws a line outward from the center at the angle of Value, then writes Text rotated to
        /// the same angle, starting at the center.
        /// </summary>
        protected virtual void DrawHand(Graphics g)
        {
            // Uses the same value-to-angle map as OnLayout. The angle stays in degrees here
            // because Matrix.RotateAt takes degrees, and it is converted to radians for the line.
            double degree = (double)(Value - MinimumValue) / (double)(MaximumValue - MinimumValue) * (MaximumScale - MinimumScale) + MinimumScale;
            if (Counterclockwise)
                degree = -degree;
            double radious = degree * Math.PI / 180.0;

            // The line starts at a distance equal to the text's width, leaving room for the text,
            // and ends MARGIN_SIZE short of the tick radius. For example, 40 px of text with
            // radius 80 draws from 40 to 71 px along the angle.
            int begin = (int)g.MeasureString(this.Text, this.Font).Width;
            int radiar = _radius - MARGIN_SIZE;

            using (Pen _fnpen = new Pen(ForeColor))
            {
                g.DrawLine(_fnpen,
                    new Point(_centerPoint.X + (int)(begin * Math.Cos(radious)), _centerPoint.Y + (int)(begin * Math.Sin(radious))),
                    new Point(_centerPoint.X + (int)(radiar * Math.Cos(radious)), _centerPoint.Y + (int)(radiar * Math.Sin(radious))));
            }

            // The transform is saved as a clone and assigned back after drawing, so any later
            // painting is not rotated.
            Matrix matrix = g.Transform;
            Matrix matrix0 = matrix.Clone();
            // Rotating around the center by the same signed angle makes the text lie along the
            // hand; LineAlignment Center centers it vertically on the hand's line.
            matrix.RotateAt((float)degree, _centerPoint);

            g.Transform = matrix;
            StringFormat format = new StringFormat();
            format.LineAlignment = StringAlignment.Center;
            using (Brush _fnbr = new SolidBrush(ForeColor))
            {
                g.DrawString(this.Text, this.Font, _fnbr, _centerPoint, format);
            }
            g.Transform = matrix0;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A left press selects a value and takes focus; OnMouseMove repeats the selection
            // while the left button is held, so dragging moves the hand.
            if (e.Button == MouseButtons.Left)
            {
                MouseSelect(new Point(e.X, e.Y));
                if (!Focused)
                    Focus();
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                MouseSelect(new Point(e.X, e.Y));
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Turns a pointer position into Value. A hit within MOUSE_OFFSET of a tick takes that
        /// tick's value. Otherwise the pointer's angle around the cached center is mapped back
        /// through the scale range.
        /// </summary>
        protected virtual void MouseSelect(Point mousePosition)
        {
            // Ticks are tested in list order, and the first box containing the point wins.
            foreach (Mark m in _ticks)
            {
                Rectangle rect = new Rectangle(m.Position.X - MOUSE_OFFSET, m.Position.Y - MOUSE_OFFSET, 2 * MOUSE_OFFSET + 1, 2 * MOUSE_OFFSET + 1);
                if (rect.Contains(mousePosition))
                {
                    Value = m.Value;
                    return;
                }
            }

            // A zero angle range would divide by zero below, so in that case only tick hits can
            // change the value.
            if (MaximumScale == MinimumScale)
                return;

            int x = mousePosition.X - _centerPoint.X;
            int y = mousePosition.Y - _centerPoint.Y;

            // Atan2 yields -180..180 degrees after conversion, measured clockwise on screen like
            // the tick layout; negating it matches the counterclockwise layout.
            double angle = Math.Atan2(y, x);
            if (Counterclockwise)
            {
                angle = -angle;
            }

            int degree = (int)(angle * 180.0 / Math.PI);

            // Both ends are reduced to one turn. If the end then does not lie above the start, a
            // turn is added so the arc is one increasing interval: scale 270 to 450 gives min 270
            // and max 90, then max 450.
            int min = MinimumScale % HALF_MAX;
            int max = MaximumScale % HALF_MAX;

            if (min >= max && MinimumScale != MaximumScale)
                max += HALF_MAX;

            // One turn is added or removed to bring the pointer angle into the arc's frame. With
            // arc 270..450, a pointer straight right reads 0, becomes 360 and maps halfway, (360 -
            // 270) / 180.
            if (degree < min)
            {
                degree += HALF_MAX;
            }
            else if (degree > max)
            {
                degree -= HALF_MAX;
            }

            // Inside the arc the angle maps linearly back to a value, truncated to an integer. The
            // result stays within MinimumValue..MaximumValue, so the Value setter does not throw.
            if (degree >= min && degree <= max)
                Value = (int)((double)(degree - min) /
                    (double)(max - min) * (MaximumValue - MinimumValue)) + MinimumValue;

            // A pointer still outside the arc after the shift snaps to an end: below min sets
            // MaximumValue, and above max sets MinimumValue.
            if (degree < min)
            {
                Value = MaximumValue;
                return;
            }
            if (degree > max)
            {
                Value = MinimumValue;
                return;
            }
        }
    }
}
