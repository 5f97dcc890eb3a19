/*
 * Draws a clock from one DateTime and lets the mouse change that time. Every change goes through
 * the CurrentTime setter, which repaints and raises TimeChanged; the timer tick, AutoStart and the
 * dragged hands all write through it. Painting splits the client area into a face square and a
 * text strip below it. The hit test and the angle reading use the same FaceBounds, so a layout
 * change moves both together. A drag runs from MouseDown, which picks the nearest movable hand,
 * through MouseMove, which turns the pointer angle into a time, to MouseUp, which ends it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace FarPoint.PluginCalendar.WinForms
{
    /// <summary>
    /// A clock control: it shows <see cref="CurrentTime"/> on a round face with hands and/or as text
    /// (<see cref="ClockStyle"/>), runs on its own when <see cref="AutoStart"/> is set, and lets the
    /// user set the time by dragging the hands (<see cref="AllowMoveHands"/>).
    /// </summary>
    [ToolboxItem(true), DefaultEvent("TimeChanged"), DefaultProperty("CurrentTime")]
    public class FpClock : Control
    {
        /// <summary>
        /// Starts at midnight of the day the control is made. The constructor's call to AutoStart
        /// replaces it with the current time when it is turned on.
        /// </summary>
        private DateTime currentTime = DateTime.Today;
        private ClockStyle clockStyle = ClockStyle.Analog;
        private AllowMoveHands allowMoveHands = AllowMoveHands.MinuteAndHour;
        private bool showAMPM;
        private bool showSeconds = true;
        private bool autoStart;
        /// <summary>
        /// Ticks once a second while AutoStart is on; Dispose stops and disposes it together with
        /// the control.
        /// </summary>
        private readonly Timer timer;
        /// <summary>
        /// Holds the hand the left button has held since MouseDown, until MouseUp. It is None when
        /// no drag is under way, and only then does the timer tick update the time.
        /// </summary>
        private Hand draggedHand = Hand.None;
        /// <summary>
        /// Set by a double-click in OnceInDoubleClicking mode and cleared on every MouseUp; CanMove
        /// reads it.
        /// </summary>
        private bool movingByDoubleClick;

        private enum Hand
        {
            None,
            Hour,
            Minute,
            Second,
        }

        /// <summary>Occurs when the time of the clock changes.</summary>
        public event TimeChangedEventHandler TimeChanged;

        /// <summary>Initializes a new clock that runs on its own from the current time.</summary>
        public FpClock() : this(true)
        {
        }

        /// <summary>
        /// Initializes a new clock; with <paramref name="autoStart"/> it starts from the current time
        /// and keeps running, otherwise it shows midnight until <see cref="CurrentTime"/> is set.
        /// </summary>
        public FpClock(bool autoStart)
        {
            // Selectable lets the control take focus on MouseDown. The double buffer and
            // ResizeRedraw let the face be painted off screen and redrawn whole on every resize.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
            ForeColor = SystemColors.WindowText;
            Size = new Size(150, 150);
            timer = new Timer();
            timer.Interval = 1000;
            timer.Tick += OnTimerTick;
            // Setting the property rather than the field starts or stops the timer. When true it
            // also sets the time to now, which raises TimeChanged before any handler can be
            // attached.
            AutoStart = autoStart;
        }

        #region Properties

        /// <summary>Gets or sets the time the clock shows.</summary>
        public DateTime CurrentTime
        {
            get { return currentTime; }
            set
            {
                // Setting the same value again neither repaints nor raises TimeChanged.
                if (value == currentTime)
                    return;
                DateTime previous = currentTime;
                currentTime = value;
                // The field already holds the new value when handlers run, and they receive both
                // the new and the previous value.
                Invalidate();
                OnTimeChanged(new TimeChangedEventArgs(value, previous));
            }
        }

        /// <summary>Gets or sets how the clock shows the time.</summary>
        [DefaultValue(ClockStyle.Analog)]
        public ClockStyle ClockStyle
        {
            get { return clockStyle; }
            set
            {
                clockStyle = value;
                Invalidate();
            }
        }

        /// <summary>Gets or sets which hands the user may drag.</summary>
        [DefaultValue(AllowMoveHands.MinuteAndHour)]
        public AllowMoveHands AllowMoveHands
        {
            get { return allowMoveHands; }
            // This is read when a drag starts, to pick the hand, and on each move, to decide
            // whether the other hands follow.
            set { allowMoveHands = value; }
        }

        /// <summary>Gets or sets whether the time text is written with AM and PM (12 hours).</summary>
        [DefaultValue(false)]
        public bool ShowAMPM
        {
            get { return showAMPM; }
            set
            {
                showAMPM = value;
                Invalidate();
            }
        }

        /// <summary>Gets or sets whether the clock shows the seconds (the second hand and the seconds of the text).</summary>
        [DefaultValue(true)]
        public bool ShowSeconds
        {
            get { return showSeconds; }
            set
            {
                showSeconds = value;
                Invalidate();
            }
        }

        /// <summary>Gets or sets whether the clock runs on its own, from the current time.</summary>
        [DefaultValue(false)]
        public bool AutoStart
        {
            get { return autoStart; }
            set
            {
                autoStart = value;
                // Turning it on jumps to the current time at once rather than waiting for the
                // first tick.
                if (value)
                {
                    CurrentTime = DateTime.Now;
                    timer.Start();
                }
                else
                    timer.Stop();
            }
        }

        #endregion

        /// <summary>Raises <see cref="TimeChanged"/>.</summary>
        protected virtual void OnTimeChanged(TimeChangedEventArgs e)
        {
            TimeChanged?.Invoke(this, e);
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // While a hand is held the tick leaves the time alone, so it does not overwrite the
            // drag as it happens.
            if (draggedHand == Hand.None)
                CurrentTime = DateTime.Now;
        }

        /// <summary>Stops the timer of the clock.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Stop();
                timer.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Layout

        /// <summary>
        /// Every style except Digital draws the round face.
        /// </summary>
        private bool ShowsFace
        {
            get { return clockStyle != ClockStyle.Digital; }
        }

        /// <summary>
        /// Only Digital and AnalogDigital write the time as text.
        /// </summary>
        private bool ShowsText
        {
            get { return clockStyle == ClockStyle.Digital || clockStyle == ClockStyle.AnalogDigital; }
        }

        private Rectangle TextBounds
        {
            get
            {
                Rectangle r = ClientRectangle;
                if (!ShowsFace)
                    return r;
                // The text strip takes the font height plus 6 pixels, but no more than a quarter
                // of the height. At 150 pixels high with a 13 pixel font that is min(37, 19) = 19.
                int h = Math.Min(r.Height / 4, Font.Height + 6);
                return new Rectangle(r.X, r.Bottom - h, r.Width, h);
            }
        }

        private Rectangle FaceBounds
        {
            get
            {
                Rectangle r = ClientRectangle;
                // The face gets only what the text strip leaves. For Digital the strip is the
                // whole area, but then no face is drawn or hit-tested.
                if (ShowsText)
                    r.Height -= TextBounds.Height;
                // The face is the largest square that fits, less 4 pixels, and is centred. With
                // 150 by 131 left that is 127, placed at offset (11, 2). Max keeps the size from
                // going negative in a tiny control.
                int size = Math.Max(0, Math.Min(r.Width, r.Height) - 4);
                return new Rectangle(r.X + (r.Width - size) / 2, r.Y + (r.Height - size) / 2, size, size);
            }
        }

        /// <summary>Gets the text the clock writes for its time.</summary>
        internal string FormatTime()
        {
            // hh with tt gives 12-hour text with the culture's AM/PM designator, and HH gives 24
            // hours. Turning ShowSeconds off drops :ss from either.
            string format = showAMPM ? (showSeconds ? "hh:mm:ss tt" : "hh:mm tt") : (showSeconds ? "HH:mm:ss" : "HH:mm");
            return currentTime.ToString(format, CultureInfo.CurrentCulture);
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            if (ShowsFace)
                PaintFace(g, FaceBounds);
            if (ShowsText)
                TextRenderer.DrawText(g, FormatTime(), Font, TextBounds, Enabled ? ForeColor : SystemColors.GrayText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
            // The focus rectangle goes around the whole control, and only when it has focus and
            // the system asks for focus cues.
            if (Focused && ShowFocusCues)
                ControlPaint.DrawFocusRectangle(g, ClientRectangle);
        }

        private void PaintFace(Graphics g, Rectangle face)
        {
            // Below 8 pixels wide nothing of the face is drawn.
            if (face.Width < 8)
                return;
            // DotNET takes the system control colours, while other styles use BackColor and
            // ForeColor. A disabled clock draws every line in GrayText.
            Color faceColor = clockStyle == ClockStyle.DotNET ? SystemColors.Control : BackColor;
            Color lineColor = Enabled ? (clockStyle == ClockStyle.DotNET ? SystemColors.ControlText : ForeColor) : SystemColors.GrayText;
            if (clockStyle == ClockStyle.Clock3D)
            {
                using (LinearGradientBrush bezel = new LinearGradientBrush(face, SystemColors.ControlLightLight, SystemColors.ControlDark, LinearGradientMode.ForwardDiagonal))
                    g.FillEllipse(bezel, face);
                // Clock3D fills the whole square with the diagonal gradient as a bezel, then
                // shrinks the face on each side by a fourteenth of its width, at least 2 pixels. A
                // 140 pixel face loses 10 pixels a side and becomes 120.
                face.Inflate(-Math.Max(2, face.Width / 14), -Math.Max(2, face.Width / 14));
            }
            using (SolidBrush brush = new SolidBrush(faceColor))
                g.FillEllipse(brush, face);
            using (Pen border = new Pen(lineColor, clockStyle == ClockStyle.DotNET ? 1f : 2f))
                g.DrawEllipse(border, face);

            PointF center = new PointF(face.X + face.Width / 2f, face.Y + face.Height / 2f);
            float radius = face.Width / 2f;
            using (Pen tick = new Pen(lineColor, 1f))
            using (Pen hourTick = new Pen(lineColor, 2f))
            {
                // Draws sixty ticks, 6 degrees apart, all ending at 92% of the radius. Every fifth
                // tick marks an hour: it is 2 pixels wide and starts further in, at 80% against
                // 87%.
                for (int i = 0; i < 60; i++)
                {
                    bool hour = i % 5 == 0;
                    float outer = radius * 0.92f;
                    float inner = hour ? radius * 0.80f : radius * 0.87f;
                    g.DrawLine(hour ? hourTick : tick, PointAt(center, inner, i * 6f), PointAt(center, outer, i * 6f));
                }
            }
            // Numerals appear only on faces at least 80 pixels wide. Their pixel size is a seventh
            // of the radius but never below 6, and they sit at two thirds of the radius; 12 lands
            // at 360 degrees, the top.
            if (face.Width >= 80)
            {
                using (Font numbers = new Font(Font.FontFamily, Math.Max(6f, radius / 7f), FontStyle.Regular, GraphicsUnit.Pixel))
                using (SolidBrush textBrush = new SolidBrush(lineColor))
                using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                {
                    for (int h = 1; h <= 12; h++)
                        g.DrawString(h.ToString(CultureInfo.CurrentCulture), numbers, textBrush, PointAt(center, radius * 0.66f, h * 30f), format);
                }
            }

            // The hour hand moves on with the minutes and the minute hand with the seconds. At
            // 3:30:30 the hour sits at (3 + 0.5) * 30 = 105 degrees and the minute at (30 + 0.5) *
            // 6 = 183.
            float hourAngle = (currentTime.Hour % 12 + currentTime.Minute / 60f) * 30f;
            float minuteAngle = (currentTime.Minute + currentTime.Second / 60f) * 6f;
            using (Pen hourPen = new Pen(lineColor, Math.Max(3f, radius / 14f)) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                g.DrawLine(hourPen, center, PointAt(center, radius * 0.5f, hourAngle));
            using (Pen minutePen = new Pen(lineColor, Math.Max(2f, radius / 22f)) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                g.DrawLine(minutePen, center, PointAt(center, radius * 0.75f, minuteAngle));
            // The second hand jumps in whole seconds and is drawn only when ShowSeconds is set.
            if (showSeconds)
            {
                using (Pen secondPen = new Pen(Enabled ? Color.Red : SystemColors.GrayText, 1f))
                    g.DrawLine(secondPen, center, PointAt(center, radius * 0.82f, currentTime.Second * 6f));
            }
            // The hub is drawn last so it covers the inner ends of the hands.
            float dot = Math.Max(3f, radius / 12f);
            using (SolidBrush hub = new SolidBrush(lineColor))
                g.FillEllipse(hub, center.X - dot / 2, center.Y - dot / 2, dot, dot);
        }

        /// <summary>Gets the point at <paramref name="distance"/> from the centre, <paramref name="degrees"/> clockwise from twelve.</summary>
        private static PointF PointAt(PointF center, float distance, float degrees)
        {
            // Subtracting 90 degrees moves 0 from three o'clock to twelve, and because screen y
            // points down, growing angles run clockwise. 0 degrees gives (center.X, center.Y -
            // distance); 90 gives (center.X + distance, center.Y).
            double radians = (degrees - 90.0) * Math.PI / 180.0;
            return new PointF(center.X + (float)(distance * Math.Cos(radians)), center.Y + (float)(distance * Math.Sin(radians)));
        }

        #endregion

        #region Dragging the hands

        /// <summary>
        /// In the modes that allow every hand, the second hand counts only while it is shown.
        /// OnceInDoubleClicking also needs the flag a double-click sets. Hand.None and any other
        /// mode give false.
        /// </summary>
        private bool CanMove(Hand hand)
        {
            switch (allowMoveHands)
            {
                case AllowMoveHands.Hour:
                    return hand == Hand.Hour;
                case AllowMoveHands.Minutes:
                    return hand == Hand.Minute;
                case AllowMoveHands.MinuteAndHour:
                    return hand == Hand.Hour || hand == Hand.Minute;
                case AllowMoveHands.All:
                case AllowMoveHands.NotRepositionOtherHands:
                    return hand != Hand.Second || showSeconds;
                case AllowMoveHands.OnceInDoubleClicking:
                    return movingByDoubleClick && (hand != Hand.Second || showSeconds);
                default:
                    return false;
            }
        }

        /// <summary>Gets the angle, in degrees clockwise from twelve, of a point of the face.</summary>
        private float AngleOf(Point p)
        {
            Rectangle face = FaceBounds;
            double dx = p.X - (face.X + face.Width / 2.0);
            double dy = p.Y - (face.Y + face.Height / 2.0);
            // Atan2 is 0 to the right and grows downward, so adding 90 puts 0 at twelve and keeps
            // the clockwise order. The result then lies from -90 up to 270, and the negatives of
            // the upper-left quarter are moved up by 360. Straight up gives -90 + 90 = 0, and
            // straight left gives 180 + 90 = 270.
            double degrees = Math.Atan2(dy, dx) * 180.0 / Math.PI + 90.0;
            if (degrees < 0)
                degrees += 360.0;
            return (float)degrees;
        }

        /// <summary>Picks the movable hand whose angle is nearest to the pointer.</summary>
        private Hand HandAt(Point p)
        {
            // Only a press inside the face square counts, including its corners outside the
            // circle; Digital has no face to press.
            if (!ShowsFace || !FaceBounds.Contains(p))
                return Hand.None;
            float angle = AngleOf(p);
            float hourAngle = (currentTime.Hour % 12 + currentTime.Minute / 60f) * 30f;
            // The hit test places the minute hand at whole minutes and the second hand at whole
            // seconds.
            float minuteAngle = currentTime.Minute * 6f;
            float secondAngle = currentTime.Second * 6f;
            Hand best = Hand.None;
            // A hand is caught only within 30 degrees of the pointer; a press farther from every
            // hand starts no drag.
            float bestDistance = 30f;
            // Hands are tried in the order minute, hour, second, and only a strictly nearer hand
            // replaces the best one, so on a tie the minute hand wins.
            foreach (Hand hand in new[] { Hand.Minute, Hand.Hour, Hand.Second })
            {
                if (!CanMove(hand))
                    continue;
                float handAngle = hand == Hand.Hour ? hourAngle : hand == Hand.Minute ? minuteAngle : secondAngle;
                float distance = Math.Abs(angle - handAngle);
                // The gap is measured the short way round the face: a pointer at 350 and a hand at
                // 10 give min(340, 20) = 20.
                distance = Math.Min(distance, 360f - distance);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = hand;
                }
            }
            return best;
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            // Only this mode uses the flag. MouseUp clears it, so it lasts for one press, drag and
            // release.
            if (allowMoveHands == AllowMoveHands.OnceInDoubleClicking)
                movingByDoubleClick = true;
            base.OnDoubleClick(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (CanFocus)
                Focus();
            if (e.Button == MouseButtons.Left)
            {
                // Only the left button starts a drag. Capture keeps MouseMove and MouseUp arriving
                // when the pointer leaves the control.
                draggedHand = HandAt(e.Location);
                if (draggedHand != Hand.None)
                    Capture = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Each move sets the time from the pointer's angle alone. Its distance from the centre
            // does not matter, even outside the face.
            if (draggedHand != Hand.None)
                MoveHand(draggedHand, AngleOf(e.Location));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Both the hand and the flag are cleared on every release, whichever button it is and
            // whether or not a drag was running.
            if (draggedHand != Hand.None)
                Capture = false;
            draggedHand = Hand.None;
            movingByDoubleClick = false;
        }

        /// <summary>Sets the time from the angle a hand was dragged to.</summary>
        private void MoveHand(Hand hand, float angle)
        {
            DateTime t = currentTime;
            // Only NotRepositionOtherHands keeps the other hands still. Every other mode lets the
            // minutes follow the hour hand, and the hour follow the minute hand across twelve.
            bool carry = allowMoveHands != AllowMoveHands.NotRepositionOtherHands;
            switch (hand)
            {
                case Hand.Hour:
                    {
                        // The angle, from 0 to below 360, gives a 12-hour hour, and the current
                        // half of the day is kept, so dragging the hour hand never crosses noon or
                        // midnight.
                        int hour = (int)(angle / 30f) % 12;
                        if (t.Hour >= 12)
                            hour += 12;
                        // The angle within the hour's 30 degrees gives the minutes, 2 per degree.
                        // At 105 degrees that is hour 3 (15 in the afternoon) and 15 * 2 = 30
                        // minutes.
                        int minute = carry ? (int)((angle % 30f) * 2f) % 60 : t.Minute;
                        // The time is rebuilt on the same date, with the seconds kept.
                        CurrentTime = t.Date.AddHours(hour).AddMinutes(minute).AddSeconds(t.Second);
                        break;
                    }
                case Hand.Minute:
                    {
                        // Rounding to the nearest minute can reach 60 near twelve, which % 60
                        // turns into 0: 357 / 6 = 59.5 rounds to 60, then becomes 0.
                        int minute = (int)Math.Round(angle / 6f) % 60;
                        int hour = t.Hour;
                        if (carry)
                        {
                            // Passing twelve moves the hour on (or back).
                            if (t.Minute >= 45 && minute < 15)
                                hour = (hour + 1) % 24;
                            else if (t.Minute < 15 && minute >= 45)
                                hour = (hour + 23) % 24;
                        }
                        // The hour wraps within the same date, so dragging 23:50 past twelve to 5
                        // gives 00:05 of that same day, not the next.
                        CurrentTime = t.Date.AddHours(hour).AddMinutes(minute).AddSeconds(t.Second);
                        break;
                    }
                case Hand.Second:
                    {
                        // Only the seconds change here; no other hand follows, in any mode.
                        int second = (int)Math.Round(angle / 6f) % 60;
                        CurrentTime = t.Date.AddHours(t.Hour).AddMinutes(t.Minute).AddSeconds(second);
                        break;
                    }
            }
        }

        #endregion

        /// <summary>Gets the size that shows the face and the text whole.</summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // proposedSize is not used. Digital measures its current text and adds 8 and 6 pixels,
            // so changing ShowSeconds or ShowAMPM changes the preferred size.
            if (clockStyle == ClockStyle.Digital)
            {
                Size text = TextRenderer.MeasureText(FormatTime(), Font);
                return new Size(text.Width + 8, text.Height + 6);
            }
            // The face styles ask for a 150 pixel square, and AnalogDigital adds a text strip of
            // the font height plus 6.
            return clockStyle == ClockStyle.AnalogDigital ? new Size(150, 150 + Font.Height + 6) : new Size(150, 150);
        }
    }
}
