/*
 * Implements a circular dial control that lets the user pick an integer Value between MinimumValue
 * and MaximumValue by clicking or dragging, plus a drop-down property editor that hosts an editor
 * control holding such a dial. Values are mapped linearly onto an arc from MinimumScale to
 * MaximumScale degrees, and the angles are negated when Counterclockwise is set. OnLayout uses
 * PointerPosition and AutoRecalc to place the dial's center in the client area, then fills
 * tickArray with each tick's screen position and stores center and m_Diameter. OnPaint and
 * MouseSelect both read that shared state, so the setters that change geometry call PerformLayout
 * before Refresh. RotationAngleEditor shows its control in a drop-down and, on its next
 * GetEditStyle call, copies the negated AngleControl.Value into the edited cell type.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Text;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
namespace FarPoint.Win.Spread.CellType
{
    /// <include file='doc/RotationAngle.xml' path='doc/RotationAngle/class[@name="RotationAngle"]/*' />
    [ToolboxItem(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public class RotationAngle : Control
    {
        /// <summary>
        /// Classifies an angle as one of the four axis directions or one of the open quadrants
        /// between them, in order of increasing degree. Positions are computed as center + r*sin
        /// and screen Y grows downward, so PositiveYAxis (90) points below the center on screen.
        /// </summary>
        protected enum Coordinate
        {
            PositiveXAxis,
            FirstQuadrant,
            PositiveYAxis,
            SecondQuadrant,
            NegativeXAxis,
            ThirdQuadrant,
            NegativeYAxis,
            FourthQuadrant
        }

        private const int ONE_POINT_SIZE = 7;
        /// <summary>
        /// Side length in pixels of the small square drawn for ticks whose value is not a multiple
        /// of HUNDRED_FIVE_POINT_DEGREE.
        /// </summary>
        private const int SEVEN_POINT_SIZE = 2;
        /// <summary>
        /// Tick values divisible by this (45) are drawn as larger outlined diamonds instead of
        /// small squares.
        /// </summary>
        private const int HUNDRED_FIVE_POINT_DEGREE = 45;
        /// <summary>
        /// Tick spacing in value units, used whenever OnLayout's density estimate is not zero.
        /// </summary>
        private const int SMALL_TICK_GAP = 15;
        /// <summary>
        /// Range that Value must stay within; the two setters keep minimum &lt;= maximum.
        /// </summary>
        int m_MinimumValue = 0, m_MaximumValue = 360;
        /// <summary>
        /// INIT_MARK_DIAMATER is the margin OnLayout trims from each side of the client area. It is
        /// also the size of the square hit box around each tick in MouseSelect and the amount the
        /// hand is shortened in DrawHand.
        /// </summary>
        private const int INIT_MARK_DIAMATER = 9, NUM_720 = 360, NUM_180 = 180, NUM_90 = 90, NUM_0 = 0;
        /// <summary>
        /// Current selection; it starts at 0, which is inside the default range 0..360.
        /// </summary>
        private int m_Value = 0;

        /// <summary>
        /// Backing delegate for the ValueChanged event, invoked by OnValueChanged.
        /// </summary>
        private EventHandler ValueChangedHandler;
        /// <summary>
        /// When true, angles are negated before drawing and hit testing, so increasing values run
        /// the other way round the dial.
        /// </summary>
        private bool m_Counterclockwise = false;
        private Color m_TickColor = SystemColors.WindowText;
        /// <summary>
        /// Fill color for the tick whose value equals Value exactly.
        /// </summary>
        private Color m_SelectedTickColor = Color.Red;

        // max and min scales
        private int m_MinimumScale = 0, m_MaximumScale = 360;

        /// <summary>
        /// Mark objects in increasing value order, rebuilt on every layout. DrawTicks and
        /// MouseSelect read them, so they reflect the geometry as of the last OnLayout.
        /// </summary>
        private ArrayList tickArray = new ArrayList();
        /// <summary>
        /// Dial center in client coordinates, set by OnLayout from AutoRecalc and used by DrawHand
        /// and MouseSelect.
        /// </summary>
        private Point center = Point.Empty;
        /// <summary>
        /// Distance from center to the tick marks, used as a radius; DrawHand subtracts
        /// INIT_MARK_DIAMATER from it for the hand length.
        /// </summary>
        private int m_Diameter;

        /// <summary>
        /// A tick mark: its computed client-area position and the value that is selected when it is
        /// clicked.
        /// </summary>
        protected class Mark
        {
            public Point Position;
            public int Value;
            public Mark(Point position, int value)
            {
                this.Position = position;
                this.Value = value;
            }
        }
        /// <summary>
        /// Gets the Coordinate value from the degree specified.
        /// </summary>
        /// <param name="degree">The degree that is used to determine the coordinate.</param>
        /// <include file='doc/RotationAngle.xml' path='doc/RotationAngle/methods[@name="DegreeToCoordinate"]/*' />
        protected static Coordinate DegreeToCoordinate(int degree)
        {
            // Wraps negative angles into range, e.g. -30 becomes 360 + (-30) = 330, which is
            // FourthQuadrant.
            if (degree < 0)
            {
                degree = NUM_720 + degree % NUM_720;
            }
            // Reduces angles above 360 modulo 360, e.g. 450 becomes 90 (PositiveYAxis). Exactly
            // 360 is left as is and falls through to FourthQuadrant.
            if (degree > NUM_720)
            {
                degree = degree % NUM_720;
            }
            // Exact multiples of 90 map to axis members, and any angle strictly between two axes
            // maps to the quadrant member.
            if (degree == NUM_0)
            {
                return Coordinate.PositiveXAxis;
            }
            else if (degree < NUM_90)
            {
                return Coordinate.FirstQuadrant;
            }
            else if (degree == NUM_90)
            {
                return Coordinate.PositiveYAxis;
            }
            else if (degree < NUM_180)
            {
                return Coordinate.SecondQuadrant;
            }
            else if (degree == NUM_180)
            {
                return Coordinate.NegativeXAxis;
            }
            else if (degree < 270)
            {
                return Coordinate.ThirdQuadrant;
            }
            else if (degree == 270)
            {
                return Coordinate.NegativeYAxis;
            }
            else
            {
                return Coordinate.FourthQuadrant;
            }
        }
        /// <summary>
        /// ResizeRedraw repaints the whole control on resize, and a resize also raises Layout,
        /// which recomputes tick positions. Double buffering keeps the frequent repaints made while
        /// dragging from flickering.
        /// </summary>
        public RotationAngle()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            BackColor = SystemColors.Window;

        }
        /// <include file='doc/RotationAngle.xml' path='doc/RotationAngle/class[@name="RotationAngle"]/property[@name="MinimumValue"]/*' />
        [RefreshProperties(RefreshProperties.Repaint)]
        public virtual int MinimumValue
        {
            get
            {
                return m_MinimumValue;
            }
            set
            {
                // Setting an equal value does nothing. A value above MaximumValue throws before
                // any state changes. PerformLayout must run before Refresh so that tickArray is
                // rebuilt for the new range before painting.
                if (m_MinimumValue != value)
                {
                    if (value > m_MaximumValue)
                    {
                        throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.MinimumValueExceedMaximumValue"));
                    }
                    m_MinimumValue = value;
                    PerformLayout();
                    Refresh();
                }
            }

        }

        /// <include file='doc/RotationAngle.xml' path='doc/RotationAngle/class[@name="RotationAngle"]/property[@name="MaximumValue"]/*' />
        [RefreshProperties(RefreshProperties.Repaint)]
        public virtual int MaximumValue
        {
            get
            {
                return m_MaximumValue;
            }
            set
            {
                // Mirrors MinimumValue: it rejects values below the minimum, and otherwise
                // rebuilds the ticks and then repaints.
                if (m_MaximumValue != value)
                {
                    if (value < m_MinimumValue)
                    {
                        throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.MaximumValueSmallerThanMinimumValue"));
                    }
                    m_MaximumValue = value;
                    PerformLayout();
                    Refresh();
                }
            }

        }

        /// <include file='doc/RotationAngle.xml' path='doc/RotationAngle/class[@name="RotationAngle"]/property[@name="Value"]/*' />
        /// <include file='doc/RotationAngle.xml' path='doc/RotationAngle/class[@name="RotationAngle"]/defaultEvent/*' />
        [RefreshProperties(RefreshProperties.Repaint)]
        public virtual int Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                // Only Refresh is needed here, because tick positions do not depend on Value.
                // ValueChanged fires after the repaint, and only when the value actually changes.
                // An out-of-range value throws before anything is modified.
                if (m_Value != value)
                {
                    if (value < m_MinimumValue || value > m_MaximumValue)
                    {
                        throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.ValueOutOfMaxMinRange"));
                    }
                    m_Value = value;
                    Refresh();
                    OnValueChanged(EventArgs.Empty);
                }
            }

        }

        /// <include file='doc/RotationAngle.xml' path='doc/RotationAngle/class[@name="RotationAngle"]/methods[@name="OnValueChanged"]/*' />
        protected virtual void OnValueChanged(EventArgs e)
        {
            // Raises the event only when at least one handler is attached.
            if (null != ValueChangedHandler)
                ValueChangedHandler(this, e);
        }

        /// <include file='doc/RotationAngle.xml' path='doc/RotationAngle/class[@name="RotationAngle"]/events[@name="ValueChanged"]/*' />
        public event EventHandler ValueChanged
        {
            // Explicit accessors store subscribers in the private ValueChangedHandler delegate
            // that OnValueChanged invokes.
            add
            {
                ValueChangedHandler += value;
            }
            remove
            {
                ValueChangedHandler -= value;
            }
        }

        /// <include file='doc/RotationAngle.xml' path='doc/RotationAngle/class[@name="RotationAngle"]/property[@name="Counterclockwise"]/*' />
        [RefreshProperties(RefreshProperties.Repaint)]
        public bool Counterclockwise
        {
            get
            {
                return m_Counterclockwise;
            }
            set
            {
                // Reversing direction moves every tick position, so the layout is rebuilt before
                // the repaint.
                if (m_Counterclockwise != value)
                {
                    m_Counterclockwise = value;
                    PerformLayout();
                    Refresh();
                }
            }
        }

        /// <include file='doc/RotationAngle.xml' path='doc/RotationAngle/class[@name="RotationAngle"]/property[@name="TickColor"]/*' />
        public virtual Color TickColor
        {
            get
            {
                return m_TickColor;
            }
            set
            {
                // Repaints on every assignment, even when the color is unchanged, because there is
                // no equality check.
                m_TickColor = value;
                Refresh();
            }
        }

        /// <include file='doc/RotationAngle.xml' path='doc/RotationAngle/class[@name="RotationAngle"]/property[@name="SelectedTickColor"]/*' />
        public virtual Color SelectedTickColor
        {
            get
            {
                return m_SelectedTickColor;
            }
            set
            {
                m_SelectedTickColor = value;
                Refresh();
            }
        }
        /// <summary>
        /// DrawHand draws Text along the hand, and its measured width sets where the hand line
        /// starts, so any change needs a repaint.
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                Refresh();
            }
        }

        /// <include file='doc/RotationAngle.xml' path='doc/RotationAngle/class[@name="RotationAngle"]/property[@name="MinimumScale"]/*' />
        public int MinimumScale
        {
            get
            {
                return m_MinimumScale;
            }
            set
            {
                // The bound is checked before the equality test, so an invalid value throws an
                // ArgumentException with no message even when nothing would change.
                if (value > m_MaximumScale)
                {
                    throw new ArgumentException();
                }
                if (m_MinimumScale != value)
                {
                    m_MinimumScale = value;
                    PerformLayout();
                    Refresh();
                }
            }
        }

        /// <include file='doc/RotationAngle.xml' path='doc/RotationAngle/class[@name="RotationAngle"]/property[@name="MaximumScale"]/*' />
        public int MaximumScale
        {
            get
            {
                return m_MaximumScale;
            }
            set
            {
                // Mirrors MinimumScale: the scale range must keep minimum <= maximum, and a change
                // rebuilds the layout.
                if (value < m_MinimumScale)
                {
                    throw new ArgumentException();
                }
                if (m_MaximumScale != value)
                {
                    m_MaximumScale = value;
                    PerformLayout();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Chooses where to anchor the dial center within the client area so that a partial arc
        /// fits the space. The outer switch picks the quadrant of the start angle and the inner
        /// switch the quadrant of the end angle. For example, scale 0..180 clockwise sweeps right,
        /// down and left, i.e. the lower half, so the center goes to TopCenter. The default scale
        /// 0..360 has its end at 360, which is FourthQuadrant, so the result is MiddleCenter.
        /// </summary>
        private ContentAlignment PointerPosition()
        {
            // Span of the arc in degrees. Comparing DegreeToCoordinate with 0 matches
            // PositiveXAxis, the first enum member, so the corner placements below apply only to
            // spans that DegreeToCoordinate classifies as 0..89.
            int calcAngle = MaximumScale - MinimumScale;
            ContentAlignment alignment = ContentAlignment.MiddleCenter;
            switch (DegreeToCoordinate(MinimumScale))
            {
                case Coordinate.PositiveXAxis:
                case Coordinate.FirstQuadrant:
                    switch (DegreeToCoordinate(MaximumScale))
                    {
                        case Coordinate.PositiveXAxis:
                        case Coordinate.FirstQuadrant:
                            if (DegreeToCoordinate(calcAngle) == 0 ||
                                DegreeToCoordinate(calcAngle) == Coordinate.FirstQuadrant)
                            {
                                // Example: scale 0..45 clockwise occupies the lower-right quarter,
                                // so the center sits at the top-left corner. Counterclockwise
                                // flips the arc upward, and the center then sits at the
                                // bottom-left.
                                alignment = (Counterclockwise ? ContentAlignment.BottomLeft : ContentAlignment.TopLeft);
                            }
                            else
                            {
                                alignment = ContentAlignment.MiddleCenter;
                            }
                            break;
                        case Coordinate.PositiveYAxis:
                            alignment = (Counterclockwise ? ContentAlignment.BottomLeft : ContentAlignment.TopLeft);
                            break;
                        case Coordinate.SecondQuadrant:
                        case Coordinate.NegativeXAxis:
                            // An arc from the right axis round to the left axis is a half circle,
                            // so the center goes at the middle of the top edge, or the bottom edge
                            // when counterclockwise.
                            alignment = (Counterclockwise ? ContentAlignment.BottomCenter : ContentAlignment.TopCenter);
                            break;
                        case Coordinate.ThirdQuadrant:
                        case Coordinate.NegativeYAxis:
                        case Coordinate.FourthQuadrant:
                            // Arcs that reach past 180 degrees need the full circle, so the center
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
                            if (DegreeToCoordinate(calcAngle) == 0 ||
                                DegreeToCoordinate(calcAngle) == Coordinate.FirstQuadrant)
                            {
                                alignment = (Counterclockwise ? ContentAlignment.BottomRight : ContentAlignment.TopRight);
                            }
                            else
                            {
                                alignment = ContentAlignment.MiddleCenter;
                            }
                            break;
                        case Coordinate.NegativeXAxis:
                            alignment = (Counterclockwise ? ContentAlignment.BottomRight : ContentAlignment.TopRight);
                            break;
                        case Coordinate.ThirdQuadrant:
                        case Coordinate.NegativeYAxis:
                            // Example: scale 90..270 clockwise runs down, left and up, i.e. the
                            // left half, so the center goes at the middle of the right edge.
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
                            alignment = (Counterclockwise ? ContentAlignment.TopCenter : ContentAlignment.BottomCenter);
                            break;
                        case Coordinate.FirstQuadrant:
                        case Coordinate.PositiveYAxis:
                        case Coordinate.SecondQuadrant:
                            alignment = ContentAlignment.MiddleCenter;
                            break;
                        case Coordinate.NegativeXAxis:
                        case Coordinate.ThirdQuadrant:
                            if (DegreeToCoordinate(calcAngle) == 0 ||
                                DegreeToCoordinate(calcAngle) == Coordinate.FirstQuadrant)
                            {
                                alignment = (Counterclockwise ? ContentAlignment.TopRight : ContentAlignment.BottomRight);
                            }
                            else
                            {
                                alignment = ContentAlignment.MiddleCenter;
                            }
                            break;
                        case Coordinate.NegativeYAxis:
                            alignment = (Counterclockwise ? ContentAlignment.TopRight : ContentAlignment.BottomRight);
                            break;
                        case Coordinate.FourthQuadrant:
                            alignment = (Counterclockwise ? ContentAlignment.TopCenter : ContentAlignment.BottomCenter);
                            break;
                    }
                    break;
                case Coordinate.NegativeYAxis:
                case Coordinate.FourthQuadrant:
                    switch (DegreeToCoordinate(MaximumScale))
                    {
                        case Coordinate.PositiveXAxis:
                            alignment = (Counterclockwise ? ContentAlignment.TopLeft : ContentAlignment.BottomLeft);
                            break;
                        case Coordinate.FirstQuadrant:
                        case Coordinate.PositiveYAxis:
                            // Example: scale 270..450 is classified with the end at 90 (450
                            // reduced). The arc covers up, right and down, i.e. the right half, so
                            // the center goes at the middle of the left edge.
                            alignment = ContentAlignment.MiddleLeft;
                            break;
                        case Coordinate.SecondQuadrant:
                        case Coordinate.NegativeXAxis:
                        case Coordinate.ThirdQuadrant:
                            alignment = ContentAlignment.MiddleCenter;
                            break;
                        case Coordinate.NegativeYAxis:
                        case Coordinate.FourthQuadrant:
                            if (DegreeToCoordinate(calcAngle) == 0 ||
                                DegreeToCoordinate(calcAngle) == Coordinate.FirstQuadrant)
                            {
                                alignment = (Counterclockwise ? ContentAlignment.TopLeft : ContentAlignment.BottomLeft);
                            }
                            else
                            {
                                alignment = ContentAlignment.MiddleCenter;
                            }
                            break;
                    }
                    break;
            }
            return alignment;
        }


        /// <summary>
        /// Turns the alignment from PointerPosition into a center point on the rectangle and a
        /// radius (the diameter out value) that fits the arc inside it.
        /// </summary>
        private void AutoRecalc(Rectangle rect, out Point point, out int diameter)
        {
            ContentAlignment alignment = PointerPosition();
            point = rect.Location;
            diameter = 0;

            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                    {
                        point.X = rect.Left;
                        point.Y = rect.Top;
                        // For a corner center only a quarter circle is drawn, so the radius can
                        // use the whole shorter side.
                        diameter = (rect.Width < rect.Height) ? rect.Width : rect.Height;
                        break;
                    }
                case ContentAlignment.TopRight:
                    {
                        point.X = rect.Right;
                        point.Y = rect.Top;
                        diameter = (rect.Width < rect.Height) ? rect.Width : rect.Height;
                        break;
                    }
                case ContentAlignment.BottomLeft:
                    {
                        point.X = rect.Left;
                        point.Y = rect.Bottom;
                        diameter = (rect.Width < rect.Height) ? rect.Width : rect.Height;
                        break;
                    }
                case ContentAlignment.BottomRight:
                    {
                        point.X = rect.Right;
                        point.Y = rect.Bottom;
                        diameter = (rect.Width < rect.Height) ? rect.Width : rect.Height;
                        break;
                    }
                case ContentAlignment.TopCenter:
                    {
                        point.X = rect.Left + rect.Width / 2;
                        point.Y = rect.Top;
                        // A half circle hanging from the top edge needs width 2r and height r, so
                        // r = min(width/2, height). For example, a 200x80 rectangle gives min(100,
                        // 80) = 80.
                        diameter = (rect.Width / 2 < rect.Height) ? rect.Width / 2 : rect.Height;
                        break;
                    }
                case ContentAlignment.MiddleLeft:
                    {
                        point.X = rect.Left;
                        point.Y = rect.Top + rect.Height / 2;
                        // A half circle against the left edge needs height 2r and width r, so r =
                        // min(width, height/2).
                        diameter = (rect.Width < rect.Height / 2) ? rect.Width : rect.Height / 2;
                        break;
                    }
                case ContentAlignment.MiddleRight:
                    {
                        point.X = rect.Right;
                        point.Y = rect.Top + rect.Height / 2;
                        diameter = (rect.Width < rect.Height / 2) ? rect.Width : rect.Height / 2;
                        break;
                    }
                case ContentAlignment.BottomCenter:
                    {
                        point.X = rect.Left + rect.Width / 2;
                        point.Y = rect.Bottom;
                        diameter = (rect.Width / 2 < rect.Height) ? rect.Width / 2 : rect.Height;
                        break;
                    }
                case ContentAlignment.MiddleCenter:
                {
                    point.X = rect.Left + rect.Width / 2;
                    point.Y = rect.Top + rect.Height / 2;
                    // A full circle centered in the rectangle gets half the shorter side, e.g.
                    // 200x100 gives 50.
                    diameter = ((rect.Width < rect.Height) ? rect.Width : rect.Height) / 2;
                    break;
                }
            }
        }
        /// <summary>
        /// Recomputes the center, the radius and every tick position from the current size, value
        /// range, scale range and direction. The results are stored in fields that painting and
        /// mouse selection read later.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            Rectangle clientRect = ClientRectangle;
            // Trims INIT_MARK_DIAMATER on every side so that diamonds and hit boxes centered on
            // the ring stay inside the control.
            clientRect.Inflate(-INIT_MARK_DIAMATER, -INIT_MARK_DIAMATER);

            Point centerPoint;
            int diameter;
            AutoRecalc(clientRect, out centerPoint, out diameter);

            // Approximate circumference of the ring in pixels (2πr).
            int circlySize = (int)(diameter * 2 * Math.PI);
            int allValues = MaximumValue - MinimumValue;
            // Estimates tick density. For example, r = 100 gives a circumference of 628, and a
            // range of 360 gives 360/628*20 = 11.4, truncated to 11, so the gap becomes 15. A
            // range of 10 gives 0.3, truncated to 0, so every integer gets a tick.
            int smallTickGap = (int)((allValues / (double)circlySize) * 20);

            if (smallTickGap == 0)
            {
                smallTickGap = 1;
            }
            else
            {
                smallTickGap = SMALL_TICK_GAP;
            }

            // Rounds MinimumValue up to the next multiple of the gap, e.g. a minimum of 20 with a
            // gap of 15 gives (1 + 1) * 15 = 30. A minimum that is already a multiple is kept.
            int firstMark = (MinimumValue / smallTickGap + (MinimumValue % smallTickGap == 0 ? 0 : 1)) * smallTickGap;

            // The list is cleared before it is refilled, so stale marks from the previous size or
            // range never remain.
            tickArray.Clear();
            for (int markValue = firstMark; markValue <= MaximumValue; markValue += smallTickGap)
            {
                // Maps the value linearly onto the scale arc. For example, value 90 in the range
                // 0..360 on scale 0..360 gives t = 90 degrees, which is then converted to radians.
                double t = ((double)(markValue - MinimumValue) / allValues) * (MaximumScale - MinimumScale) + MinimumScale;
                t = (t * Math.PI / NUM_180);
                if (Counterclockwise)
                {
                    t = -t;
                }
                double c = Math.Cos(t);
                double s = Math.Sin(t);
                // Y is added with sin, and screen Y points down, so positive angles advance
                // clockwise on screen. The casts truncate toward zero.
                int x = centerPoint.X + (int)(diameter * c);
                int y = centerPoint.Y + (int)(diameter * s);
                tickArray.Add(new Mark(new Point(x, y), markValue));
            }
            // Saved for DrawHand and MouseSelect, which have no layout data of their own.
            center = centerPoint;
            m_Diameter = diameter;
            base.OnLayout(levent);
        }

        /// <summary>
        /// Ticks are painted first and the hand is drawn over them. The frame is drawn last, around
        /// the clip rectangle inset by one pixel.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            DrawTicks(e.Graphics);
            DrawHand(e.Graphics);
            base.OnPaint(e);
            Rectangle clipRect = e.ClipRectangle;
            clipRect.Inflate(-1, -1);
            e.Graphics.DrawRectangle(SystemPens.WindowFrame, clipRect);
        }

        /// <summary>
        /// Enabled follows the parent here. Switching colors through the TickColor setter also
        /// triggers a repaint.
        /// </summary>
        protected override void OnParentEnabledChanged(EventArgs e)
        {
            if (Enabled)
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
        /// Draws each stored mark as a diamond or a small square, highlighting the one equal to
        /// Value. It iterates from the last mark to the first.
        /// </summary>
        protected virtual void DrawTicks(Graphics g)
        {
            for (int index = tickArray.Count - 1; index >= 0; index--)
            {
                Mark mark = tickArray[index] as Mark;
                Point[] diamond = new Point[4];
                bool flag = false;
                // Values that are multiples of 45 (for example 0, 45 or 90) get a diamond with a
                // 3-pixel half-size. Other values get the small square.
                if (mark.Value % HUNDRED_FIVE_POINT_DEGREE == 0)
                {
                    diamond[0] = new Point(mark.Position.X, mark.Position.Y - 3);
                    diamond[1] = new Point(mark.Position.X + 3, mark.Position.Y);
                    diamond[2] = new Point(mark.Position.X, mark.Position.Y + 3);
                    diamond[3] = new Point(mark.Position.X - 3, mark.Position.Y);
                }
                else
                {
                    flag = true;
                    // The square spans from (X-1, Y-1), SEVEN_POINT_SIZE pixels wide, and is
                    // filled only; flag suppresses the outline below.
                    diamond[0] = new Point(mark.Position.X - 1, mark.Position.Y - 1);
                    diamond[1] = new Point(mark.Position.X + SEVEN_POINT_SIZE - 1, mark.Position.Y - 1);
                    diamond[2] = new Point(mark.Position.X + SEVEN_POINT_SIZE - 1, mark.Position.Y + SEVEN_POINT_SIZE - 1);
                    diamond[3] = new Point(mark.Position.X - 1, mark.Position.Y + SEVEN_POINT_SIZE - 1);
                }
                // Highlighting requires an exact match. For example, Value 20 with ticks every 15
                // highlights no tick.
                if (mark.Value == Value)
                {
                    using (Brush brush = new SolidBrush(SelectedTickColor))
                    {
                        g.FillPolygon(brush, diamond);
                    }
                }
                else
                {
                    using (Brush brush = new SolidBrush(TickColor))
                    {
                        g.FillPolygon(brush, diamond);
                    }
                }
                // Diamonds also get an outline, always in TickColor, so a selected diamond has a
                // SelectedTickColor fill with a TickColor border.
                if (!flag)
                {
                    using (Pen pen = new Pen(TickColor))
                    {
                        g.DrawPolygon(pen, diamond);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the hand at the angle for Value, using the same linear mapping as OnLayout, and
        /// writes Text along it, rotated to the hand's direction.
        /// </summary>
        protected virtual void DrawHand(Graphics g)
        {
            double t = ((double)(Value - MinimumValue) / (MaximumValue - MinimumValue)) * (MaximumScale - MinimumScale) + MinimumScale;
            if (Counterclockwise)
            {
                t = -t;
            }
            double handAngle = t * Math.PI / NUM_180;
            // The line starts one text-width from the center, so the hand is drawn outward from
            // where the rotated text ends rather than across it.
            int textWidth = (int)g.MeasureString(Text, Font).Width;
            // Stops the hand INIT_MARK_DIAMATER short of the tick ring.
            int handLength = m_Diameter - INIT_MARK_DIAMATER;

            using (Pen pen = new Pen(ForeColor))
            {
                g.DrawLine(pen, new Point(center.X + (int)(textWidth * Math.Cos(handAngle)), center.Y + (int)(textWidth * Math.Sin(handAngle))), new Point(center.X + (int)(handLength * Math.Cos(handAngle)), center.Y + (int)(handLength * Math.Sin(handAngle))));
            }
            // Store the original transformation
            Matrix om = g.Transform;
            // A copy of the current transform is rotated, so the original can be restored after
            // the text is drawn.
            Matrix nm = om.Clone();

            // RotateAt takes degrees, so t is used here, not the radian value handAngle.
            nm.RotateAt((float)t, center);

            g.Transform = nm;
            // Centers the text vertically on the hand line, starting at the dial center.
            StringFormat strFormat = new StringFormat();
            strFormat.LineAlignment = StringAlignment.Center;
            using (Brush brush = new SolidBrush(ForeColor))
            {
                g.DrawString(Text, Font, brush, center, strFormat);
            }

            // Restore the original transformation
            g.Transform = om;

        }

        /// <summary>
        /// A left click selects a value and takes focus.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                MouseSelect(new Point(e.X, e.Y));
                if (!Focused)
                {
                    Focus();
                }
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Dragging with the left button held keeps updating Value as the pointer moves.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                MouseSelect(new Point(e.X, e.Y));
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Picks a value for a pointer position. An exact hit on a tick wins; otherwise the
        /// pointer's angle around the center is mapped back through the scale range, and angles
        /// outside the arc snap to the nearer end.
        /// </summary>
        protected virtual void MouseSelect(Point mousePosition)
        {
            foreach (Mark mark in this.tickArray)
            {
                // The hit box is INIT_MARK_DIAMATER pixels square, offset by 4 (9/2 in integer
                // division) to center it on the mark.
                Rectangle tick = new Rectangle(mark.Position.X - INIT_MARK_DIAMATER / 2, mark.Position.Y - INIT_MARK_DIAMATER / 2, INIT_MARK_DIAMATER, INIT_MARK_DIAMATER);
                if (tick.Contains(mousePosition))
                {
                    Value = mark.Value;
                    return;
                }
            }

            // With no angular span the angle-to-value mapping below would divide by zero, so only
            // tick hits apply.
            if (MaximumScale == MinimumScale)
            {
                return;
            }

            int x = mousePosition.X - this.center.X;
            int y = mousePosition.Y - this.center.Y;

            // Atan2 returns -π..π, measured with screen Y down, matching the drawing math.
            double rad = Math.Atan2(y, x);
            if (Counterclockwise)
            {
                rad = -rad;

            }
            // Converts to whole degrees, truncating toward zero.
            int degree = (int)(rad * NUM_180 / Math.PI);
            // Brings both ends into one turn. If the end wraps to or before the start, a turn is
            // added, e.g. scale 0..360 gives 0..0 and then 0..360, and scale 270..450 gives
            // 270..90 and then 270..450.
            int min = MinimumScale % NUM_720, max = MaximumScale % NUM_720;
            if (min >= max && MinimumScale != MaximumScale)
            {
                max += NUM_720;
            }
            // Moves the pointer angle by one turn to fall within or nearest the arc, e.g. -90
            // (straight up) becomes 270 when min is 0.
            if (degree < min)
            {
                degree += NUM_720;
            }
            else if (degree > max)
            {
                degree -= NUM_720;
            }
            // Linear inverse of the layout mapping. For example, with scale 0..360 and range
            // 0..360, an angle of 270 gives Value 270.
            if (degree >= min && degree <= max)
            {
                Value = (int)((double)(degree - min) / (max - min) * (MaximumValue - MinimumValue)) + MinimumValue;
            }
            // For angles still outside the arc: with scale 0..90, pointing at 135 becomes -225,
            // which is below min, so Value snaps to MaximumValue; pointing at -45 becomes 315,
            // which is above max, so Value snaps to MinimumValue.
            if (degree < min)
            {
                Value = MaximumValue;
                return;
            }
            else
            {
                if (degree > max)
                {
                    Value = MinimumValue;
                }
            }
        }
    }
}

/// <summary>
/// Property-grid editor that edits a value in a drop-down RotationEditorControl. The control from
/// the last edit is kept until the next GetEditStyle call.
/// </summary>
internal class RotationAngleEditor : UITypeEditor
{
    private RotationEditorControl m_Control;

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
        // If a previous drop-down left its control behind, the negated AngleControl.Value is
        // written to the instance when it is an EditBaseCellType, and the control is then
        // released.
        if (m_Control != null && context != null && context.Instance != null)
        {
            EditBaseCellType editBaseCell = context.Instance as EditBaseCellType;
            if(editBaseCell != null)
            editBaseCell.TextRotationAngle = -m_Control.AngleControl.Value;
            m_Control = null;
        }
        // A drop-down is offered whenever there is an instance being edited; otherwise the base
        // style is used.
        if (context != null && context.Instance != null)
        {
            return UITypeEditorEditStyle.DropDown;
        }
        return base.GetEditStyle(context);
    }

    /// <summary>
    /// Shows the editor control in the drop-down and returns its Angle. Without a context,
    /// instance, provider or editor service, the original value is returned unchanged.
    /// </summary>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        IWindowsFormsEditorService svc = null;

        if (context != null && context.Instance != null && provider != null)
        {
            svc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
        }
        if (svc != null)
        {
            m_Control = new RotationEditorControl(value, svc);
            // DropDownControl returns only after the drop-down closes, so Angle is read after the
            // user is done.
            svc.DropDownControl(m_Control);

            value = m_Control.Angle;
        }
        return value;
    }
}
