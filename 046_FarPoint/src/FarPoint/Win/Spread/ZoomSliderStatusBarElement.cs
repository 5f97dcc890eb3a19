/*
 * Keeps the thumb as a place from 0 to 1 and turns it into a zoom factor only when needed: Value,
 * the button steps and the end of a drag all go through PositionToZoom. The layout of buttons and
 * track is recomputed from the bounds last passed to Dopaint, so hit tests rely on a paint having
 * run first. A press on a button applies a zoom at once, while a drag only moves the thumb through
 * SetPosition and applies the zoom on release. No zoom is applied unless CanZoom holds.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using GrapeCity.Spreadsheet.Commands;

    /// <summary>
    /// Status bar item that shows the zoom of the active sheet as a slider between a "-" and a "+"
    /// button. The slider runs from 10 % at the left end through 100 % in the middle to 400 % at
    /// the right end (each half linear). Clicking "-" or "+" goes to the next lower or higher
    /// multiple of 10 %, clicking the track or dragging the thumb sets the zoom at that place
    /// (snapping to 100 % near the middle). The zoom is set through an undoable zoom command, and
    /// the status bar moves the thumb back when the sheet's zoom changes.
    /// </summary>
    public class ZoomSliderStatusBarElement : FpBaseStatusBarElement
    {
        /// <summary>
        /// Zoom limits are factors, not percentages: 0.1 is 10 % and 4 is 400 %. The widths are
        /// unscaled pixels, multiplied by Scale wherever a part is laid out or drawn.
        /// </summary>
        private const float MinZoom = 0.1f;
        private const float MaxZoom = 4f;
        private const int ButtonWidth = 16;
        private const int TrackWidth = 100;
        private const int ThumbWidth = 5;

        // Where the thumb is, from 0 (left end) to 1 (right end); 0.5 is 100 %.
        private float position = 0.5f;
        /// <summary>
        /// The part under the mouse, used only to choose colours in Dopaint; it is not updated
        /// while dragging.
        /// </summary>
        private HitPart hover = HitPart.None;
        /// <summary>
        /// True from a press on the track until the next mouse-up; while set, mouse moves drag the
        /// thumb instead of hit-testing.
        /// </summary>
        private bool dragging;

        private enum HitPart
        {
            None,
            Minus,
            Track,
            Plus,
        }

        public ZoomSliderStatusBarElement()
        {
        }

        public ZoomSliderStatusBarElement(bool visible, ElementAlign align) : this()
        {
            this.visible = visible;
            this.align = align;
        }

        /// <summary>
        /// The factor of the thumb, e.g. position 0.75 gives 2.5; during a drag it follows the
        /// thumb before the sheet's zoom has changed.
        /// </summary>
        internal override object Value
        {
            get
            {
                return PositionToZoom(this.position);
            }
        }

        /// <summary>
        /// The same tip for every point, over the buttons as well as the track.
        /// </summary>
        public override string GetTextTip(Point pt)
        {
            return SpreadResources.ResourceStrings2.GetString("StatusBar.ZoomSliderTextTip");
        }

        /// <summary>
        /// Falls back to 1 when the DPI factor is zero or negative, so scaled sizes never collapse.
        /// </summary>
        private float Scale
        {
            get
            {
                float scale = FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor;
                return scale > 0f ? scale : 1f;
            }
        }

        /// <summary>
        /// Two buttons, the 100-pixel track and 8 pixels of gaps, scaled and rounded up: at scale
        /// 1.5, 140 × 1.5 = 210.
        /// </summary>
        public override int GetPreferedWidth()
        {
            return (int)Math.Ceiling((ButtonWidth * 2 + TrackWidth + 8) * this.Scale);
        }

        /// <summary>
        /// The place of a zoom factor on the slider (0 to 1).
        /// </summary>
        internal float ZoomToPosition(float zoom)
        {
            // Out-of-range factors are clamped first, so 5 gives 1 and 0.05 gives 0.
            zoom = Math.Max(MinZoom, Math.Min(MaxZoom, zoom));
            if (zoom <= 1f)
            {
                // The lower half maps 0.1..1 onto 0..0.5: 0.55 gives 0.45 / 0.9 × 0.5 = 0.25.
                return (zoom - MinZoom) / (1f - MinZoom) * 0.5f;
            }

            // The upper half maps 1..4 onto 0.5..1: 2.5 gives 0.5 + 1.5 / 3 × 0.5 = 0.75.
            return 0.5f + (zoom - 1f) / (MaxZoom - 1f) * 0.5f;
        }

        /// <summary>
        /// The zoom factor at a place of the slider (0 to 1).
        /// </summary>
        internal float PositionToZoom(float value)
        {
            // Inverse of ZoomToPosition for each half: 0.25 gives 0.1 + 0.5 × 0.9 = 0.55, and 0.75
            // gives 1 + 0.25 × 2 × 3 = 2.5.
            value = Math.Max(0f, Math.Min(1f, value));
            if (value <= 0.5f)
            {
                return MinZoom + value * 2f * (1f - MinZoom);
            }

            return 1f + (value - 0.5f) * 2f * (MaxZoom - 1f);
        }

        /// <summary>
        /// Moves the thumb (0 to 1) without changing the zoom.
        /// </summary>
        internal void SetPosition(float value)
        {
            value = Math.Max(0f, Math.Min(1f, value));
            // "Value" is raised only on a real change, so repeated moves at one place raise
            // nothing.
            if (this.position != value)
            {
                this.position = value;
                base.FireOnChanged("Value");
            }
        }

        private void GetParts(out Rectangle minus, out Rectangle track, out Rectangle plus)
        {
            // Lays out from bound, which only Dopaint sets: a 2-pixel margin, a button at each
            // end, 2-pixel gaps, and the track between. At scale 1 and a 140-pixel bound the track
            // is 140 − 40 = 100 pixels wide.
            Rectangle r = this.bound;
            int button = (int)(ButtonWidth * this.Scale);
            minus = new Rectangle(r.Left + 2, r.Top, button, r.Height);
            plus = new Rectangle(r.Right - 2 - button, r.Top, button, r.Height);
            // At least 1 wide, so PositionAt never divides by zero when the bound is too narrow.
            track = new Rectangle(minus.Right + 2, r.Top, Math.Max(1, plus.Left - minus.Right - 4), r.Height);
        }

        private HitPart HitTest(Point pt)
        {
            Rectangle minus, track, plus;
            this.GetParts(out minus, out track, out plus);
            // Buttons are tested before the track; the gaps between parts and points outside the
            // bound give None.
            if (minus.Contains(pt))
            {
                return HitPart.Minus;
            }

            if (plus.Contains(pt))
            {
                return HitPart.Plus;
            }

            return track.Contains(pt) ? HitPart.Track : HitPart.None;
        }

        private float PositionAt(int x)
        {
            Rectangle minus, track, plus;
            this.GetParts(out minus, out track, out plus);
            // A point left or right of the track gives a value below 0 or above 1, clamped below,
            // so dragging past an end pins the thumb there.
            float value = (x - track.Left) / (float)track.Width;
            // Near the middle the thumb snaps to 100 %.
            if (Math.Abs(value - 0.5f) < 0.03f)
            {
                // On a 100-pixel track, 48 pixels in gives 0.48, within 0.03 of the middle, so it
                // becomes 0.5; 45 pixels in stays 0.45.
                value = 0.5f;
            }

            return Math.Max(0f, Math.Min(1f, value));
        }

        private bool CanZoom
        {
            get
            {
                FpStatusBar owner = this.Owner as FpStatusBar;
                // Needs an owner whose spread is enabled and has an active sheet; only when the
                // owner is an FpStatusBar must it also be out of edit mode and show no modeless
                // form.
                return this.Owner != null && this.Owner.Owner != null && this.Owner.Owner.Enabled && this.Owner.Owner.ActiveSheet != null
                    && (owner == null || (!owner.IsInEditMode && !owner.IsModelessFormShowing));
            }
        }

        /// <summary>
        /// Sets the active sheet's zoom (a factor) through the undoable zoom command, kept within
        /// the sheet's minimum zoom and 400 %.
        /// </summary>
        private void ApplyZoom(float zoom)
        {
            if (!this.CanZoom)
            {
                return;
            }

            RalraNo spread = this.Owner.Owner;
            // The lower bound is the larger of 10 % and the sheet's own minimum zoom.
            float min = Math.Max(MinZoom, spread.ActiveSheet.MinZoomFactor);
            // Clamped, then rounded half away from zero to whole percent: 2.347 gives 234.7, then
            // 235; 0 gives the minimum, e.g. 10.
            int percent = (int)Math.Round(Math.Max(min, Math.Min(MaxZoom, zoom)) * 100f, MidpointRounding.AwayFromZero);
            spread.UndoManager.Execute(new ZoomScaleCommand(spread.ActiveSheet.Worksheet, percent));
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            // Only the left button acts, and nothing starts while zoom is refused, so no drag can
            // begin then.
            if (e.Button != MouseButtons.Left || !this.CanZoom)
            {
                return;
            }

            // The current zoom is read back from the thumb and rounded to whole percent, so steps
            // start from what the slider shows.
            int current = (int)Math.Round(PositionToZoom(this.position) * 100f, MidpointRounding.AwayFromZero);
            switch (this.HitTest(e.Location))
            {
                // At 10 % the step gives (9 / 10) × 10 = 0, which ApplyZoom raises to the minimum.
                case HitPart.Minus:
                    // The next lower multiple of 10 %: 125 % gives 120 %, 120 % gives 110 %.
                    this.ApplyZoom(((current - 1) / 10 * 10) / 100f);
                    break;
                case HitPart.Plus:
                    // The next higher multiple of 10 %: 125 % and 120 % both give 130 %; 400 %
                    // asks for 410 %, which ApplyZoom clamps to 400 %.
                    this.ApplyZoom(((current / 10 + 1) * 10) / 100f);
                    break;
                case HitPart.Track:
                    // A press on the track moves the thumb at once, but the zoom waits for the
                    // mouse-up.
                    this.dragging = true;
                    this.SetPosition(this.PositionAt(e.X));
                    break;
            }
        }

        public override void OnMouseMove(MouseEventArgs e)
        {
            // While dragging only the thumb moves; hover keeps the part it had at the press.
            if (this.dragging)
            {
                this.SetPosition(this.PositionAt(e.X));
                return;
            }

            HitPart part = this.HitTest(e.Location);
            if (part != this.hover)
            {
                // A repaint is asked for only when the hovered part changes.
                this.hover = part;
                base.FireOnChanged("Hover");
            }
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            if (this.dragging)
            {
                this.dragging = false;
                // The zoom comes from the release point itself, so it matches where the thumb was
                // last placed there.
                this.ApplyZoom(PositionToZoom(this.PositionAt(e.X)));
            }
        }

        public override void OnMouseLeave(EventArgs e)
        {
            // Leaving resets hover only; a drag in progress stays active until the mouse-up.
            if (this.hover != HitPart.None)
            {
                this.hover = HitPart.None;
                base.FireOnChanged("Hover");
            }
        }

        public override void Dopaint(Graphics g, Rectangle r)
        {
            // The bound stored here is what later hit tests and PositionAt lay out from.
            this.bound = r;
            Rectangle minus, track, plus;
            this.GetParts(out minus, out track, out plus);
            bool enabled = this.Owner != null && this.Owner.Owner != null && this.Owner.Owner.Enabled;
            StatusBarSkin skin = this.Owner != null ? this.Owner.Skin : null;
            // The slider keeps the skin colour only while the spread is enabled, otherwise it
            // turns gray; hover and track colours do not depend on enabled.
            Color sliderColor = enabled && skin != null ? skin.ZoomSliderColor : SystemColors.ControlDark;
            Color hoverColor = skin != null ? skin.ZoomSliderHoverColor : SystemColors.Highlight;
            Color trackColor = skin != null ? skin.ZoomSliderTrackColor : SystemColors.ControlDark;
            // Button highlight shows only while zoom is possible.
            if (this.CanZoom && (this.hover == HitPart.Minus || this.hover == HitPart.Plus))
            {
                using (SolidBrush hoverBrush = new SolidBrush(hoverColor))
                {
                    g.FillRectangle(hoverBrush, this.hover == HitPart.Minus ? minus : plus);
                }
            }

            int mid = r.Top + r.Height / 2;
            // Half the length of glyph strokes and ticks, never below 2 pixels.
            int arm = Math.Max(2, (int)(4 * this.Scale));
            using (Pen pen = new Pen(sliderColor, Math.Max(1f, this.Scale)))
            {
                int cx = minus.Left + minus.Width / 2;
                g.DrawLine(pen, cx - arm, mid, cx + arm, mid);
                cx = plus.Left + plus.Width / 2;
                g.DrawLine(pen, cx - arm, mid, cx + arm, mid);
                g.DrawLine(pen, cx, mid - arm, cx, mid + arm);
            }

            using (Pen trackPen = new Pen(trackColor))
            {
                g.DrawLine(trackPen, track.Left, mid, track.Right, mid);
                int center = track.Left + track.Width / 2;
                // The tick marks the track's centre, which is position 0.5, that is 100 %.
                g.DrawLine(trackPen, center, mid - arm, center, mid + arm);
            }

            int thumbWidth = Math.Max(3, (int)(ThumbWidth * this.Scale));
            // The thumb is centred on position × track width: 0.75 on a 100-pixel track puts its
            // centre 75 pixels in.
            int thumbX = track.Left + (int)Math.Round(this.position * track.Width) - thumbWidth / 2;
            Rectangle thumb = new Rectangle(thumbX, mid - arm - 1, thumbWidth, arm * 2 + 2);
            // The thumb takes the hover colour while dragged or hovered, whether zoom is possible
            // or not.
            using (SolidBrush thumbBrush = new SolidBrush(this.dragging || this.hover == HitPart.Track ? hoverColor : sliderColor))
            {
                g.FillRectangle(thumbBrush, thumb);
            }
        }
    }
}
