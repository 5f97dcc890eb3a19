/*
 * Runs a pinch zoom as a preview and commits it at the end. BeginManipulation records the start
 * offset, zoom and pinch origin. ProcessDelta turns each cumulative scale and pan into a resisted
 * zoom and a translation limited by PageSize, and passes both to the interaction preview without
 * touching layout.Transform. An animated CompleteManipulation hands the preview to a ZoomAnimator;
 * its frames update the preview, and its end commits to layout.Transform, applies layout and
 * raises RefreshRequested. ToOffset and ToTranslation convert between preview translation and
 * layout offset.
 */
using System;

internal class ZoomController
{
    /// <summary>
    /// This is the resistance passed to InterpolationMath.ComputeOffset for any zoom ratio other
    /// than 1.
    /// </summary>
    private static double _resistance = 0.5;
    private IPageLayoutMetrics _layout;
    private IInteractionState _interaction;
    private double _startZoom;
    private DoublePoint _origin;
    private ManipulationBounds _startOffset;
    private double _zoom;
    private ManipulationBounds _translation;
    /// <summary>
    /// The last non-zero cumulative pan, kept so that a frame without translation does not erase
    /// it; it becomes the velocity argument for the animator.
    /// </summary>
    private ManipulationBounds _lastTranslation;
    private ZoomAnimator _animator;
    private EventHandler _refreshRequested;

    public ZoomController(IPageLayoutMetrics layout, IInteractionState interaction)
    {
        this._layout = layout;
        this._interaction = interaction;
        this._animator = new ZoomAnimator(this._layout);
        this._animator.ViewChanged += new EventHandler<ViewChangedEventArgs>(this.OnViewChanged);
        this._animator.AnimationEnding += new EventHandler<System.ComponentModel.CancelEventArgs>(this.OnAnimationEnding);
    }

    public void StopAnimation()
    {
        if (!this._animator.IsRunning)
            return;
        // Forcing the final frame raises AnimationEnding, which commits through UpdateDisplay.
        this._animator.Stop(true);
    }

    public void BeginManipulation(DoublePoint origin)
    {
        this._startOffset = this._layout.Transform.Offset;
        // _zoom starts equal to _startZoom, so the conversion ratios stay zero until a scale
        // arrives.
        this._startZoom = this._zoom = this._layout.Transform.Zoom;
        this._origin = origin;
        this._interaction.Enter(this._origin);
    }

    public Rank ProcessDelta(ManipulationDeltaState args, out double rawScale)
    {
        using (TraceScope scope = TraceScope.Enter("OnManipulationDelta", args.Cumulative.X, args.Cumulative.Origin, args.Position))
        {
            rawScale = 0.0;
            CoordinateTriple cumulative = args.Cumulative;
            if (!cumulative.Origin.IsZero)
                this._lastTranslation = args.Cumulative.Origin;
            // Cumulative.X holds the scale per TouchEventMapper.ToTriple; a scale of exactly one
            // skips the zoom update and leaves rawScale at 0.
            if (!DoubleMath.IsOne(args.Cumulative.X))
                this._zoom = this.ComputeZoom(args.Cumulative.X, out rawScale);
            // Must follow the zoom update, because ToOffset and ToTranslation read _zoom.
            this._translation = this.ConstrainTranslation(args.Cumulative.Origin);
            this._interaction.Move(this._zoom, this._translation);
        }
        return Rank.Rank1;
    }

    private ManipulationBounds ConstrainTranslation(ManipulationBounds translation)
    {
        // Kind0 allows no pan, so the current offset is turned back into a translation. Kind1
        // keeps only the horizontal pan by pinning offset Y to the current transform, and Kind2
        // pins X instead. Kind3 and Kind4 pass the pan through, and other values throw.
        switch (this._layout.PageSize)
        {
            case Kind.Kind0:
                ManipulationBounds fixedOffset = new ManipulationBounds(this._layout.Transform.OffsetX, this._layout.Transform.OffsetY);
                return this.ToTranslation(fixedOffset);
            case Kind.Kind1:
                ManipulationBounds horizontalOffset = this.ToOffset(translation);
                horizontalOffset.Y = this._layout.Transform.OffsetY;
                return this.ToTranslation(horizontalOffset);
            case Kind.Kind2:
                ManipulationBounds verticalOffset = this.ToOffset(translation);
                verticalOffset.X = this._layout.Transform.OffsetX;
                return this.ToTranslation(verticalOffset);
            case Kind.Kind3:
            case Kind.Kind4:
                return translation;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void CompleteManipulation(bool animate)
    {
        // Only the animated path commits: layout.Transform changes only in UpdateDisplay, which is
        // reached from the animator's AnimationEnding.
        if (!animate)
            return;
        this._animator.Start(this._zoom, this.ToOffset(this._translation), this._lastTranslation);
    }

    private double ComputeZoom(double scale, out double ratio)
    {
        // ComputeScaledValue limits startZoom*scale and reports a ratio; a ratio of 1.2 passes 0.2
        // to ComputeOffset and multiplies the limited zoom by 1 plus the result, while 0.8 passes
        // 0.2 and multiplies by 1 minus it.
        double num = this._startZoom * scale;
        double zoomFactorMaximum = this._layout.ComputeScaledValue(num, out ratio);
        if (ratio > 1.0)
            return (1.0 + InterpolationMath.ComputeOffset(ratio - 1.0, _resistance)) * zoomFactorMaximum;
        return (1.0 - InterpolationMath.ComputeOffset(1.0 - ratio, _resistance)) * zoomFactorMaximum;
    }

    private void UpdateDisplay(bool refresh)
    {
        using (TraceScope scope = TraceScope.Enter("UpdateDisplay", this._origin, this._startOffset, this._translation))
        {
            ManipulationBounds offset = this.ToOffset(this._translation);
            scope.ScopeValues["zoomOffset"] = offset;
            // Commits the preview and starts the interaction; with refresh, ApplyLayout calls
            // OnLayoutApplied, which stops the interaction and raises RefreshRequested.
            this._layout.Transform = new ViewState(offset, this._zoom);
            this._interaction.Start();
            if (!refresh)
                return;
            this._layout.ApplyLayout(new RefreshHandler(this.OnLayoutApplied));
        }
    }

    private void OnAnimationEnding(object sender, System.ComponentModel.CancelEventArgs e)
    {
        this.UpdateDisplay(!e.Cancel);
    }

    private void OnViewChanged(object sender, ViewChangedEventArgs e)
    {
        // Animator frames update the preview; the frame's offset is turned back into a translation
        // against this gesture's origin and start.
        this._zoom = e.State.Zoom;
        this._translation = this.ToTranslation(e.State.Offset);
        this._interaction.Move(this._zoom, this._translation);
    }

    /// <summary>
    /// Inverse of ToOffset for the same _zoom, _startZoom and _origin, solved for the translation;
    /// any change to the frozenExtent or frozenShift steps must be made in both methods, or the
    /// round trip in ConstrainTranslation drifts.
    /// </summary>
    private ManipulationBounds ToTranslation(ManipulationBounds offset)
    {
        ManipulationBounds origin = new ManipulationBounds(this._origin.X, this._origin.Y);
        // Equals 1/_startZoom - 1/_zoom, so start 1 and zoom 2 give 0.5.
        double zoomRatio = (this._zoom - this._startZoom) / this._zoom / this._startZoom;
        ManipulationBounds frozenExtent = new ManipulationBounds();
        ManipulationBounds frozenShift = new ManipulationBounds();
        for (int index = 0; index < this._layout.LastColumn; ++index)
        {
            frozenExtent.X += this._layout.GetColumnWidth(index - 1);
            frozenExtent.X += this._layout.GetRowHeight(index);
        }
        frozenExtent.X += this._layout.GetColumnWidth(this._layout.LastColumn - 1);
        if (this._layout.IsLandscape)
        {
            if (this._layout.LastColumn == this._layout.LastRow - this._layout.FooterColumns - 1)
            {
                double trailing = 0.0;
                for (int index = this._layout.LastRow - 1; index > this._layout.LastColumn; --index)
                {
                    trailing -= this._layout.GetColumnWidth(index);
                    trailing -= this._layout.GetRowHeight(index);
                }
                frozenShift.X = trailing * (this._zoom - this._startZoom) / this._startZoom;
            }
            frozenExtent.X += this._layout.GetRowHeight(this._layout.LastColumn);
        }
        else if (this._layout.LastColumn == this._layout.HeaderColumns)
            frozenShift.X = frozenExtent.X * (this._zoom - this._startZoom) / this._startZoom;
        for (int index = 0; index < this._layout.FirstColumn; ++index)
        {
            frozenExtent.Y += this._layout.GetColumnOffset(index - 1);
            frozenExtent.Y += this._layout.GetRowOffset(index);
        }
        frozenExtent.Y += this._layout.GetColumnOffset(this._layout.FirstColumn - 1);
        if (this._layout.FirstColumn == this._layout.HeaderRows)
            frozenShift.Y = frozenExtent.Y * (this._zoom - this._startZoom) / this._startZoom;
        ManipulationBounds scaled = origin / this._startZoom - frozenExtent * zoomRatio + this._startOffset - offset;
        return scaled * this._zoom + frozenShift - origin;
    }

    private ManipulationBounds ToOffset(ManipulationBounds translation)
    {
        ManipulationBounds origin = new ManipulationBounds(this._origin.X, this._origin.Y);
        ManipulationBounds moved = origin + translation;
        double zoomRatio = (this._zoom - this._startZoom) / this._zoom / this._startZoom;
        ManipulationBounds frozenExtent = new ManipulationBounds();
        ManipulationBounds frozenShift = new ManipulationBounds();
        // frozenExtent.X adds GetColumnWidth(index-1) and GetRowHeight(index) for each index below
        // LastColumn, then the width at LastColumn-1; frozenExtent.Y does the same with offsets up
        // to FirstColumn.
        for (int index = 0; index < this._layout.LastColumn; ++index)
        {
            frozenExtent.X += this._layout.GetColumnWidth(index - 1);
            frozenExtent.X += this._layout.GetRowHeight(index);
        }
        frozenExtent.X += this._layout.GetColumnWidth(this._layout.LastColumn - 1);
        // In landscape the row height at LastColumn is added, and when LastColumn sits just before
        // the FooterColumns range, frozenShift.X is minus the later widths and heights times
        // (_zoom-_startZoom)/_startZoom; outside landscape it is set only when LastColumn equals
        // HeaderColumns.
        if (this._layout.IsLandscape)
        {
            if (this._layout.LastColumn == this._layout.LastRow - this._layout.FooterColumns - 1)
            {
                double trailing = 0.0;
                for (int index = this._layout.LastRow - 1; index > this._layout.LastColumn; --index)
                {
                    trailing -= this._layout.GetColumnWidth(index);
                    trailing -= this._layout.GetRowHeight(index);
                }
                frozenShift.X = trailing * (this._zoom - this._startZoom) / this._startZoom;
            }
            frozenExtent.X += this._layout.GetRowHeight(this._layout.LastColumn);
        }
        else if (this._layout.LastColumn == this._layout.HeaderColumns)
            frozenShift.X = frozenExtent.X * (this._zoom - this._startZoom) / this._startZoom;
        for (int index = 0; index < this._layout.FirstColumn; ++index)
        {
            frozenExtent.Y += this._layout.GetColumnOffset(index - 1);
            frozenExtent.Y += this._layout.GetRowOffset(index);
        }
        frozenExtent.Y += this._layout.GetColumnOffset(this._layout.FirstColumn - 1);
        // Example: FirstColumn 1 with column offsets 2 at -1 and 3 at 0 and a row offset of 20
        // gives frozenExtent.Y 25; if that equals HeaderRows, start 1 and zoom 2 make
        // frozenShift.Y 25.
        if (this._layout.FirstColumn == this._layout.HeaderRows)
            frozenShift.Y = frozenExtent.Y * (this._zoom - this._startZoom) / this._startZoom;
        // With the zoom unchanged at 2, the frozen terms vanish and a translation of (10,0) moves
        // the offset by (-5,0).
        return this._startOffset + (origin / this._startZoom - moved / this._zoom) - frozenExtent * zoomRatio + frozenShift / this._zoom;
    }

    public event EventHandler RefreshRequested
    {
        add
        {
            // Compare-exchange retry loop, as in the other event accessors.
            EventHandler eventHandler1 = this._refreshRequested;
            EventHandler comparand;
            do
            {
                comparand = eventHandler1;
                EventHandler eventHandler2 = comparand + value;
                eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._refreshRequested, eventHandler2, comparand);
            }
            while (eventHandler1 != comparand);
        }
        remove
        {
            EventHandler eventHandler1 = this._refreshRequested;
            EventHandler comparand;
            do
            {
                comparand = eventHandler1;
                EventHandler eventHandler2 = comparand - value;
                eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._refreshRequested, eventHandler2, comparand);
            }
            while (eventHandler1 != comparand);
        }
    }

    private void RaiseRefreshRequested()
    {
        if (this._refreshRequested == null)
            return;
        this._refreshRequested(this, EventArgs.Empty);
    }

    /// <summary>
    /// The layout callback ends the interaction started in UpdateDisplay before notifying
    /// RefreshRequested subscribers.
    /// </summary>
    private void OnLayoutApplied()
    {
        this._interaction.Stop();
        this.RaiseRefreshRequested();
    }
}
